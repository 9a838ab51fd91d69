/*
 * Sorts UICommand objects by MergeOrder first. Ties go to IsHotKeyOnly, where bool.CompareTo puts
 * false before true, and then to VisibleIndex. The constructor keeps the owning collection in a
 * field.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Internal
{
	internal class CommandRetrieveRankComparer : IComparer 
	{
		private UICommandCollection ownerCollection = null;

		internal CommandRetrieveRankComparer(UICommandCollection ownerCollection)
		{		
			this.ownerCollection = ownerCollection;
		}

		public int Compare(object x, object y)
		{
			// Null arguments and the same reference compare as equal. Any other argument must be a
			// UICommand, or the cast throws.
			if (x == null || y == null || x==y)
			{
				return 0;
			}

			UICommand uiCommand1 = (UICommand)x;
			UICommand uiCommand2 = (UICommand)y;

			int result = 0;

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
