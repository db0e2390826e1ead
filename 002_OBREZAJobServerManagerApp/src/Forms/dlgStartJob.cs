using System;
using System.Collections.Generic;
using System.Drawing;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Confirms starting a job now and takes the values of its start parameters, prefilled with
    /// the job's own. Not OK to show when the job is gone.
    /// </summary>
    public class dlgStartJob : DialogBase
    {
        private readonly ParameterGrid gridParameters;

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
            gridParameters = new ParameterGrid { Name = "gridParameters", Location = new Point(12, 38), Size = new Size(456, 170) };
            gridParameters.SetDefinitions(paramDefs);
            Controls.Add(gridParameters);
            SetClientSize(480, 260);
        }

        public override string FormEntityCaption => "Job";

        public List<Parameter> Parameters => gridParameters?.Values ?? new List<Parameter>();

        protected override bool Accept()
        {
            var missing = gridParameters?.FirstMissingRequired();
            if (missing != null)
            {
                Utils.ShowError("Enter a value for \"" + missing + "\".", Text);
                return false;
            }
            return true;
        }
    }
}
