using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Lists parameter definitions by caption with an editable value each, prefilled with the
    /// default value. Required parameters are marked with "*"; passwords show as asterisks.
    /// </summary>
    public class ParameterGrid : DataGridView
    {
        private List<ParameterDef> _defs = new List<ParameterDef>();

        public ParameterGrid()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            BackgroundColor = SystemColors.Window;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Columns.Add(new DataGridViewTextBoxColumn { Name = "Parameter", HeaderText = "Parameter", ReadOnly = true, FillWeight = 40 });
            Columns.Add(new DataGridViewTextBoxColumn { Name = "Value", HeaderText = "Value", FillWeight = 60 });
        }

        public void SetDefinitions(IEnumerable<ParameterDef> defs)
        {
            _defs = (defs ?? Enumerable.Empty<ParameterDef>()).ToList();
            Rows.Clear();
            foreach (var def in _defs)
            {
                var index = Rows.Add((def.Caption ?? def.Name) + (def.IsRequired ? " *" : ""), def.DefaultValue);
                Rows[index].Cells[0].ToolTipText = def.Description;
            }
        }

        /// <summary>
        /// The value of each parameter, by name.
        /// </summary>
        public List<Parameter> Values
        {
            get
            {
                EndEdit();
                return _defs.Select((def, i) => new Parameter { Name = def.Name, Value = Rows[i].Cells[1].Value as string ?? "" }).ToList();
            }
        }

        /// <summary>
        /// The caption of the first required parameter left empty; null when there is none.
        /// </summary>
        public string FirstMissingRequired()
        {
            var values = Values;
            return _defs.Where((def, i) => def.IsRequired && string.IsNullOrWhiteSpace(values[i].Value))
                .Select(def => def.Caption ?? def.Name).FirstOrDefault();
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.ColumnIndex == 1 && e.RowIndex >= 0 && e.RowIndex < _defs.Count && _defs[e.RowIndex].IsPassword && e.Value is string s)
            {
                e.Value = new string('*', s.Length);
                e.FormattingApplied = true;
            }
        }
    }
}
