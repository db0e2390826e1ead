/*
 * Shows a job server's triggers and modules in a grid, with the number of jobs that use each.
 * Loading the form subscribes to server-connection events, builds the four columns and fills the
 * grid. The Refresh button and the two filter buttons rebuild the whole list. Each grid row keeps
 * its trigger or module object in its Tag, so double-click or ViewInfo opens the detail dialog for
 * the row shown even after a re-sort. Closing the form removes the event subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using OBREZA.JobServer.Api;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    public partial class frmModulesAndTriggers : FormBase
    {
        /// <summary>
        /// Rebuilt on every load in trigger-then-module order, before the grid is sorted by Type.
        /// </summary>
        private List<ModulesAndTriggersForUI> _gridData;

        readonly GridColumnSpec[] _columnSpecs = new GridColumnSpec[]
        {
            new GridColumnSpec(typeof(String), "Type", "Type", null, true, width: 80),
            new GridColumnSpec(typeof(String), "JobsUsedBy", "Jobs Used By", width: 125),
            new GridColumnSpec(typeof(String), "Name", "Name", width: 225),
            new GridColumnSpec(typeof(String), "Description", "Description", autoSizeMode: DataGridViewAutoSizeColumnMode.Fill)
        };

        public override string FormEntityCaption => @"Modules & Triggers";

        public frmModulesAndTriggers(OBREZA.JobServer.Api.JobServer js) : base(js)
        {
            WindowTitle = "Modules & Triggers";
            InitializeComponent();
        }

        private void InitControls()
        {
            // Removed again in UninitControls when the form closes, so server events stop reaching
            // a closed form.
            Program.ServerConnections.JobServerEvent += OnJobServerEvent;

            gridMain.ColumnCount = 4;
            gridMain.Columns[0].Name = "Type";
            gridMain.Columns[0].HeaderText = "Type";
            gridMain.Columns[0].Width = 80;
            gridMain.Columns[1].Name = "JobsUsedBy";
            gridMain.Columns[1].HeaderText = "Jobs Used By";
            gridMain.Columns[1].Width = 125;
            gridMain.Columns[2].Name = "Name";
            gridMain.Columns[2].HeaderText = "Name";
            gridMain.Columns[2].Width = 225;
            gridMain.Columns[3].Name = "Description";
            gridMain.Columns[3].HeaderText = "Description";
            gridMain.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // Runs after the columns exist, because the rows added there fill the cells by column
            // position.
            LoadGridData();
        }

        private void UninitControls()
        {
            Program.ServerConnections.JobServerEvent -= OnJobServerEvent;
        }

        protected override void UpdateControls()
        {
            base.UpdateControls();

            // Called after the grid is loaded, so the grid takes keyboard focus and the grid's F1
            // handling works without a click.
            gridMain.Focus();
        }


        private void LoadGridData()
        {
            _gridData = new List<ModulesAndTriggersForUI>();
            var jobs = _jobServer.Jobs.ListAll();
            // With neither filter button checked, both kinds are listed, the same as with both
            // checked.
            var showModules = tsbModules.Checked || (!tsbTriggers.Checked && !tsbModules.Checked);

            if (tsbTriggers.Checked || (!tsbTriggers.Checked && !tsbModules.Checked))
            {
                foreach (var trigger in _jobServer.Triggers.ListAll().OrderBy(t => t.Caption))
                {
                    var row = new ModulesAndTriggersForUI();
                    row.Type = @"Trigger";
                    row.Name = trigger.Caption;
                    row.Description = trigger.Description;
                    row.Module = trigger;
                    // A trigger's count is the number of jobs whose TriggerModuleGuid equals its
                    // Guid.
                    row.JobsUsedBy = jobs.Count(j => j.TriggerModuleGuid == trigger.Guid);
                    _gridData.Add(row);
                }
            }

            if (showModules)
            {
                foreach (var module in _jobServer.Modules.ListAll().OrderBy(m => m.Category).ThenBy(m => m.Caption))
                {
                    var row = new ModulesAndTriggersForUI();
                    row.Type = @"Module";
                    // The category is put in front of the caption, for example "[Files] Copy", so
                    // modules of one category sort together by Name.
                    row.Name = $"[{module.Category}] {module.Caption}";
                    row.Description = module.Description;
                    row.Module = module;
                    // Counts distinct job ids, not steps: a job with three steps that all run this
                    // module adds 1.
                    row.JobsUsedBy = jobs.Where(j => j.Steps.Any(s => s.ExecutionModuleGuid == module.Guid)).Select(j => j.Id).Distinct().Count();
                    _gridData.Add(row);
                }
            }

            gridMain.Rows.Clear();

            foreach (ModulesAndTriggersForUI row in _gridData)
            {
                // The count is stored as text, so gridMain_SortCompare parses it back to int when
                // sorting that column.
                var rowNdx = gridMain.Rows.Add(new string[] { row.Type, row.JobsUsedBy.ToString(), row.Name, row.Description });
                gridMain.Rows[rowNdx].Tag = row.Module;
            }

            // Sorting by Type puts modules before triggers, and gridMain_SortCompare breaks ties
            // by Name.
            gridMain.Sort(gridMain.Columns[0], ListSortDirection.Ascending);
        }


        private int SelectedRowIndex()
        {
            var index = -1;
            // Returns -1 unless exactly one row is selected and its index is within the loaded
            // list.
            if (gridMain.SelectedRows.Count == 1)
            {
                index = gridMain.SelectedRows[0].Index;
                if (index < 0 || index >= _gridData.Count)
                {
                    index = -1;
                }
            }
            return index;
        }

        private ModulesAndTriggersForUI SelectedModuleOrTrigger()
        {
            int index = SelectedRowIndex();
            if (index < 0)
                return null;
            return _gridData[index];
        }

        private void gridMain_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            gridMain.SortByColumnIndex(e.ColumnIndex);
        }

        private void gridMain_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            switch (e.Column.Name)
            {
                case "Type":
                    // Rows of the same Type are ordered by their Name cell.
                    e.SortResult = string.Compare(e.CellValue1.ToString(), e.CellValue2.ToString());
                    if (e.SortResult == 0)
                    {
                        e.SortResult = string.Compare(gridMain.Rows[e.RowIndex1].Cells["Name"].Value.ToString(),
                                                      gridMain.Rows[e.RowIndex2].Cells["Name"].Value.ToString());
                    }
                    e.Handled = true;
                    break;

                case "JobsUsedBy":
                    // Numeric compare, so 10 sorts after 9, where a text compare would put "10"
                    // before "9".
                    e.SortResult = int.Parse(e.CellValue1.ToString()).CompareTo(int.Parse(e.CellValue2.ToString()));
                    if (e.SortResult == 0)
                    {
                        e.SortResult = string.Compare(gridMain.Rows[e.RowIndex1].Cells["Name"].Value.ToString(),
                                                      gridMain.Rows[e.RowIndex2].Cells["Name"].Value.ToString());
                    }
                    e.Handled = true;
                    break;

                case "Name":
                    e.SortResult = string.Compare(e.CellValue1.ToString(), e.CellValue2.ToString());
                    e.Handled = true;
                    break;

                case "Description":
                    // The null-conditional calls allow a missing description; string.Compare puts
                    // a null before any string.
                    e.SortResult = string.Compare(e.CellValue1?.ToString(), e.CellValue2?.ToString());
                    e.Handled = true;
                    break;

                default:
                    // Any other column falls back to the grid's default comparison.
                    e.Handled = false;
                    break;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The form has no control box, so Escape is the keyboard way to close it.
            if (e.KeyChar == (char)Keys.Escape)
            {
                Close();
                e.Handled = true;
            }
            else
            {
                base.OnKeyPress(e);
            }
        }

        private void gridMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Passes ViewInfo to ProcessKey as the F1 action.
            e.ProcessKey(f1: ViewInfo);
        }

        private void gridMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index is a header double-click, which opens nothing.
            if (e.RowIndex >= 0)
            {
                ViewInfo();
            }
        }

        private void ViewInfo()
        {
            var index = SelectedRowIndex();
            if (index == -1)
                return;

            // The object is read from the row's Tag rather than from the row list, so it matches
            // the row shown after a sort. Triggers are stored as ModuleDtoForView too, so both
            // kinds open the dialog.
            var module = gridMain.Rows[index].Tag as ModuleDtoForView;
            if (module == null)
                return;

            var dlg = new Forms.dlgModuleInfo(_jobServer, module);
            dlg.ShowDialog(this);
            // Raises this form again after the modal dialog closes.
            BringToFront();
        }

        private void OnJobServerEvent(object sender, JobServerEventArgs e)
        {
            // Closes this form only when its own server connection is removed. Events for other
            // servers are ignored.
            if (e.EventType == JobServerEventType.Removed && e.JobServer == _jobServer)
            {
                Utils.CloseForm(this);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Columns and data are set up only after the base load has run, and the focus is set
            // last.
            InitControls();
            UpdateControls();
        }

        protected override void OnClosed(EventArgs e)
        {
            UninitControls();
            base.OnClosed(e);
        }

        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            LoadGridData();
        }

        private class ModulesAndTriggersForUI
        {
            public string Type { get; set; }
            public int JobsUsedBy { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public ModuleDtoForView Module { get; set; }
        }

        /// <summary>
        /// Both buttons use CheckOnClick, so each button's checked state has already toggled when
        /// this handler reloads the grid with the new filter.
        /// </summary>
        private void selectButtons_Click(object sender, EventArgs e)
        {
            LoadGridData();
        }
    }
}
