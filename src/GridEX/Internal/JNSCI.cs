using System;
using System.Collections;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// A list of laid-out rows (JNSCJ) in display order.
	/// </summary>
	internal class JNSCI : ArrayList
	{
		internal int GetCount()
		{
			return this.Count;
		}

		internal JNSCJ GetRow(int index)
		{
			return (JNSCJ)this[index];
		}

		/// <summary>
		/// The number of rows laid out.
		/// </summary>
		internal int c()
		{
			return this.Count;
		}
	}
}
