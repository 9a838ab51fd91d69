namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// The steps of the up-down buttons, keys and wheel: a years, b months, c days, d hours,
	/// e minutes, f seconds.
	/// </summary>
	internal class DateIncrements
	{
		internal int a = 1;
		internal int b = 1;
		internal int c = 1;
		internal int d = 1;
		internal int e = 5;
		internal int f = 5;
	}
}
