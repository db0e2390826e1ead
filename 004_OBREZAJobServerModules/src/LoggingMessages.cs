namespace OBREZA.JobServer.Modules
{
    /// <summary>
    /// Constants for logging messages.
    /// </summary>
    /// <remarks>
    /// These can ensure log outputs have consistent messages across the entire suite, provided error IDs are enabled on the Logging_Activity table.
    /// Messages can be revised in the future as needed, but should remain backward compatible for existing error IDs.
    /// </remarks>
    internal static class LoggingMessages
    {
        /// <summary>
        /// "Activity Details"
        /// </summary>
        public const string ActivityDetails = "Activity Details";
        /// <summary>
        /// "Assembly Information"
        /// </summary>
        public const string AssemblyInfo = "Assembly Information";
        /// <summary>
        /// "Bad or missing parameter"
        /// </summary>
        public const string BadParameter = "Bad or missing parameter";
        /// <summary>
        /// "Bad or unexpected data"
        /// </summary>
        public const string BadData = "Bad or unexpected data";
        /// <summary>
        /// "Bad permissions or access denied"
        /// </summary>
        public const string BadPermissions = "Bad permissions or access denied";
        /// <summary>
        /// "Filter Details"
        /// </summary>
        public const string FilterDetails = "Filter Details";
        /// <summary>
        /// "Parameters"
        /// </summary>
        public const string Parameters = "Parameters";
        /// <summary>
        /// "Processing failure"
        /// </summary>
        public const string ProcessingFailure = "Processing failure";
        /// <summary>
        /// "Processing Step"
        /// </summary>
        public const string ProcessingStep = "Processing Step";
    }
}
