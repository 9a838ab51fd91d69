using System;
using System.Collections;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Every table of the grid: the root table and its child tables, parents first.
	/// </summary>
	public class GridEXTableCollection : ReadOnlyCollectionBase
	{
		public GridEXTable this[int index]
		{
			get { return (GridEXTable)InnerList[index]; }
		}

		public GridEXTable this[string key]
		{
			get
			{
				foreach (GridEXTable table in InnerList)
				{
					if (string.Compare(table.Key, key, true) == 0)
						return table;
				}
				return null;
			}
		}

		/// <summary>
		/// Adds table and, below it, its child tables.
		/// </summary>
		internal void a(GridEXTable table)
		{
			InnerList.Add(table);
			foreach (GridEXTable child in table.ChildTables)
				this.a(child);
		}
	}
}
