using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// A panel laid over the whole client area of its owner; the owner shows it only while its
	/// state (vk) is not zero.
	/// </summary>
	internal class OverlayPanel : Control
	{
		internal int vk;

		internal OverlayPanel(Control owner)
		{
			this.Visible = false;
			this.BackColor = owner.BackColor;
		}
	}

	/// <summary>
	/// Moves the keyboard focus.
	/// </summary>
	internal static class TabStops
	{
		internal static void SelectControl(Control control)
		{
			if (control != null && control.CanSelect)
				control.Select();
		}
	}
}
