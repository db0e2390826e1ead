using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace OBREZA.Core.UI.WinForms
{
	public delegate void SelectionsChangedHandler(object sender, EventArgs e);

	/// <summary>
	/// A box that shows a caption and opens a drop-down under itself when clicked, aligned to the
	/// side DockSide names.
	/// </summary>
	public abstract class DropDownBaseControl : UserControl
	{
		public enum eDockSide
		{
			Left,
			Right
		}

		/// <summary>
		/// The size of the closed box, as laid out in the designer.
		/// </summary>
		public Size AnchorSize { get; set; }

		public eDockSide DockSide { get; set; }

		protected DropDownBaseControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			Cursor = Cursors.Hand;
		}

		/// <summary>
		/// The caption drawn in the box.
		/// </summary>
		protected abstract string Caption { get; }

		protected abstract ToolStripDropDown DropDown { get; }

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			var dropDown = DropDown;
			var x = DockSide == eDockSide.Left ? 0 : Width - dropDown.Width;
			dropDown.Show(this, new Point(x, Height));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var box = new Rectangle(0, 0, Width - 1, Height - 1);
			e.Graphics.Clear(BackColor);
			ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			var arrowWidth = Height / 2;
			var textBox = new Rectangle(box.X + 4, box.Y, box.Width - arrowWidth - 8, box.Height);
			TextRenderer.DrawText(e.Graphics, Caption, Font, textBox, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
			var cx = box.Right - arrowWidth / 2 - 4;
			var cy = box.Height / 2;
			e.Graphics.FillPolygon(SystemBrushes.ControlText, new[] {new Point(cx - 5, cy - 2), new Point(cx + 5, cy - 2), new Point(cx, cy + 4)});
		}
	}

	public class MultiSelectDropDownItem
	{
		public string Display { get; set; }
		public string Value { get; set; }
		public bool IsSelected { get; set; }
	}

	/// <summary>
	/// Drop-down list of check items. The caption lists the selected items, or shows
	/// AllSelectText or NoSelectText when all or none are selected.
	/// </summary>
	public class MultiSelectDropDown : DropDownBaseControl
	{
		private readonly ContextMenuStrip _menu = new ContextMenuStrip();
		private List<MultiSelectDropDownItem> _items = new List<MultiSelectDropDownItem>();

		public event SelectionsChangedHandler SelectionsChanged;

		public string AllSelectText { get; set; }
		public string NoSelectText { get; set; }

		public List<MultiSelectDropDownItem> Items
		{
			get => _items;
			set
			{
				_items = value ?? new List<MultiSelectDropDownItem>();
				Invalidate();
			}
		}

		public MultiSelectDropDown()
		{
			// A click on an item ticks it and leaves the list open for the next one.
			_menu.Closing += (s, e) => e.Cancel = e.CloseReason == ToolStripDropDownCloseReason.ItemClicked;
		}

		protected override string Caption
		{
			get
			{
				var selected = _items.Where(x => x.IsSelected).ToList();
				if (selected.Count == 0)
					return NoSelectText ?? "(any)";
				if (selected.Count == _items.Count)
					return AllSelectText ?? "(all)";
				return string.Join(", ", selected.Select(x => x.Display));
			}
		}

		protected override ToolStripDropDown DropDown
		{
			get
			{
				_menu.Items.Clear();
				_menu.Font = Font;
				foreach (var item in _items)
				{
					var menuItem = new ToolStripMenuItem(item.Display) {Checked = item.IsSelected, CheckOnClick = true, Tag = item};
					menuItem.CheckedChanged += OnItemCheckedChanged;
					_menu.Items.Add(menuItem);
				}
				_menu.MinimumSize = new Size(Width, 0);
				return _menu;
			}
		}

		private void OnItemCheckedChanged(object sender, EventArgs e)
		{
			var menuItem = (ToolStripMenuItem) sender;
			((MultiSelectDropDownItem) menuItem.Tag).IsSelected = menuItem.Checked;
			Invalidate();
			SelectionsChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_menu.Dispose();
			base.Dispose(disposing);
		}
	}
}
