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
