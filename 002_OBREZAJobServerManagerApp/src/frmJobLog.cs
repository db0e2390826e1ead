/*
 * Shows job-server log entries in a virtual-mode grid whose rows are fetched page by page through
 * a GridDataCache, which calls DataRetriever, which calls GetPageOfData, which calls
 * Log.ListByFilter. Without a history record, or when that record's Dto or SessionGuid is null,
 * the form filters by date range, level and type from a filter panel. With a record that has a
 * SessionGuid, it shows only that session's entries and puts the run's start, end, status and
 * outcome in the toolbar. Every filter change or refresh clears _filterAnchor and the cache
 * together. Column widths are read on load, applied on first activation and stored again on
 * closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OBREZA.Core.UI.WinForms;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Api;
using OBREZA.JobServer.Manager.App.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
	/// <summary>
	/// Summary description for frmJobLog.
	/// </summary>
	[SuppressMessage("ReSharper", "UnusedMember.Local")]
	public class frmJobLog : FormBase
	{
		public frmJobLog(Api.JobServer js, string jobName = null, ExecuteHistoryDtoForUI historyDto = null)
			: base(js)
		{
			// Page size handed to GridDataCache in OnLoad; GetPageOfData receives its take from
			// the cache, not from this field.
			_filterTake = 500;
			_appFonts14 = new AppFonts(14);


			_columnSpecs = new[] {   // Width over-ridden for some columns below
										new GridColumnSpec(typeof(string), "EntryDate", "Date", width: 160) {AutoSizeMode = null},
										new GridColumnSpec(typeof(string), "Level", "", alignment: DataGridViewContentAlignment.MiddleCenter, width: 30) {AutoSizeMode = null},
										new GridColumnSpec(typeof(string), "EntryType", "Type", width: 200) {AutoSizeMode = null},
										new GridColumnSpec(typeof(string), "DefinitionName", "Job", width: 200),
										new GridColumnSpec(typeof(string), "StepName", "Step", width: 200),
										new GridColumnSpec(typeof(string), "ModuleName", "Module", width: 200),
										new GridColumnSpec(typeof(string), "Message", null) {AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill}
									};

			WindowTitle = "Log";
			WindowTitleDetail = jobName;
			_settings = new MySettings(this, nameof(frmJobLog));
			_historyDto = historyDto;
			// Null when historyDto or its Dto is null; that null is what turns on filter mode
			// through _useFilter.
			_sessionGuid = historyDto?.Dto?.SessionGuid;

			InitializeComponent();

			// gridMain only exists after InitializeComponent, so the colour callback can only be
			// attached here.
			gridMain.DetermineCellForeColor = DetermineCellForeColor;
		}

		public override string FormEntityCaption => "Log Details";

		private readonly MySettings _settings;
		private readonly Guid? _sessionGuid;                  // Filter on SessionGuid
		private readonly int _filterTake;	                  // Take x rows (filter)
		/// <summary>
		/// ListByFilter takes this by ref and may replace it between pages; every reset sets it
		/// back to null so a new filter starts without an old anchor.
		/// </summary>
		private long? _filterAnchor;                          // Anchor for paging
		private GridDataCache<LogDtoLocal> _dataCache;
		private readonly AppFonts _appFonts14;
		private ExecuteHistoryDtoForUI _historyDto;
		/// <summary>
		/// True when no session is given, so date, level and type filters apply; false limits the
		/// log to one session and shows the run summary instead.
		/// </summary>
		private bool _useFilter => _sessionGuid == null;

		private readonly GridColumnSpec[] _columnSpecs;

		private IContainer components;
		private DataGridViewEx gridMain;
		private Panel pnlFilter;
		private DateTimePicker datTo;
		private Label lblLevel;
		private Label lblTo;
		private DateTimePicker datFrom;
		private Label lblFrom;
		private Label lblType;
		private MultiSelectDropDown drpType;
		private MultiSelectDropDown drpLevel;
		private ToolStrip toolStrip;
		private ToolStripLabel lblOutcome;
		private ToolStripLabel txtOutcome;
		private ToolStripButton tsbRefresh;
		private ToolStripSeparator sepStarted;
		private ToolStripLabel lblStarted;
		private ToolStripLabel txtStarted;
		private ToolStripSeparator sepEnded;
		private ToolStripLabel lblEnded;
		private ToolStripLabel txtEnded;
		private ToolStripSeparator sepLastStep;
		private ToolStripLabel lblStatus;
		private ToolStripLabel txtStatus;
		private ToolStripSeparator sepOutcome;
		private ToolStripLabel lblIsTriggered;

		private void InitControls()
		{
			gridMain.CellFormatting += GridMain_CellFormatting;
			_columnSpecs.ApplyToGrid(gridMain);
			foreach (DataGridViewColumn c in gridMain.Columns)
				c.SortMode = DataGridViewColumnSortMode.NotSortable;
			// Default range is yesterday 00:00 up to 23:59:59.999 today. Setting these values
			// raises the ValueChanged handlers before the cache exists, which is why they use
			// _dataCache?.
			var today = DateTime.Now;
			datTo.Value = new DateTime(today.Year, today.Month, today.Day, 23, 59, 59, 999);
			datFrom.Value = DateTime.Today.AddDays(-1);

			var types = Enum.GetValues(typeof(LogEntryType));
			// Item values hold the enum's integer as text, which CreateLogFilterFromControls
			// parses back; types are sorted by name, levels keep enum order.
			drpType.Items = types.Cast<object>().Select(x => new MultiSelectDropDownItem {Display = x.ToString(), Value = ((int) x).ToString()}).OrderBy(x => x.Display).ToList();
			var levels = Enum.GetValues(typeof(LogEntryLevel));
			drpLevel.Items = levels.Cast<object>().Select(x => new MultiSelectDropDownItem {Display = x.ToString(), Value = ((int) x).ToString()}).ToList();

			if (_useFilter)
			{
				pnlFilter.Visible = true;
				// The panel sits on the toolbar row just right of the Refresh button; BringToFront
				// keeps it above the toolStrip it overlaps.
				pnlFilter.Location = new Point(tsbRefresh.Bounds.Right, 0);
				pnlFilter.BringToFront();
			}
			else
			{
				pnlFilter.Visible = false;
				// Reaching this branch means _sessionGuid is non-null, which required historyDto
				// to be non-null, so no null check is needed.
				var historyDto = _historyDto;
				lblIsTriggered.Font = _appFonts14.FARegular;
				// Icon-font glyph drawn with the 14-point font from _appFonts14; the glyph, colour
				// and tooltip all follow IsTriggered.
				lblIsTriggered.Text = historyDto.IsTriggered ? "\uf0e7" : "\uf554";
				lblIsTriggered.ForeColor = historyDto.IsTriggered ? Color.CornflowerBlue : Color.Black;
				lblIsTriggered.ToolTipText = historyDto.IsTriggered ? "Job was triggered" : "Job was manually executed";
				txtStarted.Text = historyDto.SubmitDate;
				txtEnded.Text = historyDto.EndDate;
				txtStatus.Text = historyDto.Status;
				txtOutcome.Text = historyDto.Outcome;
			}

			// The run-summary items are shown only in session mode, the opposite of the filter
			// panel.
			sepStarted.Visible = !_useFilter;
			lblStarted.Visible = !_useFilter;
			txtStarted.Visible = !_useFilter;
			sepEnded.Visible = !_useFilter;
			lblEnded.Visible = !_useFilter;
			txtEnded.Visible = !_useFilter;
			sepLastStep.Visible = !_useFilter;
			lblStatus.Visible = !_useFilter;
			txtStatus.Visible = !_useFilter;
			sepOutcome.Visible = !_useFilter;
			lblOutcome.Visible = !_useFilter;
			txtOutcome.Visible = !_useFilter;
		}

		private void UninitControls()
		{
			gridMain.CellFormatting -= GridMain_CellFormatting;
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();
		}

		/// <summary>
		/// Called through DataRetriever. The filter is rebuilt from the controls for every page, so
		/// each fetch uses the current selections. A take of zero or less is sent as null. If the
		/// call throws, fatalError is set and, when ex.Handle reports the error handled, an empty
		/// page is returned; otherwise the exception is rethrown.
		/// </summary>
		private IReadOnlyCollection<LogDtoLocal> GetPageOfData(int skip, int take, out long totalRows, out bool fatalError)
		{
			fatalError = false;
			totalRows = 0;
			var filter = CreateLogFilterFromControls();
			var pageOfDataTemp = new List<LogDtoLocal>();

			try
			{
				pageOfDataTemp = _jobServer.Log.ListByFilter(filter, ref totalRows, ref _filterAnchor, skip, take <= 0 ? (int?) null : take).Select(x => new LogDtoLocal(x)).ToList();
			}
			catch (Exception ex)
			{
				fatalError = true;
				if (!ex.Handle(this, ExAction.Load, null, $"Skip {skip} Take {take}"))
					throw;
			}

			return pageOfDataTemp.AsReadOnly();
		}

		/// <summary>
		/// In session mode only SessionGuid is set and the panel controls are ignored. In filter
		/// mode the dates are widened to whole days, so a From pick at 14:30 becomes 00:00:00 that
		/// day and any To pick becomes 23:59:59.999. Only selected items whose Value parses as an
		/// int are added.
		/// </summary>
		private LogFilter CreateLogFilterFromControls()
		{
			var logFilter = new LogFilter {SessionGuid = _sessionGuid};
			if (_useFilter)
			{
				var fromValue = datFrom.Value;
				var toValue = datTo.Value;
				logFilter.DateFrom = new DateTime(fromValue.Year, fromValue.Month, fromValue.Day, 0, 0, 0);
				logFilter.DateTo = new DateTime(toValue.Year, toValue.Month, toValue.Day, 23, 59, 59, 999);
				foreach (var level in drpLevel.Items)
				{
					if (level.IsSelected && int.TryParse(level.Value, out var value))
						logFilter.Levels.Add((LogEntryLevel) value);
				}

				foreach (var type in drpType.Items)
				{
					if (type.IsSelected && int.TryParse(type.Value, out var value))
						logFilter.Types.Add((LogEntryType) value);
				}
			}

			return logFilter;
		}

		/// <summary>
		/// Formats the date range and the level and type lists as one readable line.
		/// </summary>
		private string FilterToString(LogFilter f)
		{
			return $"From {f.DateFrom}, To {f.DateTo}, Levels [{string.Join(",", f.Levels)}], Types [{string.Join(",", f.Types)}]";
		}

		/// <summary>
		/// Rejects header positions (index -1) and indexes past the grid's current row or column
		/// count.
		/// </summary>
		private bool IsValidCellAddress(int rowIndex, int colIndex)
		{
			return rowIndex >= 0 && rowIndex < gridMain.RowCount && colIndex >= 0 && colIndex < gridMain.ColumnCount;
		}

		/// <summary>
		/// A detail cell is a Message-column cell whose row is already in the cache and has a
		/// non-blank message with HasDetails set. Clicks, hand cursor, link font and link colour
		/// all depend on this test.
		/// </summary>
		private bool IsDetailCell(int rowIndex, int colIndex, out LogDtoLocal log)
		{
			log = null;
			if (!IsValidCellAddress(rowIndex, colIndex))
				return false;
			if (colIndex != LogDtoLocal.ColumnIndex_Message)
				return false;
			if ((log = _dataCache?.RetrieveRow(rowIndex)) == null)
				return false;
			return !string.IsNullOrWhiteSpace(log.Message) && (log.HasDetails);
		}

		/// <summary>
		/// Same reset the filter handlers do: the anchor is cleared and cached pages are dropped.
		/// </summary>
		private void OnRefresh()
		{
			_filterAnchor = null;
			_dataCache?.Clear();
		}

		/// <summary>
		/// Opened by keyboard or double-click on the selected row. Details are fetched only when
		/// HasDetails is set. If the fetch fails and ex.Handle handles it, the dialog still opens
		/// with details null.
		/// </summary>
		private void GetLogDetails()
		{
			// Get the current row index   
			var rowIndex = gridMain.SelectedRowIndex;
			if (rowIndex < 0)
				return;
			var log = _dataCache.RetrieveRow(rowIndex);
			if (log == null)
				return;
			var logDtoForView = log.ConvertToLogDtoForView();
			if (logDtoForView == null)
				return;
			string details = null;
			if (logDtoForView.HasDetails)
			{
				try
				{
					details = _jobServer.Log.GetDetails(log.Id);
				}
				catch (Exception ex)
				{
					if (!ex.Handle(this, ExAction.Load, null))
						throw;
				}
			}

			using (var frm = new dlgJobLogDetails(_jobServer, logDtoForView, details))
				frm.ShowDialog(this);
		}

		/// <summary>
		/// Runs while _formHasFinishedLoading is false. Autosizing is switched off first so the
		/// saved widths stick. A stored value of -1 (none saved) or 0 keeps the width from
		/// _columnSpecs.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			if (!_formHasFinishedLoading)
			{
				gridMain.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
				if (_settings.CWEntryDate > 0)
					gridMain.Columns["EntryDate"].Width = _settings.CWEntryDate;
				if (_settings.CWLevel > 0)
					gridMain.Columns["Level"].Width = _settings.CWLevel;
				if (_settings.CWEntryType > 0)
					gridMain.Columns["EntryType"].Width = _settings.CWEntryType;
				if (_settings.CWDefinitionName > 0)
					gridMain.Columns["DefinitionName"].Width = _settings.CWDefinitionName;
				if (_settings.CWStepName > 0)
					gridMain.Columns["StepName"].Width = _settings.CWStepName;
				if (_settings.CWModuleName > 0)
					gridMain.Columns["ModuleName"].Width = _settings.CWModuleName;
				if (_settings.CWMessage > 0)
					gridMain.Columns["Message"].Width = _settings.CWMessage;
				gridMain.Focus();
			}

			base.OnActivated(e);
		}

		/// <summary>
		/// Order matters: settings are read before OnActivated applies them, and the cache is
		/// created last because it needs the grid's columns and DataRetriever.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_settings.Read();
			Program.ServerConnections.JobServerEvent += OnJobServerEvent;
			InitControls();

			_columnSpecs.CreateColumnsForGrid<LogDtoLocal>(gridMain);
			// The Level column shows glyphs. It needs the icon font used for
			// lblIsTriggered.
			gridMain.Columns[LogDtoLocal.ColumnIndex_Level].DefaultCellStyle.Font = _appFonts14.FARegular;
			// Initialise the grid, by means of a data retriever object and a cache object.
			_dataCache = new GridDataCache<LogDtoLocal>(gridMain, new DataRetriever(this), _filterTake);

			gridMain.Refresh();
			UpdateControls();
		}

		/// <summary>
		/// Widths are copied into _settings before _settings.OnClosing runs, so it sees the values
		/// from this session.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			_settings.CWEntryDate = gridMain.Columns["EntryDate"].Width;
			_settings.CWLevel = gridMain.Columns["Level"].Width;
			_settings.CWEntryType = gridMain.Columns["EntryType"].Width;
			_settings.CWDefinitionName = gridMain.Columns["DefinitionName"].Width;
			_settings.CWStepName = gridMain.Columns["StepName"].Width;
			_settings.CWModuleName = gridMain.Columns["ModuleName"].Width;
			_settings.CWMessage = gridMain.Columns["Message"].Width;

			_settings.OnClosing();
			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			// Unsubscribing stops the connection list from calling OnJobServerEvent on a closed
			// form.
			Program.ServerConnections.JobServerEvent -= OnJobServerEvent;
			base.OnClosed(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			// KeyPreview is on, so F5 reaches the form even while the grid has focus.
			if (e.KeyCode == Keys.F5)
				OnRefresh();
			base.OnKeyUp(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// ControlBox is off in the designer, so Escape is the keyboard way to close this
			// window.
			if (e.KeyChar == (int) Keys.Escape)
			{
				Close();
				e.Handled = true;
				return;
			}

			base.OnKeyPress(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			gridMain.Invalidate();
		}

		/// <summary>
		/// Closes the form when its own server connection is removed. ReferenceEquals compares the
		/// instance, not equal values.
		/// </summary>
		private void OnJobServerEvent(object sender, JobServerEventArgs e)
		{
			if (e.EventType == JobServerEventType.Removed && ReferenceEquals(e.JobServer, _jobServer))
				Utils.CloseForm(this, false);
		}

		#region Event handlers

		private void gridMain_KeyDown(object sender, KeyEventArgs e)
		{
			e.ProcessKey(null, GetLogDetails);
		}

		private void gridMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0)
				GetLogDetails();
		}

		private void gridMain_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.RowIndex < gridMain.RowCount)
				gridMain.Rows[e.RowIndex].Tag = true;
		}

		private void gridMain_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// Virtual mode: every visible cell's text is pulled from the cache by row and column
			// index.
			e.Value = _dataCache.RetrieveCellString(e.RowIndex, e.ColumnIndex);
		}

		/// <summary>
		/// Rows not yet in the cache are left unformatted. Dates use a fixed 24-hour format, and
		/// the Level column shows an icon-font glyph chosen by level, with a fallback glyph for any
		/// other value.
		/// </summary>
		private void GridMain_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.RowIndex < 0)
				return;
			var row = _dataCache.RetrieveRow(e.RowIndex);
			if (row == null)
				return;

			if (e.ColumnIndex == LogDtoLocal.ColumnIndex_EntryDate)
			{
				e.Value = row.EntryDate.ToString("yyyy-MM-dd HH:mm:ss");
				return;
			}
			else if (e.ColumnIndex == LogDtoLocal.ColumnIndex_Level)
			{
				switch (row.Level)
				{
					case LogEntryLevel.Information:
						e.Value = "\uf129";
						break;
					case LogEntryLevel.Warning:
						e.Value = "\uf12a";
						break;
					case LogEntryLevel.Error:
						e.Value = "\uf1e2";
						break;
					default:
						e.Value = "\uf128";
						break;
				}
			}
			else if (IsDetailCell(e.RowIndex, e.ColumnIndex, out _))
			{
				e.CellStyle.Font = Program.LinkFont(gridMain.DefaultCellStyle.Font);
			}
		}

		/// <summary>
		/// Returns null for any cell not covered below, including levels outside the three handled
		/// cases, leaving the colour to gridMain's own styling.
		/// </summary>
		private Color? DetermineCellForeColor(DataGridViewCellFormattingEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				var row = _dataCache.RetrieveRow(e.RowIndex);
				if (row != null)
				{
					if (e.ColumnIndex == LogDtoLocal.ColumnIndex_Level)
					{
						switch (row.Level)
						{
							case LogEntryLevel.Information:
								return ColorScheme.Information;
							case LogEntryLevel.Warning:
								return ColorScheme.Warning;
							case LogEntryLevel.Error:
								return ColorScheme.Error;
						}
					}
					else if (IsDetailCell(e.RowIndex, e.ColumnIndex, out _))
						return Program.LinkColor;
				}
			}
			return default(Color?);
		}

		/// <summary>
		/// IsDetailCell has already checked that the row is cached and HasDetails is set, so
		/// details are fetched without a further check. A handled fetch failure still opens the
		/// dialog with null details.
		/// </summary>
		private void gridMain_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (!IsDetailCell(e.RowIndex, e.ColumnIndex, out var log))
				return;
			string details = null;
			try
			{
				details = _jobServer.Log.GetDetails(log.Id);
			}
			catch (Exception ex)
			{
				if (!ex.Handle(this, ExAction.Load, null))
					throw;
			}

			var logDtoForView = log.ConvertToLogDtoForView();
			using (var frm = new dlgJobLogDetails(_jobServer, logDtoForView, details))
				frm.ShowDialog(this);
		}

		private void gridMain_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (IsDetailCell(e.RowIndex, e.ColumnIndex, out _))
				gridMain.Cursor = Cursors.Hand;
		}

		/// <summary>
		/// Resets the cursor on leaving any real cell, which also undoes the hand cursor set on
		/// entering a detail cell.
		/// </summary>
		private void gridMain_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
		{
			if (IsValidCellAddress(e.RowIndex, e.ColumnIndex))
				gridMain.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Keeps From no later than To. If To is moved here, datTo_ValueChanged also runs and
		/// resets again, which is harmless.
		/// </summary>
		private void datFrom_ValueChanged(object sender, EventArgs e)
		{
			if (datTo.Value < datFrom.Value)
				datTo.Value = datFrom.Value;

			_filterAnchor = null;
			_dataCache?.Clear();
		}

		/// <summary>
		/// Mirror of datFrom_ValueChanged: moving To before From pulls From back to the same value.
		/// </summary>
		private void datTo_ValueChanged(object sender, EventArgs e)
		{
			if (datFrom.Value > datTo.Value)
				datFrom.Value = datTo.Value;

			_filterAnchor = null;
			_dataCache?.Clear();
		}

		private void drpLevel_SelectionsChanged(object sender, EventArgs e)
		{
			_filterAnchor = null;
			_dataCache?.Clear();
		}

		private void drpType_SelectionsChanged(object sender, EventArgs e)
		{
			_filterAnchor = null;
			_dataCache?.Clear();
		}

		private void tsbRefresh_Click(object sender, EventArgs e)
		{
			OnRefresh();
		}

		#endregion

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls; gridMain is read-only and in virtual mode, so its cells come only
		/// from CellValueNeeded.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
			this.pnlFilter = new Panel();
			this.drpLevel = new MultiSelectDropDown();
			this.drpType = new MultiSelectDropDown();
			this.lblType = new Label();
			this.datTo = new DateTimePicker();
			this.lblLevel = new Label();
			this.lblTo = new Label();
			this.datFrom = new DateTimePicker();
			this.lblFrom = new Label();
			this.gridMain = new DataGridViewEx();
			this.toolStrip = new ToolStrip();
			this.tsbRefresh = new ToolStripButton();
			this.sepStarted = new ToolStripSeparator();
			this.lblStarted = new ToolStripLabel();
			this.txtStarted = new ToolStripLabel();
			this.lblIsTriggered = new ToolStripLabel();
			this.sepEnded = new ToolStripSeparator();
			this.lblEnded = new ToolStripLabel();
			this.txtEnded = new ToolStripLabel();
			this.sepLastStep = new ToolStripSeparator();
			this.lblStatus = new ToolStripLabel();
			this.txtStatus = new ToolStripLabel();
			this.sepOutcome = new ToolStripSeparator();
			this.lblOutcome = new ToolStripLabel();
			this.txtOutcome = new ToolStripLabel();
			this.pnlFilter.SuspendLayout();
			((ISupportInitialize) (this.gridMain)).BeginInit();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlFilter
			// 
			this.pnlFilter.BackColor = Color.WhiteSmoke;
			this.pnlFilter.Controls.Add(this.drpLevel);
			this.pnlFilter.Controls.Add(this.drpType);
			this.pnlFilter.Controls.Add(this.lblType);
			this.pnlFilter.Controls.Add(this.datTo);
			this.pnlFilter.Controls.Add(this.lblLevel);
			this.pnlFilter.Controls.Add(this.lblTo);
			this.pnlFilter.Controls.Add(this.datFrom);
			this.pnlFilter.Controls.Add(this.lblFrom);
			this.pnlFilter.Location = new Point(150, 66);
			this.pnlFilter.Margin = new Padding(4, 5, 4, 5);
			this.pnlFilter.Name = "pnlFilter";
			this.pnlFilter.Size = new Size(1226, 57);
			this.pnlFilter.TabIndex = 0;
			// 
			// drpLevel
			// 
			this.drpLevel.AllSelectText = null;
			this.drpLevel.AnchorSize = new Size(214, 62);
			this.drpLevel.BackColor = Color.White;
			this.drpLevel.DockSide = DropDownBaseControl.eDockSide.Left;
			this.drpLevel.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.drpLevel.Location = new Point(602, 6);
			this.drpLevel.Margin = new Padding(6, 8, 6, 8);
			this.drpLevel.Name = "drpLevel";
			this.drpLevel.NoSelectText = null;
			this.drpLevel.Size = new Size(214, 62);
			this.drpLevel.TabIndex = 6;
			this.drpLevel.SelectionsChanged += new SelectionsChangedHandler(this.drpLevel_SelectionsChanged);
			// 
			// drpType
			// 
			this.drpType.AllSelectText = null;
			this.drpType.AnchorSize = new Size(304, 62);
			this.drpType.BackColor = Color.White;
			this.drpType.DockSide = DropDownBaseControl.eDockSide.Left;
			this.drpType.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.drpType.Location = new Point(904, 6);
			this.drpType.Margin = new Padding(6, 8, 6, 8);
			this.drpType.Name = "drpType";
			this.drpType.NoSelectText = null;
			this.drpType.Size = new Size(304, 62);
			this.drpType.TabIndex = 8;
			this.drpType.SelectionsChanged += new SelectionsChangedHandler(this.drpType_SelectionsChanged);
			// 
			// lblType
			// 
			this.lblType.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblType.Location = new Point(825, 12);
			this.lblType.Name = "lblType";
			this.lblType.Size = new Size(70, 31);
			this.lblType.TabIndex = 7;
			this.lblType.Text = "Ty&pe";
			this.lblType.TextAlign = ContentAlignment.MiddleRight;
			// 
			// datTo
			// 
			this.datTo.CalendarFont = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.datTo.Font = new Font("Segoe UI Semilight", 12F);
			this.datTo.Format = DateTimePickerFormat.Short;
			this.datTo.Location = new Point(330, 6);
			this.datTo.Margin = new Padding(4, 5, 4, 5);
			this.datTo.Name = "datTo";
			this.datTo.Size = new Size(175, 39);
			this.datTo.TabIndex = 4;
			this.datTo.ValueChanged += new EventHandler(this.datTo_ValueChanged);
			// 
			// lblLevel
			// 
			this.lblLevel.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblLevel.Location = new Point(514, 12);
			this.lblLevel.Name = "lblLevel";
			this.lblLevel.Size = new Size(78, 31);
			this.lblLevel.TabIndex = 5;
			this.lblLevel.Text = "&Level";
			this.lblLevel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// lblTo
			// 
			this.lblTo.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblTo.Location = new Point(273, 12);
			this.lblTo.Name = "lblTo";
			this.lblTo.Size = new Size(50, 31);
			this.lblTo.TabIndex = 3;
			this.lblTo.Text = "&To";
			this.lblTo.TextAlign = ContentAlignment.MiddleRight;
			// 
			// datFrom
			// 
			this.datFrom.CalendarFont = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.datFrom.Font = new Font("Segoe UI Semilight", 12F);
			this.datFrom.Format = DateTimePickerFormat.Short;
			this.datFrom.Location = new Point(88, 6);
			this.datFrom.Margin = new Padding(4, 5, 4, 5);
			this.datFrom.Name = "datFrom";
			this.datFrom.Size = new Size(175, 39);
			this.datFrom.TabIndex = 2;
			this.datFrom.ValueChanged += new EventHandler(this.datFrom_ValueChanged);
			// 
			// lblFrom
			// 
			this.lblFrom.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblFrom.Location = new Point(6, 12);
			this.lblFrom.Name = "lblFrom";
			this.lblFrom.Size = new Size(75, 31);
			this.lblFrom.TabIndex = 1;
			this.lblFrom.Text = "&From";
			this.lblFrom.TextAlign = ContentAlignment.MiddleRight;
			// 
			// gridMain
			// 
			this.gridMain.AllowUserToAddRows = false;
			this.gridMain.AllowUserToDeleteRows = false;
			this.gridMain.AllowUserToResizeRows = false;
			alternatingCellStyle.BackColor = SystemColors.Info;
			this.gridMain.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
			this.gridMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gridMain.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			this.gridMain.BorderStyle = BorderStyle.None;
			headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			headerCellStyle.BackColor = SystemColors.ControlDark;
			headerCellStyle.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			headerCellStyle.ForeColor = SystemColors.WindowText;
			headerCellStyle.SelectionBackColor = SystemColors.Highlight;
			headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
			headerCellStyle.WrapMode = DataGridViewTriState.True;
			this.gridMain.ColumnHeadersDefaultCellStyle = headerCellStyle;
			this.gridMain.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			defaultCellStyle.BackColor = SystemColors.Window;
			defaultCellStyle.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			defaultCellStyle.ForeColor = SystemColors.ControlText;
			defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
			defaultCellStyle.WrapMode = DataGridViewTriState.False;
			this.gridMain.DefaultCellStyle = defaultCellStyle;
			this.gridMain.EditMode = DataGridViewEditMode.EditOnEnter;
			this.gridMain.Location = new Point(6, 66);
			this.gridMain.Margin = new Padding(4, 5, 4, 5);
			this.gridMain.MultiSelect = false;
			this.gridMain.Name = "gridMain";
			this.gridMain.ReadOnly = true;
			this.gridMain.RowHeadersVisible = false;
			this.gridMain.RowHeadersWidth = 62;
			this.gridMain.RowTemplate.Height = 26;
			this.gridMain.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.gridMain.Size = new Size(2252, 1028);
			this.gridMain.TabIndex = 1;
			this.gridMain.TransparentRowHighlightBorderStyle = ButtonBorderStyle.Solid;
			this.gridMain.TransparentRowHighlightMode = true;
			this.gridMain.TransparentRowHighlightWidth = 2;
			this.gridMain.TransparentRowHightlightColor = SystemColors.Highlight;
			this.gridMain.VirtualMode = true;
			this.gridMain.CellContentClick += new DataGridViewCellEventHandler(this.gridMain_CellContentClick);
			this.gridMain.CellDoubleClick += new DataGridViewCellEventHandler(this.gridMain_CellDoubleClick);
			this.gridMain.CellMouseEnter += new DataGridViewCellEventHandler(this.gridMain_CellMouseEnter);
			this.gridMain.CellMouseLeave += new DataGridViewCellEventHandler(this.gridMain_CellMouseLeave);
			this.gridMain.CellValueChanged += new DataGridViewCellEventHandler(this.gridMain_CellValueChanged);
			this.gridMain.CellValueNeeded += new DataGridViewCellValueEventHandler(this.gridMain_CellValueNeeded);
			this.gridMain.KeyDown += new KeyEventHandler(this.gridMain_KeyDown);
			// 
			// toolStrip
			// 
			this.toolStrip.AccessibleName = "Main toolbar";
			this.toolStrip.AllowMerge = false;
			this.toolStrip.BackColor = Color.WhiteSmoke;
			this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip.ImageScalingSize = new Size(32, 32);
			this.toolStrip.Items.AddRange(new ToolStripItem[] {
				this.tsbRefresh,
				this.sepStarted,
				this.lblStarted,
				this.txtStarted,
				this.lblIsTriggered,
				this.sepEnded,
				this.lblEnded,
				this.txtEnded,
				this.sepLastStep,
				this.lblStatus,
				this.txtStatus,
				this.sepOutcome,
				this.lblOutcome,
				this.txtOutcome});
			this.toolStrip.Location = new Point(0, 0);
			this.toolStrip.MinimumSize = new Size(0, 57);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Padding = new Padding(0, 0, 3, 0);
			this.toolStrip.Size = new Size(2262, 57);
			this.toolStrip.TabIndex = 2;
			this.toolStrip.Text = "ToolStrip";
			// 
			// tsbRefresh
			// 
			this.tsbRefresh.Font = new Font("Segoe UI", 12F);
			this.tsbRefresh.Image = Properties.Resources.toolbar_fa_sync;
			this.tsbRefresh.ImageTransparentColor = Color.Magenta;
			this.tsbRefresh.Name = "tsbRefresh";
			this.tsbRefresh.Size = new Size(129, 52);
			this.tsbRefresh.Text = "&Refresh";
			this.tsbRefresh.Click += new EventHandler(this.tsbRefresh_Click);
			// 
			// sepStarted
			// 
			this.sepStarted.Name = "sepStarted";
			this.sepStarted.Size = new Size(6, 57);
			// 
			// lblStarted
			// 
			this.lblStarted.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblStarted.Name = "lblStarted";
			this.lblStarted.Size = new Size(100, 52);
			this.lblStarted.Text = "Started:";
			// 
			// txtStarted
			// 
			this.txtStarted.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.txtStarted.Name = "txtStarted";
			this.txtStarted.Size = new Size(285, 52);
			this.txtStarted.Text = "YYYY-MM-DD HH:MM:SS";
			// 
			// lblIsTriggered
			// 
			this.lblIsTriggered.Name = "lblIsTriggered";
			this.lblIsTriggered.Size = new Size(37, 52);
			this.lblIsTriggered.Text = "     ";
			this.lblIsTriggered.ToolTipText = "Was the job triggered or manually executed?";
			// 
			// sepEnded
			// 
			this.sepEnded.Name = "sepEnded";
			this.sepEnded.Size = new Size(6, 57);
			// 
			// lblEnded
			// 
			this.lblEnded.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblEnded.Name = "lblEnded";
			this.lblEnded.Size = new Size(87, 52);
			this.lblEnded.Text = "Ended:";
			// 
			// txtEnded
			// 
			this.txtEnded.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.txtEnded.Name = "txtEnded";
			this.txtEnded.Size = new Size(285, 52);
			this.txtEnded.Text = "YYYY-MM-DD HH:MM:SS";
			// 
			// sepLastStep
			// 
			this.sepLastStep.Name = "sepLastStep";
			this.sepLastStep.Size = new Size(6, 57);
			// 
			// lblStatus
			// 
			this.lblStatus.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new Size(87, 52);
			this.lblStatus.Text = "Status:";
			// 
			// txtStatus
			// 
			this.txtStatus.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.txtStatus.Name = "txtStatus";
			this.txtStatus.Size = new Size(137, 52);
			this.txtStatus.Text = "UNKNOWN";
			// 
			// sepOutcome
			// 
			this.sepOutcome.Name = "sepOutcome";
			this.sepOutcome.Size = new Size(6, 57);
			// 
			// lblOutcome
			// 
			this.lblOutcome.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblOutcome.Name = "lblOutcome";
			this.lblOutcome.Size = new Size(120, 52);
			this.lblOutcome.Text = "Outcome:";
			// 
			// txtOutcome
			// 
			this.txtOutcome.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.txtOutcome.Name = "txtOutcome";
			this.txtOutcome.Size = new Size(137, 52);
			this.txtOutcome.Text = "UNKNOWN";
			// 
			// frmJobLog
			// 
			this.AutoScaleDimensions = new SizeF(9F, 20F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Window;
			this.ClientSize = new Size(2262, 1094);
			this.ControlBox = false;
			this.Controls.Add(this.pnlFilter);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.gridMain);
			this.KeyPreview = true;
			this.Margin = new Padding(4, 5, 4, 5);
			this.Name = "frmJobLog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Job Log";
			this.pnlFilter.ResumeLayout(false);
			((ISupportInitialize) (this.gridMain)).EndInit();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Private classes and members

		/// <summary>
		/// Stores one width per grid column under this form's subkey through WindowSettings; -1
		/// means no width has been saved yet.
		/// </summary>
		class MySettings : WindowSettings
		{
			public int CWEntryDate { get; set; }
			public int CWLevel { get; set; }
			public int CWEntryType { get; set; }
			public int CWDefinitionName { get; set; }
			public int CWStepName { get; set; }
			public int CWModuleName { get; set; }
			public int CWMessage { get; set; }

			public MySettings(Form f, string subkey) : base(f, subkey)
			{
			}

			/// <summary>
			/// Missing entries load as -1, which OnActivated treats as keep the default width.
			/// </summary>
			public override void Read()
			{
				base.Read();
				CWEntryDate = GetInt(nameof(CWEntryDate), -1);
				CWLevel = GetInt(nameof(CWLevel), -1);
				CWEntryType = GetInt(nameof(CWEntryType), -1);
				CWDefinitionName = GetInt(nameof(CWDefinitionName), -1);
				CWStepName = GetInt(nameof(CWStepName), -1);
				CWModuleName = GetInt(nameof(CWModuleName), -1);
				CWMessage = GetInt(nameof(CWMessage), -1);
			}

			public override void Write()
			{
				base.Write();
				Set(nameof(CWEntryDate), CWEntryDate);
				Set(nameof(CWLevel), CWLevel);
				Set(nameof(CWEntryType), CWEntryType);
				Set(nameof(CWDefinitionName), CWDefinitionName);
				Set(nameof(CWStepName), CWStepName);
				Set(nameof(CWModuleName), CWModuleName);
				Set(nameof(CWMessage), CWMessage);
			}
		}

		/// <summary>
		/// The index constants equal each property's position in declaration order below (Id at 0,
		/// Message at 12), and the grid handlers compare e.ColumnIndex against them.
		/// </summary>
		private class LogDtoLocal
		{
			// ReSharper disable InconsistentNaming
			public const int ColumnIndex_EntryDate = 2;
			public const int ColumnIndex_Level = 4;
			public const int ColumnIndex_Message = 12;
			public const int ColumnIndex_HasDetails = 13;
			// ReSharper restore InconsistentNaming

			public long Id { get; set; }
			public Guid? SessionGuid { get; set; }
			public DateTime EntryDate { get; set; }
			public long? ElapsedTimeInSeconds { get; set; }
			public LogEntryLevel Level { get; set; }
			public LogEntryType EntryType { get; set; }
			public long? DefinitionId { get; set; }
			public string DefinitionName { get; set; }
			public long? StepId { get; set; }
			public string StepName { get; set; }
			public long? ModuleId { get; set; }
			public string ModuleName { get; set; }
			public string Message { get; set; }
			public bool HasDetails { get; set; }

			public LogDtoLocal()
			{
			}

			/// <summary>
			/// Field-by-field copy of the server view object, so grid rows don't hold LogDtoForView
			/// instances.
			/// </summary>
			public LogDtoLocal(LogDtoForView v)
			{
				Id = v.Id;
				SessionGuid = v.SessionGuid;
				EntryDate = v.EntryDate;
				ElapsedTimeInSeconds = v.ElapsedTimeInSeconds;
				Level = v.Level;
				EntryType = v.EntryType;
				DefinitionId = v.DefinitionId;
				DefinitionName = v.DefinitionName;
				StepId = v.StepId;
				StepName = v.StepName;
				ModuleId = v.ModuleId;
				ModuleName = v.ModuleName;
				Message = v.Message;
				HasDetails = v.HasDetails;
			}

			/// <summary>
			/// Builds the reverse copy for dlgJobLogDetails, carrying every property back.
			/// </summary>
			public LogDtoForView ConvertToLogDtoForView()
			{
				return new LogDtoForView
				       {
					       Id = Id,
					       EntryType = EntryType,
					       EntryDate = EntryDate,
					       Level = Level,
					       SessionGuid = SessionGuid,
					       DefinitionId = DefinitionId,
					       DefinitionName = DefinitionName,
					       StepId = StepId,
					       StepName = StepName,
					       ModuleId = ModuleId,
					       ModuleName = ModuleName,
					       Message = Message,
					       ElapsedTimeInSeconds = ElapsedTimeInSeconds,
					       HasDetails = HasDetails
				       };
			}
		}

		/// <summary>
		/// Adapter that lets GridDataCache request pages without knowing the form; each call passes
		/// straight to GetPageOfData.
		/// </summary>
		private class DataRetriever : IGridDataRetriever<LogDtoLocal>
		{
			private readonly frmJobLog _form;

			public DataRetriever(frmJobLog form)
			{
				_form = form;
			}

			public IReadOnlyCollection<LogDtoLocal> SupplyPageOfData(int skip, int take, out long totalRows, out bool fatalError)
			{
				return _form.GetPageOfData(skip, take, out totalRows, out fatalError);
			}
		}

		#endregion
	}
}
