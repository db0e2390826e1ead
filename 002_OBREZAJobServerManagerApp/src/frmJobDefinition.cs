/*
 * Edits one job definition, either an existing job fetched by id or a new or supplied one. The
 * constructor loads lookup lists in parallel, builds the model and, for an existing job, asks the
 * server for an edit lock; without a lock the form runs read-only. OnLoad fills the controls, then
 * stores a JSON snapshot of the model that later decides whether closing should offer to save.
 * Step commands open dialogs, change _editModel and rebuild the grid from it. Saving calls
 * CommitEdit or Add, and closing releases any lock still held and deletes the job if Delete was
 * pressed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Api;
using OBREZA.JobServer.Manager.App.Controls;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    public partial class frmJobDefinition : FormBase
    {
        const int
            NONE_INDEX = 0,
            UNKNOWN_INDEX = 1,
            STATS_LOOKBACK_DAYS = 30,
            GRIDSTEPS_COLUMN_ENABLED = 0;

        /// <summary>
        /// The negative ids mark placeholder dropdown entries. The trigger whose id equals
        /// SCHEDULER_TRIGGER_ID gets the recurrence dialog and every other trigger gets the
        /// parameter dialog. InitControls calls First for it, so it must be in _triggers.
        /// </summary>
        const long
            NONE_ID = -1,
            UNKNOWN_ID = -2,
            SCHEDULER_TRIGGER_ID = 1;

        const string
            NONE_CAPTION = "<none>",
            UNKNOWN_CAPTION = "<unknown>";

        /// <summary>
        /// Column widths persist here. OnLoad reads them before InitGrid applies them, and
        /// OnClosing copies the current widths back.
        /// </summary>
        private readonly MySettings
            _settings;
        /// <summary>
        /// A value above 0 means an existing job (_isEditMode); 0 means a new job.
        /// </summary>
        private readonly long
            _jobId;
        /// <summary>
        /// Used only as the group of a newly created model.
        /// </summary>
        private readonly long?
            _initialGroupId;
        /// <summary>
        /// _groups, _triggers, _modules, _globals and _connections are filled by
        /// LoadGlobalsAndModules. After the form loads they are refreshed on every check.
        /// </summary>
        private List<GroupDtoForView>
            _groups;
        private List<ModuleDtoForView>
            _triggers,
            _modules;
        private List<GlobalDtoForView>
            _globals;
        private List<ConnectionDtoForView>
            _connections;
        /// <summary>
        /// These interface lists are what _editModel.Check receives. _imodules holds the execution
        /// modules followed by the triggers, so both kinds are checked.
        /// </summary>
        private List<IModule>
            _imodules;
        private List<IGlobal>
            _iglobals;
        private List<IConnection>
            _iconnections;

        /// <summary>
        /// The working copy that every control, dialog and step command writes into, and the object
        /// that is saved.
        /// </summary>
        private JobDtoForAddOrUpdate
            _editModel;
        /// <summary>
        /// Taken in OnLoad after the controls have been written back into the model. A model that
        /// only round-tripped through the controls therefore does not count as changed.
        /// </summary>
        private string
            _originalEditModelJson;
        /// <summary>
        /// Guid.Empty means no edit lock is held. InitData derives read-only mode from it, and a
        /// commit, a handled commit failure or CancelEditIfLocked resets it.
        /// </summary>
        private Guid
            _lockToken;
        /// <summary>
        /// _performDeleteOnClose makes OkToClose skip the save prompt and delete the job.
        /// _dataHasBeenSaved suppresses the prompt. _stepEnabledDisplay records which image
        /// tsbEnabledStep shows, so the image is swapped only when the state flips.
        /// </summary>
        private bool
            _isReadOnlyMode,
            _performDeleteOnClose,
            _dataHasBeenSaved,
            _stepEnabledDisplay = true;
        /// <summary>
        /// When set, this object is the model instead of a server fetch or a blank job. It is
        /// checked at once, and closing always offers to save it.
        /// </summary>
        private JobDtoForView
            _incomingAddJob;
        private string
            _newJobName;
        /// <summary>
        /// Background thread that fills the average and maximum run labels; AbortStatsLoad clears
        /// it on close.
        /// </summary>
        private Thread
            _statsLoad;

        /// <summary>
        /// FARegular renders the RunState glyphs produced in gridSteps_CellFormatting.
        /// </summary>
        private readonly AppFonts
            _appFonts = new AppFonts(14);

        /// <summary>
        /// Holds the widths of the four steps grid columns. Read stores -1 for a missing key, and
        /// InitGrid treats any non-positive width as "use the default".
        /// </summary>
        private class MySettings : WindowSettings
        {
            public int CWRunState { get; set; }
            public int CWStepNumber { get; set; }
            public int CWDisplayModuleName { get; set; }
            public int CWName { get; set; }
            public int CWDescription { get; set; }

            public MySettings(Form f, string subkey) : base(f, subkey)
            {

            }

            /// <summary>
            /// Base settings load first, then each width under its own key.
            /// </summary>
            public override void Read()
            {
                base.Read();

                CWRunState = GetInt("CWRunState", -1);
                CWStepNumber = GetInt("CWStepNumber", -1);
                CWDisplayModuleName = GetInt("CWDisplayModuleName", -1);
                CWName = GetInt("CWName", -1);
                CWDescription = GetInt("CWDescription", -1);
            }

            /// <summary>
            /// Base settings are written first, then the widths under the same keys Read uses.
            /// </summary>
            public override void Write()
            {
                base.Write();

                Set("CWRunState", CWRunState);
                Set("CWStepNumber", CWStepNumber);
                Set("CWDisplayModuleName", CWDisplayModuleName);
                Set("CWDescription", CWDescription);
                Set("CWName", CWName);
            }
        }

        /// <summary>
        /// A StepDto with two display-only properties that back the Module and Description grid
        /// columns.
        /// </summary>
        internal class DisplayStep : StepDto
        {
            public DisplayStep()
            { }

            /// <summary>
            /// The base constructor takes the step's values from dto. The module is then looked up
            /// by ExecutionModuleId in the list passed in, which is _modules at every call here.
            /// </summary>
            public DisplayStep(StepDto dto, List<ModuleDtoForView> modules) : base(dto)
            {
                var module = modules.FirstOrDefault(x => x.Id == ExecutionModuleId);

                // A found module shows its FormatCaption. If none is found and the step has no
                // stored module name, it shows "<exec not found>"; otherwise it shows "<Not found:
                // name>" with the stored name.
                DisplayModuleName = (module != null) ? module.FormatCaption() : (string.IsNullOrWhiteSpace(ExecutionModuleName) ? "<exec not found>" : "<Not found: " + ExecutionModuleName + ">");
                // Descriptions are cut to 80 characters and "..." is added only when the text was
                // longer. A 100-character description shows its first 80 plus "..." (83
                // characters), an 80-character one shows whole, and a blank one shows as empty.
                DisplayDescription = !string.IsNullOrWhiteSpace(Description) ? Description.Substring(0, Math.Min(Description.Length, 80)) + ((Description.Length > 80) ? "..." : string.Empty) : string.Empty;
            }

            public string DisplayModuleName { get; set; }
            public string DisplayDescription { get; set; }
        }

        /// <summary>
        /// Item type for cboGroup and cboTrigger. Every item must be this type, since the
        /// properties below cast each entry to it.
        /// </summary>
        private class MyDropdownItem
        {
            public long Id { get; set; }
            public string Caption { get; set; }

            /// <summary>
            /// Formats as caption then id, so an item with caption "Daily" and id 3 gives "Daily
            /// (Id=3)".
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0} (Id={1})", Caption, Id);
            }
        }

        public override string FormEntityCaption => "Job Definition";

        public override bool CloseFormOnUnhandledException => false;

        /// <summary>
        /// Guid.Empty until InitData has built _editModel.
        /// </summary>
        public Guid Guid => _editModel?.Guid ?? Guid.Empty;

        /// <summary>
        /// True only when the last Check recorded a SyntaxErrorUnknownTrigger; false when there is
        /// no model or no error list.
        /// </summary>
        private bool modelHasUnknownTrigger => _editModel?.Errors?.Any(x => x is SyntaxErrorUnknownTrigger) ?? false;

        /// <summary>
        /// Reports whether the UNKNOWN_ID placeholder is currently in cboTrigger, so UpdateControls
        /// inserts it at most once.
        /// </summary>
        private bool dropdownHasUnknownTrigger => (cboTrigger?.Items
            ?.Cast<MyDropdownItem>()
            ?.FirstOrDefault((x) => x.Id == UNKNOWN_ID) != null);

        /// <summary>
        /// Resolves the selected dropdown id against _triggers and returns null when nothing
        /// matches. Configure, the recurrence label and the model's trigger id all depend on that
        /// null.
        /// </summary>
        private ModuleDtoForView selectedTrigger => _triggers.FirstOrDefault(x => x.Id == selectedTriggerId);

        /// <summary>
        /// The getter returns 0 when nothing is selected. The setter selects the item with a
        /// matching id or clears the selection to -1. Either change can raise SelectedValueChanged,
        /// and once the form has loaded that opens OpenConfiguration again.
        /// </summary>
        private long selectedTriggerId
        {
            get { return ((MyDropdownItem)cboTrigger.SelectedItem)?.Id ?? 0; }
            set
            {
                var item = cboTrigger.Items.Cast<MyDropdownItem>().FirstOrDefault(x => x.Id == value);
                if (item != null)
                {
                    cboTrigger.SelectedItem = item;
                }
                else
                {
                    cboTrigger.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Same lookup as selectedTriggerId, but cboGroup has no change handler, so setting it only
        /// changes the selection.
        /// </summary>
        private long selectedGroupId
        {
            get { return ((MyDropdownItem)cboGroup.SelectedItem)?.Id ?? 0; }
            set
            {
                var item = cboGroup.Items.Cast<MyDropdownItem>().FirstOrDefault(x => x.Id == value);
                if (item != null)
                {
                    cboGroup.SelectedItem = item;
                }
                else
                {
                    cboGroup.SelectedIndex = -1;
                }
            }
        }

        private bool _isEditMode => (_jobId > 0);

        /// <summary>
        /// InitData runs here, before the form has a handle or OnLoad has run. Its result goes to
        /// OkToShow, and a false result means no model was built.
        /// </summary>
        public frmJobDefinition(OBREZA.JobServer.Api.JobServer jobServer, long jobId = 0, long? groupId = null, JobDtoForView incomingAddJob = null, string newJobName = null)
            : base(jobServer)
        {
            InitializeComponent();

            WindowTitle = "Job Definition";
            _settings = new MySettings(this, "frmJobDefinition");

            _jobId = jobId;
            _initialGroupId = groupId;
            _incomingAddJob = incomingAddJob;
            _newJobName = newJobName;
            OkToShow = InitData();
        }

        /// <summary>
        /// Reads and writes the text box, not _editModel; the model only receives the trimmed name
        /// on the next update from the controls.
        /// </summary>
        public string JobName
        {
            get
            {
                return txtName.Text;
            }
            set
            {
                txtName.Text = value;
            }
        }

        /// <summary>
        /// Builds the lock message from whatever details the server sent. With entity name N, user
        /// U, machine M and LockSeconds 90 it gives "Job N is currently locked for edit", a line
        /// break, then "by U on M for" followed by 90 seconds formatted by FormatElapsedTime, and a
        /// full stop.
        /// </summary>
        public string CurrentlyLocked(ConflictException ex)
        {
            if (ex?.InUseByUser == null) return "Job is currently locked for edit.";

            string msg = string.Empty, msg2 = string.Empty;

            msg += "Job" + (string.IsNullOrWhiteSpace(ex.InUseByUser.EntityName) ? string.Empty : " " + ex.InUseByUser.EntityName);
            msg += " is currently locked for edit";

            msg2 += string.IsNullOrWhiteSpace(ex.InUseByUser.UserName) ? string.Empty : "by " + ex.InUseByUser.UserName;
            msg2 += string.IsNullOrWhiteSpace(ex.InUseByUser.MachineName) ? string.Empty : " on " + ex.InUseByUser.MachineName;
            msg2 += (!ex.InUseByUser.LockSeconds.HasValue) ? string.Empty : " for " + TimeSpan.FromSeconds(ex.InUseByUser.LockSeconds.GetValueOrDefault()).FormatElapsedTime(false);
            // The full stop is added only when at least one detail was present.
            msg2 += string.IsNullOrWhiteSpace(msg2) ? string.Empty : ".";

            // msg always holds text, so the line break appears exactly when msg2 has details.
            return msg.Trim() + (string.IsNullOrWhiteSpace(msg) || string.IsNullOrWhiteSpace(msg2) ? string.Empty : "\r\n") + msg2.Trim();
        }

        /// <summary>
        /// Lock conflicts reported through the shared handler only inform the user; the form
        /// continues without the lock.
        /// </summary>
        public override void OnEntityError(ConflictException ex, ExAction action, string type = null, string name = null)
        {
            Utils.ShowInfo(CurrentlyLocked(ex) + "\r\n\r\nIt will be opened in read-only mode.", ErrorTitle(action, type));
        }

        /// <summary>
        /// The lookups load first because Check and DisplayStep need them. Next the view model is
        /// obtained, then a lock is requested for an existing job, and last _editModel is built. A
        /// false return means the form should not be shown.
        /// </summary>
        private bool InitData()
        {
            if (!LoadGlobalsAndModules()) return false;

            JobDtoForView model = null;

            try
            {
                // A supplied job takes priority over _jobId.
                if (_incomingAddJob != null)
                {
                    model = _incomingAddJob;
                }
                else
                {
                    // A new job starts enabled, in the requested group and with the requested
                    // name.
                    model = _isEditMode ? _jobServer.Jobs.FindById(_jobId) : new JobDtoForView()
                    {
                        GroupId = _initialGroupId,
                        IsEnabled = true,
                        Name = _newJobName
                    };
                }
            }
            catch (Exception ex)
            {
                // Handle returning false means the exception is not handled here, so it is
                // rethrown; otherwise the failure becomes a false return.
                if (!ex.Handle(this, ExAction.Load)) throw;
                return false;
            }

            // Null name or description become empty strings, so the text boxes and later Trim
            // calls receive text.
            model.Name = model.Name ?? "";
            model.Description = model.Description ?? "";

            if (_isEditMode)
            {
                try
                {
                    try
                    {
                        // On success the server's lock token is written into _lockToken through
                        // ref.
                        _jobServer.Jobs.BeginEdit(_jobId, ref _lockToken);
                    }
                    catch (ConflictException ex)
                    {
                        // Overriding is offered only when the server allows it. Yes retries
                        // BeginEdit with the override flag; No leaves the token empty, which
                        // becomes read-only mode.
                        if (ex.InUseByUser.CanOverride)
                        {
                            if (MessageBox.Show(CurrentlyLocked(ex) + "\r\n\r\nOverride the lock?\r\nYes, the other user will lose any changes they made.\r\nNo, continue opening in read - only mode.", "Edit Job Definition", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                _jobServer.Jobs.BeginEdit(_jobId, ref _lockToken, true);
                            }
                            else
                            {
                                _lockToken = Guid.Empty;
                            }
                        }
                        else
                        {
                            // A lock that cannot be overridden goes to the outer catch as an Edit
                            // failure.
                            throw;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Edit)) throw;

                    // After a handled failure, an auth or connection error, or any non-fatal
                    // error, still opens the form read-only. A fatal error aborts opening.
                    if (EncounteredAuthOrConnectError || !EncounteredFatalError)
                    {
                        _lockToken = Guid.Empty;
                    }
                    else
                    {
                        return false;
                    }
                }
                finally
                {
                    // Runs on every path, including a rethrow, so read-only mode always equals "no
                    // lock token held". For a new job this block is skipped and the flag stays
                    // false.
                    _isReadOnlyMode = (_lockToken == Guid.Empty);
                }
            }

            _editModel = new JobDtoForAddOrUpdate(model);

            InitStaticControls(model);

            // Only a supplied job is checked here, so its errors appear when the form opens.
            if (_incomingAddJob != null) _editModel.Check(_imodules, _iglobals, _iconnections);

            return true;
        }

        /// <summary>
        /// Runs the five ListAll calls concurrently. Parallel.Invoke wraps any failure in an
        /// AggregateException, which reaches the catch below. BeginWait and EndWait stay paired
        /// through finally. After loading, UpdateModelFromControls and RefreshGridSteps call this
        /// again before each check.
        /// </summary>
        private bool LoadGlobalsAndModules()
        {
            try
            {
                Program.BeginWait();

                Parallel.Invoke(new Action[]
                {
                    new Action(() => { _globals = _jobServer.Globals.ListAll(); }),
                    new Action(() => { _groups = _jobServer.Groups.ListAll(); }),
                    new Action(() => { _triggers = _jobServer.Triggers.ListAll(); }),
                    new Action(() => { _modules = _jobServer.Modules.ListAll(); }),
                    new Action(() => { _connections = _jobServer.Connections.ListAll(); }),
                });

                // The interface lists are rebuilt from the fresh lists, and the triggers are
                // appended to _imodules after the modules.
                _iglobals = _globals.Select(x => (IGlobal)x).ToList();
                _imodules = _modules.Select(x => (IModule)x).ToList();
                _imodules.AddRange(_triggers.ToList());
                _iconnections = _connections.Select(x => (IConnection)x).ToList();

                return true;
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Load, "Globals and Modules")) throw;
                return false;
            }
            finally
            {
                Program.EndWait();
            }
        }

        /// <summary>
        /// Refreshes only globals and connections, which other forms may change while this one is
        /// open; modules, triggers and groups keep their loaded values.
        /// </summary>
        private bool ReloadDynamicLinkedData()
        {
            try
            {
                Program.BeginWait();

                Parallel.Invoke(new Action[]
                {
                    new Action(() => { _globals = _jobServer.Globals.ListAll(); }),
                    new Action(() => { _connections = _jobServer.Connections.ListAll(); }),
                });

                _iglobals = _globals.Select(x => (IGlobal)x).ToList();
                _iconnections = _connections.Select(x => (IConnection)x).ToList();

                return true;
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Reload, "Dynamically linked data: globals, connections")) throw;
                return false;
            }
            finally
            {
                Program.EndWait();
            }
        }

        /// <summary>
        /// Fills the read-only run details from the view model before the form is shown. Missing
        /// dates show as "&lt;unknown&gt;".
        /// </summary>
        private void InitStaticControls(JobDtoForView viewModel)
        {
            capLastRunDate.Text = DisplayDateTime(viewModel.LastRunDate);
            capNextRunDate.Text = DisplayDateTime(viewModel.NextRunDate);
            capLastModifiedBy.Text = viewModel.LastModifiedBy;
            capLastModifiedOn.Text = DisplayDateTime(viewModel.LastModifiedDate);
        }

        /// <summary>
        /// The JobServerEvent subscription made here is removed in UninitControls when the form
        /// closes.
        /// </summary>
        private void InitControls()
        {
            WindowTitle = _isEditMode ? "Edit Job" : "New Job";
            Program.ServerConnections.JobServerEvent += OnJobServerEvent;

            if(!_isEditMode)
            {
                // A new job has no run history, so the stats panel is hidden and OnResize moves
                // the steps section into its place.
                pnlRunStats.Visible = false;
            }

            cboGroup.Items.Add(new MyDropdownItem() { Id = NONE_ID, Caption = NONE_CAPTION });

            foreach (var group in _groups.OrderBy(x => x.Caption))
            {
                cboGroup.Items.Add(new MyDropdownItem() { Id = group.Id, Caption = group.Caption });
            }

            cboGroup.ValueMember = "Id";
            cboGroup.DisplayMember = "Caption";

            // Always make the scheduler module the first trigger.
            //
            var timerModule = _triggers.First(x => x.Id == SCHEDULER_TRIGGER_ID);
            cboTrigger.Items.Add(new MyDropdownItem() { Id = timerModule.Id, Caption = timerModule.Caption });

            // Sort non-scheduler triggers afterward.
            //
            foreach (var module in _triggers.Where(x => x.Id != SCHEDULER_TRIGGER_ID).OrderBy((x) => x.Caption))
            {
                cboTrigger.Items.Add(new MyDropdownItem() { Id = module.Id, Caption = module.Caption });
            }

            cboTrigger.Items.Insert(0, new MyDropdownItem() { Id = NONE_ID, Caption = NONE_CAPTION });
            cboTrigger.ValueMember = "Id";
            cboTrigger.DisplayMember = "Caption";

            var id = _editModel.TriggerModuleId.GetValueOrDefault();
            selectedTriggerId = id > 0 ? id : NONE_ID;

            // LoadControlsFromModel later selects the entry whose text equals the enum value's
            // Description.
            cboExceedingAction.PopulateWithEnumStrings<DefinitionActionOnRunTimeExceed>();

            lblRecurDesc.Text = "";

            // The recurrence text shows only when the model has a recurrence and its trigger
            // resolves.
            if (_editModel.Recurrence != null && selectedTrigger != null)
            {
                lblRecurDesc.Text = _editModel.Recurrence.Description();
            }

            if (_isEditMode)
            {
                LoadStats();
            }

            // The columns must exist before LoadControlsFromModel binds the steps to them.
            InitGrid();
            LoadControlsFromModel();
        }

        /// <summary>
        /// GetStats runs off the UI thread so opening the form does not wait for it.
        /// </summary>
        private void LoadStats()
        {
            _statsLoad = new Thread(LoadStatsProcess);
            _statsLoad.Start();
        }

        /// <summary>
        /// Updates reach the labels through Invoke on the UI thread. Any exception, including an
        /// abort on close, is swallowed, and the labels keep "loading...".
        /// </summary>
        private void LoadStatsProcess()
        {
            try
            {
                if (!_isEditMode || _jobId < 1) return;

                var result = _jobServer.Jobs.GetStats(_jobId, STATS_LOOKBACK_DAYS);

                // Seconds are cast to int and formatted by FormatElapsedTime, so 125 seconds
                // becomes a TimeSpan of 2 minutes 5 seconds; no value shows "<unknown>".
                string text = result.AverageRunTimeInSeconds.HasValue ? new TimeSpan(0, 0, (int)result.AverageRunTimeInSeconds.Value).FormatElapsedTime(false) : UNKNOWN_CAPTION;

                capAvgRun.Invoke(new Action(() => { capAvgRun.Text = text; }));

                text = result.MaxRunTimeInSeconds.HasValue ? new TimeSpan(0, 0, (int)result.MaxRunTimeInSeconds.Value).FormatElapsedTime(false) : UNKNOWN_CAPTION;

                capMaxRun.Invoke(new Action(() => { capMaxRun.Text = text; }));
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Called from OnClosed. Abort and Join are each wrapped so a failure in either does not
        /// stop the close, and the field is cleared in finally.
        /// </summary>
        private void AbortStatsLoad()
        {
            if (_statsLoad != null)
            {
                try
                {
                    if (_statsLoad.IsAlive)
                    {
                        try { _statsLoad.Abort(); } catch { }
                        try { _statsLoad.Join(); } catch { }
                    }
                }
                finally
                {
                    _statsLoad = null;
                }
            }
        }

        private void UninitControls()
        {
            Program.ServerConnections.JobServerEvent -= OnJobServerEvent;
        }

        /// <summary>
        /// Columns are defined by hand with AutoGenerateColumns off, so only these five DisplayStep
        /// properties appear. Each width comes from settings when positive, otherwise from the
        /// default. The column names are reused by OnClosing and gridSteps_CellFormatting.
        /// </summary>
        private void InitGrid()
        {
            gridSteps.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            gridSteps.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            gridSteps.AutoGenerateColumns = false;

            var col = new DataGridViewTextBoxColumn();
            col.DataPropertyName = col.Name = "RunState";
            col.HeaderText = " ";
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col.DefaultCellStyle.Font = _appFonts.FARegular;
            col.MinimumWidth = 40;
            col.Width = (_settings.CWRunState > 0 ? _settings.CWRunState : 40);
            col.ReadOnly = true;

            gridSteps.Columns.Add(col);

            col = new DataGridViewTextBoxColumn();
            col.DataPropertyName = col.Name = "StepNumber";
            col.HeaderText = "Step";
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col.MinimumWidth = 60;
            col.Width = (_settings.CWStepNumber > 0 ? _settings.CWStepNumber : 60);
            col.ReadOnly = true;

            gridSteps.Columns.Add(col);

            col = new DataGridViewTextBoxColumn();
            col.DataPropertyName = col.Name = "DisplayModuleName";
            col.HeaderText = "Module";
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            col.MinimumWidth = 100;
            col.Width = (_settings.CWDisplayModuleName > 0 ? _settings.CWDisplayModuleName : 200);
            col.ReadOnly = true;

            gridSteps.Columns.Add(col);

            col = new DataGridViewTextBoxColumn();
            col.DataPropertyName = col.Name = "Name";
            col.HeaderText = "Name";
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            col.MinimumWidth = 100;
            col.Width = (_settings.CWName > 0 ? _settings.CWName : 200);
            col.ReadOnly = true;

            gridSteps.Columns.Add(col);

            col = new DataGridViewTextBoxColumn();
            col.DataPropertyName = col.Name = "DisplayDescription";
            col.HeaderText = "Description";
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // Description fills whatever width the other columns leave, so no stored width is
            // applied to it.
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            col.ReadOnly = true;

            gridSteps.Columns.Add(col);

            gridSteps.AllowUserToResizeColumns = true;
        }

        /// <summary>
        /// Shared refresh, called after almost every change. It sets enabled states from read-only
        /// mode, the model's errors and the selected row; keeps the unknown trigger placeholder in
        /// step with the model; and rewrites the parameter captions.
        /// </summary>
        protected override void UpdateControls()
        {
            WindowTitleDetail = txtName.Text;

            base.UpdateControls();

            tsbSave.Enabled = !_isReadOnlyMode && !_editModel.HasErrors;
            tsbDelete.Enabled = !_isReadOnlyMode && _isEditMode;

            // The button is hidden when there are no errors; 1 gives "1 Error" and 3 gives "3
            // Errors".
            int n = _editModel?.Errors?.Count ?? 0;
            tsbdErrors.Visible = n > 0;
            tsbdErrors.Text = n == 1 ? "1 Error" : string.Format("{0} Errors", n);

            cboGroup.Enabled = !_isReadOnlyMode;
            txtName.Enabled = !_isReadOnlyMode;
            txtDescription.Enabled = !_isReadOnlyMode;
            chkEnabled.Enabled = !_isReadOnlyMode;
            chkNotifyOnSuccess.Enabled = !_isReadOnlyMode;
            chkNotifyOnWarning.Enabled = !_isReadOnlyMode;
            chkNotifyOnFailure.Enabled = !_isReadOnlyMode;

            cboTrigger.Enabled = !_isReadOnlyMode;
            numMaxRunTime.Enabled = !_isReadOnlyMode;
            cboExceedingAction.Enabled = !_isReadOnlyMode;

            // With no row selected, selected stays true and the checked image is shown.
            var index = gridSteps.SelectedRowIndex;
            var selected = true;

            if (index >= 0)
            {
                DisplayStep step;
                gridSteps.GetSelectedItem<DisplayStep>(out step);

                if (step != null)
                {
                    selected = step.IsEnabled;
                }
            }

            if (_stepEnabledDisplay != selected)
            {
                _stepEnabledDisplay = selected;
                tsbEnabledStep.Image = selected ? Properties.Resources.toolbar_fa_checked_square : Properties.Resources.toolbar_fa_square;
            }

            tsbStepNew.Enabled = !_isReadOnlyMode;
            tsbEditStep.Enabled = !_isReadOnlyMode && index >= 0;
            tsbEnabledStep.Enabled = !_isReadOnlyMode && index >= 0;
            tsbDuplicateStep.Enabled = !_isReadOnlyMode && index >= 0;
            tsbDeleteStep.Enabled = !_isReadOnlyMode && index >= 0;
            // Up needs a row above and Down a row below. With 3 rows, row 0 cannot move up and row
            // 2 cannot move down.
            tsbMoveUpStep.Enabled = !_isReadOnlyMode && CanMoveStepUp(index);
            tsbMoveDownStep.Enabled = !_isReadOnlyMode && CanMoveStepDown(index);

            if (modelHasUnknownTrigger && !dropdownHasUnknownTrigger)
            {
                cboTrigger.Items.Insert(UNKNOWN_INDEX, new MyDropdownItem() { Id = UNKNOWN_ID, Caption = UNKNOWN_CAPTION });

                if (selectedTriggerId != NONE_ID)
                {
                    cboTrigger.SelectedIndex = UNKNOWN_INDEX;
                }
            }
            else if (!modelHasUnknownTrigger && dropdownHasUnknownTrigger)
            {
                cboTrigger.Items.RemoveAt(UNKNOWN_INDEX);
            }

            btnConfigure.Enabled = (selectedTrigger != null);
            gridSteps.Enabled = !_isReadOnlyMode;
            
            // Both captions and the tooltip come from the job parameters; the tooltip lists one
            // "name = value" line per parameter.
            btnDefineParameters.Text = (_editModel?.Parameters?.Count ?? 0) == 0 ? "Define..." : "Modify...";
            lblParameterList.Text = ((_editModel?.Parameters?.Count ?? 0) == 0 ? "No parameters defined." : 
                string.Join(", ", _editModel.Parameters.Select(p => p.Name)));

            var tooltip = (_editModel?.Parameters?.Count > 0 ? 
                string.Join("\r\n", _editModel.Parameters.Select(p => $"{p.Name} = {p.Value}")) : string.Empty);
            ttpLblParameters.SetToolTip(lblParameters, tooltip);
            ttpLblParameters.SetToolTip(btnDefineParameters, tooltip);

            SetStepVisible();
        }

        /// <summary>
        /// Scrolls the selected row to the top only when none of its displayed cells is fully
        /// visible. A cell whose clipped and unclipped rectangles have equal height counts as fully
        /// shown. A row scrolled off entirely has no displayed cells and is scrolled to.
        /// </summary>
        private void SetStepVisible()
        {
            if (gridSteps.SelectedRows.Count == 0) return;

            DataGridViewRow row = gridSteps.SelectedRows[0];

            foreach(DataGridViewCell cell in row.Cells)
            {
                if (cell.Displayed)
                {
                    int clippedHeight = gridSteps.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true).Height;
                    int fullHeight = gridSteps.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, false).Height;

                    if (clippedHeight == fullHeight) return;
                }
            }

            gridSteps.FirstDisplayedScrollingRowIndex = row.Index;
        }

        /// <summary>
        /// Copies the model into the controls; UpdateModelFromControls is the reverse.
        /// </summary>
        private void LoadControlsFromModel()
        {
            selectedGroupId = _editModel.GroupId ?? NONE_ID;

            txtName.Text = _editModel.Name;
            txtDescription.Text = _editModel.Description;
            chkEnabled.Checked = _editModel.IsEnabled;

            chkNotifyOnSuccess.Checked = _editModel.NotifyOnOutcome.HasFlag(NotifyOutcome.Success);
            chkNotifyOnWarning.Checked = _editModel.NotifyOnOutcome.HasFlag(NotifyOutcome.Warning);
            chkNotifyOnFailure.Checked = _editModel.NotifyOnOutcome.HasFlag(NotifyOutcome.Failure);

            // Integer division, so 90500 ms shows as 90 seconds and is saved back as 90000. The
            // result must lie between the control's default Minimum of 0 and its Maximum of 99999,
            // or setting Value throws.
            numMaxRunTime.Value = _editModel.MaxAllowedRunTimeInMs / 1000;
            cboExceedingAction.SelectedItem = _editModel.ActionOnRunTimeExceed.Description();

            RefreshGridSteps();

            // The grid is rebuilt and its first row selected.
            gridSteps.SelectIndex(0);
        }

        /// <summary>
        /// Called before each step dialog, so the _editModel it receives carries the trimmed name
        /// and description now typed.
        /// </summary>
        private void UpdateModelNameAndDescription()
        {
            if (_isReadOnlyMode) return;

            _editModel.Name = txtName.Text.Trim();
            _editModel.Description = txtDescription.Text.Trim();
        }

        /// <summary>
        /// Writes every control into _editModel and, once the form has loaded, re-checks it against
        /// freshly loaded lookups. In read-only mode the model is left alone.
        /// </summary>
        private void UpdateModelFromControls()
        {
            if (_isReadOnlyMode) return;

            _editModel.GroupId = (selectedGroupId == NONE_ID) ? (long?)null : selectedGroupId;

            UpdateModelNameAndDescription();

            _editModel.TriggerModuleId = selectedTrigger?.Id;

            _editModel.IsEnabled = chkEnabled.Checked;

            // Each checked box adds its flag, so Success and Failure checked gives Success |
            // Failure.
            _editModel.NotifyOnOutcome = (NotifyOutcome)((chkNotifyOnSuccess.Checked ? (int)NotifyOutcome.Success : 0) |
                (chkNotifyOnWarning.Checked ? (int)NotifyOutcome.Warning : 0) |
                (chkNotifyOnFailure.Checked ? (int)NotifyOutcome.Failure : 0));

            // A scheduler job keeps its recurrence and drops trigger parameters. Any other job
            // drops its recurrence, and its parameters are cut to the names the selected trigger
            // defines. A missing trigger, or one with no parameter definitions, gets a new empty
            // Parameters.
            if (_editModel.UsesScheduler)
            {
                _editModel.TriggerParameters?.RemoveAll(x => true);
            }
            else
            {
                _editModel.Recurrence = null;

                var selectedParameterNames = selectedTrigger?.ParameterDefs.Select(x => x.Name).ToList();

                if (!_editModel.HasATrigger || selectedParameterNames == null || selectedParameterNames.Count == 0)
                {
                    _editModel.TriggerParameters = new Parameters();
                }
                else
                {
                    _editModel.TriggerParameters.RemoveAll(x => !selectedParameterNames.Contains(x.Name));
                }
            }

            // Seconds back to milliseconds: 90 becomes 90000.
            _editModel.MaxAllowedRunTimeInMs = (long)numMaxRunTime.Value * 1000;
            // Abort is used when no action is selected.
            _editModel.ActionOnRunTimeExceed = cboExceedingAction.GetSelectedValue(DefinitionActionOnRunTimeExceed.Abort);

            // Skipped during OnLoad's call, so the snapshot is taken without a server round-trip.
            if (_formHasFinishedLoading)
            {
                LoadGlobalsAndModules();

                _editModel.Check(_imodules, _iglobals, _iconnections);
            }
        }

        /// <summary>
        /// Rebuilds the grid from the model, sorted by StepNumber. The optional action runs after
        /// binding, so a selection by number or index finds the new rows; UpdateControls runs last,
        /// once loaded.
        /// </summary>
        private void RefreshGridSteps(Action action = null)
        {
            if (_formHasFinishedLoading)
            {
                LoadGlobalsAndModules();

                _editModel.Check(_imodules, _iglobals, _iconnections);
            }

            var binding = _editModel.Steps.OrderBy(x => x.StepNumber)
                .Select((x) => new DisplayStep(x, _modules)).ToList();

            // A fresh BindingList each time, so the grid always reflects the current model and not
            // an older binding.
            gridSteps.DataSource = new BindingList<DisplayStep>(binding);

            gridSteps.MakeColumnsResizable();
            gridSteps.Refresh();

            if (action != null)
            {
                action();
            }

            if (_formHasFinishedLoading) UpdateControls();
        }

        /// <summary>
        /// Close goes through OnClosing, where OkToClose may prompt to save or cancel the close.
        /// </summary>
        private void OnCancelPressed()
        {
            Close();
        }

        /// <summary>
        /// result decides whether finally closes the form. A failed or declined save keeps the form
        /// open, while a handled exception leaves result true and closes it. Before a successful
        /// close, DoSave has set _dataHasBeenSaved, so OkToClose does not prompt.
        /// </summary>
        private void OnSavePressed()
        {
            var result = true;

            try
            {
                if (!DoSave())
                {
                    result = false;
                    return;
                }

                // Other connections are told of the change only if no auth or connection error has
                // been seen.
                if (!EncounteredAuthOrConnectError)
                {
                    Program.ServerConnections.Updated(_jobServer);
                }
            }
            catch (SyntaxCheckFailed)
            {
                UpdateControls();

                Utils.ShowError("Syntax check failed.\r\n\r\nSee the red error button for details.", "Cannot save");
                result = false;
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Edit))
                {
                    result = false;
                    throw;
                }
            }
            finally
            {
                if (result)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Reads the controls and re-checks the model, rejects a model with errors, and disables
        /// enabled steps whose execution module is missing. An enabled job with no steps or none
        /// enabled must be confirmed. Then it commits or adds. Returns true only when the server
        /// call succeeded.
        /// </summary>
        private bool DoSave()
        {
            if (_isReadOnlyMode) return false;

            UpdateModelFromControls();

            if (_editModel.HasErrors)
            {
                UpdateControls();

                Utils.ShowError("Syntax check failed.\r\n\r\nSee the red error button for details.", "Cannot save");
                return false;
            }

            // Each enabled step whose module is missing gets its own warning and is switched off
            // in the model before saving.
            foreach (var step in _editModel.Steps)
            {
                if (!step.IsEnabled) continue;

                var exec = _modules.FirstOrDefault(x => x.Id == step.ExecutionModuleId);

                if (exec == null)
                {
                    Utils.ShowWarning(string.Format("Step \"{0}\" refers to an execution module that cannot be found, so it will be disabled.", step.Name), "Step Module Not Found");
                    step.IsEnabled = false;
                }
            }

            // Empty or fully disabled step lists are questioned only for an enabled job.
            if (_editModel.IsEnabled)
            {
                string okToSaveCaption = null;
                string okToSaveText = null;

                if (_editModel.Steps.Count == 0)
                {
                    okToSaveCaption = "Job has no steps";
                    okToSaveText = "This job definition has no steps.";
                }
                else if (_editModel.Steps.Count(x => x.IsEnabled) == 0)
                {
                    // Singular and plural wording follow the step count.
                    okToSaveCaption = (_editModel.Steps.Count == 1) ? "Job step is disabled" : "Job steps are disabled";
                    okToSaveText = (_editModel.Steps.Count == 1) ? "This job definition's step is disabled." : "All steps for this job definition are disabled.";
                }

                if (okToSaveText != null)
                {
                    if (!Utils.UserConfirmed(okToSaveText + "\r\n\r\nAre you sure you want to save it this way?", okToSaveCaption, false))
                    {
                        return false;
                    }
                }
            }

            if (_isEditMode)
            {
                try
                {
                    // The token is cleared after commit so CancelEditIfLocked does not release a
                    // lock the commit already ended.
                    _jobServer.Jobs.CommitEdit(_jobId, _editModel, _lockToken);
                    _dataHasBeenSaved = true;
                    _lockToken = Guid.Empty;
                    return true;
                }
                catch (EnabledJobsAtMaximum ex)
                {
                    Utils.ShowError(ex.Message, null);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Edit)) throw;
                    // After a handled commit failure the lock is treated as gone.
                    _lockToken = Guid.Empty;
                }
            }
            else
            {
                try
                {
                    // A new job has no lock, so it is added directly.
                    _jobServer.Jobs.Add(_editModel);
                    _dataHasBeenSaved = true;
                    return true;
                }
                catch (EnabledJobsAtMaximum ex)
                {
                    Utils.ShowError(ex.Message, null);
                    return false;
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Add)) throw;
                }
            }

            return false;
        }

        /// <summary>
        /// Missing values show as "&lt;unknown&gt;"; others as year-month-day and 24-hour time with
        /// seconds.
        /// </summary>
        private string DisplayDateTime(DateTime? value)
        {
            return (!value.HasValue) ? UNKNOWN_CAPTION : value.GetValueOrDefault().ToString("yyyy-MM-dd HH:mm:ss");
        }

        private void OpenConfiguration()
        {
            if (selectedTriggerId == NONE_ID)
            {
                _editModel.Check(_imodules, _iglobals, _iconnections);
                lblRecurDesc.Text = "";
                UpdateControls();
                return;
            }

            if (selectedTriggerId == SCHEDULER_TRIGGER_ID)
            {
                // Kept so that cancelling can tell a newly chosen scheduler from one that already
                // had a recurrence.
                var existingRecurrence = _editModel.Recurrence;

                if (_editModel.Recurrence == null)
                {
                    // A fresh schedule starts with every weekday selected.
                    _editModel.Recurrence = new Recurrence() { DayPattern = DayPattern.MonThroughSun };
                }

                var dlg = new dlgJobTimerConfig(_jobServer, _editModel, selectedTrigger, _isReadOnlyMode);

                dlg.ShowDialog();

                if (dlg.DialogResult == DialogResult.OK)
                {
                    _editModel.Recurrence = dlg.Recurrence;
                    _editModel.Check(_imodules, _iglobals, _iconnections);
                    lblRecurDesc.Text = dlg.Recurrence.Description();
                    UpdateControls();
                }
                else if (existingRecurrence == null)
                {
                    _editModel.Recurrence = null;
                    cboTrigger.SelectedIndex = NONE_INDEX;
                }
            }
            else if (selectedTrigger != null)
            {
                var dlg = new dlgJobTriggerConfig(_jobServer, _editModel, selectedTrigger, _isReadOnlyMode);

                dlg.ShowDialog();

                if (dlg.DialogResult == DialogResult.OK)
                {
                    _editModel.TriggerParameters = dlg.Parameters;
                    _editModel.Check(_imodules, _iglobals, _iconnections);
                    lblRecurDesc.Text = "";
                    UpdateControls();
                }
                else if (!_isEditMode)
                {
                    selectedTriggerId = NONE_ID;
                }
            }
        }

        private bool CanMoveStepUp(int index)
        {
            return (index > 0);
        }

        private bool CanMoveStepDown(int index)
        {
            // Null Rows counts as zero rows, so nothing can move down.
            return ((index >= 0) && (index < (gridSteps.Rows?.Count ?? 0) - 1));
        }

        /// <summary>
        /// Selects the first row bound to the given step number; if none matches, the selection is
        /// unchanged.
        /// </summary>
        private void SelectStepNumber(int stepNumber)
        {
            foreach (DataGridViewRow row in gridSteps.Rows)
            {
                var dto = row.DataBoundItem as StepDto;

                if (dto != null && dto.StepNumber == stepNumber)
                {
                    gridSteps.SelectRow(row);
                    break;
                }
            }
        }

        /// <summary>
        /// Side effect: the controls are written into _editModel first. Any difference in its JSON
        /// from the OnLoad snapshot counts as a change, even a step that was only toggled and back.
        /// </summary>
        private bool DataHasChanged()
        {
            UpdateModelFromControls();
            var newEditModelJson = Utils.ToJson(_editModel);

            return (_originalEditModelJson != newEditModelJson);
        }


        // New Step

        private void AddStep()
        {
            // A new step starts enabled. The dialog receives the whole model, and OkToShow false
            // keeps it from showing.
            var item = new DisplayStep() { IsEnabled = true };

            if (item != null)
            {
                UpdateModelNameAndDescription();

                var dlg = new dlgJobStep(_jobServer, _editModel, item);

                if (dlg.OkToShow && dlg.ShowDialog() == DialogResult.OK)
                {
                    _editModel.AddStep(dlg.Step);
                    // The grid is sorted by StepNumber and the last row is selected.
                    RefreshGridSteps(() => { gridSteps.SelectLast(); });
                }
            }
        }


        // Edit Step

        private void EditStep()
        {
            DisplayStep step;

            // Requires a selected row and a DisplayStep behind it.
            if (gridSteps.SelectedRows.Count > 0 && gridSteps.GetSelectedItem<DisplayStep>(out step) && step != null)
            {
                EditStep(step);
            }
        }

        /// <summary>
        /// Also reached from the error dropdown. After OK the model step is replaced, with the
        /// execution modules passed as IModule, and the row with the original step number is
        /// reselected.
        /// </summary>
        private void EditStep(DisplayStep step)
        {
            UpdateModelNameAndDescription();

            var dlg = new dlgJobStep(_jobServer, _editModel, step);

            if (dlg.OkToShow && dlg.ShowDialog() == DialogResult.OK)
            {
                _editModel.UpdateStep(dlg.Step, _modules.Cast<IModule>().ToList());
                RefreshGridSteps(() => { SelectStepNumber(step.StepNumber); });
            }
        }


        // Duplicate Step

        private void DuplicateStep()
        {
            var index = gridSteps.SelectedRowIndex;

            if (index >= 0)
            {
                var model = gridSteps.Rows[index]?.DataBoundItem as DisplayStep;

                if (model != null)
                {
                    // The dialog works on the result of Utils.CopyObject, not on the bound row,
                    // and the copy is added as a new step only on OK.
                    var step = Utils.CopyObject(model);

                    step.FixupDuplicatedStep();
                    UpdateModelNameAndDescription();

                    var dlg = new dlgJobStep(_jobServer, _editModel, step);

                    if (dlg.OkToShow && dlg.ShowDialog() == DialogResult.OK)
                    {
                        _editModel.AddStep(dlg.Step);
                        RefreshGridSteps(() => { gridSteps.SelectLast(); });
                    }
                }
            }
        }


        // Delete Step

        private void DeleteStep()
        {
            // The confirmation defaults to No (Button2). After a delete the same row index is
            // selected, which lands on the step that followed.
            string caption = "Delete Step?", enter = Environment.NewLine;
            string message = "Are you certain you want to delete the selected step?" + enter + enter +
                "Once it is removed, it cannot be recovered.";

            var index = gridSteps.SelectedRowIndex;

            if (index >= 0)
            {
                var model = gridSteps.Rows[index]?.DataBoundItem as StepDto;

                if (model != null)
                {
                    if (MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        _editModel.DeleteStep(model);
                        RefreshGridSteps(() => { gridSteps.SelectIndex(index); });
                    }
                }
            }

        }


        // Enable/Disable Step

        private void EnableDisableStep()
        {
            // Toggles the selected step. A step with no matching module can only end disabled:
            // enabling it shows a warning, and an enabled one is turned off silently. The model
            // and grid change only when the state actually flips.
            DisplayStep step;

            if (gridSteps.GetSelectedItem<DisplayStep>(out step))
            {
                var enabled = !step.IsEnabled;

                var module = _modules.FirstOrDefault(x => x.Id == step.ExecutionModuleId);

                if (module == null)
                {
                    enabled = false;

                    if (!step.IsEnabled)
                    {
                        Utils.ShowWarning("You cannot enable a step that doesn't have a valid execution module.", "Cannot Enable Step");
                    }
                }

                if (enabled != step.IsEnabled)
                {
                    step.IsEnabled = enabled;
                    _editModel.UpdateStep(step);
                    RefreshGridSteps(() => { SelectStepNumber(step.StepNumber); });
                }
            }
        }


        // Move Up Step

        private void MoveUpStep()
        {
            // The target number is one lower than the step's own, so this assumes neighbouring
            // rows hold consecutive numbers. Step 3 becomes 2, and the row now numbered 2 is
            // reselected.
            int index = gridSteps.SelectedRowIndex;

            if (CanMoveStepUp(index))
            {
                var step = gridSteps.Rows[index]?.DataBoundItem as StepDto;

                if (step != null)
                {
                    var newStepNumber = step.StepNumber - 1;
                    _editModel.MoveStep(step.StepNumber, newStepNumber);
                    RefreshGridSteps(() => { SelectStepNumber(newStepNumber); });
                }
            }
        }


        // Move Down Step

        private void MoveDownStep()
        {
            // Mirror of MoveUpStep: step 2 moves to 3 and the row numbered 3 is reselected.
            int index = gridSteps.SelectedRowIndex;

            if (CanMoveStepDown(index))
            {
                var step = gridSteps.Rows[index]?.DataBoundItem as StepDto;

                if (step != null)
                {
                    var newStepNumber = step.StepNumber + 1;
                    _editModel.MoveStep(step.StepNumber, newStepNumber);
                    RefreshGridSteps(() => { SelectStepNumber(newStepNumber); });
                }
            }
        }


        /// <summary>
        /// Releases the server lock if one is held. Failures are ignored and the token is cleared
        /// either way, so this runs at most once per lock.
        /// </summary>
        private void CancelEditIfLocked()
        {
            if (_lockToken != Guid.Empty)
            {
                try
                {
                    _jobServer.Jobs.CancelEdit(_jobId, _lockToken);
                }
                catch (Exception)
                {
                    // Do nothing.
                }
                finally
                {
                    _lockToken = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// If the server this form uses is removed, the form closes. On an update, globals and
        /// connections are reloaded and the controls refreshed. Both are skipped while a delete on
        /// close is pending.
        /// </summary>
        private void OnJobServerEvent(object sender, JobServerEventArgs e)
        {
            if (e.EventType == JobServerEventType.Removed)
            {
                if (e.JobServer == _jobServer)
                {
                    Utils.CloseForm(this, false);
                }
            }
            else if (e.EventType == JobServerEventType.Updated)
            {
                if (_performDeleteOnClose) return; // No need to check back if we're going to delete it.

                try
                {
                    ReloadDynamicLinkedData(); // Edit Mode could have queried Globals before more were saved and Connections might have been edited or deleted.

                    if (_jobId > 0)
                    {
                        var model = _jobServer.Jobs.FindById(_jobId);
                    }
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Reload)) throw;
                }

                UpdateControls();
            }
        }

        /// <summary>
        /// Returns true at once after an auth or connection error, skipping the prompt, the lock
        /// release and the delete. Otherwise it prompts when the job is not being deleted, has not
        /// been saved, and changed or was supplied. Cancel keeps the form open; Yes saves, and a
        /// failed save keeps it open; No continues. The lock is then released and, if requested,
        /// the job deleted.
        /// </summary>
        private bool OkToClose()
        {
            if (EncounteredAuthOrConnectError) return true;

            if (!_performDeleteOnClose)
            {
                if (!_dataHasBeenSaved)
                {
                    if (DataHasChanged() || _incomingAddJob != null)
                    {
                        // An edited job named Backup gives "Job Backup - changes not saved"; a new
                        // job with a blank name gives "New Job - changes not saved".
                        string what = _isEditMode ? "Job" : "New Job", name = string.IsNullOrWhiteSpace(txtName.Text) ? what : (what + " " + txtName.Text);

                        var result = Utils.AskToSaveChanges(null, name + " - changes not saved");

                        if (result == DialogResult.Cancel)
                        {
                            return false;
                        }
                        else if (result == DialogResult.Yes)
                        {
                            try
                            {
                                if (!DoSave())
                                {
                                    return false;
                                }

                                if (!EncounteredAuthOrConnectError)
                                {
                                    Program.ServerConnections.Updated(_jobServer);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (!ex.Handle(this, ExAction.Edit)) throw;
                                // A handled save exception still lets the form close.
                                return true;
                            }
                        }
                    }
                }
            }

            // The lock is released before the delete is requested.
            CancelEditIfLocked();

            if (_performDeleteOnClose)
            {
                try
                {
                    Program.ServerConnections.DeleteJobDefinition(_jobServer, _jobId, true);
                }
                catch (Exception ex)
                {
                    if (!ex.Handle(this, ExAction.Delete)) throw;
                }
            }

            return true;
        }

        /// <summary>
        /// Setting _dataHasBeenSaved before Close stops OnClosing's own OkToClose call from
        /// prompting a second time.
        /// </summary>
        public override bool CloseIfUserAllows()
        {
            if (!OkToClose()) return false;

            _dataHasBeenSaved = true;
            Close();
            return true;
        }


        #region Form Events

        /// <summary>
        /// Settings are read before InitGrid needs the widths, and the trigger is repaired before
        /// InitControls selects it. The snapshot is taken after the controls are written back, so
        /// only later edits count as changes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _settings.Read();

            FixTriggerNotFound();

            InitControls();

            UpdateModelFromControls();
            _originalEditModelJson = Utils.ToJson(_editModel);

            UpdateControls();
        }

        /// <summary>
        /// Offers a case-insensitive name match when the model's trigger was not found. Yes copies
        /// the match's guid, id and name and re-checks; No, Cancel or no match leaves the model as
        /// it is.
        /// </summary>
        private void FixTriggerNotFound()
        {
            if (modelHasUnknownTrigger && !string.IsNullOrWhiteSpace(_editModel.TriggerModuleName))
            {
                var mod = _triggers.FirstOrDefault(t => t.Name?.ToLower() == _editModel?.TriggerModuleName?.ToLower());

                if (mod == null) return;

                var response = MessageBox.Show("Trigger " + _editModel?.TriggerModuleName + " was not found, but a different trigger exists with " +
                    "that name. Should that trigger be used in its place?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (response == DialogResult.Yes)
                {
                    _editModel.TriggerModuleGuid = mod.Guid;
                    _editModel.TriggerModuleId = mod.Id;
                    _editModel.TriggerModuleName = mod.Name;
                    _editModel.Check(_imodules, _iglobals, _iconnections);
                    UpdateControls();
                }
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            if (_editModel.TriggerModuleId.HasValue && _triggers.FirstOrDefault(x => x.Id == _editModel.TriggerModuleId.Value) == null)
            {
                Utils.ShowWarning("This job definition's trigger is no longer valid, so you will need to select a new one.", "Trigger Not Found");

                _editModel.TriggerModuleId = null;
                cboTrigger.SelectedIndex = dropdownHasUnknownTrigger ? UNKNOWN_INDEX : NONE_INDEX;
            }

            // For a new job, the steps section is laid out again and the name box focused.
            if (_formHasFinishedLoading && !_isEditMode)
            {
                OnResize(e);
                txtName.Focus();
            }

            base.OnActivated(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // For a new job the stats panel is hidden, and the step section moves up into its
            // place and is resized. 30 is subtracted here as a width margin;
            // a form 1028 wide and 714 high with the panel at y=367 gives 998 by 308. The panel's
            // Visible is false for an edited job too until the form shows, so the model decides.
            if (_editModel != null && !_isEditMode)
            {
                pnlBottomSection.Location = pnlRunStats.Location;

                int width = this.Width - 30;
                int height = this.Height - pnlRunStats.Location.Y - 39;


                pnlBottomSection.Size = new System.Drawing.Size(width, height);
                tspSteps.Size = new System.Drawing.Size(width, tspSteps.Height);
            }
        }

        /// <summary>
        /// Widths are copied and _settings.OnClosing runs before OkToClose, so they are handled
        /// even when the close is then cancelled.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            _settings.CWRunState = gridSteps.Columns["RunState"].Width;
            _settings.CWStepNumber = gridSteps.Columns["StepNumber"].Width;
            _settings.CWDisplayModuleName = gridSteps.Columns["DisplayModuleName"].Width;
            _settings.CWName = gridSteps.Columns["Name"].Width;
            _settings.CWDescription = gridSteps.Columns["DisplayDescription"].Width;

            _settings.OnClosing();

            if (!OkToClose())
            {
                e.Cancel = true;
                return;
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Stops the stats thread and unsubscribes from server events after the form has closed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            AbortStatsLoad();
            UninitControls();

            base.OnClosed(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // KeyPreview lets the form see Escape and Enter before the focused control. Enter
            // does not save while the steps grid has focus.
            if (e.KeyChar == (char)Keys.Escape)
            {
                OnCancelPressed();
                e.Handled = true;
            }
            else if (e.KeyChar == (char)Keys.Enter && this.ActiveControl != gridSteps && tsbSave.Enabled)
            {
                OnSavePressed();
                e.Handled = true;
            }
            else
            {
                base.OnKeyPress(e);
            }
        }

        /// <summary>
        /// Passes the step commands to the ProcessKey extension, which chooses among them by key.
        /// </summary>
        private void gridSteps_KeyDown(object sender, KeyEventArgs e)
        {
            e.ProcessKey(null, EditStep, DeleteStep, AddStep, EnableDisableStep, MoveUpStep, MoveDownStep);
        }

        /// <summary>
        /// The RunState cell shows one icon glyph for an enabled step and another for a disabled
        /// one, drawn with the column's FARegular font, plus a matching tooltip.
        /// </summary>
        private void gridSteps_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (gridSteps.Columns[e.ColumnIndex].Name.Equals("RunState"))
            {
                var model = gridSteps.Rows[e.RowIndex].DataBoundItem as DisplayStep;

                if (model != null)
                {
                    gridSteps[e.ColumnIndex, e.RowIndex].ToolTipText = model.IsEnabled ? "Enabled" : "Disabled";
                    e.Value = model.IsEnabled ? "\uF14A" : "\uF0C8";
                }
            }
        }

        /// <summary>
        /// Selection changes during loading are ignored.
        /// </summary>
        private void gridSteps_SelectionChanged(object sender, EventArgs e)
        {
            if (_formHasFinishedLoading)
            {
                UpdateControls();
            }
        }

        /// <summary>
        /// A click on the RunState column toggles the step; header clicks have row index -1 and are
        /// ignored.
        /// </summary>
        private void gridSteps_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == GRIDSTEPS_COLUMN_ENABLED && e.RowIndex >= 0)
            {
                EnableDisableStep();
            }
        }

        /// <summary>
        /// A double-click on any row edits it; a header double-click has row index -1 and is
        /// ignored.
        /// </summary>
        private void gridSteps_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                EditStep();
            }
        }


        // Button Click Events

        private void tsbSave_Click(object sender, EventArgs e)
        {
            OnSavePressed();
        }

        private void tsbCancel_Click(object sender, EventArgs e)
        {
            OnCancelPressed();
        }

        /// <summary>
        /// Opens execution history for this job, passing a factory for the form and the job's
        /// identifier as its key.
        /// </summary>
        private void tsbHistory_Click(object sender, EventArgs e)
        {
            Program.ServerConnections.frmMain.LaunchMDI<frmExecutionHistory>(_jobServer, () => new frmExecutionHistory(_jobServer, _jobId, _editModel.Name), new JobUniqueIdentifier(_jobServer, _jobId));
        }

        /// <summary>
        /// Only sets the flag and closes. The delete itself runs in OkToClose, after the lock is
        /// released.
        /// </summary>
        private void tsbDelete_Click(object sender, EventArgs e)
        {
            if (_isEditMode && !_isReadOnlyMode)
            {
                _performDeleteOnClose = true;
                Close();
            }
        }

        private void btnConfigure_Click(object sender, EventArgs e)
        {
            OpenConfiguration();
        }

        private void tsbEnabledStep_Click(object sender, EventArgs e)
        {
            EnableDisableStep();
        }

        private void tsbEditStep_Click(object sender, EventArgs e)
        {
            EditStep();
        }

        private void tsbStepNew_Click(object sender, EventArgs e)
        {
            AddStep();
        }

        private void tsbDuplicateStep_Click(object sender, EventArgs e)
        {
            DuplicateStep();
        }

        private void tsbDeleteStep_Click(object sender, EventArgs e)
        {
            DeleteStep();
        }

        private void tsbMoveUpStep_Click(object sender, EventArgs e)
        {
            MoveUpStep();
        }

        private void tsbMoveDownStep_Click(object sender, EventArgs e)
        {
            MoveDownStep();
        }

        /// <summary>
        /// The list is rebuilt from the current errors each time it opens, and each item carries
        /// its error in Tag.
        /// </summary>
        private void tsbdErrors_DropDownOpening(object sender, EventArgs e)
        {
            tsbdErrors.DropDownItems.Clear();

            if (_editModel.Errors != null)
            {
                foreach (var err in _editModel.Errors)
                {
                    tsbdErrors.DropDownItems.Add(err.ToString()).Tag = err;
                }
            }
        }

        /// <summary>
        /// Errors with step number 0 or below belong to the job and open the trigger configuration;
        /// others open the matching step's dialog.
        /// </summary>
        private void tsbdErrors_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var err = e.ClickedItem.Tag as SyntaxErrorBase;

            if (err != null)
            {
                if (err.StepNumber <= 0)
                {
                    OpenConfiguration();
                }
                else
                {
                    var steps = _editModel.Steps.Select((x) => new DisplayStep(x, _modules)).ToList();
                    // The step is found by its number, since Steps in stored order is not sorted
                    // the way the grid is.
                    var index = steps.FindIndex(x => x.StepNumber == err.StepNumber);

                    if (index >= 0)
                    {
                        EditStep(steps[index]);
                    }
                }
            }
        }

        /// <summary>
        /// The dialog receives the read-only flag. OK replaces the parameters, re-checks the model
        /// and refreshes the captions.
        /// </summary>
        private void btnDefineParameters_Click(object sender, EventArgs e)
        {
            var dlg = new dlgJobParameters(_jobServer, _editModel.Parameters, _isReadOnlyMode);

            if(dlg.ShowDialog() == DialogResult.OK)
            {
                _editModel.Parameters = dlg.ResultParams;
                _editModel.Check(_imodules, _iglobals, _iconnections);
                UpdateControls();
            }
        }

        #endregion


        /// <summary>
        /// Selecting the unknown placeholder does nothing. Once loaded, any other selection writes
        /// the resolved trigger id into the model and opens its configuration, so choosing a
        /// trigger always opens its dialog.
        /// </summary>
        private void cboTrigger_SelectedValueChanged(object sender, EventArgs e)
        {
            if (selectedTriggerId == UNKNOWN_ID) return;

            if (_formHasFinishedLoading)
            {
                _editModel.TriggerModuleId = selectedTrigger?.Id;
                OpenConfiguration();
            }
        }

        /// <summary>
        /// Keeps the window title and the rest of the controls current with every keystroke.
        /// </summary>
        private void txtName_TextChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void txtName_Enter(object sender, EventArgs e)
        {
            txtName.SelectAll();
        }

        private void txtDescription_Enter(object sender, EventArgs e)
        {
            txtDescription.SelectAll();
        }

        private void numMaxRunTime_Enter(object sender, EventArgs e)
        {
            // Selects the whole value on entry so typing replaces it.
            numMaxRunTime.Select(0, numMaxRunTime.Text.Length);
        }
    }
}
