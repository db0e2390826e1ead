/*
 * The dialog builds its controls in code. OnLoad fetches the connection types, fills the combo and
 * selects either the edited connection's type or the first type. That selection runs
 * cboType_SelectedIndexChanged, which puts the type's text into the value box. Each
 * ConnectionTypeDtoForUI carries in CachedValue the text last shown for it, and _shownType marks
 * which one the box holds now. Accept builds a DTO from the fields and passes the duplicate flag
 * and the server call to the base Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
	/// <summary>
	/// Adds a connection, or edits the one given, and saves it on the server. A new connection's
	/// text starts from its type's template; switching the type keeps what was typed for each
	/// type, so switching back restores it. A name already used by another connection is refused.
	/// </summary>
	public class dlgConnectionEdit : EntityEditDialog
	{
		/// <summary>
		/// The connections a new name is checked against; null becomes an empty list, so no name
		/// counts as taken.
		/// </summary>
		private readonly List<ConnectionDtoForView> _all;
		private readonly ConnectionDtoForView _edit;
		/// <summary>
		/// The type whose text txtValue holds now; null until the first selection, so the first
		/// switch saves nothing.
		/// </summary>
		private ConnectionTypeDtoForUI _shownType;
		private readonly ComboBox cboType;
		private readonly TextBox txtName;
		private readonly TextBox txtDescription;
		private readonly TextBox txtValue;

		public ConnectionDtoForView ResultDto { get; private set; }

		public override string FormEntityCaption => "Connection";

		public dlgConnectionEdit(Api.JobServer js, List<ConnectionDtoForView> all, ConnectionDtoForView edit)
			: base(js, edit == null)
		{
			_all = all ?? new List<ConnectionDtoForView>();
			_edit = edit;
			WindowTitle = edit == null ? "New Connection" : "Edit Connection";

			AddLabel("&Type", 12, 15);
			cboType = new ComboBox {Name = "cboType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 12), Width = 250};
			cboType.SelectedIndexChanged += cboType_SelectedIndexChanged;
			Controls.Add(cboType);
			AddLabel("&Name", 12, 45);
			txtName = AddTextBox("txtName", 100, 42, 428);
			AddLabel("&Description", 12, 75);
			txtDescription = AddTextBox("txtDescription", 100, 72, 428);
			AddLabel("&Connection", 12, 105);
			txtValue = AddTextBox("txtValue", 100, 102, 428);
			txtValue.Multiline = true;
			txtValue.ScrollBars = ScrollBars.Both;
			txtValue.WordWrap = false;
			txtValue.Font = new Font("Consolas", 10F);
			txtValue.Height = 120;
			SetClientSize(540, 276);
			ActiveControl = cboType;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			List<ConnectionTypeDtoForUI> types;
			try
			{
				types = _jobServer.ConnectionTypes.ListAll().OrderBy(x => x.Caption).Select(x => new ConnectionTypeDtoForUI(x)).ToList();
			}
			catch (Exception ex)
			{
				// When Handle returns false the exception is rethrown; otherwise the dialog
				// closes, because there are no types to choose from.
				if (!ex.Handle(this, ExAction.Load, "Connection Types"))
					throw;
				Close();
				return;
			}

			cboType.DisplayMember = nameof(ConnectionTypeDtoForUI.Caption);
			cboType.Items.AddRange(types.ToArray<object>());
			if (_edit != null)
			{
				txtName.Text = _edit.Name;
				txtDescription.Text = _edit.Description;
				var type = types.FirstOrDefault(x => x.Id == _edit.ConnectionTypeId);
				// The edited value goes into its type's cache before the type is selected, so the
				// change handler loads it into the box. If no type has the connection's id,
				// nothing is selected and the box stays empty.
				if (type != null)
					type.CachedValue = _edit.Value;
				cboType.SelectedItem = type;
			}
			else if (types.Count > 0)
				cboType.SelectedIndex = 0;
		}

		private void cboType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The outgoing type keeps what was typed. Example: type A shows "x", the user switches
			// to B, then back to A, and "x" returns.
			if (_shownType != null)
				_shownType.CachedValue = txtValue.Text;
			_shownType = cboType.SelectedItem as ConnectionTypeDtoForUI;
			txtValue.Text = _shownType?.CachedValue ?? string.Empty;
		}

		protected override bool Accept()
		{
			if (_shownType == null)
			{
				Utils.ShowError("Please choose the type of the connection.", Text);
				return false;
			}

			var name = txtName.Text.Trim();
			var dto = new ConnectionDtoForView
			{
				Id = _edit?.Id ?? 0, Name = name, Description = txtDescription.Text, ConnectionTypeId = _shownType.Id,
				ConnectionTypeCaption = _shownType.Caption, Value = txtValue.Text
			};
			// Another connection counts only if its Id differs. When editing id 5 named "Sales",
			// typing "sales" is not taken; a new connection has Id 0, so it is compared with every
			// listed one.
			var taken = _all.Any(x => x.Id != dto.Id && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
			// If Save returns false, Accept returns false and ResultDto stays unset.
			if (!Save(name, taken, () =>
				{
					if (Adding)
						dto.Id = _jobServer.Connections.Add(dto);
					else
						_jobServer.Connections.Update(dto);
				}))
				return false;

			ResultDto = dto;
			return true;
		}
	}
}
