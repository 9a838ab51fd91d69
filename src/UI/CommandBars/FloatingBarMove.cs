using System.Drawing;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// A move of a floating bar's window with the mouse (as after a menu was torn off into the bar).
	/// </summary>
	internal class FloatingBarMove
	{
		private UICommandBar bar;
		private ResizeMode mode;
		private Point start;
		// The popup the bar was torn off from.
		internal UIContextMenuPopup sourcePopup;
		// The screen area of the grip the move started on.
		internal Rectangle gripBounds;
		// Where the mouse holds the window, from its top-left corner.
		internal Point mouseOffset;

		internal FloatingBarMove(UICommandBar bar, ResizeMode mode, Point start, Point offset)
		{
			this.bar = bar;
			this.mode = mode;
			this.start = start;
			mouseOffset = offset;
		}
	}
}
