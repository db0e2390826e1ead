using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// DataGridView with selection and sort helpers, per-cell colour and bold callbacks, and an
    /// optional frame drawn around the selected row.
    /// </summary>
    public class DataGridViewEx : DataGridView
    {
        private Font _boldBase;

        private Font _boldFont;

        #region Properties

        /// <summary>
        /// Draws a frame around each selected row.
        /// </summary>
        public bool TransparentRowHighlightMode { get; set; }

        public ButtonBorderStyle TransparentRowHighlightBorderStyle { get; set; } = ButtonBorderStyle.Solid;

        public int TransparentRowHighlightWidth { get; set; } = 1;

        public Color TransparentRowHightlightColor { get; set; } = Color.DodgerBlue;

        /// <summary>
        /// Called while a cell is formatted; a colour sets the cell's fore colour.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<DataGridViewCellFormattingEventArgs, Color?> DetermineCellForeColor { get; set; }

        /// <summary>
        /// Called while a cell is formatted; true shows the cell in bold.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<DataGridViewCellFormattingEventArgs, bool> DetermineCellBold { get; set; }

        /// <summary>
        /// The index of the selected row, or of the current row; -1 when there is none.
        /// </summary>
        [Browsable(false)]
        public int SelectedRowIndex => SelectedRows.Count > 0 ? SelectedRows[0].Index : CurrentRow?.Index ?? -1;

        #endregion

        #region Selection

        /// <summary>
        /// The item bound to the selected row; false (and null) when no row or item is selected.
        /// </summary>
        public bool GetSelectedItem<T>(out T item) where T : class
        {
            var index = SelectedRowIndex;
            item = index >= 0 && index < Rows.Count ? Rows[index].DataBoundItem as T : null;
            return item != null;
        }

        /// <summary>
        /// Selects the first row whose bound item matches.
        /// </summary>
        public void SetSelectedItem<T>(Func<T, bool> match) where T : class
        {
            var row = Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.DataBoundItem is T item && match(item));
            if (row != null)
            {
                SelectRow(row);
            }
        }

        /// <summary>
        /// Selects the row at the index, kept within the rows; does nothing on an empty grid.
        /// </summary>
        public void SelectIndex(int rowIndex)
        {
            if (Rows.Count == 0)
            {
                return;
            }
            var row = Rows[rowIndex.Clamp(0, Rows.Count - 1)];
            var cell = row.Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
            if (cell != null)
            {
                CurrentCell = cell;
            }
            ClearSelection();
            row.Selected = true;
        }

        public void SelectLast()
        {
            SelectIndex(Rows.Count - 1);
        }

        public void SelectRow(DataGridViewRow row)
        {
            if (row != null)
            {
                SelectIndex(row.Index);
            }
        }

        #endregion

        #region Columns and sorting

        public void MakeColumnsResizable()
        {
            foreach (DataGridViewColumn column in Columns)
            {
                column.Resizable = DataGridViewTriState.True;
            }
        }

        /// <summary>
        /// The sorted column and its order; both null when the grid is not sorted.
        /// </summary>
        public void GetCurrentSortInfo(out int? columnIndex, out SortOrder? sortOrder)
        {
            var sorted = SortedColumn != null && SortOrder != SortOrder.None;
            columnIndex = sorted ? SortedColumn.Index : (int?)null;
            sortOrder = sorted ? SortOrder : (SortOrder?)null;
        }

        /// <summary>
        /// Sorts by the column. Without an order a column that is already sorted keeps its order
        /// (a header click has just set it) and any other column sorts ascending. Nothing
        /// happens for a column that does not exist or cannot sort, or a grid without a sortable
        /// data source.
        /// </summary>
        public void SortByColumnIndex(int columnIndex, SortOrder? order = null)
        {
            if (columnIndex < 0 || columnIndex >= Columns.Count || !(DataSource is IBindingList list) || !list.SupportsSorting)
            {
                return;
            }
            var column = Columns[columnIndex];
            if (column.SortMode == DataGridViewColumnSortMode.NotSortable)
            {
                return;
            }
            if (order != SortOrder.Ascending && order != SortOrder.Descending)
            {
                order = SortedColumn == column && SortOrder != SortOrder.None ? SortOrder : SortOrder.Ascending;
            }
            Sort(column, order == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending);
        }

        #endregion

        #region Painting

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            var color = DetermineCellForeColor?.Invoke(e);
            if (color.HasValue)
            {
                e.CellStyle.ForeColor = color.Value;
                e.CellStyle.SelectionForeColor = color.Value;
            }
            if (DetermineCellBold != null && DetermineCellBold(e))
            {
                var font = e.CellStyle.Font ?? Font;
                if (!ReferenceEquals(font, _boldBase))
                {
                    _boldBase = font;
                    _boldFont = new Font(font, font.Style | FontStyle.Bold);
                }
                e.CellStyle.Font = _boldFont;
            }
        }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            if (TransparentRowHighlightMode && Rows[e.RowIndex].Selected)
            {
                var bounds = new Rectangle(e.RowBounds.X + RowHeadersWidth * (RowHeadersVisible ? 1 : 0), e.RowBounds.Y,
                    Columns.GetColumnsWidth(DataGridViewElementStates.Visible) - HorizontalScrollingOffset, e.RowBounds.Height);
                var w = TransparentRowHighlightWidth;
                var c = TransparentRowHightlightColor;
                var s = TransparentRowHighlightBorderStyle;
                ControlPaint.DrawBorder(e.Graphics, bounds, c, w, s, c, w, s, c, w, s, c, w, s);
            }
        }

        #endregion
    }
}
