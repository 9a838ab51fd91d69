using System;
using System.Collections;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Internal
{
	/// <summary>
	/// Like the position comparer, but on ties between a placed command and an unplaced one, the
	/// placed command sorts after the unplaced one.
	/// </summary>
	internal class TagRankComparer : IComparer 
	{
		private UICommandCollection ownerCollection = null;

		internal TagRankComparer(UICommandCollection ownerCollection)
		{		
			this.ownerCollection = ownerCollection;
		}

		public int Compare(object x, object y)
		{
			if (x == null || y == null || x==y)
			{
				return 0;
			}

			UICommand uiCommand1 = (UICommand)x;
			UICommand uiCommand2 = (UICommand)y;

			int p1 = uiCommand1.Position;
			int p2 = uiCommand2.Position;

			int result = 0;

			if (p1 != -1)
			{
				if (p2 != -1)
				{
					result = p1.CompareTo(p2);
				}
				else
				{
					int c2 = uiCommand2.VisibleIndex;
					result = p1.CompareTo(c2);
					if (result == 0)
					{
						// The placed command sorts after the unplaced one, so swapping the
						// arguments reverses the result.
						return 1;
					}
				}
			}
			else
			{
				if (p2 != -1)
				{
					result = uiCommand1.VisibleIndex.CompareTo(p2);
					if (result == 0)
					{
						return -1;
					}

				}
			}

			if (result == 0)
			{
				// Ties are broken by MergeOrder, then by whether the command is hot-key only, with
				// false first, then by VisibleIndex.
				result = uiCommand1.MergeOrder.CompareTo(uiCommand2.MergeOrder);
				if (result == 0)
				{
					bool ht1 = uiCommand1.IsHotKeyOnly();
					bool ht2 = uiCommand2.IsHotKeyOnly();

					result = ht1.CompareTo(ht2);

					if (result == 0)
                        result = uiCommand1.VisibleIndex.CompareTo(uiCommand2.VisibleIndex);
				}
			}

			return result;
		}
	}

}
