using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Manager.App.Controls;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Picks an execution module and the values of its input parameters, to run it once on its
    /// own.
    /// </summary>
    public class dlgStartModule : DialogBase
    {
        private readonly ComboBox cboModule;

        private readonly Label lblDescription;

        private readonly ParameterPanel pnlParameters;

        private readonly List<ModuleDtoForView> _modules = new List<ModuleDtoForView>();

        public dlgStartModule(OBREZA.JobServer.Api.JobServer jobServer)
            : base(jobServer)
        {
            Text = "Start Module";
            btnOk.Text = "Start";
            AddLabel("Module:", 12, 15);
            cboModule = new ComboBox { Name = "cboModule", Location = new Point(80, 12), Width = 388, DropDownStyle = ComboBoxStyle.DropDownList };
            Controls.Add(cboModule);
            lblDescription = AddLabel("", 12, 45, 456);
            lblDescription.Height = 36;
            pnlParameters = new ParameterPanel { Name = "pnlParameters", BorderStyle = BorderStyle.FixedSingle, Location = new Point(12, 85), Size = new Size(456, 190) };
            Controls.Add(pnlParameters);
            SetClientSize(480, 330);

            // These stay null if loading fails before they are set, and are passed on as they are.
            List<MacroDescriptionDtoForView> macros = null;
            ILookup<string, string> connections = null;
            try
            {
                // Sorted by caption, and the combo items are added in this same order.
                // SelectedModule relies on index i of the combo being _modules[i].
                _modules.AddRange(jobServer.Modules.ListAll().OrderBy(x => x.FormatCaption()));
                // Without a main window no macros are offered.
                macros = Program.ServerConnections.frmMain?.GetMacrosForJobServer(jobServer);
                connections = ParameterPanel.ConnectionNamesByType(jobServer);
            }
            catch (Exception ex)
            {
                // The dialog still opens, with the modules read so far, if any.
                if (!ex.Handle(this, ExAction.Load, "Modules")) throw;
            }
            // Captions in the same order as _modules.
            cboModule.Items.AddRange(_modules.Select(x => (object)x.FormatCaption()).ToArray());
            cboModule.SelectedIndexChanged += (sender, e) =>
            {
                lblDescription.Text = SelectedModule?.Description;
                // Only input parameters get editors. Output values are not asked for.
                pnlParameters.ShowParameters(SelectedModule?.ParameterDefs.Where(x => x.IsInput), null, macros, connections, false);
            };
        }

        public override string FormEntityCaption => "Module";

        /// <summary>
        /// The first module's editors are made once the dialog is laid out, so that each knows its width.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // With no modules nothing is selected, and Accept then asks the user to choose a
            // module.
            if (_modules.Count > 0)
            {
                cboModule.SelectedIndex = 0;
            }
        }

        private ModuleDtoForView SelectedModule => cboModule.SelectedIndex >= 0 ? _modules[cboModule.SelectedIndex] : null;

        /// <summary>
        /// 0 when no module is chosen.
        /// </summary>
        public long ModuleId => SelectedModule?.Id ?? 0;

        /// <summary>
        /// Read from the editors on each access.
        /// </summary>
        public List<Parameter> Parameters => pnlParameters.GetParameters();

        protected override bool Accept()
        {
            if (SelectedModule == null)
            {
                Utils.ShowError("Choose a module.", Text);
                return false;
            }
            var missing = pnlParameters.FirstMissingRequired();
            if (missing != null)
            {
                Utils.ShowError("Enter a value for \"" + missing + "\".", Text);
                return false;
            }
            return true;
        }
    }
}
