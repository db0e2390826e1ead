/*
 * Copies the given parameters into a two-column grid in the constructor. On OK it reads the rows
 * back into a newly built Parameters list instead of editing the given one. Read-only mode blocks
 * editing, adding and deleting rows and disables OK.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Manager.App.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Defines a job's own parameters as rows of name and value: a row is added in the last line
    /// of the grid and deleted with the Delete key; rows without a name are dropped. ResultParams
    /// gives them after OK.
    /// </summary>
    public class dlgJobParameters : DialogBase
    {
        private DataGridViewEx gridParameters;

        public override string FormEntityCaption => "Job Parameters";

        public Parameters ResultParams { get; private set; }

        public dlgJobParameters(OBREZA.JobServer.Api.JobServer jobServer, Parameters parameters, bool readOnly)
            : base(jobServer)
        {
            InitializeComponent();

            WindowTitle = "Job Parameters";

            // Null parameters show an empty grid.
            foreach (var p in parameters ?? new Parameters())
            {
                gridParameters.Rows.Add(p.Name, p.Value);
            }

            gridParameters.ReadOnly = readOnly;
            gridParameters.AllowUserToAddRows = !readOnly;
            gridParameters.AllowUserToDeleteRows = !readOnly;
            btnOk.Enabled = !readOnly;
        }

        protected override bool Accept()
        {
            // Commits the cell still being edited; without this its typed text would not be in the
            // cell's Value yet.
            gridParameters.EndEdit();

            var result = new Parameters();
            // Skips the grid's placeholder row and rows whose name is blank. Names are trimmed,
            // and an empty value cell becomes an empty string.
            result.AddRange(gridParameters.Rows.Cast<DataGridViewRow>()
                .Where(row => !row.IsNewRow && !string.IsNullOrWhiteSpace(row.Cells[0].Value as string))
                .Select(row => new Parameter() { Name = ((string)row.Cells[0].Value).Trim(), Value = (row.Cells[1].Value as string) ?? string.Empty }));

            // Duplicates are found after trimming and ignoring case: "Dir" and " dir " are the
            // same name, and the first such group is reported.
            var twice = result.GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).FirstOrDefault(x => x.Count() > 1);

            if (twice != null)
            {
                Utils.ShowError("More than one parameter is named \"" + twice.Key + "\".", Text);
                return false;
            }

            ResultParams = result;
            return true;
        }

        private void InitializeComponent()
        {
            this.gridParameters = new DataGridViewEx();
            ((System.ComponentModel.ISupportInitialize)(this.gridParameters)).BeginInit();
            this.gridParameters.AllowUserToResizeRows = false;
            this.gridParameters.BackgroundColor = SystemColors.Window;
            this.gridParameters.EditMode = DataGridViewEditMode.EditOnEnter;
            this.gridParameters.Location = new Point(12, 12);
            this.gridParameters.MultiSelect = false;
            this.gridParameters.Name = "gridParameters";
            this.gridParameters.RowHeadersWidth = 24;
            this.gridParameters.Size = new Size(496, 240);
            this.gridParameters.Columns.Add(new DataGridViewTextBoxColumn() { Name = "ParameterName", HeaderText = "Name", Width = 160 });
            this.gridParameters.Columns.Add(new DataGridViewTextBoxColumn() { Name = "ParameterValue", HeaderText = "Value", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            ((System.ComponentModel.ISupportInitialize)(this.gridParameters)).EndInit();
            Controls.Add(this.gridParameters);

            SetClientSize(520, 305);
        }
    }
}
