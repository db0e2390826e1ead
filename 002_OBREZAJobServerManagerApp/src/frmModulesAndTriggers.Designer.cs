using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App
{
    partial class frmModulesAndTriggers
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

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.gridMain = new OBREZA.JobServer.Manager.App.DataGridViewEx();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMain)).BeginInit();
            this.SuspendLayout();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbModules = new System.Windows.Forms.ToolStripButton();
            this.tsbTriggers = new System.Windows.Forms.ToolStripButton();
            // 
            // toolStrip
            // 
            this.toolStrip.AccessibleName = "Main toolbar";
            this.toolStrip.AllowMerge = false;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbRefresh,
            this.toolStripSeparator1,
            this.tsbModules,
            this.tsbTriggers});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip.Size = new System.Drawing.Size(800, 39);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "ToolStrip";
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.tsbRefresh.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_sync;
            this.tsbRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new System.Drawing.Size(78, 36);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            // 
            // gridMain
            // 
            this.gridMain.AllowUserToAddRows = false;
            this.gridMain.AllowUserToDeleteRows = false;
            this.gridMain.AllowUserToResizeRows = false;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Info;
            this.gridMain.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
            this.gridMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridMain.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.gridMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridMain.DefaultCellStyle = dataGridViewCellStyle6;
            this.gridMain.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.gridMain.Location = new System.Drawing.Point(4, 43);
            this.gridMain.MultiSelect = false;
            this.gridMain.Name = "gridMain";
            this.gridMain.RowHeadersVisible = false;
            this.gridMain.RowHeadersWidth = 62;
            this.gridMain.RowTemplate.Height = 26;
            this.gridMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridMain.Size = new System.Drawing.Size(793, 404);
            this.gridMain.TabIndex = 1;
            this.gridMain.TransparentRowHighlightBorderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
            this.gridMain.TransparentRowHighlightMode = true;
            this.gridMain.TransparentRowHighlightWidth = 2;
            this.gridMain.TransparentRowHightlightColor = System.Drawing.SystemColors.Highlight;
            this.gridMain.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridMain_ColumnHeaderMouseClick);
            this.gridMain.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.gridMain_SortCompare);
            this.gridMain.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMain_CellDoubleClick);
            this.gridMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridMain_KeyDown);
            // 
            // tsbModules
            // 
            this.tsbModules.CheckOnClick = true;
            this.tsbModules.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbModules.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.tsbModules.Name = "tsbModules";
            this.tsbModules.Size = new System.Drawing.Size(93, 36);
            this.tsbModules.Text = "Modules";
            this.tsbModules.ToolTipText = "Show Modules";
            this.tsbModules.Click += new System.EventHandler(this.selectButtons_Click);
            // 
            // tsbTriggers
            // 
            this.tsbTriggers.CheckOnClick = true;
            this.tsbTriggers.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbTriggers.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.tsbTriggers.Name = "tsbTriggers";
            this.tsbTriggers.Size = new System.Drawing.Size(93, 36);
            this.tsbTriggers.Text = "Triggers";
            this.tsbTriggers.ToolTipText = "Show Triggers";
            this.tsbTriggers.Click += new System.EventHandler(this.selectButtons_Click);
            // 
            // frmModulesAndTriggers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.ControlBox = false;
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.gridMain);
            this.KeyPreview = true;
            this.Name = "frmModulesAndTriggers";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Connections";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DataGridViewEx gridMain;
        private ToolStrip toolStrip;
        private ToolStripButton tsbRefresh;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbModules;
        private ToolStripButton tsbTriggers;
    }
}
