namespace OBREZA.JobServer.Manager.App
{
	partial class frmJobDefinitionDetails
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmJobDefinitionDetails));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.tsbNew = new System.Windows.Forms.ToolStripButton();
			this.tsbEdit = new System.Windows.Forms.ToolStripButton();
			this.tsbDuplicate = new System.Windows.Forms.ToolStripButton();
			this.tsbDelete = new System.Windows.Forms.ToolStripButton();
			this.tsbStart = new System.Windows.Forms.ToolStripButton();
			this.tsbEnableDisable = new System.Windows.Forms.ToolStripButton();
			this.tsbHistory = new System.Windows.Forms.ToolStripButton();
			this.gridMain = new OBREZA.JobServer.Manager.App.DataGridViewEx();
			this.toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridMain)).BeginInit();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.AccessibleName = "Main toolbar";
			this.toolStrip.AllowMerge = false;
			this.toolStrip.BackColor = System.Drawing.SystemColors.Control;
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbEdit,
            this.tsbDuplicate,
            this.tsbDelete,
            this.tsbStart,
            this.tsbEnableDisable,
            this.tsbHistory});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this.toolStrip.Size = new System.Drawing.Size(1068, 39);
			this.toolStrip.TabIndex = 1;
			this.toolStrip.Text = "ToolStrip";
			// 
			// tsbNew
			// 
			this.tsbNew.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.tsbNew.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_plus;
			this.tsbNew.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbNew.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.tsbNew.Name = "tsbNew";
			this.tsbNew.Size = new System.Drawing.Size(78, 36);
			this.tsbNew.Text = "New";
			this.tsbNew.Click += new System.EventHandler(this.tsbNew_Click);
			// 
			// tsbEdit
			// 
			this.tsbEdit.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.tsbEdit.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_pencil;
			this.tsbEdit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.tsbEdit.Name = "tsbEdit";
			this.tsbEdit.Size = new System.Drawing.Size(72, 36);
			this.tsbEdit.Text = "Edit";
			this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
			// 
			// tsbDuplicate
			// 
			this.tsbDuplicate.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.tsbDuplicate.Image = ((System.Drawing.Image)(resources.GetObject("tsbDuplicate.Image")));
			this.tsbDuplicate.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbDuplicate.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.tsbDuplicate.Name = "tsbDuplicate";
			this.tsbDuplicate.Size = new System.Drawing.Size(111, 36);
			this.tsbDuplicate.Text = "Duplicate";
			this.tsbDuplicate.Click += new System.EventHandler(this.tsbDuplicate_Click);
			// 
			// tsbDelete
			// 
			this.tsbDelete.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.tsbDelete.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_trash_at;
			this.tsbDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.tsbDelete.Name = "tsbDelete";
			this.tsbDelete.Size = new System.Drawing.Size(90, 36);
			this.tsbDelete.Text = "Delete";
			this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
			// 
			// tsbStart
			// 
			this.tsbStart.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.tsbStart.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_play;
			this.tsbStart.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbStart.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.tsbStart.Name = "tsbStart";
			this.tsbStart.Size = new System.Drawing.Size(78, 36);
			this.tsbStart.Text = "Start";
			this.tsbStart.Click += new System.EventHandler(this.tsbStart_Click);
			// 
			// tsbEnableDisable
			// 
			this.tsbEnableDisable.AutoSize = false;
			this.tsbEnableDisable.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.tsbEnableDisable.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_checked_square;
			this.tsbEnableDisable.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbEnableDisable.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.tsbEnableDisable.Name = "tsbEnableDisable";
			this.tsbEnableDisable.Size = new System.Drawing.Size(120, 36);
			this.tsbEnableDisable.Text = "Enabled";
			this.tsbEnableDisable.Click += new System.EventHandler(this.tsbEnableDisable_Click);
			// 
			// tsbHistory
			// 
			this.tsbHistory.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.tsbHistory.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_book;
			this.tsbHistory.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbHistory.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.tsbHistory.Name = "tsbHistory";
			this.tsbHistory.Size = new System.Drawing.Size(96, 36);
			this.tsbHistory.Text = "History";
			this.tsbHistory.Click += new System.EventHandler(this.tsbHistory_Click);
			// 
			// gridMain
			// 
			this.gridMain.AllowUserToAddRows = false;
			this.gridMain.AllowUserToDeleteRows = false;
			this.gridMain.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Info;
			this.gridMain.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.gridMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridMain.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.gridMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.gridMain.DefaultCellStyle = dataGridViewCellStyle3;
			this.gridMain.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.gridMain.Location = new System.Drawing.Point(0, 42);
			this.gridMain.MultiSelect = false;
			this.gridMain.Name = "gridMain";
			this.gridMain.RowHeadersVisible = false;
			this.gridMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.gridMain.Size = new System.Drawing.Size(1068, 513);
			this.gridMain.TabIndex = 24;
			this.gridMain.TransparentRowHighlightBorderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
			this.gridMain.TransparentRowHighlightMode = true;
			this.gridMain.TransparentRowHighlightWidth = 2;
			this.gridMain.TransparentRowHightlightColor = System.Drawing.SystemColors.Highlight;
			this.gridMain.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMain_CellClick);
			this.gridMain.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMain_CellDoubleClick);
			this.gridMain.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridMain_ColumnHeaderMouseClick);
			this.gridMain.SelectionChanged += new System.EventHandler(this.gridMain_SelectionChanged);
			this.gridMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridMain_KeyDown);
			// 
			// frmJobDefinitionDetails
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1068, 556);
			this.ControlBox = false;
			this.Controls.Add(this.gridMain);
			this.Controls.Add(this.toolStrip);
			this.KeyPreview = true;
			this.Name = "frmJobDefinitionDetails";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Job Definition Details";
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridMain)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton tsbNew;
		private System.Windows.Forms.ToolStripButton tsbEdit;
		private System.Windows.Forms.ToolStripButton tsbDelete;
		private System.Windows.Forms.ToolStripButton tsbStart;
		private System.Windows.Forms.ToolStripButton tsbEnableDisable;
		private System.Windows.Forms.ToolStripButton tsbHistory;
		private DataGridViewEx gridMain;
		private System.Windows.Forms.ToolStripButton tsbDuplicate;
	}
}
