using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX.EditControls.Calendar
{
    internal partial class CalendarControl
    {
        public CalendarControl()
        {
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            dayNames = new string[7];
            scrollButtons = new Rectangle[2];
            months = new CalendarMonth[0, 0];
            firstDayOfWeek = DaysOfWeekEnum.Default;
            selectionStyle = SelectionStyleEnum.Single;
            maxSelectionCount = 7;
            scrollMonths = 1;
            todayText = "";
            noneText = "";
            showTodayBorder = true;
            todayBorderColor = Color.Red;
            selectedDate = DateTime.Today;
            InitializeComponent();
            InitializeDefaults();
            firstMonth = new DateTime(firstMonth.Year, firstMonth.Month, 1);
            Controls.Add(monthPicker);
            Measure();
            FitMonthPanels();
            LayOutMonths();
        }

        /// <summary>
        /// Shows from the month of date on: the first panel takes that month.
        /// </summary>
        public void SetFirstMonth(DateTime date)
        {
            firstMonth = new DateTime(date.Year, date.Month, 1);
            LayOutMonths();
        }

        /// <summary>
        /// Lays out the month panels from firstMonth, each panel one month on, with the scroll
        /// arrows at the ends of the headers and the Today and None buttons (shown when they have
        /// a text) under the days. The selection and the marked dates are put on the new days.
        /// </summary>
        protected internal void LayOutMonths()
        {
            int rows = Math.Max(1, monthRows);
            int columns = Math.Max(1, monthColumns);
            Size monthSize = monthLayout.DayAreaSize;
            DayOfWeek firstDay = firstDayOfWeek == DaysOfWeekEnum.Default ? GridUtilities.GetCurrentCulture().DateTimeFormat.FirstDayOfWeek : (DayOfWeek)firstDayOfWeek;
            months = new CalendarMonth[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    CalendarMonth month = new CalendarMonth();
                    Point origin = new Point(column * monthSize.Width, row * monthSize.Height);
                    Rectangle header = monthLayout.Bounds;
                    header.Offset(origin);
                    month.Bounds = header;
                    month.LayOut(dayWidth, dayHeight, marginWidth, origin);
                    month.Offset = row * columns + column;
                    month.SetMonth(firstMonth.AddMonths(month.Offset), firstDay);
                    months[row, column] = month;
                }
            }
            Rectangle firstHeader = months[0, 0].Bounds;
            Rectangle lastHeader = months[0, columns - 1].Bounds;
            scrollButtons[0] = new Rectangle(firstHeader.Left, firstHeader.Top, firstHeader.Height, firstHeader.Height);
            scrollButtons[1] = new Rectangle(lastHeader.Right - lastHeader.Height, lastHeader.Top, lastHeader.Height, lastHeader.Height);
            displayRange = new DateRange(months[0, 0].Coverage.GetStart(), months[rows - 1, columns - 1].Coverage.GetEnd());

            // The buttons sit side by side, centred under the days of the first panel.
            Rectangle lastWeek = months[0, 0].GetDay(5, 0).Bounds;
            int top = lastWeek.Bottom + 5;
            int height = dayHeight + 4;
            int todayWidth = todayText.Length > 0 ? TextRenderer.MeasureText(todayText, headerFont).Width + 12 : 0;
            int noneWidth = noneText.Length > 0 ? TextRenderer.MeasureText(noneText, headerFont).Width + 12 : 0;
            int gap = todayWidth > 0 && noneWidth > 0 ? 6 : 0;
            int left = (monthSize.Width - todayWidth - gap - noneWidth) / 2;
            todayButton.Bounds = new Rectangle(left, top, todayWidth, height);
            todayButton.Visible = todayWidth > 0;
            todayButton.Enabled = true;
            noneButton.Bounds = new Rectangle(left + todayWidth + gap, top, noneWidth, height);
            noneButton.Visible = noneWidth > 0;
            noneButton.Enabled = true;

            if (selectionRange.GetStart() != null && selectionRange.GetEnd() != null)
            {
                for (DateTime date = (DateTime)selectionRange.GetStart(); GridUtilities.CompareDates(date, selectionRange.GetEnd()) <= 0; date = date.AddDays(1))
                {
                    CalendarDay day = GetDayForDate(date);
                    if (day != null)
                    {
                        day.Selected = true;
                    }
                }
            }
            MarkDates();
            InvalidateAll();
        }

        /// <summary>
        /// Marks the days of the marked dates, primary and secondary, bold.
        /// </summary>
        protected internal void MarkDates()
        {
            foreach (CalendarMonth month in months)
            {
                for (int row = 0; row < 6; row++)
                {
                    for (int column = 0; column < 7; column++)
                    {
                        CalendarDay day = month.GetDay(row, column);
                        day.Bold = IsMarked(markedDates, day.Date) || IsMarked(secondaryMarkedDates, day.Date);
                    }
                }
            }
        }

        private static bool IsMarked(DateTime[] dates, DateTime day)
        {
            if (dates != null)
            {
                foreach (DateTime date in dates)
                {
                    if (date.Date == day.Date)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private Brush trailingBrush;

        /// <summary>
        /// The brush of the days of the months around the shown one, in the colour GetTrailingForeColor() gives.
        /// </summary>
        private Brush TrailingBrush
        {
            get
            {
                if (trailingBrush == null || ((SolidBrush)trailingBrush).Color != trailingForeColor)
                {
                    if (trailingBrush != null)
                    {
                        trailingBrush.Dispose();
                    }
                    trailingBrush = new SolidBrush(trailingForeColor);
                }
                return trailingBrush;
            }
        }

        /// <summary>
        /// Lays the panels out again when force is set or when their count no longer fits the
        /// size of the calendar.
        /// </summary>
        private void RefitMonthPanels(bool force)
        {
            if (force || months.GetLength(0) != Math.Max(1, monthRows) || months.GetLength(1) != Math.Max(1, monthColumns))
            {
                LayOutMonths();
            }
        }
    }
}
