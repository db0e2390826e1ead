/*
 * Asks whether a group's jobs are deleted with it, using DialogBase's OK and Cancel buttons. Since
 * Accept is not overridden, OK always closes the dialog, and the caller then reads DeleteJobs.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Asks what becomes of the jobs of a group being deleted: deleted with it, or kept without a
    /// group. Yes means go ahead.
    /// </summary>
    public class dlgDeleteGroup : DialogBase
    {
        private readonly RadioButton rbKeepJobs;

        private readonly RadioButton rbDeleteJobs;

        public dlgDeleteGroup(string groupCaption, int jobCount)
            : base(null)
        {
            Text = "Delete Group?";
            // With jobCount 1 the text reads "1 job" and "it"; with 0 or 3 it reads "jobs" and
            // "them".
            AddLabel($"The group \"{groupCaption}\" holds {jobCount} job{(jobCount == 1 ? "" : "s")}. What should become of {(jobCount == 1 ? "it" : "them")}?", 12, 15);
            // Starts checked, so keeping the jobs is the default.
            rbKeepJobs = new RadioButton { Name = "rbKeepJobs", Text = "Keep the jobs, outside any group", Location = new Point(24, 45), AutoSize = true, Checked = true };
            rbDeleteJobs = new RadioButton { Name = "rbDeleteJobs", Text = "Delete the jobs too", Location = new Point(24, 72), AutoSize = true };
            Controls.Add(rbKeepJobs);
            Controls.Add(rbDeleteJobs);
            btnOk.Text = "Delete Group";
            btnOk.Width = 110;
            // OK ends the dialog with Yes rather than OK, so callers must test for Yes.
            OkResult = DialogResult.Yes;
            SetClientSize(460, 150);
        }

        public override string FormEntityCaption => "Group";

        /// <summary>
        /// False unless the user picked the second option.
        /// </summary>
        public bool DeleteJobs => rbDeleteJobs.Checked;
    }
}
