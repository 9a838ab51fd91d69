using System;
using System.Drawing;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// Shared drawing resources of the grid; they belong to the system and are not disposed.
	/// </summary>
	internal static class PaintResources
	{
		/// <summary>
		/// The brush of info texts (empty grid, new row and filter row hints).
		/// </summary>
		internal static Brush GetInfoTextBrush()
		{
			return SystemBrushes.GrayText;
		}
	}
}
