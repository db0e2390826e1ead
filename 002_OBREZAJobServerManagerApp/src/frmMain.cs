/*
 * The main MDI window of the manager. It keeps a tree of connected job servers with their groups
 * and jobs, and routes toolbar, menu, keyboard, mouse and drag-drop actions on that tree either to
 * Program.ServerConnections or to child windows opened through LaunchMDI. Server events arrive
 * through OnJobServerEvent and add, rebuild, select or remove tree nodes. UpdateControls then
 * re-applies the text filter, records the selected item in _selection and enables or disables the
 * toolbar. Context-menu and key handlers find their target again from the _selection snapshot with
 * FindNode. The splitter position and last selected item are saved in OnClosing and restored in
 * OnLoad, and the first activation shows the connect dialog and imports any job files passed to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Api;
using OBREZA.JobServer.Manager.App.Forms;
using OBREZA.JobServer.Model;
using System.Windows.Forms;
using OBREZA.Core.UI.WinForms;
using Microsoft.Win32;
using Newtonsoft.Json;
using OBREZA.JobServer.Manager.App.Properties;

namespace OBREZA.JobServer.Manager.App
{
    public partial class frmMain : FormBase
    {
        #region Types

        /// <summary>
        /// Extends the window-settings store with the splitter position and the identity of the
        /// last selected tree item, so both can be restored after a restart. The values are kept
        /// under the "frmMain" subkey given in the constructor.
        /// </summary>
        private class MySettings : WindowSettings
        {
            #region Constructor

            public MySettings(Form f, string subkey) : base(f, subkey)
            {
            }

            #endregion
            #region Properties

            /// <summary>
            /// X coordinate of the splitter, taken from splitterMain.Location.X when the window
            /// closes.
            /// </summary>
            public int SplitterPos { get; set; }

            /// <summary>
            /// Together with SelType and SelId, identifies the last selected item by server name,
            /// type name and id rather than by object, because tree objects do not survive a
            /// restart.
            /// </summary>
            public string SelServer { get; set; }

            /// <summary>
            /// Holds Type.ToString() of the selected item, which is the full namespace-qualified
            /// type name; SetSelectedTreeItem compares it case-insensitively.
            /// </summary>
            public string SelType { get; set; }

            public long SelId { get; set; }

            #endregion

            #region Public Methods

            /// <summary>
            /// Calls base.Read first so the inherited window values load, then reads the extra
            /// values. The -1 defaults mean "nothing stored": OnLoad applies SplitterPos only when
            /// it is greater than 0, and SetSelectedTreeItem ignores ids of 0 or less.
            /// </summary>
            public override void Read()
            {
                base.Read();
                SplitterPos = GetInt("Splitter", -1);
                SelServer = GetString("SelServer");
                SelType = GetString("SelType");
                SelId = GetLong("SelId", -1);
            }

            /// <summary>
            /// The key names here must match those in Read, or a saved value is written under one
            /// name and never read back.
            /// </summary>
            public override void Write()
            {
                base.Write();
                Set("Splitter", SplitterPos);
                Set("SelServer", SelServer);
                Set("SelType", SelType);
                Set("SelId", SelId);
            }

            #endregion
        }

        /// <summary>
        /// Requests that other code can make through PerformAction; each one maps to clicking an
        /// existing toolbar or menu item, so the same handler and selection logic runs.
        /// </summary>
        public enum Actions
        {
            LicenseServer,
            ConfigureNotifications,
            EditConnections,
            AddJob
        }

        /// <summary>
        /// A snapshot of a tree item's identity: owning server node, runtime type, id and server
        /// object. It outlives the TreeNode objects, which ResetTreeNode discards and recreates, so
        /// FindNode and SetSelectedTreeItem can use it to locate the equivalent node in a rebuilt
        /// tree.
        /// </summary>
        private class MyTreeSel
        {
            #region Constructors

            public MyTreeSel()
            {
            }

            /// <summary>
            /// The JobServer reference is copied at construction. When a server is removed,
            /// OnJobServerEvent sets the server node's JobServer to null, but a snapshot taken
            /// earlier keeps the reference captured here.
            /// </summary>
            public MyTreeSel(TreeItemBase tib)
            {
                TreeJobServer = tib.TreeJobServer;
                Type = tib.GetType();
                Id = tib.Id;
                JobServer = tib.TreeJobServer.JobServer;
            }

            #endregion

            #region Properties

            public TreeJobServer TreeJobServer { get; set; }

            public Type Type { get; set; }

            public long Id { get; set; }

            public JobServer.Api.JobServer JobServer { get; set; }

            #endregion

            #region Public Methods

            /// <summary>
            /// The types count as equal when either is assignable from the other, so a base type
            /// and a derived type match. The server node is compared with Equals, and the ids must
            /// be equal. Example: a snapshot of a TreeJob with Id 7 matches a TreeJob 7 under the
            /// same server node. It does not match a TreeGroup 7 unless one of those types derives
            /// from the other.
            /// </summary>
            public bool Matches(TreeItemBase tib)
            {
                var ot = tib.GetType();
                var t = Type;
                bool f1 = ot.IsAssignableFrom(t) || t.IsAssignableFrom(ot);
                bool f2 = tib.TreeJobServer.Equals(TreeJobServer);
                bool f3 = tib.Id == Id;
                return tib != null && f1 && f2 && f3;
            }

            #endregion
        }

        /// <summary>
        /// Prefixes recognized in the filter box and parsed case-insensitively by
        /// DoesNodeTextMatch. For example, "job:backup" limits the word "backup" to job nodes.
        /// </summary>
        private enum FilterType
        {
            All,
            Server,
            Group,
            Job
        }


        #endregion

        #region Fields

        private readonly MySettings _settings;

        /// <summary>
        /// Tree icons. A node's ImageIndex is the position of its image in the order the images are
        /// added in InitControls, so inserting or reordering there shifts every icon.
        /// </summary>
        private readonly ImageList _imageList = new ImageList();

        /// <summary>
        /// Holds the single bitmap built for the drag ghost image; it is cleared at the start of
        /// each drag.
        /// </summary>
        private readonly ImageList _dragImageList = new ImageList();

        /// <summary>
        /// Enabled from DragEnter to DragLeave or drop. Every 150 ms it scrolls the tree when the
        /// cursor is near the top or bottom edge.
        /// </summary>
        private readonly Timer _dragTimer = new Timer();

        /// <summary>
        /// Background color applied to the job node while it is being dragged; drop and DragLeave
        /// set it back to white.
        /// </summary>
        private readonly Color _dragNodeColor = Color.FromArgb(196, 196, 196);

        /// <summary>
        /// OnActivated runs every time the window is activated. This flag limits the connect dialog
        /// and file imports in PerformInitialActions to the first activation.
        /// </summary>
        private bool _didInitialActivation;

        /// <summary>
        /// Identity of the item the user is acting on. UpdateControls rebuilds it, and a
        /// right-click sets it. Menu and key handlers resolve it with FindNode so they find the
        /// current node even after the tree was rebuilt.
        /// </summary>
        private MyTreeSel _selection;

        /// <summary>
        /// Lets UpdateControls recompute the server label only when the selected node actually
        /// changes.
        /// </summary>
        private TreeNode _previouslyActiveNode;

        /// <summary>
        /// The job node being dragged; set in ItemDrag and cleared to null after a drop.
        /// </summary>
        private TreeNode _dragNode;

        /// <summary>
        /// Last node under the cursor during a drag, so DragOver reselects and repaints only when
        /// the cursor moves onto a different node.
        /// </summary>
        private TreeNode _tempDropNode;

        /// <summary>
        /// Last mouse X inside the tree, or -1 after the mouse leaves. BeforeExpandOrCollapse reads
        /// it to tell whether a server node was clicked on its text.
        /// </summary>
        private int _treeMouseX;

        /// <summary>
        /// True while ResetTreeNode rebuilds a server subtree, so the expansions it performs are
        /// not cancelled by BeforeExpandOrCollapse.
        /// </summary>
        private bool _resettingTree;

        /// <summary>
        /// One-shot permission for a server node to expand. BeforeExpandOrCollapse clears it after
        /// the first expand or collapse event it sees.
        /// </summary>
        private bool _forceNodeToExpand;

        /// <summary>
        /// File paths given at start-up; PerformInitialActions imports them after the first
        /// successful connection.
        /// </summary>
        private readonly List<string> _docsToOpen;

        /// <summary>
        /// Nodes hidden by the last filter pass. FilterTreeNodes shows them again before filtering
        /// anew. UpdateControls also keeps the filter panel visible while this list is non-empty,
        /// even if treeView.Nodes is empty.
        /// </summary>
        private List<VisibleTreeNode> _hiddenNodes = new List<VisibleTreeNode>();

        // used to clear the filter
        private PictureBox _picClear;

        #endregion

        #region Constructor

        /// <summary>
        /// Only the designer layout and the drag timer are set up here. Event subscriptions, icons
        /// and other control setup wait for OnLoad through InitControls. The timer is configured
        /// but stays off until DragEnter enables it.
        /// </summary>
        public frmMain(List<string> docsToOpen)
        {
            InitializeComponent();
            WindowTitle = "JobServer.NET Management Console";
            _settings = new MySettings(this, "frmMain");

            _dragTimer.Interval = 150;
            _dragTimer.Tick += timer_Tick;
            _docsToOpen = docsToOpen;
        }

        #endregion

        #region Public Methods/Properties

        public override string FormEntityCaption => "";

        public override bool CloseFormOnUnhandledException => false;

        /// <summary>
        /// When another instance sends WM_SHOWFIRSTINSTANCE, this window is brought to the front.
        /// The message is still passed to the base handler afterwards.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            if (message.Msg == SingleInstance.WM_SHOWFIRSTINSTANCE)
            {
                Win32Api.BringToFront(Handle);
            }
            base.WndProc(ref message);
        }

        /// <summary>
        /// Finishes setup that the designer does not cover. It subscribes to server events, builds
        /// the icon list, docks the tree, orders the sidebar and splitter, and adds a clear icon
        /// inside the filter box. It ends with UpdateControls, which also positions that icon.
        /// </summary>
        private void InitControls()
        {
            // Paired with UnInitControls on close. Without the unsubscribe, the shared connections
            // object would keep calling into a closed form.
            Program.ServerConnections.JobServerEvent += OnJobServerEvent;
            menuStrip1.Paint += MenuStrip_Paint;

            // All five icons are 24x24; images of another size are scaled to this size by the
            // ImageList.
            _imageList.ImageSize = new Size(24, 24);
            _imageList.Images.Add(Resources.treeview_custom_server);
            _imageList.Images.Add(Resources.toolbar_fa_checked_square);
            _imageList.Images.Add(Resources.toolbar_fa_square);
            _imageList.Images.Add(Resources.toolbar_fa_exclamation_circle_red);
            _imageList.Images.Add(Resources.treeview_custom_folder);

            treeView.ImageList = _imageList;
            // Fill docking replaces the designer's fixed location and size, so the tree always
            // fills pnlTree.
            treeView.Dock = DockStyle.Fill;

            // Clears the designer's sample text; UpdateControls fills the label once a node is
            // selected.
            tslServer.Text = "";

            splitterMain.Enabled = true;
            // Docked controls lay out in reverse z-order. Bringing the sidebar and then the
            // splitter to the front makes the splitter dock last, so it sits against the sidebar's
            // right edge.
            pnlSidebar.BringToFront();
            splitterMain.BringToFront();

            // Set up filter
            _picClear = new PictureBox
            {
                Image = Resources.grid_fa_time_circle,
                SizeMode = PictureBoxSizeMode.StretchImage,
                Size = new Size(20, 20),
                Cursor = Cursors.Hand,
                Visible = true
            };
            // Clearing the text raises TextChanged, which reruns UpdateControls and so removes the
            // filter.
            _picClear.Click += (sender, e) => { txtFilter.Clear(); };
            // The icon becomes a child of the text box so it overlays the box's right side;
            // UpdateFilterPosition places it.
            this.txtFilter.Controls.Add(_picClear);

            tsbDiag.Visible = false;
            UpdateControls();
        }

        /// <summary>
        /// On each paint of the main menu, sets the image of every first-level drop-down menu item
        /// to a check mark or a blank icon according to its Checked state, centered and unscaled.
        /// Separators and buttons are skipped. Items nested deeper, such as those under Arrange,
        /// are not changed.
        /// </summary>
        private void MenuStrip_Paint(object sender, PaintEventArgs e)
        {
            if (sender is MenuStrip menuStrip)
            {
                for (int i = 0; i < menuStrip.Items.Count; i++)
                {
                    if (menuStrip.Items[i] is ToolStripDropDownItem dd)
                    {
                        for (int j = 0; j < dd.DropDownItems.Count; j++)
                        {
                            if (dd.DropDownItems[j] is ToolStripSeparator)
                                continue;

                            if (dd.DropDownItems[j] is ToolStripButton)
                                continue;

                            if (dd.DropDownItems[j] is ToolStripMenuItem mnu)
                            {
                                mnu.Image = mnu.Checked ? Resources.ctxmnu_fa_check : Resources.ctxmnu_fa_blank;
                                mnu.ImageAlign = ContentAlignment.MiddleCenter;
                                mnu.ImageScaling = ToolStripItemImageScaling.None;
                            }
                        }
                    }
                }
            }
        }

        private void UnInitControls()
        {
            Program.ServerConnections.JobServerEvent -= OnJobServerEvent;
        }

        /// <summary>
        /// Central refresh, called after selection changes, filter text changes and server events.
        /// In order it: shows or hides the filter panel, re-applies the filter, rebuilds
        /// _selection, enables the toolbar buttons, updates the server label and repositions the
        /// clear icon.
        /// </summary>
        protected override void UpdateControls()
        {
            base.UpdateControls();
            // If the tree is empty and
            // we aren't hiding any nodes, then
            // close the filter panel
            if (treeView.Nodes.Count == 0 && _hiddenNodes?.Count == 0)
            {
                // The panel is hidden before the text is cleared. The TextChanged handler only
                // calls back here while the panel is visible, so clearing the text does not
                // re-enter this method.
                if (pnlFilter.Visible)
                {                        
                    pnlFilter.Visible = false;
                    // Moves the tree up into the space the filter panel used; when the panel is
                    // shown again, the tree moves back to 2 pixels below it.
                    pnlTree.Top = pnlFilter.Top;
                    txtFilter.Text = string.Empty;
                }
            }
            else
            {
                if (!pnlFilter.Visible)
                {
                    pnlTree.Top = pnlFilter.Bottom+2;
                    pnlFilter.Visible = true;
                }
            }

            if (pnlFilter.Visible)
            {
                // The filter is applied on every refresh, so nodes added or rebuilt by server
                // events are filtered too.
                FilterTreeNodes();
            }     

            // _selection is null when no node is selected or when the selected node's Tag is not a
            // tree item.
            _selection = null;
            if (treeView.SelectedNode?.Tag is TreeItemBase tib)
            {
                _selection = new MyTreeSel(tib);
            }


            // Most buttons only need a connection and a selected node. Start Job also needs the
            // selection to be a job whose definition has no errors.
            bool enable = !Program.ServerConnections.IsEmpty && treeView.SelectedNode != null;
            bool enableStartJob = !Program.ServerConnections.IsEmpty && treeView.SelectedNode?.Tag is TreeJob j && !j.Dto.HasErrors;
            tsbNewJob.Enabled = enable;
            tsbStartJob.Enabled = enableStartJob;
            tsbStartModule.Enabled = enable;
            tsbMonitor.Enabled = enable;
            tsbViewLog.Enabled = enable;
            tsbGlobalParameters.Enabled = enable;
            tsbConnections.Enabled = enable;
            tsbModulesAndTriggers.Enabled = enable;

            if (treeView.SelectedNode != null)
            {
                // The label is rebuilt only when the selected node differs from the last one, by
                // reference.
                if (_previouslyActiveNode == null || !ReferenceEquals(_previouslyActiveNode, treeView.SelectedNode))
                {
                    _previouslyActiveNode = treeView.SelectedNode;
                    JobServer.Api.JobServer jobServer = GetTreeJobServer(_previouslyActiveNode).JobServer;
                    // The label shows the server's root name followed by its formatted timezone
                    // offset.
                    tslServer.Text = Program.ServerConnections.RootName(jobServer) + " " +
                                     Program.ServerConnections.FormatTimezoneOffset(jobServer);
                }
            }
            else
            {
                tslServer.Text = "";
            }

            UpdateFilterPosition();
        }

        /// <summary>
        /// Places the clear icon 2 pixels from the right edge of the text box and centers it
        /// vertically. Example: with a 271x31 client area and a 20x20 icon, the icon lands at (249,
        /// 5) because of integer division.
        /// </summary>
        private void UpdateFilterPosition()
        {
            if(_picClear != null)
            {
                _picClear.Location = new Point(this.txtFilter.ClientSize.Width - _picClear.Width - 2, (this.txtFilter.ClientSize.Height - _picClear.Height) / 2);
            }            
        }

        /// <summary>
        /// Each action clicks an existing toolbar or menu item, so it runs that item's handler
        /// against the current tree selection.
        /// </summary>
        public void PerformAction(Actions value)
        {
            switch (value)
            {
                case Actions.AddJob:
                    tsbNewJob.PerformClick();
                    break;
                case Actions.ConfigureNotifications:
                    tsmConfigureNotifications.PerformClick();
                    break;
                case Actions.EditConnections:
                    tsbConnections.PerformClick();
                    break;
                case Actions.LicenseServer:
                    tsmHelpLicenseKey.PerformClick();
                    break;
            }
        }

        /// <summary>
        /// Returns the server node that owns any tree item, including a server node itself; returns
        /// null for a null node or a Tag that is not a tree item.
        /// </summary>
        private TreeJobServer GetTreeJobServer(TreeNode node)
        {
            return node?.Tag is TreeItemBase tib ? tib.TreeJobServer : null;
        }

        /// <summary>
        /// Internal so other code in the assembly can find the server of the current selection.
        /// </summary>
        internal TreeJobServer GetSelectedTreeJobServer()
        {
            return GetTreeJobServer(treeView.SelectedNode);
        }

        /// <summary>
        /// Searches only the top-level nodes and compares the API server object by reference.
        /// </summary>
        private TreeNode FindNode(JobServer.Api.JobServer jobServer)
        {
            foreach (TreeNode node in treeView.Nodes)
            {
                if (node.Tag is TreeJobServer tjs && ReferenceEquals(tjs.JobServer, jobServer))
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first, parent before children; the first node whose tag matches the snapshot wins.
        /// Returns null when the snapshot is null or nothing matches.
        /// </summary>
        private TreeNode FindNode(MyTreeSel mynode)
        {
            bool FindMatchingNode(TreeNode node, out TreeNode matchingNode)
            {
                if (node.Tag is TreeItemBase tib && mynode.Matches(tib))
                {
                    matchingNode = node;
                    return true;
                }
                foreach (object child in node.Nodes)
                {
                    if (FindMatchingNode((TreeNode) child, out TreeNode childMatch))
                    {
                        matchingNode = childMatch;
                        return true;
                    }
                }
                matchingNode = null;
                return false;
            }

            if (mynode != null)
            {
                foreach (object root in treeView.Nodes)
                {
                    if (FindMatchingNode((TreeNode) root, out TreeNode result))
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks for a job editor window whose Tag is a JobUniqueIdentifier with this job id. Only
        /// the id is compared, not the server.
        /// </summary>
        private bool JobIsOpenForEdit(long jobId)
        {
            foreach (Form frm in MdiChildren)
            {
                if (frm is frmJobDefinition && frm.Tag is JobUniqueIdentifier jid)
                {
                    if (jid.JobId == jobId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares by the editor's Guid. ImportJob uses this because an imported job may not yet
        /// have a server id.
        /// </summary>
        private bool JobIsOpenForEdit(Guid jobGuid)
        {
            foreach (Form frm in MdiChildren)
            {
                if (frm is frmJobDefinition frmJobDef)
                {
                    if (frmJobDef.Guid == jobGuid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans open job editors for names of the form "Unnamed-&lt;number&gt;" and returns the
        /// next number after the highest. Example: open editors "Unnamed-3", "Unnamed-10",
        /// "Unnamed-x" and "Unnamed-" give "Unnamed-11"; with no such editors the result is
        /// "Unnamed-1". Names that fail to parse are ignored. "Unnamed--5" parses as -5, which is
        /// below the starting 0 and so has no effect.
        /// </summary>
        internal string DetermineNameForNewJobDefinition()
        {
            const string c_defNameBase = "Unnamed-";
            int defNameNum = 0;
            foreach (Form frm in MdiChildren)
            {
                if (frm is frmJobDefinition frmJobDef)
                {
                    if (frmJobDef.JobName.StartsWith(c_defNameBase) && !(frmJobDef.JobName.Length == c_defNameBase.Length) &&
                        int.TryParse(frmJobDef.JobName.Substring(c_defNameBase.Length), out int tmp))
                    {
                        if (defNameNum < tmp)
                        {
                            defNameNum = tmp;
                        }
                    }
                }
            }
            return $"{c_defNameBase}{defNameNum + 1}";
        }

        /// <summary>
        /// Opens a child window of type T or reuses one. An existing T whose Tag equals entityId
        /// (two nulls also match) is brought forward and maximized instead of creating a duplicate;
        /// forceNewForm skips that reuse. A new form opens maximized only when every existing child
        /// is maximized or there are none. It is shown only when its OkToShow is true.
        /// </summary>
        public void LaunchMDI<T>(JobServer.Api.JobServer jobServer, Func<FormBase> formCreatorFunc, object entityId = null,
            bool forceNewForm = false) where T : FormBase
        {
            bool setToMaxOnNew = true;
            foreach (Form frm in MdiChildren)
            {
                if (frm.WindowState != FormWindowState.Maximized)
                {
                    setToMaxOnNew = false;
                }
                // The Tag comparison uses Equals on the stored entity id, so reuse depends on how
                // that id type defines equality.
                if (!forceNewForm && frm is T && (frm.Tag == null ? entityId == null : frm.Tag.Equals(entityId)))
                {
                    // Form already open for entity, bring to front
                    frm.BringToFront();
                    frm.WindowState = FormWindowState.Maximized;
                    return;
                }
            }
            // Else create form
            var form = formCreatorFunc();
            if (form.OkToShow)
            {
                form.MinimizeBox = false;
                // The Tag holds entityId so this method can find the form again, and
                // JobIsOpenForEdit reads it for job editors.
                form.Tag = entityId;
                form.MdiParent = this;
                form.StartPosition = FormStartPosition.CenterParent;
                form.WindowState = setToMaxOnNew ? FormWindowState.Maximized : FormWindowState.Normal;
                form.Show();
            }
        }

        /// <summary>
        /// Shows a dialog modally over this window. After it closes, the main window is brought
        /// forward, activated and given a simulated click at the top-left of its client area. A
        /// dlgConnect that did not have focus when it closed is excluded from this. Any exception
        /// in that step is swallowed, so the dialog's result is always returned.
        /// </summary>
        public DialogResult LaunchModal(Form form)
        {
            splitterMain.Focus();
            DialogResult dr = form.ShowDialog(this);
            try
            {
                if (!(form is dlgConnect) || (form as dlgConnect).HadFocusWhenClosed)
                {
                    BringToFront();
                    Activate();
                    Point pt = PointToScreen(new Point(0, 0));
                    ClickSimulator.ClickAt(pt.X, pt.Y);
                }
            }
            catch { }
            return dr;
        }

        /// <summary>
        /// Shows the connect dialog. On OK with a server, the server is added to ServerConnections
        /// and, when selectInTree is set, the selection saved in settings is restored. Returns true
        /// only when the server was added; returns false on cancel or on an exception that Handle
        /// reports. An exception Handle does not accept is rethrown.
        /// </summary>
        private bool DoConnectServer(bool selectInTree = false)
        {
            using (var dlg = new dlgConnect())
            {
                LaunchModal(dlg);
                // ReSharper disable once PossibleNullReferenceException
                if (dlg.DialogResult == DialogResult.OK && dlg.JobServer != null)
                {
                    try
                    {
                        Program.ServerConnections.Add(dlg.JobServer, dlg.ServerInfoEx);
                        if (selectInTree)
                        {
                            SetSelectedTreeItem(_settings.SelServer, _settings.SelType, _settings.SelId);
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Handle(this, ExAction.Connect, "Job Server"))
                            throw;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds one server's subtree from a fresh TreeJobServer while keeping its index among
        /// the roots, the scroll position, the selection and the set of expanded nodes. All of
        /// these are captured before the old node is removed, because the old nodes and their tags
        /// are discarded. BeginUpdate and EndUpdate keep the tree from repainting halfway through.
        /// </summary>
        private void ResetTreeNode(JobServerEventArgs e, TreeNode node)
        {
            TreeJobServer tjs = new TreeJobServer(e.JobServer);

            treeView.BeginUpdate();
            _resettingTree = true;


            Point p = Win32Api.GetWindowScrollPosition(treeView.Handle);
            // A snapshot rather than the node itself, since the node is gone after the rebuild;
            // SetSelectedTreeItem later finds its replacement.
            MyTreeSel sel = treeView.SelectedNode == null ? null : new MyTreeSel(treeView.SelectedNode.Tag as TreeItemBase);

            List<long> expandedIds = TreeItemBase.GetExpandedIds(node.Nodes);

            // Clears tags on the discarded nodes, so any remaining reference to them, such as
            // entries in _hiddenNodes, no longer resolves to a tree item.
            RemoveAllTags(node);

            int idx = treeView.Nodes.IndexOf(node);
            treeView.Nodes.RemoveAt(idx);

            TreeNode tn1 = tjs.MakeTreeNode();
            treeView.Nodes.Insert(idx, tn1);

            // The server node is expanded first; ExpandIds then reopens the children whose ids
            // were expanded before.
            tn1.Expand();
            TreeItemBase.ExpandIds(tn1.Nodes, expandedIds);

            SetSelectedTreeItem(sel);
            Win32Api.SetWindowScrollPosition(treeView.Handle, p, false);

            _resettingTree = false;
            treeView.EndUpdate();
        }

        /// <summary>
        /// Selects the node matching the snapshot, searching depth-first. If no node matches, for
        /// example because the job was deleted, the server node with the same JobServer reference
        /// is selected instead. A null snapshot or a server no longer in the tree leaves the
        /// selection unchanged.
        /// </summary>
        private void SetSelectedTreeItem(MyTreeSel sel)
        {
            bool FoundAndSelectedNode(TreeNode node)
            {
                if(node.Tag is TreeItemBase tib && sel.Matches(tib))
                {
                    this.treeView.SelectedNode = node;
                    return true;
                }
                foreach (TreeNode subNode in node.Nodes)
                {
                    if (FoundAndSelectedNode(subNode))
                    {
                        return true;
                    }
                }
                return false;            
            }            

            if (sel != null)
            {
                foreach (TreeNode node in treeView.Nodes)
                {
                    if (FoundAndSelectedNode(node))
                    {
                        return;
                    }
                }
                // If can't find item, select jobserver
                foreach (TreeNode node in treeView.Nodes)
                {
                    if (node.Tag is TreeJobServer tjs && ReferenceEquals(tjs.JobServer, sel.JobServer))
                    {
                        treeView.SelectedNode = node;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Restores a selection saved as strings. The server name and full type name are compared
        /// case-insensitively and the id exactly. Nothing happens when either string is blank or
        /// the id is 0 or less, so the -1 default from settings is ignored. Example: ("Server1",
        /// "&lt;namespace&gt;.TreeJob", 42) selects job 42 under the server named Server1.
        /// </summary>
        private void SetSelectedTreeItem(string serverName, string typeName, long id)
        {
            bool FoundAndSelectedNode(TreeNode node)
            {
                if (node.Tag is TreeItemBase tib)
                {
                    bool f1 = tib.TreeJobServer.Name.ToLower() == serverName.ToLower();
                    bool f2 = tib.GetType().ToString().ToLower() == typeName.ToLower();
                    bool f3 = tib.Id == id;
                    if (f1 && f2 && f3)
                    {
                        this.treeView.SelectedNode = node;
                        return true;
                    }
                }
                foreach (TreeNode subNode in node.Nodes)
                {
                    if (FoundAndSelectedNode(subNode))
                    {
                        return true;
                    }
                }
                return false;
            }

            bool noServer = string.IsNullOrWhiteSpace(serverName);
            bool noType = string.IsNullOrWhiteSpace(typeName);
            bool noId = id <= 0;
            if (!noServer && !noType && !noId)
            {
                foreach (TreeNode node in this.treeView.Nodes)
                {
                    if (FoundAndSelectedNode(node))
                    {
                        return;
                    }
                }
            }
        }

        private void DumpNode(TreeNode node)
        {
            if (node.Tag is TreeItemBase tib)
            {
                string str = tib.GetType().ToString();
                int n = str.LastIndexOf('.');
                string s = str.Substring(n + 1);
            }
        }

        /// <summary>
        /// Close runs OnClosing, which saves the splitter and selection.
        /// </summary>
        private void ShutdownManager()
        {
            Close();
        }

        /// <summary>
        /// True only when node1 is a strict ancestor of node2, found by walking up node2's parents.
        /// Example: in server &gt; group &gt; job, (group, job) gives true, while (job, group) and
        /// (job, job) give false.
        /// </summary>
        private bool ContainsNode(TreeNode node1, TreeNode node2)
        {
            if (node2?.Parent == null)
            {
                return false;
            }
            if (node2.Parent.Equals(node1))
            {
                return true;
            }
            return ContainsNode(node1, node2.Parent);
        }

        private void RemoveAllTags(TreeNode node)
        {
            void RemoveTagFromNodeAndChildren(TreeNode treenode)
            {
                treenode.Tag = null;
                foreach (object child in treenode.Nodes)
                {
                    RemoveTagFromNodeAndChildren((TreeNode) child);
                }
            }
            RemoveTagFromNodeAndChildren(node);
        }

        /// <summary>
        /// Decides whether the dragged node may be dropped on the node under the cursor. Null means
        /// the move is allowed. An empty string means ignore it silently, as for a non-job source,
        /// a drop on itself or its own group, or a point off any node. A non-empty string is an
        /// error message to show. The out values give DragDrop the source node, target node and
        /// server.
        /// </summary>
        private string WhyCannotDropOnTreeNode(DragEventArgs e, out TreeNode node1, out TreeNode node2, out JobServer.Api.JobServer jobServer)
        {
            jobServer = null;
            node1 = _dragNode;
            node2 = treeView.GetNodeAt(treeView.PointToClient(new Point(e.X, e.Y)));

            if (node1 == null || node2 == null) {
                return "";
            }
            // ReSharper disable PossibleNullReferenceException
            jobServer = GetTreeJobServer(node1)?.JobServer;
            JobServer.Api.JobServer node2JobServer = GetTreeJobServer(node2)?.JobServer;
            // ReSharper restore PossibleNullReferenceException

            if (jobServer == null || node2JobServer == null)
            {
                return "";
            }

            if (!ReferenceEquals(jobServer, node2JobServer))
            {
                // Moving across servers is refused before any type checks.
                return "A job cannot be moved to a different server.";
            }

            if (!(node1.Tag is TreeJob j1))
            {
                return "";
            }

            // Dropping on itself or on one of its own descendants is ignored.
            if (node1.Equals(node2) || ContainsNode(node1, node2))
            {
                return "";
            }

            // ReSharper disable once PossibleNullReferenceException
            if (!(node2.Tag is TreeItemBase tib2))
            {
                return "";
            }

            // The target resolves to the group the job is already in, so there is nothing to move.
            if (tib2.GroupId == j1.Dto.GroupId)
            {
                return "";
            }

            // A job with an open editor is not moved, and the user is told to close the editor.
            if (JobIsOpenForEdit(j1.Id))
            {
                string newLine = Environment.NewLine;
                return "You are currently editing this job definition." + newLine + newLine + "Close the job definition edit window and try again.";
            }
            return null;
        }

        /// <summary>
        /// Creates a job on the server of the item in _selection, in the GroupId that item reports.
        /// Nothing happens when _selection cannot be found in the tree.
        /// </summary>
        private void DoNewJob()
        {
            TreeItemBase tib = FindNode(_selection)?.Tag as TreeItemBase;
            if (tib != null)
            {
                try
                {
                    Program.ServerConnections.CreateNewJobDefinition(tib.TreeJobServer.JobServer, tib.GroupId);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Add, "Job Definition"))
                        throw;
                }
            }
        }

        /// <summary>
        /// Only the selected item's server is used; the new group is not placed inside a selected
        /// group.
        /// </summary>
        private void DoNewGroup()
        {
            TreeItemBase tib = FindNode(_selection)?.Tag as TreeItemBase;
            if (tib != null)
            {
                try
                {
                    Program.ServerConnections.CreateNewJobDefinitionGroup(tib.TreeJobServer.JobServer);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Add, "Group"))
                        throw;
                }
            }
        }

        /// <summary>
        /// Toggles the job's enabled state. The toggle is refused while the job has an open editor.
        /// A licence-limit exception shows its own message; other exceptions go to Handle and are
        /// rethrown if not handled.
        /// </summary>
        private void DoEnableDisableJob(TreeJob tj)
        {
            bool enable = !tj.Dto.IsEnabled;
            
            if (JobIsOpenForEdit(tj.Id))
            {
                string newLine = Environment.NewLine;
                string msg = "You are currently editing this job definition." + newLine + newLine + "Close the job definition edit window and try again.";
                string title = "Cannot " + (enable ? "enable" : "disable") + " Job";
                Utils.ShowError(msg, title);
                return;
            }
            try
            {
                Program.ServerConnections.EnableDisableJob(tj.TreeJobServer.JobServer, tj.Id, enable);
            } catch (EnabledJobsAtMaximum e) {
                Utils.ShowError(e.Message);
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.EnableDisable, "Job", tj.Name))
                    throw;
            }
        }

        /// <summary>
        /// Saves the job as indented JSON in a .job file. The file name offered is the job name
        /// with unsafe characters replaced by spaces. The job is read from the server's job list,
        /// converted to an export DTO and written. The writer is flushed and closed in finally,
        /// even after an error. The success message appears only when writing completed.
        /// </summary>
        private void DoExportJob(TreeJob tj)
        {
            SaveFileDialog sfd = new SaveFileDialog
            {
                Filter = "Job|*.job",
                Title = "Save Job File",
                FileName = Utils.CleanFilename(tj.Name, " ")
            };
            if (sfd.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(sfd.FileName))
            {
                return;
            }
            // ReSharper disable once JoinDeclarationAndInitializer
            StreamWriter sw = null;

            bool success = false;
            try
            {
                JobDtoForView jdv = tj.TreeJobServer.JobServer.Jobs.FindById(tj.Id);
                // A missing job becomes an exception, which the catch below reports as a failed
                // export.
                if (jdv == null) throw new Exception("Invalid Job: " + tj.Name);
                JobDtoForExport jdfe = new JobDtoForExport(jdv);

                sw = new StreamWriter(sfd.FileName);
                sw.Write(JsonConvert.SerializeObject(jdfe, new JsonSerializerSettings
                {
                    Formatting = Formatting.Indented
                }));
                success = true;
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Export, "Job Definition", tj.Name))
                    throw;
            }
            finally
            {
                if(sw != null)
                {
                    sw.Flush();
                    sw.Close();
                    sw.Dispose();
                }
                sw = null;
            }

            if (success)
            {
                MessageBox.Show("Successfully exported Job", "Job Server", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Asks for a .job file and imports it into the server. A null groupId means no group, and
        /// cancelling the file dialog does nothing.
        /// </summary>
        private void DoImportJob(JobServer.Api.JobServer jobServer, long? groupId = null)
        {
            OpenFileDialog ofd = new OpenFileDialog
            {
                Filter = "Job|*.job",
                Title = "Import Job File"
            };
            if (ofd.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            ImportJob(ofd.FileName, jobServer, groupId);
        }

        /// <summary>
        /// Reads and deserializes a job file, lets the server fix it up, sets its group, and opens
        /// a job editor holding the imported data; nothing is saved directly. A job whose Guid
        /// already exists on the server leads to a choice: edit the existing job with the import
        /// applied, add it as a new job, or cancel. Any exception goes to Handle with the Import
        /// action, and the reader is closed in finally.
        /// </summary>
        private void ImportJob(string fileName, JobServer.Api.JobServer jobServer, long? groupId = null)
        {
            // ReSharper disable once JoinDeclarationAndInitializer
            StreamReader sr = null;

            string json = string.Empty;
            JobDtoForView job = null;
            try
            {
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    return;
                }

                try
                {
                    sr = new StreamReader(fileName);
                    json = sr.ReadToEnd();
                }
                catch (Exception ex)
                {
                    // Read failures and parse failures are wrapped in separate messages, so the
                    // user can tell a missing file from a file that is not a job.
                    throw new Exception("Unable to read file " + fileName, ex);
                }

                try
                {
                    job = JsonConvert.DeserializeObject<JobDtoForView>(json);
                }
                catch (Exception ex)
                {
                    throw new Exception("Invalid file format", ex);
                }                

                // A non-empty result is shown as a warning, but the import still continues.
                string whatsWrong = jobServer.Jobs.FixupImportedOrDuplicatedJob(jobServer, job);
                if (!string.IsNullOrWhiteSpace(whatsWrong))
                {
                    Utils.ShowWarning(whatsWrong, "Import Job");
                }

                if (groupId.HasValue)
                {
                    job.GroupId = groupId;
                } else
                {
                    // Without a target group the job's GroupId is set to -1.
                    job.GroupId = -1;
                }

                if (job.Guid != Guid.Empty)
                {
                    // Importing over a job that is open in an editor is stopped before the server
                    // is asked about it.
                    if(JobIsOpenForEdit(job.Guid))
                    {
                        MessageBox.Show("This job is already open for edit. Please close the job and then choose import.", 
                            "Job Server", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return;
                    }

                    JobDtoForView jobOnServer = null;
                    try
                    {
                        // A not-found response from the server is treated as "no such job", so the
                        // import proceeds as a new job.
                        jobOnServer = jobServer.Jobs.FindById(job.Guid);
                    }
                    catch (ApiNotFoundException)
                    {
                        jobOnServer = null;
                    }

                    if (jobOnServer != null)
                    {
                        string response = null;
                        // The buttons map Edit to Yes, Add to No and Cancel to Cancel; closing the
                        // box or pressing Escape also gives Cancel.
                        var choice = CustomDialogBox("Job Server",
                            "Job " + job.Name + " exists on this server as " + jobOnServer.Name + ". Edit existing job and apply this import, or add as a new job?",
                            ref response,"Edit","Add","Cancel");
                        
                        if(choice == DialogResult.Cancel)
                        {
                            return;
                        }

                        if(choice == DialogResult.Yes)
                        {
                            // forceNewForm is true, so a new editor opens for the existing job
                            // even if one of that type is already open.
                            LaunchMDI<frmJobDefinition>(jobServer,
                            () => new frmJobDefinition(jobServer, jobOnServer.Id, null, incomingAddJob: job), null,true);
                            return;
                        }

                        if (choice == DialogResult.No)
                        {
                            // A new Guid means the import no longer matches the existing job, so
                            // it is added alongside it.
                            job.Guid = Guid.NewGuid();
                        }
                    }
                }                

                // entityId is null and forceNewForm is true, so each import opens its own editor
                // with job id 0.
                LaunchMDI<frmJobDefinition>(jobServer,
                    () => new frmJobDefinition(jobServer, 0, null, incomingAddJob: job), null, true);
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Import, "Job Definition"))
                    throw;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                }
                sr = null;
            }
        }

        private void DoDuplicateJob(TreeJob tj)
        {
            try
            {
                Program.ServerConnections.DuplicateJobDefinition(tj.TreeJobServer.JobServer, tj.Id);
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Duplicate, "Job Definition", tj.Name))
                    throw;
            }
        }

        /// <summary>
        /// Enables or disables a list of jobs in one server call. When enabling on a server with a
        /// licence limit, the whole request is refused if it would exceed the limit; it is never
        /// partly applied. Only jobs not already in the requested state are sent. Example: limit 5
        /// with 3 enabled and 4 more disabled in the group gives 3 + 4 = 7 &gt; 5, so the request
        /// is refused with "You can enable 2 more jobs...". With 2 disabled, 5 is not over the
        /// limit and the call goes ahead.
        /// </summary>
        private void EnableDisableJobs(TreeJobServer tjs, List<TreeJob> jobs, bool enable)
        {
            if (enable && tjs.ServerInfo.MaxActiveJobDefinitions.HasValue)
            {
                // When every job in the list is already enabled there is nothing to enable, so the
                // method returns without a message.
                int canEnable = jobs.Count(x => !x.Dto.IsEnabled);
                if (canEnable == 0)
                {
                    return;
                }
                // Counts enabled jobs across the whole server, not just the given list, since the
                // licence limit applies per server.
                int alreadyEnabled = tjs.Jobs.Count(x => x.Dto.IsEnabled);
                int remainingAllowed = tjs.ServerInfo.MaxActiveJobDefinitions.Value - alreadyEnabled;
                if ((alreadyEnabled + canEnable) > tjs.ServerInfo.MaxActiveJobDefinitions.Value)
                {
                    string title = "Cannot enable this group";
                    string job = tjs.ServerInfo.MaxActiveJobDefinitions == 1 ? "job" : "jobs";
                    string msg = $"Your current license only allows for {tjs.ServerInfo.MaxActiveJobDefinitions.Value} enabled {job}.";
                    // The extra hint is chosen in this order: a limit of 1, no room left, exactly
                    // one slot left, none enabled yet, otherwise the number of remaining slots.
                    if (tjs.ServerInfo.MaxActiveJobDefinitions == 1)
                    {
                        msg += "\r\n\r\nIf you want to enable a job, you will have to do it individually to the job instead of the group.";
                    }
                    else if (remainingAllowed == 0)
                    {
                        msg += "\r\n\r\nYou are already at the maximum.";
                    }
                    else if (remainingAllowed == 1)
                    {
                        msg += "\r\n\r\nYou can enable one more job, but you will have to do it individually to the job instead of the group.";
                    }
                    else if (alreadyEnabled == 0)
                    {
                        msg += "\r\n\r\nYou will have enable the jobs individually.";
                    }
                    else
                    {
                        msg += $"\r\n\r\nYou can enable {remainingAllowed} more jobs, but you will have to do them individually to the jobs instead of the group.";
                    }
                    Utils.ShowError(msg, title);
                    return;
                }
            }

            // Collect up the list of ids from jobs where
            // the job is not already at the desired state
            List<long> ids = jobs.Where(x => x.Dto.IsEnabled != enable).Select(x => x.Id).ToList();

            // All ids are checked before any change is made, so one open editor cancels the whole
            // request.
            foreach (long id in ids)
            {
                if (JobIsOpenForEdit(id))
                {
                    string newLine = Environment.NewLine;
                    string msg = "You are currently editing one or more job definitions in this group." + newLine + newLine + "Close the job definition edit window(s) and try again.";
                    string title = "Cannot " + (enable ? "enable" : "disable") + " Jobs";
                    Utils.ShowError(msg, title);
                    return;
                }
            }

            try
            {
                Program.ServerConnections.EnableDisableJobs(tjs.JobServer, ids, enable);
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.EnableDisable, "Jobs"))
                    throw;
            }
        }

        /// <summary>
        /// Does nothing without a server; otherwise shows the licence dialog for that server.
        /// </summary>
        private void PromptForLicenseKey(TreeJobServer tjs)
        {
            if (tjs != null)
            {
                using (var dlg = new dlgLicenseKey(tjs.JobServer))
                {
                    LaunchModal(dlg);
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Registers this form with ServerConnections, runs InitControls and loads the saved window
        /// settings. The splitter is restored only when a positive position was saved. The
        /// selection restore here succeeds only if the saved server is already in the tree;
        /// PerformInitialActions tries again after connecting.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Program.ServerConnections.frmMain = this;
            InitControls();
            _settings.OnLoad(true, true, true, true);
            if (_settings.SplitterPos > 0)
            {
                pnlSidebar.Size = new Size(_settings.SplitterPos, pnlSidebar.Size.Height);
                splitterMain.Location = new Point(_settings.SplitterPos, splitterMain.Location.Y);
            }

            SetSelectedTreeItem(_settings.SelServer, _settings.SelType, _settings.SelId);
        }

        /// <summary>
        /// Every activation asks each open setup guide window to refresh its controls.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            PerformInitialActions();
            if (MdiChildren.Length > 0)
            {
                for (int i = 0; i < MdiChildren.Length; i++)
                {
                    if (MdiChildren[i] is frmServerSetupGuide guide)
                    {
                        if (guide != null) guide.RefreshControls();
                    }
                }
            }
        }

        /// <summary>
        /// Runs once, on the first activation. It shows the connect dialog with selection restore.
        /// If a server was added and files were passed in, each file is imported into the server of
        /// the selected node. Nothing is imported when no node is selected or that node has no
        /// server.
        /// </summary>
        private void PerformInitialActions()
        {
            if (_didInitialActivation)
            {
                return;
            }

            _didInitialActivation = true;

            bool conn = DoConnectServer(true);
            if (conn && _docsToOpen != null && _docsToOpen.Count > 0)
            {
                JobServer.Api.JobServer jobServer = null;
                if (treeView?.Nodes?.Count > 0)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    jobServer = (treeView.SelectedNode.Tag as TreeItemBase)?.TreeJobServer?.JobServer;
                }

                if(jobServer != null)
                {
                    foreach (var doc in _docsToOpen)
                    {
                        ImportJob(doc, jobServer);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the splitter X position and the selected item's server name, full type name and id
        /// before the settings are written. When nothing is selected, the values loaded at start-up
        /// are kept and written again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {            
            _settings.SplitterPos = splitterMain.Location.X;

            // ReSharper disable once PossibleNullReferenceException
            if (treeView?.SelectedNode?.Tag is TreeItemBase tib)
            {
                _settings.SelServer = tib.TreeJobServer.Name;
                _settings.SelType = tib.GetType().ToString();
                _settings.SelId = tib.Id;
            }            
            _settings.OnClosing();
            base.OnClosing(e);
        }

        /// <summary>
        /// Unsubscribes from server events and clears the back-reference set in OnLoad, so the
        /// connections object no longer calls into this form.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            UnInitControls();
            Program.ServerConnections.frmMain = null;
            base.OnClosed(e);
        }

        /// <summary>
        /// First makes every node hidden by the last pass visible again, along with up to two
        /// levels of children below each one. It then clears the list and filters again from the
        /// root nodes. EndUpdate runs in finally, so tree drawing resumes even if filtering throws.
        /// </summary>
        private void FilterTreeNodes()
        {
            // Brute force: Undo all of the "hidden" nodes from last attempt
            string filter = txtFilter.Text.Trim();
            treeView.BeginUpdate();
            try
            {
                foreach (VisibleTreeNode node in _hiddenNodes)
                {
                    treeView.SetNodeVisible(node, true);
                    // Children are restored as well, covering the server, group and job levels
                    // beneath each hidden node.
                    if (node.Nodes?.Count > 0)
                    {
                        foreach (VisibleTreeNode subNode1 in node.Nodes)
                        {
                            treeView.SetNodeVisible(subNode1, true);
                            if (subNode1.Nodes?.Count > 0)
                            {
                                foreach (VisibleTreeNode subNode2 in subNode1.Nodes)
                                {
                                    treeView.SetNodeVisible(subNode2, true);
                                }
                            }
                        }
                    }
                }
                _hiddenNodes.Clear();
                HandleNodesFilter(treeView.Nodes, filter, false);
            }
            finally
            {
                treeView.EndUpdate();
            }
        }

        /// <summary>
        /// Splits the node text and the filter on spaces. Plain tokens must each appear,
        /// case-insensitively, inside some word of the node text. A "type:word" token keeps its
        /// word only for nodes of that type and is dropped for others; a token whose prefix does
        /// not parse as a FilterType is dropped. An empty filter matches everything. Example: "back
        /// daily" matches "Daily Backup". "job:back" matches the job "Nightly Backup" but not the
        /// group "Backup Jobs".
        /// </summary>
        private bool DoesNodeTextMatch(VisibleTreeNode node, string filterText)
        {
            if (string.IsNullOrWhiteSpace(filterText))
            {
                return true;
            }

            List<string> nodeTextStrings = new List<string>(node.Text.Split(' '));
            List<string> filterTextStrings = new List<string>(filterText.Split(' '));

            List<string> filterTextStringsTypeFiltered = new List<string>();

            FilterType filterType = FilterType.All;
            foreach (string filterTextString in filterTextStrings)
            {
                if (filterTextString.Contains(":"))
                {
                    string[] filterTextSplit = filterTextString.Split(new[] {':'});

                    if (Enum.TryParse(filterTextSplit[0], true, out filterType))
                    {
                        if (filterTextSplit.Length > 1)
                        {
                            bool canadd = false;
                            if (node.Tag is TreeJobServer && filterType == FilterType.Server)
                            {
                                canadd = true;
                            }
                            else if (node.Tag is TreeGroup && filterType == FilterType.Group)
                            {
                                canadd = true;
                            }
                            else if (node.Tag is TreeJob && filterType == FilterType.Job)
                            {
                                canadd = true;
                            }

                            // An empty word after the colon, as in "job:", is not added, so that
                            // token imposes no condition.
                            if (canadd && !(string.IsNullOrWhiteSpace(filterTextSplit[1])))
                            {
                                filterTextStringsTypeFiltered.Add(filterTextSplit[1]);
                            }

                            filterType = FilterType.All;
                        }
                    }
                }
                else if (filterType != FilterType.All)
                {
                    bool canadd = false;
                    if (node.Tag is TreeJobServer && filterType == FilterType.Server)
                    {
                        canadd = true;
                    }
                    else if (node.Tag is TreeGroup && filterType == FilterType.Group)
                    {
                        canadd = true;
                    }
                    else if (node.Tag is TreeJob && filterType == FilterType.Job)
                    {
                        canadd = true;
                    }

                    if (canadd && !(string.IsNullOrWhiteSpace(filterTextString)))
                    {
                        filterTextStringsTypeFiltered.Add(filterTextString);
                    }

                    filterType = FilterType.All;
                }
                else if(!(string.IsNullOrWhiteSpace(filterTextString)))
                {
                    filterTextStringsTypeFiltered.Add(filterTextString);
                }
            }

            // When no token applies to this node, it is reported as not matching on its own; it
            // can still stay visible through its children.
            if(filterTextStringsTypeFiltered.Count == 0)
            {
                return false;
            }

            // all of the filter text substrings must be found in the node text string
            return filterTextStringsTypeFiltered.All(fts => nodeTextStrings.Any(
                    nts => nts.IndexOf(fts, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        /// <summary>
        /// Decides visibility recursively. A node stays visible when it matches, when an ancestor
        /// matched (entireNodeSelected is passed down), or when any descendant matches. Visible
        /// nodes are expanded and hidden ones are recorded in _hiddenNodes. Returns whether any
        /// node in this collection stayed visible, so the parent knows. Example: for server "Prod"
        /// &gt; group "Reports" &gt; jobs "Daily Backup" and "Cleanup", the filter "backup" keeps
        /// the job, group and server but hides "Cleanup"; the filter "reports" keeps both jobs
        /// because their group matched.
        /// </summary>
        private bool HandleNodesFilter(TreeNodeCollection nodes, string filterText, bool entireNodeSelected)
        {
            if (nodes == null || nodes.Count == 0)
            {
                return false;
            }

            var visibleFlags = new Dictionary<VisibleTreeNode, bool>();
            foreach (VisibleTreeNode childNode in nodes)
            {
                // Nodes without a Tag are skipped: they are neither hidden nor counted as visible.
                if (childNode != null && childNode.Tag != null)
                {
                    bool isMatched = entireNodeSelected || DoesNodeTextMatch(childNode, txtFilter.Text);
                    bool childIsMatched = false;
                    if(childNode.Nodes?.Count > 0)
                    {
                        childIsMatched = HandleNodesFilter(childNode.Nodes, filterText, isMatched);
                    }                    
                    visibleFlags.Add(childNode, childIsMatched || isMatched);
                }
            }


            // Visibility is applied only after the whole collection was evaluated, so the nodes
            // are not changed while they are being enumerated.
            bool bOneOrMoreVisible = false;
            foreach (VisibleTreeNode childNode in visibleFlags.Keys)
            {
                var isVis = visibleFlags[childNode];
                bOneOrMoreVisible |= isVis;
                if (!isVis)
                {
                    treeView.SetNodeVisible(childNode, false);
                    _hiddenNodes.Add(childNode);
                }
                else
                {
                    childNode.Expand();
                }
            }
            return bOneOrMoreVisible;
        }

        /// <summary>
        /// Drops hidden-node entries for a server being removed, so FilterTreeNodes does not try to
        /// show nodes that are no longer in the tree. Matches are collected first because a List
        /// cannot be changed while it is enumerated.
        /// </summary>
        private void RemoveHiddenNodesForJobServer(JobServer.Api.JobServer jobServer)
        {
            List<VisibleTreeNode> itemsToRemove = new List<VisibleTreeNode>();
            foreach (VisibleTreeNode node in _hiddenNodes)
            {
                if (node.Tag is TreeItemBase tib && ReferenceEquals(tib.TreeJobServer.JobServer, jobServer))
                {
                    itemsToRemove.Add(node);
                }
            }
            foreach (VisibleTreeNode node in itemsToRemove)
            {
                _hiddenNodes.Remove(node);
            }
        }

        /// <summary>
        /// Applies connection events to the tree. Added builds and selects a new server node.
        /// Removed deletes its node, and Updated rebuilds it. Selected selects it, and Info,
        /// Warning or Error shows a message box.
        /// </summary>
        private void OnJobServerEvent(object sender, JobServerEventArgs e)
        {
            switch (e.EventType)
            {
                case JobServerEventType.Added:
                    TreeJobServer tjs = new TreeJobServer(e.JobServer);
                    TreeNode nd = tjs.MakeTreeNode();
                    treeView.Nodes.Add(nd);
                    // ExpandAll raises BeforeExpand for the server node first; the flag lets that
                    // expansion through and is then cleared.
                    _forceNodeToExpand = true;
                    nd.ExpandAll();
                    UpdateControls();
                    
                    MyTreeSel sel = new MyTreeSel(tjs);
                    SetSelectedTreeItem(sel);

                    // If connected to jobserver that has never had any jobs,
                    // then display the guide form
                    if (tjs.Jobs.Count == 0)
                    {
                        LaunchMDI<frmServerSetupGuide>(tjs.JobServer, () => new frmServerSetupGuide(tjs.JobServer, null), tjs.JobServer);
                    }
                    break;

                case JobServerEventType.Removed:
                {
                    TreeNode node = FindNode(e.JobServer);
                    if (node != null)
                    {
                        if (node.Tag is TreeJobServer tjs2)
                        {
                            RemoveHiddenNodesForJobServer(tjs2.JobServer);
                            // The server node's reference is cleared after its hidden entries are
                            // removed, since RemoveHiddenNodesForJobServer matches by that
                            // reference.
                            tjs2.JobServer = null;
                        }
                        // Invoke runs the removal on the tree's UI thread and waits until it
                        // finishes.
                        treeView.Invoke(new Action(() =>
                        {
                            treeView.Nodes.Remove(node);
                            UpdateControls();
                        }));
                    }
                }
                    break;

                case JobServerEventType.Updated:
                {
                    TreeNode node = FindNode(e.JobServer);
                    if (node != null)
                    {
                        ResetTreeNode(e, node);
                        UpdateControls();
                    }
                }
                    break;

                case JobServerEventType.Selected:
                {
                    TreeNode node = FindNode(e.JobServer);
                    if (node != null)
                    {
                        treeView.SelectedNode = node;
                        UpdateControls();
                    }
                }
                    break;

                case JobServerEventType.Info:
                case JobServerEventType.Warning:
                case JobServerEventType.Error:
                    // Maps the event type to the matching message box icon; Info falls through to
                    // Information.
                    MessageBoxIcon icon = e.EventType == JobServerEventType.Error ? MessageBoxIcon.Error
                                          : e.EventType == JobServerEventType.Warning ? MessageBoxIcon.Warning
                                          : MessageBoxIcon.Information;
                    MessageBox.Show(e.Message, "Job Server", MessageBoxButtons.OK, icon);
                    break;
            }
        }

        /// <summary>
        /// Draws a node's text. With OwnerDrawText the tree draws the rest of the node. The
        /// rectangle is widened and heightened to the measured text so long names are not clipped.
        /// The selected node gets a light blue background and a focus rectangle even when the tree
        /// has no focus. NoPrefix makes "&amp;" show as written.
        /// </summary>
        private void treeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            Font nodeFont = e.Node.NodeFont ?? e.Node.TreeView.Font;
            TextFormatFlags flags = TextFormatFlags.NoPrefix;

            Size proposedSize = new Size();
            Size size = TextRenderer.MeasureText(e.Graphics, e.Node.Text, nodeFont, proposedSize, flags);
            Rectangle bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, Math.Max(e.Bounds.Width, size.Width), Math.Max(e.Bounds.Height, size.Height));

            bool selected = ReferenceEquals(e.Node, e.Node.TreeView.SelectedNode);
            Color foreColor = e.Node.ForeColor != Color.Empty ? e.Node.ForeColor : e.Node.TreeView.ForeColor;
            Color backColor = selected ? Color.LightBlue : SystemColors.Window;

            using (var brush = new SolidBrush(backColor))
                e.Graphics.FillRectangle(brush, bounds);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, bounds, foreColor, backColor, flags);

            if (selected)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, bounds, foreColor, Color.Transparent);
            }
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateControls();
        }

        private void treeView_MouseMove(object sender, MouseEventArgs e)
        {
            _treeMouseX = e.X;
        }

        private void treeView_MouseLeave(object sender, EventArgs e)
        {
            _treeMouseX = -1;
        }

        /// <summary>
        /// A left click on a job's image toggles the job's enabled state. A right click selects the
        /// node and sets _selection before opening the context menu for server, job or group nodes;
        /// the menu handlers resolve their target from _selection.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button.HasFlag(MouseButtons.Left))
            {
                if (e.Node.Tag is TreeJob j && treeView.HitTest(e.Location).Location.HasFlag(TreeViewHitTestLocations.Image))
                {
                    DoEnableDisableJob(j);
                    return;
                }
            }
            else if (e.Button.HasFlag(MouseButtons.Right))
            {
                if (e.Node.Tag is TreeItemBase tib)
                {
                    _selection = new MyTreeSel(tib);
                    treeView.SelectedNode = e.Node;

                    if (e.Node.Tag is TreeJobServer)
                    {
                        cxmServer.Show(Cursor.Position);
                    }
                    else if (e.Node.Tag is TreeJob)
                    {
                        cxmJob.Show(Cursor.Position);
                    }
                    else if (e.Node.Tag is TreeGroup)
                    {
                        cxmGroup.Show(Cursor.Position);
                    }
                }
            }
        }

        /// <summary>
        /// Double-clicking a server opens its detail list; double-clicking a job opens its editor.
        /// Group nodes keep the tree's default behavior.
        /// </summary>
        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button.HasFlag(MouseButtons.Left))
            {
                if (e.Node.Tag is TreeJobServer)
                {
                    treeView.SelectedNode = e.Node;
                    menuServerJobDefDetails_Click();
                }
                else if (e.Node.Tag is TreeJob j)
                {
                    treeView.SelectedNode = e.Node;
                    Program.ServerConnections.EditJobDefinition(j.TreeJobServer.JobServer, j.Id);
                }
            }
        }

        /// <summary>
        /// For server nodes, an expand or collapse is cancelled when the last mouse X is at or
        /// right of the node's left bound, meaning the click was on the label rather than the
        /// expander. It goes through when forced, while the rebuild flag is set, or while a job
        /// definition detail window is open. A mouse outside the tree (X of -1) lets keyboard
        /// toggling through. Group nodes are not affected.
        /// </summary>
        private void treeView_BeforeExpandOrCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (!_resettingTree)
            {
                if (e.Node.Tag is TreeJobServer)
                {
                    bool onExpander = _treeMouseX >= e.Node.Bounds.Left;
                    if (!_forceNodeToExpand && onExpander && !Program.ServerConnections.FormIsOpen<frmJobDefinitionDetails>())
                    {
                        e.Cancel = true;
                    }
                }
            }

            // Cleared after every event, so a forced expansion covers only the first one.
            _forceNodeToExpand = false;
        }

        /// <summary>
        /// Keyboard actions on the _selection node: Space toggles a job, Enter edits a job, Delete
        /// disconnects a server or deletes a job or group, and F2 renames a group. Other node and
        /// key combinations are ignored.
        /// </summary>
        private void treeView_KeyUp(object sender, KeyEventArgs e)
        {
            TreeNode tn = FindNode(_selection);
            if (tn != null)
            {
                switch (e.KeyCode) {
                    case Keys.Space:
                        if (tn.Tag is TreeJob tj0)
                        {
                            DoEnableDisableJob(tj0);
                        }
                        break;
                    case Keys.Return:
                        if (tn.Tag is TreeJob tj1)
                        {
                            treeView.SelectedNode = tn;
                            Program.ServerConnections.EditJobDefinition(tj1.TreeJobServer.JobServer, tj1.Id);
                        }
                        break;
                    case Keys.Delete:
                        if (tn.Tag is TreeJobServer tjs)
                        {
                            try
                            {
                                Program.ServerConnections.Disconnect(tjs.JobServer, true);
                            }
                            catch (Exception ex)
                            {
                                if (!ex.Handle(this, ExAction.Disconnect, "Job Server", tjs.ServerInfo.RootName))
                                    throw;
                            }
                        }
                        else if (tn.Tag is TreeJob tj2)
                        {
                            try
                            {
                                Program.ServerConnections.DeleteJobDefinition(tj2.TreeJobServer.JobServer, tj2.Id, true);
                            }
                            catch (Exception ex)
                            {
                                if (!ex.Handle(this, ExAction.Delete, "Job Definition", tj2.Name))
                                    throw;
                            }
                        }
                        else if (tn.Tag is TreeGroup tg)
                        {
                            try
                            {
                                Program.ServerConnections.DeleteJobDefinitionGroup(tg.TreeJobServer.JobServer, tg.Id, true);
                            }
                            catch (Exception ex)
                            {
                                if (!ex.Handle(this, ExAction.Delete, "Group", tg.Name))
                                    throw;
                            }
                        }
                        break;
                    case Keys.F2:
                        if (tn.Tag is TreeGroup tg1)
                        {
                            try
                            {
                                Program.ServerConnections.RenameJobDefinitionGroup(tg1.TreeJobServer.JobServer, tg1.Id);
                            }
                            catch (Exception ex)
                            {
                                if (!ex.Handle(this, ExAction.Rename, "Group", tg1.Name))
                                    throw;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Only job nodes can be dragged. The node is tinted and a ghost image of its icon and text
        /// is built. ImageList_BeginDrag starts the drag image and DoDragDrop blocks until the drop
        /// or cancel. Image list sizes are kept between 1 and 256. Example: a node 150 pixels wide
        /// with an indent of 19 gives a 169-pixel image; a 300-pixel node gives 256.
        /// </summary>
        private void treeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = (TreeNode) e.Item;
            treeView.SelectedNode = node;
            
            if (node.Tag is TreeJob)
            {
                _dragNode = node;
                _dragNode.BackColor = _dragNodeColor;

                _dragImageList.Images.Clear();
                int width = Math.Min(Math.Max(_dragNode.Bounds.Size.Width + treeView.Indent, 1), 256);
                int height = Math.Min(Math.Max(_dragNode.Bounds.Height, 1), 256);
                _dragImageList.ImageSize = new Size(width, height);
                Bitmap bm = new Bitmap(_dragNode.Bounds.Width + treeView.Indent + 15, _dragNode.Bounds.Height);
                Graphics gg = Graphics.FromImage(bm);
                gg.DrawImage(treeView.ImageList.Images[node.ImageIndex], 0, 0);
                using (var brush = new SolidBrush(treeView.ForeColor))
                    gg.DrawString(_dragNode.Text, treeView.Font, brush, treeView.Indent, 1);
                gg.Dispose();
                _dragImageList.Images.Add(bm);

                Point p = treeView.PointToClient(Control.MousePosition);
                int dx = p.X + treeView.Indent - _dragNode.Bounds.Left + -44;
                int dy = p.Y - _dragNode.Bounds.Top + 60;

                // DoDragDrop is started only when the drag image could be created, and EndDrag
                // always follows it.
                if (DragHelper.ImageList_BeginDrag(_dragImageList.Handle, 0, dx, dy))
                {
                    treeView.DoDragDrop(bm, DragDropEffects.Move);
                    DragHelper.ImageList_EndDrag();
                }
                bm.Dispose();
            }
        }

        /// <summary>
        /// Moves the ghost and shows no-drop over empty space. Each time the cursor reaches a new
        /// node, that node is selected so the target is highlighted. The ghost is hidden during
        /// that repaint so it is not painted over. A target below the dragged node is refused as
        /// well.
        /// </summary>
        private void treeView_DragOver(object sender, DragEventArgs e)
        {
            Point formP = PointToClient(new Point(e.X, e.Y));
            DragHelper.ImageList_DragMove(formP.X - treeView.Left, formP.Y - treeView.Top);
            TreeNode node = treeView.GetNodeAt(treeView.PointToClient(new Point(e.X, e.Y)));
            if (node == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            e.Effect = DragDropEffects.Move;

            if (!ReferenceEquals(_tempDropNode, node))
            {
                DragHelper.ImageList_DragShowNolock(false);
                treeView.SelectedNode = node;
                DragHelper.ImageList_DragShowNolock(true);
                _tempDropNode = node;
            }

            for (TreeNode parentNode = node; parentNode.Parent != null; parentNode = parentNode.Parent)
            {
                if (ReferenceEquals(parentNode.Parent, _dragNode))
                {
                    e.Effect = DragDropEffects.None;
                    break;
                }
            }
        }

        /// <summary>
        /// Restarts edge auto-scrolling and the drag tint whenever the drag comes back over the
        /// tree.
        /// </summary>
        private void treeView_DragEnter(object sender, DragEventArgs e)
        {
            DragHelper.ImageList_DragEnter(treeView.Handle, e.X - treeView.Left, e.Y - treeView.Top);
            if (_dragNode != null)
            {
                _dragNode.BackColor = _dragNodeColor;
            }
            _dragTimer.Enabled = true;
        }

        /// <summary>
        /// Stops auto-scrolling and removes the drag tint once the cursor leaves the tree.
        /// </summary>
        private void treeView_DragLeave(object sender, EventArgs e)
        {
            DragHelper.ImageList_DragLeave(treeView.Handle);
            if (_dragNode != null)
            {
                _dragNode.BackColor = Color.White;
            }
            _dragTimer.Enabled = false;
        }

        /// <summary>
        /// Moves the dragged job to the target's group when WhyCannotDropOnTreeNode allows it. If
        /// the move fails, the edit opened for it is cancelled using the Guid the move call
        /// returned. Otherwise the dragged node is reselected, since DragOver moved the selection
        /// onto targets, and any non-empty reason is shown. Drag state is reset at the end.
        /// </summary>
        private void treeView_DragDrop(object sender, DragEventArgs e)
        {
            DragHelper.ImageList_DragLeave(treeView.Handle);

            string errorMsg = WhyCannotDropOnTreeNode(e, out var node1, out var node2, out var jobServer);
            if (errorMsg == null)
            {
                if (node1.Tag is TreeJob j1)
                {
                    if (node2.Tag is TreeItemBase tib2)
                    {
                        // Starts as Guid.Empty so CancelEdit has a value even if the move fails
                        // before one is returned.
                        Guid editGuid = Guid.Empty;
                        try
                        {
                            Program.ServerConnections.MoveJobDefinition(jobServer, j1.Id, tib2.GroupId, out editGuid,
                                () =>
                                {
                                    // The callback passed to the move reselects the moved job's
                                    // node.
                                    treeView.SelectedNode = node1;
                                });
                        }
                        catch (SyntaxCheckFailed)
                        {
                            jobServer.Jobs.CancelEdit(j1.Id, editGuid);
                            Utils.ShowError(
                                "This job has one or more syntax errors that must be fixed before it can be moved.",
                                "Move Job Definition");
                        }
                        catch (Exception ex)
                        {
                            jobServer.Jobs.CancelEdit(j1.Id, editGuid);
                            if (!ex.Handle(this, ExAction.Move, "Job Definition", j1.Name))
                                throw;
                            treeView.SelectedNode = node1;
                        }
                    }
                }
            }
            else
            {
                treeView.SelectedNode = node1;
                if (!string.IsNullOrWhiteSpace(errorMsg))
                {
                    Utils.ShowError(errorMsg, "Move Job Definition");
                }
            }

            if (_dragNode != null)
            {
                _dragNode.BackColor = Color.White;
            }
            _dragNode = null;
            _dragTimer.Enabled = false;
        }

        private void treeView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // During a move, the default drag cursors are replaced by the normal arrow, since the
            // ghost image shows the item; other effects keep the default no-drop cursor.
            if (e.Effect == DragDropEffects.Move)
            {
                e.UseDefaultCursors = false;
                treeView.Cursor = Cursors.Default;
            }
            else
            {
                e.UseDefaultCursors = true;
            }
        }

        /// <summary>
        /// Scrolls by one node when the cursor is within 45 pixels (30 + 15) of the top or bottom
        /// of the tree. Example: in a tree 302 pixels high, a cursor at Y 270 is 32 pixels from the
        /// bottom, so the next visible node is scrolled into view. The ghost is hidden while the
        /// tree repaints.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            Point formP = treeView.PointToClient(Control.MousePosition);
            TreeNode node = treeView.GetNodeAt(formP);
            if (node == null)
            {
                return;
            }

            if (formP.Y < 30 + 15)
            {
                if (node.PrevVisibleNode != null)
                {
                    node = node.PrevVisibleNode;
                    DragHelper.ImageList_DragShowNolock(false);
                    node.EnsureVisible();
                    treeView.Refresh();
                    DragHelper.ImageList_DragShowNolock(true);
                }
            }
            else
            {
                if (treeView.Size.Height - formP.Y < 30 + 15)
                {
                    if (node.NextVisibleNode != null)
                    {
                        node = node.NextVisibleNode;
                        DragHelper.ImageList_DragShowNolock(false);
                        node.EnsureVisible();
                        treeView.Refresh();
                        DragHelper.ImageList_DragShowNolock(true);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the online documentation address through the shell's default handler.
        /// </summary>
        private void tsbHelp_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://docs.example");
        }

        /// <summary>
        /// Opens a test window; the button is hidden by InitControls.
        /// </summary>
        private void tsbDiag_Click(object sender, EventArgs e)
        {
            new frmTestMenu().Show();
        }

        /// <summary>
        /// Connects without restoring the saved selection.
        /// </summary>
        private void tsbConnectServer_Click(object sender, EventArgs e)
        {
            DoConnectServer(false);
        }

        private void tsbNewJob_Click(object sender, EventArgs e)
        {
            DoNewJob();
        }

        private void tsbStartJob_Click(object sender, EventArgs e)
        {
            if (treeView.SelectedNode?.Tag is TreeJob j)
            {
                try
                {
                    Program.ServerConnections.StartJob(j.TreeJobServer.JobServer, j.Id);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Start, "Job", j.Name))
                        throw;
                }
            }
        }

        /// <summary>
        /// Shows the module dialog for the selected item's server; the module id and parameters are
        /// read from the dialog only after OK.
        /// </summary>
        private void tsbStartModule_Click(object sender, EventArgs e)
        {
            if (GetTreeJobServer(treeView.SelectedNode)?.JobServer is JobServer.Api.JobServer jobServer)
            {
                using (var dlg = new dlgStartModule(jobServer))
                {
                    LaunchModal(dlg);
                    // ReSharper disable once PossibleNullReferenceException
                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        try
                        {
                            jobServer.Modules.StartModule(dlg.ModuleId, dlg.Parameters);
                        }
                        catch (Exception ex)
                        {
                            if (!ex.Handle(this, ExAction.Start, "Module"))
                                throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keyed by the JobServer, so each server has at most one monitor; clicking again brings it
        /// forward. The other toolbar windows below follow the same pattern.
        /// </summary>
        private void tsbMonitor_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = GetTreeJobServer(treeView.SelectedNode);
            if (tjs != null)
            {
                LaunchMDI<frmMonitor>(tjs.JobServer, () => new frmMonitor(tjs.JobServer), tjs.JobServer);
            }
        }

        private void tsbViewLog_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = GetTreeJobServer(treeView.SelectedNode);
            if (tjs != null)
            {
                LaunchMDI<frmJobLog>(tjs.JobServer, () => new frmJobLog(tjs.JobServer, null, null), tjs.JobServer);
            }
        }

        private void tsbGlobalParameters_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = GetTreeJobServer(treeView.SelectedNode);
            if (tjs != null)
            {
                LaunchMDI<frmGlobalParameters>(tjs.JobServer, () => new frmGlobalParameters(tjs.JobServer), tjs.JobServer);
            }
        }

        private void tsbConnections_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = GetTreeJobServer(treeView.SelectedNode);
            if (tjs != null)
            {
                LaunchMDI<frmConnections>(tjs.JobServer, () => new frmConnections(tjs.JobServer), tjs.JobServer);
            }
        }

        private void tsbModulesAndTriggers_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = GetTreeJobServer(treeView.SelectedNode);
            if (tjs != null)
            {
                LaunchMDI<frmModulesAndTriggers>(tjs.JobServer, () => new frmModulesAndTriggers(tjs.JobServer), tjs.JobServer);
            }
        }

        private void tsmConnect_Click(object sender, EventArgs e)
        {
            DoConnectServer(false);
        }

        private void tsmExit_Click(object sender, EventArgs e)
        {
            ShutdownManager();
        }

        private void tsmNewJob_Click(object sender, EventArgs e)
        {
            DoNewJob();
        }

        private void tsmNewGroup_Click(object sender, EventArgs e)
        {
            DoNewGroup();
        }

        private void tsmiCascade_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.Cascade);
        }

        /// <summary>
        /// "Side by Side" uses TileVertical, which places windows in columns; "Stacked" uses
        /// TileHorizontal, which places them in rows.
        /// </summary>
        private void tsmiSide_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileVertical);
        }

        private void tsmiStacked_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileHorizontal);
        }

        /// <summary>
        /// Only opens when the selected item has a server that is still connected.
        /// </summary>
        private void tsmConfigureNotifications_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = GetTreeJobServer(treeView.SelectedNode);
            if (tjs?.JobServer != null)
            {
                using (var dlg = new dlgNotificationSettings(tjs.JobServer, 1, 1))
                {
                    LaunchModal(dlg);
                }
            }
        }

        private void tsmHelpOnlineDocumentation_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://docs.example");
        }

        private void tsmHelpLicenseKey_Click(object sender, EventArgs e)
        {
            PromptForLicenseKey(GetSelectedTreeJobServer());
        }

        private void tsmServerSetupGuide_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = GetTreeJobServer(treeView.SelectedNode);
            if (tjs?.JobServer != null)
            {
                LaunchMDI<frmServerSetupGuide>(tjs.JobServer, () => new frmServerSetupGuide(tjs.JobServer, null), tjs.JobServer);
            }
        }

        private void tsmHelpAbout_Click(object sender, EventArgs e)
        {
            using (var dlg = new dlgAbout())
            {
                LaunchModal(dlg);
            }
        }

        /// <summary>
        /// The licence item is enabled and labelled with the selected server's root name each time
        /// the Help menu opens.
        /// </summary>
        private void tsmHelp_DropDownOpening(object sender, EventArgs e)
        {
            var tjs = GetSelectedTreeJobServer();
            tsmHelpLicenseKey.Enabled = tjs != null;
            tsmHelpLicenseKey.Text = tjs != null ? $"Enter License Key for {tjs.ServerInfo.RootName}..." : "Enter License Key...";
        }

        /// <summary>
        /// Each child's Close is called in turn; a child that cancels its own close stays open and
        /// the rest are still asked.
        /// </summary>
        private void tsmiCloseAllWindows_Click(object sender, EventArgs e)
        {
            Form[] forms = MdiChildren; // Required so it's not changing after each close call!
            foreach (var frm in forms)
            {
                frm.Close();
            }
        }

        /// <summary>
        /// After a confirmation that defaults to No, deletes the whole saved window-settings
        /// registry subtree for the current user. The existence check is needed because
        /// DeleteSubKeyTree throws when the key is missing.
        /// </summary>
        private void tsmiResetSavedWindowSettings_Click(object sender, EventArgs e)
        {
            string title = "Reset all saved window settings?";
            if (Utils.AskYesNo(
                "This will reset any saved window positions and sizes, along with grid column widths.\r\n\r\nDoing this will not affect any jobs; it is just cosmetic.\r\n\r\nWould you like to proceed?", title,
                MessageBoxDefaultButton.Button2))

            {
                bool exists;
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\OBREZA\JobServer\Manager\WindowSettings"))
                {
                    exists = key != null;
                }
                if (exists)
                {
                    Registry.CurrentUser.DeleteSubKeyTree(@"Software\OBREZA\JobServer\Manager\WindowSettings");
                }
                Utils.ShowInfo("Window settings have been reset.", "Success");
            }
        }

        /// <summary>
        /// Enable Jobs is shown only when some job on the server is disabled, and Disable Jobs only
        /// when some job is enabled; both can show.
        /// </summary>
        private void cxmServer_Opening(object sender, CancelEventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeJobServer tjs = FindNode(_selection).Tag as TreeJobServer;
            if (tjs != null)
            {
                menuServerEnable.Visible = tjs.Jobs.Any(x => !x.Dto.IsEnabled);
                menuServerDisable.Visible = tjs.Jobs.Any(x => x.Dto.IsEnabled);
            }
        }

        /// <summary>
        /// Same rule as the server menu, limited to the group's jobs.
        /// </summary>
        private void cxmGroup_Opening(object sender, CancelEventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeGroup tg = FindNode(_selection).Tag as TreeGroup;
            if (tg != null)
            {
                menuGroupEnable.Visible = tg.Jobs.Any(x => !x.Dto.IsEnabled);
                menuGroupDisable.Visible = tg.Jobs.Any(x => x.Dto.IsEnabled);
            }
        }

        /// <summary>
        /// Disables every job on the server in one batch through EnableDisableJobs.
        /// </summary>
        private void menuServerDisable_Click(object sender, EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeJobServer tjs = FindNode(_selection).Tag as TreeJobServer;
            if (tjs != null)
            {
                EnableDisableJobs(tjs.TreeJobServer, tjs.Jobs, false);
            }
        }

        private void menuServerEnable_Click(object sender, EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeJobServer tjs = FindNode(_selection).Tag as TreeJobServer;
            if (tjs != null)
            {
                EnableDisableJobs(tjs.TreeJobServer, tjs.Jobs, true);
            }
        }

        private void menuGroupDisable_Click(object sender, EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeGroup tg = FindNode(_selection).Tag as TreeGroup;
            if (tg != null)
            {
                EnableDisableJobs(tg.TreeJobServer, tg.Jobs, false);
            }
        }

        /// <summary>
        /// Enabling a group is subject to the licence check in EnableDisableJobs.
        /// </summary>
        private void menuGroupEnable_Click(object sender, EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeGroup tg = FindNode(_selection).Tag as TreeGroup;
            if (tg != null)
            {
                EnableDisableJobs(tg.TreeJobServer, tg.Jobs, true);
            }
        }

        /// <summary>
        /// The toggle is labelled with the action it will take. Start and the toggle are disabled
        /// for a job whose definition has errors.
        /// </summary>
        private void cxmJob_Opening(object sender, CancelEventArgs e)
        {
            TreeJob tj = FindNode(_selection)?.Tag as TreeJob;
            if (tj != null)
            {
                menuJobEnabled.Text = tj.Dto.IsEnabled ? "Disable" : "Enable";
                if (tj.Dto.HasErrors)
                {
                    menuJobStart.Enabled = false;
                    menuJobEnabled.Enabled = false;
                }
                else
                {
                    menuJobStart.Enabled = true;
                    menuJobEnabled.Enabled = true;
                }                
            }
        }

        private void menuJobEdit_Click(object sender, EventArgs e)
        {
            TreeJob tj = FindNode(_selection)?.Tag as TreeJob;
            if (tj != null)
            {
                Program.ServerConnections.EditJobDefinition(tj.TreeJobServer.JobServer, tj.Id);
            }
        }

        /// <summary>
        /// After deleting, the snapshot is reselected; since the job's node can no longer be found,
        /// SetSelectedTreeItem falls back to its server node.
        /// </summary>
        private void menuJobDelete_Click(object sender, EventArgs e)
        {
            TreeJob tj = FindNode(_selection)?.Tag as TreeJob;
            if (tj != null)
            {
                try
                {
                    Program.ServerConnections.DeleteJobDefinition(tj.TreeJobServer.JobServer, tj.Id, true);
                    SetSelectedTreeItem(_selection);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Delete, "Job Definition", tj.Name))
                        throw;
                }
            }
        }

        /// <summary>
        /// The optional parameters let the double-click handler call this directly. The window is
        /// opened for the server of whatever item is selected.
        /// </summary>
        private void menuServerJobDefDetails_Click(object sender = null, EventArgs e = null)
        {
            TreeNode node = FindNode(_selection);
            if (node != null)
            {
                TreeJobServer tjs = GetTreeJobServer(node); 
                LaunchMDI<frmJobDefinitionDetails>(tjs.JobServer, () => new frmJobDefinitionDetails(tjs.JobServer), tjs.JobServer);
            }
        }

        private void menuJobNewJob_Click(object sender, EventArgs e)
        {
            DoNewJob();
        }

        private void menuJobNewGroup_Click(object sender, EventArgs e)
        {
            DoNewGroup();
        }

        private void menuServerDisconnect_Click(object sender, EventArgs e)
        {
            TreeNode node = FindNode(_selection);
            if (node != null)
            {
                TreeJobServer tjs = GetTreeJobServer(node);
                try
                {
                    Program.ServerConnections.Disconnect(tjs.JobServer, true);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Disconnect, "Job Server", tjs.ServerInfo.RootName))
                        throw;
                }
            }
        }

        /// <summary>
        /// The new job is created inside this group, using the group's id.
        /// </summary>
        private void menuGroupNewJob_Click(object sender, EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeGroup tg = FindNode(_selection)?.Tag as TreeGroup;
            if (tg != null)
            {
                try
                {
                    Program.ServerConnections.CreateNewJobDefinition(tg.TreeJobServer.JobServer, tg.Id);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Add, "Job Definition"))
                        throw;
                }
            }
        }

        /// <summary>
        /// The new job is created at the server level with no group.
        /// </summary>
        private void menuServerNewJob_Click(object sender, EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeJobServer tjs = FindNode(_selection)?.Tag as TreeJobServer;
            if (tjs != null)
            {
                try
                {
                    Program.ServerConnections.CreateNewJobDefinition(tjs.JobServer);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Add, "Job Definition"))
                        throw;
                }
            }
        }

        private void menuServerNewGroup_Click(object sender, EventArgs e)
        {
            DoNewGroup();
        }

        /// <summary>
        /// The optional parameters let this be called without event arguments.
        /// </summary>
        private void menuGroupDelete_Click(object sender = null, EventArgs e = null)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeGroup tg = FindNode(_selection).Tag as TreeGroup;
            if (tg != null)
            {
                try
                {
                    Program.ServerConnections.DeleteJobDefinitionGroup(tg.TreeJobServer.JobServer, tg.Id, true);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Delete, "Group", tg.Name))
                        throw;
                }
            }
        }

        private void menuGroupRename_Click(object sender = null, EventArgs e = null)
        {
            // ReSharper disable once PossibleNullReferenceException
            TreeGroup tg = FindNode(_selection).Tag as TreeGroup;
            if (tg != null)
            {
                try
                {
                    Program.ServerConnections.RenameJobDefinitionGroup(tg.TreeJobServer.JobServer, tg.Id);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Rename, "Group", tg.Name))
                        throw;
                }
            }
        }

        private void menuServerRefresh_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = FindNode(_selection)?.Tag as TreeJobServer;
            if (tjs != null)
            {
                try
                {
                    Program.ServerConnections.Updated(tjs.JobServer);
                }
                catch (Exception ex)
                {
                    _jobServer = tjs.JobServer;
                    if (!ex.Handle(this, ExAction.Reload, "Server", tjs.Name))
                        throw;
                }
            }
        }

        private void menuJobStart_Click(object sender, EventArgs e)
        {
            TreeJob j = FindNode(_selection)?.Tag as TreeJob;
            if (j != null)
            {
                try
                {
                    Program.ServerConnections.StartJob(j.TreeJobServer.JobServer, j.Id);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Start, "Job", j.Name))
                        throw;
                }
            }
        }

        private void menuJobEnabled_Click(object sender, EventArgs e)
        {
            TreeJob j = FindNode(_selection)?.Tag as TreeJob;
            if (j != null)
            {
                DoEnableDisableJob(j);
            }
        }

        private void menuJobExportJob_Click(object sender, EventArgs e)
        {
            TreeJob tj = FindNode(_selection)?.Tag as TreeJob;
            if (tj != null)
            {
                DoExportJob(tj);
            }
        }

        /// <summary>
        /// Imports at server level; ImportJob then sets GroupId to -1.
        /// </summary>
        private void menuServerImportJob_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = FindNode(_selection)?.Tag as TreeJobServer;
            if (tjs != null)
            {
                DoImportJob(tjs.JobServer);
            }
        }

        /// <summary>
        /// Imports into this group by passing its GroupId.
        /// </summary>
        private void menuGroupImportJob_Click(object sender, EventArgs e)
        {
            TreeGroup tg = FindNode(_selection)?.Tag as TreeGroup;
            if (tg != null)
            {
                DoImportJob(tg.TreeJobServer.JobServer, tg.GroupId);
            }
        }

        /// <summary>
        /// Same action as the hidden Misc menu item; both call DoDuplicateJob.
        /// </summary>
        private void menuJobDuplicate_Click(object sender, EventArgs e)
        {
            TreeJob tj = FindNode(_selection)?.Tag as TreeJob;
            if (tj != null)
            {
                DoDuplicateJob(tj);
            }
        }

        /// <summary>
        /// The window is keyed by a JobUniqueIdentifier, so each job has at most one history
        /// window.
        /// </summary>
        private void menuViewHistory_Click(object sender, EventArgs e)
        {
            object tag = FindNode(_selection)?.Tag;
            if (tag is TreeJob j)
            {
                var js = j.TreeJobServer.JobServer;
                LaunchMDI<frmExecutionHistory>(js, () => new frmExecutionHistory(js, j.Dto.Id, j.Dto.Name, null),
                    new JobUniqueIdentifier(js, j.Id));
            }
        }

        /// <summary>
        /// Copies the Guid in its default hyphenated form, uppercased, and confirms it in a message
        /// box.
        /// </summary>
        private void menuJobCopyGuid_Click(object sender, EventArgs e)
        {
            TreeJob j = FindNode(_selection)?.Tag as TreeJob;
            if (j != null)
            {
                if (j?.Dto?.Guid != null)
                {
                    string clip = j.Dto.Guid.ToString().ToUpper();
                    Clipboard.SetText(clip);
                    MessageBox.Show("Copied Job Guid " + clip + " to the clipboard.", "Job Server", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void menuServerInfo_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = FindNode(_selection)?.Tag as TreeJobServer;
            if (tjs != null)
            {
                using (var dlg = new dlgServerInfo(tjs.JobServer))
                {
                    LaunchModal(dlg);
                }
            }
        }

        private void menuLicenseKey_Click(object sender, EventArgs e)
        {
            TreeJobServer tjs = FindNode(_selection)?.Tag as TreeJobServer;
            if (tjs != null)
            {
                PromptForLicenseKey(tjs);
            }
        }

        private void menuDuplicateJob_Click(object sender, EventArgs e)
        {
            TreeJob tj = FindNode(_selection)?.Tag as TreeJob;
            if (tj != null)
            {
                DoDuplicateJob(tj);
            }
        }

        /// <summary>
        /// Builds a small modal dialog at run time whose buttons return Yes, No and Cancel. A text
        /// box appears only when value is not null, and its text is written back to value after the
        /// dialog closes. With a third button, the buttons sit at x 147, 228 and 309; without one,
        /// at 228 and 309. Enter picks the first button; Escape picks the third, or the second when
        /// there is no third.
        /// </summary>
        private DialogResult CustomDialogBox(string title, string promptText, ref string value,
                                             string button1 = "Edit", string button2 = "Add",
                                             string button3 = "Cancel")
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button button1Btn = new Button();
            Button button2Btn = new Button();
            Button button3Btn = new Button();

            int adj = 228;
            if (button3 != null)
            {
                adj = 147;
            }
            else
            {
                button3Btn.Visible = false;
                button3Btn.Enabled = false;
            }

            form.Text = title;
            label.Text = promptText;
            label.SetBounds(9, 20, 372, 13);
            label.Font = new Font("Microsoft Tai Le", 10f, FontStyle.Regular, GraphicsUnit.Point);
            if(!string.IsNullOrWhiteSpace(value))
            {
                textBox.Text = value;
                textBox.SetBounds(12, 36, 372, 20);
                textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            }
            
            button1Btn.Text = button1;
            button2Btn.Text = button2;
            button3Btn.Text = button3 ?? string.Empty;
            button1Btn.DialogResult = DialogResult.Yes;
            button2Btn.DialogResult = DialogResult.No;
            button3Btn.DialogResult = DialogResult.Cancel;

            button1Btn.SetBounds(adj + 81 - 81, 72, 75, 23);
            button2Btn.SetBounds(adj + 162 - 81, 72, 75, 23);
            button3Btn.SetBounds(adj + 243 - 81, 72, 75, 23);

            label.AutoSize = true;
            button1Btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button2Btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button3Btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] {label, button1Btn, button2Btn});
            if (button3 != null)
            {
                form.Controls.Add(button3Btn);
            }
            if (value != null)
            {
                form.Controls.Add(textBox);
            }
            // The width becomes the larger of 300 and the label's right edge plus 10; the buttons
            // are anchored right, so they move with it. Example: a label ending at 509 gives 519,
            // shifting the buttons 123 pixels right of their place in the 396-pixel layout.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = button1Btn;
            form.CancelButton = button3 != null ? button3Btn : button2Btn;

            DialogResult dialogResult = form.ShowDialog();
            // Read after the dialog closes, so value becomes the box text, which is empty when no
            // text box was shown.
            value = textBox.Text;
            form.Dispose();
            textBox.Dispose();
            label.Font.Dispose();
            return dialogResult;
        }

        #endregion

        /// <summary>
        /// Every keystroke reruns UpdateControls and with it the whole filter. The visibility check
        /// stops the clearing of the box while the panel hides from re-entering UpdateControls.
        /// </summary>
        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            if (pnlFilter.Visible)
            {
                UpdateControls();
            }
        }

        private void cboFilterMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Searches only the top-level server nodes by JobServer reference; returns null when the
        /// server is not in the tree.
        /// </summary>
        public List<MacroDescriptionDtoForView> GetMacrosForJobServer(JobServer.Api.JobServer js)
        {
            foreach(var nd in treeView.Nodes)
            {
                if(nd is TreeNode treeNode)
                {
                    if(treeNode.Tag is TreeItemBase tib)
                    {
                        if(tib is TreeJobServer tjs)
                        {
                            if(ReferenceEquals(tjs.JobServer, js))
                            {
                                return tjs.Macros;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps the clear icon at the right edge when the text box is resized, for example while
        /// the splitter is dragged.
        /// </summary>
        private void txtFilter_SizeChanged(object sender, EventArgs e)
        {
            UpdateFilterPosition();
        }

        /// <summary>
        /// Works children before parents. Group nodes are expanded or collapsed. Server nodes are
        /// only ever expanded, never collapsed, and job nodes are left alone.
        /// </summary>
        private void ExpandCollapseAllGroups(TreeNodeCollection nodes, bool expand)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    ExpandCollapseAllGroups(node.Nodes, expand);
                }

                if (node.Tag is TreeJobServer)
                {
                    if (expand)
                    {
                        node.Expand();
                    }
                }

                if (node.Tag is TreeGroup)
                {
                    if (expand)
                    {
                        node.Expand();
                    }
                    else
                    {
                        node.Collapse();
                    }
                }

            }
        }

        private void pbCollapseAll_Click(object sender, EventArgs e)
        {
            // BeginUpdate and EndUpdate keep the tree from repainting once per group.
            treeView.BeginUpdate();
            ExpandCollapseAllGroups(treeView.Nodes, false);
            treeView.EndUpdate();
        }

        private void pbExpandAll_Click(object sender, EventArgs e)
        {
            treeView.BeginUpdate();
            ExpandCollapseAllGroups(treeView.Nodes, true);
            treeView.EndUpdate();
        }
    }
}
