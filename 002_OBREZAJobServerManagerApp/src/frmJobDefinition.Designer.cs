using OBREZA.JobServer.Manager.App.Controls;

namespace OBREZA.JobServer.Manager.App
{
    partial class frmJobDefinition
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmJobDefinition));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbdErrors = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbSave = new System.Windows.Forms.ToolStripButton();
            this.tsbCancel = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbHistory = new System.Windows.Forms.ToolStripButton();
            this.numMaxRunTime = new System.Windows.Forms.NumericUpDown();
            this.lblTrigger = new System.Windows.Forms.Label();
            this.cboTrigger = new System.Windows.Forms.ComboBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblMaxRunTimeSeconds = new System.Windows.Forms.Label();
            this.lblMaxRunTime = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.btnConfigure = new System.Windows.Forms.Button();
            this.lblExceedingAction = new System.Windows.Forms.Label();
            this.cboExceedingAction = new System.Windows.Forms.ComboBox();
            this.pnlBottomSection = new System.Windows.Forms.Panel();
            this.gridSteps = new DataGridViewEx();
            this.tspSteps = new System.Windows.Forms.ToolStrip();
            this.tsbStepNew = new System.Windows.Forms.ToolStripButton();
            this.tsbEditStep = new System.Windows.Forms.ToolStripButton();
            this.tsbDuplicateStep = new System.Windows.Forms.ToolStripButton();
            this.tsbDeleteStep = new System.Windows.Forms.ToolStripButton();
            this.tsbEnabledStep = new System.Windows.Forms.ToolStripButton();
            this.tsbMoveUpStep = new System.Windows.Forms.ToolStripButton();
            this.tsbMoveDownStep = new System.Windows.Forms.ToolStripButton();
            this.lblGroup = new System.Windows.Forms.Label();
            this.cboGroup = new System.Windows.Forms.ComboBox();
            this.pnlRunStats = new System.Windows.Forms.Panel();
            this.capLastRunDate = new System.Windows.Forms.Label();
            this.capMaxRun = new System.Windows.Forms.Label();
            this.capAvgRun = new System.Windows.Forms.Label();
            this.capLastModifiedOn = new System.Windows.Forms.Label();
            this.capLastModifiedBy = new System.Windows.Forms.Label();
            this.capNextRunDate = new System.Windows.Forms.Label();
            this.lblMaxRun = new System.Windows.Forms.Label();
            this.lblAvgRun = new System.Windows.Forms.Label();
            this.lblLastModifiedOn = new System.Windows.Forms.Label();
            this.lblLastModifiedBy = new System.Windows.Forms.Label();
            this.lblNextRunDate = new System.Windows.Forms.Label();
            this.lblLastRunDate = new System.Windows.Forms.Label();
            this.chkEnabled = new System.Windows.Forms.CheckBox();
            this.lblRecurDesc = new System.Windows.Forms.Label();
            this.lblNotifyOperator = new System.Windows.Forms.Label();
            this.chkNotifyOnSuccess = new System.Windows.Forms.CheckBox();
            this.chkNotifyOnWarning = new System.Windows.Forms.CheckBox();
            this.chkNotifyOnFailure = new System.Windows.Forms.CheckBox();
            this.lblParameters = new System.Windows.Forms.Label();
            this.lblParameterList = new System.Windows.Forms.Label();
            this.btnDefineParameters = new System.Windows.Forms.Button();
            this.ttpLblParameters = new System.Windows.Forms.ToolTip(this.components);
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxRunTime)).BeginInit();
            this.pnlBottomSection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSteps)).BeginInit();
            this.tspSteps.SuspendLayout();
            this.pnlRunStats.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AccessibleName = "Main toolbar";
            this.toolStrip.AllowMerge = false;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbdErrors,
            this.tsbSave,
            this.tsbCancel,
            this.tsbDelete,
            this.tsbHistory});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip.Size = new System.Drawing.Size(1012, 39);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "ToolStrip";
            // 
            // tsbdErrors
            // 
            this.tsbdErrors.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbdErrors.ForeColor = System.Drawing.Color.Firebrick;
            this.tsbdErrors.Image = Properties.Resources.general_fa_bomb;
            this.tsbdErrors.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbdErrors.Name = "tsbdErrors";
            this.tsbdErrors.Size = new System.Drawing.Size(94, 36);
            this.tsbdErrors.Text = "Errors";
            this.tsbdErrors.DropDownOpening += new System.EventHandler(this.tsbdErrors_DropDownOpening);
            this.tsbdErrors.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsbdErrors_DropDownItemClicked);
            // 
            // tsbSave
            // 
            this.tsbSave.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbSave.Image = Properties.Resources.toolbar_fa_check;
            this.tsbSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbSave.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbSave.Name = "tsbSave";
            this.tsbSave.Size = new System.Drawing.Size(77, 36);
            this.tsbSave.Text = "Save";
            this.tsbSave.Click += new System.EventHandler(this.tsbSave_Click);
            // 
            // tsbCancel
            // 
            this.tsbCancel.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbCancel.Image = Properties.Resources.toolbar_fa_times;
            this.tsbCancel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbCancel.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbCancel.Name = "tsbCancel";
            this.tsbCancel.Size = new System.Drawing.Size(92, 36);
            this.tsbCancel.Text = "Cancel";
            this.tsbCancel.Click += new System.EventHandler(this.tsbCancel_Click);
            // 
            // tsbDelete
            // 
            this.tsbDelete.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbDelete.Image = Properties.Resources.toolbar_fa_trash_at;
            this.tsbDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(90, 36);
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // tsbHistory
            // 
            this.tsbHistory.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbHistory.Image = Properties.Resources.toolbar_fa_book;
            this.tsbHistory.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbHistory.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbHistory.Name = "tsbHistory";
            this.tsbHistory.Size = new System.Drawing.Size(95, 36);
            this.tsbHistory.Text = "History";
            this.tsbHistory.Click += new System.EventHandler(this.tsbHistory_Click);
            // 
            // numMaxRunTime
            // 
            this.numMaxRunTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numMaxRunTime.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numMaxRunTime.Location = new System.Drawing.Point(127, 296);
            this.numMaxRunTime.Margin = new System.Windows.Forms.Padding(2);
            this.numMaxRunTime.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.numMaxRunTime.Name = "numMaxRunTime";
            this.numMaxRunTime.Size = new System.Drawing.Size(67, 29);
            this.numMaxRunTime.TabIndex = 15;
            this.numMaxRunTime.Enter += new System.EventHandler(this.numMaxRunTime_Enter);
            // 
            // lblTrigger
            // 
            this.lblTrigger.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrigger.Location = new System.Drawing.Point(6, 235);
            this.lblTrigger.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTrigger.Name = "lblTrigger";
            this.lblTrigger.Size = new System.Drawing.Size(117, 25);
            this.lblTrigger.TabIndex = 9;
            this.lblTrigger.Text = "Trigger";
            this.lblTrigger.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cboTrigger
            // 
            this.cboTrigger.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTrigger.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
            this.cboTrigger.FormattingEnabled = true;
            this.cboTrigger.Location = new System.Drawing.Point(127, 233);
            this.cboTrigger.Margin = new System.Windows.Forms.Padding(2);
            this.cboTrigger.Name = "cboTrigger";
            this.cboTrigger.Size = new System.Drawing.Size(275, 29);
            this.cboTrigger.TabIndex = 10;
            this.cboTrigger.SelectedValueChanged += new System.EventHandler(this.cboTrigger_SelectedValueChanged);
            // 
            // txtDescription
            // 
            this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDescription.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDescription.Location = new System.Drawing.Point(127, 106);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(2);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(874, 86);
            this.txtDescription.TabIndex = 6;
            this.txtDescription.Text = "<enter a description of the job here>";
            this.txtDescription.Enter += new System.EventHandler(this.txtDescription_Enter);
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtName.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtName.Location = new System.Drawing.Point(127, 39);
            this.txtName.Margin = new System.Windows.Forms.Padding(2);
            this.txtName.MaxLength = 50;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(874, 29);
            this.txtName.TabIndex = 2;
            this.txtName.Text = "<enter new job name text here>";
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            this.txtName.Enter += new System.EventHandler(this.txtName_Enter);
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.Location = new System.Drawing.Point(6, 106);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(117, 20);
            this.lblDescription.TabIndex = 5;
            this.lblDescription.Text = "Description";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblMaxRunTimeSeconds
            // 
            this.lblMaxRunTimeSeconds.AutoSize = true;
            this.lblMaxRunTimeSeconds.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMaxRunTimeSeconds.Location = new System.Drawing.Point(198, 295);
            this.lblMaxRunTimeSeconds.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMaxRunTimeSeconds.Name = "lblMaxRunTimeSeconds";
            this.lblMaxRunTimeSeconds.Size = new System.Drawing.Size(66, 21);
            this.lblMaxRunTimeSeconds.TabIndex = 16;
            this.lblMaxRunTimeSeconds.Text = "seconds";
            this.lblMaxRunTimeSeconds.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMaxRunTime
            // 
            this.lblMaxRunTime.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMaxRunTime.Location = new System.Drawing.Point(6, 295);
            this.lblMaxRunTime.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMaxRunTime.Name = "lblMaxRunTime";
            this.lblMaxRunTime.Size = new System.Drawing.Size(117, 20);
            this.lblMaxRunTime.TabIndex = 14;
            this.lblMaxRunTime.Text = "Max Run Time";
            this.lblMaxRunTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblName
            // 
            this.lblName.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblName.Location = new System.Drawing.Point(6, 39);
            this.lblName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(117, 20);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "Name";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnConfigure
            // 
            this.btnConfigure.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConfigure.Location = new System.Drawing.Point(407, 233);
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.Size = new System.Drawing.Size(93, 29);
            this.btnConfigure.TabIndex = 11;
            this.btnConfigure.Text = "Configure";
            this.btnConfigure.UseVisualStyleBackColor = true;
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // lblExceedingAction
            // 
            this.lblExceedingAction.AutoSize = true;
            this.lblExceedingAction.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExceedingAction.Location = new System.Drawing.Point(283, 295);
            this.lblExceedingAction.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblExceedingAction.Name = "lblExceedingAction";
            this.lblExceedingAction.Size = new System.Drawing.Size(217, 21);
            this.lblExceedingAction.TabIndex = 17;
            this.lblExceedingAction.Text = "Action on Exceeding Run Time";
            this.lblExceedingAction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboExceedingAction
            // 
            this.cboExceedingAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboExceedingAction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cboExceedingAction.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboExceedingAction.FormattingEnabled = true;
            this.cboExceedingAction.Location = new System.Drawing.Point(504, 292);
            this.cboExceedingAction.Margin = new System.Windows.Forms.Padding(2);
            this.cboExceedingAction.Name = "cboExceedingAction";
            this.cboExceedingAction.Size = new System.Drawing.Size(220, 29);
            this.cboExceedingAction.TabIndex = 18;
            // 
            // pnlBottomSection
            // 
            this.pnlBottomSection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBottomSection.Controls.Add(this.gridSteps);
            this.pnlBottomSection.Controls.Add(this.tspSteps);
            this.pnlBottomSection.Location = new System.Drawing.Point(0, 431);
            this.pnlBottomSection.Name = "pnlBottomSection";
            this.pnlBottomSection.Size = new System.Drawing.Size(1012, 246);
            this.pnlBottomSection.TabIndex = 24;
            // 
            // gridSteps
            // 
            this.gridSteps.AllowUserToAddRows = false;
            this.gridSteps.AllowUserToDeleteRows = false;
            this.gridSteps.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Info;
            this.gridSteps.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.gridSteps.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridSteps.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridSteps.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.gridSteps.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridSteps.DefaultCellStyle = dataGridViewCellStyle3;
            this.gridSteps.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.gridSteps.Location = new System.Drawing.Point(0, 39);
            this.gridSteps.MultiSelect = false;
            this.gridSteps.Name = "gridSteps";
            this.gridSteps.RowHeadersVisible = false;
            this.gridSteps.RowHeadersWidth = 62;
            this.gridSteps.RowTemplate.Height = 26;
            this.gridSteps.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridSteps.Size = new System.Drawing.Size(1012, 203);
            this.gridSteps.TabIndex = 1;
            this.gridSteps.TransparentRowHighlightBorderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
            this.gridSteps.TransparentRowHighlightMode = true;
            this.gridSteps.TransparentRowHighlightWidth = 2;
            this.gridSteps.TransparentRowHightlightColor = System.Drawing.SystemColors.Highlight;
            this.gridSteps.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridSteps_CellClick);
            this.gridSteps.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridSteps_CellDoubleClick);
            this.gridSteps.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.gridSteps_CellFormatting);
            this.gridSteps.SelectionChanged += new System.EventHandler(this.gridSteps_SelectionChanged);
            this.gridSteps.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridSteps_KeyDown);
            // 
            // tspSteps
            // 
            this.tspSteps.AccessibleName = "Main toolbar";
            this.tspSteps.AllowMerge = false;
            this.tspSteps.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tspSteps.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.tspSteps.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbStepNew,
            this.tsbEditStep,
            this.tsbDuplicateStep,
            this.tsbDeleteStep,
            this.tsbEnabledStep,
            this.tsbMoveUpStep,
            this.tsbMoveDownStep});
            this.tspSteps.Location = new System.Drawing.Point(0, 0);
            this.tspSteps.Name = "tspSteps";
            this.tspSteps.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tspSteps.Size = new System.Drawing.Size(1012, 39);
            this.tspSteps.TabIndex = 0;
            this.tspSteps.Text = "ToolStrip";
            // 
            // tsbStepNew
            // 
            this.tsbStepNew.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbStepNew.Image = Properties.Resources.toolbar_fa_plus;
            this.tsbStepNew.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbStepNew.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbStepNew.Name = "tsbStepNew";
            this.tsbStepNew.Size = new System.Drawing.Size(110, 36);
            this.tsbStepNew.Text = "New Step";
            this.tsbStepNew.Click += new System.EventHandler(this.tsbStepNew_Click);
            // 
            // tsbEditStep
            // 
            this.tsbEditStep.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbEditStep.Image = Properties.Resources.toolbar_fa_pencil;
            this.tsbEditStep.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbEditStep.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbEditStep.Name = "tsbEditStep";
            this.tsbEditStep.Size = new System.Drawing.Size(105, 36);
            this.tsbEditStep.Text = "Edit Step";
            this.tsbEditStep.Click += new System.EventHandler(this.tsbEditStep_Click);
            // 
            // tsbDuplicateStep
            // 
            this.tsbDuplicateStep.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbDuplicateStep.Image = ((System.Drawing.Image)(resources.GetObject("tsbDuplicateStep.Image")));
            this.tsbDuplicateStep.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbDuplicateStep.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbDuplicateStep.Name = "tsbDuplicateStep";
            this.tsbDuplicateStep.Size = new System.Drawing.Size(111, 36);
            this.tsbDuplicateStep.Text = "Duplicate";
            this.tsbDuplicateStep.Click += new System.EventHandler(this.tsbDuplicateStep_Click);
            // 
            // tsbDeleteStep
            // 
            this.tsbDeleteStep.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbDeleteStep.Image = Properties.Resources.toolbar_fa_trash_at;
            this.tsbDeleteStep.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbDeleteStep.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbDeleteStep.Name = "tsbDeleteStep";
            this.tsbDeleteStep.Size = new System.Drawing.Size(90, 36);
            this.tsbDeleteStep.Text = "Delete";
            this.tsbDeleteStep.Click += new System.EventHandler(this.tsbDeleteStep_Click);
            // 
            // tsbEnabledStep
            // 
            this.tsbEnabledStep.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbEnabledStep.Image = Properties.Resources.toolbar_fa_checked_square;
            this.tsbEnabledStep.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbEnabledStep.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbEnabledStep.Name = "tsbEnabledStep";
            this.tsbEnabledStep.Size = new System.Drawing.Size(101, 36);
            this.tsbEnabledStep.Text = "Enabled";
            this.tsbEnabledStep.Click += new System.EventHandler(this.tsbEnabledStep_Click);
            // 
            // tsbMoveUpStep
            // 
            this.tsbMoveUpStep.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbMoveUpStep.Image = Properties.Resources.toolbar_fa_arrow_up;
            this.tsbMoveUpStep.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbMoveUpStep.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbMoveUpStep.Name = "tsbMoveUpStep";
            this.tsbMoveUpStep.Size = new System.Drawing.Size(108, 36);
            this.tsbMoveUpStep.Text = "Move Up";
            this.tsbMoveUpStep.Click += new System.EventHandler(this.tsbMoveUpStep_Click);
            // 
            // tsbMoveDownStep
            // 
            this.tsbMoveDownStep.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbMoveDownStep.Image = Properties.Resources.toolbar_fa_arrow_down;
            this.tsbMoveDownStep.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbMoveDownStep.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbMoveDownStep.Name = "tsbMoveDownStep";
            this.tsbMoveDownStep.Size = new System.Drawing.Size(128, 36);
            this.tsbMoveDownStep.Text = "Move Down";
            this.tsbMoveDownStep.Click += new System.EventHandler(this.tsbMoveDownStep_Click);
            // 
            // lblGroup
            // 
            this.lblGroup.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGroup.Location = new System.Drawing.Point(6, 76);
            this.lblGroup.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblGroup.Name = "lblGroup";
            this.lblGroup.Size = new System.Drawing.Size(117, 20);
            this.lblGroup.TabIndex = 3;
            this.lblGroup.Text = "Group";
            this.lblGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cboGroup
            // 
            this.cboGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGroup.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
            this.cboGroup.FormattingEnabled = true;
            this.cboGroup.Location = new System.Drawing.Point(127, 73);
            this.cboGroup.Margin = new System.Windows.Forms.Padding(2);
            this.cboGroup.Name = "cboGroup";
            this.cboGroup.Size = new System.Drawing.Size(873, 29);
            this.cboGroup.TabIndex = 4;
            // 
            // pnlRunStats
            // 
            this.pnlRunStats.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRunStats.Controls.Add(this.capLastRunDate);
            this.pnlRunStats.Controls.Add(this.capMaxRun);
            this.pnlRunStats.Controls.Add(this.capAvgRun);
            this.pnlRunStats.Controls.Add(this.capLastModifiedOn);
            this.pnlRunStats.Controls.Add(this.capLastModifiedBy);
            this.pnlRunStats.Controls.Add(this.capNextRunDate);
            this.pnlRunStats.Controls.Add(this.lblMaxRun);
            this.pnlRunStats.Controls.Add(this.lblAvgRun);
            this.pnlRunStats.Controls.Add(this.lblLastModifiedOn);
            this.pnlRunStats.Controls.Add(this.lblLastModifiedBy);
            this.pnlRunStats.Controls.Add(this.lblNextRunDate);
            this.pnlRunStats.Controls.Add(this.lblLastRunDate);
            this.pnlRunStats.Location = new System.Drawing.Point(0, 367);
            this.pnlRunStats.Name = "pnlRunStats";
            this.pnlRunStats.Size = new System.Drawing.Size(1012, 63);
            this.pnlRunStats.TabIndex = 23;
            // 
            // capLastRunDate
            // 
            this.capLastRunDate.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.capLastRunDate.Location = new System.Drawing.Point(5, 23);
            this.capLastRunDate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.capLastRunDate.Name = "capLastRunDate";
            this.capLastRunDate.Size = new System.Drawing.Size(149, 20);
            this.capLastRunDate.TabIndex = 27;
            this.capLastRunDate.Text = "2000-00-00 23:00";
            this.capLastRunDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // capMaxRun
            // 
            this.capMaxRun.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.capMaxRun.Location = new System.Drawing.Point(732, 23);
            this.capMaxRun.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.capMaxRun.Name = "capMaxRun";
            this.capMaxRun.Size = new System.Drawing.Size(110, 20);
            this.capMaxRun.TabIndex = 37;
            this.capMaxRun.Text = "loading...";
            this.capMaxRun.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // capAvgRun
            // 
            this.capAvgRun.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.capAvgRun.Location = new System.Drawing.Point(618, 23);
            this.capAvgRun.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.capAvgRun.Name = "capAvgRun";
            this.capAvgRun.Size = new System.Drawing.Size(110, 20);
            this.capAvgRun.TabIndex = 35;
            this.capAvgRun.Text = "loading...";
            this.capAvgRun.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // capLastModifiedOn
            // 
            this.capLastModifiedOn.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.capLastModifiedOn.Location = new System.Drawing.Point(464, 23);
            this.capLastModifiedOn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.capLastModifiedOn.Name = "capLastModifiedOn";
            this.capLastModifiedOn.Size = new System.Drawing.Size(149, 20);
            this.capLastModifiedOn.TabIndex = 33;
            this.capLastModifiedOn.Text = "2000-00-00 23:00";
            this.capLastModifiedOn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // capLastModifiedBy
            // 
            this.capLastModifiedBy.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.capLastModifiedBy.Location = new System.Drawing.Point(311, 23);
            this.capLastModifiedBy.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.capLastModifiedBy.Name = "capLastModifiedBy";
            this.capLastModifiedBy.Size = new System.Drawing.Size(149, 20);
            this.capLastModifiedBy.TabIndex = 31;
            this.capLastModifiedBy.Text = "<user>";
            this.capLastModifiedBy.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // capNextRunDate
            // 
            this.capNextRunDate.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.capNextRunDate.Location = new System.Drawing.Point(158, 23);
            this.capNextRunDate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.capNextRunDate.Name = "capNextRunDate";
            this.capNextRunDate.Size = new System.Drawing.Size(149, 20);
            this.capNextRunDate.TabIndex = 29;
            this.capNextRunDate.Text = "2000-00-00 23:00";
            this.capNextRunDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMaxRun
            // 
            this.lblMaxRun.Font = new System.Drawing.Font("Segoe UI Semilight", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMaxRun.Location = new System.Drawing.Point(731, 3);
            this.lblMaxRun.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMaxRun.Name = "lblMaxRun";
            this.lblMaxRun.Size = new System.Drawing.Size(110, 20);
            this.lblMaxRun.TabIndex = 36;
            this.lblMaxRun.Text = "Max Run";
            this.lblMaxRun.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblAvgRun
            // 
            this.lblAvgRun.Font = new System.Drawing.Font("Segoe UI Semilight", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAvgRun.Location = new System.Drawing.Point(617, 3);
            this.lblAvgRun.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblAvgRun.Name = "lblAvgRun";
            this.lblAvgRun.Size = new System.Drawing.Size(110, 20);
            this.lblAvgRun.TabIndex = 34;
            this.lblAvgRun.Text = "Avg Run";
            this.lblAvgRun.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblLastModifiedOn
            // 
            this.lblLastModifiedOn.Font = new System.Drawing.Font("Segoe UI Semilight", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLastModifiedOn.Location = new System.Drawing.Point(464, 3);
            this.lblLastModifiedOn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLastModifiedOn.Name = "lblLastModifiedOn";
            this.lblLastModifiedOn.Size = new System.Drawing.Size(149, 20);
            this.lblLastModifiedOn.TabIndex = 32;
            this.lblLastModifiedOn.Text = "Last Modified On";
            this.lblLastModifiedOn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblLastModifiedBy
            // 
            this.lblLastModifiedBy.Font = new System.Drawing.Font("Segoe UI Semilight", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLastModifiedBy.Location = new System.Drawing.Point(311, 3);
            this.lblLastModifiedBy.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLastModifiedBy.Name = "lblLastModifiedBy";
            this.lblLastModifiedBy.Size = new System.Drawing.Size(149, 20);
            this.lblLastModifiedBy.TabIndex = 30;
            this.lblLastModifiedBy.Text = "Last Modified By";
            this.lblLastModifiedBy.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNextRunDate
            // 
            this.lblNextRunDate.Font = new System.Drawing.Font("Segoe UI Semilight", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNextRunDate.Location = new System.Drawing.Point(158, 3);
            this.lblNextRunDate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNextRunDate.Name = "lblNextRunDate";
            this.lblNextRunDate.Size = new System.Drawing.Size(149, 20);
            this.lblNextRunDate.TabIndex = 28;
            this.lblNextRunDate.Text = "Next Run Date";
            this.lblNextRunDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblLastRunDate
            // 
            this.lblLastRunDate.Font = new System.Drawing.Font("Segoe UI Semilight", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLastRunDate.Location = new System.Drawing.Point(5, 3);
            this.lblLastRunDate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLastRunDate.Name = "lblLastRunDate";
            this.lblLastRunDate.Size = new System.Drawing.Size(149, 20);
            this.lblLastRunDate.TabIndex = 26;
            this.lblLastRunDate.Text = "Last Run Date";
            this.lblLastRunDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chkEnabled
            // 
            this.chkEnabled.AutoSize = true;
            this.chkEnabled.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkEnabled.Location = new System.Drawing.Point(127, 266);
            this.chkEnabled.Name = "chkEnabled";
            this.chkEnabled.Size = new System.Drawing.Size(84, 25);
            this.chkEnabled.TabIndex = 13;
            this.chkEnabled.Text = "Enabled";
            this.chkEnabled.UseVisualStyleBackColor = true;
            // 
            // lblRecurDesc
            // 
            this.lblRecurDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRecurDesc.AutoEllipsis = true;
            this.lblRecurDesc.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecurDesc.Location = new System.Drawing.Point(500, 237);
            this.lblRecurDesc.Name = "lblRecurDesc";
            this.lblRecurDesc.Size = new System.Drawing.Size(501, 49);
            this.lblRecurDesc.TabIndex = 12;
            this.lblRecurDesc.Text = "Every day at 00:00";
            // 
            // lblNotifyOperator
            // 
            this.lblNotifyOperator.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNotifyOperator.Location = new System.Drawing.Point(4, 332);
            this.lblNotifyOperator.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNotifyOperator.Name = "lblNotifyOperator";
            this.lblNotifyOperator.Size = new System.Drawing.Size(117, 20);
            this.lblNotifyOperator.TabIndex = 19;
            this.lblNotifyOperator.Text = "Notify Operator";
            this.lblNotifyOperator.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chkNotifyOnSuccess
            // 
            this.chkNotifyOnSuccess.AutoSize = true;
            this.chkNotifyOnSuccess.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkNotifyOnSuccess.Location = new System.Drawing.Point(127, 332);
            this.chkNotifyOnSuccess.Name = "chkNotifyOnSuccess";
            this.chkNotifyOnSuccess.Size = new System.Drawing.Size(82, 25);
            this.chkNotifyOnSuccess.TabIndex = 20;
            this.chkNotifyOnSuccess.Text = "Success";
            this.chkNotifyOnSuccess.UseVisualStyleBackColor = true;
            // 
            // chkNotifyOnWarning
            // 
            this.chkNotifyOnWarning.AutoSize = true;
            this.chkNotifyOnWarning.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkNotifyOnWarning.Location = new System.Drawing.Point(215, 332);
            this.chkNotifyOnWarning.Name = "chkNotifyOnWarning";
            this.chkNotifyOnWarning.Size = new System.Drawing.Size(87, 25);
            this.chkNotifyOnWarning.TabIndex = 21;
            this.chkNotifyOnWarning.Text = "Warning";
            this.chkNotifyOnWarning.UseVisualStyleBackColor = true;
            // 
            // chkNotifyOnFailure
            // 
            this.chkNotifyOnFailure.AutoSize = true;
            this.chkNotifyOnFailure.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkNotifyOnFailure.Location = new System.Drawing.Point(308, 332);
            this.chkNotifyOnFailure.Name = "chkNotifyOnFailure";
            this.chkNotifyOnFailure.Size = new System.Drawing.Size(74, 25);
            this.chkNotifyOnFailure.TabIndex = 22;
            this.chkNotifyOnFailure.Text = "Failure";
            this.chkNotifyOnFailure.UseVisualStyleBackColor = true;
            // 
            // lblParameters
            // 
            this.lblParameters.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblParameters.Location = new System.Drawing.Point(4, 200);
            this.lblParameters.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblParameters.Name = "lblParameters";
            this.lblParameters.Size = new System.Drawing.Size(117, 20);
            this.lblParameters.TabIndex = 7;
            this.lblParameters.Text = "Parameters";
            this.lblParameters.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnDefineParameters
            // 
            this.btnDefineParameters.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDefineParameters.Location = new System.Drawing.Point(127, 198);
            this.btnDefineParameters.Name = "btnDefineParameters";
            this.btnDefineParameters.Size = new System.Drawing.Size(109, 29);
            this.btnDefineParameters.TabIndex = 8;
            this.btnDefineParameters.Text = "Define...";
            this.btnDefineParameters.UseVisualStyleBackColor = true;
            this.btnDefineParameters.Click += new System.EventHandler(this.btnDefineParameters_Click);
            // 
            // lblParameterList
            // 
            this.lblParameterList.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblParameterList.Location = new System.Drawing.Point(240, 196);
            this.lblParameterList.Name = "lblParameterList";
            this.lblParameterList.Size = new System.Drawing.Size(760, 31);
            this.lblParameterList.TabIndex = 25;
            this.lblParameterList.Text = "Parameters";
            this.lblParameterList.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParameterList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // frmJobDefinition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1012, 675);
            this.ControlBox = false;
            this.Controls.Add(this.btnDefineParameters);
            this.Controls.Add(this.lblParameters);
            this.Controls.Add(this.lblParameterList);
            this.Controls.Add(this.chkNotifyOnFailure);
            this.Controls.Add(this.chkNotifyOnWarning);
            this.Controls.Add(this.chkNotifyOnSuccess);
            this.Controls.Add(this.lblNotifyOperator);
            this.Controls.Add(this.lblRecurDesc);
            this.Controls.Add(this.chkEnabled);
            this.Controls.Add(this.pnlRunStats);
            this.Controls.Add(this.pnlBottomSection);
            this.Controls.Add(this.btnConfigure);
            this.Controls.Add(this.numMaxRunTime);
            this.Controls.Add(this.lblTrigger);
            this.Controls.Add(this.cboExceedingAction);
            this.Controls.Add(this.cboGroup);
            this.Controls.Add(this.cboTrigger);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblExceedingAction);
            this.Controls.Add(this.lblMaxRunTimeSeconds);
            this.Controls.Add(this.lblMaxRunTime);
            this.Controls.Add(this.lblGroup);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.toolStrip);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(743, 569);
            this.Name = "frmJobDefinition";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Job Definition";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxRunTime)).EndInit();
            this.pnlBottomSection.ResumeLayout(false);
            this.pnlBottomSection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSteps)).EndInit();
            this.tspSteps.ResumeLayout(false);
            this.tspSteps.PerformLayout();
            this.pnlRunStats.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton tsbSave;
        private System.Windows.Forms.ToolStripButton tsbCancel;
        private System.Windows.Forms.ToolStripButton tsbHistory;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.NumericUpDown numMaxRunTime;
        private System.Windows.Forms.Label lblTrigger;
        private System.Windows.Forms.ComboBox cboTrigger;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblMaxRunTimeSeconds;
        private System.Windows.Forms.Label lblMaxRunTime;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Button btnConfigure;
        private System.Windows.Forms.Label lblExceedingAction;
        private System.Windows.Forms.ComboBox cboExceedingAction;
        private System.Windows.Forms.Panel pnlBottomSection;
        private DataGridViewEx gridSteps;
        private System.Windows.Forms.ToolStrip tspSteps;
        private System.Windows.Forms.ToolStripButton tsbStepNew;
        private System.Windows.Forms.ToolStripButton tsbEditStep;
        private System.Windows.Forms.ToolStripButton tsbEnabledStep;
        private System.Windows.Forms.ToolStripButton tsbDeleteStep;
        private System.Windows.Forms.ToolStripButton tsbMoveUpStep;
        private System.Windows.Forms.ToolStripButton tsbMoveDownStep;
        private System.Windows.Forms.Label lblGroup;
        private System.Windows.Forms.ComboBox cboGroup;
        private System.Windows.Forms.Panel pnlRunStats;
        private System.Windows.Forms.Label capLastRunDate;
        private System.Windows.Forms.Label capMaxRun;
        private System.Windows.Forms.Label capAvgRun;
        private System.Windows.Forms.Label capLastModifiedOn;
        private System.Windows.Forms.Label capLastModifiedBy;
        private System.Windows.Forms.Label capNextRunDate;
        private System.Windows.Forms.Label lblMaxRun;
        private System.Windows.Forms.Label lblAvgRun;
        private System.Windows.Forms.Label lblLastModifiedOn;
        private System.Windows.Forms.Label lblLastModifiedBy;
        private System.Windows.Forms.Label lblNextRunDate;
        private System.Windows.Forms.Label lblLastRunDate;
        private System.Windows.Forms.CheckBox chkEnabled;
        private System.Windows.Forms.Label lblRecurDesc;
        private System.Windows.Forms.Label lblNotifyOperator;
        private System.Windows.Forms.CheckBox chkNotifyOnSuccess;
        private System.Windows.Forms.CheckBox chkNotifyOnWarning;
        private System.Windows.Forms.CheckBox chkNotifyOnFailure;
        private System.Windows.Forms.ToolStripDropDownButton tsbdErrors;
        private System.Windows.Forms.ToolStripButton tsbDuplicateStep;
        private System.Windows.Forms.Label lblParameters;
        private System.Windows.Forms.Button btnDefineParameters;
        private System.Windows.Forms.ToolTip ttpLblParameters;
        private System.Windows.Forms.Label lblParameterList;
    }
}
