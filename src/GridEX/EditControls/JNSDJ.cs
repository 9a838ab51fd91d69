using System;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The window calls of the edit controls, done through Windows Forms (no user32 here).
	/// </summary>
	internal class JNSDJ
	{
		private JNSDJ()
		{
		}

		/// <summary>
		/// SendMessage. Only EM_SETSEL (177) is sent: it selects from wParam to lParam.
		/// </summary>
		internal static IntPtr a(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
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
	}
}
