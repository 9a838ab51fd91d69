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

		/// <summary>
		/// The item for value, or null.
		/// </summary>
		public GridEXValueListItem this[object value]
		{
			get
			{
				foreach (GridEXValueListItem item in InnerList)
				{
					if (object.Equals(item.Value, value))
						return item;
				}
				return null;
			}
		}

		/// <summary>
		/// The item whose text is text, or null.
		/// </summary>
		public GridEXValueListItem this[string text]
		{
			get
			{
				foreach (GridEXValueListItem item in InnerList)
				{
					if (item.Text == text)
						return item;
				}
				return null;
			}
		}

		public int Add(GridEXValueListItem item)
		{
			return InnerList.Add(item);
		}

		public int IndexOf(GridEXValueListItem item)
		{
			return InnerList.IndexOf(item);
		}

		/// <summary>
		/// The first item whose text starts with text (case ignored).
		/// </summary>
		internal GridEXValueListItem FindByStartText(string text)
		{
			return this.FindByStartText(-1, text);
		}

		/// <summary>
		/// The first item after startIndex whose text starts with text, searching round to the
		/// start.
		/// </summary>
		internal GridEXValueListItem FindByStartText(int startIndex, string text)
		{
			if (text == null)
				return null;
			int count = InnerList.Count;
			for (int n = 1; n <= count; n++)
			{
				GridEXValueListItem item = (GridEXValueListItem)InnerList[(startIndex + n + count) % count];
				if (item.Text != null && item.Text.StartsWith(text, StringComparison.CurrentCultureIgnoreCase))
					return item;
			}
			return null;
		}

		public void Sort()
		{
			InnerList.Sort();
		}
	}
}
