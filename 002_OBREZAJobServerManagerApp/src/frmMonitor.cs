/*
 * Shows the job server's sessions in a grid that refreshes itself on a countdown, with counters
 * for queued and running work and filters by job and status. A UI timer ticking every 100 ms
 * counts down the chosen interval and calls ResetGridData, which saves the grid's selection, sort
 * and scroll, stops the timer and starts a background worker. The worker fetches sessions, wraps
 * each in a MySession with times shifted to local time, and hands the list back to the UI thread.
 * There PostGridRefresh rebuilds the job list, computes the counters, applies the filters, rebinds
 * the grid, restores its state and restarts the timer. Column widths and sort are read from window
 * settings on load, applied on first activation and written back on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OBREZA.JobServer.Api;
using OBREZA.JobServer.Model;

using OBREZA.JobServer.Manager.App.Properties;
using OBREZA.JobServer.Abstract;
using System.Threading;
using Newtonsoft.Json;
using System.Dynamic;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Relies on its base form for _jobServer, _serverInfo, EncounteredFatalError and
    /// _formHasFinishedLoading; UpdateControls is overridden here to keep the toolbar in step with
    /// the selected row and the refresh interval.
    /// </summary>
    public class frmMonitor : FormBase
    {
        // private members -----------------------------------------------------
        private class MySettings : WindowSettings
        {
            /// <summary>
            /// Widths in pixels, one per grid column, saved under keys named like the properties;
            /// Read fills -1 for any key not stored yet, and OnActivated applies only widths above
            /// zero, so -1 leaves the width from _columnSpecs.
            /// </summary>
            public int CWStatusAndOutcome { get; set; }
            public int CWJobName { get; set; }
            public int CWModuleName { get; set; }
            public int CWStepXofY { get; set; }
            public int CWQueuedDate { get; set; }
            public int CWStartDate { get; set; }
            public int CWElapsedTime { get; set; }
            public int CWMessage { get; set; }
            /// <summary>
            /// Index of the sorted column and the SortOrder value as an int; OnFormClosing falls
            /// back to column 1 and Ascending when the grid reports no sort.
            /// </summary>
            public int SortColumnIndex { get; set; }
            public int SortOrder { get; set; }

            /// <summary>
            /// The subkey groups these values with the form's window settings; the constructor
            /// passes "frmMonitor".
            /// </summary>
            public MySettings(Form f, string subkey)
                : base(f, subkey)
            {
            }

            public override void Read()
            {
                // Base values are read first, then each column setting, defaulting to -1.
                base.Read();
                this.CWStatusAndOutcome = this.GetInt("CWStatusAndOutcome", -1);
                this.CWJobName = this.GetInt("CWJobName", -1);
                this.CWModuleName = this.GetInt("CWModuleName", -1);
                this.CWStepXofY = this.GetInt("CWStepXofY", -1);
                this.CWQueuedDate = this.GetInt("CWQueuedDate", -1);
                this.CWStartDate = this.GetInt("CWStartDate", -1);
                this.CWElapsedTime = this.GetInt("CWElapsedTime", -1);
                this.CWMessage = this.GetInt("CWMessage", -1);
                this.SortColumnIndex = this.GetInt("SortColumnIndex", -1);
                this.SortOrder = this.GetInt("SortOrder", -1);
            }
            public override void Write()
            {
                // Writes the base window values and then every value Read loads, under the same
                // keys, so a later Read restores them.
                base.Write();
                this.Set("CWStatusAndOutcome", this.CWStatusAndOutcome);
                this.Set("CWJobName", this.CWJobName);
                this.Set("CWModuleName", this.CWModuleName);
                this.Set("CWStepXofY", this.CWStepXofY);
                this.Set("CWQueuedDate", this.CWQueuedDate);
                this.Set("CWStartDate", this.CWStartDate);
                this.Set("CWElapsedTime", this.CWElapsedTime);
                this.Set("CWMessage", this.CWMessage);
                this.Set("SortColumnIndex", this.SortColumnIndex);
                this.Set("SortOrder", this.SortOrder);
            }
        }
        /// <summary>
        /// Created in the constructor, read in OnLoad, applied in OnActivated and written back in
        /// OnFormClosing through OnClosing.
        /// </summary>
        private readonly MySettings _settings;
        /// <summary>
        /// Message of the last exception the worker logged; the same message again is not written
        /// to the event log, and a successful fetch clears it.
        /// </summary>
        private string _prevErrorMessage = "";
        /// <summary>
        /// Time and exception kept for the error panel; the copy button formats them into its
        /// clipboard text.
        /// </summary>
        private DateTime _gridErrorDateTime = DateTime.Now;
        private Exception _gridErrorException;
        /// <summary>
        /// Seconds between automatic refreshes, set from the dropdown's item tags; 0 means manual
        /// only, and DoTimerTick does nothing for any value not above zero.
        /// </summary>
        private int _refreshIntervalSeconds = 1;
        /// <summary>
        /// Starts a day in the past, so until the first refresh completes every tick finds the
        /// countdown at zero and tries a refresh.
        /// </summary>
        private DateTime _lastRefreshTime = DateTime.Now.AddDays(-1);
        /// <summary>
        /// Set at the end of OnLoad; PostGridRefresh closes the form on a fatal error only once
        /// this is true.
        /// </summary>
        private bool _isFinishedLoading;
        /// <summary>
        /// Last list put into cboJobs, "&lt;All&gt;" first; compared with each new list so the
        /// combo is rebuilt only when the job names change.
        /// </summary>
        private List<string> _jobNames = new List<string>();
        /// <summary>
        /// Null means all jobs; set from cboJobs and applied on the next refresh.
        /// </summary>
        private string _selectedJobName;
        /// <summary>
        /// Column indexes looked up by name in InitControls and compared against in FormatCell.
        /// </summary>
        private int _gridIndexElapsedTime;
        private int _gridIndexStatus;
        /// <summary>
        /// True when the last fetch had no error; the error panel opens only for the first failure
        /// after a success, so a user who closed it is not shown it again on every following
        /// failure.
        /// </summary>
        private bool _gotDataSinceLastError = true;

        /// <summary>
        /// One refresh dropdown entry: its label and the interval it sets; -1 marks the separator.
        /// </summary>
        private class RefreshDropdownContent
        {
            public string Text { get; set; }
            public int Seconds { get; set; }
        }
        /// <summary>
        /// Selection, sort and scroll captured before each fetch and restored after the grid is
        /// rebound.
        /// </summary>
        private GridState _gridState = new GridState();
        // Hack for generating fake data in view of lack of a robust and useable session management UI
        bool useFakeData = false;
        /// <summary>
        /// Sixteen sample sessions built in the constructor and copied by the worker in place of
        /// server data while useFakeData is true.
        /// </summary>
        List<MySession> _fakedata;
        /// <summary>
        /// Column names here match MySession property names, and InitControls, OnActivated and
        /// OnFormClosing look columns up by these strings, so renaming one needs the same change in
        /// those lookups.
        /// </summary>
        private readonly GridColumnSpec[] _columnSpecs = new[]
        {
            new GridColumnSpec(typeof(JobStatusAndOutcome), nameof(MySession.StatusAndOutcome), "Status", width: 200),
            new GridColumnSpec(typeof(string), "JobName", "Job", width: 150),
            new GridColumnSpec(typeof(string), "ModuleName", "Module", width: 150),
            new GridColumnSpec(typeof(int), "StepXofY", "Step", width: 50),
            new GridColumnSpec(typeof(DateTime?), "QueuedDate", "Queued", width: 160),
            new GridColumnSpec(typeof(DateTime?), "StartDate", "Start", width: 160),
            new GridColumnSpec(typeof(DateTime?), "ElapsedTime", "Elapsed", width: 100, alignment: DataGridViewContentAlignment.MiddleRight),
            new GridColumnSpec(typeof(string), "Message", "Message", autoSizeMode: DataGridViewAutoSizeColumnMode.Fill)
        };
        /// <summary>
        /// Built into tsbRefresh's dropdown by InitControls, each menu item tagged with its
        /// Seconds; the "-" entry becomes a separator and so never sets the interval.
        /// </summary>
        private readonly List<RefreshDropdownContent> _refreshDropdownContents = new List<RefreshDropdownContent>()
        {
            new RefreshDropdownContent { Text = "Every second", Seconds = 1 },
            new RefreshDropdownContent { Text = "Every 3 seconds", Seconds = 3 },
            new RefreshDropdownContent { Text = "Every 5 seconds", Seconds = 5 },
            new RefreshDropdownContent { Text = "Every 10 seconds", Seconds = 10 },
            new RefreshDropdownContent { Text = "Every 15 seconds", Seconds = 15 },
            new RefreshDropdownContent { Text = "Every 30 seconds", Seconds = 30 },
            new RefreshDropdownContent { Text = "Every minute", Seconds = 60 },
            new RefreshDropdownContent { Text = "-", Seconds = -1 },
            new RefreshDropdownContent { Text = "Manual only", Seconds = 0 }
        };

        // Constructors --------------------------------------------------------
        public override string FormEntityCaption { get { return "Sessions"; } }

        /// <summary>
        /// Only builds the form and its settings object; columns, the dropdown and the first fetch
        /// wait for OnLoad.
        /// </summary>
        public frmMonitor(OBREZA.JobServer.Api.JobServer jobServer)
            : base(jobServer)
        {
            InitializeComponent();

            WindowTitle = "Monitor";

            // Created here but not read until OnLoad.
            _settings = new MySettings(this, "frmMonitor");

            // The grid calls these delegates while formatting cells, to colour and embolden rows
            // by status.
            gridMain.DetermineCellForeColor = DetermineCellForeColor;
            gridMain.DetermineCellBold = DetermineCellBold;

            // generate some fake data
            if (useFakeData)
            {
                // Each status and outcome pair gets two sessions below, so sixteen are added,
                // numbered 1 to 16 in their job, module and message text.
                List<Tuple<ExecutionStatus, ExecutionOutcome>> sessionCategories = new List<Tuple<ExecutionStatus, ExecutionOutcome>>();
                sessionCategories.Add(new Tuple<ExecutionStatus, ExecutionOutcome>(ExecutionStatus.Queued, ExecutionOutcome.NotApplicable)); // 0
                sessionCategories.Add(new Tuple<ExecutionStatus, ExecutionOutcome>(ExecutionStatus.InProgress, ExecutionOutcome.NotApplicable)); // 2
                sessionCategories.Add(new Tuple<ExecutionStatus, ExecutionOutcome>(ExecutionStatus.Waiting, ExecutionOutcome.NotApplicable)); // 1
                sessionCategories.Add(new Tuple<ExecutionStatus, ExecutionOutcome>(ExecutionStatus.Stopping, ExecutionOutcome.NotApplicable)); // 5
                sessionCategories.Add(new Tuple<ExecutionStatus, ExecutionOutcome>(ExecutionStatus.Finished, ExecutionOutcome.Succeeded)); // 3
                sessionCategories.Add(new Tuple<ExecutionStatus, ExecutionOutcome>(ExecutionStatus.Finished, ExecutionOutcome.Failed));
                sessionCategories.Add(new Tuple<ExecutionStatus, ExecutionOutcome>(ExecutionStatus.Finished, ExecutionOutcome.CompletedWithWarnings));
                sessionCategories.Add(new Tuple<ExecutionStatus, ExecutionOutcome>(ExecutionStatus.Dead, ExecutionOutcome.NotApplicable)); // 4

                _fakedata = new List<MySession>();
                int count = 0;
                foreach (var category in sessionCategories)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        count++;
                        // Elapsed time is one minute plus count seconds, so session 5 gets 1
                        // minute 5 seconds; the dates go through the same MySession time shift as
                        // server data.
                        _fakedata.Add(new MySession(new SessionDto
                        {
                            Status = category.Item1,
                            Outcome = category.Item2,
                            JobName = $"Test Job {count}",
                            ModuleName = $"Test Module {count}",
                            Message = $"Test Message {count}",
                            ElapsedTime = new TimeSpan(0, 1, count),
                            QueuedDate = DateTime.Now,
                            SessionGuid = Guid.NewGuid().ToString(),
                            StartDate = DateTime.Now,
                            Step = 1,
                            TotalSteps = 1,
                            TriggerType = TriggerType.ApplicationScheduled
                        },
                            _serverInfo.TimeZoneOffset));
                    }
                }
            }
        }

        // Private & protected members -----------------------------------------

        // Init / Uninit
        private void InitControls()
        {
            // Runs once from OnLoad; the columns must exist before any name lookup on
            // gridMain.Columns below.
            _columnSpecs.CreateColumnsForGrid<MySession>(gridMain);
            
            // FormatCell turns the status and elapsed values into text before the grid draws them.
            gridMain.CellFormatting += FormatCell;
            gridMain.Columns["QueuedDate"].DefaultCellStyle.Format = "MM/dd HH:mm:ss";
            gridMain.Columns["StartDate"].DefaultCellStyle.Format = "MM/dd HH:mm:ss";

            // One Consolas font is shared by every column's default style.
            var font = new Font("Consolas", 12, FontStyle.Regular);
            foreach (var column in gridMain.Columns)
            {
                (column as DataGridViewColumn).DefaultCellStyle.Font = font;
            }

            // Cached so FormatCell compares indexes rather than looking columns up by name for
            // every cell.
            _gridIndexElapsedTime = gridMain.Columns["ElapsedTime"].Index;
            _gridIndexStatus = gridMain.Columns["StatusAndOutcome"].Index;

            // Rebuilds the dropdown from _refreshDropdownContents, replacing whatever items it
            // had.
            tsbRefresh.DropDownItems.Clear();
            foreach (var c in _refreshDropdownContents)
            {
                if (c.Text.StartsWith("-")) tsbRefresh.DropDownItems.Add(new ToolStripSeparator());
                else
                {
                    var item = tsbRefresh.DropDownItems.Add(c.Text);
                    item.Tag = c.Seconds;
                    item.Font = new Font("Segoe UI", 9f, FontStyle.Regular);
                }
            }

            // Column 1 is the Job column, per MySession's property order; OnActivated later
            // replaces this sort with the saved one.
            gridMain.SortByColumnIndex(1);
            // Starts the first fetch. The timer is started again below, so ticks arriving while
            // this fetch runs see _lastRefreshTime a day old and call ResetGridData, which the
            // IsBusy guard turns away.
            ResetGridData();

            // Ticks ten times a second so the countdown label updates promptly; how often data is
            // fetched depends only on _refreshIntervalSeconds.
            timerRefreshData.Interval = 100;
            timerRefreshData.Start();
            // Placeholders until the first PostGridRefresh fills in the counters.
            lblInQueue.Text = "--";
            lblRunning.Text = "--";
            lblLongestPendingStart.Text = "--";
            lblLongestRunning.Text = "--";
        }
        /// <summary>
        /// Rewrites display values for two columns only: elapsed values arrive as nullable
        /// TimeSpans and a null shows as an empty cell, status values show their Description text,
        /// and every other column keeps the grid's own formatting.
        /// </summary>
        private void FormatCell(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == _gridIndexElapsedTime)
            {
                var value = e.Value as TimeSpan?;
                e.Value = value.HasValue ? value.Value.FormatElapsedTime() : "";
            }
            else if (e.ColumnIndex == _gridIndexStatus)
            {
                if (e.Value is JobStatusAndOutcome joao)
                {
                    e.Value = joao.Description();
                }
            }
        }
        private void UninitControls()
        {
            // Stopping the timer on close keeps DoTimerTick from starting fetches for a closed
            // form.
            timerRefreshData.Stop();
        }

        // General UI
        protected override void UpdateControls()
        {
            // Below, the dropdown item whose tagged seconds equal the current interval gets a
            // check mark and the others lose their image; separators fail the cast and are
            // skipped.
            base.UpdateControls();

            // Refresh dropdown
            foreach (var item in tsbRefresh.DropDownItems)
            {
                var mi = item as ToolStripMenuItem;
                if (mi == null) continue;

                if (mi.Tag is int i)
                {
                    if (i == _refreshIntervalSeconds)
                    {
                        mi.Image = Resources.ctxmnu_fa_check;
                        mi.ImageAlign = ContentAlignment.MiddleCenter;
                        mi.ImageScaling = ToolStripItemImageScaling.None;
                    }
                    else
                    {
                        mi.Image = null;
                    }
                }
            }
            // The countdown label is shown only for intervals above one second; at one second, and
            // in manual mode, it stays hidden.
            lblNextRefresh.Visible = _refreshIntervalSeconds > 1;

            // Other
            gridMain.GetSelectedItem(out MySession si);
            // Stop is enabled only for a selected row with a session GUID whose status is neither
            // Dead nor Finished, the same statuses StopJobSession refuses.
            tsbStop.Enabled = !string.IsNullOrWhiteSpace(si?.SessionGuid) && si.Status != ExecutionStatus.Dead && si.Status != ExecutionStatus.Finished;

            // Returns keyboard focus to the grid whenever the form itself holds it.
            if (this.Focused) gridMain.Focus();
        }

        // Data
        private List<SessionDto> GetSessions()
        {
            // Returns the server's full session list, or null when ex.Handle reports the error
            // handled; an unhandled error is rethrown to the worker, which keeps it for the error
            // panel.
            try
            {
                return _jobServer.Sessions.ListAll();
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Load)) throw;
                return null;
            }
        }
        private void StopJob()
        {
            // Stops the grid's selected session; used by the toolbar button and F10.
            gridMain.GetSelectedItem(out MySession si);
            StopJobSession(si);
        }
        private void StopJobSession(MySession session)
        {
            // Sessions that are missing, Dead or Finished are ignored without asking the user.
            if (session == null) return;
            if (session.Status == ExecutionStatus.Dead || session.Status == ExecutionStatus.Finished) return;

            // Only a confirmed request reaches the server; the grid is not refreshed here, so the
            // row shows its new status on the next fetch.
            if (Utils.UserConfirmed($"Are you sure you want to stop this session of \"{session.JobName}\"?", "Stop Job Session", false))
            {
                try
                {
                    // new Guid throws on a malformed SessionGuid; that error goes through
                    // ex.Handle like a server failure and is rethrown only if not handled.
                    _jobServer.Sessions.Kill(new Guid(session.SessionGuid));
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Stop, "Job Session", session.SessionGuid)) throw;
                }
            }
        }

        // Grid
        private Color? DetermineCellForeColor(DataGridViewCellFormattingEventArgs e)
        {
            // Colours a whole row by its session's StatusAndOutcome; any value not listed takes
            // the Unknown colour, and header cells (row index below zero) or rows without a
            // MySession return null to keep the default colour.
            if (e.RowIndex >= 0)
            {
                MySession s = gridMain.Rows[e.RowIndex]?.DataBoundItem as MySession;

                if (s != null)
                {
                    switch (s.StatusAndOutcome)
                    {
                        case JobStatusAndOutcome.NotStarted_Undetermined: return ColorScheme.JobStatusAndOutcome_NotStarted_Undetermined;
                        case JobStatusAndOutcome.Running_Undetermined: return ColorScheme.JobStatusAndOutcome_Running_Undetermined;
                        case JobStatusAndOutcome.Waiting_Undetermined: return ColorScheme.JobStatusAndOutcome_Waiting_Undetermined;
                        case JobStatusAndOutcome.Stopping_Undetermined: return ColorScheme.JobStatusAndOutcome_Stopping_Undetermined;
                        case JobStatusAndOutcome.Finished_Failure: return ColorScheme.JobStatusAndOutcome_Finished_Failure;
                        case JobStatusAndOutcome.Finished_Warning: return ColorScheme.JobStatusAndOutcome_Finished_Warning;
                        default: return ColorScheme.JobStatusAndOutcome_Unknown;
                    }
                }
            }

            return null;
        }
        private bool DetermineCellBold(DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                MySession s = gridMain.Rows[e.RowIndex]?.DataBoundItem as MySession;

                if (s != null)
                {
                    // Only running rows are drawn bold.
                    return s.StatusAndOutcome == JobStatusAndOutcome.Running_Undetermined;
                }
            }

            return false;
        }

        // Refresh
        private void DoTimerTick()
        {
            // Manual mode (0) skips the countdown entirely.
            if (_refreshIntervalSeconds <= 0) return;

            var ts = DateTime.Now - _lastRefreshTime;
            // Seconds left, rounded up and capped at the interval. With a 5-second interval and
            // 2.3 s elapsed, 5 - 2.3 + 0.99 = 3.69, shown as 3; after 4.995 s it is 0.995,
            // truncated to 0, which triggers the refresh. The cap keeps the label at the interval
            // if the clock moved backwards.
            var secs = Math.Min((int)(_refreshIntervalSeconds - ts.TotalSeconds + 0.99), _refreshIntervalSeconds);
            if (secs <= 0)
            {
                // If a fetch is already running this does nothing; otherwise the timer stops until
                // PostGridRefresh restarts it with a fresh _lastRefreshTime.
                ResetGridData();
            }
            if (lblNextRefresh.Visible)
            {
                var s = $"Next refresh in {secs}s";
                // Text is assigned only when it changes, not on every 100 ms tick.
                if (lblNextRefresh.Text != s)
                {
                    lblNextRefresh.Text = s;
                }
            }
        }
        private void ResetGridData()
        {
            // At most one fetch runs at a time; a request made while one is running is dropped,
            // not queued.
            if (bgWorkerForRefresh.IsBusy) return;
            // State is saved before the worker starts, so the restore after rebinding has the
            // selection and scroll from before the fetch.
            PreGridRefresh();
            bgWorkerForRefresh.RunWorkerAsync();
        }
        private void PreGridRefresh()
        {
            // Stopped for the length of the fetch; PostGridRefresh restarts it unless the form hit
            // a fatal error.
            timerRefreshData.Stop();

            // read the currently selected data
            _gridState.SaveFrom(gridMain);
        }
        /// <summary>
        /// Runs on the UI thread with the worker's result, which is an empty list after a failed
        /// fetch, so failures empty the grid and counters.
        /// </summary>
        private void PostGridRefresh(List<MySession> sessions)
        {
            // update the list of jobs
            var jobNames = (from x in sessions
                            select x.JobName)
                            .Distinct()
                            .OrderBy(x => x)
                            .ToList();
            // Names come from every fetched session, before any filter, so the combo lists all
            // jobs even while one is selected.
            jobNames.Insert(0, "<All>");

            // Rebuilding only on change keeps the combo and its selection from resetting on each
            // refresh.
            if (!jobNames.SequenceEqual(_jobNames))
            {
                _jobNames = jobNames;
                if (!cboJobs.IsDisposed)
                {
                    cboJobs.Items.Clear();
                    cboJobs.Items.AddRange(jobNames.ToArray());
                    // Keeps the chosen job selected if it still exists; when it has gone, IndexOf
                    // gives -1, Math.Max turns that into 0 and "<All>" is selected. Setting
                    // SelectedIndex raises cboJobs_SelectedIndexChanged, which updates
                    // _selectedJobName before the filter below reads it.
                    cboJobs.SelectedIndex = Math.Max(0, (_selectedJobName == null) ? 0 : jobNames.IndexOf(_selectedJobName));
                }
            }

            // only show the selected job
            if (_selectedJobName != null)
            {
                // The job filter applies before the counters, so the counters describe the
                // selected job only.
                sessions = (from x in sessions
                            where x.JobName == _selectedJobName
                            select x).ToList();
            }

            // update the status
            var longestRunWaiting = TimeSpan.MinValue;
            // MinValue marks that none was found; the labels show "--" for it.
            var longestPendingStart = TimeSpan.MinValue;
            var countRunning = 0;
            var countInQueue = 0;

            foreach (var s in sessions)
            {
                var session = s.SessionDto;

                // In Queue counts every session not Finished or Dead, running ones included.
                if (session.Status != ExecutionStatus.Finished && session.Status != ExecutionStatus.Dead)
                {
                    countInQueue++;
                }

                // finished or not started is ignored
                if (session.Status == ExecutionStatus.Waiting || session.Status == ExecutionStatus.InProgress || session.Status == ExecutionStatus.Stopping)
                {
                    // Running counts Waiting, InProgress and Stopping sessions; the longest
                    // elapsed time among those that have one feeds Longest Running.
                    countRunning++;
                    if (session.ElapsedTime.HasValue)
                    {
                        if (longestRunWaiting < session.ElapsedTime.Value)
                        {
                            longestRunWaiting = session.ElapsedTime.Value;
                        }
                    }
                }

                if (session.Status == ExecutionStatus.Queued)
                {
                    if (s.QueuedDate.HasValue)
                    {
                        // A Queued session's wait runs from its queued date, already shifted to
                        // local time, to now; queued at 10:00:00 and now 10:02:30 gives 2 min 30
                        // s.
                        var ts = DateTime.Now - s.QueuedDate.Value;
                        if (longestPendingStart < ts)
                        {
                            longestPendingStart = ts;
                        }
                    }
                }
            }
            // Status toggles apply after the counters, so they change the rows but not the
            // numbers. With no toggle checked every row stays; otherwise a row stays if any
            // checked toggle matches it. Running covers Waiting and InProgress, and Dead or
            // Stopping rows appear only when no toggle is checked.
            var sessions2 = sessions.ToList();
            sessions = new List<MySession>();
            foreach (var session in sessions2)
            {
                var keep = false;
                if (tsbNotStarted.Checked || tsbRunning.Checked || tsbFinished.Checked)
                {
                    if (tsbNotStarted.Checked) keep |= session.Status == ExecutionStatus.Queued;
                    if (tsbRunning.Checked) keep |= session.Status == ExecutionStatus.Waiting || session.Status == ExecutionStatus.InProgress;
                    if (tsbFinished.Checked) keep |= session.Status == ExecutionStatus.Finished;
                }
                else
                {
                    keep = true;
                }

                if (keep)
                {
                    sessions.Add(session);
                }
            }

            // update the grid
            lblInQueue.Text = countInQueue.ToString();
            lblRunning.Text = countRunning.ToString();
            // The labels use FormatElapsedTime(false), while grid cells use the default overload.
            lblLongestPendingStart.Text = longestPendingStart == TimeSpan.MinValue ? "--" : longestPendingStart.FormatElapsedTime(false);
            lblLongestRunning.Text = longestRunWaiting == TimeSpan.MinValue ? "--" : longestRunWaiting.FormatElapsedTime(false);

            // After a fatal error the grid is left as is and the timer stays stopped; once loading
            // has finished the form is closed here, and before that OnActivated does the closing.
            if (this.EncounteredFatalError)
            {
                if (_isFinishedLoading) Utils.CloseForm(this);
            }
            else
            {
                // A new binding list on every refresh; the sort and the selection are reapplied
                // because the rows are new MySession objects.
                gridMain.DataSource = new SortableBindingList<MySession>(sessions);

                _gridState.RestoreTo(gridMain);

                // The countdown restarts from when the data arrived, not from when the fetch
                // began.
                _lastRefreshTime = DateTime.Now;
                timerRefreshData.Start();
            }
        }

        // Error handling
        private void ShowGridError(Exception ex)
        {
            // Only an error that arrives while the panel is hidden is recorded and shown; later
            // ones leave the panel's text and time unchanged until Close Error hides it.
            if (!pnlGridError.Visible)
            {
                _gridErrorDateTime = DateTime.Now;
                _gridErrorException = ex;

                // The panel takes the grid's position and size and is anchored on all sides, so it
                // keeps covering the grid as the form resizes.
                pnlGridError.Location = gridMain.Location;
                pnlGridError.Size = gridMain.Size;
                pnlGridError.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                pnlGridError.BringToFront();
                txtGridError.Text = OBREZA.JobServer.Abstract.Extensions.PrettyException(ex);

                pnlGridError.Visible = true;
            }
        }
        private void HideGridError()
        {
            pnlGridError.Visible = false;
        }

        // IWindowHooks
        public override bool CloseIfUserAllows()
        {
            // There is nothing to confirm, so the form always closes and reports true.
            Utils.CloseForm(this);
            return true;
        }

        // Form overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Settings are read before InitControls; the stored widths and sort are applied later
            // in OnActivated, once the columns exist.
            _settings.Read();

            InitControls();

            // If the fetch started by InitControls is still running, the IsBusy guard makes this
            // call do nothing.
            ResetGridData();

            UpdateControls();

            // From here on PostGridRefresh may close the form on a fatal error.
            _isFinishedLoading = true;
        }
        protected override void OnActivated(EventArgs e)
        {
            // The saved layout is applied on activations while the base form has not finished
            // loading; later activations leave the user's changes alone.
            if (!this._formHasFinishedLoading)
            {
                // Auto sizing is turned off so the stored widths stick.
                gridMain.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                if (_settings.CWStatusAndOutcome > 0) gridMain.Columns["StatusAndOutcome"].Width = _settings.CWStatusAndOutcome;
                if (_settings.CWJobName > 0) gridMain.Columns["JobName"].Width = _settings.CWJobName;
                if (_settings.CWModuleName > 0) gridMain.Columns["ModuleName"].Width = _settings.CWModuleName;
                if (_settings.CWStepXofY > 0) gridMain.Columns["StepXofY"].Width = _settings.CWStepXofY;
                if (_settings.CWQueuedDate > 0) gridMain.Columns["QueuedDate"].Width = _settings.CWQueuedDate;
                if (_settings.CWStartDate > 0) gridMain.Columns["StartDate"].Width = _settings.CWStartDate;
                if (_settings.CWElapsedTime > 0) gridMain.Columns["ElapsedTime"].Width = _settings.CWElapsedTime;
                if (_settings.CWMessage > 0) gridMain.Columns["Message"].Width = _settings.CWMessage;

                // A stored index of 0 or less, including the -1 default, sorts by column 0.
                var sortCol = _settings.SortColumnIndex > 0 ? _settings.SortColumnIndex : 0;
                var sortOrder = (SortOrder)_settings.SortOrder;
                gridMain.SortByColumnIndex(sortCol, sortOrder);

                // Captured again so the next restore keeps this sort rather than the one
                // InitControls set before the first fetch.
                _gridState.SaveFrom(gridMain);

                gridMain.Focus();
            }

            base.OnActivated(e);

            if (this.EncounteredFatalError) Utils.CloseForm(this);
        }
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Widths and sort are copied into the settings and saved through OnClosing before the
            // base handler runs.
            _settings.CWStatusAndOutcome = gridMain.Columns["StatusAndOutcome"].Width;
            _settings.CWJobName = gridMain.Columns["JobName"].Width;
            _settings.CWModuleName = gridMain.Columns["ModuleName"].Width;
            _settings.CWStepXofY = gridMain.Columns["StepXofY"].Width;
            _settings.CWQueuedDate = gridMain.Columns["QueuedDate"].Width;
            _settings.CWStartDate = gridMain.Columns["StartDate"].Width;
            _settings.CWElapsedTime = gridMain.Columns["ElapsedTime"].Width;
            _settings.CWMessage = gridMain.Columns["Message"].Width;
            gridMain.GetCurrentSortInfo(out var colIndex, out var colOrder);
            // With no sort reported, column 1 (Job) and Ascending are stored.
            _settings.SortColumnIndex = colIndex ?? 1;
            _settings.SortOrder = (int)(colOrder ?? SortOrder.Ascending);
            _settings.OnClosing();

            base.OnFormClosing(e);

            // A pending cancellation makes a running worker skip its Invoke back to the form, if
            // it has not reached that point yet.
            if (bgWorkerForRefresh.IsBusy)
                bgWorkerForRefresh.CancelAsync();
            bgWorkerForRefresh.Dispose();
        }
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stops the refresh timer once the form has closed.
            this.UninitControls();

            base.OnFormClosed(e);
        }
        private void timerRefreshData_Tick(object sender, EventArgs e)
        {
            this.DoTimerTick();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // KeyPreview is on, so Escape closes the form from any control.
            if (e.KeyChar == (char)Keys.Escape)
            {
                this.Close();
                e.Handled = true;
                return;
            }

            base.OnKeyPress(e);
        }

        // Other events
        private void bgWorkerForRefresh_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; sessions starts empty, and that empty list is what gets
            // posted when fetching throws.
            Exception exception = null;
            var sessions = new List<MySession>();
            try
            {
                // ToList gives each refresh its own list of the sample sessions; real sessions are
                // wrapped with the server's time zone offset, and a null list from GetSessions
                // becomes an empty one.
                sessions = useFakeData 
                    ? _fakedata.ToList() 
                    : GetSessions()?.Select(x => new MySession(x, _serverInfo.TimeZoneOffset)).ToList() ?? new List<MySession>();
            }
            catch (InvalidOperationException ex)
            {
                // this is a graceful error
                if (!(ex.Message ?? "").ToLower().Contains("cannot access a disposed object")) exception = ex;
            }
            catch (Exception ex)
            {
                // Any other exception, and an InvalidOperationException without the
                // disposed-object text, is kept for logging and the error panel; the catch above
                // drops only the disposed-object case.
                exception = ex;
            }
            finally
            {
                // The result is posted from finally, so the grid updates after errors too; Invoke
                // waits until PostGridRefresh has run on the UI thread.
                if (!bgWorkerForRefresh.CancellationPending)
                {
                    // post result
                    this.Invoke(new Action(() =>
                    {
                        PostGridRefresh(sessions);
                    }));
                }
            }

            if (exception != null)
            {
                // A message is logged only when it differs from the last one logged; a success
                // resets this, so the same message after a good fetch is logged again.
                if (_prevErrorMessage != exception.Message)
                {
                    _prevErrorMessage = exception.Message;
                    Utils.WriteToEventLog(OBREZA.JobServer.Abstract.Extensions.PrettyException(exception), EventLogEntryType.Error);
                }

                // _gotDataSinceLastError still holds the previous fetch's outcome here; it is
                // updated only at the end.
                if (_gotDataSinceLastError)
                {
                    this.Invoke(new Action(() => ShowGridError(exception)));
                }
            }
            else
            {
                _prevErrorMessage = "";
            }

            // Set after the checks above, for the next fetch to read.
            _gotDataSinceLastError = exception == null;
        }
        private void gridMain_KeyDown(object sender, KeyEventArgs e)
        {
            // F10 on the grid stops the selected session, as the toolbar button does.
            e.ProcessKey
            (
                f10: () => StopJob()
            );
        }
        private void gridMain_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The next refresh keeps this sort because PreGridRefresh saves it before each fetch.
            gridMain.SortByColumnIndex(e.ColumnIndex);
        }
        private void gridMain_SelectionChanged(object sender, EventArgs e)
        {
            // Toolbar state, including the Stop button, follows the selected row.
            UpdateControls();
        }
        private void btnGridErrorClose_Click(object sender, EventArgs e)
        {
            // Hiding does not clear the stored error; a failure after a later successful fetch
            // shows a new one.
            HideGridError();
        }

        // Grid Error
        private void btnGridErrorCopy_Click(object sender, EventArgs e)
        {
            // Clipboard text is a heading with the error time, a blank line and the formatted
            // exception, or "<NO ERROR>" if none was stored.
            var buf = new StringBuilder();

            buf.AppendLine($"The following exception occurred in the Job Server Monitor at {_gridErrorDateTime}");
            buf.AppendLine();
            buf.AppendLine(_gridErrorException == null ? "<NO ERROR>" : _gridErrorException.PrettyException());

            Clipboard.SetText(buf.ToString());

            lblGridErrorCopy.Visible = true;

            // The tick mark hides one second after the first click; clicking again while the timer
            // runs does not extend that.
            if (!timerCopy.Enabled)
            {
                timerCopy.Interval = 1000;
                timerCopy.Start();
            }
        }
        private void timerCopy_Tick(object sender, EventArgs e)
        {
            // One-shot: the tick hides the mark and stops the timer.
            lblGridErrorCopy.Visible = false;
            timerCopy.Stop();
        }

        // Grid stuff
        /// <summary>
        /// The grid makes a column for each property in this order, so the columns of
        /// _columnSpecs come first and in its order: column 1 is the Job.
        /// </summary>
        public class MySession
        {
            public JobStatusAndOutcome StatusAndOutcome { get; set; }
            public string JobName { get; set; }
            public string ModuleName { get; set; }
            /// <summary>
            /// Text such as "2/5", built from Step and TotalSteps.
            /// </summary>
            public string StepXofY { get; set; }
            public DateTime? QueuedDate { get; set; }
            public DateTime? StartDate { get; set; }
            public TimeSpan? ElapsedTime { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// SessionDto and the properties after it carry what the row actions and filters read:
            /// the GUID, trigger, dates and raw status values.
            /// </summary>
            public OBREZA.JobServer.Model.SessionDto SessionDto { get; set; }
            public string SessionGuid { get; set; }
            public TriggerType TriggerType { get; set; }
            public string StepName { get; set; }
            public DateTime? EndDate { get; set; }

            public ExecutionStatus Status { get; set; }
            public ExecutionOutcome Outcome { get; set; }
            public int Step { get; set; }
            public int TotalSteps { get; set; }

            /// <summary>
            /// Leaves every property at its default.
            /// </summary>
            public MySession()
            {
            }
            public MySession(SessionDto s, int timezoneOffset)
            {
                // The server's times are moved from its time zone into this machine's, the one
                // the grid shows and DateTime.Now counts in.
                var shift = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes - timezoneOffset;
                SessionDto = s;
                SessionGuid = s.SessionGuid;
                // Comes straight from the DTO and drives row colour, bold text and the Status
                // column.
                StatusAndOutcome = s.JobStatusAndOutcome;
                TriggerType = s.TriggerType;
                JobName = s.JobName;
                StepName = s.StepName;
                ModuleName = s.ModuleName;
                // A local offset of +60 minutes and a server offset of 0 give a shift of 60, so a
                // server 09:00 shows as 10:00; ElapsedTime is a duration and is copied unshifted.
                QueuedDate = s.QueuedDate?.AddMinutes(shift);
                ElapsedTime = s.ElapsedTime;
                StartDate = s.StartDate?.AddMinutes(shift);
                EndDate = s.EndDate?.AddMinutes(shift);
                StepXofY = $"{s.Step}/{s.TotalSteps}";
                Message = s.Message;

                Status = s.Status;
                Outcome = s.Outcome;
                Step = s.Step;
                TotalSteps = s.TotalSteps;
            }
        }
        private class GridState
        {
            /// <summary>
            /// Row from the previous binding; only its SessionGuid is used, to find the matching
            /// new row.
            /// </summary>
            public MySession SelectedItem;
            public int? ColumnIndex;
            public SortOrder? SortOrder;
            public int TopRow;

            /// <summary>
            /// Called before each fetch and on the first activation, after the saved sort is
            /// applied.
            /// </summary>
            public void SaveFrom(DataGridViewEx grid)
            {
                grid.GetSelectedItem(out SelectedItem);
                grid.GetCurrentSortInfo(out ColumnIndex, out SortOrder);
                TopRow = grid.FirstDisplayedScrollingRowIndex;
            }
            /// <summary>
            /// Sort first, then selection by GUID, then scroll, since sorting reorders the rows the
            /// other two depend on.
            /// </summary>
            public void RestoreTo(DataGridViewEx grid)
            {
                if (ColumnIndex != null)
                {
                    grid.SortByColumnIndex(ColumnIndex.Value, SortOrder);
                }

                if (SelectedItem != null)
                {
                    // Matched by GUID because the rows are new objects after each fetch.
                    grid.SetSelectedItem<MySession>(x => x.SessionGuid == SelectedItem.SessionGuid);
                }

                if (grid.Rows.Count > 0)
                {
                    // Any exception from setting the scroll position is ignored, leaving the grid
                    // where binding put it.
                    try
                    {
                        var idx = grid.Rows.Count - 1;
                        // TopRow is clamped to the last row: with TopRow 12 and 5 rows the grid
                        // scrolls to row 4, and a negative TopRow also goes to the last row.
                        if (TopRow >= 0) idx = Math.Min(TopRow, idx);
                        grid.FirstDisplayedScrollingRowIndex = idx;
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
        }

        private void gridMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Double-clicking any cell opens the job log for the selected row.
            gridMain.GetSelectedItem(out MySession si);
            LaunchJobLog(si);
        }
        private void LaunchJobLog(MySession session)
        {
            // Needs an MDI parent of type frmMain and a session GUID that parses; otherwise
            // nothing opens.
            if (!(MdiParent is frmMain main)) return;

            if (session == null || !Guid.TryParse(session.SessionGuid, out Guid sessionGuid)) return;

            // Dates are written as yyyy-MM-dd HH:mm:ss in local time, or empty when missing; the
            // start date fills SubmitDate.
            var ud = new ExecuteHistoryDtoForUI
            {
                Status = session.Status.ToString(),
                Outcome = session.Outcome.ToString(),
                SubmitDate = session.StartDate == null ? string.Empty : session.StartDate.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                EndDate = session.EndDate?.ToString("yyyy-MM-dd HH:mm:ss") ?? string.Empty,
                Dto = new ExecuteHistoryDtoForView { SessionGuid = sessionGuid }
            };
            // The session GUID is passed to LaunchMDI together with the factory that builds the
            // log form.
            main.LaunchMDI<frmJobLog>(_jobServer, () => new frmJobLog(_jobServer, session.JobName, ud), sessionGuid);
        }
        /// <summary>
        /// Any dropdown click restarts the countdown and runs a tick at once, so the label shows
        /// the new interval straight away; a click on anything but a menu item leaves the interval
        /// unchanged.
        /// </summary>
        private void tsbRefresh_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem is ToolStripMenuItem tsmi)
            {
                if (tsmi.Tag is int seconds)
                {
                    _refreshIntervalSeconds = seconds;
                }
            }

            _lastRefreshTime = DateTime.Now;
            DoTimerTick();
            UpdateControls();
        }
        private void tsbRefresh_ButtonClick(object sender, EventArgs e)
        {
            // Manual refresh; ignored while a fetch is running.
            ResetGridData();
        }
        private void tsbStop_Click(object sender, EventArgs e)
        {
            StopJob();
        }

        /// <summary>
        /// The toggles check themselves through CheckOnClick; PostGridRefresh reads their state, so
        /// a change shows on the next refresh.
        /// </summary>
        private void tsbNotStarted_Click(object sender, EventArgs e)
        {
        }
        private void tsbRunning_Click(object sender, EventArgs e)
        {
        }
        private void tsbFinished_Click(object sender, EventArgs e)
        {
        }

        private void cboJobs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is "<All>" and maps to null, as does -1 when nothing is selected.
            _selectedJobName = cboJobs.SelectedIndex <= 0 ? null : cboJobs.Items[cboJobs.SelectedIndex] as string;
        }

        private void gridMain_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only a right-click on a data row opens the menu, and it acts on that row's session
            // rather than on the selection.
            if (e.Button != MouseButtons.Right) return;

            if (e.RowIndex < 0) return;

            if (!(gridMain.Rows[e.RowIndex]?.DataBoundItem is MySession session)) return;

            // The first item shows the job name and is disabled; Stop is disabled for Dead or
            // Finished sessions, and StopJobSession checks the same statuses again.
            var menu = new ContextMenu();
            var mi = new MenuItem(session.JobName);
            mi.Enabled = false;
            menu.MenuItems.Add(mi);
            menu.MenuItems.Add(new MenuItem("-"));
            var mi1 = new MenuItem("Stop", (s, a) => { StopJobSession(session); });
            mi1.Enabled = session.Status != ExecutionStatus.Dead && session.Status != ExecutionStatus.Finished;
            menu.MenuItems.Add(mi1);
            // Start, Edit and View History need the DTO's DefinitionId and do nothing without it.
            menu.MenuItems.Add(new MenuItem("Start New Instance", (s, a) => { StartJob(session); }));
            menu.MenuItems.Add(new MenuItem("-"));
            menu.MenuItems.Add(new MenuItem("Edit", (s, a) => { Edit(session); }));
            menu.MenuItems.Add(new MenuItem("-"));
            menu.MenuItems.Add(new MenuItem("Job Log", (s, a) => { LaunchJobLog(session); }));
            menu.MenuItems.Add(new MenuItem("View History", (s, a) => { LaunchViewHistory(session); }));
            // Shown at the cursor, converted to grid coordinates.
            menu.Show(gridMain, gridMain.PointToClient(Cursor.Position));
            // Disposed once the chosen item has run: Windows delivers its click after Show returns.
            BeginInvoke(new Action(menu.Dispose));
        }

        private void StartJob(MySession session)
        {
            // Starts a new run from the session's job definition through the shared server
            // connections.
            if (session?.SessionDto == null || !session.SessionDto.DefinitionId.HasValue) return;

            Program.ServerConnections.StartJob(_jobServer, session.SessionDto.DefinitionId.Value);
        }
        private void LaunchViewHistory(MySession session)
        {
            if (session?.SessionDto == null || !session.SessionDto.DefinitionId.HasValue) return;
            if (!(MdiParent is frmMain main)) return;

            // The definition id builds the history form and, with the server, forms the
            // JobUniqueIdentifier passed to LaunchMDI.
            long id = session.SessionDto.DefinitionId.Value;
            main.LaunchMDI<frmExecutionHistory>(_jobServer,
                () => new frmExecutionHistory(_jobServer, id, session.JobName),
                new JobUniqueIdentifier(_jobServer, id));
        }
        private void Edit(MySession session)
        {
            if (session?.SessionDto == null || !session.SessionDto.DefinitionId.HasValue) return;
            if (!(MdiParent is frmMain main)) return;

            var id = session.SessionDto.DefinitionId.Value;

            // Opens the definition editor for the session's definition id, keyed like the history
            // form.
            main.LaunchMDI<frmJobDefinition>(_jobServer,
                () => new frmJobDefinition(_jobServer, id),
                new JobUniqueIdentifier(_jobServer, id));
        }

        // Designer ------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // The designer container holds the three timers created with it, so disposing it
            // disposes them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar, counter panel, grid and an error panel that starts hidden, and
        /// attaches the event handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMonitor));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.timerRefreshData = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbStop = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripSplitButton();
            this.tslSpacer = new System.Windows.Forms.ToolStripLabel();
            this.lblNextRefresh = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.lblShow = new System.Windows.Forms.ToolStripLabel();
            this.tsbNotStarted = new System.Windows.Forms.ToolStripButton();
            this.tsbRunning = new System.Windows.Forms.ToolStripButton();
            this.tsbFinished = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tslJobs = new System.Windows.Forms.ToolStripLabel();
            this.cboJobs = new System.Windows.Forms.ToolStripComboBox();
            this.gridMain = new DataGridViewEx();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblpLongestRunning = new System.Windows.Forms.Label();
            this.lblpLongestPendingStart = new System.Windows.Forms.Label();
            this.lblLongestRunning = new System.Windows.Forms.Label();
            this.lblpRunning = new System.Windows.Forms.Label();
            this.lblLongestPendingStart = new System.Windows.Forms.Label();
            this.lblRunning = new System.Windows.Forms.Label();
            this.lblInQueue = new System.Windows.Forms.Label();
            this.lblpInQueue = new System.Windows.Forms.Label();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.bgWorkerForRefresh = new System.ComponentModel.BackgroundWorker();
            this.pnlGridError = new System.Windows.Forms.Panel();
            this.lblGridErrorCopy = new System.Windows.Forms.Label();
            this.btnGridErrorCopy = new System.Windows.Forms.Button();
            this.txtGridError = new System.Windows.Forms.TextBox();
            this.lblGridErrorTitle = new System.Windows.Forms.Label();
            this.btnGridErrorClose = new System.Windows.Forms.Button();
            this.timerCopy = new System.Windows.Forms.Timer(this.components);
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMain)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnlGridError.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerRefreshData
            // 
            this.timerRefreshData.Tick += new System.EventHandler(this.timerRefreshData_Tick);
            // 
            // toolStrip
            // 
            this.toolStrip.AccessibleName = "Main toolbar";
            this.toolStrip.AllowMerge = false;
            this.toolStrip.AutoSize = false;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbStop,
            this.tsbRefresh,
            this.tslSpacer,
            this.lblNextRefresh,
            this.toolStripSeparator1,
            this.lblShow,
            this.tsbNotStarted,
            this.tsbRunning,
            this.tsbFinished,
            this.toolStripSeparator2,
            this.tslJobs,
            this.cboJobs});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip.Size = new System.Drawing.Size(1387, 39);
            this.toolStrip.TabIndex = 25;
            this.toolStrip.Text = "ToolStrip";
            // 
            // tsbStop
            // 
            this.tsbStop.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbStop.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_octogon;
            this.tsbStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbStop.Name = "tsbStop";
            this.tsbStop.Size = new System.Drawing.Size(76, 36);
            this.tsbStop.Text = "Stop";
            this.tsbStop.Click += new System.EventHandler(this.tsbStop_Click);
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbRefresh.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_sync;
            this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new System.Drawing.Size(109, 36);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.ButtonClick += new System.EventHandler(this.tsbRefresh_ButtonClick);
            this.tsbRefresh.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsbRefresh_DropDownItemClicked);
            // 
            // tslSpacer
            // 
            this.tslSpacer.AutoSize = false;
            this.tslSpacer.Name = "tslSpacer";
            this.tslSpacer.Size = new System.Drawing.Size(20, 25);
            // 
            // lblNextRefresh
            // 
            this.lblNextRefresh.AutoSize = false;
            this.lblNextRefresh.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
            this.lblNextRefresh.Name = "lblNextRefresh";
            this.lblNextRefresh.Size = new System.Drawing.Size(175, 36);
            this.lblNextRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblNextRefresh.Visible = false;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
            // 
            // lblShow
            // 
            this.lblShow.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShow.Name = "lblShow";
            this.lblShow.Size = new System.Drawing.Size(56, 36);
            this.lblShow.Text = "Show:";
            // 
            // tsbNotStarted
            // 
            this.tsbNotStarted.CheckOnClick = true;
            this.tsbNotStarted.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbNotStarted.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.tsbNotStarted.Image = ((System.Drawing.Image)(resources.GetObject("tsbNotStarted.Image")));
            this.tsbNotStarted.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNotStarted.Name = "tsbNotStarted";
            this.tsbNotStarted.Size = new System.Drawing.Size(93, 36);
            this.tsbNotStarted.Text = "Not Started";
            this.tsbNotStarted.ToolTipText = "Show jobs that have not started";
            this.tsbNotStarted.Click += new System.EventHandler(this.tsbNotStarted_Click);
            // 
            // tsbRunning
            // 
            this.tsbRunning.CheckOnClick = true;
            this.tsbRunning.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbRunning.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.tsbRunning.Image = ((System.Drawing.Image)(resources.GetObject("tsbRunning.Image")));
            this.tsbRunning.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRunning.Name = "tsbRunning";
            this.tsbRunning.Size = new System.Drawing.Size(73, 36);
            this.tsbRunning.Text = "Running";
            this.tsbRunning.ToolTipText = "Show jobs that are running or waiting";
            this.tsbRunning.Click += new System.EventHandler(this.tsbRunning_Click);
            // 
            // tsbFinished
            // 
            this.tsbFinished.CheckOnClick = true;
            this.tsbFinished.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbFinished.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.tsbFinished.Image = ((System.Drawing.Image)(resources.GetObject("tsbFinished.Image")));
            this.tsbFinished.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFinished.Name = "tsbFinished";
            this.tsbFinished.Size = new System.Drawing.Size(72, 36);
            this.tsbFinished.Text = "Finished";
            this.tsbFinished.ToolTipText = "Show jobs that have finished";
            this.tsbFinished.Click += new System.EventHandler(this.tsbFinished_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
            // 
            // tslJobs
            // 
            this.tslJobs.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tslJobs.Name = "tslJobs";
            this.tslJobs.Size = new System.Drawing.Size(48, 36);
            this.tslJobs.Text = "Jobs:";
            // 
            // cboJobs
            // 
            this.cboJobs.AutoSize = false;
            this.cboJobs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboJobs.DropDownWidth = 200;
            this.cboJobs.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.cboJobs.Name = "cboJobs";
            this.cboJobs.Size = new System.Drawing.Size(200, 29);
            this.cboJobs.SelectedIndexChanged += new System.EventHandler(this.cboJobs_SelectedIndexChanged);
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
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridMain.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.gridMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridMain.DefaultCellStyle = dataGridViewCellStyle3;
            this.gridMain.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.gridMain.Location = new System.Drawing.Point(0, 70);
            this.gridMain.MultiSelect = false;
            this.gridMain.Name = "gridMain";
            this.gridMain.RowHeadersVisible = false;
            this.gridMain.RowHeadersWidth = 62;
            this.gridMain.RowTemplate.Height = 28;
            this.gridMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridMain.Size = new System.Drawing.Size(1387, 557);
            this.gridMain.TabIndex = 24;
            this.gridMain.TransparentRowHighlightBorderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
            this.gridMain.TransparentRowHighlightMode = true;
            this.gridMain.TransparentRowHighlightWidth = 2;
            this.gridMain.TransparentRowHightlightColor = System.Drawing.SystemColors.Highlight;
            this.gridMain.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridMain_ColumnHeaderMouseClick);
            this.gridMain.SelectionChanged += new System.EventHandler(this.gridMain_SelectionChanged);
            this.gridMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridMain_KeyDown);
            this.gridMain.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMain_CellDoubleClick);
            this.gridMain.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridMain_CellMouseClick);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.lblpLongestRunning);
            this.panel1.Controls.Add(this.lblpLongestPendingStart);
            this.panel1.Controls.Add(this.lblLongestRunning);
            this.panel1.Controls.Add(this.lblpRunning);
            this.panel1.Controls.Add(this.lblLongestPendingStart);
            this.panel1.Controls.Add(this.lblRunning);
            this.panel1.Controls.Add(this.lblInQueue);
            this.panel1.Controls.Add(this.lblpInQueue);
            this.panel1.Location = new System.Drawing.Point(0, 42);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1387, 29);
            this.panel1.TabIndex = 26;
            // 
            // lblpLongestRunning
            // 
            this.lblpLongestRunning.AutoSize = true;
            this.lblpLongestRunning.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblpLongestRunning.Location = new System.Drawing.Point(529, 4);
            this.lblpLongestRunning.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblpLongestRunning.Name = "lblpLongestRunning";
            this.lblpLongestRunning.Size = new System.Drawing.Size(126, 21);
            this.lblpLongestRunning.TabIndex = 16;
            this.lblpLongestRunning.Text = "Longest Running";
            this.lblpLongestRunning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblpLongestPendingStart
            // 
            this.lblpLongestPendingStart.AutoSize = true;
            this.lblpLongestPendingStart.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblpLongestPendingStart.Location = new System.Drawing.Point(257, 4);
            this.lblpLongestPendingStart.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblpLongestPendingStart.Name = "lblpLongestPendingStart";
            this.lblpLongestPendingStart.Size = new System.Drawing.Size(158, 21);
            this.lblpLongestPendingStart.TabIndex = 16;
            this.lblpLongestPendingStart.Text = "Longest Pending Start";
            this.lblpLongestPendingStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLongestRunning
            // 
            this.lblLongestRunning.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLongestRunning.Location = new System.Drawing.Point(655, 4);
            this.lblLongestRunning.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLongestRunning.Name = "lblLongestRunning";
            this.lblLongestRunning.Size = new System.Drawing.Size(110, 21);
            this.lblLongestRunning.TabIndex = 16;
            this.lblLongestRunning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblpRunning
            // 
            this.lblpRunning.AutoSize = true;
            this.lblpRunning.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblpRunning.Location = new System.Drawing.Point(130, 4);
            this.lblpRunning.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblpRunning.Name = "lblpRunning";
            this.lblpRunning.Size = new System.Drawing.Size(68, 21);
            this.lblpRunning.TabIndex = 16;
            this.lblpRunning.Text = "Running";
            this.lblpRunning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLongestPendingStart
            // 
            this.lblLongestPendingStart.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLongestPendingStart.Location = new System.Drawing.Point(415, 4);
            this.lblLongestPendingStart.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLongestPendingStart.Name = "lblLongestPendingStart";
            this.lblLongestPendingStart.Size = new System.Drawing.Size(110, 21);
            this.lblLongestPendingStart.TabIndex = 16;
            this.lblLongestPendingStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRunning
            // 
            this.lblRunning.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRunning.Location = new System.Drawing.Point(202, 4);
            this.lblRunning.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRunning.Name = "lblRunning";
            this.lblRunning.Size = new System.Drawing.Size(51, 21);
            this.lblRunning.TabIndex = 16;
            this.lblRunning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInQueue
            // 
            this.lblInQueue.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInQueue.Location = new System.Drawing.Point(75, 4);
            this.lblInQueue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblInQueue.Name = "lblInQueue";
            this.lblInQueue.Size = new System.Drawing.Size(51, 21);
            this.lblInQueue.TabIndex = 16;
            this.lblInQueue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblpInQueue
            // 
            this.lblpInQueue.AutoSize = true;
            this.lblpInQueue.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblpInQueue.Location = new System.Drawing.Point(2, 4);
            this.lblpInQueue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblpInQueue.Name = "lblpInQueue";
            this.lblpInQueue.Size = new System.Drawing.Size(73, 21);
            this.lblpInQueue.TabIndex = 16;
            this.lblpInQueue.Text = "In Queue";
            this.lblpInQueue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bgWorkerForRefresh
            // 
            this.bgWorkerForRefresh.WorkerSupportsCancellation = true;
            this.bgWorkerForRefresh.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorkerForRefresh_DoWork);
            // 
            // pnlGridError
            // 
            this.pnlGridError.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlGridError.Controls.Add(this.lblGridErrorCopy);
            this.pnlGridError.Controls.Add(this.btnGridErrorCopy);
            this.pnlGridError.Controls.Add(this.txtGridError);
            this.pnlGridError.Controls.Add(this.lblGridErrorTitle);
            this.pnlGridError.Controls.Add(this.btnGridErrorClose);
            this.pnlGridError.Location = new System.Drawing.Point(261, 190);
            this.pnlGridError.Name = "pnlGridError";
            this.pnlGridError.Size = new System.Drawing.Size(816, 325);
            this.pnlGridError.TabIndex = 27;
            this.pnlGridError.Visible = false;
            // 
            // lblGridErrorCopy
            // 
            this.lblGridErrorCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblGridErrorCopy.Font = new System.Drawing.Font("Segoe UI Semilight", 10F);
            this.lblGridErrorCopy.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_check;
            this.lblGridErrorCopy.Location = new System.Drawing.Point(192, 273);
            this.lblGridErrorCopy.Name = "lblGridErrorCopy";
            this.lblGridErrorCopy.Size = new System.Drawing.Size(34, 34);
            this.lblGridErrorCopy.TabIndex = 18;
            this.lblGridErrorCopy.Visible = false;
            // 
            // btnGridErrorCopy
            // 
            this.btnGridErrorCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnGridErrorCopy.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGridErrorCopy.Location = new System.Drawing.Point(17, 273);
            this.btnGridErrorCopy.Name = "btnGridErrorCopy";
            this.btnGridErrorCopy.Size = new System.Drawing.Size(175, 36);
            this.btnGridErrorCopy.TabIndex = 17;
            this.btnGridErrorCopy.Text = "Copy to Clipboard";
            this.btnGridErrorCopy.UseVisualStyleBackColor = true;
            this.btnGridErrorCopy.Click += new System.EventHandler(this.btnGridErrorCopy_Click);
            // 
            // txtGridError
            // 
            this.txtGridError.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtGridError.BackColor = System.Drawing.Color.White;
            this.txtGridError.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtGridError.Location = new System.Drawing.Point(17, 48);
            this.txtGridError.Multiline = true;
            this.txtGridError.Name = "txtGridError";
            this.txtGridError.ReadOnly = true;
            this.txtGridError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtGridError.Size = new System.Drawing.Size(784, 208);
            this.txtGridError.TabIndex = 3;
            // 
            // lblGridErrorTitle
            // 
            this.lblGridErrorTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGridErrorTitle.BackColor = System.Drawing.Color.Maroon;
            this.lblGridErrorTitle.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGridErrorTitle.ForeColor = System.Drawing.Color.White;
            this.lblGridErrorTitle.Location = new System.Drawing.Point(1, 0);
            this.lblGridErrorTitle.Name = "lblGridErrorTitle";
            this.lblGridErrorTitle.Size = new System.Drawing.Size(814, 33);
            this.lblGridErrorTitle.TabIndex = 2;
            this.lblGridErrorTitle.Text = "An error has been encountered while refreshing the monitor";
            this.lblGridErrorTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnGridErrorClose
            // 
            this.btnGridErrorClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGridErrorClose.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGridErrorClose.Location = new System.Drawing.Point(679, 273);
            this.btnGridErrorClose.Name = "btnGridErrorClose";
            this.btnGridErrorClose.Size = new System.Drawing.Size(122, 35);
            this.btnGridErrorClose.TabIndex = 1;
            this.btnGridErrorClose.Text = "Close Error";
            this.btnGridErrorClose.UseVisualStyleBackColor = true;
            this.btnGridErrorClose.Click += new System.EventHandler(this.btnGridErrorClose_Click);
            // 
            // timerCopy
            // 
            this.timerCopy.Interval = 1000;
            this.timerCopy.Tick += new System.EventHandler(this.timerCopy_Tick);
            // 
            // frmMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1387, 627);
            this.ControlBox = false;
            this.Controls.Add(this.pnlGridError);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.gridMain);
            this.KeyPreview = true;
            this.Name = "frmMonitor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Monitor";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMain)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlGridError.ResumeLayout(false);
            this.pnlGridError.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// DataGridViewEx supplies the selection, sort and formatting hooks used throughout.
        /// </summary>
        private DataGridViewEx gridMain;
        /// <summary>
        /// Drives DoTimerTick; its interval is set in InitControls.
        /// </summary>
        private System.Windows.Forms.Timer timerRefreshData;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripSplitButton tsbRefresh;
        /// <summary>
        /// Countdown text written by DoTimerTick.
        /// </summary>
        private System.Windows.Forms.ToolStripLabel lblNextRefresh;
        private System.Windows.Forms.ToolStripLabel tslSpacer;
        private System.Windows.Forms.ToolStripButton tsbStop;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblpLongestRunning;
        private System.Windows.Forms.Label lblpLongestPendingStart;
        private System.Windows.Forms.Label lblLongestRunning;
        private System.Windows.Forms.Label lblpRunning;
        private System.Windows.Forms.Label lblLongestPendingStart;
        private System.Windows.Forms.Label lblRunning;
        private System.Windows.Forms.Label lblInQueue;
        private System.Windows.Forms.Label lblpInQueue;
        private System.Windows.Forms.ToolStripLabel lblShow;
        private System.Windows.Forms.ToolStripButton tsbFinished;
        private System.Windows.Forms.ToolStripButton tsbNotStarted;
        private System.Windows.Forms.ToolStripButton tsbRunning;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel tslJobs;
        /// <summary>
        /// Job filter; its items are rebuilt by PostGridRefresh.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox cboJobs;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        /// <summary>
        /// Supports cancellation, which OnFormClosing uses; its only handler is DoWork, so results
        /// come back through Invoke.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bgWorkerForRefresh;
        /// <summary>
        /// Error overlay placed over the grid by ShowGridError.
        /// </summary>
        private System.Windows.Forms.Panel pnlGridError;
        private System.Windows.Forms.Label lblGridErrorTitle;
        private System.Windows.Forms.Button btnGridErrorClose;
        private System.Windows.Forms.TextBox txtGridError;
        private System.Windows.Forms.Label lblGridErrorCopy;
        private System.Windows.Forms.Button btnGridErrorCopy;
        /// <summary>
        /// Hides the copy tick mark after its 1000 ms interval.
        /// </summary>
        private System.Windows.Forms.Timer timerCopy;
    }
}
