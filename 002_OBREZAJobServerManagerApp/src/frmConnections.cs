/*
 * Shows one job server's connections in a grid that can be filtered by connection type, and lets
 * the user create, edit and delete them through a modal dialog. The constructor fetches the type
 * list before the designer controls exist. OnLoad then reads the saved settings and calls
 * InitControls, which fills the type drop-down, hooks grid and server events and does the first
 * load. Every reload goes through ResetGridData, which refetches, sorts, filters and binds the
 * rows, restores a selection and refreshes the toolbar buttons. Edits, deletes, filter changes and
 * server Updated events all trigger that reload, while column widths are saved on closing and
 * restored on the first binding. A small connection-type subclass for UI use follows the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using OBREZA.JobServer.Api;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Selection lookups use the grid row position as an index into _gridData, so the grid must
    /// stay bound directly to that list.
    /// </summary>
    public class frmConnections : FormBase
    {
        // ------------------------------
        //
        // Extra state
        //
        // ------------------------------

        private readonly MySettings _settings;
        /// <summary>
        /// The filtered, sorted list bound as the grid's DataSource, so grid row n is element n. It
        /// is also passed to the edit dialog.
        /// </summary>
        private List<ConnectionDtoForView> _gridData;
        /// <summary>
        /// Sorted by Caption. Drop-down item i+1 is element i, because index 0 holds the
        /// "&lt;All&gt;" placeholder.
        /// </summary>
        private List<ConnectionTypeDto> _allConnectionTypes;
        /// <summary>
        /// Zero or less means no type filter; the filter in ResetGridData keeps every row in that
        /// case.
        /// </summary>
        private long _selectedConnectionTypeId;
        /// <summary>
        /// Re-entry guard for UpdateTypeFilter, set only while a filter-driven reload runs.
        /// </summary>
        private bool _handlingFilterChangeEvent;

        /// <summary>
        /// Applied on every DataBindingComplete. The column names must match ConnectionDtoForView
        /// properties and the names used to save and restore widths.
        /// </summary>
        private readonly GridColumnSpec[] _columnSpecs = new[] {
            new GridColumnSpec(typeof(string), "ConnectionTypeCaption", "Type", null, true,  false,   200,  null,   null, null, null),
            new GridColumnSpec(typeof(string), "Name",  "Name",   null, false, false, 200,  null,   null, null, null),
            new GridColumnSpec(typeof(string), "Description", "Description", null, false, false, null, DataGridViewAutoSizeColumnMode.Fill, null, null, null),
        };

        // ------------------------------
        //
        // Controls
        //
        // ------------------------------

        private IContainer components;
        private DataGridViewEx gridMain;
        private ToolStrip toolStrip;
        private ToolStripButton tsbNew;
        private ToolStripButton tsbEdit;
        private ToolStripButton tsbDelete;
        private ToolStripComboBox drpTypes;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel lblType;

        // ------------------------------
        //
        // Abstract class implementations
        //
        // ------------------------------

        public override string FormEntityCaption
        {
            get { return "Connection"; }
        }

        // ------------------------------
        //
        // Construction and init/uninit
        //
        // ------------------------------

        public frmConnections(JobServer.Api.JobServer js)
            : base(js)
        {
            WindowTitle = "Connections";

            // read in our settings
            _settings = new MySettings(this, "frmConnections");

            // Runs before the controls exist because it only queries the server; no exception is
            // caught here, so a failure escapes the constructor.
            LoadStaticData();
            InitializeComponent();
        }
        private void LoadStaticData()
        {
            _allConnectionTypes = _jobServer.ConnectionTypes.ListAll().OrderBy(x => x.Caption).ToList();
        }
        private void InitControls()
        {
            drpTypes.ComboBox.ValueMember = "Id";
            drpTypes.ComboBox.DisplayMember = "Caption";
            drpTypes.Items.Clear();
            // The Id 0 placeholder makes index 0 mean "no filter" and shifts every real type down
            // by one position.
            drpTypes.Items.Add(new ConnectionTypeDto() { Caption = "<All>", Id = 0 });
            foreach (var m in _allConnectionTypes)
            {
                drpTypes.Items.Add(m);
            }
            // This raises SelectedIndexChanged, but UpdateTypeFilter returns early unless
            // _formHasFinishedLoading is set, and ResetGridData below loads the rows anyway.
            drpTypes.SelectedIndex = 0;

            gridMain.DataBindingComplete += OnDataBindingComplete;
            // Program.ServerConnections keeps a reference to this form through this handler until
            // UninitControls removes it.
            Program.ServerConnections.JobServerEvent += OnJobServerEvent;
            ResetGridData();
        }
        private void UninitControls()
        {
            gridMain.DataBindingComplete -= OnDataBindingComplete;
            Program.ServerConnections.JobServerEvent -= OnJobServerEvent;
        }

        // ------------------------------
        //
        // Updating controls
        //
        // ------------------------------

        protected override void UpdateControls()
        {
            base.UpdateControls();

            var selCount = gridMain.SelectedRows.Count;

            tsbNew.Enabled = true;
            // Edit needs exactly one row; Delete also acts only on a single row, because
            // SelectedConnection returns null for any other count.
            tsbEdit.Enabled = selCount == 1;
            tsbDelete.Enabled = selCount >= 1;

            // Keeps focus on the grid so keys reach gridMain_KeyDown.
            gridMain.Focus();
        }

        // ------------------------------
        //
        // Handling grid data
        //
        // ------------------------------

        private void ResetGridData(ConnectionDtoForView selectConnection = null, int rowIndex = -1)
        {
            try
            {
                // Each reload starts from a fresh server list, ordered by type caption and then by
                // name, before the type filter is applied.
                _gridData = _jobServer.Connections.ListAll()
                    .Select(x => new ConnectionDtoForView(x))
                    .OrderBy(x => x.ConnectionTypeCaption)
                    .ThenBy(x => x.Name)
                    .ToList();
            }
            catch (Exception ex)
            {
                // When Handle returns true, _gridData keeps its previous contents, or null on the
                // first load, and the filter below copes with both.
                if (!ex.Handle(this, ExAction.Load, "Connections"))
                    throw;
            }

            // filter
            _gridData = (_gridData ?? new List<ConnectionDtoForView>())
                .Where(x => _selectedConnectionTypeId <= 0 || x.ConnectionTypeId == _selectedConnectionTypeId)
                .ToList();

            // update grid
            gridMain.DataSource = _gridData;

            // reset index if needed
            if (_gridData.Count > 0)
            {
                // An explicit connection takes priority over rowIndex and is matched by Id.
                // FindIndex returns -1 if the filter now hides it, so no row is explicitly
                // selected.
                if (selectConnection != null)
                    rowIndex = _gridData.FindIndex(x => x.Id == selectConnection.Id);

                if (rowIndex >= 0)
                {
                    // Handles an index taken before a delete. For example, deleting the last of 5
                    // rows passes 4; the list now has 4 rows, so Clamp(0, 3) selects the new last
                    // row.
                    rowIndex = rowIndex.Clamp(0, _gridData.Count - 1);
                    gridMain.ClearSelection();
                    gridMain.Rows[rowIndex].Selected = true;
                }
            }

            UpdateControls();
        }
        private void OnDataBindingComplete(object o, DataGridViewBindingCompleteEventArgs a)
        {
            var grid = o as DataGridViewEx;

            if (grid != null)
            {
                _columnSpecs.ApplyToGrid(grid);
                grid.MakeColumnsResizable();

                // Widths are restored only during the initial load, so later reloads keep the
                // user's manual resizing. A stored value of -1 or less falls back to 60 or 250,
                // and Description fills the remaining space through its column spec.
                if (!_formHasFinishedLoading)
                {
                    // restore the manually resizable column widths
                    gridMain.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    gridMain.Columns["ConnectionTypeCaption"].Width = _settings.CWType > 0 ? _settings.CWType : 60;
                    gridMain.Columns["Name"].Width = _settings.CWName > 0 ? _settings.CWName : 250;

                }
            }
        }
        private int SelectedRowIndex()
        {
            // Returns -1 unless exactly one row is selected and its index lies inside _gridData,
            // which guards against the grid and the list being briefly out of step.
            if (gridMain.SelectedRows.Count == 1)
            {
                var rowIndex = gridMain.SelectedRows[0].Index;
                if (rowIndex >= 0 && rowIndex < _gridData.Count)
                {
                    return rowIndex;
                }
            }
            return -1;
        }
        private ConnectionDtoForView SelectedConnection()
        {
            var rowIndex = SelectedRowIndex();
            return (rowIndex >= 0) ? _gridData[rowIndex] : null;
        }

        // ------------------------------
        //
        // Event Handlers (for this form/window)
        //
        // ------------------------------

        private void DoKeyDown(KeyEventArgs e)
        {
            e.ProcessKey(EditConnection, EditConnection, DeleteConnection, NewConnection);
        }
        private void EditConnection()
        {
            var connection = SelectedConnection();
            if (connection != null)
            {
                // After OK, the dialog's ResultDto is reselected by Id, and the shared server list
                // is told about the change.
                using (var dlg = new dlgConnectionEdit(_jobServer, _gridData, connection))
                {
                    dlg.ShowDialog(this);
                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        ResetGridData(selectConnection: dlg.ResultDto);
                        Program.ServerConnections.Updated(_jobServer);
                    }
                    // A fatal error closes this form even when the dialog returned OK.
                    if (dlg.EncounteredFatalError)
                    {
                        Close();
                    }
                }
            }
            UpdateControls();
        }
        private void NewConnection()
        {
            // A null connection opens the dialog in create mode.
            using (var dlg = new dlgConnectionEdit(_jobServer, _gridData, null))
            {
                dlg.ShowDialog(this);
                if (dlg.DialogResult == DialogResult.OK)
                {
                    ResetGridData(selectConnection: dlg.ResultDto);
                    Program.ServerConnections.Updated(_jobServer);
                }
                if (dlg.EncounteredFatalError)
                {
                    Close();
                }
            }
            UpdateControls();
        }
        private void DeleteConnection()
        {
            var connection = SelectedConnection();
            if (connection != null)
            {
                // Button2 makes No the default, so pressing Enter does not delete.
                DialogResult choice = MessageBox.Show("Are you sure you want to delete \"" + connection.Name + "\"?", "Delete Connection?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (choice == System.Windows.Forms.DialogResult.Yes)
                {
                    try
                    {
                        _jobServer.Connections.Delete(connection.Id);
                        // SelectedRowIndex is read before the reload, while the grid is still
                        // bound to the old list, so the row position survives the deletion.
                        ResetGridData(rowIndex: SelectedRowIndex());
                        Program.ServerConnections.Updated(_jobServer);
                    }
                    catch (Exception ex)
                    {
                        // On a handled failure the grid is not reloaded, and the deleted row stays
                        // visible.
                        if (!ex.Handle(this, ExAction.Delete, name: connection.Name))
                            throw;
                    }
                }
            }
            UpdateControls();
        }
        private void UpdateTypeFilter(bool forceUpdate = false)
        {
            // Ignores change events fired while the drop-down is filled during loading, unless
            // forceUpdate is set.
            if (!_formHasFinishedLoading && !forceUpdate)
                return;
            // Stops a nested reload if anything during ResetGridData changes the drop-down again.
            if (_handlingFilterChangeEvent)
                return;

            try
            {
                _handlingFilterChangeEvent = true;
                // Undoes the placeholder offset: SelectedIndex 3 maps to
                // _allConnectionTypes[2].Id, and index 0 maps to 0, meaning all types.
                _selectedConnectionTypeId = drpTypes.SelectedIndex > 0 ? _allConnectionTypes[drpTypes.SelectedIndex - 1].Id : 0;
                ResetGridData();
            }
            finally
            {
                _handlingFilterChangeEvent = false;
            }
        }
        private void OnJobServerEvent(object sender, JobServerEventArgs e)
        {
            switch (e.EventType)
            {
                // Only events for this form's own server are acted on. Removed closes the form,
                // and Updated reloads while keeping the current row position.
                case JobServerEventType.Removed:
                    if (e.JobServer == _jobServer)
                        Utils.CloseForm(this, false);
                    break;
                case JobServerEventType.Updated:
                    if (e.JobServer == _jobServer)
                        ResetGridData(rowIndex: SelectedRowIndex());
                    break;
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Settings must be read before InitControls, because its first binding restores column
            // widths from them.
            _settings.Read();
            InitControls();
            UpdateControls();
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // Current widths are copied into the settings before _settings.OnClosing, so the
            // persisted values reflect the user's layout.
            _settings.CWType = gridMain.Columns["ConnectionTypeCaption"].Width;
            _settings.CWName = gridMain.Columns["Name"].Width;
            _settings.CWDesc = gridMain.Columns["Description"].Width;
            _settings.OnClosing();
            base.OnClosing(e);
        }
        protected override void OnClosed(EventArgs e)
        {
            // Detaches the program-wide event handler once the window is gone, so no server event
            // reloads a closed grid.
            UninitControls();
            base.OnClosed(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            DoKeyDown(e);
            base.OnKeyDown(e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Esc key pressed - do before anything else
            if (e.KeyChar == (char)Keys.Escape)
            {
                Close();
                // Marking the key handled stops further processing after Close.
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }
        private void gridMain_KeyDown(object sender, KeyEventArgs e)
        {
            DoKeyDown(e);
        }
        private void gridMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Double-clicking a header gives RowIndex -1, which must not open the editor.
            if (e.RowIndex >= 0)
            {
                EditConnection();
            }
        }
        private void gridMain_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }
        private void tsbNew_Click(object sender, EventArgs e)
        {
            NewConnection();
        }
        private void tsbEdit_Click(object sender, EventArgs e)
        {
            EditConnection();
        }
        private void tsbDelete_Click(object sender, EventArgs e)
        {
            DeleteConnection();
        }
        private void drpTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTypeFilter();
        }

        // ------------------------------
        //
        // Designer
        //
        // ------------------------------

        protected override void Dispose(bool disposing)
        {
            // Releases designer-owned components before the base form cleans up.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The grid allows a single selection of a full row, with no user-added or
        /// user-deleted rows. KeyPreview lets the form see keys before its controls do.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            this.toolStrip = new ToolStrip();
            this.tsbNew = new ToolStripButton();
            this.tsbEdit = new ToolStripButton();
            this.tsbDelete = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.lblType = new ToolStripLabel();
            this.drpTypes = new ToolStripComboBox();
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
                this.tsbNew,
                this.tsbEdit,
                this.tsbDelete,
                this.toolStripSeparator1,
                this.lblType,
                this.drpTypes});
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new Padding(0, 0, 2, 0);
            this.toolStrip.Size = new Size(800, 39);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "ToolStrip";
            //
            // tsbNew
            //
            this.tsbNew.Font = new Font("Segoe UI", 12F);
            this.tsbNew.Image = Properties.Resources.toolbar_fa_plus;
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
            this.tsbEdit.Image = Properties.Resources.toolbar_fa_pencil;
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
            this.tsbDelete.Image = Properties.Resources.toolbar_fa_trash_at;
            this.tsbDelete.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbDelete.ImageTransparentColor = Color.Transparent;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new Size(90, 36);
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.Click += new EventHandler(this.tsbDelete_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 39);
            //
            // lblType
            //
            this.lblType.Font = new Font("Segoe UI", 12F);
            this.lblType.Name = "lblType";
            this.lblType.Size = new Size(42, 36);
            this.lblType.Text = "Type";
            //
            // drpTypes
            //
            this.drpTypes.AutoSize = false;
            this.drpTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.drpTypes.DropDownWidth = 300;
            this.drpTypes.Font = new Font("Segoe UI", 12F);
            this.drpTypes.Name = "drpTypes";
            this.drpTypes.Size = new Size(301, 29);
            this.drpTypes.SelectedIndexChanged += new EventHandler(this.drpTypes_SelectedIndexChanged);
            //
            // gridMain
            //
            this.gridMain.AllowUserToAddRows = false;
            this.gridMain.AllowUserToDeleteRows = false;
            this.gridMain.AllowUserToResizeRows = false;
            alternatingCellStyle.BackColor = SystemColors.Info;
            this.gridMain.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            this.gridMain.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.gridMain.BorderStyle = BorderStyle.None;
            headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = SystemColors.ControlDark;
            headerCellStyle.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            headerCellStyle.ForeColor = SystemColors.WindowText;
            headerCellStyle.SelectionBackColor = SystemColors.Highlight;
            headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
            headerCellStyle.WrapMode = DataGridViewTriState.True;
            this.gridMain.ColumnHeadersDefaultCellStyle = headerCellStyle;
            this.gridMain.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.gridMain.DefaultCellStyle = defaultCellStyle;
            this.gridMain.EditMode = DataGridViewEditMode.EditOnEnter;
            this.gridMain.Location = new Point(4, 43);
            this.gridMain.MultiSelect = false;
            this.gridMain.Name = "gridMain";
            this.gridMain.RowHeadersVisible = false;
            this.gridMain.RowHeadersWidth = 62;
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
            // frmConnections
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(800, 450);
            this.ControlBox = false;
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.gridMain);
            this.KeyPreview = true;
            this.Name = "frmConnections";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Connections";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((ISupportInitialize)(this.gridMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // ------------------------------
        //
        // Types
        //
        // ------------------------------

        private class MySettings : WindowSettings
        {
            /// <summary>
            /// Column widths in pixels, or -1 when nothing has been stored yet.
            /// </summary>
            public int CWType { get; set; }
            public int CWName { get; set; }
            public int CWDesc { get; set; }

            public MySettings(Form f, string subkey)
                : base(f, subkey)
            {
            }

            public override void Read()
            {
                base.Read();

                // The -1 default is what makes OnDataBindingComplete fall back to its built-in
                // widths.
                CWType = GetInt("CWType", -1);
                CWName = GetInt("CWName", -1);
                CWDesc = GetInt("CWDesc", -1);
            }
            public override void Write()
            {
                base.Write();

                Set("CWType", CWType);
                Set("CWName", CWName);
                Set("CWDesc", CWDesc);
            }
        }
    }
    /// <summary>
    /// A connection type that carries an extra CachedValue for UI use.
    /// </summary>
    internal class ConnectionTypeDtoForUI : ConnectionTypeDto
    {
        public string CachedValue { get; set; }

        public ConnectionTypeDtoForUI()
        {
        }
        public ConnectionTypeDtoForUI(ConnectionTypeDto dto)
            : base(dto)
        {
            // Starts the cached value from the type's Template.
            CachedValue = dto.Template;
        }
        public ConnectionTypeDtoForUI(ConnectionTypeDtoForUI dto)
            : base(dto)
        {
            // The copy constructor keeps the other object's cached value rather than reseeding it
            // from Template.
            CachedValue = dto.CachedValue;
        }
    }
}
