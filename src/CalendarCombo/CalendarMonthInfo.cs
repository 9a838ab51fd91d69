/*
 * Holds the layout and day cells for one displayed month. Seven day headers and a 6 × 7 grid of
 * CalendarDay objects are created once and reused. SetGrid records the geometry and the 42-day
 * span starting at the first grid date. GetDay maps a date to its cell by day offset, and HitTest
 * maps a point to its cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
	internal class CalendarMonthInfo
	{
		private DateTime firstGridDate;

		private int index;

		private int month;

		private bool showPrevious = false;

		private bool showNext = false;

		private int year;

		private DateTime startDate;

		private DateTime endDate;

		private Rectangle bounds;

		private CalendarDay[] dayHeaders;

		private CalendarDay[,] days;

		private Size monthSize;

		private CalendarDateRange dateRange;

		private Rectangle headerBounds;

		private Rectangle daysBounds;

		private Size dayCellSize;

		/// <summary>
		/// Cells are filled column by column, but every header and grid slot holds its own
		/// CalendarDay.
		/// </summary>
		internal CalendarMonthInfo()
		{
			this.dayHeaders = new CalendarDay[7];
			this.days = new CalendarDay[6, 7];
			for (int i = 0; i < 7; i++)
			{
				this.dayHeaders[i] = new CalendarDay();
				for (int j = 0; j < 6; j++)
				{
					this.days[j, i] = new CalendarDay();
				}
			}
		}

		internal int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		internal int Month
		{
			get
			{
				return this.month;
			}
			set
			{
				this.month = value;
			}
		}

		public bool ShowPrevious
		{
			get
			{
				return this.showPrevious;
			}
			set
			{
				this.showPrevious = value;
			}
		}

		public bool ShowNext
		{
			get
			{
				return this.showNext;
			}
			set
			{
				this.showNext = value;
			}
		}

		internal int Year
		{
			get
			{
				return this.year;
			}
			set
			{
				this.year = value;
			}
		}

		internal DateTime StartDate
		{
			get
			{
				return this.startDate;
			}
			set
			{
				this.startDate = value;
			}
		}

		internal DateTime EndDate
		{
			get
			{
				return this.endDate;
			}
			set
			{
				this.endDate = value;
			}
		}

		/// <summary>
		/// Year and month must already form a valid date, or the DateTime constructor throws.
		/// </summary>
		internal string MonthName
		{
			get
			{
				DateTime value = new DateTime(this.year, this.month, 1);
				return value.ToString("MMMM", Application.CurrentCulture);
			}
		}

		internal Rectangle Bounds
		{
			get
			{
				return this.bounds;
			}
			set
			{
				this.bounds = value;
			}
		}

		internal CalendarDay GetDayHeader(int column)
		{
			return this.dayHeaders[column];
		}

		internal CalendarDay GetDay(int row, int column)
		{
			return this.days[row, column];
		}

		internal Size MonthSize
		{
			get
			{
				return this.monthSize;
			}
			set
			{
				this.monthSize = value;
			}
		}

		internal CalendarDateRange DateRange
		{
			get
			{
				return this.dateRange;
			}
		}

		internal Rectangle HeaderBounds
		{
			get
			{
				return this.headerBounds;
			}
		}

		internal Rectangle DaysBounds
		{
			get
			{
				return this.daysBounds;
			}
		}

		/// <summary>
		/// The range end is firstGridDate plus 41 days, so the 42 grid cells are covered
		/// inclusively.
		/// </summary>
		internal void SetGrid(Rectangle headerBounds, Rectangle daysBounds, Size dayCellSize, DateTime firstGridDate)
		{
			this.headerBounds = headerBounds;
			this.daysBounds = daysBounds;
			this.dayCellSize = dayCellSize;
			this.firstGridDate = firstGridDate;
			this.dateRange = new CalendarDateRange(firstGridDate, firstGridDate.AddDays(41));
		}

		/// <summary>
		/// Dates outside the grid range give null. The offset becomes row offset / 7 and column
		/// offset % 7; for example, a grid starting on 29 March puts 2 April at offset 4, which is
		/// row 0, column 4.
		/// </summary>
		internal CalendarDay GetDay(DateTime date)
		{
			CalendarDay result;
			if (date >= this.dateRange.start && date <= this.dateRange.end)
			{
				int dayIndex;
				if (date.Month == this.firstGridDate.Month)
				{
					// Within the first grid date's month, the offset is simply the difference in
					// day numbers.
					dayIndex = date.Day - this.firstGridDate.Day;
				}
				else
				{
					DateTime date1 = date.Date;
					DateTime date2 = this.firstGridDate.Date;
					dayIndex = date1.Subtract(date2).Days;
				}
				int i = dayIndex / 7;
				int j = dayIndex % 7;
				result = this.days[i, j];
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// The grid area runs from cell (0,0)'s top-left to cell (5,6)'s bottom-right. Row and
		/// column come from integer division by the cell size; for example, an offset of (45, 40)
		/// with 20 × 18 cells gives column 2, row 2.
		/// </summary>
		internal CalendarDay HitTest(int x, int y, bool snapToMonth)
		{
			CalendarDay result;
			if (y < this.days[0, 0].Bounds.Top || y > this.days[5, 6].Bounds.Bottom)
			{
				result = null;
			}
			else
			{
				if (x < this.days[0, 0].Bounds.Left || x > this.days[5, 6].Bounds.Right)
				{
					result = null;
				}
				else
				{
					x -= this.days[0, 0].Bounds.Left;
					y -= this.days[0, 0].Bounds.Top;
					int row = y / this.dayCellSize.Height;
					int column = x / this.dayCellSize.Width;
					CalendarDay day = this.days[row, column];
					if (day.ValueIsValid || !snapToMonth)
					{
						result = day;
					}
					else
					{
						// When snapping, a click on an invalid cell in the first row moves right
						// to the first valid day, and in later rows it moves left, wrapping to the
						// end of the previous row.
						int nextColumn = column;
						if (row == 0)
						{
							while (!day.ValueIsValid)
							{
								day = this.days[row, nextColumn];
								nextColumn++;
							}
						}
						else
						{
							while (!day.ValueIsValid)
							{
								day = this.days[row, nextColumn];
								nextColumn--;
								if (nextColumn < 0)
								{
									row--;
									nextColumn = 6;
								}
							}
						}
						result = day;
					}
				}
			}
			return result;
		}
	}
}
