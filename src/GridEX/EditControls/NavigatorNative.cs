using System;
using System.Drawing;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// The theme calls of the record navigator. No theme library is open here: OpenThemeData
	/// answers no theme (a zero handle) and drawing with it does nothing, as on Windows with themes
	/// off; the navigator then paints classic.
	/// </summary>
	internal class UnsafeNativeMethods
	{
		private UnsafeNativeMethods()
		{
		}

		internal struct RECT
		{
			internal int left;

			internal int top;

			internal int right;

			internal int bottom;

			internal static RECT FromRectangle(Rectangle r)
			{
				RECT rect;
				rect.left = r.Left;
				rect.top = r.Top;
				rect.right = r.Right;
				rect.bottom = r.Bottom;
				return rect;
			}
		}

		internal static IntPtr OpenThemeData(IntPtr hWnd, string classList)
		{
			return IntPtr.Zero;
		}

		internal static int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int partId, int stateId, RECT rect, RECT clipRect)
		{
			return hTheme == IntPtr.Zero ? -1 : 0;
		}

		internal static int CloseThemeData(ref IntPtr hTheme)
		{
			hTheme = IntPtr.Zero;
			return 0;
		}
	}
}

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The grid's glyph images.
	/// </summary>
	internal class GridEXImageCollection
	{
		private GridEXImageCollection()
		{
		}

		/// <summary>
		/// Whether the flat (visual style) glyph images may be used: they need a theme, and none is
		/// open here.
		/// </summary>
		internal static bool AllowFlatImages()
		{
			return false;
		}
	}
}
