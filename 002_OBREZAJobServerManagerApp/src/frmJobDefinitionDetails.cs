/*
 * Shows the job definitions of one job server in a sortable grid and lets the user create, edit,
 * duplicate, delete, start, enable or disable a job, or open its execution history. The
 * constructor loads the trigger module list once through InitData and sets OkToShow from the
 * result. OnLoad then reads the saved settings, subscribes to server events, builds the columns
 * and fills the grid. Each LoadGrid call fetches groups and jobs again, wraps every job in a
 * MyJobDef row object and rebinds the grid. Toolbar buttons, keys and cell clicks all lead to the
 * same action methods, which act on the selected row and hand the work to
 * Program.ServerConnections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Model;
using OBREZA.JobServer.Manager.App.Properties;

namespace OBREZA.JobServer.Manager.App
{
	public partial class frmJobDefinitionDetails : FormBase
	{
		public override string FormEntityCaption => "Job";

		/// <summary>
		/// Column widths and sort state, read in OnLoad and written back in OnClosing; a stored
		/// value of -1 or 0 means the default is used.
		/// </summary>
		private readonly MySettings _settings;
		private readonly AppFonts _appFonts = new AppFonts(14);
		/// <summary>
		/// Set only by InitData in the constructor and reused by every LoadGrid to resolve each
		/// job's trigger caption, so server events do not refresh it.
		/// </summary>
		private List<ModuleDtoForView> _modules;

		public frmJobDefinitionDetails(OBREZA.JobServer.Api.JobServer jobServer)
			: base(jobServer)
		{
			InitializeComponent();

			WindowTitle = "Job Definition List";
			_settings = new MySettings(this, "frmJobDefinitionDetails");

			// A handled load failure makes OkToShow false; an unhandled one propagates out of the
			// constructor.
			OkToShow = InitData();
			// Lets the grid ask this form for each cell's text colour, so rows whose job has
			// errors get the error colour.
			gridMain.DetermineCellForeColor = DetermineCellForeColor;
		}

		private bool InitData()
		{
			try
			{
				_modules = _jobServer.Triggers.ListAll();
			}
			catch (Exception ex)
			{
				// When Handle returns true, the failure counts as handled and InitData reports
				// false; otherwise the exception is rethrown unchanged.
				if (ex.Handle(this, ExAction.Load, "Groups, Modules, Triggers"))
					return false;
				else
					throw;
			}
			return true;
		}

		private void InitControls()
		{
			// The matching unsubscribe in UninitControls runs from OnClosed, so the
			// application-wide event no longer reaches a closed form.
			Program.ServerConnections.JobServerEvent += OnJobServerEvent;

			InitGrid();
		}

		private void UninitControls()
		{
			Program.ServerConnections.JobServerEvent -= OnJobServerEvent;
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();

			// Buttons follow the selection: with nothing selected, everything except New is
			// disabled, and a job whose Dto has errors can be neither started nor toggled.
			gridMain.GetSelectedItem(out MyJobDef selectedDef);
			tsbEdit.Enabled = selectedDef != null;
			tsbDuplicate.Enabled = selectedDef != null;
			tsbDelete.Enabled = selectedDef != null;
			tsbStart.Enabled = selectedDef != null && !selectedDef.Dto.HasErrors;
			tsbEnableDisable.Enabled = selectedDef != null && !selectedDef.Dto.HasErrors;
			tsbHistory.Enabled = selectedDef != null;

			// With no selection the toggle button keeps the icon and text it showed last.
			if (selectedDef != null)
			{
				tsbEnableDisable.Image = selectedDef.Dto.IsEnabled ? Resources.toolbar_fa_checked_square : Resources.toolbar_fa_square;
				tsbEnableDisable.Text = selectedDef.Dto.IsEnabled ? "Enabled" : "Disabled";
			}
		}

		private void InitGrid()
		{
			Font normalFont = new Font("Segoe UI Semilight", 12f, FontStyle.Regular);
			Font monoFont = new Font("Consolas", 11f, FontStyle.Regular);

			gridMain.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
			// As high as the other grids' rows: Mono draws no text in a row lower than its font.
			gridMain.RowTemplate.Height = 26;
			// Columns are defined by hand and bound through DataPropertyName to MyJobDef
			// properties. Their Name values are the keys OnClosing reads widths by. A saved width
			// is used only when positive, otherwise a fixed default applies, and the last column
			// fills the remaining width.
			gridMain.AutoGenerateColumns = false;

			// Add enabled, icon column

			gridMain.Columns.Add(new DataGridViewTextBoxColumn()
			{
				Name = nameof(MyJobDef.EnabledImage),
				DataPropertyName = nameof(MyJobDef.EnabledImage),
				HeaderText = "",
				HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
				DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter, Font = _appFonts.FARegular },
				ReadOnly = true,
				Width = _settings.CWEnabled > 0 ? _settings.CWEnabled : 40
			});

			// Add Job column

			gridMain.Columns.Add(new DataGridViewTextBoxColumn()
			{
				Name = nameof(MyJobDef.GroupAndName),
				DataPropertyName = nameof(MyJobDef.GroupAndName),
				HeaderText = "Job",
				HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleLeft } },
				DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleLeft, Font = normalFont },
				ReadOnly = true,
				Width = _settings.CWName > 0 ? _settings.CWName : 250
			});

			// Add Trigger column

			gridMain.Columns.Add(new DataGridViewTextBoxColumn()
			{
				Name = nameof(MyJobDef.Trigger),
				DataPropertyName = nameof(MyJobDef.Trigger),
				HeaderText = "Trigger",
				HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleLeft } },
				DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleLeft, Font = normalFont },
				ReadOnly = true,
				Width = _settings.CWTrigger > 0 ? _settings.CWTrigger : 175
			});

			// Add Last Run Date column

			gridMain.Columns.Add(new DataGridViewTextBoxColumn()
			{
				Name = nameof(MyJobDef.LastRunDate),
				DataPropertyName = nameof(MyJobDef.LastRunDate),
				HeaderText = "Last Run Date",
				HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleLeft } },
				DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleLeft, Font = monoFont, Format = "yyyy-MM-dd HH:mm:ss" },
				ReadOnly = true,
				Width = _settings.CWLastRunDate > 0 ? _settings.CWLastRunDate : 185
			});

			// Add Next Run Date column

			gridMain.Columns.Add(new DataGridViewTextBoxColumn()
			{
				Name = nameof(MyJobDef.NextRunDate),
				DataPropertyName = nameof(MyJobDef.NextRunDate),
				HeaderText = "Next Run Date",
				HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleLeft } },
				DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleLeft, Font = monoFont, Format = "yyyy-MM-dd HH:mm:ss" },
				ReadOnly = true,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
			});

			gridMain.AllowUserToResizeColumns = true;
			gridMain.MakeColumnsResizable();
		}

		private void LoadGrid()
		{
			// A handled load failure returns before the grid is touched, so the grid keeps its
			// previous rows rather than being cleared.
			List<GroupDtoForView> groups = new List<GroupDtoForView>();
			List<JobDtoForView> jobs = new List<JobDtoForView>();
			try
			{
				groups = _jobServer.Groups.ListAll();
			}
			catch (Exception ex)
			{
				if (ex.Handle(this, ExAction.Load, "Groups"))
					return;
				else
					throw;
			}
			try
			{
				jobs = _jobServer.Jobs.ListAll();
			}
			catch (Exception ex)
			{
				if (ex.Handle(this, ExAction.Load, "Jobs"))
					return;
				else
					throw;
			}

			// Selection and sort are captured before DataSource is replaced so they can be
			// restored on the new binding.
			gridMain.GetSelectedItem(out MyJobDef selectedDef);
			gridMain.GetCurrentSortInfo(out var col, out var order);

			// Each job is paired with its group by GroupId. For example, group caption "Nightly"
			// and job "Backup" give "Nightly / Backup", and a job whose group is not found shows
			// only its name.
			var itemCollection = jobs.Select(job => new MyJobDef(job, _modules, groups.FirstOrDefault(x => x.Id == job.GroupId))).ToList();
			// Without an active sort, rows are ordered by GroupAndName.
			if (col is null)
				itemCollection = itemCollection.OrderBy(x => x.GroupAndName).ToList();

			gridMain.DataSource = new SortableBindingList<MyJobDef>(itemCollection);

			// On refreshes, the live sort is reapplied and the previous job is reselected by Id,
			// because the row objects are new instances.
			if (_formHasFinishedLoading)
			{
				if (col != null)
					gridMain.SortByColumnIndex((int)col, order);
				if (selectedDef != null)
					gridMain.SetSelectedItem<MyJobDef>(x => x.Dto.Id == selectedDef.Dto.Id);
			}
			else
			{
				// On first load the saved sort is restored; a saved index of 0 or -1 falls back to
				// column 1, the Job column.
				var ci = _settings.SortColumnIndex > 0 ? _settings.SortColumnIndex : 1;
				var so = _settings.SortOrder;
				var c = gridMain.Columns[ci];
				// OnClosing stores the SortOrder enum as an int. Any value but Descending sorts
				// ascending.
				var lsd = so == (int)SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
				gridMain.Sort(c, lsd);
			}
		}

		private void EditJob()
		{
			if (gridMain.GetSelectedItem(out MyJobDef def))
			{
				Program.ServerConnections.EditJobDefinition(_jobServer, def.Dto.Id);
			}
		}

		private void AddJob()
		{
			Program.ServerConnections.CreateNewJobDefinition(_jobServer);
		}

		private void DuplicateJob()
		{
			if (gridMain.GetSelectedItem(out MyJobDef def))
			{
				try
				{
					Program.ServerConnections.DuplicateJobDefinition(_jobServer, def.Dto.Id);
				}
				catch (Exception ex)
				{
					// The empty block swallows a handled failure; only unhandled ones are
					// rethrown.
					if (ex.Handle(this, ExAction.Duplicate, "Job Definition", def.Dto.Name))
					{ }
					else
						throw;
				}
			}
		}

		private void DeleteJob()
		{
			if (gridMain.GetSelectedItem(out MyJobDef def))
			{
				try
				{
					Program.ServerConnections.DeleteJobDefinition(_jobServer, def.Dto.Id, true);
				}
				catch (Exception ex)
				{
					if (ex.Handle(this, ExAction.Delete, "Job Definition", def.Dto.Name))
					{ }
					else
						throw;
				}
			}
		}

		private void EnableDisableJob()
		{
			// The HasErrors check repeats the toolbar rule because the space key and clicks on the
			// icon cell reach here without going through the button.
			if (gridMain.GetSelectedItem(out MyJobDef def) && !def.Dto.HasErrors)
			{
				try
				{
					// The requested state is the negation of the row's current IsEnabled value.
					Program.ServerConnections.EnableDisableJob(_jobServer, def.Dto.Id, !def.Dto.IsEnabled);
				}
				catch (Exception ex)
				{
					if (ex.Handle(this, ExAction.EnableDisable, null, def.Dto.Name))
					{ }
					else
						throw;
				}
			}
		}

		private void StartJob()
		{
			if (gridMain.GetSelectedItem(out MyJobDef def) && !def.Dto.HasErrors)
			{
				try
				{
					Program.ServerConnections.StartJob(_jobServer, def.Dto.Id);
				}
				catch (Exception ex)
				{
					if (ex.Handle(this, ExAction.Start, null, def.Dto.Name))
					{ }
					else
						throw;
				}
			}
		}

		private void GetJobHistory()
		{
			if (gridMain.GetSelectedItem(out MyJobDef def))
			{
				// The history form is passed as a factory together with a key built from this
				// server and job Id, so LaunchMDI decides when to construct it.
				Program.ServerConnections.frmMain.LaunchMDI<frmExecutionHistory>(_jobServer, () => new frmExecutionHistory(_jobServer, def.Dto.Id, def.Dto.Name, null), new JobUniqueIdentifier(_jobServer, def.Dto.Id), false);
			}
		}

		private void OnJobServerEvent(object sender, JobServerEventArgs e)
		{
			// Removal of this form's own server closes the form; an Updated event from any server
			// reloads the grid.
			if (e.EventType == JobServerEventType.Removed && e.JobServer == _jobServer)
			{ Utils.CloseForm(this); return; }
			if (e.EventType == JobServerEventType.Updated)
				LoadGrid();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Settings must be read before InitControls, because InitGrid takes column widths from
			// them, and before LoadGrid, which restores the saved sort.
			_settings.Read();

			InitControls();
			LoadGrid();
		}

		protected override void OnClosed(EventArgs e)
		{
			UninitControls();

			base.OnClosed(e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Columns are looked up by Name, so these strings must match the nameof values used in
			// InitGrid.
			_settings.CWEnabled = gridMain.Columns["EnabledImage"].Width;
			_settings.CWName = gridMain.Columns["GroupAndName"].Width;
			_settings.CWTrigger = gridMain.Columns["Trigger"].Width;
			_settings.CWLastRunDate = gridMain.Columns["LastRunDate"].Width;
			_settings.CWNextRunDate = gridMain.Columns["NextRunDate"].Width;
			gridMain.GetCurrentSortInfo(out var col, out var order);
			// With no active sort, column 1 ascending is stored, and the next first load restores
			// it.
			_settings.SortColumnIndex = col ?? 1;
			_settings.SortOrder = (int)(order ?? SortOrder.Ascending);

			_settings.OnClosing();

			base.OnClosing(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Because the designer sets KeyPreview, the form sees Escape even while the grid has
			// focus.
			if (e.KeyChar == (char)Keys.Escape)
			{
				Close();
				e.Handled = true;
			}
			else
				base.OnKeyPress(e);
		}

		/// <summary>
		/// Adds grid layout values to WindowSettings. Read fills -1 for any key that is absent, and
		/// Write stores the current values back.
		/// </summary>
		private class MySettings : WindowSettings
		{
			public int CWEnabled { get; set; }
			public int CWName { get; set; }
			public int CWTrigger { get; set; }
			public int CWLastRunDate { get; set; }
			public int CWNextRunDate { get; set; }
			public int SortColumnIndex { get; set; }
			public int SortOrder { get; set; }

			public MySettings(Form f, string subkey)
				: base(f, subkey)
			{ }

			public override void Read()
			{
				base.Read();

				CWEnabled = GetInt("CWEnabled", -1);
				CWName = GetInt("CWName", -1);
				CWTrigger = GetInt("CWTrigger", -1);
				CWLastRunDate = GetInt("CWLastRunDate", -1);
				CWNextRunDate = GetInt("CWNextRunDate", -1);
				SortColumnIndex = GetInt("SortColumnIndex", -1);
				SortOrder = GetInt("SortOrder", -1);
			}

			public override void Write()
			{
				base.Write();

				Set("CWEnabled", CWEnabled);
				Set("CWName", CWName);
				Set("CWTrigger", CWTrigger);
				Set("CWLastRunDate", CWLastRunDate);
				Set("CWNextRunDate", CWNextRunDate);
				Set("SortColumnIndex", SortColumnIndex);
				Set("SortOrder", SortOrder);
			}
		}

		private void gridMain_KeyDown(object sender, KeyEventArgs e)
		{
			// Edit, insert, delete and space keys are routed to the same actions as the toolbar,
			// with space toggling enablement.
			e.ProcessKey(editAction: EditJob, insertAction: AddJob, deleteAction: DeleteJob, spaceAction: EnableDisableJob);
		}

		private void gridMain_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{ }

		private void gridMain_SelectionChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void gridMain_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// A click on the status icon cell toggles the job; header clicks have RowIndex -1 and
			// are ignored.
			if (e.RowIndex >= 0 && e.ColumnIndex == MyJobDef.ColumnIndex_EnabledImage)
				EnableDisableJob();
		}

		private void gridMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Double-clicking a data row opens the editor for the selected job, as EditJob does;
			// header double-clicks are ignored.
			if (e.RowIndex >= 0 && gridMain.GetSelectedItem(out MyJobDef def))
			{
				Program.ServerConnections.EditJobDefinition(_jobServer, def.Dto.Id);
			}
		}

		/// <summary>
		/// Row object bound to the grid. GroupAndName and Trigger are fixed in the constructor,
		/// while EnabledImage and the dates read through to Dto on each access.
		/// </summary>
		public class MyJobDef
		{
			/// <summary>
			/// Must equal the position of the EnabledImage column, the first one added in InitGrid.
			/// </summary>
			public const int ColumnIndex_EnabledImage = 0;

			public JobDtoForView Dto { get; set; }
			public string EnabledImage
			{
				get
				{
					// Three glyph codes drawn in the icon font of that column: one each for
					// enabled, disabled and erroneous jobs, with errors taking precedence over
					// IsEnabled.
					if (!Dto.HasErrors)
						return Dto.IsEnabled ? "\uF14A" : "\uF0C8";
					else
						return "\uF06A";
				}
			}
			public string GroupAndName { get; set; }
			public string Trigger { get; set; }
			public DateTime? LastRunDate => Dto.LastRunDate;
			public DateTime? NextRunDate => Dto.NextRunDate;

			public MyJobDef(JobDtoForView job, List<ModuleDtoForView> modules, GroupDtoForView group = null)
			{
				Dto = job;
				// A null group or a null caption yields just the job name.
				GroupAndName = group?.Caption == null ? job.Name : group.Caption + " / " + job.Name;
				var module = modules.FirstOrDefault(x => x.Id == job.TriggerModuleId);
				Trigger = module != null ? module.Caption ?? "" : "<none>";
			}
		}

		private Color? DetermineCellForeColor(DataGridViewCellFormattingEventArgs e)
		{
			// Header rows and items that are not MyJobDef return null, which leaves the colour to
			// the grid.
			if(e.RowIndex >= 0)
			{
				var row = gridMain.Rows[e.RowIndex];
				if(row?.DataBoundItem is MyJobDef mjd)
				{
					return mjd.Dto.HasErrors ? ColorScheme.JobDefTextError : ColorScheme.JobDefTextNormal;
				}
			}
			return null;
		}

		private void tsbNew_Click(object sender, EventArgs e)
		{
			AddJob();
		}

		private void tsbEdit_Click(object sender, EventArgs e)
		{
			EditJob();
		}

		private void tsbDuplicate_Click(object sender, EventArgs e)
		{
			DuplicateJob();
		}

		private void tsbDelete_Click(object sender, EventArgs e)
		{
			DeleteJob();
		}

		private void tsbEnableDisable_Click(object sender, EventArgs e)
		{
			EnableDisableJob();
		}

		private void tsbStart_Click(object sender, EventArgs e)
		{
			StartJob();
		}

		private void tsbHistory_Click(object sender, EventArgs e)
		{
			GetJobHistory();
		}
	}
}
