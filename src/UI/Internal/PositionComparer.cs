/*
 * Sorts UICommand objects by Position, where -1 means unplaced and VisibleIndex stands in for the
 * unplaced side when the other command has a Position. Ties, including two unplaced commands, go
 * to h() when both values are non-negative, then to VisibleIndex.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Internal
{
	internal class PositionComparer : IComparer 
	{
		private UICommandCollection ownerCollection = null;

		internal PositionComparer(UICommandCollection ownerCollection)
		{		
			this.ownerCollection = ownerCollection;
		}

		public int Compare(object x, object y)
		{
			if (x == null || y == null)
			{
				return 0;
			}

			UICommand uiCommand1 = (UICommand)x;
			UICommand uiCommand2 = (UICommand)y;

			int p1 = uiCommand1.Position;
			int p2 = uiCommand2.Position;

			int result = 0;

			// Example: Position 2 against an unplaced command with VisibleIndex 5 gives
			// 2.CompareTo(5), so -1.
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
				}
			}
			else
			{
				if (p2 != -1)
				{
					result = uiCommand1.VisibleIndex.CompareTo(p2);
				}
			}

			if (result == 0)
			{
				if (uiCommand1.h() >=0 && uiCommand2.h()>=0)
					result = uiCommand1.h().CompareTo(uiCommand2.h());
				if (result == 0)
					result = uiCommand1.VisibleIndex.CompareTo(uiCommand2.VisibleIndex);
			}

			return result;
		}
	}

}
