using System;
using System.Collections;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// A list of laid-out rows (JNSCJ) in display order.
	/// </summary>
	internal class JNSCI : ArrayList
	{
		internal JNSCJ GetRow(int index)
		{
			return (JNSCJ)this[index];
		}
	}
}
