using System;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// Base of the groups and items: gives each one an identifier, unique in the process, that the
	/// control compares to know when the mouse has moved onto another group or item.
	/// </summary>
	public class PRIREREL
	{
		private static int lastId = 0;

		private int id;

		public PRIREREL()
		{
			this.id = System.Threading.Interlocked.Increment(ref lastId);
		}

		internal int Id
		{
			get { return this.id; }
		}
	}
}
