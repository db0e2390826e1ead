/*
 * Works through the job ids from OnShown, so the dialog is already visible while the server calls
 * run one after another on the UI thread. Each outcome is added to the list as it happens. The
 * summary and the OK button are set only after the loop. A failure on one job is recorded and the
 * loop goes on, except the enabled-jobs limit, which stops it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Enables or disables several jobs one by one once shown, listing how each went. Reaching
    /// the licence's limit of enabled jobs stops the rest.
    /// </summary>
    public class dlgEnableDisableJobs : DialogBase
    {
        private readonly List<long> _ids;

        private readonly bool _enable;

        private readonly ListBox lstResults;

        private readonly Label lblSummary;

        public dlgEnableDisableJobs(OBREZA.JobServer.Api.JobServer jobServer, List<long> ids, bool enable)
            : base(jobServer)
        {
            _ids = ids;
            _enable = enable;
            Text = (enable ? "Enable" : "Disable") + " Jobs";
            lstResults = new ListBox { Name = "lstResults", Location = new Point(12, 12), Size = new Size(456, 188), HorizontalScrollbar = true };
            Controls.Add(lstResults);
            lblSummary = AddLabel("", 12, 212, 300);
            SetClientSize(480, 250);
            ShowOkOnly();
            // OK stays disabled until the loop in OnShown has finished.
            btnOk.Enabled = false;
        }

        public override string FormEntityCaption => "Jobs";

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var done = 0;
            foreach (var id in _ids)
            {
                // This default stays when FindById returns null or throws; a throw goes straight
                // to the catch, so the line is labelled "Job 42", for example.
                var name = "Job " + id;
                try
                {
                    name = _jobServer.Jobs.FindById(id)?.Name ?? name;
                    if (_enable)
                    {
                        _jobServer.Jobs.Enable(id);
                    }
                    else
                    {
                        _jobServer.Jobs.Disable(id);
                    }
                    // Counts only calls that returned without an exception.
                    done++;
                    lstResults.Items.Add(name + ": " + (_enable ? "enabled" : "disabled"));
                }
                catch (EnabledJobsAtMaximum ex)
                {
                    lstResults.Items.Add(name + ": not enabled. " + ex.Message);
                    // The remaining ids get no line. With 10 ids and the limit hit on the fourth,
                    // three are enabled, the list has four lines, and the summary reads "3 of 10
                    // jobs enabled."
                    break;
                }
                catch (Exception ex)
                {
                    // Line breaks are turned into spaces so each result stays on one list line.
                    lstResults.Items.Add(name + ": " + ex.Message.Replace(Environment.NewLine, " "));
                }
                finally
                {
                    // Repaints after every job, because the loop holds the UI thread and the list
                    // would otherwise not redraw until the end.
                    lstResults.Refresh();
                }
            }
            lblSummary.Text = $"{done} of {_ids.Count} jobs {(_enable ? "enabled" : "disabled")}.";
            btnOk.Enabled = true;
            btnOk.Focus();
        }
    }
}
