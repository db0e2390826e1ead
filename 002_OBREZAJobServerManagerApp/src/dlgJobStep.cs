/*
 * The constructor loads the modules and the connection names by type. If that fails, the dialog is
 * marked not to show and _modules stays null. OnLoad fills the module combo and selects the step's
 * module, which runs cboModule_SelectedIndexChanged; that handler fills the parameter panel and
 * may rename the step. Accept builds a new StepDto from the original step, so the StepDto passed
 * in is left as it was.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Manager.App.Controls;
using OBREZA.JobServer.Manager.App.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Edits one step of a job: the module it runs, its name and description, and a value for
    /// each input parameter of that module. Step gives the edited copy after OK.
    /// </summary>
    public class dlgJobStep : DialogBase
    {
        /// <summary>
        /// The step as given; it is read but never changed.
        /// </summary>
        private readonly StepDto _step;
        private readonly List<ModuleDtoForView> _modules;
        private readonly ILookup<string, string> _connections;
        private readonly List<MacroDescriptionDtoForView> _macros;
        /// <summary>
        /// The module shown before the current one; it lets the handler tell whether the name still
        /// follows the module.
        /// </summary>
        private ModuleDtoForView _shownModule;

        private ComboBox cboModule;
        private TextBox txtName;
        private TextBox txtDescription;
        private ParameterPanel pnlParameters;

        public override string FormEntityCaption => "Job Step";

        public StepDto Step { get; private set; }

        public dlgJobStep(OBREZA.JobServer.Api.JobServer jobServer, JobDtoForAddOrUpdate job, StepDto step)
            : base(jobServer)
        {
            InitializeComponent();

            WindowTitle = "Job Step";
            WindowTitleDetail = job.Name;
            _step = step;

            try
            {
                // Sorted by the same formatted caption that the combo shows.
                _modules = _jobServer.Modules.ListAll().OrderBy(x => x.FormatCaption()).ToList();
                _connections = ParameterPanel.ConnectionNamesByType(_jobServer);
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Load, "Modules")) throw;
                OkToShow = false;
                return;
            }

            // Null when the main window is not open, and then no macros are offered to the panel.
            _macros = Program.ServerConnections.frmMain?.GetMacrosForJobServer(_jobServer);
        }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        private ModuleDtoForView SelectedModule => (cboModule.SelectedItem as ComboBoxItem)?.Value as ModuleDtoForView;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The name is set before the combo selection, so the handler sees it. For a step with
            // an empty name and no module shown yet, the handler fills in the module's caption.
            txtName.Text = _step.Name;
            txtDescription.Text = _step.Description;

            foreach (var module in _modules)
            {
                var item = new ComboBoxItem() { Text = module.FormatCaption(), Value = module };
                cboModule.Items.Add(item);

                // Selecting the item runs the change handler. If no module has the step's id,
                // nothing is selected and the panel stays empty.
                if (module.Id == _step.ExecutionModuleId) cboModule.SelectedItem = item;
            }
        }

        private void cboModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            var module = SelectedModule;

            // The step's own values are shown for its own module; another module starts from its
            // defaults.
            pnlParameters.ShowParameters(module.ParameterDefs.Where(x => x.IsInput), module.Id == _step.ExecutionModuleId ? _step.Parameters : null, _macros, _connections, false);

            // A step named after its module is named after the new one.
            if (string.IsNullOrWhiteSpace(txtName.Text) || txtName.Text == _shownModule?.Caption)
            {
                // Example: a step named "Copy" after its module "Copy" becomes "Mail" when "Mail"
                // is chosen, but a step named "Nightly copy" keeps its name.
                txtName.Text = module.Caption;
            }
            _shownModule = module;
        }

        protected override bool Accept()
        {
            var module = SelectedModule;

            if (module == null)
            {
                Utils.ShowError("Choose the module that the step runs.", Text);
                return false;
            }

            // The copy constructor carries over the step's other fields; only the module, the
            // texts and the parameters are replaced.
            Step = new StepDto(_step)
            {
                ExecutionModuleId = module.Id,
                ExecutionModuleGuid = module.Guid,
                ExecutionModuleName = module.Name,
                Name = txtName.Text.Trim(),
                Description = txtDescription.Text.Trim(),
                Parameters = pnlParameters.GetParameters()
            };

            return true;
        }

        /// <summary>
        /// The change handler is attached here, so it already runs when OnLoad selects the step's
        /// module.
        /// </summary>
        private void InitializeComponent()
        {
            AddLabel("Module:", 12, 15);
            this.cboModule = new ComboBox();
            this.cboModule.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboModule.Location = new Point(100, 12);
            this.cboModule.Name = "cboModule";
            this.cboModule.Width = 508;
            this.cboModule.SelectedIndexChanged += new EventHandler(this.cboModule_SelectedIndexChanged);
            Controls.Add(this.cboModule);

            AddLabel("Name:", 12, 45);
            this.txtName = AddTextBox("txtName", 100, 42, 508);
            this.txtName.MaxLength = 50;

            AddLabel("Description:", 12, 75);
            this.txtDescription = AddTextBox("txtDescription", 100, 72, 508);
            this.txtDescription.Multiline = true;
            this.txtDescription.AcceptsReturn = true;
            this.txtDescription.Height = 44;

            AddLabel("Parameters:", 12, 125);
            this.pnlParameters = new ParameterPanel();
            this.pnlParameters.BorderStyle = BorderStyle.FixedSingle;
            this.pnlParameters.Location = new Point(12, 145);
            this.pnlParameters.Name = "pnlParameters";
            this.pnlParameters.Size = new Size(596, 260);
            Controls.Add(this.pnlParameters);

            SetClientSize(620, 455);
        }
    }
}
