/*
 * Builds one auto-sized label with the module's name, Guid, optional link and description. Below
 * it is a read-only grid bound to a list projected from the module's parameter definitions. Only
 * OK is shown.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Forms
{
	/// <summary>
	/// Shows what a module or a trigger is and the parameters it takes and gives.
	/// </summary>
	public class dlgModuleInfo : DialogBase
	{
		public override string FormEntityCaption => "Module";

		public dlgModuleInfo(Api.JobServer js, ModuleDtoForView module)
			: base(js)
		{
			WindowTitle = module.FormatCaption();
			// The link line is left out when InfoURL is null or empty; a blank line separates the
			// description.
			var info = AddLabel($"Name: {module.Name}\nGuid: {module.Guid}\n" +
			                    (string.IsNullOrEmpty(module.InfoURL) ? "" : $"More information: {module.InfoURL}\n") +
			                    $"\n{module.Description}", 12, 12);
			info.Name = "lblInfo";
			// A zero maximum height with a 736 maximum width lets the auto-sized label wrap at the
			// grid's width and grow downward.
			info.MaximumSize = new Size(736, 0);

			// The anonymous type's property names become the column headers. Direction is "In/Out"
			// for both flags, "Out" for output only, and "In" otherwise, including a parameter
			// flagged neither way.
			var grid = new DataGridView
			{
				Name = "gridParameters", Location = new Point(12, 130), Size = new Size(736, 260), ReadOnly = true, AllowUserToAddRows = false,
				RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = SystemColors.Window,
				DataSource = module.ParameterDefs.Select(p => new
				{
					p.Name,
					p.Caption,
					Direction = p.IsInput && p.IsOutput ? "In/Out" : p.IsOutput ? "Out" : "In",
					Required = p.IsRequired ? "Yes" : "",
					Default = p.DefaultValue,
					p.Description
				}).ToList()
			};
			Controls.Add(grid);
			// The columns exist only once binding has completed, so they are sized from this
			// event.
			grid.DataBindingComplete += (s, e) => grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
			SetClientSize(760, 442);
			ShowOkOnly();
		}
	}
}
