using System;
using System.Collections;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The grid's cache of GridEXRow objects by their internal row, so a row keeps its cells,
	/// styles and state while it is shown. A refresh drops the rows no longer in the list.
	/// </summary>
	internal class RowCache : IEnumerable
	{
		private GridEX gridEX;
		private Hashtable rows = new Hashtable();
		private int updating;

		internal RowCache(GridEX gridEX)
		{
			this.gridEX = gridEX;
		}

		internal int Count
		{
			get { return this.rows.Count; }
		}

		/// <summary>
		/// The cached grid row of record, or null.
		/// </summary>
		internal GridEXRow FindRow(InternalRow record)
		{
			return record == null ? null : (GridEXRow)this.rows[record];
		}

		/// <summary>
		/// Caches row under its internal row.
		/// </summary>
		internal void Add(GridEXRow row)
		{
			if (row != null && row.LogicalRow != null)
				this.rows[row.LogicalRow] = row;
		}

		internal void Remove(GridEXRow row)
		{
			if (row != null && row.LogicalRow != null && this.rows[row.LogicalRow] == row)
				this.rows.Remove(row.LogicalRow);
		}

		internal void Clear()
		{
			ArrayList rows = new ArrayList(this.rows.Values);
			this.rows.Clear();
			foreach (GridEXRow row in rows)
			{
				if (row != this.gridEX.GetRow())
					row.Release();
			}
		}

		internal void BeginRefresh()
		{
			this.updating++;
		}

		/// <summary>
		/// Ends a BeginRefresh, and out of any drops the cached rows whose internal row left the grid's lists.
		/// </summary>
		internal void Refresh()
		{
			if (this.updating > 0)
				this.updating--;
			if (this.updating > 0)
				return;
			ArrayList gone = new ArrayList();
			foreach (DictionaryEntry entry in this.rows)
			{
				InternalRow record = (InternalRow)entry.Key;
				if (record.RowsOwner == null)
					gone.Add(record);
			}
			foreach (InternalRow record in gone)
				this.rows.Remove(record);
		}

		/// <summary>
		/// Marks every cached row for formatting again.
		/// </summary>
		internal void InvalidateFormatting()
		{
			foreach (GridEXRow row in this.rows.Values)
				row.IsFormatted = false;
		}

		/// <summary>
		/// Clears the cells' cached texts and images (of the rows still in the lists).
		/// </summary>
		internal void ClearCellCaches()
		{
			this.Refresh();
			foreach (GridEXRow row in this.rows.Values)
			{
				row.ClearCellCaches();
				// Group and total rows are built again (their captions and totals).
				if (row.RowType == RowType.GroupHeader || row.RowType == RowType.GroupFooter || row.RowType == RowType.TotalRow)
					row.IsDirty = true;
			}
		}

		/// <summary>
		/// Releases every cached row (the grid is being disposed).
		/// </summary>
		internal void ReleaseAll()
		{
			ArrayList rows = new ArrayList(this.rows.Values);
			this.rows.Clear();
			foreach (GridEXRow row in rows)
				row.Release();
		}

		/// <summary>
		/// Clears the formatting of the rows before a new layout.
		/// </summary>
		internal void ResetFormatStyles()
		{
			foreach (GridEXRow row in this.rows.Values)
				row.ResetFormatStyles();
		}

		public IEnumerator GetEnumerator()
		{
			return new ArrayList(this.rows.Values).GetEnumerator();
		}
	}
}
