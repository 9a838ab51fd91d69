using System;
using System.Collections;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The grid's context menu. InvalidateMenus marks its items out of date, Refresh up to date;
	/// nothing builds or opens the menu.
	/// </summary>
	internal class GridEXPopupMenu
	{
		private bool valid;

		internal void InvalidateMenus()
		{
			this.valid = false;
		}

		internal void Refresh()
		{
			this.valid = true;
		}
	}

	/// <summary>
	/// The items of a manual filter: the values the filter row offers for a column.
	/// </summary>
	internal class ManualFilterItems
	{
		private IList source;

		internal void SetSource(IList source)
		{
			this.source = source;
		}
	}
}
