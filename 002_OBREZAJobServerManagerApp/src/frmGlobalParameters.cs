/*
 * Shows one job server's global parameters in a grid and lets the user refresh, add, edit and
 * delete them. ResetGridData fetches every parameter from the server, sorts them by Symbol, binds
 * the list to the grid and restores a selection; the New, Edit and Delete actions call the dialog
 * or the API, then reload and notify Program.ServerConnections. JobServerEvent notifications for
 * this same server either reload the grid or close the form. Column widths are read from
 * MySettings in OnLoad, applied while the first binding completes, and saved back in OnClosing.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Api;
using OBREZA.JobServer.Model;

#endregion

namespace OBREZA.JobServer.Manager.App
{
    public class frmGlobalParameters : FormBase
    {
        /// <summary>
        /// Window settings for this form, keyed by the subkey "frmGlobalParameters"; it carries the
        /// three saved column widths, which are -1 when none were stored.
        /// </summary>
        private readonly MySettings _settings;
        /// <summary>
        /// Rows bound to gridMain in Symbol order, so a grid row index is also an index into this
        /// list, which SelectedRowIndex and SelectedGP rely on.
        /// </summary>
        private List<GlobalDtoForView> _gridData;

        #region Columns Spcification

        /// <summary>
        /// Applied again after every data binding; Description fills whatever width Symbol (200)
        /// and Value (300) leave.
        /// </summary>
        private readonly GridColumnSpec[] _columnSpecs =
        {
            new GridColumnSpec(typeof(string), "Symbol", "Name", null, true, false, width: 200),
            new GridColumnSpec(typeof(string), "Value", "Value", width: 300),
            new GridColumnSpec(typeof(string), "Description", "Description", width: null,
                autoSizeMode: DataGridViewAutoSizeColumnMode.Fill),
        };

        #endregion

        #region Construction and Destrution

        public frmGlobalParameters(JobServer.Api.JobServer js)
            : base(js)
        {
            WindowTitle = "Global Parameters";

            // Created before the controls exist; the stored values are only read later, in OnLoad.
            _settings = new MySettings(this, "frmGlobalParameters");

            InitializeComponent();
        }

        #endregion

        #region Implementation of FormBase

        public override string FormEntityCaption => "Global Parameter";

        #endregion

        #region Helpers

        /// <summary>
        /// Called from OnLoad, so the event handlers are attached before the first ResetGridData
        /// binds the grid and raises DataBindingComplete.
        /// </summary>
        private void InitControls()
        {
            gridMain.DataBindingComplete += OnDataBindingComplete;

            Program.ServerConnections.JobServerEvent += OnJobServerEvent;

            ResetGridData();
        }

        private void UninitControls()
        {
            gridMain.DataBindingComplete -= OnDataBindingComplete;

            Program.ServerConnections.JobServerEvent -= OnJobServerEvent;
        }

        /// <summary>
        /// Edit needs exactly one selected row and Delete at least one; focus goes back to the grid
        /// so its KeyDown shortcuts keep working after a toolbar click.
        /// </summary>
        protected override void UpdateControls()
        {
            base.UpdateControls();

            var selectionCount = gridMain.SelectedRows.Count;

            tsbNew.Enabled = true;
            tsbEdit.Enabled = selectionCount == 1;
            tsbDelete.Enabled = selectionCount >= 1;

            gridMain.Focus();
        }

        #endregion

        #region Grid Support

        /// <summary>
        /// A given globalParam takes priority: its Id is looked up in the fresh list and replaces
        /// rowIndex. With neither argument, no row is selected after the reload.
        /// </summary>
        private void ResetGridData(GlobalDtoForView globalParam = null, int rowIndex = -1)
        {
            try
            {
                _gridData = _jobServer.Globals.ListAll()
                    .OrderBy(x => x.Symbol).ToList();
            }
            catch (Exception e)
            {
                // If Handle reports the error as dealt with, _gridData keeps the previous list, or
                // stays null on the first load.
                if (!e.Handle(this, ExAction.Load, "Global Parameters"))
                    throw;
            }

            // Covers a failed first load, so the grid binds to an empty list instead of null.
            _gridData = _gridData ?? new List<GlobalDtoForView>();

            gridMain.DataSource = _gridData;

            if (_gridData.Count > 0)
            {
                if (globalParam != null)
                    rowIndex = _gridData.FindIndex(x => x.Id == globalParam.Id);

                // A globalParam whose Id is no longer in the list gives -1 here, and the grid is
                // left without a selection.
                if (rowIndex >= 0)
                {
                    // A stale index from before the reload is pulled into range: with 5 rows and
                    // row 4 selected, deleting one leaves 4 rows, so 4 clamps to 3 and the new
                    // last row is selected.
                    rowIndex = rowIndex.Clamp(0, _gridData.Count - 1);
                    gridMain.ClearSelection();
                    gridMain.Rows[rowIndex].Selected = true;
                }
            }

            UpdateControls();
        }

        /// <summary>
        /// Runs on every DataSource assignment, so the column specs are re-applied after each
        /// reload.
        /// </summary>
        private void OnDataBindingComplete(object o, DataGridViewBindingCompleteEventArgs a)
        {
            if (o is DataGridViewEx grid)
            {
                _columnSpecs.ApplyToGrid(grid);

                grid.MakeColumnsResizable();

                // Saved widths are applied only during the initial load; a value of -1 or 0 keeps
                // the width set by the column spec.
                if (!_formHasFinishedLoading)
                {
                    gridMain.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

                    if (_settings.CWSymbol > 0)
                        gridMain.Columns["Symbol"].Width = _settings.CWSymbol;

                    if (_settings.CWValue > 0)
                        gridMain.Columns["Value"].Width = _settings.CWValue;

                    if (_settings.CWDescription > 0)
                        gridMain.Columns["Description"].Width = _settings.CWDescription;
                }
            }
        }

        /// <summary>
        /// Returns -1 unless exactly one row is selected and its index falls inside _gridData.
        /// </summary>
        private int SelectedRowIndex()
        {
            if (gridMain.SelectedRows.Count == 1)
            {
                var rowIndex = gridMain.SelectedRows[0].Index;
                if (rowIndex >= 0 && rowIndex < _gridData.Count)
                    return rowIndex;
            }

            return -1;
        }

        private GlobalDtoForView SelectedGP()
        {
            var rowIndex = SelectedRowIndex();
            if (rowIndex < 0)
                return null;

            return _gridData[rowIndex];
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Both the form's and the grid's KeyDown route through here, so keyboard shortcuts behave
        /// the same wherever focus is.
        /// </summary>
        private void DoKeyDown(KeyEventArgs e)
        {
            e.ProcessKey(
                EditGlobal,
                EditGlobal,
                DeleteGlobal,
                NewGlobal);
        }

        private void EditGlobal()
        {
            var jobServerEntity = SelectedGP();
            if (jobServerEntity != null)
            {
                // Get the definitive entity instance from the DB for editing purposes
                try
                {
                    // Reloads from the server while keeping the current row, so the dialog edits
                    // the latest stored values. If the reload fails and Handle absorbs the error,
                    // the method returns at once.
                    ResetGridData(rowIndex: SelectedRowIndex());
                }
                catch (Exception e)
                {
                    if (!e.Handle(this, ExAction.Load))
                        throw;

                    return;
                }

                // The row is found again by Symbol rather than by index; if the parameter has
                // vanished on the server, this is null and no dialog opens.
                jobServerEntity = _gridData.FirstOrDefault(x => x.Symbol == jobServerEntity.Symbol);

                if (jobServerEntity != null)
                {
                    using (var dlg = new dlgGlobalParameterEdit(_jobServer, _gridData, jobServerEntity))
                    {
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                        {
                            // Reloads the list and selects the saved parameter by its Id.
                            ResetGridData(dlg.ResultDto);

                            Program.ServerConnections.Updated(_jobServer);
                        }

                        // The form closes after a fatal dialog error, whether or not OK was
                        // returned.
                        if (dlg.EncounteredFatalError)
                            Close();
                    }
                }
            }

            UpdateControls();
        }

        private void NewGlobal()
        {
            using (var dlg = new dlgGlobalParameterEdit(_jobServer, _gridData))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    ResetGridData(dlg.ResultDto);

                    Program.ServerConnections.Updated(_jobServer);
                }

                if (dlg.EncounteredFatalError)
                    Close();
            }

            UpdateControls();
        }

        private void DeleteGlobal()
        {
            var selection = SelectedGP();
            if (selection != null)
            {
                // The default button is No, so pressing Enter does not delete.
                if (MessageBox.Show($"Are you sure you want to delete \"{selection.Symbol}\"?", "Delete Parameter?",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) ==
                DialogResult.Yes)
                {
                    try
                    {
                        _jobServer.Globals.Delete(selection.Id);
                        // SelectedRowIndex is evaluated before the reload, against the old list;
                        // ResetGridData clamps it to the shorter list.
                        ResetGridData(rowIndex: SelectedRowIndex());

                        Program.ServerConnections.Updated(_jobServer);
                    }
                    catch (Exception e)
                    {
                        // The symbol is passed so the error message can name the parameter that
                        // failed to delete.
                        if (!e.Handle(this, ExAction.Delete, null, selection.Symbol))
                            throw;
                    }
                }
            }

            UpdateControls();
        }

        /// <summary>
        /// Events that concern other job servers are ignored.
        /// </summary>
        private void OnJobServerEvent(object sender, JobServerEventArgs e)
        {
            switch (e.EventType)
            {
                case JobServerEventType.Removed:
                    if (e.JobServer == _jobServer)
                    {
                        // This server was removed, so this window is closed.
                        Utils.CloseForm(this, false);
                    }
                    break;

                case JobServerEventType.Updated:
                    if (e.JobServer == _jobServer)
                    {
                        // Another window changed this server, so the grid is reloaded with the
                        // current row kept where possible.
                        ResetGridData(rowIndex: SelectedRowIndex());
                    }
                    break;
            }
        }

        #endregion

        #region Event Handlers (Form)

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Must come before InitControls, because the first binding completes inside it and
            // reads the saved widths.
            _settings.Read();

            InitControls();

            UpdateControls();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaches from the application-wide JobServerEvent so a closed form no longer
            // receives it.
            UninitControls();

            base.OnClosed(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Widths are captured while the columns still exist, before OnClosed runs.
            _settings.CWSymbol = gridMain.Columns["Symbol"].Width;
            _settings.CWValue = gridMain.Columns["Value"].Width;
            _settings.CWDescription = gridMain.Columns["Description"].Width;
            _settings.OnClosing();

            base.OnClosing(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            DoKeyDown(e);

            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // KeyPreview lets the form see Escape first, and with no control box this is the
            // keyboard way to close.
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
            DoKeyDown(e);
        }

        private void gridMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the column header arrives with RowIndex -1 and is ignored.
            if (e.RowIndex >= 0)
            {
                EditGlobal();
            }
        }

        private void gridMain_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            ResetGridData();
        }

        private void tsbNew_Click(object sender, EventArgs e)
        {
            NewGlobal();
        }

        private void tsbEdit_Click(object sender, EventArgs e)
        {
            EditGlobal();
        }

        private void tsbDelete_Click(object sender, EventArgs e)
        {
            DeleteGlobal();
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.toolStrip = new ToolStrip();
            this.tsbNew = new ToolStripButton();
            this.tsbRefresh = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tsbEdit = new ToolStripButton();
            this.tsbDelete = new ToolStripButton();
            this.gridMain = new DataGridViewEx();
            this.toolStrip.SuspendLayout();
            ((ISupportInitialize)(this.gridMain)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AccessibleName = "Main toolbar";
            this.toolStrip.AllowMerge = false;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new Size(32, 32);
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
            this.tsbRefresh,
            this.toolStripSeparator1,
            this.tsbNew,
            this.tsbEdit,
            this.tsbDelete});
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new Padding(0, 0, 2, 0);
            this.toolStrip.Size = new Size(800, 39);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "ToolStrip";
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.Font = new Font("Segoe UI", 12F);
            this.tsbRefresh.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_sync;
            this.tsbRefresh.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbRefresh.ImageTransparentColor = Color.Transparent;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new Size(78, 36);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.Click += new EventHandler(this.tsbRefresh_Click);
            // 
            // tsbNew
            // 
            this.tsbNew.Font = new Font("Segoe UI", 12F);
            this.tsbNew.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_plus;
            this.tsbNew.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbNew.ImageTransparentColor = Color.Transparent;
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Size = new Size(78, 36);
            this.tsbNew.Text = "New";
            this.tsbNew.Click += new EventHandler(this.tsbNew_Click);
            // 
            // tsbEdit
            // 
            this.tsbEdit.Font = new Font("Segoe UI", 12F);
            this.tsbEdit.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_pencil;
            this.tsbEdit.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbEdit.ImageTransparentColor = Color.Transparent;
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Size = new Size(72, 36);
            this.tsbEdit.Text = "Edit";
            this.tsbEdit.Click += new EventHandler(this.tsbEdit_Click);
            // 
            // tsbDelete
            // 
            this.tsbDelete.Font = new Font("Segoe UI", 12F);
            this.tsbDelete.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_trash_at;
            this.tsbDelete.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbDelete.ImageTransparentColor = Color.Transparent;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new Size(90, 36);
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.Click += new EventHandler(this.tsbDelete_Click);
            // 
            // gridMain
            // 
            this.gridMain.AllowUserToAddRows = false;
            this.gridMain.AllowUserToDeleteRows = false;
            this.gridMain.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = SystemColors.Info;
            this.gridMain.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.gridMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridMain.BorderStyle = BorderStyle.None;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.ControlDark;
            dataGridViewCellStyle2.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.gridMain.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.gridMain.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Window;
            dataGridViewCellStyle3.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            this.gridMain.DefaultCellStyle = dataGridViewCellStyle3;
            this.gridMain.EditMode = DataGridViewEditMode.EditOnEnter;
            this.gridMain.Location = new Point(4, 43);
            this.gridMain.MultiSelect = false;
            this.gridMain.Name = "gridMain";
            this.gridMain.RowHeadersVisible = false;
            this.gridMain.RowTemplate.Height = 26;
            this.gridMain.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.gridMain.Size = new Size(793, 404);
            this.gridMain.TabIndex = 1;
            this.gridMain.TransparentRowHighlightBorderStyle = ButtonBorderStyle.Solid;
            this.gridMain.TransparentRowHighlightMode = true;
            this.gridMain.TransparentRowHighlightWidth = 2;
            this.gridMain.TransparentRowHightlightColor = SystemColors.Highlight;
            this.gridMain.CellDoubleClick += new DataGridViewCellEventHandler(this.gridMain_CellDoubleClick);
            this.gridMain.SelectionChanged += new EventHandler(this.gridMain_SelectionChanged);
            this.gridMain.KeyDown += new KeyEventHandler(this.gridMain_KeyDown);
            // 
            // frmGlobalParameters
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(800, 450);
            this.ControlBox = false;
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.gridMain);
            this.KeyPreview = true;
            this.Name = "frmGlobalParameters";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Global Parameters for Job Server";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((ISupportInitialize)(this.gridMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private DataGridViewEx gridMain;
        private ToolStrip toolStrip;
        private ToolStripButton tsbRefresh;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbNew;
        private ToolStripButton tsbEdit;
        private ToolStripButton tsbDelete;
        #endregion

        /// <summary>
        /// Extends the base window settings with three column widths; Read defaults each width to
        /// -1 when it has no stored value, and Write stores all three.
        /// </summary>
        private class MySettings : WindowSettings
        {
            public MySettings(Form f, string subkey)
                : base(f, subkey)
            {
            }

            public int CWSymbol { get; set; }
            public int CWValue { get; set; }
            public int CWDescription { get; set; }

            public override void Read()
            {
                base.Read();
                CWSymbol = GetInt(nameof(CWSymbol), -1);
                CWValue = GetInt(nameof(CWValue), -1);
                CWDescription = GetInt(nameof(CWDescription), -1);
            }

            public override void Write()
            {
                base.Write();
                Set(nameof(CWSymbol), CWSymbol);
                Set(nameof(CWValue), CWValue);
                Set(nameof(CWDescription), CWDescription);
            }
        }
    }
}
