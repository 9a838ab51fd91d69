using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// The drop-down calendar of a CalendarCombo: a calendar in a window of its own above the
	/// others, hidden until dropped. Its Today and None buttons raise the combo's events.
	/// </summary>
	internal class CalendarDropDown : Calendar
	{
		private const int WS_CHILD = 0x40000000;
		private const int WS_POPUP = unchecked((int) 0x80000000);
		private const int WS_EX_TOPMOST = 0x00000008;
		private const int WS_EX_TOOLWINDOW = 0x00000080;

		private CalendarCombo calendarCombo;

		internal CalendarDropDown(CalendarCombo calendarCombo)
		{
			this.calendarCombo = calendarCombo;
			this.Visible = false;

			// A window of its own has no parent to dispose it: it goes with its combo.
			calendarCombo.Disposed += delegate { this.Dispose(); };
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.Style &= ~WS_CHILD;
				cp.Style |= WS_POPUP;
				cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_TOPMOST;
				return cp;
			}
		}

		internal override void OnTodayButtonClick()
		{
			this.calendarCombo.RaiseTodayButtonClick();
		}

		internal override void OnNoneButtonClick()
		{
			this.calendarCombo.RaiseNoneButtonClick();
		}
	}
}
