using System;
using System.Collections;
using System.ComponentModel;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The column sets of a table (CellLayoutMode.UseColumnSets).
	/// </summary>
	public class GridEXColumnSetCollection : CollectionBase
	{
		private GridEXTable table;

		internal GridEXColumnSetCollection(GridEXTable table)
		{
			this.table = table;
		}

		public GridEXColumnSet this[int index]
		{
			get { return (GridEXColumnSet)InnerList[index]; }
		}

		/// <summary>
		/// A set is shown when any of its columns is.
		/// </summary>
		internal void UpdateColumnSetsVisibility()
		{
			foreach (GridEXColumnSet set in InnerList)
			{
				GridEXColumn[,] cells = set.GetCells();
				bool visible = false;
				foreach (GridEXColumn column in cells)
				{
					if (column != null && column.Visible)
						visible = true;
				}
				set.Visible = visible;
			}
		}

		/// <summary>
		/// The number of column sets.
		/// </summary>
		internal int a()
		{
			return InnerList.Count;
		}

		internal void ResetBounds()
		{
		}

		/// <summary>
		/// Shows columnSet at position, shifting the sets between.
		/// </summary>
		internal void MoveTo(GridEXColumnSet columnSet, int position)
		{
			if (position < 0)
				position = 0;
			if (position >= InnerList.Count)
				position = InnerList.Count - 1;
			int old = columnSet.position;
			foreach (GridEXColumnSet set in InnerList)
			{
				if (old < position && set.position > old && set.position <= position)
					set.position--;
				else if (old > position && set.position >= position && set.position < old)
					set.position++;
			}
			columnSet.position = position;
		}

		public int Add(GridEXColumnSet columnSet)
		{
			columnSet.table = this.table;
			columnSet.cut = InnerList.Add(columnSet);
			if (columnSet.Position < 0)
				columnSet.Position = columnSet.cut;
			return columnSet.cut;
		}
	}
}
