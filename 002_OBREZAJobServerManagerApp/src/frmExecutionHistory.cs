/*
 * Shows one job's execution history in a read-only, virtual-mode grid filtered by a date range,
 * and opens a job log window for a chosen run. The grid asks for each cell through
 * CellValueNeeded, and GridDataCache serves it from pages of up to 500 rows. For a page it does
 * not hold, the cache calls the nested GridDataRetriever, which forwards to GetPageOfData; that
 * builds a filter from the date pickers and queries the server. Changing either date, Refresh and
 * F5 all clear the cache. Column widths are read in OnLoad, applied on the first activation and
 * captured in OnClosing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App
{
	public class frmExecutionHistory : FormBase
	{
		/// <summary>
		/// Persists the eight column widths under the subkey given to the constructor, keyed by
		/// each property's own name; Read yields -1 for any width never stored.
		/// </summary>
		private class MySettings : WindowSettings
		{
			public int CWIsTriggered { get; set; }
			public int CWSubmitDate { get; set; }
			public int CWEndDate { get; set; }
			public int CWElapsedTime { get; set; }
			public int CWStatus { get; set; }
			public int CWOutcome { get; set; }
			public int CWStartedBy { get; set; }
			public int CWIPAddress { get; set; }

			public MySettings(Form f, string subkey) : base(f, subkey) { }

			public override void Read()
			{
				base.Read();

				CWIsTriggered = GetInt(nameof(CWIsTriggered), -1);
				CWSubmitDate = GetInt(nameof(CWSubmitDate), -1);
				CWEndDate = GetInt(nameof(CWEndDate), -1);
				CWElapsedTime = GetInt(nameof(CWElapsedTime), -1);
				CWStatus = GetInt(nameof(CWStatus), -1);
				CWOutcome = GetInt(nameof(CWOutcome), -1);
				CWStartedBy = GetInt(nameof(CWStartedBy), -1);
				CWIPAddress = GetInt(nameof(CWIPAddress), -1);
			}

			public override void Write()
			{
				base.Write();

				Set(nameof(CWIsTriggered), CWIsTriggered);
				Set(nameof(CWSubmitDate), CWSubmitDate);
				Set(nameof(CWEndDate), CWEndDate);
				Set(nameof(CWElapsedTime), CWElapsedTime);
				Set(nameof(CWStatus), CWStatus);
				Set(nameof(CWOutcome), CWOutcome);
				Set(nameof(CWStartedBy), CWStartedBy);
				Set(nameof(CWIPAddress), CWIPAddress);
			}
		}

		#region Private Instance Fields

		private readonly MySettings _settings;

		private readonly long _jobId;
		private readonly string _jobName;
		private readonly string _sessionGuid;

		/// <summary>
		/// Page size given to GridDataCache, so each server call asks for at most this many rows.
		/// </summary>
		private readonly int _filterTake = 500;

		/// <summary>
		/// Starts non-zero so UpdateControls keeps the empty-history label hidden before the first
		/// page arrives; GetPageOfData replaces it with the server's row count, or 0 after an
		/// error.
		/// </summary>
		private long _filterTotalRows = 500;

		private GridDataCache<ExecuteHistoryDtoForUI> _dataCache;

		private readonly AppFonts _appFonts = new AppFonts(16f);

		/// <summary>
		/// Array order is the column order. The names are ExecuteHistoryDtoForUI property names,
		/// which OnActivated and OnClosing also use as column keys.
		/// </summary>
		private readonly GridColumnSpec[] _columnSpecs = new GridColumnSpec[]
			{
				new GridColumnSpec(typeof(string), nameof(ExecuteHistoryDtoForUI.IsTriggered), string.Empty, width: 40,  alignment: DataGridViewContentAlignment.MiddleCenter, toolTipText: "Was the job triggered or manually executed?" ),
				new GridColumnSpec(typeof(string), nameof(ExecuteHistoryDtoForUI.SubmitDate), "Started", width: 160 ),
				new GridColumnSpec(typeof(string), nameof(ExecuteHistoryDtoForUI.EndDate), "Ended", width: 160 ),
				new GridColumnSpec(typeof(string), nameof(ExecuteHistoryDtoForUI.ElapsedTime), "Elapsed", width: 130 ),
				new GridColumnSpec(typeof(string), nameof(ExecuteHistoryDtoForUI.Status), "Status", width: 130 ),
				new GridColumnSpec(typeof(string), nameof(ExecuteHistoryDtoForUI.StartedBy), "Started By", width: 130 ),
				new GridColumnSpec(typeof(string), nameof(ExecuteHistoryDtoForUI.IPAddress), "IP Address", width: 130 ),
				new GridColumnSpec(typeof(string), nameof(ExecuteHistoryDtoForUI.Outcome), "Outcome", autoSizeMode: DataGridViewAutoSizeColumnMode.Fill ),
			};

		private System.ComponentModel.IContainer components = null;
		private DataGridViewEx gridMain;
		private System.Windows.Forms.Panel pnlFilter;
		private System.Windows.Forms.DateTimePicker datTo;
		private System.Windows.Forms.Label lblTo;
		private System.Windows.Forms.DateTimePicker datFrom;
		private System.Windows.Forms.Label lblFrom;
		private System.Windows.Forms.Label lblNoHistory;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton tsbRefresh;

		#endregion Private Instance Fields

		#region Public Properties

		public override string FormEntityCaption => "Execution History";

		#endregion Public Properties

		#region Constructor

		/// <summary>
		/// A non-null sessionGuid narrows the history to that session through
		/// CreateFilterFromControls, so it must be text that Guid's string constructor accepts.
		/// </summary>
		public frmExecutionHistory(OBREZA.JobServer.Api.JobServer js, long jobId, string jobName, string sessionGuid = null) : base(js)
		{
			WindowTitle = "Execution History";

			_settings = new MySettings(this, "frmExecutionHistory");

			_jobId = jobId;
			_jobName = jobName;
			_sessionGuid = sessionGuid;


			InitializeComponent();

			gridMain.DetermineCellForeColor = DetermineCellForeColor;
		}

		#endregion Constructor

		#region Private Instance Methods

		private void InitControls()
		{
			Program.ServerConnections.JobServerEvent += OnJobServerEvent;

			pnlFilter.Location = new Point(100, 0);

			gridMain.CellFormatting += gridMain_CellFormatting;

			_columnSpecs.ApplyToGrid(gridMain);

			foreach (DataGridViewColumn col in gridMain.Columns)
			{
				col.SortMode = DataGridViewColumnSortMode.NotSortable;
			}
			_columnSpecs.CreateColumnsForGrid<ExecuteHistoryDtoForUI>(gridMain);

			// Created before the date pickers are set below, so their ValueChanged handlers find a
			// cache to clear rather than skipping on null.
			_dataCache = new GridDataCache<ExecuteHistoryDtoForUI>(gridMain, new GridDataRetriever(this), _filterTake);

			// Column 1 gets the icon font; the glyph in gridMain_CellFormatting, the colour in
			// DetermineCellForeColor and the tooltip in gridMain_CellToolTipTextNeeded all test
			// index 1, so these four must move together.
			gridMain.Columns[1].DefaultCellStyle.Font = _appFonts.FARegular;

			gridMain.Refresh();

			DateTime now = DateTime.Now;
			// Example: opened at 10:15, the range runs from midnight fourteen days back to
			// 23:59:59.999 today; CreateFilterFromControls trims both ends to day boundaries again
			// anyway.
			datTo.Value = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59, 999);
			datFrom.Value = DateTime.Today.AddDays(-14);
		}


		/// <summary>
		/// Detaching the server event matters because Program.ServerConnections would otherwise
		/// keep a reference to this closed form and keep calling OnJobServerEvent on it.
		/// </summary>
		private void UninitControls()
		{
			gridMain.CellFormatting -= gridMain_CellFormatting;

			Program.ServerConnections.JobServerEvent -= OnJobServerEvent;
		}


		protected override void UpdateControls()
		{
			WindowTitleDetail = _jobName;

			base.UpdateControls();

			// Example: a date range with no runs makes the server report 0 rows, so the label is
			// brought in front of the grid.
			if (_filterTotalRows > 0)
			{
				lblNoHistory.Visible = false;
				lblNoHistory.SendToBack();
			}
			else
			{
				lblNoHistory.Visible = true;
				lblNoHistory.BringToFront();
			}
		}

		/// <param name="fatalError">true if a fatal error occurred.</param>
		private IReadOnlyCollection<ExecuteHistoryDtoForUI> GetPageOfData(int skip, int take, out long totalRows, out bool fatalError)
		{
			// Both out values are preset so the early returns of a handled failure still report
			// zero rows.
			totalRows = 0;
			fatalError = false;

			// Create a filter for the filterable grid columns.
			OBREZA.JobServer.Api.JobHistoryFilter filter = CreateFilterFromControls();

			// Retrieve a page of data from the server.
			List<ExecuteHistoryDtoForUI> results = new List<ExecuteHistoryDtoForUI>();
			try
			{
				IEnumerable<OBREZA.JobServer.Model.ExecuteHistoryDtoForView> list = _jobServer.Jobs.GetHistory(_jobId, filter, ref totalRows, skip, take);

				// Saved before UpdateControls below, so the empty-history label reflects this
				// fetch's count.
				_filterTotalRows = totalRows;

				results = list.Select(x => new ExecuteHistoryDtoForUI(x)).ToList();
			}
			catch (Exception ex)
			{
				// A handled failure returns an empty page with fatalError set; only a failure that
				// ex.Handle does not handle is rethrown to the cache.
				fatalError = true;

				_filterTotalRows = 0;

				if (ex.Handle(this, ExAction.Load, null, String.Format("Skip {0} Take {1}", skip, take)))
				{
					//Handled by ExceptionHandler.
				}
				else
				{
					throw;
				}
			}

			// Runs after both the success and the handled-failure paths, keeping the label in step
			// with _filterTotalRows.
			UpdateControls();

			// Return a collection of one page's worth of data for the grid cache to consume.
			return results.AsReadOnly();
		}


		/// <summary>
		/// Time of day is dropped from both pickers, so a range always covers whole days: From
		/// becomes 00:00:00 and To becomes 23:59:59.999 of their dates.
		/// </summary>
		private OBREZA.JobServer.Api.JobHistoryFilter CreateFilterFromControls()
		{
			DateTime dateFrom = datFrom.Value;
			DateTime dateTo = datTo.Value;

			return new OBREZA.JobServer.Api.JobHistoryFilter(null, null, null)
			{
				SessionGuid = _sessionGuid != null ? new Guid(_sessionGuid) : null as Guid?,
				DateFrom = new DateTime(dateFrom.Year, dateFrom.Month, dateFrom.Day, 0, 0, 0),
				DateTo = new DateTime(dateTo.Year, dateTo.Month, dateTo.Day, 23, 59, 59, 999)
			};
		}

		private string FilterToString(OBREZA.JobServer.Api.JobHistoryFilter f)
		{
			return String.Format("From {0}, To {1}", f.DateFrom, f.DateTo);
		}

		private bool IsValidCellAddress(int rowIndex, int colIndex)
		{
			return rowIndex >= 0 && rowIndex < gridMain.RowCount
				&& colIndex >= 0 && colIndex < gridMain.ColumnCount;
		}


		/// <summary>
		/// Uses the selected row, not a clicked cell, so double-click and Enter open the same
		/// entry; rows the cache cannot supply, or rows without a Dto, are ignored.
		/// </summary>
		private void OpenLogWindowForEntry()
		{
			int idx = gridMain.SelectedRowIndex;
			if (idx >= 0)
			{
				ExecuteHistoryDtoForUI OneRow = _dataCache.RetrieveRow(idx);
				if (OneRow?.Dto != null)
				{
					// A factory is passed rather than a built form, together with the row's
					// session GUID.
					Program.ServerConnections.frmMain.LaunchMDI<frmJobLog>(_jobServer, () => new frmJobLog(_jobServer, _jobName, OneRow), OneRow.Dto.SessionGuid, false);
				}
			}
		}

		#endregion Private Instance Methods

		#region Form Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Settings must be read here, before OnActivated applies the saved widths.
			_settings.Read();

			InitControls();
		}

		protected override void OnActivated(EventArgs e)
		{
			// Widths are applied only while the form has not finished loading, so later
			// activations keep whatever the user has since set.
			if (!_formHasFinishedLoading)
			{
				// The designer sets AllCells auto-sizing, which would recompute widths; turning it
				// off lets the stored widths take effect.
				gridMain.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

				// Each test skips the stored width when it is -1 (never saved) or 0, leaving the
				// width from _columnSpecs.
				if (_settings.CWIsTriggered > 0)
				{
					gridMain.Columns[nameof(ExecuteHistoryDtoForUI.IsTriggered)].Width = _settings.CWIsTriggered;
				}

				if (_settings.CWSubmitDate > 0)
				{
					gridMain.Columns[nameof(ExecuteHistoryDtoForUI.SubmitDate)].Width = _settings.CWSubmitDate;
				}
							
				if (_settings.CWEndDate > 0)
				{
					gridMain.Columns[nameof(ExecuteHistoryDtoForUI.EndDate)].Width = _settings.CWEndDate;
				}

				if (_settings.CWElapsedTime > 0)
				{
					gridMain.Columns[nameof(ExecuteHistoryDtoForUI.ElapsedTime)].Width = _settings.CWElapsedTime;
				}

				if (_settings.CWStatus > 0)
				{
					gridMain.Columns[nameof(ExecuteHistoryDtoForUI.Status)].Width = _settings.CWStatus;
				}

				if (_settings.CWStartedBy > 0)
				{
					gridMain.Columns[nameof(ExecuteHistoryDtoForUI.StartedBy)].Width = _settings.CWStartedBy;
				}

				if (_settings.CWIPAddress > 0)
				{
					gridMain.Columns[nameof(ExecuteHistoryDtoForUI.IPAddress)].Width = _settings.CWIPAddress;
				}

				if (_settings.CWOutcome > 0)
				{
					gridMain.Columns[nameof(ExecuteHistoryDtoForUI.Outcome)].Width = _settings.CWOutcome;
				}
			}

			base.OnActivated(e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Widths are copied into the settings object before _settings.OnClosing runs below.
			_settings.CWIsTriggered = gridMain.Columns[nameof(ExecuteHistoryDtoForUI.IsTriggered)].Width;
			_settings.CWSubmitDate = gridMain.Columns[nameof(ExecuteHistoryDtoForUI.SubmitDate)].Width;
			_settings.CWEndDate = gridMain.Columns[nameof(ExecuteHistoryDtoForUI.EndDate)].Width;
			_settings.CWElapsedTime = gridMain.Columns[nameof(ExecuteHistoryDtoForUI.ElapsedTime)].Width;
			_settings.CWStatus = gridMain.Columns[nameof(ExecuteHistoryDtoForUI.Status)].Width;
			_settings.CWStartedBy = gridMain.Columns[nameof(ExecuteHistoryDtoForUI.StartedBy)].Width;
			_settings.CWIPAddress = gridMain.Columns[nameof(ExecuteHistoryDtoForUI.IPAddress)].Width;
			_settings.CWOutcome = gridMain.Columns[nameof(ExecuteHistoryDtoForUI.Outcome)].Width;

			_settings.OnClosing();

			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			UninitControls();

			base.OnClosed(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			// KeyPreview is enabled in InitializeComponent, so F5 reaches the form even when the
			// grid has focus.
			if (e.KeyCode == Keys.F5)
			{
				_dataCache?.Clear();
			}

			base.OnKeyUp(e);
		}

		private void OnJobServerEvent(object sender, JobServerEventArgs e)
		{
			// Only a removal of the server this form was opened with closes it; other servers'
			// events are ignored.
			if (e.EventType == JobServerEventType.Removed && e.JobServer == _jobServer)
			{
				this.CloseForm(false);
			}
		}

		#endregion Form Event Handlers

		#region Control Event Handlers

		private void tsbCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		#region Keyboard Events

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Escape closes the form and is marked handled so it is not passed on; every other key
			// goes to the base handler.
			if (e.KeyChar == (char)Keys.Escape)
			{
				this.Close();
				e.Handled = true;
			}
			else
			{
				base.OnKeyPress(e);
			}
		}

		#endregion Keyboard Events

		private void gridMain_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.RowIndex < gridMain.RowCount)
			{
				gridMain.Rows[e.RowIndex].Tag = true;
			}
		}

		/// <summary>
		/// With VirtualMode on, the grid stores no values; every visible cell is fetched here as a
		/// string from the cache.
		/// </summary>
		private void gridMain_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			e.Value = _dataCache.RetrieveCellString(e.RowIndex, e.ColumnIndex);
		}

		private void gridMain_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				// RowIndex -1 is the header row, so it is excluded before the cache is asked for a
				// row.
				ExecuteHistoryDtoForUI data = _dataCache.RetrieveRow(e.RowIndex);
				if (data != null)
				{
					if (e.ColumnIndex == 1)
					{
						// Shows one of two glyphs in the icon font set in InitControls, chosen by
						// IsTriggered.
						e.Value = data.IsTriggered ? ((char)0xF0E7).ToString() : ((char)0xF554).ToString();
					}
				}
			}
		}

		/// <summary>
		/// Passed to gridMain in the constructor; returns a colour only for column 1 of a loaded
		/// row and null for every other cell.
		/// </summary>
		private Color? DetermineCellForeColor(DataGridViewCellFormattingEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				ExecuteHistoryDtoForUI data = _dataCache.RetrieveRow(e.RowIndex);
				if (data != null)
				{
					if (e.ColumnIndex == 1)
					{
						return data.IsTriggered ? Color.CornflowerBlue : Color.Black;
					}
				}
			}
			return null;
		}

		private void gridMain_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				ExecuteHistoryDtoForUI data = _dataCache.RetrieveRow(e.RowIndex);
				if (data != null)
				{
					if (e.ColumnIndex == 1)
					{
						// Column 1 shows only a glyph, so this tooltip is the text that explains
						// it.
						e.ToolTipText = data.IsTriggered ? "Job was triggered" : "Job was manually executed";
					}
				}
			}
		}

		private void gridMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Skips double-clicks on the header row, where RowIndex is -1.
			if (e.RowIndex >= 0)
			{
				OpenLogWindowForEntry();
			}
		}

		private void gridMain_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter is routed to the same action as a double-click.
			e.ProcessKey(onEnter: OpenLogWindowForEntry);
		}

		private void datFrom_ValueChanged(object sender, EventArgs e)
		{
			// Any change to the date range drops cached pages, since they were fetched under the
			// old filter.
			_dataCache?.Clear();
		}

		private void datTo_ValueChanged(object sender, EventArgs e)
		{
			_dataCache?.Clear();
		}

		private void tsbRefresh_Click(object sender, EventArgs e)
		{
			_dataCache?.Clear();
		}

		#endregion Control Event Handlers

		#region Windows Form Designer generated code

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
			System.Windows.Forms.DataGridViewCellStyle alternatingCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle headerCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			this.pnlFilter = new System.Windows.Forms.Panel();
			this.datTo = new System.Windows.Forms.DateTimePicker();
			this.lblTo = new System.Windows.Forms.Label();
			this.datFrom = new System.Windows.Forms.DateTimePicker();
			this.lblFrom = new System.Windows.Forms.Label();
			this.gridMain = new DataGridViewEx();
			this.lblNoHistory = new System.Windows.Forms.Label();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
			this.pnlFilter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridMain)).BeginInit();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlFilter
			// 
			this.pnlFilter.BackColor = System.Drawing.SystemColors.Control;
			this.pnlFilter.Controls.Add(this.datTo);
			this.pnlFilter.Controls.Add(this.lblTo);
			this.pnlFilter.Controls.Add(this.datFrom);
			this.pnlFilter.Controls.Add(this.lblFrom);
			this.pnlFilter.Location = new System.Drawing.Point(98, 42);
			this.pnlFilter.Name = "pnlFilter";
			this.pnlFilter.Size = new System.Drawing.Size(346, 39);
			this.pnlFilter.TabIndex = 0;
			// 
			// datTo
			// 
			this.datTo.CalendarFont = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.datTo.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
			this.datTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.datTo.Location = new System.Drawing.Point(220, 4);
			this.datTo.Name = "datTo";
			this.datTo.Size = new System.Drawing.Size(118, 29);
			this.datTo.TabIndex = 4;
			this.datTo.ValueChanged += new System.EventHandler(this.datTo_ValueChanged);
			// 
			// lblTo
			// 
			this.lblTo.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTo.Location = new System.Drawing.Point(182, 8);
			this.lblTo.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblTo.Name = "lblTo";
			this.lblTo.Size = new System.Drawing.Size(33, 20);
			this.lblTo.TabIndex = 3;
			this.lblTo.Text = "&To";
			this.lblTo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// datFrom
			// 
			this.datFrom.CalendarFont = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.datFrom.Font = new System.Drawing.Font("Segoe UI Semilight", 12F);
			this.datFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.datFrom.Location = new System.Drawing.Point(59, 4);
			this.datFrom.Name = "datFrom";
			this.datFrom.Size = new System.Drawing.Size(118, 29);
			this.datFrom.TabIndex = 2;
			this.datFrom.ValueChanged += new System.EventHandler(this.datFrom_ValueChanged);
			// 
			// lblFrom
			// 
			this.lblFrom.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblFrom.Location = new System.Drawing.Point(4, 8);
			this.lblFrom.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblFrom.Name = "lblFrom";
			this.lblFrom.Size = new System.Drawing.Size(50, 20);
			this.lblFrom.TabIndex = 1;
			this.lblFrom.Text = "&From";
			this.lblFrom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gridMain
			// 
			this.gridMain.AllowUserToAddRows = false;
			this.gridMain.AllowUserToDeleteRows = false;
			this.gridMain.AllowUserToResizeRows = false;
			alternatingCellStyle.BackColor = System.Drawing.SystemColors.Info;
			this.gridMain.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
			this.gridMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gridMain.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			this.gridMain.BackgroundColor = System.Drawing.SystemColors.Window;
			this.gridMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
			headerCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			headerCellStyle.BackColor = System.Drawing.SystemColors.ControlDark;
			headerCellStyle.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			headerCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			headerCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			headerCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			headerCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridMain.ColumnHeadersDefaultCellStyle = headerCellStyle;
			this.gridMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
			defaultCellStyle.Font = new System.Drawing.Font("Segoe UI Semilight", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.gridMain.DefaultCellStyle = defaultCellStyle;
			this.gridMain.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.gridMain.Location = new System.Drawing.Point(4, 43);
			this.gridMain.MultiSelect = false;
			this.gridMain.Name = "gridMain";
			this.gridMain.ReadOnly = true;
			this.gridMain.RowHeadersVisible = false;
			this.gridMain.RowTemplate.Height = 26;
			this.gridMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.gridMain.Size = new System.Drawing.Size(931, 289);
			this.gridMain.TabIndex = 1;
			this.gridMain.TransparentRowHighlightBorderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
			this.gridMain.TransparentRowHighlightMode = true;
			this.gridMain.TransparentRowHighlightWidth = 2;
			this.gridMain.TransparentRowHightlightColor = System.Drawing.SystemColors.Highlight;
			this.gridMain.VirtualMode = true;
			this.gridMain.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMain_CellDoubleClick);
			this.gridMain.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.gridMain_CellToolTipTextNeeded);
			this.gridMain.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMain_CellValueChanged);
			this.gridMain.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.gridMain_CellValueNeeded);
			this.gridMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridMain_KeyDown);
			// 
			// lblNoHistory
			// 
			this.lblNoHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblNoHistory.Font = new System.Drawing.Font("Segoe UI Semibold", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblNoHistory.Location = new System.Drawing.Point(2, 43);
			this.lblNoHistory.Name = "lblNoHistory";
			this.lblNoHistory.Size = new System.Drawing.Size(936, 290);
			this.lblNoHistory.TabIndex = 2;
			this.lblNoHistory.Text = "No history for this job";
			this.lblNoHistory.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblNoHistory.Visible = false;
			// 
			// toolStrip
			// 
			this.toolStrip.AccessibleName = "Main toolbar";
			this.toolStrip.AllowMerge = false;
			this.toolStrip.BackColor = System.Drawing.SystemColors.Control;
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbRefresh});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.MinimumSize = new System.Drawing.Size(0, 39);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this.toolStrip.Size = new System.Drawing.Size(938, 39);
			this.toolStrip.TabIndex = 3;
			this.toolStrip.Text = "ToolStrip";
			// 
			// tsbRefresh
			// 
			this.tsbRefresh.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.tsbRefresh.Image = global::OBREZA.JobServer.Manager.App.Properties.Resources.toolbar_fa_sync;
			this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRefresh.Name = "tsbRefresh";
			this.tsbRefresh.Size = new System.Drawing.Size(99, 36);
			this.tsbRefresh.Text = "&Refresh";
			this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
			// 
			// frmExecutionHistory
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(938, 335);
			this.ControlBox = false;
			this.Controls.Add(this.pnlFilter);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.lblNoHistory);
			this.Controls.Add(this.gridMain);
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(600, 300);
			this.Name = "frmExecutionHistory";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Execution History";
			this.pnlFilter.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridMain)).EndInit();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion Windows Form Designer generated code

		#region Private Nested Classes

		/// <summary>
		/// Adapter that lets GridDataCache ask this form for pages. As a nested class it can call
		/// the private GetPageOfData directly.
		/// </summary>
		private class GridDataRetriever : IGridDataRetriever<ExecuteHistoryDtoForUI>
		{
			private readonly frmExecutionHistory _form;

			public GridDataRetriever(frmExecutionHistory form)
			{
				_form = form;
			}


			/// <summary>
			/// totalRows and fatalError come straight from GetPageOfData, including its empty page
			/// with fatalError set after a handled error.
			/// </summary>
			public IReadOnlyCollection<ExecuteHistoryDtoForUI> SupplyPageOfData(int skip, int take, out long totalRows, out bool fatalError)
			{
				return _form.GetPageOfData(skip, take, out totalRows, out fatalError);
			}
		}

		#endregion Private Nested Classes
	}
}
