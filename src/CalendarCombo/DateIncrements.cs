namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// The steps of the up-down buttons, keys and wheel in years, months, days, hours, minutes
	/// and seconds.
	/// </summary>
	internal class DateIncrements
	{
		internal int year = 1;
		internal int month = 1;
		internal int day = 1;
		internal int hour = 1;
		internal int minute = 5;
		internal int second = 5;
	}
}
