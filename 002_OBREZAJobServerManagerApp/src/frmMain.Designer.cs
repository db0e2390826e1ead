namespace OBREZA.JobServer.Manager.App
{
    partial class frmMain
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbConnectServer = new System.Windows.Forms.ToolStripButton();
            this.tsbNewJob = new System.Windows.Forms.ToolStripButton();
            this.tsbStartJob = new System.Windows.Forms.ToolStripButton();
            this.tsbStartModule = new System.Windows.Forms.ToolStripButton();
            this.tsbMonitor = new System.Windows.Forms.ToolStripButton();
            this.tsbViewLog = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbGlobalParameters = new System.Windows.Forms.ToolStripButton();
            this.tsbConnections = new System.Windows.Forms.ToolStripButton();
            this.tsbModulesAndTriggers = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.tsbDiag = new System.Windows.Forms.ToolStripButton();
            this.tslServer = new System.Windows.Forms.ToolStripLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbCollapseAll = new System.Windows.Forms.PictureBox();
            this.pbExpandAll = new System.Windows.Forms.PictureBox();
            this.pnlSidebar = new System.Windows.Forms.Panel();
            this.pnlFilter = new System.Windows.Forms.Panel();
            this.pbFindIcon = new System.Windows.Forms.PictureBox();
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.pnlTree = new System.Windows.Forms.Panel();
            this.treeView = new OBREZA.JobServer.Manager.App.VisibleTreeView();
            this.cxmJob = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuJobEnabled = new System.Windows.Forms.ToolStripMenuItem();
            this.menuJobStart = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.menuJobEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuJobDuplicate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuJobDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.menuJobViewHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.menuJobCopyGuid = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.menuJobNewJob = new System.Windows.Forms.ToolStripMenuItem();
            this.menuJobNewGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.menuJobExportJob = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.cxmServer = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuServerJobDefDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.menuServerEnable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuServerDisable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuServerRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuServerInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLicenseKey = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.menuServerNewJob = new System.Windows.Forms.ToolStripMenuItem();
            this.menuServerNewGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.menuServerImportJob = new System.Windows.Forms.ToolStripMenuItem();
            this.menuServerDisconnect = new System.Windows.Forms.ToolStripMenuItem();
            this.splitterMain = new System.Windows.Forms.Splitter();
            this.cxmGroup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuGroupEnable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGroupDisable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGroupRename = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGroupDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.menuGroupNewJob = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGroupImportJob = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tsmFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmConnectServer = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmNewJob = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmNewGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmConfigureNotifications = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiArrange = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCascade = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSide = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiStacked = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCloseAllWindows = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiResetSavedWindowSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmHelpOnlineDocumentation = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmHelpSendFeedback = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmHelpCheckForUpdates = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmServerSetupGuide = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmHelpLicenseKey = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmMisc = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDuplicateJob = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCollapseAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbExpandAll)).BeginInit();
            this.pnlSidebar.SuspendLayout();
            this.pnlFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFindIcon)).BeginInit();
            this.pnlTree.SuspendLayout();
            this.cxmJob.SuspendLayout();
            this.cxmServer.SuspendLayout();
            this.cxmGroup.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AccessibleName = "Main toolbar";
            this.toolStrip.AllowMerge = false;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbConnectServer,
            this.tsbNewJob,
            this.tsbStartJob,
            this.tsbStartModule,
            this.tsbMonitor,
            this.tsbViewLog,
            this.toolStripSeparator1,
            this.tsbGlobalParameters,
            this.tsbConnections,
            this.tsbModulesAndTriggers,
            this.toolStripSeparator2,
            this.tsbHelp,
            this.tsbDiag,
            this.tslServer});
            this.toolStrip.Location = new System.Drawing.Point(0, 33);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.toolStrip.Size = new System.Drawing.Size(2160, 41);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "ToolStrip";
            // 
            // tsbConnectServer
            // 
            this.tsbConnectServer.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbConnectServer.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_server;
            this.tsbConnectServer.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbConnectServer.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbConnectServer.Name = "tsbConnectServer";
            this.tsbConnectServer.Size = new System.Drawing.Size(207, 36);
            this.tsbConnectServer.Text = "Connect Server";
            this.tsbConnectServer.Click += new System.EventHandler(this.tsbConnectServer_Click);
            // 
            // tsbNewJob
            // 
            this.tsbNewJob.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbNewJob.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_plus;
            this.tsbNewJob.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbNewJob.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbNewJob.Name = "tsbNewJob";
            this.tsbNewJob.Size = new System.Drawing.Size(139, 36);
            this.tsbNewJob.Text = "New Job";
            this.tsbNewJob.Click += new System.EventHandler(this.tsbNewJob_Click);
            // 
            // tsbStartJob
            // 
            this.tsbStartJob.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbStartJob.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_play;
            this.tsbStartJob.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbStartJob.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbStartJob.Name = "tsbStartJob";
            this.tsbStartJob.Size = new System.Drawing.Size(141, 36);
            this.tsbStartJob.Text = "Start Job";
            this.tsbStartJob.Click += new System.EventHandler(this.tsbStartJob_Click);
            // 
            // tsbStartModule
            // 
            this.tsbStartModule.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbStartModule.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_play;
            this.tsbStartModule.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbStartModule.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbStartModule.Name = "tsbStartModule";
            this.tsbStartModule.Size = new System.Drawing.Size(184, 36);
            this.tsbStartModule.Text = "Start Module";
            this.tsbStartModule.Click += new System.EventHandler(this.tsbStartModule_Click);
            // 
            // tsbMonitor
            // 
            this.tsbMonitor.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbMonitor.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_desktop;
            this.tsbMonitor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbMonitor.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbMonitor.Name = "tsbMonitor";
            this.tsbMonitor.Size = new System.Drawing.Size(133, 36);
            this.tsbMonitor.Text = "Monitor";
            this.tsbMonitor.Click += new System.EventHandler(this.tsbMonitor_Click);
            // 
            // tsbViewLog
            // 
            this.tsbViewLog.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbViewLog.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_book;
            this.tsbViewLog.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbViewLog.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbViewLog.Name = "tsbViewLog";
            this.tsbViewLog.Size = new System.Drawing.Size(89, 36);
            this.tsbViewLog.Text = "Log";
            this.tsbViewLog.Click += new System.EventHandler(this.tsbViewLog_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 41);
            // 
            // tsbGlobalParameters
            // 
            this.tsbGlobalParameters.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
            this.tsbGlobalParameters.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_global;
            this.tsbGlobalParameters.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbGlobalParameters.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbGlobalParameters.Name = "tsbGlobalParameters";
            this.tsbGlobalParameters.Size = new System.Drawing.Size(126, 36);
            this.tsbGlobalParameters.Text = "Globals";
            this.tsbGlobalParameters.ToolTipText = "Global Parameters";
            this.tsbGlobalParameters.Click += new System.EventHandler(this.tsbGlobalParameters_Click);
            // 
            // tsbConnections
            // 
            this.tsbConnections.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
            this.tsbConnections.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_network_wired;
            this.tsbConnections.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbConnections.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbConnections.Name = "tsbConnections";
            this.tsbConnections.Size = new System.Drawing.Size(178, 36);
            this.tsbConnections.Text = "Connections";
            this.tsbConnections.ToolTipText = "Connections";
            this.tsbConnections.Click += new System.EventHandler(this.tsbConnections_Click);
            // 
            // tsbModulesAndTriggers
            // 
            this.tsbModulesAndTriggers.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
            this.tsbModulesAndTriggers.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_cogs;
            this.tsbModulesAndTriggers.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbModulesAndTriggers.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbModulesAndTriggers.Name = "tsbModulesAndTriggers";
            this.tsbModulesAndTriggers.Size = new System.Drawing.Size(251, 36);
            this.tsbModulesAndTriggers.Text = "Modules && Triggers";
            this.tsbModulesAndTriggers.ToolTipText = "Show all installed modules and triggers";
            this.tsbModulesAndTriggers.Click += new System.EventHandler(this.tsbModulesAndTriggers_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 41);
            // 
            // tsbHelp
            // 
            this.tsbHelp.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbHelp.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_question_circle;
            this.tsbHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Size = new System.Drawing.Size(98, 36);
            this.tsbHelp.Text = "Help";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            // 
            // tsbDiag
            // 
            this.tsbDiag.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbDiag.Image = ((System.Drawing.Image)(resources.GetObject("tsbDiag.Image")));
            this.tsbDiag.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDiag.Name = "tsbDiag";
            this.tsbDiag.Size = new System.Drawing.Size(34, 36);
            this.tsbDiag.Text = " ";
            this.tsbDiag.Click += new System.EventHandler(this.tsbDiag_Click);
            // 
            // tslServer
            // 
            this.tslServer.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslServer.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tslServer.Name = "tslServer";
            this.tslServer.Size = new System.Drawing.Size(275, 36);
            this.tslServer.Text = "203.0.113.31 [Server] GMT-5";
            // 
            // pbCollapseAll
            // 
            this.pbCollapseAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbCollapseAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbCollapseAll.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.grid_fa_chevron_double_up;
            this.pbCollapseAll.Location = new System.Drawing.Point(319, 2);
            this.pbCollapseAll.Name = "pbCollapseAll";
            this.pbCollapseAll.Size = new System.Drawing.Size(32, 32);
            this.pbCollapseAll.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbCollapseAll.TabIndex = 19;
            this.pbCollapseAll.TabStop = false;
            this.toolTip.SetToolTip(this.pbCollapseAll, "Collapse All");
            this.pbCollapseAll.Click += new System.EventHandler(this.pbCollapseAll_Click);
            // 
            // pbExpandAll
            // 
            this.pbExpandAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbExpandAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbExpandAll.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.grid_fa_chevron_double_down;
            this.pbExpandAll.Location = new System.Drawing.Point(358, 3);
            this.pbExpandAll.Name = "pbExpandAll";
            this.pbExpandAll.Size = new System.Drawing.Size(32, 32);
            this.pbExpandAll.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbExpandAll.TabIndex = 20;
            this.pbExpandAll.TabStop = false;
            this.toolTip.SetToolTip(this.pbExpandAll, "Expand All");
            this.pbExpandAll.Click += new System.EventHandler(this.pbExpandAll_Click);
            // 
            // pnlSidebar
            // 
            this.pnlSidebar.AutoScroll = true;
            this.pnlSidebar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlSidebar.Controls.Add(this.pnlFilter);
            this.pnlSidebar.Controls.Add(this.pnlTree);
            this.pnlSidebar.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSidebar.Location = new System.Drawing.Point(0, 74);
            this.pnlSidebar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pnlSidebar.Name = "pnlSidebar";
            this.pnlSidebar.Size = new System.Drawing.Size(397, 988);
            this.pnlSidebar.TabIndex = 6;
            // 
            // pnlFilter
            // 
            this.pnlFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFilter.Controls.Add(this.pbFindIcon);
            this.pnlFilter.Controls.Add(this.pbExpandAll);
            this.pnlFilter.Controls.Add(this.txtFilter);
            this.pnlFilter.Controls.Add(this.pbCollapseAll);
            this.pnlFilter.Location = new System.Drawing.Point(3, 3);
            this.pnlFilter.Name = "pnlFilter";
            this.pnlFilter.Size = new System.Drawing.Size(390, 40);
            this.pnlFilter.TabIndex = 18;
            // 
            // pbFindIcon
            // 
            this.pbFindIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbFindIcon.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.grid_fa_search;
            this.pbFindIcon.Location = new System.Drawing.Point(3, 3);
            this.pbFindIcon.Name = "pbFindIcon";
            this.pbFindIcon.Size = new System.Drawing.Size(32, 32);
            this.pbFindIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbFindIcon.TabIndex = 18;
            this.pbFindIcon.TabStop = false;
            // 
            // txtFilter
            // 
            this.txtFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilter.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFilter.Location = new System.Drawing.Point(41, -1);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new System.Drawing.Size(271, 39);
            this.txtFilter.TabIndex = 3;
            this.txtFilter.SizeChanged += new System.EventHandler(this.txtFilter_SizeChanged);
            this.txtFilter.TextChanged += new System.EventHandler(this.txtFilter_TextChanged);
            // 
            // pnlTree
            // 
            this.pnlTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTree.Controls.Add(this.treeView);
            this.pnlTree.Location = new System.Drawing.Point(-2, 43);
            this.pnlTree.Name = "pnlTree";
            this.pnlTree.Size = new System.Drawing.Size(395, 940);
            this.pnlTree.TabIndex = 4;
            // 
            // treeView
            // 
            this.treeView.AllowDrop = true;
            this.treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeView.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeView.HideSelection = false;
            this.treeView.Location = new System.Drawing.Point(25, 471);
            this.treeView.Name = "treeView";
            this.treeView.ShowNodeToolTips = true;
            this.treeView.Size = new System.Drawing.Size(343, 302);
            this.treeView.TabIndex = 1;
            this.treeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpandOrCollapse);
            this.treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpandOrCollapse);
            this.treeView.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeView_DrawNode);
            this.treeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView_ItemDrag);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            this.treeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseDoubleClick);
            this.treeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_DragDrop);
            this.treeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView_DragEnter);
            this.treeView.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_DragOver);
            this.treeView.DragLeave += new System.EventHandler(this.treeView_DragLeave);
            this.treeView.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.treeView_GiveFeedback);
            this.treeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyUp);
            this.treeView.MouseLeave += new System.EventHandler(this.treeView_MouseLeave);
            this.treeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseMove);
            // 
            // cxmJob
            // 
            this.cxmJob.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.cxmJob.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuJobEnabled,
            this.menuJobStart,
            this.toolStripSeparator7,
            this.menuJobEdit,
            this.menuJobDuplicate,
            this.menuJobDelete,
            this.toolStripSeparator5,
            this.menuJobViewHistory,
            this.menuJobCopyGuid,
            this.toolStripSeparator8,
            this.menuJobNewJob,
            this.menuJobNewGroup,
            this.menuJobExportJob});
            this.cxmJob.Name = "cxmJob";
            this.cxmJob.Size = new System.Drawing.Size(250, 342);
            this.cxmJob.Opening += new System.ComponentModel.CancelEventHandler(this.cxmJob_Opening);
            // 
            // menuJobEnabled
            // 
            this.menuJobEnabled.Name = "menuJobEnabled";
            this.menuJobEnabled.ShortcutKeyDisplayString = "Space";
            this.menuJobEnabled.Size = new System.Drawing.Size(249, 32);
            this.menuJobEnabled.Text = "Enabled";
            this.menuJobEnabled.Click += new System.EventHandler(this.menuJobEnabled_Click);
            // 
            // menuJobStart
            // 
            this.menuJobStart.Name = "menuJobStart";
            this.menuJobStart.Size = new System.Drawing.Size(249, 32);
            this.menuJobStart.Text = "Start";
            this.menuJobStart.Click += new System.EventHandler(this.menuJobStart_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(246, 6);
            // 
            // menuJobEdit
            // 
            this.menuJobEdit.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuJobEdit.Name = "menuJobEdit";
            this.menuJobEdit.ShortcutKeyDisplayString = "Enter";
            this.menuJobEdit.Size = new System.Drawing.Size(249, 32);
            this.menuJobEdit.Text = "Edit";
            this.menuJobEdit.Click += new System.EventHandler(this.menuJobEdit_Click);
            // 
            // menuJobDuplicate
            // 
            this.menuJobDuplicate.Name = "menuJobDuplicate";
            this.menuJobDuplicate.ShortcutKeyDisplayString = "Ctrl+D";
            this.menuJobDuplicate.Size = new System.Drawing.Size(249, 32);
            this.menuJobDuplicate.Text = "Duplicate";
            this.menuJobDuplicate.Click += new System.EventHandler(this.menuJobDuplicate_Click);
            // 
            // menuJobDelete
            // 
            this.menuJobDelete.Name = "menuJobDelete";
            this.menuJobDelete.ShortcutKeyDisplayString = "Del";
            this.menuJobDelete.Size = new System.Drawing.Size(249, 32);
            this.menuJobDelete.Text = "Delete";
            this.menuJobDelete.Click += new System.EventHandler(this.menuJobDelete_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(246, 6);
            // 
            // menuJobViewHistory
            // 
            this.menuJobViewHistory.Name = "menuJobViewHistory";
            this.menuJobViewHistory.Size = new System.Drawing.Size(249, 32);
            this.menuJobViewHistory.Text = "View History";
            this.menuJobViewHistory.Click += new System.EventHandler(this.menuViewHistory_Click);
            // 
            // menuJobCopyGuid
            // 
            this.menuJobCopyGuid.Name = "menuJobCopyGuid";
            this.menuJobCopyGuid.Size = new System.Drawing.Size(249, 32);
            this.menuJobCopyGuid.Text = "Copy Guid";
            this.menuJobCopyGuid.Click += new System.EventHandler(this.menuJobCopyGuid_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(246, 6);
            // 
            // menuJobNewJob
            // 
            this.menuJobNewJob.Name = "menuJobNewJob";
            this.menuJobNewJob.ShortcutKeyDisplayString = "Ctrl+N";
            this.menuJobNewJob.Size = new System.Drawing.Size(249, 32);
            this.menuJobNewJob.Text = "New Job...";
            this.menuJobNewJob.Click += new System.EventHandler(this.menuJobNewJob_Click);
            // 
            // menuJobNewGroup
            // 
            this.menuJobNewGroup.Name = "menuJobNewGroup";
            this.menuJobNewGroup.ShortcutKeyDisplayString = "Ctrl+G";
            this.menuJobNewGroup.Size = new System.Drawing.Size(249, 32);
            this.menuJobNewGroup.Text = "New Group...";
            this.menuJobNewGroup.Click += new System.EventHandler(this.menuJobNewGroup_Click);
            // 
            // menuJobExportJob
            // 
            this.menuJobExportJob.Name = "menuJobExportJob";
            this.menuJobExportJob.Size = new System.Drawing.Size(249, 32);
            this.menuJobExportJob.Text = "Export Job...";
            this.menuJobExportJob.Click += new System.EventHandler(this.menuJobExportJob_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(246, 6);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(230, 6);
            // 
            // cxmServer
            // 
            this.cxmServer.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.cxmServer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuServerJobDefDetails,
            this.menuServerEnable,
            this.menuServerDisable,
            this.menuServerRefresh,
            this.toolStripSeparator3,
            this.menuServerInfo,
            this.menuLicenseKey,
            this.toolStripSeparator12,
            this.menuServerNewJob,
            this.menuServerNewGroup,
            this.menuServerImportJob,
            this.toolStripSeparator15,
            this.menuServerDisconnect});
            this.cxmServer.Name = "cxmServer";
            this.cxmServer.Size = new System.Drawing.Size(250, 342);
            this.cxmServer.Opening += new System.ComponentModel.CancelEventHandler(this.cxmServer_Opening);
            // 
            // menuServerJobDefDetails
            // 
            this.menuServerJobDefDetails.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuServerJobDefDetails.Name = "menuServerJobDefDetails";
            this.menuServerJobDefDetails.ShortcutKeyDisplayString = "";
            this.menuServerJobDefDetails.Size = new System.Drawing.Size(249, 32);
            this.menuServerJobDefDetails.Text = "Detail List";
            this.menuServerJobDefDetails.Click += new System.EventHandler(this.menuServerJobDefDetails_Click);
            // 
            // menuServerEnable
            // 
            this.menuServerEnable.Name = "menuServerEnable";
            this.menuServerEnable.ShortcutKeyDisplayString = "";
            this.menuServerEnable.Size = new System.Drawing.Size(249, 32);
            this.menuServerEnable.Text = "Enable Jobs";
            this.menuServerEnable.Click += new System.EventHandler(this.menuServerEnable_Click);
            // 
            // menuServerDisable
            // 
            this.menuServerDisable.Name = "menuServerDisable";
            this.menuServerDisable.ShortcutKeyDisplayString = "";
            this.menuServerDisable.Size = new System.Drawing.Size(249, 32);
            this.menuServerDisable.Text = "Disable Jobs";
            this.menuServerDisable.Click += new System.EventHandler(this.menuServerDisable_Click);
            // 
            // menuServerRefresh
            // 
            this.menuServerRefresh.Name = "menuServerRefresh";
            this.menuServerRefresh.Size = new System.Drawing.Size(249, 32);
            this.menuServerRefresh.Text = "Refresh";
            this.menuServerRefresh.Click += new System.EventHandler(this.menuServerRefresh_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(246, 6);
            // 
            // menuServerInfo
            // 
            this.menuServerInfo.Name = "menuServerInfo";
            this.menuServerInfo.Size = new System.Drawing.Size(249, 32);
            this.menuServerInfo.Text = "Server Information...";
            this.menuServerInfo.Click += new System.EventHandler(this.menuServerInfo_Click);
            // 
            // menuLicenseKey
            // 
            this.menuLicenseKey.Name = "menuLicenseKey";
            this.menuLicenseKey.Size = new System.Drawing.Size(249, 32);
            this.menuLicenseKey.Text = "Enter License Key...";
            this.menuLicenseKey.Click += new System.EventHandler(this.menuLicenseKey_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(246, 6);
            // 
            // menuServerNewJob
            // 
            this.menuServerNewJob.Name = "menuServerNewJob";
            this.menuServerNewJob.ShortcutKeyDisplayString = "Ctrl+N";
            this.menuServerNewJob.Size = new System.Drawing.Size(249, 32);
            this.menuServerNewJob.Text = "New Job...";
            this.menuServerNewJob.Click += new System.EventHandler(this.menuServerNewJob_Click);
            // 
            // menuServerNewGroup
            // 
            this.menuServerNewGroup.Name = "menuServerNewGroup";
            this.menuServerNewGroup.ShortcutKeyDisplayString = "Ctrl+G";
            this.menuServerNewGroup.Size = new System.Drawing.Size(249, 32);
            this.menuServerNewGroup.Text = "New Group...";
            this.menuServerNewGroup.Click += new System.EventHandler(this.menuServerNewGroup_Click);
            // 
            // menuServerImportJob
            // 
            this.menuServerImportJob.Name = "menuServerImportJob";
            this.menuServerImportJob.Size = new System.Drawing.Size(249, 32);
            this.menuServerImportJob.Text = "Import Job...";
            this.menuServerImportJob.Click += new System.EventHandler(this.menuServerImportJob_Click);
            // 
            // menuServerDisconnect
            // 
            this.menuServerDisconnect.Name = "menuServerDisconnect";
            this.menuServerDisconnect.ShortcutKeyDisplayString = "Del";
            this.menuServerDisconnect.Size = new System.Drawing.Size(249, 32);
            this.menuServerDisconnect.Text = "Disconnect";
            this.menuServerDisconnect.Click += new System.EventHandler(this.menuServerDisconnect_Click);
            // 
            // splitterMain
            // 
            this.splitterMain.Location = new System.Drawing.Point(397, 74);
            this.splitterMain.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.splitterMain.Name = "splitterMain";
            this.splitterMain.Size = new System.Drawing.Size(4, 988);
            this.splitterMain.TabIndex = 14;
            this.splitterMain.TabStop = false;
            // 
            // cxmGroup
            // 
            this.cxmGroup.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.cxmGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuGroupEnable,
            this.menuGroupDisable,
            this.menuGroupRename,
            this.menuGroupDelete,
            this.toolStripSeparator4,
            this.menuGroupNewJob,
            this.menuGroupImportJob});
            this.cxmGroup.Name = "cxmGroup";
            this.cxmGroup.Size = new System.Drawing.Size(209, 202);
            this.cxmGroup.Opening += new System.ComponentModel.CancelEventHandler(this.cxmGroup_Opening);
            // 
            // menuGroupEnable
            // 
            this.menuGroupEnable.Name = "menuGroupEnable";
            this.menuGroupEnable.ShortcutKeyDisplayString = "";
            this.menuGroupEnable.Size = new System.Drawing.Size(208, 32);
            this.menuGroupEnable.Text = "Enable Jobs";
            this.menuGroupEnable.Click += new System.EventHandler(this.menuGroupEnable_Click);
            // 
            // menuGroupDisable
            // 
            this.menuGroupDisable.Name = "menuGroupDisable";
            this.menuGroupDisable.ShortcutKeyDisplayString = "";
            this.menuGroupDisable.Size = new System.Drawing.Size(208, 32);
            this.menuGroupDisable.Text = "Disable Jobs";
            this.menuGroupDisable.Click += new System.EventHandler(this.menuGroupDisable_Click);
            // 
            // menuGroupRename
            // 
            this.menuGroupRename.Name = "menuGroupRename";
            this.menuGroupRename.Size = new System.Drawing.Size(208, 32);
            this.menuGroupRename.Text = "Rename";
            this.menuGroupRename.Click += new System.EventHandler(this.menuGroupRename_Click);
            // 
            // menuGroupDelete
            // 
            this.menuGroupDelete.Name = "menuGroupDelete";
            this.menuGroupDelete.ShortcutKeyDisplayString = "Del";
            this.menuGroupDelete.Size = new System.Drawing.Size(208, 32);
            this.menuGroupDelete.Text = "Delete";
            this.menuGroupDelete.Click += new System.EventHandler(this.menuGroupDelete_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(205, 6);
            // 
            // menuGroupNewJob
            // 
            this.menuGroupNewJob.Name = "menuGroupNewJob";
            this.menuGroupNewJob.Size = new System.Drawing.Size(208, 32);
            this.menuGroupNewJob.Text = "New Job...";
            this.menuGroupNewJob.Click += new System.EventHandler(this.menuGroupNewJob_Click);
            // 
            // menuGroupImportJob
            // 
            this.menuGroupImportJob.Name = "menuGroupImportJob";
            this.menuGroupImportJob.Size = new System.Drawing.Size(208, 32);
            this.menuGroupImportJob.Text = "Import Job...";
            this.menuGroupImportJob.Click += new System.EventHandler(this.menuGroupImportJob_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmFile,
            this.tsmWindow,
            this.tsmHelp,
            this.tsmMisc});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.MdiWindowListItem = this.tsmWindow;
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(2160, 33);
            this.menuStrip1.TabIndex = 16;
            // 
            // tsmFile
            // 
            this.tsmFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmConnectServer,
            this.toolStripSeparator6,
            this.tsmNewJob,
            this.tsmNewGroup,
            this.toolStripSeparator11,
            this.tsmConfigureNotifications,
            this.toolStripSeparator9,
            this.tsmExit});
            this.tsmFile.Name = "tsmFile";
            this.tsmFile.Size = new System.Drawing.Size(54, 29);
            this.tsmFile.Text = "&File";
            // 
            // tsmConnectServer
            // 
            this.tsmConnectServer.Name = "tsmConnectServer";
            this.tsmConnectServer.Size = new System.Drawing.Size(287, 34);
            this.tsmConnectServer.Text = "&Connect Server";
            this.tsmConnectServer.Click += new System.EventHandler(this.tsmConnect_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(284, 6);
            // 
            // tsmNewJob
            // 
            this.tsmNewJob.Name = "tsmNewJob";
            this.tsmNewJob.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control)));
            this.tsmNewJob.Size = new System.Drawing.Size(287, 34);
            this.tsmNewJob.Text = "&New Job...";
            this.tsmNewJob.Click += new System.EventHandler(this.tsmNewJob_Click);
            // 
            // tsmNewGroup
            // 
            this.tsmNewGroup.Name = "tsmNewGroup";
            this.tsmNewGroup.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Control)));
            this.tsmNewGroup.Size = new System.Drawing.Size(287, 34);
            this.tsmNewGroup.Text = "New &Group...";
            this.tsmNewGroup.Click += new System.EventHandler(this.tsmNewGroup_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(284, 6);
            // 
            // tsmConfigureNotifications
            // 
            this.tsmConfigureNotifications.Name = "tsmConfigureNotifications";
            this.tsmConfigureNotifications.Size = new System.Drawing.Size(287, 34);
            this.tsmConfigureNotifications.Text = "Notification Settings...";
            this.tsmConfigureNotifications.Click += new System.EventHandler(this.tsmConfigureNotifications_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(284, 6);
            // 
            // tsmExit
            // 
            this.tsmExit.Name = "tsmExit";
            this.tsmExit.Size = new System.Drawing.Size(287, 34);
            this.tsmExit.Text = "E&xit";
            this.tsmExit.Click += new System.EventHandler(this.tsmExit_Click);
            // 
            // tsmWindow
            // 
            this.tsmWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiArrange,
            this.toolStripSeparator10,
            this.tsmiCloseAllWindows,
            this.toolStripSeparator14,
            this.tsmiResetSavedWindowSettings});
            this.tsmWindow.Name = "tsmWindow";
            this.tsmWindow.Size = new System.Drawing.Size(94, 29);
            this.tsmWindow.Text = "&Window";
            // 
            // tsmiArrange
            // 
            this.tsmiArrange.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCascade,
            this.tsmiSide,
            this.tsmiStacked});
            this.tsmiArrange.Name = "tsmiArrange";
            this.tsmiArrange.Size = new System.Drawing.Size(353, 34);
            this.tsmiArrange.Text = "Arrange";
            // 
            // tsmiCascade
            // 
            this.tsmiCascade.Name = "tsmiCascade";
            this.tsmiCascade.Size = new System.Drawing.Size(212, 34);
            this.tsmiCascade.Text = "Cascade";
            this.tsmiCascade.Click += new System.EventHandler(this.tsmiCascade_Click);
            // 
            // tsmiSide
            // 
            this.tsmiSide.Name = "tsmiSide";
            this.tsmiSide.Size = new System.Drawing.Size(212, 34);
            this.tsmiSide.Text = "Side by Side";
            this.tsmiSide.Click += new System.EventHandler(this.tsmiSide_Click);
            // 
            // tsmiStacked
            // 
            this.tsmiStacked.Name = "tsmiStacked";
            this.tsmiStacked.Size = new System.Drawing.Size(212, 34);
            this.tsmiStacked.Text = "Stacked";
            this.tsmiStacked.Click += new System.EventHandler(this.tsmiStacked_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(350, 6);
            // 
            // tsmiCloseAllWindows
            // 
            this.tsmiCloseAllWindows.Name = "tsmiCloseAllWindows";
            this.tsmiCloseAllWindows.Size = new System.Drawing.Size(353, 34);
            this.tsmiCloseAllWindows.Text = "Close All Windows";
            this.tsmiCloseAllWindows.Click += new System.EventHandler(this.tsmiCloseAllWindows_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(350, 6);
            // 
            // tsmiResetSavedWindowSettings
            // 
            this.tsmiResetSavedWindowSettings.Name = "tsmiResetSavedWindowSettings";
            this.tsmiResetSavedWindowSettings.Size = new System.Drawing.Size(353, 34);
            this.tsmiResetSavedWindowSettings.Text = "Reset saved window settings...";
            this.tsmiResetSavedWindowSettings.Click += new System.EventHandler(this.tsmiResetSavedWindowSettings_Click);
            // 
            // tsmHelp
            // 
            this.tsmHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmHelpOnlineDocumentation,
            this.tsmHelpSendFeedback,
            this.tsmHelpCheckForUpdates,
            this.tsmServerSetupGuide,
            this.toolStripSeparator13,
            this.tsmHelpLicenseKey,
            this.toolStripSeparator17,
            this.tsmHelpAbout});
            this.tsmHelp.Name = "tsmHelp";
            this.tsmHelp.Size = new System.Drawing.Size(65, 29);
            this.tsmHelp.Text = "&Help";
            this.tsmHelp.DropDownOpening += new System.EventHandler(this.tsmHelp_DropDownOpening);
            // 
            // tsmHelpOnlineDocumentation
            // 
            this.tsmHelpOnlineDocumentation.Name = "tsmHelpOnlineDocumentation";
            this.tsmHelpOnlineDocumentation.Size = new System.Drawing.Size(368, 34);
            this.tsmHelpOnlineDocumentation.Text = "Online Documentation";
            this.tsmHelpOnlineDocumentation.Click += new System.EventHandler(this.tsmHelpOnlineDocumentation_Click);
            // 
            // tsmHelpSendFeedback
            // 
            this.tsmHelpSendFeedback.Enabled = false;
            this.tsmHelpSendFeedback.Name = "tsmHelpSendFeedback";
            this.tsmHelpSendFeedback.Size = new System.Drawing.Size(368, 34);
            this.tsmHelpSendFeedback.Text = "Send Feedback";
            // 
            // tsmHelpCheckForUpdates
            // 
            this.tsmHelpCheckForUpdates.Enabled = false;
            this.tsmHelpCheckForUpdates.Name = "tsmHelpCheckForUpdates";
            this.tsmHelpCheckForUpdates.Size = new System.Drawing.Size(368, 34);
            this.tsmHelpCheckForUpdates.Text = "Check for Updates";
            // 
            // tsmServerSetupGuide
            // 
            this.tsmServerSetupGuide.Name = "tsmServerSetupGuide";
            this.tsmServerSetupGuide.Size = new System.Drawing.Size(368, 34);
            this.tsmServerSetupGuide.Text = "Show Setup Guide";
            this.tsmServerSetupGuide.Click += new System.EventHandler(this.tsmServerSetupGuide_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(365, 6);
            // 
            // tsmHelpLicenseKey
            // 
            this.tsmHelpLicenseKey.Name = "tsmHelpLicenseKey";
            this.tsmHelpLicenseKey.Size = new System.Drawing.Size(368, 34);
            this.tsmHelpLicenseKey.Text = "Enter License Key...";
            this.tsmHelpLicenseKey.Click += new System.EventHandler(this.tsmHelpLicenseKey_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(365, 6);
            // 
            // tsmHelpAbout
            // 
            this.tsmHelpAbout.Name = "tsmHelpAbout";
            this.tsmHelpAbout.Size = new System.Drawing.Size(368, 34);
            this.tsmHelpAbout.Text = "About JobServer.NET Manager...";
            this.tsmHelpAbout.Click += new System.EventHandler(this.tsmHelpAbout_Click);
            // 
            // tsmMisc
            // 
            this.tsmMisc.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDuplicateJob});
            this.tsmMisc.Name = "tsmMisc";
            this.tsmMisc.Size = new System.Drawing.Size(64, 29);
            this.tsmMisc.Text = "Misc";
            this.tsmMisc.Visible = false;
            // 
            // menuDuplicateJob
            // 
            this.menuDuplicateJob.Name = "menuDuplicateJob";
            this.menuDuplicateJob.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.D | System.Windows.Forms.Keys.Control)));
            this.menuDuplicateJob.Size = new System.Drawing.Size(367, 34);
            this.menuDuplicateJob.Text = "Duplicate Job Definition";
            this.menuDuplicateJob.Click += new System.EventHandler(this.menuDuplicateJob_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(2160, 1062);
            this.Controls.Add(this.splitterMain);
            this.Controls.Add(this.pnlSidebar);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JobServer.NET Management Console";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCollapseAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbExpandAll)).EndInit();
            this.pnlSidebar.ResumeLayout(false);
            this.pnlFilter.ResumeLayout(false);
            this.pnlFilter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFindIcon)).EndInit();
            this.pnlTree.ResumeLayout(false);
            this.cxmJob.ResumeLayout(false);
            this.cxmServer.ResumeLayout(false);
            this.cxmGroup.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton tsbConnectServer;
        private System.Windows.Forms.ToolStripButton tsbNewJob;
        private System.Windows.Forms.ToolStripButton tsbStartJob;
        private System.Windows.Forms.ToolStripButton tsbStartModule;
        private System.Windows.Forms.ToolStripButton tsbHelp;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripButton tsbMonitor;
        private System.Windows.Forms.ToolStripButton tsbViewLog;
        private System.Windows.Forms.Panel pnlSidebar;
        private VisibleTreeView treeView;
        private System.Windows.Forms.ContextMenuStrip cxmJob;
        private System.Windows.Forms.ToolStripMenuItem menuJobEdit;
        private System.Windows.Forms.ToolStripMenuItem menuJobDelete;
        private System.Windows.Forms.ContextMenuStrip cxmServer;
        private System.Windows.Forms.ToolStripMenuItem menuServerJobDefDetails;
        private System.Windows.Forms.ToolStripMenuItem menuServerDisconnect;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbDiag;
        private System.Windows.Forms.ToolStripButton tsbGlobalParameters;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel tslServer;
        private System.Windows.Forms.Splitter splitterMain;
        private System.Windows.Forms.ToolStripMenuItem menuServerNewGroup;
        private System.Windows.Forms.ContextMenuStrip cxmGroup;
        private System.Windows.Forms.ToolStripMenuItem menuGroupRename;
        private System.Windows.Forms.ToolStripMenuItem menuGroupDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem menuServerRefresh;
        private System.Windows.Forms.ToolStripMenuItem menuServerNewJob;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem menuGroupNewJob;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmFile;
        private System.Windows.Forms.ToolStripMenuItem tsmConnectServer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem tsmExit;
        private System.Windows.Forms.ToolStripMenuItem menuJobStart;
        private System.Windows.Forms.ToolStripMenuItem menuJobViewHistory;
        private System.Windows.Forms.ToolStripMenuItem menuJobCopyGuid;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem menuJobEnabled;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem tsmNewJob;
        private System.Windows.Forms.ToolStripMenuItem tsmNewGroup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem menuJobNewJob;
        private System.Windows.Forms.ToolStripMenuItem menuJobNewGroup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem menuGroupDisable;
        private System.Windows.Forms.ToolStripMenuItem tsmWindow;
        private System.Windows.Forms.ToolStripMenuItem tsmiArrange;
        private System.Windows.Forms.ToolStripMenuItem tsmiCascade;
        private System.Windows.Forms.ToolStripMenuItem tsmiSide;
        private System.Windows.Forms.ToolStripMenuItem tsmiStacked;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem tsmConfigureNotifications;
        private System.Windows.Forms.ToolStripMenuItem menuServerInfo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem tsmHelp;
        private System.Windows.Forms.ToolStripMenuItem tsmHelpOnlineDocumentation;
        private System.Windows.Forms.ToolStripMenuItem tsmHelpSendFeedback;
        private System.Windows.Forms.ToolStripMenuItem tsmHelpCheckForUpdates;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem tsmHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem tsmiCloseAllWindows;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem menuJobExportJob;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem menuServerImportJob;
        private System.Windows.Forms.ToolStripMenuItem menuJobDuplicate;
        private System.Windows.Forms.ToolStripMenuItem tsmMisc;
        private System.Windows.Forms.ToolStripMenuItem menuDuplicateJob;
        private System.Windows.Forms.ToolStripMenuItem menuServerDisable;
        private System.Windows.Forms.ToolStripMenuItem menuServerEnable;
        private System.Windows.Forms.ToolStripMenuItem menuGroupEnable;
        private System.Windows.Forms.ToolStripMenuItem menuGroupImportJob;
        private System.Windows.Forms.ToolStripMenuItem menuLicenseKey;
        private System.Windows.Forms.ToolStripMenuItem tsmHelpLicenseKey;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripButton tsbConnections;
        private System.Windows.Forms.ToolStripButton tsbModulesAndTriggers;
        private System.Windows.Forms.ToolStripMenuItem tsmiResetSavedWindowSettings;
        private System.Windows.Forms.ToolStripMenuItem tsmServerSetupGuide;
        private System.Windows.Forms.TextBox txtFilter;
        private System.Windows.Forms.Panel pnlTree;
        private System.Windows.Forms.PictureBox pbExpandAll;
        private System.Windows.Forms.PictureBox pbCollapseAll;
        private System.Windows.Forms.PictureBox pbFindIcon;
        private System.Windows.Forms.Panel pnlFilter;
    }
}
