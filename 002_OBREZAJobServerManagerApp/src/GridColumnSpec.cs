using System;
using System.Linq;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// How one grid column, bound to the property Name, is shown. Null values leave the column's
    /// own setting alone. No caller sets dataType, wrap or minimumWidth to anything that shows.
    /// </summary>
    public class GridColumnSpec
    {
        public GridColumnSpec(Type dataType, string name, string headerText, string format = null, bool frozen = false,
            bool wrap = false, int? width = null, DataGridViewAutoSizeColumnMode? autoSizeMode = null,
            DataGridViewContentAlignment? alignment = null, string toolTipText = null, int? minimumWidth = null)
        {
            Name = name;
            HeaderText = headerText;
            Format = format;
            Frozen = frozen;
            Width = width;
            AutoSizeMode = autoSizeMode;
            Alignment = alignment;
            ToolTipText = toolTipText;
        }

        public string Name { get; }

        public string HeaderText { get; }

        public string Format { get; }

        /// <summary>
        /// Stays in place when the grid scrolls sideways.
        /// </summary>
        public bool Frozen { get; }

        public int? Width { get; }

        public DataGridViewAutoSizeColumnMode? AutoSizeMode { get; set; }

        public DataGridViewContentAlignment? Alignment { get; }

        public string ToolTipText { get; }

        public void ApplyTo(DataGridViewColumn column)
        {
            column.Visible = true;
            if (HeaderText != null) column.HeaderText = HeaderText;
            if (Width.HasValue)
            {
                // A width is kept: the grid's own auto-size mode would resize the column.
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                column.Width = Width.Value;
            }
            if (AutoSizeMode.HasValue) column.AutoSizeMode = AutoSizeMode.Value;
            if (Alignment.HasValue) column.DefaultCellStyle.Alignment = Alignment.Value;
            if (ToolTipText != null) column.ToolTipText = ToolTipText;
            if (Format != null) column.DefaultCellStyle.Format = Format;
            if (Frozen) column.Frozen = true;
        }
    }

    public static class GridColumnSpecExtensions
    {
        /// <summary>
        /// Applies the specs to the grid's columns, matched by property name, puts them in the
        /// specs' order and hides the columns that have no spec. A grid without columns is left
        /// alone.
        /// </summary>
        public static void ApplyToGrid(this GridColumnSpec[] specs, DataGridView grid)
        {
            DataGridViewColumn Find(GridColumnSpec spec) => grid.Columns.Cast<DataGridViewColumn>()
                .FirstOrDefault(c => c.DataPropertyName == spec.Name || c.Name == spec.Name);

            foreach (DataGridViewColumn column in grid.Columns)
            {
                column.Visible = false;
            }
            var displayIndex = 0;
            foreach (var column in specs.Select(Find).Where(c => c != null))
            {
                MoveTo(grid, column, displayIndex++);
            }
            foreach (var spec in specs)
            {
                var column = Find(spec);
                if (column != null)
                {
                    spec.ApplyTo(column);
                }
            }
        }

        /// <summary>
        /// Shows the column at the display index. Mono puts a column behind one of lower index
        /// that has the same display index, so such a column is moved behind it until the column
        /// stands where it should.
        /// </summary>
        private static void MoveTo(DataGridView grid, DataGridViewColumn column, int displayIndex)
        {
            column.DisplayIndex = displayIndex;
            for (var i = 0; i < grid.Columns.Count && column.DisplayIndex != displayIndex; i++)
            {
                var inTheWay = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DisplayIndex == displayIndex);
                inTheWay.DisplayIndex = Math.Min(column.DisplayIndex + 1, grid.Columns.Count - 1);
            }
        }

        /// <summary>
        /// Makes one text column per public property of T, in declaration order, so column
        /// index i shows property i (virtual-mode grids rely on it). Name and DataPropertyName
        /// are the property's name. The specs are then applied; columns without one are hidden.
        /// A grid in virtual mode cannot sort; otherwise columns of comparable values sort.
        /// </summary>
        public static void CreateColumnsForGrid<T>(this GridColumnSpec[] specs, DataGridView grid)
        {
            grid.AutoGenerateColumns = false;
            grid.Columns.Clear();
            foreach (var property in typeof(T).GetProperties())
            {
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var sortable = !grid.VirtualMode && typeof(IComparable).IsAssignableFrom(type);
                grid.Columns.Add(new DataGridViewTextBoxColumn
                {
                    Name = property.Name,
                    DataPropertyName = property.Name,
                    HeaderText = property.Name,
                    ValueType = property.PropertyType,
                    SortMode = sortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable
                });
            }
            specs.ApplyToGrid(grid);
        }
    }
}
