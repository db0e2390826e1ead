/*
 * Drives the job console's main window through whole user tasks and checks each result against the
 * server's API. Each test goes through OnConsole, which first disables every enabled job on the
 * server. It then builds the main form with Program.CreateMainForm on an STA thread of its own,
 * alongside a ModalDriver. A test queues the dialogs and message boxes it expects with Expect,
 * ExpectForm or Answer, then passes the action that opens them to Run. The driver's timer acts on
 * each form when it is the topmost visible one, and Run fails if a queued step never came. The Ui
 * helpers reach private fields, event handlers and buttons by reflection, so a test can call the
 * same handlers the window's controls would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using OBREZA.JobServer.Manager.App;
using OBREZA.JobServer.Manager.App.Forms;
using OBREZA.JobServer.Model;
using Xunit;

namespace Manager.Tests
{
    /// <summary>
    /// The main window's jobs, run through the console as Program starts it, against the job
    /// server stand-in. Dialogs and message boxes are answered by a timer while they are modal.
    /// </summary>
    public class MainTests
    {
        /// <summary>
        /// Replaced on every OnConsole call, so a test that calls OnConsole twice sees a new main
        /// form the second time.
        /// </summary>
        private frmMain _main;

        /// <summary>
        /// Assigned inside OnConsole's using block and disposed at its end, so helpers that use it
        /// work only inside the test action.
        /// </summary>
        private ModalDriver _ui;

        /// <summary>
        /// A separate API client that seeds and checks server data, apart from the console's own
        /// connection, which Connected returns.
        /// </summary>
        private readonly OBREZA.JobServer.Api.JobServer _api = new OBREZA.JobServer.Api.JobServer("localhost");

        /// <summary>
        /// Six hex characters from a new GUID, added to every name a test creates. This keeps its
        /// nodes apart from other data on the server, because Node requires exactly one match.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Runs the test on one UI thread of its own (Mono's WinForms delivers a window's
        /// messages and timers to the thread that made them), with the console started as
        /// Program starts it and no enabled job on the server, so the licence limit is the
        /// test's own.
        /// </summary>
        private void OnConsole(Action test, params string[] args)
        {
            // Runs before the UI thread starts, so an enable test counts only the jobs it enables
            // itself.
            foreach (var job in _api.Jobs.ListAll().Where(j => j.IsEnabled))
            {
                _api.Jobs.Disable(job.Id);
            }
            // Blocks until the test action returns and rethrows whatever it threw, so a failed
            // assertion on that thread fails the xunit test.
            Ui.OnUiThread(() =>
            {
                using (_ui = new ModalDriver())
                {
                    // Arguments go to the form as Program would pass them; the import test passes
                    // a file path here.
                    _main = Program.CreateMainForm(args);
                    _main.Show();
                    try
                    {
                        test();
                    }
                    finally
                    {
                        // Runs even when the test throws. The window-placement test relies on the
                        // main form closing here to carry its bounds into the next OnConsole call.
                        foreach (var form in _main.MdiChildren)
                        {
                            form.Close();
                        }
                        _main.Close();
                    }
                }
            });
        }

        /// <summary>
        /// Read by private field name on every use, so it always returns the current main form's
        /// tree.
        /// </summary>
        private TreeView Tree => Ui.Get<TreeView>(_main, "treeView");

        /// <summary>
        /// Depth-first, each node followed by its descendants; collapsed children are included
        /// because TreeNode.Nodes holds them either way.
        /// </summary>
        private IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes = null) =>
            (nodes ?? Tree.Nodes).Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));

        /// <summary>
        /// Single throws when no node or more than one node has the text, so a removed or
        /// filtered-out node fails here.
        /// </summary>
        private TreeNode Node(string text) => AllNodes().Single(n => n.Text == text);

        /// <summary>
        /// Handlers act on the selected node, so each menu or key call in a test is preceded by the
        /// selection it needs.
        /// </summary>
        private void Select(string text) => Tree.SelectedNode = Node(text);

        /// <summary>
        /// The first activation opens the connect dialog, which connects to localhost.
        /// </summary>
        private void StartAndConnect()
        {
            // Queued before Run, so the step is ready when the dialog opens modally inside the
            // activation handler.
            _ui.Expect<dlgConnect>(d => { d.Controls["txtServer"].Text = "localhost"; Ui.Click(d, "Connect"); });
            // The dialog runs its own loop inside this call, and the driver's timer answers it
            // from within that loop.
            _ui.Run(() => Ui.Call(_main, "OnActivated", EventArgs.Empty));
        }

        /// <summary>
        /// The console's own client, read from the first root node's Tag. It throws when the tree
        /// is empty, so it is valid only while connected.
        /// </summary>
        private OBREZA.JobServer.Api.JobServer Connected => ((TreeItemBase)Tree.Nodes[0].Tag).TreeJobServer.JobServer;

        /// <summary>
        /// Adds through the API and returns the new id; the console shows the job only after it
        /// connects or refreshes.
        /// </summary>
        private long SeedJob(string name, long? groupId = null, bool enabled = false, Parameters parameters = null)
        {
            return _api.Jobs.Add(new JobDtoForAddOrUpdate(new JobDtoForView
            {
                Name = name, GroupId = groupId, IsEnabled = enabled, Parameters = parameters ?? new Parameters()
            }));
        }

        /// <summary>
        /// The server refresh acts on the selected root, so the machine-name node is selected
        /// before the handler runs.
        /// </summary>
        private void Refresh()
        {
            Select(Environment.MachineName);
            Ui.Call(_main, "menuServerRefresh_Click", null, EventArgs.Empty);
        }

        /// <summary>
        /// Polls up to 100 times at 50 ms, about five seconds, pumping messages so that work posted
        /// back to this thread can finish. The final check asserts the condition once more.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Calls the tree's KeyUp handler with the tree as sender, the same way a key release on it
        /// would.
        /// </summary>
        private void Key(Keys key) => Ui.Call(_main, "treeView_KeyUp", Tree, new KeyEventArgs(key));

        private void Menu(string handler) => Ui.Call(_main, handler, null, EventArgs.Empty);

        /// <summary>
        /// Matched by type name because the test never refers to the file dialog's form type.
        /// </summary>
        private static bool IsFileDialog(Form f) => f.GetType().FullName.Contains("CommonDialog") || f.GetType().FullName.Contains("FileDialog");

        /// <summary>
        /// Tells the import prompt apart from plain message boxes with the same caption by its Add
        /// button.
        /// </summary>
        private static bool IsImportPrompt(Form f) => f.Text == "Job Server" && Ui.All(f).OfType<Button>().Any(b => b.Text == "Add");

        /// <summary>
        /// Sets the file name in the file dialog and presses its Save or Open button.
        /// </summary>
        private static void ChooseFile(Form dialog, string path)
        {
            // Mono's dialog opens on the Desktop when the last folder is gone, and refuses to save while
            // its folder is missing, so the home folder is chosen first.
            Ui.Call(Ui.All(dialog).First(c => c.Text == "Personal"), "OnClick", EventArgs.Empty);
            // The first combo box with DropDown style is taken as the file-name box.
            Ui.All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            // Button text is compared with the '&' mnemonic removed, so "&Save" matches "Save".
            Ui.All(dialog).OfType<Button>().First(b => new[] { "Save", "Open" }.Contains(b.Text.Replace("&", ""))).PerformClick();
        }

        [Fact]
        public void StartConnectsShowsTheServerTreeRefusesWrongOrRepeatedServersAndDisconnects() => OnConsole(() =>
        {
            // Seeded before connecting, so the first load of the tree must already show the group
            // with its job and the loose job.
            var groupId = _api.Groups.Add("Group " + _tag);
            SeedJob("Grouped " + _tag, groupId);
            SeedJob("Loose " + _tag);

            // Steps match in queue order: a refused host, the error box, then the dialog again
            // with localhost. All three happen inside the one Run.
            _ui.Expect<dlgConnect>(d => { d.Controls["txtServer"].Text = "no-such-server.invalid"; Ui.Click(d, "Connect"); })
                .Answer("Connect Job Server", "OK")
                .Expect<dlgConnect>(d => { d.Controls["txtServer"].Text = "localhost"; Ui.Click(d, "Connect"); });
            _ui.Run(() => Ui.Call(_main, "OnActivated", EventArgs.Empty));

            var root = Tree.Nodes.Cast<TreeNode>().Single();
            Assert.Equal(Environment.MachineName, root.Text);
            Assert.Equal("Grouped " + _tag, Node("Group " + _tag).Nodes.Cast<TreeNode>().Single().Text);
            // A job without a group hangs directly under the server node.
            Assert.Same(root, Node("Loose " + _tag).Parent);

            _ui.Expect<dlgConnect>(d => { d.Controls["txtServer"].Text = "127.0.0.1"; Ui.Click(d, "Connect"); })
                .Answer("Connect", "OK");
            _ui.Run(() => Ui.Click(_main, "tsbConnectServer"));
            // The refused connection added no second root.
            Assert.Single(Tree.Nodes);

            // Delete on the server node asks to disconnect, and Yes removes the node.
            Tree.SelectedNode = root;
            _ui.Answer("Disconnect?", "Yes");
            _ui.Run(() => Key(Keys.Delete));
            Assert.Empty(Tree.Nodes);
        });

        [Fact]
        public void GroupsAreAddedRenamedAndDeletedEmptyWithTheirJobsOrKeepingThem() => OnConsole(() =>
        {
            StartAndConnect();
            Select(Environment.MachineName);
            // The new group is named through the dialog's txtName box.
            _ui.Expect<dlgNewGroup>(d => { d.Controls["txtName"].Text = "Kept " + _tag; Ui.Click(d, "OK"); });
            _ui.Run(() => Menu("tsmNewGroup_Click"));
            Select("Kept " + _tag);
            _ui.Expect<dlgRenameGroup>(d => { d.Controls["txtName"].Text = "Renamed " + _tag; Ui.Click(d, "OK"); });
            // F2 on a group opens the rename dialog.
            _ui.Run(() => Key(Keys.F2));
            // Single also proves the rename left exactly one group with the new caption.
            var renamedId = _api.Groups.ListAll().Single(g => g.Caption == "Renamed " + _tag).Id;

            var deletedId = _api.Groups.Add("Deleted " + _tag);
            var emptyId = _api.Groups.Add("Empty " + _tag);
            var keptJob = SeedJob("Kept job " + _tag, renamedId);
            var deletedJob = SeedJob("Deleted job " + _tag, deletedId);
            // The groups and jobs added through the API show only after this refresh.
            Refresh();

            Select("Empty " + _tag);
            _ui.Answer("Delete Group?", "Yes");
            // A group with no jobs gets a plain Yes/No confirmation instead of dlgDeleteGroup.
            _ui.Run(() => Key(Keys.Delete));
            Select("Deleted " + _tag);
            // Checking rbDeleteJobs deletes the group's jobs with it; the assertion on deletedJob
            // checks this.
            _ui.Expect<dlgDeleteGroup>(d => { ((RadioButton)d.Controls["rbDeleteJobs"]).Checked = true; Ui.Click(d, "Delete Group"); });
            _ui.Run(() => Menu("menuGroupDelete_Click"));
            Select("Renamed " + _tag);
            // Left at its default choice, the dialog keeps the jobs. The last two assertions show
            // the kept job has no GroupId and now hangs under the server node.
            _ui.Expect<dlgDeleteGroup>(d => Ui.Click(d, "Delete Group"));
            _ui.Run(() => Menu("menuGroupDelete_Click"));

            var groups = _api.Groups.ListAll().Select(g => g.Id).ToList();
            Assert.DoesNotContain(emptyId, groups);
            Assert.DoesNotContain(deletedId, groups);
            Assert.DoesNotContain(renamedId, groups);
            Assert.Null(_api.Jobs.FindById(deletedJob));
            Assert.Null(_api.Jobs.FindById(keptJob).GroupId);
            Assert.Same(Tree.Nodes[0], Node("Kept job " + _tag).Parent);
        });

        [Fact]
        public void JobsAreEditedDuplicatedStartedWithParametersShownInHistoryCopiedAndDeleted() => OnConsole(() =>
        {
            // The saved Folder value is what the start dialog must show before the test changes
            // it.
            var id = SeedJob("Job " + _tag, parameters: new Parameters { new Parameter { Name = "Folder", Value = "/tmp/in" } });
            var otherId = SeedJob("Other " + _tag);
            StartAndConnect();
            var js = Connected;

            Select("Job " + _tag);
            // Enter opens the job editor. Assert.Equal compares with Equals, so its Tag must equal
            // a new identifier for the same connection and id.
            Key(Keys.Enter);
            var editor = _main.MdiChildren.OfType<frmJobDefinition>().Single();
            Assert.Equal(new JobUniqueIdentifier(js, id), editor.Tag);
            editor.Close();

            // The duplicate opens unsaved with " - Copy" added, so closing it asks about unsaved
            // changes and No discards it.
            Menu("menuJobDuplicate_Click");
            Assert.Equal("Job " + _tag + " - Copy", _main.MdiChildren.OfType<frmJobDefinition>().Single().JobName);
            _ui.Answer("changes not saved", "No");
            _ui.Run(() => _main.MdiChildren.OfType<frmJobDefinition>().Single().Close());

            List<Parameter> started = null;
            // The Folder editor is found through its _parameterDef field. Parameters is read after
            // the edit and before Start, so it must already reflect the typed text.
            _ui.Expect<dlgStartJob>(d =>
            {
                var folder = Ui.All(d).OfType<StringEditor>().Single(x => x._parameterDef.Name == "Folder");
                Assert.Equal("/tmp/in", folder.Text);
                folder.Text = "/tmp/other";
                started = d.Parameters;
                Ui.Click(d, "Start");
            });
            _ui.Run(() => Ui.Click(_main, "tsbStartJob"));
            Assert.Equal("/tmp/other", started.Single(p => p.Name == "Folder").Value);
            long total = 0;
            // Waits for the started run to show up as one history entry; the filter is all nulls,
            // total is filled by reference, and the page is 0 with size 10.
            WaitFor(() => _api.Jobs.GetHistory(id, new OBREZA.JobServer.Api.JobHistoryFilter(null, null, null), ref total, 0, 10).Count == 1);

            Menu("menuViewHistory_Click");
            Assert.Equal(new JobUniqueIdentifier(js, id), _main.MdiChildren.OfType<frmExecutionHistory>().Single().Tag);

            _ui.Answer("Job Server", "OK");
            // Copying the GUID shows a "Job Server" box; the clipboard must then hold the
            // upper-case GUID text.
            _ui.Run(() => Menu("menuJobCopyGuid_Click"));
            Assert.Equal(_api.Jobs.FindById(id).Guid.ToString().ToUpper(), Clipboard.GetText());

            Select("Other " + _tag);
            _ui.Answer("Delete Job?", "Yes");
            _ui.Run(() => Key(Keys.Delete));
            Assert.Null(_api.Jobs.FindById(otherId));
            // The deleted job must be gone from both the server and the tree.
            Assert.DoesNotContain(AllNodes(), n => n.Text == "Other " + _tag);
        });

        [Fact]
        public void JobsAreEnabledAndDisabledByIconSpaceAndMenuAndInBulkWithinTheLicenceLimit() => OnConsole(() =>
        {
            var groupId = _api.Groups.Add("Bulk " + _tag);
            var a = SeedJob("A " + _tag, groupId);
            var b = SeedJob("B " + _tag, groupId);
            // Four loose jobs plus A and B give six jobs, one more than the limit of five the
            // licence test reads.
            var loose = Enumerable.Range(1, 4).Select(i => SeedJob("Loose" + i + " " + _tag)).ToList();
            StartAndConnect();
            // Read from the server on every call, so each assertion sees the state after the
            // latest toggle.
            bool Enabled(long id) => _api.Jobs.FindById(id).IsEnabled;

            Select("A " + _tag);
            // Space, the enable menu item and a click on the icon each toggle the job: enabled,
            // then disabled, then enabled again.
            Key(Keys.Space);
            Assert.True(Enabled(a));
            Select("A " + _tag);
            Menu("menuJobEnabled_Click");
            Assert.False(Enabled(a));
            var node = Node("A " + _tag);
            // A point half an image width left of the node's text and vertically centred. For
            // example, bounds at left 40 with 16-pixel images give x = 32.
            var icon = new System.Drawing.Point(node.Bounds.Left - Tree.ImageList.ImageSize.Width / 2, node.Bounds.Top + node.Bounds.Height / 2);
            Ui.Call(_main, "treeView_NodeMouseClick", Tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, icon.X, icon.Y));
            Assert.True(Enabled(a));

            Select("Bulk " + _tag);
            // The step waits until btnOk is enabled before clicking it.
            _ui.Expect<dlgEnableDisableJobs>(d => Ui.Click(d, "OK"), d => d.Controls["btnOk"].Enabled);
            _ui.Run(() => Menu("menuGroupEnable_Click"));
            Assert.True(Enabled(b));

            // Five enabled: the server's bulk enable is refused as a whole, and so is one more job.
            _api.Jobs.Enable(loose[0]);
            // A and B from the group plus these three make five enabled jobs.
            _api.Jobs.Enable(loose[1]);
            _api.Jobs.Enable(loose[2]);
            Refresh();
            _ui.Answer("Cannot enable this group", "OK");
            // Enabling the whole server would need a sixth, and the console shows the refusal
            // under "Cannot enable this group".
            _ui.Run(() => Menu("menuServerEnable_Click"));
            Select("Loose4 " + _tag);
            _ui.Answer("Error", "OK");
            _ui.Run(() => Key(Keys.Space));
            // The single enable is refused too, with an "Error" box, and Loose4 stays disabled.
            Assert.False(Enabled(loose[3]));

            Select(Environment.MachineName);
            _ui.Expect<dlgEnableDisableJobs>(d => Ui.Click(d, "OK"), d => d.Controls["btnOk"].Enabled);
            _ui.Run(() => Menu("menuServerDisable_Click"));
            // Disabling from the server node leaves no enabled job anywhere on the server.
            Assert.DoesNotContain(_api.Jobs.ListAll(), j => j.IsEnabled);
        });

        [Fact]
        public void AJobIsExportedAndImportedFromTheMenuAndFromTheCommandLine()
        {
            var file = Path.Combine(Path.GetTempPath(), "export-" + _tag + ".job");
            // Seeded before OnConsole, which disables enabled jobs but deletes none.
            var id = SeedJob("Exported " + _tag);
            OnConsole(() =>
            {
                StartAndConnect();
                Select("Exported " + _tag);
                // The file dialog comes first, then a "Job Server" box once the export is written.
                _ui.ExpectForm(IsFileDialog, f => ChooseFile(f, file)).Answer("Job Server", "OK");
                _ui.Run(() => Menu("menuJobExportJob_Click"));
                // The exported file is JSON that deserialises as a JobDtoForView carrying the
                // job's GUID.
                Assert.Equal(_api.Jobs.FindById(id).Guid, Newtonsoft.Json.JsonConvert.DeserializeObject<JobDtoForView>(File.ReadAllText(file)).Guid);

                // The job is there already: Add makes a new job of the file's definition.
                Select(Environment.MachineName);
                // The prompt appears because the server already has the file's job; Add opens an
                // unsaved editor for a new job.
                _ui.ExpectForm(IsFileDialog, f => ChooseFile(f, file)).ExpectForm(IsImportPrompt, f => Ui.Click(f, "Add"));
                _ui.Run(() => Menu("menuServerImportJob_Click"));
                var editor = _main.MdiChildren.OfType<frmJobDefinition>().Single();
                Assert.Equal("Exported " + _tag, editor.JobName);
                // The imported job gets a GUID of its own.
                Assert.NotEqual(_api.Jobs.FindById(id).Guid, editor.Guid);
                _ui.Answer("changes not saved", "No");
                _ui.Run(() => editor.Close());
            });
            // The file path goes in as a command-line argument, and the import prompt follows the
            // connect dialog within the same Run.
            OnConsole(() =>
            {
                // The file named on the command line is imported once the server is connected.
                _ui.Expect<dlgConnect>(d => { d.Controls["txtServer"].Text = "localhost"; Ui.Click(d, "Connect"); })
                    .ExpectForm(IsImportPrompt, f => Ui.Click(f, "Add"));
                _ui.Run(() => Ui.Call(_main, "OnActivated", EventArgs.Empty));
                Assert.Equal("Exported " + _tag, _main.MdiChildren.OfType<frmJobDefinition>().Single().JobName);
                _ui.Answer("changes not saved", "No");
                _ui.Run(() => _main.MdiChildren.OfType<frmJobDefinition>().Single().Close());
            }, file);
            File.Delete(file);
        }

        [Fact]
        public void AJobDraggedOntoAGroupMovesIntoIt() => OnConsole(() =>
        {
            var groupId = _api.Groups.Add("Target " + _tag);
            var id = SeedJob("Moved " + _tag);
            StartAndConnect();
            var target = Node("Target " + _tag).Bounds;
            // DragEventArgs takes screen coordinates, so the point a few pixels inside the target
            // node is converted from tree coordinates.
            var drop = Tree.PointToScreen(new System.Drawing.Point(target.Left + 5, target.Top + target.Height / 2));
            // Set directly, so the drop handler finds the dragged node as if a drag had begun on
            // it.
            Ui.Set(_main, "_dragNode", Node("Moved " + _tag));
            Ui.Call(_main, "treeView_DragDrop", Tree, new DragEventArgs(null, 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
            Assert.Equal(groupId, _api.Jobs.FindById(id).GroupId);
            Assert.Equal("Target " + _tag, Node("Moved " + _tag).Parent.Text);
        });

        [Fact]
        public void AModuleIsStartedWithItsParameters() => OnConsole(() =>
        {
            var dir = Path.Combine(Path.GetTempPath(), "merge-" + _tag);
            // The count taken before starting, so the wait below looks only at sessions added
            // after it with Skip.
            var sessions = _api.Sessions.ListAll().Count;
            StartAndConnect();
            Select(Environment.MachineName);
            void Fill(dlgStartModule d, string name, string value)
            {
                Ui.All(d).OfType<StringEditor>().Single(x => x._parameterDef.Caption == name).Text = value;
            }
            _ui.Expect<dlgStartModule>(d =>
                {
                    var combo = (ComboBox)d.Controls["cboModule"];
                    // The first Start, with no parameters filled in, brings a "Start Module" box,
                    // and the dialog comes back for the second step.
                    combo.SelectedIndex = combo.Items.IndexOf("[PDF] Merge");
                    Ui.Click(d, "Start");
                })
                .Answer("Start Module", "OK")
                .Expect<dlgStartModule>(d =>
                {
                    Fill(d, "File source", Path.Combine(dir, "*.pdf"));
                    Fill(d, "Destination filename", Path.Combine(dir, "merged.pdf"));
                    Ui.Click(d, "Start");
                });
            _ui.Run(() => Ui.Click(_main, "tsbStartModule"));
            // Waits until one of the new sessions has finished.
            WaitFor(() => _api.Sessions.ListAll().Skip(sessions).Any(x => x.Status == ExecutionStatus.Finished));
            Assert.Equal(OBREZA.JobServer.Abstract.ExecutionOutcome.Succeeded, _api.Sessions.ListAll().Last().Outcome);
        });

        [Fact]
        public void TheFilterKeepsMatchingNodesByKindAndGroupsCollapseAndExpand() => OnConsole(() =>
        {
            var groupId = _api.Groups.Add("Nightly-" + _tag);
            SeedJob("Backup-" + _tag, groupId);
            SeedJob("Report-" + _tag, groupId);
            SeedJob("Backup-copy-" + _tag);
            StartAndConnect();
            var filter = Ui.Get<TextBox>(_main, "txtFilter");
            // The texts of this run's nodes, sorted, so the assertions do not depend on tree
            // order.
            string[] Visible() => AllNodes().Select(n => n.Text).Where(t => t.EndsWith(_tag)).OrderBy(t => t).ToArray();
            string[] Sorted(params string[] texts) => texts.OrderBy(t => t).ToArray();

            // Every term must occur in the node; a kind: prefix keeps a term to that kind of node,
            // and a node stays shown when one below it matches.
            filter.Text = "backup " + _tag;
            // Both jobs containing "backup" and the tag match; Nightly stays because its Backup
            // job matches, and Report is dropped.
            Assert.Equal(Sorted("Backup-" + _tag, "Backup-copy-" + _tag, "Nightly-" + _tag), Visible());
            filter.Text = "group:nightly-" + _tag;
            // A matching group keeps every job under it.
            Assert.Equal(Sorted("Backup-" + _tag, "Nightly-" + _tag, "Report-" + _tag), Visible());
            filter.Text = "job:report-" + _tag;
            Assert.Equal(Sorted("Nightly-" + _tag, "Report-" + _tag), Visible());
            // Matching is case-insensitive, and the matching server keeps the nodes below it,
            // loose jobs included.
            filter.Text = "server:" + Environment.MachineName.ToLower();
            Assert.Contains("Backup-copy-" + _tag, Visible());
            filter.Text = "";
            // With the filter cleared, the group and its three jobs are all back.
            Assert.Equal(4, Visible().Length);

            Menu("pbCollapseAll_Click");
            Assert.False(Node("Nightly-" + _tag).IsExpanded);
            Menu("pbExpandAll_Click");
            Assert.True(Node("Nightly-" + _tag).IsExpanded);
        });

        [Fact]
        public void ServerInformationLicenceNotificationsAboutAndTheSetupGuide() => OnConsole(() =>
        {
            StartAndConnect();
            Select(Environment.MachineName);
            _ui.Expect<dlgServerInfo>(d =>
            {
                // txtInfo lays out each entry as a padded label followed by its value.
                Assert.Contains("Version:      " + _api.GetInfo().Version, d.Controls["txtInfo"].Text);
                Ui.Click(d, "OK");
            });
            _ui.Run(() => Menu("menuServerInfo_Click"));

            // The key is refused with a "Save License Key" box, the dialog comes back, and Cancel
            // ends it.
            _ui.Expect<dlgLicenseKey>(d => { d.Controls["txtKey"].Text = "ABCD-1234"; Ui.Click(d, "OK"); })
                .Answer("Save License Key", "OK")
                .Expect<dlgLicenseKey>(d => Ui.Click(d, "Cancel"));
            _ui.Run(() => Menu("menuLicenseKey_Click"));
            // The limit stays at five, the same limit the enable test runs against.
            Assert.Equal(5, _api.GetInfo().MaxActiveJobDefinitions);

            _ui.Expect<dlgAbout>(d => { Assert.Contains(Ui.All(d), c => c.Text == "Version " + Utils.AppVersion); Ui.Click(d, "OK"); });
            _ui.Run(() => Menu("tsmHelpAbout_Click"));

            Menu("tsmServerSetupGuide_Click");
            var guide = _main.MdiChildren.OfType<frmServerSetupGuide>().Single();
            _ui.Expect<dlgNotificationSettings>(d =>
            {
                d.Controls["txtServer"].Text = "mail.local";
                d.Controls["txtFrom"].Text = "jobs@local";
                d.Controls["txtTo"].Text = "ops@local; boss@local";
                Ui.Click(d, "OK");
            });
            var link = Ui.All(guide).OfType<LinkLabel>().Single(l => l.Text.Contains("notifications"));
            // The link handler is called by reflection with the label's first link.
            _ui.Run(() => Ui.Call(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0])));
            var settings = _api.GetNotificationSettings();
            Assert.Equal("mail.local", settings.SmtpServer);
            Assert.Equal("ops@local; boss@local", settings.ToAddresses);
            // The non-link label whose Top equals the link's is the status on that row of the
            // guide.
            Assert.Equal("Done", Ui.All(guide).OfType<Label>().Single(l => !(l is LinkLabel) && l.Top == link.Top).Text);
        });

        [Fact]
        public void TheWindowMenuArrangesClosesAndResetsWindowsAndThePlacementIsKept()
        {
            var bounds = new System.Drawing.Rectangle(120, 90, 900, 650);
            OnConsole(() =>
            {
                StartAndConnect();
                Menu("tsmServerSetupGuide_Click");
                Select(Environment.MachineName);
                Menu("tsbMonitor_Click");
                // The setup guide and the monitor window.
                Assert.Equal(2, _main.MdiChildren.Length);
                Menu("tsmiCascade_Click");
                Assert.All(_main.MdiChildren, f => Assert.Equal(FormWindowState.Normal, f.WindowState));
                Menu("tsmiCloseAllWindows_Click");
                Assert.Empty(_main.MdiChildren);

                // A confirmation followed by a success box.
                _ui.Answer("Reset all saved window settings?", "Yes").Answer("Success", "OK");
                _ui.Run(() => Menu("tsmiResetSavedWindowSettings_Click"));
                Assert.Null(Registry.CurrentUser.OpenSubKey(WindowSettings.RegistryPath));
                _main.WindowState = FormWindowState.Normal;
                // Set after the reset and before the form closes, so the next OnConsole's new main
                // form must come up with these bounds.
                _main.Bounds = bounds;
            });
            OnConsole(() => Assert.Equal(bounds, _main.Bounds));
        }

        [Fact]
        public void AServerWithTheWrongMajorVersionIsRefused() => OnConsole(() =>
        {
            var info = _api.GetInfo();
            // A version with major part 0 is refused with an "Unable to Connect" box.
            info.Version = "0.9";
            _ui.Answer("Unable to Connect", "OK");
            _ui.Run(() => Program.ServerConnections.Add(_api, new ServerInfoEx(info, "localhost")));
            // The refused server leaves no connection behind.
            Assert.True(Program.ServerConnections.IsEmpty);
        });

        [Fact]
        public void AServerThatCanNoLongerBeReachedIsDisconnectedWithItsWindows() => OnConsole(() =>
        {
            StartAndConnect();
            Menu("tsmServerSetupGuide_Click");
            // Cuts the console's own connection, so the refresh that follows fails.
            Connected.Disconnect();
            Select(Environment.MachineName);
            _ui.Answer("Reload Server", "OK");
            _ui.Run(() => Menu("menuServerRefresh_Click"));
            // Removal may finish after the message box, so the test polls for the empty tree.
            WaitFor(() => Tree.Nodes.Count == 0);
            Assert.Empty(_main.MdiChildren);
            Assert.True(Program.ServerConnections.IsEmpty);
        });
    }

    /// <summary>
    /// Answers modal dialogs and message boxes in turn: each step waits for its form to be the
    /// topmost open form, then acts on it.
    /// </summary>
    internal sealed class ModalDriver : IDisposable
    {
        /// <summary>
        /// Only the head of the queue is tested, so steps are answered strictly in order and a
        /// later form waits for the ones before it.
        /// </summary>
        private readonly Queue<(Func<Form, bool> Match, Action<Form> Act)> _steps = new Queue<(Func<Form, bool>, Action<Form>)>();

        /// <summary>
        /// A Windows Forms timer ticks on the message loop of the thread that made it, nested modal
        /// loops included; that is what lets it act while ShowDialog blocks.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 50 };

        /// <summary>
        /// The first exception from a step or from the timeout, rethrown by Run.
        /// </summary>
        private Exception _error;

        /// <summary>
        /// The modal form with no step that has been topmost since _waitingSince.
        /// </summary>
        private Form _waitingOn;

        /// <summary>
        /// True from the moment a step is taken off the queue until its posted action starts; ticks
        /// do nothing meanwhile, and Run keeps waiting.
        /// </summary>
        private bool _pending;

        private DateTime _waitingSince;

        public ModalDriver()
        {
            _timer.Tick += (s, e) =>
            {
                // The last visible form in Application.OpenForms is taken as the topmost one.
                var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (_pending)
                {
                    return;
                }
                if (_steps.Count > 0 && top != null && _steps.Peek().Match(top))
                {
                    // Acted on after the tick, so a dialog that the step opens runs its own loop
                    // while this timer goes on ticking.
                    var act = _steps.Dequeue().Act;
                    _pending = true;
                    top.BeginInvoke(new Action(() =>
                    {
                        _pending = false;
                        try
                        {
                            act(top);
                        }
                        catch (Exception ex)
                        {
                            // Stored instead of thrown, so the exception does not escape from a
                            // message loop; Run reports it.
                            _error = ex;
                        }
                    }));
                }
                else if (top != null && top.Modal)
                {
                    // A dialog that no step answers is closed after a while, so the test fails
                    // instead of waiting for ever.
                    if (!ReferenceEquals(top, _waitingOn))
                    {
                        _waitingOn = top;
                        _waitingSince = DateTime.Now;
                    }
                    else if (DateTime.Now - _waitingSince > TimeSpan.FromSeconds(10))
                    {
                        // Keeps the first error; closing the form ends its modal loop so the test
                        // can go on and fail.
                        _error = _error ?? new Exception("Unexpected dialog " + top.GetType().Name + " \"" + top.Text + "\"");
                        top.Close();
                    }
                }
            };
            _timer.Start();
        }

        /// <summary>
        /// A dialog of type T, acted on once ready (when given) holds.
        /// </summary>
        public ModalDriver Expect<T>(Action<T> act, Func<T, bool> ready = null) where T : Form
        {
            // Matches only a form of type T that also meets ready when given; the act receives it
            // cast to T.
            _steps.Enqueue((f => f is T t && (ready == null || ready(t)), f => act((T)f)));
            return this;
        }

        /// <summary>
        /// Any form that matches, such as the file dialog or a form the console builds in code.
        /// </summary>
        public ModalDriver ExpectForm(Func<Form, bool> match, Action<Form> act)
        {
            _steps.Enqueue((match, act));
            return this;
        }

        /// <summary>
        /// A message box whose caption holds the text, answered with the button.
        /// </summary>
        public ModalDriver Answer(string caption, string button)
        {
            // Matched by a type name containing "MessageBox" and a caption containing the text,
            // then answered by clicking the named button.
            _steps.Enqueue((f => f.GetType().Name.Contains("MessageBox") && f.Text.Contains(caption), f => Ui.Click(f, button)));
            return this;
        }

        /// <summary>
        /// Runs the action; the expected forms must all have come and been answered by the end.
        /// </summary>
        public void Run(Action action)
        {
            // When the action opens a modal form it returns only after that form closes, with the
            // timer running steps in the meantime.
            action();
            // Allows up to 100 × 50 ms, about five more seconds, for steps still queued or
            // pending, such as a box raised by work posted later.
            for (var i = 0; i < 100 && (_steps.Count > 0 || _pending); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            // One last pump so that a posted action finishes before the checks.
            Application.DoEvents();
            if (_error != null) throw new Exception("A dialog step failed", _error);
            Assert.True(_steps.Count == 0, _steps.Count + " expected dialog(s) did not come");
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }

    internal static class Ui
    {
        /// <summary>
        /// Instance members of any visibility.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Runs the action on a new STA thread and rethrows what it threw.
        /// </summary>
        public static void OnUiThread(Action action)
        {
            Exception error = null;
            var thread = new System.Threading.Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // The thread is set to STA before it starts, as WinForms needs for dialogs and the
            // clipboard.
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                // Rethrown with its original stack trace kept.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public static T Get<T>(object owner, string field)
        {
            // A type's private fields do not show up through a derived type, so each base type is
            // searched in turn.
            for (var t = owner.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Any);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        public static void Set(object owner, string field, object value)
        {
            for (var t = owner.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Any);
                if (f != null)
                {
                    f.SetValue(owner, value);
                    return;
                }
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        public static object Call(object owner, string method, params object[] args)
        {
            for (var t = owner.GetType(); t != null; t = t.BaseType)
            {
                // Takes the first method with that name and parameter count; argument types are
                // not checked, so overloads with the same count go to whichever comes first.
                var m = t.GetMethods(Any).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                // Invoke wraps an exception thrown by the method in a TargetInvocationException.
                if (m != null) return m.Invoke(owner, args);
            }
            throw new MissingMethodException(owner.GetType().Name, method);
        }

        /// <summary>
        /// Clicks the button or tool strip item found by its text or name.
        /// </summary>
        public static void Click(Control root, string textOrName)
        {
            if (root is Form f)
            {
                // On a form, a non-public field with that name on the form's own type is tried
                // first as a tool strip item, such as tsbConnectServer.
                var item = f.GetType().GetField(textOrName, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) as ToolStripItem;
                if (item != null)
                {
                    item.PerformClick();
                    return;
                }
            }
            // Otherwise the first button found whose name or text matches, with '&' removed from
            // the text.
            var button = All(root).OfType<Button>().FirstOrDefault(b => b.Name == textOrName || b.Text.Replace("&", "") == textOrName);
            Assert.True(button != null, "No button " + textOrName + " on " + root.Text);
            button.PerformClick();
        }

        /// <summary>
        /// Depth-first over all nested controls, so buttons inside panels or group boxes are found
        /// too.
        /// </summary>
        public static IEnumerable<Control> All(Control root) =>
            root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
