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
			TextRenderer.DrawText(e.Graphics, Caption, Font, textBox, ForeColor, TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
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
	/// Drop-down list of check items, which stays open while items are ticked. The caption lists
	/// the selected items, or shows AllSelectText or NoSelectText when all or none are selected.
	/// </summary>
	public class MultiSelectDropDown : DropDownBaseControl
	{
		private readonly CheckedListBox _list = new CheckedListBox {CheckOnClick = true, BorderStyle = BorderStyle.None, IntegralHeight = false};
		private readonly ToolStripDropDown _dropDown = new ToolStripDropDown {Padding = Padding.Empty};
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
				_list.ItemCheck -= OnItemCheck;
				_list.Items.Clear();
				_list.Font = Font;
				foreach (var item in _items)
					_list.Items.Add(item.Display, item.IsSelected);
				_list.ItemCheck += OnItemCheck;
				_list.Size = new Size(Width, _list.PreferredHeight);
				// A new host of the list's new size; Mono lays out a resized host badly.
				_dropDown.Items.Clear();
				_dropDown.Items.Add(new ToolStripControlHost(_list) {Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = _list.Size});
				return _dropDown;
			}
		}

		private void OnItemCheck(object sender, ItemCheckEventArgs e)
		{
			_items[e.Index].IsSelected = e.NewValue == CheckState.Checked;
			Invalidate();
			SelectionsChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_dropDown.Dispose();
			base.Dispose(disposing);
		}
	}
}
