using System;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// A range of dates, ajx to b inclusive.
	/// </summary>
	internal class CalendarDateRange
	{
		internal DateTime ajx;
		internal DateTime b;

		internal CalendarDateRange(DateTime start, DateTime end)
		{
			this.ajx = start;
			this.b = end;
		}
	}
}
