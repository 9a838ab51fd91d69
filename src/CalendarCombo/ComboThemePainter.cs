using System.Drawing;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// Painters of the themed (visual styles) parts. There is no theme library under Mono, so each
	/// answers "not painted" and the classic drawing paths run, as on Windows with themes off.
	/// </summary>
	internal class ComboThemePainter
	{
		// Border of the edit box.
		internal static bool DrawBorder(Graphics g, Rectangle rect, bool enabled)
		{
			return false;
		}

		// Check box.
		internal static bool DrawCheckBox(Graphics g, Rectangle rect, bool hot, bool pressed, bool isChecked, bool enabled)
		{
			return false;
		}

		// Drop-down button.
		internal static bool DrawDropDownButton(Graphics g, Rectangle rect, bool hot, bool pressed, bool enabled)
		{
			return false;
		}

		// Spin up button.
		internal static bool DrawSpinUpButton(Graphics g, Rectangle rect, bool hot, bool pressed, bool enabled)
		{
			return false;
		}

		// Spin down button.
		internal static bool DrawSpinDownButton(Graphics g, Rectangle rect, bool hot, bool pressed, bool enabled)
		{
			return false;
		}
	}
}
