/*
 * UI tests that drive the job server manager's windows on one UI thread against a job server on
 * localhost, with jobs run on that server so the windows have data to show. Each test body runs
 * inside OnConsole, which creates and shows the main form, registers the server connection and
 * points the WinForms synchronization context at the main form, then restores it and closes every
 * window afterwards. AddJob records each job it creates in _jobs so that Dispose deletes it.
 * RunAndWait starts a job and polls the server's sessions until a new finished one appears.
 * Dialogs are handled by registering Expect and Answer on the ModalDriver before calling Run with
 * the action that opens them. Pump and WaitFor turn the message loop so the windows can reload
 * between actions and assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using OBREZA.Core.UI.WinForms;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Api;
using OBREZA.JobServer.Manager.App;
using OBREZA.JobServer.Manager.App.Forms;
using OBREZA.JobServer.Model;
using Xunit;
using JobServer = OBREZA.JobServer.Api.JobServer;

namespace Manager.Tests
{
    /// <summary>
    /// The log, execution history, monitor, global parameter, connection and module windows,
    /// opened from the main window's toolbar and tree against the job server stand-in, with jobs
    /// run on it so that there is something to show.
    /// </summary>
    public class WindowsTests : IDisposable
    {
        /// <summary>
        /// Module guid used to look up the Merge module's id for MergeStep and to count the jobs
        /// that use it.
        /// </summary>
        private static readonly Guid MergeGuid = new Guid("94226582-EFDE-44FF-8A2C-79937A7F8D9D");

        /// <summary>
        /// Module guid of the step in the Monitor test's slow job.
        /// </summary>
        private static readonly Guid FindOnS3Guid = new Guid("927046E4-49A5-4AEB-8426-73C69FD475E3");

        /// <summary>
        /// One connection per test instance, shared by the setup calls and the console's connection
        /// list; Dispose disconnects it.
        /// </summary>
        private readonly JobServer _js = new JobServer("localhost");

        /// <summary>
        /// Six hex characters from a fresh guid, appended to every job, connection, parameter and
        /// file name, so a run's records can be found by name and do not collide with other runs on
        /// the same server.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Ids of the jobs made through AddJob, deleted one by one in Dispose. The Monitor test
        /// deletes its slow job itself and takes its id out of this list first.
        /// </summary>
        private readonly List<long> _jobs = new List<long>();

        /// <summary>
        /// Created in OnConsole for each test; the helpers click its toolbar, search its tree and
        /// read its MDI children.
        /// </summary>
        private frmMain _main;

        /// <summary>
        /// Assigned by OnConsole's using block and disposed when the test body and its cleanup have
        /// finished.
        /// </summary>
        private ModalDriver _ui;

        public void Dispose()
        {
            // xUnit disposes each test's instance after the test, so every job the test added is
            // removed after OnConsole has already closed the windows that showed it.
            _jobs.ForEach(_js.Jobs.Delete);
            _js.Disconnect();
        }

        /// <summary>
        /// Runs the test in the console, started as Program starts it and connected to this
        /// machine's server, on one thread with its windows.
        /// </summary>
        private void OnConsole(Action test) => Ui.OnUiThread(() =>
        {
            // The driver lives for the whole test; the finally block closes the forms before the
            // driver is disposed.
            using (_ui = new ModalDriver())
            {
                // An empty argument array starts the console as if no command line arguments were
                // given.
                _main = Program.CreateMainForm(new string[0]);
                _main.Show();
                // The connection is added under the name "localhost", with info read live from the
                // server, so that windows opened from the toolbar and tree have a server to work
                // against.
                Program.ServerConnections.Add(_js, new ServerInfoEx(_js.GetInfo(), "localhost"));
                // Mono's WindowsFormsSynchronizationContext posts through one control, made on the
                // first thread of the process that made a control; the monitor's BackgroundWorker
                // completes through it, so for this test it is one of this thread.
                var invoke = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic);
                // The previous value is kept so the finally block can restore it. If the field is
                // not found, invoke is null, the ?. calls do nothing and the test runs with the
                // default context.
                var previous = invoke?.GetValue(null);
                invoke?.SetValue(null, _main);
                try
                {
                    test();
                }
                finally
                {
                    invoke?.SetValue(null, previous);
                    // Children are closed first so that no MDI window outlives the main form.
                    foreach (var form in _main.MdiChildren)
                    {
                        form.Close();
                    }
                    _main.Close();
                }
            }
        });

        // ---- the jobs ----

        [Fact]
        public void Log_PagesFiltersRefreshesAndShowsAnEntrysDetails() => OnConsole(() =>
        {
            // A merge of 300 missing files of a folder writes two entries for each, so the log
            // holds more than one page of 500.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "log" + _tag));
            // Three hundred paths inside a folder that exists but is empty, so every file is
            // missing.
            var files = string.Join("\n", Enumerable.Range(0, 300).Select(i => Path.Combine(dir.FullName, i + ".pdf")));
            // "Debug" is passed as the step's LogOutputLevel; the job is run to completion before
            // the folder is deleted.
            RunAndWait(AddJob("Log " + _tag, MergeStep(files, "Debug")));
            dir.Delete();

            var log = Open<frmJobLog>("tsbViewLog");
            var grid = Grid(log);
            // A window of one day on each side of today, so every entry written by this test falls
            // inside it.
            var today = new LogFilter { DateFrom = DateTime.Today.AddDays(-1), DateTo = DateTime.Today.AddDays(1) };
            long total = 0;
            long? anchor = null;
            // The server's own list for the same window; the test compares its count and its order
            // with the grid's rows.
            var expected = _js.Log.ListByFilter(today, ref total, ref anchor, 0, null);
            // The failure message carries both counts, so a short grid can be told apart from a
            // short server list.
            Assert.True(grid.RowCount > 500, "rows " + grid.RowCount + " of " + expected.Count);
            Assert.Equal(expected.Count, grid.RowCount);
            // Row 550 comes from the second page.
            Assert.Equal(expected[550].Message, grid.Rows[550].Cells["Message"].Value);

            // Pick toggles an item's tick, so the second Pick of each item further down removes
            // the filter again and the full count comes back.
            Pick(Ui.Get<MultiSelectDropDown>(log, "drpLevel"), "Error");
            Assert.Equal(expected.Count(e => e.Level == LogEntryLevel.Error), grid.RowCount);
            Pick(Ui.Get<MultiSelectDropDown>(log, "drpType"), "Step");
            Assert.Equal(expected.Count(e => e.Level == LogEntryLevel.Error && e.EntryType == LogEntryType.Step), grid.RowCount);
            Pick(Ui.Get<MultiSelectDropDown>(log, "drpType"), "Step");
            Pick(Ui.Get<MultiSelectDropDown>(log, "drpLevel"), "Error");
            Assert.Equal(expected.Count, grid.RowCount);

            // A From after To moves To along; a day without entries leaves the grid empty.
            var datFrom = Ui.Get<DateTimePicker>(log, "datFrom");
            // From is set past To, which is one day ahead, so the window must move To to keep the
            // range valid.
            datFrom.Value = DateTime.Today.AddDays(2);
            Assert.Equal(DateTime.Today.AddDays(2), Ui.Get<DateTimePicker>(log, "datTo").Value.Date);
            Assert.Equal(0, grid.RowCount);
            datFrom.Value = DateTime.Today.AddDays(-1);
            // Restores a range that covers today, so the full list shows again.
            Ui.Get<DateTimePicker>(log, "datTo").Value = DateTime.Today;
            Assert.Equal(expected.Count, grid.RowCount);

            // Entries written since stay out of the pages until F5.
            RunAndWait(AddMergeJob("Log again " + _tag, "/nonexistent/" + _tag + ".pdf"));
            // The grid keeps its loaded pages, so the new run's entries are not there yet.
            Assert.Equal(expected.Count, grid.RowCount);
            // Calls the form's key handler directly by name to press F5.
            Ui.Call(log, "OnKeyUp", new KeyEventArgs(Keys.F5));
            Assert.True(grid.RowCount > expected.Count);
            // Newest entries come first, so the finished run's last message is in row 0.
            Assert.Equal("Session finished: Failed.", grid.Rows[0].Cells["Message"].Value);

            // First throws if no row starts with that text, which fails the test at this point.
            var withDetails = Enumerable.Range(0, grid.RowCount).First(i => ((string)grid.Rows[i].Cells["Message"].Value).StartsWith("Unable to process"));
            Assert.Equal("True", grid.Rows[withDetails].Cells["HasDetails"].Value);
            grid.CurrentCell = grid.Rows[withDetails].Cells["Message"];
            // The handler is registered before the key press that opens the dialog. It checks the
            // dialog's contents and closes the dialog with OK.
            _ui.Expect<dlgJobLogDetails>(d =>
            {
                Assert.Contains("FileNotFoundException", d.Controls["txtDetails"].Text);
                Assert.Equal("Error", d.Controls["lblLevel"].Text);
                Ui.Click(d, "OK");
            });
            // Enter on the grid opens the details of the current cell's row.
            _ui.Run(() => Ui.Call(log, "gridMain_KeyDown", grid, new KeyEventArgs(Keys.Enter)));
        });

        [Fact]
        public void ExecutionHistory_ListsTheJobsRunsByDate_RefreshesAndOpensARunsLog() => OnConsole(() =>
        {
            // Both jobs point at the same missing file; only job is run, twice, and idle is never
            // run.
            var job = AddMergeJob("History " + _tag, "/nonexistent/" + _tag + ".pdf");
            var idle = AddMergeJob("Idle " + _tag, "/nonexistent/" + _tag + ".pdf");
            RunAndWait(job);
            RunAndWait(job);

            Select("Idle " + _tag);
            // The history window opens for the job selected in the tree.
            Ui.Call(_main, "menuViewHistory_Click", null, EventArgs.Empty);
            // Single holds because this is the first history window opened in the test.
            var none = _main.MdiChildren.OfType<frmExecutionHistory>().Single();
            Pump();
            Assert.True(Ui.Get<Label>(none, "lblNoHistory").Visible);

            Select("History " + _tag);
            Ui.Call(_main, "menuViewHistory_Click", null, EventArgs.Empty);
            // A second window opens for the other job instead of reusing the first one.
            var history = _main.MdiChildren.OfType<frmExecutionHistory>().Single(f => f != none);
            var grid = Grid(history);
            Pump();
            // One row for each of the two runs.
            Assert.Equal(2, grid.RowCount);
            Assert.False(Ui.Get<Label>(history, "lblNoHistory").Visible);
            Assert.Equal("Failed", grid.Rows[0].Cells["Outcome"].Value);
            // Column 1 is checked by its exact formatted character rather than by text.
            Assert.Equal("\uf554", grid.Rows[0].Cells[1].FormattedValue);

            // A From date of tomorrow leaves out today's runs.
            Ui.Get<DateTimePicker>(history, "datFrom").Value = DateTime.Today.AddDays(1);
            Assert.Equal(0, grid.RowCount);
            Assert.True(Ui.Get<Label>(history, "lblNoHistory").Visible);
            Ui.Get<DateTimePicker>(history, "datFrom").Value = DateTime.Today;

            // The grid does not pick up the third run until the window is refreshed.
            RunAndWait(job);
            Assert.Equal(2, grid.RowCount);
            Ui.Click(history, "tsbRefresh");
            Assert.Equal(3, grid.RowCount);

            // Unused takes the total count returned by ref. A page of size 1 must hold exactly one
            // run, and the test opens that run's log from grid row 0.
            var run = _js.Jobs.GetHistory(job, new JobHistoryFilter(null, null, null), ref Unused, 0, 1).Single();
            grid.CurrentCell = grid.Rows[0].Cells["SubmitDate"];
            // Enter on a history row opens the log of that run.
            Ui.Call(history, "gridMain_KeyDown", grid, new KeyEventArgs(Keys.Enter));
            var log = _main.MdiChildren.OfType<frmJobLog>().Single();
            Pump();
            long total = 0;
            long? anchor = null;
            // The run's entries are read from the server by its session guid and compared with the
            // grid of the log window.
            var entries = _js.Log.ListByFilter(new LogFilter { SessionGuid = run.SessionGuid }, ref total, ref anchor, 0, null);
            Assert.Equal(entries.Count, Grid(log).RowCount);
            Assert.Equal("Failed", Ui.Get<ToolStripLabel>(log, "txtOutcome").Text);
            // A log opened for one run hides its filter panel.
            Assert.False(Ui.Get<Panel>(log, "pnlFilter").Visible);
        });

        [Fact]
        public void Monitor_RefreshesFiltersCountsSortsStopsARunningSessionAndActsOnOne() => OnConsole(() =>
        {
            // A server that takes requests and never answers keeps the S3 module running.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint
            // below.
            silent.Start();
            var held = new List<Socket>();
            // Each accepted socket is kept in held and never read or written, so callers wait
            // without getting an answer. Each callback accepts one socket and starts the next
            // accept.
            silent.BeginAcceptSocket(Accept, null);
            void Accept(IAsyncResult r)
            {
                try
                {
                    held.Add(silent.EndAcceptSocket(r));
                    silent.BeginAcceptSocket(Accept, null);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            // Sets the S3 endpoint environment variable, read by the AWS SDK, to the listener's
            // address for this process.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            // The slow step's Connection parameter names this connection.
            var connection = _js.Connections.Add(new ConnectionDtoForView
                { Name = "S3 " + _tag, ConnectionTypeId = 1, Value = "AccessKey=a;SecretKey=b;Region=useast1" });
            var quick = AddMergeJob("Quick " + _tag, "/nonexistent/" + _tag + ".pdf");
            // Quick runs to completion first, so the monitor has a finished session as well as the
            // running one.
            RunAndWait(quick);
            var slow = AddJob("Slow " + _tag, Step(FindOnS3Guid, ("Connection", "S3 " + _tag), ("Bucket", "b" + _tag),
                ("IncludeSubfolders", "False"), ("NoFilesFoundOutcome", "ContinueJob"), ("LogOutputLevel", "Minimal")));
            try
            {
                // Started without waiting, so its session is still running while the monitor is
                // checked.
                _js.Jobs.StartJob(slow, null);

                var monitor = Open<frmMonitor>("tsbMonitor");
                var grid = Grid(monitor);
                // Waits for a refresh that shows the slow session as in progress.
                WaitFor(() => Rows(grid).Any(s => s.JobName == "Slow " + _tag && s.Status == ExecutionStatus.InProgress));
                Assert.Equal("1", Ui.Get<Label>(monitor, "lblRunning").Text);
                Assert.Equal("1", Ui.Get<Label>(monitor, "lblInQueue").Text);

                // A click on the Job header sorts by job, and the refreshes keep that sort.
                Ui.Call(monitor, "gridMain_ColumnHeaderMouseClick", grid,
                    new DataGridViewCellMouseEventArgs(1, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                // Pumps long enough for the window to refresh, so the check below sees whether the
                // sort survives reloads.
                Pump(1500);
                Assert.Same(grid.Columns["JobName"], grid.SortedColumn);
                var names = Rows(grid).Select(s => s.JobName).ToList();
                // The comparison takes whichever direction the grid ended up sorted in.
                Assert.Equal(grid.SortOrder == SortOrder.Ascending ? names.OrderBy(n => n) : names.OrderByDescending(n => n), names);

                var running = Ui.Get<ToolStripButton>(monitor, "tsbRunning");
                // The first click shows only running sessions; the second click turns that filter
                // off.
                running.PerformClick();
                WaitFor(() => Rows(grid).Any() && Rows(grid).All(s => s.Status == ExecutionStatus.InProgress));
                running.PerformClick();
                var jobs = Ui.Get<ToolStripComboBox>(monitor, "cboJobs");
                jobs.SelectedItem = "Quick " + _tag;
                WaitFor(() => Rows(grid).All(s => s.JobName == "Quick " + _tag));
                Assert.Equal("0", Ui.Get<Label>(monitor, "lblRunning").Text);
                // Puts the job combo back on its first item.
                jobs.SelectedIndex = 0;

                // Manual refresh stops the countdown; Refresh then fetches at once.
                var refresh = Ui.Get<ToolStripSplitButton>(monitor, "tsbRefresh");
                // The handler is called with a synthetic click on the "Every 5 seconds" item.
                Ui.Call(monitor, "tsbRefresh_DropDownItemClicked", refresh,
                    new ToolStripItemClickedEventArgs(refresh.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Every 5 seconds")));
                Pump();
                Assert.Equal("Next refresh in 5s", Ui.Get<ToolStripLabel>(monitor, "lblNextRefresh").Text);
                Ui.Call(monitor, "tsbRefresh_DropDownItemClicked", refresh,
                    new ToolStripItemClickedEventArgs(refresh.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Manual only")));
                // The chosen refresh option is the one that carries an image.
                Assert.NotNull(refresh.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Manual only").Image);
                RunAndWait(quick);
                Pump(1500);
                // With manual refresh, the new run does not appear on its own.
                Assert.Equal(1, Rows(grid).Count(s => s.JobName == "Quick " + _tag));
                Ui.Call(monitor, "tsbRefresh_ButtonClick", null, EventArgs.Empty);
                // Refresh fetches at once, so the second run of Quick shows.
                WaitFor(() => Rows(grid).Count(s => s.JobName == "Quick " + _tag) == 2);

                // The times of a server an hour east show in this machine's time.
                var info = _js.GetInfo();
                // TimeZoneOffset moves 60 units east. For example, a session the server reports as
                // queued at 10:00 must show as 09:00 in the grid.
                info.TimeZoneOffset += 60;
                // Replaces the window's private server info, so only the display conversion
                // changes and the server is left alone.
                Ui.Set(monitor, "_serverInfo", new ServerInfoEx(info, "localhost"));
                Ui.Call(monitor, "tsbRefresh_ButtonClick", null, EventArgs.Empty);
                var queued = _js.Sessions.ListAll().First(s => s.DefinitionId == quick).QueuedDate.Value;
                WaitFor(() => Rows(grid).Any(s => s.QueuedDate == queued.AddHours(-1)));

                var slowRow = Rows(grid).Single(s => s.JobName == "Slow " + _tag);
                grid.SetSelectedItem<frmMonitor.MySession>(s => s.SessionGuid == slowRow.SessionGuid);
                // Registers the answer "Yes" to the "Stop Job Session" message box before the
                // click that raises it.
                _ui.Answer("Stop Job Session", "Yes");
                _ui.Run(() => Ui.Click(monitor, "tsbStop"));
                // A stopped session ends up Finished with the Failed outcome.
                WaitFor(() => _js.Sessions.ListAll().Single(s => s.SessionGuid == slowRow.SessionGuid).Status == ExecutionStatus.Finished);
                var stopped = _js.Sessions.ListAll().Single(s => s.SessionGuid == slowRow.SessionGuid);
                Assert.Equal(ExecutionStatus.Finished, stopped.Status);
                Assert.Equal(ExecutionOutcome.Failed, stopped.Outcome);

                // The context menu's actions on a session.
                _ui.Expect<dlgStartJob>(d => Ui.Click(d, "Start"));
                // The context menu's start opens the start dialog, and clicking Start in it
                // creates a second session of the slow job.
                _ui.Run(() => Ui.Call(monitor, "StartJob", slowRow));
                WaitFor(() => _js.Sessions.ListAll().Count(s => s.DefinitionId == slow) == 2);
                Ui.Call(monitor, "LaunchJobLog", slowRow);
                Ui.Call(monitor, "LaunchJobLog", Rows(grid).First(s => s.JobName == "Quick " + _tag));
                // Each session gets its own log window.
                Assert.Equal(2, _main.MdiChildren.OfType<frmJobLog>().Count());
                Ui.Call(monitor, "LaunchViewHistory", slowRow);
                Assert.Single(_main.MdiChildren.OfType<frmExecutionHistory>());
                Ui.Call(monitor, "Edit", slowRow);
                Assert.Equal("Slow " + _tag, _main.MdiChildren.OfType<frmJobDefinition>().Single().JobName);
            }
            finally
            {
                // Kills every unfinished session of the slow job, including the one started from
                // the context menu, so the slow job can be deleted.
                foreach (var s in _js.Sessions.ListAll().Where(s => s.DefinitionId == slow && s.Status != ExecutionStatus.Finished))
                {
                    _js.Sessions.Kill(new Guid(s.SessionGuid));
                }
                // Clears the environment variable so later tests in the process are not sent to
                // the listener.
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", null);
                // Stopping the listener disposes it, which ends the accept loop through the
                // ObjectDisposedException that Accept catches.
                silent.Stop();
                held.ForEach(s => s.Close());
                foreach (var form in _main.MdiChildren) form.Close();
                // Taken out of _jobs because it is deleted here, and Dispose would otherwise
                // delete it again.
                _jobs.Remove(slow);
                _js.Jobs.Delete(slow);
                // The connection is deleted after the job whose step names it.
                _js.Connections.Delete(connection);
            }
        });

        [Fact]
        public void GlobalParameters_AreAddedEditedAndDeleted_AndATakenNameIsRefused() => OnConsole(() =>
        {
            var globals = Open<frmGlobalParameters>("tsbGlobalParameters");
            _ui.Expect<dlgGlobalParameterEdit>(d =>
            {
                d.Controls["txtName"].Text = "Dir" + _tag;
                d.Controls["txtValue"].Text = "/tmp/a";
                Ui.Click(d, "OK");
            });
            // New opens the edit dialog handled by the Expect above.
            _ui.Run(() => Ui.Click(globals, "tsbNew"));
            var added = _js.Globals.ListAll().Single(g => g.Symbol == "Dir" + _tag);
            Assert.Equal("/tmp/a", added.Value);

            // The queue runs in this order: the dialog with a name differing only in case is sent
            // with OK, the message box titled "New Global Parameter" is answered with OK, and the
            // dialog that shows again is cancelled.
            _ui.Expect<dlgGlobalParameterEdit>(d =>
                {
                    d.Controls["txtName"].Text = "DIR" + _tag;
                    Ui.Click(d, "OK");
                })
                .Answer("New Global Parameter", "OK")
                .Expect<dlgGlobalParameterEdit>(d => Ui.Click(d, "Cancel"));
            _ui.Run(() => Ui.Click(globals, "tsbNew"));
            // The lookup ignores case, so exactly one parameter must match either spelling.
            Assert.Single(_js.Globals.ListAll(), g => g.Symbol.Equals("Dir" + _tag, StringComparison.OrdinalIgnoreCase));

            var grid = Grid(globals);
            // SelectRow clears the selection first, so Edit acts on this parameter alone.
            SelectRow<GlobalDtoForView>(grid, x => x.Id == added.Id);
            _ui.Expect<dlgGlobalParameterEdit>(d =>
            {
                Assert.Equal("Dir" + _tag, d.Controls["txtName"].Text);
                d.Controls["txtValue"].Text = "/tmp/b";
                Ui.Click(d, "OK");
            });
            _ui.Run(() => Ui.Click(globals, "tsbEdit"));
            Assert.Equal("/tmp/b", _js.Globals.ListAll().Single(g => g.Id == added.Id).Value);

            // The row is selected again before Delete, so Delete acts on this parameter.
            SelectRow<GlobalDtoForView>(grid, x => x.Id == added.Id);
            _ui.Answer("Delete Parameter?", "Yes");
            _ui.Run(() => Ui.Click(globals, "tsbDelete"));
            Assert.DoesNotContain(_js.Globals.ListAll(), g => g.Id == added.Id);
        });

        [Fact]
        public void Connections_AreAddedFromTheirTypesTemplateEditedFilteredByTypeAndDeleted() => OnConsole(() =>
        {
            // Ordered by Caption, so that index 0 and index 1 match the dialog's type combo.
            var types = _js.ConnectionTypes.ListAll().OrderBy(t => t.Caption).ToList();
            var connections = Open<frmConnections>("tsbConnections");
            _ui.Expect<dlgConnectionEdit>(d =>
            {
                // A new connection starts with the first type's template as its value.
                var value = d.Controls["txtValue"];
                Assert.Equal(types[0].Template, value.Text);
                value.Text = types[0].Template + "kept";
                ((ComboBox)d.Controls["cboType"]).SelectedIndex = 1;
                // Value text left unchanged from the template is replaced by the new type's
                // template.
                Assert.Equal(types[1].Template, value.Text);
                ((ComboBox)d.Controls["cboType"]).SelectedIndex = 0;
                // Going back to the first type brings back the edited text rather than the bare
                // template.
                Assert.Equal(types[0].Template + "kept", value.Text);
                d.Controls["txtName"].Text = "Conn " + _tag;
                Ui.Click(d, "OK");
            });
            _ui.Run(() => Ui.Click(connections, "tsbNew"));
            var added = _js.Connections.ListAll().Single(c => c.Name == "Conn " + _tag);
            Assert.Equal(types[0].Id, added.ConnectionTypeId);
            Assert.Equal(types[0].Template + "kept", added.Value);

            _ui.Expect<dlgConnectionEdit>(d =>
                {
                    // Only the case differs from the existing name, so the save is refused.
                    d.Controls["txtName"].Text = "conn " + _tag;
                    Ui.Click(d, "OK");
                })
                .Answer("New Connection", "OK")
                .Expect<dlgConnectionEdit>(d => Ui.Click(d, "Cancel"));
            _ui.Run(() => Ui.Click(connections, "tsbNew"));
            Assert.Single(_js.Connections.ListAll(), c => c.Name.Equals("Conn " + _tag, StringComparison.OrdinalIgnoreCase));

            var drpTypes = Ui.Get<ToolStripComboBox>(connections, "drpTypes");
            var grid = Grid(connections);
            // Index 1 is checked against types[0] and index 2 must leave out the added connection,
            // so the filter's items sit one place after the order of types.
            drpTypes.SelectedIndex = 2;
            Pump();
            Assert.DoesNotContain(grid.Rows.Cast<DataGridViewRow>(), r => ((ConnectionDtoForView)r.DataBoundItem).Id == added.Id);
            drpTypes.SelectedIndex = 1;
            Pump();
            Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(types[0].Id, ((ConnectionDtoForView)r.DataBoundItem).ConnectionTypeId));

            SelectRow<ConnectionDtoForView>(grid, x => x.Id == added.Id);
            _ui.Expect<dlgConnectionEdit>(d =>
            {
                Assert.Equal(types[0].Template + "kept", d.Controls["txtValue"].Text);
                d.Controls["txtDescription"].Text = "edited";
                Ui.Click(d, "OK");
            });
            _ui.Run(() => Ui.Click(connections, "tsbEdit"));
            Assert.Equal("edited", _js.Connections.ListAll().Single(c => c.Id == added.Id).Description);

            SelectRow<ConnectionDtoForView>(grid, x => x.Id == added.Id);
            _ui.Answer("Delete Connection?", "Yes");
            _ui.Run(() => Ui.Click(connections, "tsbDelete"));
            Assert.DoesNotContain(_js.Connections.ListAll(), c => c.Id == added.Id);
        });

        [Fact]
        public void ModulesAndTriggers_CountTheJobsThatUseThem_ToggleSortAndShowAModulesInfo() => OnConsole(() =>
        {
            // A job whose two steps run Merge counts once.
            AddJob("Twice " + _tag, MergeStep("/a.pdf"), MergeStep("/b.pdf"));
            // Any counts a job once however many of its steps run Merge; the Twice job has two.
            var expected = _js.Jobs.ListAll().Count(j => j.Steps.Any(s => s.ExecutionModuleGuid == MergeGuid));

            var window = Open<frmModulesAndTriggers>("tsbModulesAndTriggers");
            var grid = Grid(window);
            string Cell(DataGridViewRow r, string c) => (string)r.Cells[c].Value;
            // Single fails if the Merge module is missing from the grid or listed twice.
            var merge = grid.Rows.Cast<DataGridViewRow>().Single(r => Cell(r, "Name") == "[PDF] Merge");
            Assert.Equal(expected.ToString(), Cell(merge, "JobsUsedBy"));
            // The grid lists every module and every trigger.
            Assert.Equal(_js.Modules.ListAll().Count + _js.Triggers.ListAll().Count, grid.RowCount);

            // The button toggles: the first click shows only triggers, and the second click,
            // before Modules, turns that filter off again.
            Ui.Get<ToolStripButton>(window, "tsbTriggers").PerformClick();
            Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("Trigger", Cell(r, "Type")));
            Ui.Get<ToolStripButton>(window, "tsbTriggers").PerformClick();
            Ui.Get<ToolStripButton>(window, "tsbModules").PerformClick();
            Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("Module", Cell(r, "Type")));

            // The counts are parsed as integers, so the check is on numeric order and not on text
            // order.
            grid.Sort(grid.Columns["JobsUsedBy"], System.ComponentModel.ListSortDirection.Descending);
            var counts = grid.Rows.Cast<DataGridViewRow>().Select(r => int.Parse(Cell(r, "JobsUsedBy"))).ToList();
            Assert.Equal(counts.OrderByDescending(c => c), counts);

            // The row is found again because sorting moved it.
            merge = grid.Rows.Cast<DataGridViewRow>().Single(r => Cell(r, "Name") == "[PDF] Merge");
            grid.CurrentCell = merge.Cells["Name"];
            var module = _js.Modules.ListAll().Single(m => m.Guid == MergeGuid);
            _ui.Expect<dlgModuleInfo>(d =>
            {
                Assert.Contains("[PDF] Merge", d.Text);
                Assert.Equal(module.ParameterDefs.Count, ((DataGridView)d.Controls["gridParameters"]).RowCount);
                Ui.Click(d, "OK");
            });
            // F1 on the grid opens the information dialog for the current row's module.
            _ui.Run(() => Ui.Call(window, "gridMain_KeyDown", grid, new KeyEventArgs(Keys.F1)));
        });

        // ---- helpers ----

        private static long Unused;

        /// <summary>
        /// Single throws if the guid matches no module or more than one.
        /// </summary>
        private long ModuleId(Guid module) => _js.Modules.ListAll().Single(m => m.Guid == module).Id;

        /// <summary>
        /// Builds an enabled step named "Step" from name and value pairs, resolving the module guid
        /// to the server's module id.
        /// </summary>
        private StepDto Step(Guid module, params (string Name, string Value)[] parameters) => new StepDto
        {
            Name = "Step", IsEnabled = true, ExecutionModuleId = ModuleId(module),
            Parameters = new Parameters(parameters.Select(p => new Parameter { Name = p.Name, Value = p.Value }))
        };

        /// <summary>
        /// The destination folder does not exist; logLevel goes to LogOutputLevel and defaults to
        /// "Minimal".
        /// </summary>
        private StepDto MergeStep(string files, string logLevel = "Minimal") =>
            Step(MergeGuid, ("FileSource", files), ("DestinationFilename", "/nonexistent/" + _tag + "/out.pdf"), ("LogOutputLevel", logLevel));

        /// <summary>
        /// Records the id for Dispose and tells the console's connection that the server changed.
        /// Select relies on this to find the new job in the tree.
        /// </summary>
        private long AddJob(string name, params StepDto[] steps)
        {
            var job = new JobDtoForAddOrUpdate(new JobDtoForView { Name = name });
            steps.ToList().ForEach(job.AddStep);
            var id = _js.Jobs.Add(job);
            _jobs.Add(id);
            Program.ServerConnections.Updated(_js);
            return id;
        }

        private long AddMergeJob(string name, string files) => AddJob(name, MergeStep(files));

        /// <summary>
        /// Counts this job's sessions before starting it, so the wait also works for a job that has
        /// already run, as in the History test.
        /// </summary>
        private void RunAndWait(long job)
        {
            var before = _js.Sessions.ListAll().Count(s => s.DefinitionId == job);
            _js.Jobs.StartJob(job, null);
            WaitFor(() => _js.Sessions.ListAll().Count(s => s.DefinitionId == job && s.Status == ExecutionStatus.Finished) > before);
        }

        /// <summary>
        /// Clicks a toolbar button, pumps so the MDI child can open and load, and requires exactly
        /// one window of that type.
        /// </summary>
        private T Open<T>(string toolbarButton) where T : Form
        {
            Ui.Click(_main, toolbarButton);
            Pump();
            return _main.MdiChildren.OfType<T>().Single();
        }

        /// <summary>
        /// Searches the tree's nodes at every depth. Single throws on duplicate text, and the tag
        /// keeps job names unique.
        /// </summary>
        private void Select(string text)
        {
            var tree = Ui.Get<TreeView>(_main, "treeView");
            IEnumerable<TreeNode> All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
            tree.SelectedNode = All(tree.Nodes).Single(n => n.Text == text);
        }

        /// <summary>
        /// Selection is cleared first, so the window sees only the matching row as selected. Single
        /// throws if the rows have no match or several.
        /// </summary>
        private static void SelectRow<T>(DataGridView grid, Func<T, bool> match)
        {
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().Single(r => match((T)r.DataBoundItem)).Selected = true;
        }

        /// <summary>
        /// Every window tested here names its main grid gridMain.
        /// </summary>
        private static DataGridViewEx Grid(Form form) => Ui.Get<DataGridViewEx>(form, "gridMain");

        /// <summary>
        /// Only valid for the monitor's grid, whose rows are bound to MySession objects.
        /// </summary>
        private static List<frmMonitor.MySession> Rows(DataGridView grid) =>
            grid.Rows.Cast<DataGridViewRow>().Select(r => (frmMonitor.MySession)r.DataBoundItem).ToList();

        /// <summary>
        /// Opens the drop-down and turns the item's tick, as a click on it does.
        /// </summary>
        private static void Pick(MultiSelectDropDown drop, string item)
        {
            // Calls the drop-down's OnClick by name to open it, then toggles the item's tick in
            // its private list.
            Ui.Call(drop, "OnClick", EventArgs.Empty);
            var list = Ui.Get<CheckedListBox>(drop, "_list");
            var index = list.Items.IndexOf(item);
            list.SetItemChecked(index, !list.GetItemChecked(index));
            // Closes the drop-down and pumps messages, so the grid shows the new filter before the
            // caller asserts.
            Ui.Get<ToolStripDropDown>(drop, "_dropDown").Close();
            Pump();
        }

        private static void WaitFor(Func<bool> condition, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            // Up to 300 checks spaced at least 50 ms apart, so a condition gets roughly 15 seconds
            // to come true.
            for (var i = 0; i < 300 && !condition(); i++)
            {
                Pump(50);
            }
            // The condition is checked once more for the assertion, and the message names the
            // caller's position in the source.
            Assert.True(condition(), "waited at line " + line);
        }

        private static void Pump(int ms = 300)
        {
            // The do loop runs the message queue at least once, even when ms is 0; the default of
            // 300 ms is enough for most window reloads.
            var end = DateTime.Now.AddMilliseconds(ms);
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            } while (DateTime.Now < end);
        }
    }
}
