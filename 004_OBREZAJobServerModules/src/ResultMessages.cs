namespace OBREZA.JobServer.Modules
{
    /// <summary>
    /// Constant message for job step outcome results.
    /// </summary>
    /// <remarks>
    /// These can help ensure reporting of job step results are consistent across the entire file processing suite.
    /// </remarks>
    internal static class ResultMessages
    {
        /// <summary>
        /// "Step failed; an error occurred."
        /// </summary>
        public const string StepFailed = "Step failed; an error occurred.";
        /// <summary>
        /// "One or more parameters are incorrect."
        /// </summary>
        public const string IncorrectParameters = "One or more parameters are incorrect.";
        /// <summary>
        /// "Stopped at user request."
        /// </summary>
        public const string StoppedAtRequest = "Stopped at user request.";
        /// <summary>
        /// "Step has no files to process."
        /// </summary>
        public const string StepHasNoFilesToProcess = "Step has no files to process.";
    }
}
