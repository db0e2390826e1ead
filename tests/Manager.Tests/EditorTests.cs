/*
 * Drives the job manager's main window, its job editor and its job definition list as a user
 * would, then checks the result both in the windows and on a job server at localhost. Before a
 * test clicks something that opens modal dialogs, it queues a way to recognise each dialog and the
 * answer to give it. A WinForms timer polls the open forms and answers the queue's head once its
 * form appears. The constructor connects to the server, registers it with
 * Program.ServerConnections and empties it of jobs. Dispose closes the windows and removes every
 * job and connection again. Pump and WaitFor run the message loop with bounded waits, so a dialog
 * that never comes fails the test rather than hanging it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OBREZA.JobServer.Manager.App;
using OBREZA.JobServer.Model;
using Xunit;
using JobServer = OBREZA.JobServer.Api.JobServer;
using Timer = System.Windows.Forms.Timer;

namespace Manager.Tests
{
    /// <summary>
    /// The job editor and the job definition list, driven as a user would: through the main
    /// window's server connections, the toolbar buttons, and the modal dialogs they open.
    /// </summary>
    public class EditorTests : IDisposable
    {
        private readonly frmMain _main;
        private readonly JobServer _js;
        /// <summary>
        /// Kept in step with _matches: entry n of _matches recognises the form that entry n here
        /// answers, so Answer calls must come in the order the dialogs will open.
        /// </summary>
        private readonly Queue<Action<Form>> _answers = new Queue<Action<Form>>();
        private readonly Queue<Func<Form, bool>> _matches = new Queue<Func<Form, bool>>();
        /// <summary>
        /// A System.Windows.Forms.Timer ticks on the UI thread only while messages are pumped,
        /// which includes the loop of a modal dialog; that is how answers arrive while a
        /// PerformClick is still blocked in ShowDialog.
        /// </summary>
        private readonly Timer _answerer = new Timer { Interval = 50 };

        public EditorTests()
        {
            _answerer.Tick += (s, e) =>
            {
                // Only the head of the queue is tried, so a dialog that matches a later entry
                // waits until the earlier ones have been answered.
                if (_matches.Count == 0) return;
                // The last visible match in OpenForms is taken, so a dialog opened on top of
                // another of the same kind gets the answer.
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && _matches.Peek()(f));
                // Nothing matches yet; the next tick, 50 ms later, tries again.
                if (form == null) return;
                _matches.Dequeue();
                // Both queues lose their head together, before the answer runs.
                var answer = _answers.Dequeue();
                // Run after this tick, so that a dialog the answer opens gets answered too.
                form.BeginInvoke(new Action(() => answer(form)));
            };
            _answerer.Start();

            _main = Program.CreateMainForm(new string[0]);
            _main.Show();
            _js = new JobServer("localhost");
            // Registering the connection is what lets the ServerConnections calls in the tests
            // open editors for this server.
            Program.ServerConnections.Add(_js, new ServerInfoEx(_js.GetInfo(), "localhost"));
            // Starting from an empty server lets the tests use Single and exact row lists over
            // everything ListAll returns.
            DeleteAllJobs();
        }

        public void Dispose()
        {
            foreach (var child in _main.MdiChildren.OfType<FormBase>())
            {
                child.EncounteredAuthOrConnectError = true;
                child.Close();
            }
            _main.Close();
            // Deleted again after the windows close; DeleteAllJobs takes over any lock an editor
            // still holds.
            DeleteAllJobs();
            // Removes every connection on the server, not only those a test added.
            foreach (var c in _js.Connections.ListAll()) _js.Connections.Delete(c.Id);
            _js.Disconnect();
            _answerer.Dispose();
            // The timer is gone by now, so any answer left in the queue is never used; Pump then
            // waits at most 1 s before its last DoEvents.
            Pump();
        }

        // ---- the jobs ----

        [Fact]
        public void NewJob_IsSavedWithItsSettings_AndStandsInTheTree()
        {
            // Opens a new editor as an MDI child of _main, which Editor() then finds.
            Program.ServerConnections.CreateNewJobDefinition(_js);
            var editor = Editor();
            Get<TextBox>(editor, "txtName").Text = "ET New";
            Get<TextBox>(editor, "txtDescription").Text = "Copies the reports";
            Get<CheckBox>(editor, "chkEnabled").Checked = false;
            Get<CheckBox>(editor, "chkNotifyOnSuccess").Checked = true;
            Get<CheckBox>(editor, "chkNotifyOnFailure").Checked = true;
            // Entered as 600 and asserted below as 600000 ms, so the box holds seconds (600 ×
            // 1000).
            Get<NumericUpDown>(editor, "numMaxRunTime").Value = 600;
            Get<ComboBox>(editor, "cboExceedingAction").SelectedItem = "Abort the job";

            // Two parameters named alike are refused; the second is then renamed.
            Answer<dlgJobParameters>(d =>
            {
                var grid = Get<DataGridView>(d, "gridParameters");
                grid.Rows.Add("Folder", "/tmp/in");
                // Differs from "Folder" only in case, and the message box queued next shows that
                // the dialog refuses it.
                grid.Rows.Add("folder", "/tmp/out");
                ClickOk(d);
            });
            AnswerMessageBox(DialogResult.OK);
            // This second answer for dlgJobParameters renames the row "folder" to "Target", after
            // which OK is accepted.
            Answer<dlgJobParameters>(d =>
            {
                Get<DataGridView>(d, "gridParameters").Rows.Cast<DataGridViewRow>().Single(x => "folder".Equals(x.Cells[0].Value)).Cells[0].Value = "Target";
                ClickOk(d);
            });
            // A plain Button, not a toolbar item, so Click is not used and the queue is not
            // checked for leftovers here; the three queued answers run inside this call.
            Get<Button>(editor, "btnDefineParameters").PerformClick();
            Assert.Equal("Folder, Target", Get<Label>(editor, "lblParameterList").Text);

            // The schedule needs a day when days are chosen one by one.
            Answer<dlgJobTimerConfig>(d =>
            {
                Get<ComboBox>(d, "cboDays").SelectedItem = "Selected days";
                ClickOk(d);
            });
            AnswerMessageBox(DialogResult.OK);
            Answer<dlgJobTimerConfig>(d =>
            {
                Get<CheckBox>(d, "chkMonday").Checked = true;
                Get<CheckBox>(d, "chkWednesday").Checked = true;
                // Today plus 8.5 hours is 08:30; only the time of day is checked, as StartTime at
                // the end.
                Get<DateTimePicker>(d, "datStart").Value = DateTime.Today.AddHours(8.5);
                ClickOk(d);
            });
            // Choosing trigger 1 opens dlgJobTimerConfig; its queued answers run inside this
            // assignment, so the description already reflects Monday, Wednesday and 08:30.
            Get<ComboBox>(editor, "cboTrigger").SelectedIndex = 1;
            Assert.Equal("Every Monday, Wednesday at 08:30", Get<Label>(editor, "lblRecurDesc").Text);

            Click(editor, "tsbSave");

            var job = _js.Jobs.ListAll().Single(x => x.Name == "ET New");
            Assert.Equal("Copies the reports", job.Description);
            Assert.False(job.IsEnabled);
            // The two notify boxes become flags combined in one value.
            Assert.Equal(NotifyOutcome.Success | NotifyOutcome.Failure, job.NotifyOnOutcome);
            Assert.Equal(600000, job.MaxAllowedRunTimeInMs);
            Assert.Equal(DefinitionActionOnRunTimeExceed.Abort, job.ActionOnRunTimeExceed);
            Assert.Equal(1, job.TriggerModuleId);
            Assert.Equal(new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Wednesday }, job.Recurrence.Days);
            Assert.Equal(new TimeSpan(8, 30, 0), job.Recurrence.StartTime);
            // Parameters keep the grid's order, with the renamed row saved as Target.
            Assert.Equal(new[] { "Folder=/tmp/in", "Target=/tmp/out" }, job.Parameters.Select(p => p.Name + "=" + p.Value));
            Assert.Contains("ET New", TreeTexts());
        }

        [Fact]
        public void Steps_AreAddedEditedDuplicatedMovedDisabledAndDeleted()
        {
            Program.ServerConnections.CreateNewJobDefinition(_js);
            var editor = Editor();
            Get<TextBox>(editor, "txtName").Text = "ET Steps";
            var grid = Get<DataGridViewEx>(editor, "gridSteps");

            // A step needs a module; the required destination is left empty at first.
            var masked = false;
            var changes = 0;
            // The first OK comes with no module chosen and is refused by a message box; the next
            // answer picks the module.
            Answer<dlgJobStep>(ClickOk);
            AnswerMessageBox(DialogResult.OK);
            Answer<dlgJobStep>(d =>
            {
                var module = Get<ComboBox>(d, "cboModule");
                // A password stays masked in its box, even one too long for it, with no pop-up
                // that shows it in clear text; the editor tells of the change.
                module.SelectedItem = module.Items.Cast<ComboBoxItem>().Single(x => x.Text == "[PDF] Password Maintenance");
                // Value finds the StringEditor whose parameter is NewUserPassword.
                var password = Value(d, "NewUserPassword");
                password.TextChanged += (s, e) => changes++;
                // 100 characters, to show a long value switches the box neither to multi-line nor
                // to a pop-up editor.
                password.Text = new string('p', 100);
                // Gives a pop-up the chance to open before OpenForms is checked.
                Application.DoEvents();
                // A pop-up would be a form titled with the parameter's caption followed by " - ".
                masked = password.PasswordChar == '*' && !password.Multiline
                    && !Application.OpenForms.Cast<Form>().Any(f => f.Text.StartsWith(password._parameterDef.Caption + " - "));
                // After the switch to Merge, changes must still be 1: TextChanged fired once for
                // the 100-character value.
                module.SelectedItem = module.Items.Cast<ComboBoxItem>().Single(x => x.Text == "[PDF] Merge");
                // DestinationFilename stays empty, which is the single error counted below.
                Value(d, "FileSource").Text = "/tmp/a.pdf";
                ClickOk(d);
            });
            Click(editor, "tsbStepNew");
            Assert.True(masked);
            Assert.Equal(1, changes);

            var errors = Item<ToolStripDropDownButton>(editor, "tsbdErrors");
            Assert.True(errors.Visible);
            // While the error stands, the dropdown shows its count and Save is disabled.
            Assert.Equal("1 Error", errors.Text);
            Assert.False(Item<ToolStripItem>(editor, "tsbSave").Enabled);
            errors.ShowDropDown();
            Assert.Contains("Destination filename", errors.DropDownItems[0].Text);
            errors.HideDropDown();

            Answer<dlgJobStep>(d =>
            {
                Assert.Equal("/tmp/a.pdf", Value(d, "FileSource").Text);
                // The {{#StepNumber}} placeholder is saved verbatim, as the last assertion shows.
                Value(d, "DestinationFilename").Text = "/tmp/out_{{#StepNumber}}.pdf";
                ClickOk(d);
            });
            Click(editor, "tsbEditStep");
            Assert.False(errors.Visible);
            Assert.True(Item<ToolStripItem>(editor, "tsbSave").Enabled);

            // Duplicating also opens the step dialog; OK accepts the copy, named "Merge - Copy".
            Answer<dlgJobStep>(ClickOk);
            Click(editor, "tsbDuplicateStep");
            Assert.Equal(new[] { "Merge", "Merge - Copy" }, StepNames(grid));

            Click(editor, "tsbEnabledStep");
            // Row 1 is the copy, so the duplicate is the current row after tsbDuplicateStep.
            Assert.False(((StepDto)grid.Rows[1].DataBoundItem).IsEnabled);

            Click(editor, "tsbMoveUpStep");
            Assert.Equal(new[] { "Merge - Copy", "Merge" }, StepNames(grid));
            Click(editor, "tsbMoveDownStep");
            Assert.Equal(new[] { "Merge", "Merge - Copy" }, StepNames(grid));

            // Yes confirms deleting the current step, the copy.
            AnswerMessageBox(DialogResult.Yes);
            Click(editor, "tsbDeleteStep");
            Assert.Equal(new[] { "Merge" }, StepNames(grid));

            Get<CheckBox>(editor, "chkEnabled").Checked = false;
            Click(editor, "tsbSave");
            // Single: exactly one step reached the server.
            var step = _js.Jobs.ListAll().Single(x => x.Name == "ET Steps").Steps.Single();
            Assert.Equal("/tmp/out_{{#StepNumber}}.pdf", step.Parameters.Single(p => p.Name == "DestinationFilename").Value);
        }

        [Fact]
        public void ExistingJob_IsLocked_Saved_Cancelled_Deleted_AndShowsItsHistoryAndStatistics()
        {
            var id = AddJob("ET Existing", true);
            _js.Jobs.StartJob(id, null);
            // Polls until the stats give an average run time, meaning the started run has
            // finished.
            WaitFor(() => _js.Jobs.GetStats(id, 30).AverageRunTimeInSeconds.HasValue);

            Program.ServerConnections.EditJobDefinition(_js, id);
            var editor = Editor();
            Assert.NotEqual("<unknown>", Get<Label>(editor, "capLastRunDate").Text);
            // The average is filled in after the editor opens, showing "loading..." until then.
            WaitFor(() => Get<Label>(editor, "capAvgRun").Text != "loading...");
            Assert.Equal("0s", Get<Label>(editor, "capAvgRun").Text);

            // A second editor finds the lock: declining to override opens it read-only.
            AnswerMessageBox(DialogResult.No);
            // Built directly rather than through ServerConnections; OkToShow still holds after the
            // No answer.
            var second = new frmJobDefinition(_js, id);
            Assert.True(second.OkToShow);
            second.Show();
            Pump();
            Assert.False(Item<ToolStripItem>(second, "tsbSave").Enabled);
            Assert.False(Get<TextBox>(second, "txtName").Enabled);
            second.Close();

            // Cancel asks to save; No leaves the job as it was and gives up the lock.
            Get<TextBox>(editor, "txtName").Text = "ET Existing v2";
            // No to the save question, so the rename never reaches the server.
            AnswerMessageBox(DialogResult.No);
            Click(editor, "tsbCancel");
            Assert.True(editor.IsDisposed);
            Assert.Equal("ET Existing", _js.Jobs.FindById(id).Name);

            Program.ServerConnections.EditJobDefinition(_js, id);
            editor = Editor();
            Get<TextBox>(editor, "txtDescription").Text = "changed";
            // Saving asks nothing, so no answer is queued.
            Click(editor, "tsbSave");
            Assert.Equal("changed", _js.Jobs.FindById(id).Description);

            Program.ServerConnections.EditJobDefinition(_js, id);
            editor = Editor();
            Click(editor, "tsbHistory");
            // The history window's Tag names the job by server and id; Assert.Equal compares the
            // identifiers with Equals.
            Assert.Equal(new JobUniqueIdentifier(_js, id), _main.MdiChildren.OfType<frmExecutionHistory>().Single().Tag);

            AnswerMessageBox(DialogResult.Yes);
            Click(editor, "tsbDelete");
            Assert.Null(_js.Jobs.FindById(id));
        }

        [Fact]
        public void JobDefinitionList_SortsAndActsOnTheSelectedJob_WithJobsInErrorInRed()
        {
            var a = AddJob("ET A", false);
            // An AD connection (type 2) that job B's step will name.
            var conn = new ConnectionDtoForView { Name = "et-ad", ConnectionTypeId = 2, Value = "Domain=x;UserName=u;Password=p" };
            _js.Connections.Add(conn);
            var b = AddJob("ET B", false, "et-ad");
            // Deleting the connection after B is added leaves B naming a connection that no longer
            // exists, which makes it a job in error.
            _js.Connections.Delete(_js.Connections.ListAll().Single(x => x.Name == "et-ad").Id);

            _main.LaunchMDI<frmJobDefinitionDetails>(_js, () => new frmJobDefinitionDetails(_js), _js);
            var list = _main.MdiChildren.OfType<frmJobDefinitionDetails>().Single();
            var grid = Get<DataGridViewEx>(list, "gridMain");

            // By GroupAndName descending, B comes before A, so row 0 is the job in error.
            grid.Sort(grid.Columns["GroupAndName"], ListSortDirection.Descending);
            Assert.Equal(new[] { "ET B", "ET A" }, Rows(grid).Select(x => x.Dto.Name));
            Assert.Equal(ColorScheme.JobDefTextError, ForeColor(grid, 0));
            Assert.Equal(ColorScheme.JobDefTextNormal, ForeColor(grid, 1));

            // A job with errors can be neither enabled nor started.
            Select(grid, 0);
            Assert.False(Item<ToolStripItem>(list, "tsbEnableDisable").Enabled);
            Assert.False(Item<ToolStripItem>(list, "tsbStart").Enabled);

            Select(grid, 1);
            // Row 1 is A, which toggles from disabled to enabled.
            Click(list, "tsbEnableDisable");
            Assert.True(_js.Jobs.FindById(a).IsEnabled);

            // Matched by type name, and confirmed with OK.
            Answer<Form>(f => f.GetType().Name == "dlgStartJob", ClickOk);
            Click(list, "tsbStart");
            WaitFor(() => _js.Jobs.FindById(a).LastRunDate.HasValue);

            // Never-run jobs sort first by last run date, and the list keeps its sort on reload.
            Program.ServerConnections.Updated(_js);
            grid.Sort(grid.Columns["LastRunDate"], ListSortDirection.Ascending);
            Program.ServerConnections.Updated(_js);
            Pump();
            Assert.Equal(new[] { "ET B", "ET A" }, Rows(grid).Select(x => x.Dto.Name));

            Select(grid, 1);
            Click(list, "tsbEdit");
            Assert.Equal(new JobUniqueIdentifier(_js, a), Editor().Tag);
            // No answer queued: cancelling an unchanged editor asks nothing.
            CloseEditor(Editor(), null);

            Click(list, "tsbDuplicate");
            Assert.Equal("ET A - Copy", Get<TextBox>(Editor(), "txtName").Text);
            // The unsaved copy asks to be saved on cancel; No discards it.
            CloseEditor(Editor(), DialogResult.No);

            Click(list, "tsbNew");
            Assert.StartsWith("Unnamed", Get<TextBox>(Editor(), "txtName").Text);
            CloseEditor(Editor(), null);

            Click(list, "tsbHistory");
            Assert.Equal(new JobUniqueIdentifier(_js, a), _main.MdiChildren.OfType<frmExecutionHistory>().Single().Tag);

            // Row 0 is B; after the confirmed delete it is gone from the server and from the list.
            Select(grid, 0);
            AnswerMessageBox(DialogResult.Yes);
            Click(list, "tsbDelete");
            Assert.Null(_js.Jobs.FindById(b));
            Assert.Equal(new[] { "ET A" }, Rows(grid).Select(x => x.Dto.Name));
        }

        // ---- helpers ----

        /// <summary>
        /// A job with one PDF merge step, added on the server; the step names a connection when
        /// one is given.
        /// </summary>
        private long AddJob(string name, bool enabled, string connection = null)
        {
            var modules = _js.Modules.ListAll();
            // Single fails the test unless exactly one module is named Merge.
            var merge = modules.Single(x => x.Name == "Merge");
            var step = new StepDto { Name = "Merge", IsEnabled = true, ExecutionModuleId = merge.Id };
            step.Parameters.Add(new Parameter { Name = "FileSource", Value = "/nonexistent/a.pdf" });
            step.Parameters.Add(new Parameter { Name = "DestinationFilename", Value = "/nonexistent/b.pdf" });
            if (connection != null) step.Parameters.Add(new Parameter { Name = "ADConnection", Value = connection });
            var job = new JobDtoForAddOrUpdate(new JobDtoForView { Name = name, IsEnabled = enabled });
            job.AddStep(step);
            return _js.Jobs.Add(job);
        }

        private void DeleteAllJobs()
        {
            foreach (var job in _js.Jobs.ListAll())
            {
                // A lock that a closed editor left is taken over and given up first.
                var token = Guid.Empty;
                // Overriding with true returns a lock token in token, which CancelEdit needs to
                // give the lock up before Delete.
                _js.Jobs.BeginEdit(job.Id, ref token, true);
                _js.Jobs.CancelEdit(job.Id, token);
                _js.Jobs.Delete(job.Id);
            }
        }

        private frmJobDefinition Editor()
        {
            Pump();
            // Pump first lets an editor opened by the last action appear; disposed editors that
            // still show in MdiChildren are skipped.
            return _main.MdiChildren.OfType<frmJobDefinition>().Last(x => !x.IsDisposed);
        }

        private void CloseEditor(frmJobDefinition editor, DialogResult? answer)
        {
            // Queued before the click, since the prompt is modal and the click does not return
            // until it is answered.
            if (answer.HasValue) AnswerMessageBox(answer.Value);
            Click(editor, "tsbCancel");
            Assert.True(editor.IsDisposed);
        }

        /// <summary>
        /// Matches by "is T", so a subclass of T is answered too.
        /// </summary>
        private void Answer<T>(Action<T> act) where T : Form => Answer<Form>(f => f is T, f => act((T)f));

        private void Answer<T>(Func<Form, bool> match, Action<T> act) where T : Form
        {
            _matches.Enqueue(match);
            _answers.Enqueue(f => act((T)f));
        }

        /// <summary>
        /// Matched by type name; setting DialogResult on a modal form closes it with that result.
        /// </summary>
        private void AnswerMessageBox(DialogResult result) =>
            Answer<Form>(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = result);

        private static void ClickOk(Form dialog) => Get<Button>(dialog, "btnOk").PerformClick();

        /// <summary>
        /// Clicks a toolbar button; the dialogs it opens are answered in turn.
        /// </summary>
        private void Click(Form form, string name)
        {
            // PerformClick returns only once every modal dialog it opened has closed.
            Item<ToolStripItem>(form, name).PerformClick();
            Pump();
            // Every queued answer must have been used, so a dialog that did not open fails here.
            Assert.Empty(_matches);
        }

        private void Pump()
        {
            // Up to 40 × 25 ms, about 1 s, while answers remain, then one last DoEvents even with
            // an empty queue.
            for (int i = 0; i < 40 && _matches.Count > 0; i++)
            {
                Application.DoEvents();
                Thread.Sleep(25);
            }
            Application.DoEvents();
        }

        private void WaitFor(Func<bool> condition)
        {
            // Up to 200 × 25 ms, about 5 s; the condition is checked once more so a timeout fails
            // the test.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(25);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Every descendant, depth first, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// First throws when no control of that type and name exists, failing the test.
        /// </summary>
        private static T Get<T>(Control parent, string name) where T : Control => All(parent).OfType<T>().First(x => x.Name == name);

        /// <summary>
        /// Only top-level items of each ToolStrip are searched, not items inside dropdowns.
        /// </summary>
        private static T Item<T>(Control parent, string name) where T : ToolStripItem =>
            All(parent).OfType<ToolStrip>().SelectMany(x => x.Items.OfType<T>()).First(x => x.Name == name);

        /// <summary>
        /// The text editor of the parameter of that name in a step dialog.
        /// </summary>
        private static StringEditor Value(Form dialog, string parameter) =>
            All(dialog).OfType<StringEditor>().First(x => x._parameterDef.Name == parameter);

        private static string[] StepNames(DataGridView grid) => grid.Rows.Cast<DataGridViewRow>().Select(x => ((StepDto)x.DataBoundItem).Name).ToArray();

        private static IEnumerable<frmJobDefinitionDetails.MyJobDef> Rows(DataGridView grid) =>
            grid.Rows.Cast<DataGridViewRow>().Select(x => (frmJobDefinitionDetails.MyJobDef)x.DataBoundItem);

        private static void Select(DataGridView grid, int row)
        {
            grid.CurrentCell = grid.Rows[row].Cells[1];
            grid.Rows[row].Selected = true;
        }

        private static System.Drawing.Color? ForeColor(DataGridViewEx grid, int row) =>
            grid.DetermineCellForeColor(new DataGridViewCellFormattingEventArgs(1, row, null, typeof(string), new DataGridViewCellStyle()));

        private IEnumerable<string> TreeTexts()
        {
            // A local recursive function that flattens the tree, each node before its children.
            IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
            return Nodes(Get<TreeView>(_main, "treeView").Nodes).Select(n => n.Text);
        }
    }
}
