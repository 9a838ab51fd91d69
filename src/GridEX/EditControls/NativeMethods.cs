using System;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The window calls of the edit controls, done through Windows Forms (no user32 here).
	/// </summary>
	internal class NativeMethods
	{
		private NativeMethods()
		{
		}

		/// <summary>
		/// SendMessage. Only EM_SETSEL (177) is sent: it selects from wParam to lParam.
		/// </summary>
		internal static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			TextBoxBase textBox = Control.FromHandle(hWnd) as TextBoxBase;
			if (msg == 177 && textBox != null)
			{
				int start = wParam.ToInt32();
				int end = lParam.ToInt32();
				if (start < 0)
				{
					textBox.SelectionLength = 0;
				}
				else
				{
					if (end < 0 || end > textBox.TextLength)
					{
						end = textBox.TextLength;
					}
					textBox.Select(Math.Min(start, end), Math.Abs(end - start));
				}
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// SetParent: moves the window of hWnd under hWndNewParent, or makes it a window of its
		/// own when that is zero. Returns the handle of the former parent.
		/// </summary>
		internal static IntPtr SetParent(IntPtr hWnd, IntPtr hWndNewParent)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
			{
				return IntPtr.Zero;
			}
			IntPtr previous = control.Parent != null ? control.Parent.Handle : IntPtr.Zero;
			control.Parent = hWndNewParent == IntPtr.Zero ? null : Control.FromHandle(hWndNewParent);
			return previous;
		}

		/// <summary>
		/// SetWindowPos. Flag 1 keeps the size, 2 the place, 0x40 shows the window and 0x80 hides
		/// it; -1 as hWndInsertAfter puts the window on top.
		/// </summary>
		internal static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
			{
				return false;
			}
			if ((flags & 2) == 0)
			{
				control.Location = new System.Drawing.Point(x, y);
			}
			if ((flags & 1) == 0)
			{
				control.Size = new System.Drawing.Size(cx, cy);
			}
			if (hWndInsertAfter == new IntPtr(-1))
			{
				control.BringToFront();
			}
			if ((flags & 0x40) != 0)
			{
				control.Visible = true;
			}
			else if ((flags & 0x80) != 0)
			{
				control.Visible = false;
			}
			return true;
		}
	}
}
