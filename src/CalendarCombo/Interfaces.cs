using System.Drawing;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// The owner of a ControlStyle: it gives the flat border pen and is told when the style changes.
	/// </summary>
	internal interface IControlStyleOwner
	{
		Pen FlatBorderPen { get; }

		CalendarCombo CalendarCombo { get; }

		void OnControlStyleChanged();
	}

	/// <summary>
	/// The owner of a drop-down calendar: told when the list hides, cancelled or with a pick.
	/// </summary>
	internal interface ICalendarDropDownOwner
	{
		void OnDropListHide(bool cancel);
	}

	/// <summary>
	/// The owner of a CalendarFormatStyle.
	/// </summary>
	internal interface ICalendarFormatStyleOwner
	{
		Calendar Calendar { get; }
	}
}
