/*
 * Shows a trigger's description and lets the user edit the job's values for that trigger's input
 * parameters in a ParameterPanel. Accept reads the values back into Parameters. In read-only mode
 * the OK button is disabled, and readOnly is also passed to the panel.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Manager.App.Controls;
using OBREZA.JobServer.Manager.App.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Sets the values of a trigger's input parameters for a job. Parameters gives them after OK.
    /// </summary>
    public class dlgJobTriggerConfig : DialogBase
    {
        private Label lblDescription;
        private ParameterPanel pnlParameters;

        public override string FormEntityCaption => "Trigger";

        public Parameters Parameters { get; private set; }

        public dlgJobTriggerConfig(OBREZA.JobServer.Api.JobServer jobServer, JobDtoForAddOrUpdate job, ModuleDtoForView trigger, bool readOnly)
            : base(jobServer)
        {
            InitializeComponent();

            WindowTitle = trigger.Caption;
            WindowTitleDetail = job.Name;
            lblDescription.Text = trigger.Description;
            btnOk.Enabled = !readOnly;

            // The editors are made once the dialog is laid out, so that each knows its width.
            Load += (sender, e) => pnlParameters.ShowParameters(trigger.ParameterDefs.Where(x => x.IsInput), job.TriggerParameters,
                Program.ServerConnections.frmMain?.GetMacrosForJobServer(jobServer), ParameterPanel.ConnectionNamesByType(jobServer), readOnly);
        }

        protected override bool Accept()
        {
            // No check is made here; the result is whatever the panel returns.
            Parameters = pnlParameters.GetParameters();
            return true;
        }

        private void InitializeComponent()
        {
            this.lblDescription = AddLabel("", 12, 12, 496);
            this.lblDescription.Height = 36;

            this.pnlParameters = new ParameterPanel();
            this.pnlParameters.BorderStyle = BorderStyle.FixedSingle;
            this.pnlParameters.Location = new Point(12, 52);
            this.pnlParameters.Name = "pnlParameters";
            this.pnlParameters.Size = new Size(496, 200);
            Controls.Add(this.pnlParameters);

            SetClientSize(520, 305);
        }
    }
}
