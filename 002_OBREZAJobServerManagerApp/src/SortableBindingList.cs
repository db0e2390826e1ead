/*
 * Sorts the rows in place when a bound grid asks for it. ApplySortCore orders a copy of the rows
 * by the chosen property and writes them back slot by slot. It then records the property and
 * direction that the Core getters report and raises a single Reset so the grid redraws.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// A BindingList that a DataGridView can sort by a column header: the rows are ordered by the
    /// values of the column's property, nulls first.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private ListSortDirection _sortDirection;
        private PropertyDescriptor _sortProperty;

        public SortableBindingList(IList<T> list) : base(list)
        {
        }

        protected override bool SupportsSortingCore => true;
        protected override bool IsSortedCore => _isSorted;
        protected override ListSortDirection SortDirectionCore => _sortDirection;
        protected override PropertyDescriptor SortPropertyCore => _sortProperty;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // Comparer.Default compares the values through IComparable and puts null before any
            // other value; Comparer.Create wraps it so OrderBy can use it for keys typed as
            // object.
            var comparer = Comparer<object>.Create((a, b) => Comparer.Default.Compare(a, b));
            var sorted = direction == ListSortDirection.Ascending
                ? Items.OrderBy(x => prop.GetValue(x), comparer).ToList()
                : Items.OrderByDescending(x => prop.GetValue(x), comparer).ToList();

            // Writing through Items rather than the list's own indexer raises no ListChanged per
            // row; the one Reset below announces the whole new order.
            for (int i = 0; i < sorted.Count; i++)
            {
                Items[i] = sorted[i];
            }

            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // Only the flags are cleared: the rows keep the order of the last sort, and
            // _sortDirection keeps its old value.
            _isSorted = false;
            _sortProperty = null;
        }
    }
}
