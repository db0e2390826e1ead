/*
 * Builds its three fields in code and fills them in the constructor from the edited parameter, if
 * there is one. Accept turns the fields into a GlobalDtoForView and checks the trimmed name
 * against the other parameters. It then hands the name, the duplicate flag and the Add or Update
 * call to the base Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
	/// <summary>
	/// Adds a global parameter, or edits the one given, and saves it on the server. A name that
	/// another parameter of the list already uses is refused.
	/// </summary>
	public class dlgGlobalParameterEdit : EntityEditDialog
	{
		/// <summary>
		/// A null list becomes empty, so any name is accepted.
		/// </summary>
		private readonly List<GlobalDtoForView> _all;
		private readonly GlobalDtoForView _edit;
		private readonly TextBox txtName;
		private readonly TextBox txtValue;
		private readonly TextBox txtDescription;

		public GlobalDtoForView ResultDto { get; private set; }

		public override string FormEntityCaption => "Global Parameter";

		public dlgGlobalParameterEdit(Api.JobServer js, List<GlobalDtoForView> all, GlobalDtoForView edit = null)
			: base(js, edit == null)
		{
			_all = all ?? new List<GlobalDtoForView>();
			_edit = edit;
			WindowTitle = edit == null ? "New Global Parameter" : "Edit Global Parameter";

			AddLabel("&Name", 12, 15);
			txtName = AddTextBox("txtName", 100, 12, 328);
			AddLabel("&Value", 12, 45);
			txtValue = AddTextBox("txtValue", 100, 42, 328);
			AddLabel("&Description", 12, 75);
			txtDescription = AddTextBox("txtDescription", 100, 72, 328);
			txtDescription.Multiline = true;
			txtDescription.Height = 60;
			SetClientSize(440, 184);

			// With no edited parameter the boxes are set to null, which leaves them empty.
			txtName.Text = edit?.Symbol;
			txtValue.Text = edit?.Value;
			txtDescription.Text = edit?.Description;
			ActiveControl = txtName;
		}

		protected override bool Accept()
		{
			var name = txtName.Text.Trim();
			var dto = new GlobalDtoForView {Id = _edit?.Id ?? 0, Symbol = name, Value = txtValue.Text, Description = txtDescription.Text};
			// The name is compared after trimming and ignoring case, so " Path" clashes with
			// another parameter's "path"; the parameter's own entry is skipped by its Id.
			var taken = _all.Any(x => x.Id != dto.Id && string.Equals(x.Symbol, name, StringComparison.OrdinalIgnoreCase));
			if (!Save(name, taken, () =>
				{
					if (Adding)
						dto.Id = _jobServer.Globals.Add(dto);
					else
						_jobServer.Globals.Update(dto);
				}))
			{
				// On a refused or failed save the name box gets focus, since the name is the
				// likeliest field to change.
				txtName.Focus();
				return false;
			}

			ResultDto = dto;
			return true;
		}
	}
}
