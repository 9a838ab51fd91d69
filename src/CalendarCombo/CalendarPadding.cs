/*
 * Spacing values for the calendar layout: 1 on each edge, 5 for gaps.
 */
namespace Janus.Windows.CalendarCombo
{
	internal class CalendarPadding
	{
		public int Left = 1;

		public int Top = 1;

		public int Right = 1;

		public int Bottom = 1;

		public int HorizontalGap = 5;

		public int VerticalGap = 5;

		internal CalendarPadding()
		{
		}
	}
}
