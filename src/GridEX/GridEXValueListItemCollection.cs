using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A column's value list. With ReplaceValues the cells show the item text in place of the value.
	/// </summary>
	public class GridEXValueListItemCollection : CollectionBase
	{
		private bool replaceValues = true;

		public bool ReplaceValues
		{
			get { return this.replaceValues; }
			set { this.replaceValues = value; }
		}

		public GridEXValueListItem this[int index]
		{
			get { return (GridEXValueListItem)InnerList[index]; }
		}

		public int Add(GridEXValueListItem item)
		{
			return InnerList.Add(item);
		}

		public void Sort()
		{
			InnerList.Sort();
		}
	}
}
