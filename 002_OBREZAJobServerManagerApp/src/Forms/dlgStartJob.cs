using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OBREZA.JobServer.Manager.App.Controls;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Confirms starting a job now and takes the values of its start parameters, prefilled with
    /// the job's own. Not OK to show when the job is gone.
    /// </summary>
    public class dlgStartJob : DialogBase
    {
        private readonly ParameterPanel pnlParameters;

        private readonly List<ParameterDef> _paramDefs;

        public dlgStartJob(OBREZA.JobServer.Api.JobServer jobServer, long jobId, List<ParameterDef> paramDefs)
            : base(jobServer)
        {
            var job = jobServer.Jobs.FindById(jobId);
            if (job == null)
            {
                Utils.ShowError(string.Format("Job id \"{0}\" not found", jobId), "Start Job");
                OkToShow = false;
                return;
            }
            Text = "Start Job - " + job.Name;
            btnOk.Text = "Start";
            if (paramDefs == null || paramDefs.Count == 0)
            {
                AddLabel("Start the job \"" + job.Name + "\" now?", 12, 15);
                SetClientSize(400, 100);
                return;
            }
            AddLabel("Start the job \"" + job.Name + "\" now with these parameter values:", 12, 12);
            pnlParameters = new ParameterPanel { Name = "pnlParameters", BorderStyle = BorderStyle.FixedSingle, Location = new Point(12, 38), Size = new Size(456, 170) };
            Controls.Add(pnlParameters);
            _paramDefs = paramDefs;
            SetClientSize(480, 260);
        }

        public override string FormEntityCaption => "Job";

        /// <summary>
        /// The editors are made once the dialog is laid out, so that each knows its width.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            pnlParameters?.ShowParameters(_paramDefs, null, Program.ServerConnections.frmMain?.GetMacrosForJobServer(_jobServer), null, false);
        }

        public List<Parameter> Parameters => pnlParameters?.GetParameters() ?? new List<Parameter>();

        protected override bool Accept()
        {
            var missing = pnlParameters?.FirstMissingRequired();
            if (missing != null)
            {
                Utils.ShowError("Enter a value for \"" + missing + "\".", Text);
                return false;
            }
            return true;
        }
    }
}
