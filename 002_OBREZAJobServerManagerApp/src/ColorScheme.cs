/*
 * Fixed palette of colors shared across the UI: message severities, job definition text, tree node
 * text, and one color for each combination of job status and outcome.
 */
using System.Drawing;

namespace OBREZA.JobServer.Manager.App
{
    public static class ColorScheme
    {
        public static readonly Color Error = Color.Red;
        public static readonly Color Warning = Color.Orange;
        public static readonly Color Information = Color.Green;

        public static readonly Color JobDefTextNormal = Color.Black;
        public static readonly Color JobDefTextError = Color.Red;

        public static readonly Color TreeNormal = Color.Black;
        public static readonly Color TreeError = Color.Red;

        // Job Status and Outcome (sometimes known as Job State) Colors
        public static readonly Color JobStatusAndOutcome_NotStarted_Undetermined = Color.FromArgb(0, 0, 0); // Black
        /// <summary>
        /// Running and Waiting use the same green, so these two states cannot be told apart by
        /// color alone.
        /// </summary>
        public static readonly Color JobStatusAndOutcome_Running_Undetermined = Color.FromArgb(50, 144, 50); // Medium / Dark Forest Green
        public static readonly Color JobStatusAndOutcome_Waiting_Undetermined = Color.FromArgb(50, 144, 50); // Medium / Dark Forest Green
        public static readonly Color JobStatusAndOutcome_Stopping_Undetermined = Color.FromArgb(255, 0, 0); // Bright Red
        /// <summary>
        /// Failure uses 255,0,32, which differs only slightly from the pure 255,0,0 used for
        /// Stopping.
        /// </summary>
        public static readonly Color JobStatusAndOutcome_Finished_Failure = Color.FromArgb(255, 0, 32); // Red
        public static readonly Color JobStatusAndOutcome_Finished_Warning = Color.FromArgb(255, 128, 0); // Orange-ish
        /// <summary>
        /// Mid gray marks any status whose state cannot be determined.
        /// </summary>
        public static readonly Color JobStatusAndOutcome_Unknown = Color.FromArgb(128, 128, 128); // 50% Gray
    }
}
