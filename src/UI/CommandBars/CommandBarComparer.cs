/*
 * Orders UICommandBar objects for sorting. The first key is the merged row and location, used only
 * when CompareMergedValues is set. Next come RowIndex when CompareByRow is set, then the band
 * position and the bar position along X or Y, and last CreationOrder. The public flags are read on
 * every call, so they must be set before a sort starts. CompareMerged settles the order only when
 * it returns nonzero; a tie falls through to the live values. An argument that is not a
 * UICommandBar throws InvalidOperationException.
 */
using System;
using System.Collections;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Compres UICommandBars w.r.t their rowindex, X or T coordinates.
	/// </summary>
	internal class CommandBarComparer : IComparer
	{
		/// <summary>
		/// When true, Compare asks CompareMerged first and uses the live row and position values
		/// only on a tie.
		/// </summary>
		public bool CompareMergedValues = false;

		public bool CompareByRow = false;
		/// <summary>
		/// Chooses the X axis when true and the Y axis when false, in both Compare and
		/// CompareMerged.
		/// </summary>
		public bool Horizontal = true;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="compareByRow"></param>
		internal CommandBarComparer(bool compareByRow)
		{
			this.CompareByRow = compareByRow;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="compareByRow"></param>
		/// <param name="compareMergedValues"></param>
		internal CommandBarComparer(bool compareByRow, bool compareMergedValues)
		{
			this.CompareByRow = compareByRow;
			CompareMergedValues = compareMergedValues;
		}

		#region << IComparer Members >>
		public int Compare(object x, object y)
		{
			// Reference equality is checked before the type check, so Compare(null, null) returns
			// 0 instead of throwing.
			if (x == y)
				return 0;

			if (!(x is UICommandBar) || !(y is UICommandBar))
				throw new InvalidOperationException();

			int kkResult;
			if (CompareMergedValues)
			{
				kkResult = CompareMerged(x, y);
				if (kkResult != 0)
					return kkResult;
			}

			int returnValue = 0;
			UICommandBar xc = (UICommandBar)x;
			UICommandBar yc = (UICommandBar)y;

			#region Vertical Ordering

			int c1, c2;
			if (this.CompareByRow)
			{
				c1 = xc.RowIndex;
				c2 = yc.RowIndex;
				returnValue = c1.CompareTo(c2);

				if (returnValue != 0)
					return returnValue;
			}
			#endregion

			#region Horizontal Ordering
			if (Horizontal)
			{
				// Band position is the main axis key; the bar's own Location only breaks ties
				// between bars at the same band position.
				c1 = xc.BandLocation.X;
				c2 = yc.BandLocation.X;

				returnValue = c1.CompareTo(c2);
				if (returnValue == 0)
				{
					c1 = xc.Location.X;
					c2 = yc.Location.X;
					returnValue = c1.CompareTo(c2);
				}
			}
			else
			{
				c1 = xc.BandLocation.Y;
				c2 = yc.BandLocation.Y;

				returnValue = c1.CompareTo(c2);
				if (returnValue == 0)
				{
					c1 = xc.Location.Y;
					c2 = yc.Location.Y;
					returnValue = c1.CompareTo(c2);
				}
			}
			#endregion

			// CreationOrder is the last tie-breaker, so two distinct bars compare equal only when
			// their CreationOrder also matches.
			if (returnValue == 0)
			{
				int ix = xc.CreationOrder;
				int iy = yc.CreationOrder;

				returnValue = ix.CompareTo(iy);
			}

			return returnValue;
		}

		/// <summary>
		/// Compares the merged row and location values of two command bars
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public int CompareMerged(object x, object y)
		{
			UICommandBar xc = (UICommandBar)x;
			UICommandBar yc = (UICommandBar)y;

			int returnValue = 0;

			#region Vertical Ordering
			int c1, c2;
			if (this.CompareByRow)
			{
				c1 = xc.MergeRowOrder;
				c2 = yc.MergeRowOrder;
				// A negative MergeRowOrder on either bar skips the row key for that pair; for
				// example, -1 against 2 goes straight on to the merge location.
				if (c1 >= 0 && c2 >= 0)
				{
					returnValue = c1.CompareTo(c2);

					if (returnValue != 0)
						return returnValue;
				}
			}
			#endregion

			#region Horizontal Ordering
			if (Horizontal)
			{
				c1 = xc.MergeLocation.X;
				c2 = yc.MergeLocation.X;

				returnValue = c1.CompareTo(c2);
			}
			else
			{
				c1 = xc.MergeLocation.Y;
				c2 = yc.MergeLocation.Y;

				returnValue = c1.CompareTo(c2);
			}

			// Ties are broken with bool.CompareTo, so a bar that is not an MDI container sorts
			// before one that is.
			if (returnValue == 0)
			{
				bool b1 = xc.IsMdiContainer;
				bool b2 = yc.IsMdiContainer;
				returnValue = b1.CompareTo(b2);
			}
			#endregion

			if (returnValue == 0)
			{
				int ix = xc.CreationOrder;
				int iy = yc.CreationOrder;
				returnValue = ix.CompareTo(iy);
			}

			return returnValue;
		}
		#endregion
	}
}
