using System;
using System.Collections;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// A list of laid-out rows (LayoutRow) in display order.
	/// </summary>
	internal class LayoutRowList : ArrayList
	{
		internal LayoutRow GetRow(int index)
		{
			return (LayoutRow)this[index];
		}
	}
}
