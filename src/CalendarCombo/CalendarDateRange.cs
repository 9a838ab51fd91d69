using System;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// A range of dates, start to end inclusive.
	/// </summary>
	internal class CalendarDateRange
	{
		internal DateTime start;
		internal DateTime end;

		internal CalendarDateRange(DateTime start, DateTime end)
		{
			this.start = start;
			this.end = end;
		}
	}
}
