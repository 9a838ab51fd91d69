/*
 * Sorts UICommand objects by Position, with -1 meaning unplaced and VisibleIndex standing in for
 * it. When a placed command ties an unplaced one, the placed command sorts after it. Other ties go
 * to MergeOrder, then hot-key-only commands last, then VisibleIndex.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Internal
{
	internal class VisualRankComparer : IComparer 
	{
		private UICommandCollection ownerCollection = null;

		internal VisualRankComparer(UICommandCollection ownerCollection)
		{		
			this.ownerCollection = ownerCollection;
		}

		public int Compare(object x, object y)
		{
			if (x == null || y == null  || x == y)
			{
				return 0;
			}

			UICommand uiCommand1 = (UICommand)x;
			UICommand uiCommand2 = (UICommand)y;

			int p1 = uiCommand1.Position;
			int p2 = uiCommand2.Position;
			int v1 = uiCommand1.VisibleIndex;
			int v2 = uiCommand2.VisibleIndex;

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
						return 1;
					}

					// A placed command whose VisibleIndex is below its Position also sorts after
					// an unplaced command it would otherwise precede. Example: Position 3 and
					// VisibleIndex 1 against an unplaced VisibleIndex 5 compares 3 before 5, but 1
					// < 3, so the result is 1.
					if (result < 0 && v1 < p1)
					{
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

					// When the placed second command's VisibleIndex is below its Position, the
					// unplaced first command is put before it.
					if (result > 0 && v2 < p2)
					{
						return -1;
					}

				}
			}

			if (result == 0)
			{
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
