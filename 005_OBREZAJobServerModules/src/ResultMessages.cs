namespace OBREZA.JobServer.Modules
{
    /// <summary>
    /// Fixed texts returned as the run result message, which callers can compare against.
    /// </summary>
    internal static class ResultMessages
    {
        public const string StepFailed = "Step failed; an error occurred.";
        public const string IncorrectParameters = "One or more parameters are incorrect.";
        public const string StoppedAtRequest = "Stopped at user request.";
        public const string StepHasNoFilesToProcess = "Step has no files to process.";
    }
}
