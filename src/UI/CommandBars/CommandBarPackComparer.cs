/*
 * Orders UICommandBar objects for packing: first by PackRow, then by BandLocation and then
 * Location, along X when Horizontal is true and along Y otherwise. There is no CreationOrder
 * tie-break and no reference-equality shortcut, so bars whose keys all match compare as 0.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Item Comparer for the packing of the UICommandBar, so that they may look
	/// ordered in a single row
	/// </summary>
	internal class CommandBarPackComparer : IComparer
	{
		public bool Horizontal = true;
		internal CommandBarPackComparer(bool horizontal)
		{
			this.Horizontal = horizontal;
		}

		#region << IComparer Members >>
		public int Compare(object x, object y)
		{
			// Any argument that is not a UICommandBar, null included, throws
			// InvalidOperationException.
			if (!(x is UICommandBar) || !(y is UICommandBar))
				throw new InvalidOperationException();


			int returnValue = 0;

			#region Ordering
			int c1 = ((UICommandBar)x).PackRow;
			int c2 = ((UICommandBar)y).PackRow;
			returnValue = c1.CompareTo(c2);

			// PackRow decides the order by itself; position along the axis counts only inside one
			// pack row.
			if (returnValue != 0)
				return returnValue;

			if (this.Horizontal)
			{
				c1 = ((UICommandBar)x).BandLocation.X;
				c2 = ((UICommandBar)y).BandLocation.X;
				returnValue = c1.CompareTo(c2);

				if (returnValue == 0)
				{
					c1 = ((UICommandBar)x).Location.X;
					c2 = ((UICommandBar)y).Location.X;
					returnValue = c1.CompareTo(c2);
				}
			}
			else
			{
				c1 = ((UICommandBar)x).BandLocation.Y;
				c2 = ((UICommandBar)y).BandLocation.Y;

				returnValue = c1.CompareTo(c2);
				if (returnValue == 0)
				{
					c1 = ((UICommandBar)x).Location.Y;
					c2 = ((UICommandBar)y).Location.Y;
					returnValue = c1.CompareTo(c2);
				}
			}
			#endregion
			return returnValue;
		}
		#endregion
	}
}
