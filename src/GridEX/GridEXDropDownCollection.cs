using System;
using System.Collections;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The drop-down lists of a grid that columns show for their values.
	/// </summary>
	public class GridEXDropDownCollection : CollectionBase
	{
		internal GridEXDropDownCollection(GridEX gridEX)
		{
		}

		public GridEXDropDown this[int index]
		{
			get { return (GridEXDropDown)InnerList[index]; }
		}

		public int IndexOf(GridEXDropDown dropDown)
		{
			return InnerList.IndexOf(dropDown);
		}

		public int Add(GridEXDropDown dropDown)
		{
			dropDown.DropDownCollection = this;
			return InnerList.Add(dropDown);
		}
	}
}
