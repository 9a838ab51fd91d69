using System;
using System.Collections;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The named format styles of a grid, which columns and conditions refer to.
	/// </summary>
	public class GridEXFormatStyleCollection : CollectionBase
	{
		internal GridEX cyq;

		internal GridEXFormatStyleCollection(GridEX gridEX)
		{
			this.cyq = gridEX;
		}

		public GridEXFormatStyle this[int index]
		{
			get { return (GridEXFormatStyle)InnerList[index]; }
		}

		/// <summary>
		/// Keys match without regard to case and the first match wins. Add does not check keys, so
		/// when two styles share a key, only the first is found. Null when nothing matches.
		/// </summary>
		public GridEXFormatStyle this[string key]
		{
			get
			{
				foreach (GridEXFormatStyle style in InnerList)
				{
					if (string.Compare(style.Key, key, true) == 0)
						return style;
				}
				return null;
			}
		}

		public int Add(GridEXFormatStyle style)
		{
			return InnerList.Add(style);
		}

		public void Remove(GridEXFormatStyle style)
		{
			InnerList.Remove(style);
		}

		public int IndexOf(GridEXFormatStyle style)
		{
			return InnerList.IndexOf(style);
		}
	}
}
