using System;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock.Internal
{
	/// <summary>
	/// The window calls of the docking code, done through Windows Forms (no user32 under Mono).
	/// </summary>
	internal class NativeMethods
	{
		/// <summary>
		/// Shows the window of the handle without activating it (the only command used, 4).
		/// </summary>
		internal static bool ShowWindow(IntPtr hWnd, short cmdShow)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
			{
				return false;
			}
			bool wasVisible = control.Visible;
			control.Visible = true;
			return wasVisible;
		}
	}
}
