using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock.Internal
{
	internal class ControlHelper
	{
		/// <summary>
		/// The form that holds the control (the one whose focus decides the hover).
		/// </summary>
		internal static Control GetActiveControl(Control control)
		{
			return control.FindForm();
		}

		/// <summary>
		/// The floating window that holds the panel, if any.
		/// </summary>
		internal static UIFloatingWindow GetFloatingForm(Control panel)
		{
			return panel.FindForm() as UIFloatingWindow;
		}
	}

	/// <summary>
	/// Draws and erases the splitter outline while a splitter is dragged: drawing the same
	/// rectangle twice restores the screen.
	/// </summary>
	internal class SplitterOutline
	{
		internal static void a(Rectangle bounds, int size)
		{
			if (bounds.Width <= 0 || bounds.Height <= 0)
			{
				return;
			}
			try
			{
				ControlPaint.FillReversibleRectangle(bounds, Color.Black);
			}
			catch (NotImplementedException)
			{
			}
		}
	}
}
