using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App
{
	/// <summary>
	/// Supplies one page of rows to a GridDataCache.
	/// </summary>
	public interface IGridDataRetriever<T>
	{
		IReadOnlyCollection<T> SupplyPageOfData(int skip, int take, out long totalRows, out bool fatalError);
	}

	/// <summary>
	/// Page cache behind a virtual-mode grid: rows are fetched a page at a time when the grid
	/// first asks for them, and the grid's row count is the total the first page reports.
	/// </summary>
	public class GridDataCache<T> where T : class
	{
		private readonly DataGridView _grid;
		private readonly IGridDataRetriever<T> _retriever;
		private readonly int _pageSize;
		private readonly Dictionary<int, List<T>> _pages = new Dictionary<int, List<T>>();

		public GridDataCache(DataGridView grid, IGridDataRetriever<T> retriever, int pageSize)
		{
			_grid = grid;
			_retriever = retriever;
			_pageSize = pageSize;
			// Rows make the grid ask for their values at once, and the form holds this cache only
			// when the constructor has returned; so a grid on screen gets its rows from the
			// message loop.
			if (grid.IsHandleCreated)
				grid.BeginInvoke(new Action(Clear));
			else
				Load();
		}

		/// <summary>
		/// Drops every cached page, asks for the first page again with the current filter and
		/// redraws the grid.
		/// </summary>
		public void Clear()
		{
			_pages.Clear();
			// Emptied first, so the grid shows the new rows from the top; Mono keeps the old
			// scroll position otherwise, with the rows before it out of reach.
			_grid.RowCount = 0;
			Load();
			_grid.Invalidate();
		}

		/// <summary>
		/// The row at the index, fetching its page when needed; null when it cannot be had.
		/// </summary>
		public T RetrieveRow(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= _grid.RowCount)
				return null;
			var pageIndex = rowIndex / _pageSize;
			if (!_pages.TryGetValue(pageIndex, out var page))
			{
				page = _retriever.SupplyPageOfData(pageIndex * _pageSize, _pageSize, out _, out var fatalError).ToList();
				if (fatalError)
					return null;
				_pages[pageIndex] = page;
			}

			var offset = rowIndex % _pageSize;
			return offset < page.Count ? page[offset] : null;
		}

		/// <summary>
		/// The text of the row's property that the column shows.
		/// </summary>
		public string RetrieveCellString(int rowIndex, int columnIndex)
		{
			var row = RetrieveRow(rowIndex);
			if (row == null || columnIndex < 0 || columnIndex >= _grid.ColumnCount)
				return null;
			var column = _grid.Columns[columnIndex];
			var property = typeof(T).GetProperty(string.IsNullOrEmpty(column.DataPropertyName) ? column.Name : column.DataPropertyName);
			return property?.GetValue(row)?.ToString();
		}

		private void Load()
		{
			var page = _retriever.SupplyPageOfData(0, _pageSize, out var totalRows, out var fatalError);
			if (!fatalError)
				_pages[0] = page.ToList();
			_grid.RowCount = fatalError ? 0 : (int) totalRows;
		}
	}
}
