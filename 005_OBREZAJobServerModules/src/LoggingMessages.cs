namespace OBREZA.JobServer.Modules
{
    /// <summary>
    /// Shared fixed captions for log sections and error categories, so entries use the same wording
    /// in every module.
    /// </summary>
    internal static class LoggingMessages
    {
        public const string ActivityDetails = "Activity Details";
        public const string AssemblyInfo = "Assembly Information";
        public const string BadParameter = "Bad or missing parameter";
        public const string BadData = "Bad or unexpected data";
        public const string BadPermissions = "Bad permissions or access denied";
        public const string FilterDetails = "Filter Details";
        public const string Parameters = "Parameters";
        public const string ProcessingFailure = "Processing failure";
        public const string ProcessingStep = "Processing Step";
    }
}
