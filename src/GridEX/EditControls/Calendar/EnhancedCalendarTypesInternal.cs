/*
 * Holds the model behind a month calendar and a pop-up month chooser. CalendarMonth keeps a
 * six-by-seven grid of CalendarDay cells plus seven header cells. SetMonth fills in the cells'
 * dates and LayOut gives them their rectangles; GetDay, HitTest and Coverage read what those two
 * wrote, so both must have run first. MonthPicker is a control showing seven consecutive months:
 * PerformShow turns it into a topmost window, mouse movement selects or scrolls months, and
 * releasing the mouse closes it and passes the selection to OwnerCalendar.OnMonthPicked. DateRange
 * stores two dates as objects, and DateSelectedEventArgs carries one chosen date.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX.EditControls.Calendar
{
    /// <summary>
    /// Each end is either null or a boxed DateTime. The constructor accepts any object; only the
    /// setters check the type. Because this is a struct, a copy obtained through a property is
    /// independent, so calling SetStart on it leaves the original unchanged.
    /// </summary>
    internal struct DateRange
    {
        private object _Start;
        private object _End;

        public DateRange(object Start, object End)
        {
            _Start = Start;
            _End = End;
        }

        public object GetStart()
        {
            return _Start;
        }

        public void SetStart(object value)
        {
              // Anything other than null or a DateTime raises ArgumentException and leaves the
              // stored value as it was.
              if (value != null && !(value is DateTime))
                    throw new ArgumentException();
                _Start = value;
        }

        public object GetEnd()
        {
            return _End;
        }

        public void SetEnd(object value)
        {
              // Same type rule as SetStart.
              if (value != null && !(value is DateTime))
                    throw new ArgumentException();
                _End = value;
        }
    }

    internal class CalendarMonth
    {
        /// <summary>
        /// First and last shown dates, rebuilt by SetMonth; until then both ends are null.
        /// </summary>
        private DateRange _coverage;
        /// <summary>
        /// The date in the top-left cell, not the first of the month; GetDay measures offsets from
        /// it.
        /// </summary>
        private DateTime _month;
        private int _year;
        /// <summary>
        /// Number of the shown month, 1 to 12; cells from any other month are marked Trailing.
        /// </summary>
        private int _month_number;
        private int _offset;
        private CalendarButton _appearance;
        /// <summary>
        /// One day-name header cell per column, placed by LayOut above the week rows.
        /// </summary>
        private CalendarDay[] _weeksbars;
        /// <summary>
        /// Indexed [week row, weekday column].
        /// </summary>
        private CalendarDay[,] _days;
        private Size _dayAreaSize;
        /// <summary>
        /// Size of a single cell, saved by LayOut and used by HitTest to turn a point into row and
        /// column.
        /// </summary>
        private Size _dayAreaSize2;

        internal CalendarMonth()
        {
            // All cells are created once here and then reused. SetMonth and LayOut only change
            // their properties, so a reference returned by GetDay still points into the grid after
            // the month changes.
            this._weeksbars = new CalendarDay[7];
            this._days = new CalendarDay[6, 7];

            for (int j = 0; j < 7; j++)
            {
                this._weeksbars[j] = new CalendarDay();
                for (int i = 0; i < 6; i++)
                    this._days[i, j] = new CalendarDay();
            }
            this._appearance.Visible = true;
            this._appearance.Enabled = true;
        }

        internal int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        internal int Month
        {
            get { return _month_number; }
            set { _month_number = value; }
        }

        internal int Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        internal string Title
        {
            get
            {
                // Built from Year and Month, so the defaults of zero make this DateTime
                // constructor throw until valid values are set.
                DateTime date = new DateTime(_year, _month_number, 1);
                return date.ToString(GridEXCulture.MonthNameColumnFormat, GridEXCulture.Calendar);
            }
        }

        internal CalendarButton Appearance
        {
            get { return _appearance; }
        }

        internal Rectangle Bounds
        {
            get { return _appearance.Bounds; }
            set { _appearance.Bounds = value; }
        }

        internal CalendarDay GetWeekBar(int index)
        {
            return _weeksbars[index];
        }

        internal CalendarDay GetDay(int row, int column)
        {
            return this._days[row, column];
        }

        /// <summary>
        /// Gets the size of the day area.
        /// </summary>
        /// <value>The size of the day area.</value>
        internal Size DayAreaSize
        {
            get { return _dayAreaSize; }
            set { _dayAreaSize = value; }
        }

        /// <summary>
        /// The comparison is strict against both ends, so the first and last shown dates count as
        /// unavailable here, while GetDay accepts them. Null is never available.
        /// </summary>
        internal bool IsAvailable(object date)
        {
            if (date == null)
                return false;
            if (GridUtilities.CompareDates(date, _coverage.GetStart()) > 0 && GridUtilities.CompareDates(date, _coverage.GetEnd()) < 0)
                return true;
            return false;
        }

        internal DateRange Coverage
        {
            get { return _coverage; }
        }

        /// <summary>
        /// Worked example: if the top-left cell is 29 March and the date is 2 April, the months
        /// differ and the subtraction gives 4, so row 0, column 4. For 31 March the day numbers
        /// give 31 - 29 = 2, so row 0, column 2. Dates outside the coverage, and anything that is
        /// not a DateTime, give null.
        /// </summary>
        internal CalendarDay GetDay(object date)
        {
            if (date is DateTime && (GridUtilities.CompareDates(date, _coverage.GetStart()) >= 0 && GridUtilities.CompareDates(date, _coverage.GetEnd()) <= 0))
            {
                DateTime day = (DateTime)date;
                int row;
                // When both dates are in the same month, subtracting day numbers equals the day
                // difference. Across a month boundary the full date subtraction is needed, and it
                // also drops any time of day.
                if (day.Month == this._month.Month)
                    row = day.Day - this._month.Day;
                else
                    row = day.Date.Subtract(this._month.Date).Days;
                // The offset runs across each week row in order, so dividing by 7 gives the week
                // and the remainder gives the weekday column.
                int rowIndex = row / 7;
                int columnIndex = row % 7;

                return this._days[rowIndex, columnIndex];
            }

            return null;
        }

        /// <summary>
        /// Lays the month out from origin: under the header (Bounds) a row of day names, then six
        /// weeks of day cells, then room for the Today and None buttons. Both side margins are
        /// marginWidth wide.
        /// </summary>
        internal void LayOut(int dayWidth, int dayHeight, int marginWidth, Point origin)
        {
            // The header rectangle (Bounds) must already be set, because the rows start two pixels
            // below its bottom.
            int left = origin.X + marginWidth + 1;
            int top = this.Bounds.Bottom + 2;
            for (int j = 0; j < 7; j++)
            {
                this._weeksbars[j].Bounds = new Rectangle(left + j * dayWidth, top, dayWidth, dayHeight);
                this._weeksbars[j].DayBar = true;
                for (int i = 0; i < 6; i++)
                    this._days[i, j].Bounds = new Rectangle(left + j * dayWidth, top + (i + 1) * dayHeight, dayWidth, dayHeight);
            }
            this._dayAreaSize2 = new Size(dayWidth, dayHeight);
            // Seven rows, the day names plus six weeks, followed by one more row height and 12
            // pixels for the buttons.
            int bottom = top + 7 * dayHeight + 4 + dayHeight + 8;
            // Example: a day width of 20 and a margin of 5 give a width of 5 * 2 + 20 * 7 + 2 =
            // 152.
            this._dayAreaSize = new Size(marginWidth * 2 + dayWidth * 7 + 2, bottom - origin.Y);
        }

        /// <summary>
        /// Shows the month of date, its weeks starting on firstDayOfWeek: the days of the month and
        /// the trailing days of the months around it that fill the six weeks.
        /// </summary>
        internal void SetMonth(DateTime date, DayOfWeek firstDayOfWeek)
        {
            this._year = date.Year;
            this._month_number = date.Month;
            DateTime first = new DateTime(date.Year, date.Month, 1);
            // Number of days shown before the 1st. Example: the month starts on a Wednesday (3)
            // and weeks start on Sunday (0), so (3 - 0 + 7) % 7 = 3 and the grid opens three days
            // earlier.
            int lead = ((int)first.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
            // The first day shown is a whole week before when the month starts the week, so
            // trailing days show on both sides.
            if (lead == 0 && first > DateTime.MinValue.AddDays(7))
                lead = 7;
            // Near DateTime.MinValue there may be no earlier days, so the grid then starts on the
            // 1st itself rather than going below the minimum.
            DateTime day = first >= DateTime.MinValue.AddDays(lead) ? first.AddDays(-lead) : first;
            this._month = day;
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    CalendarDay cell = this._days[i, j];
                    cell.Date = day;
                    cell.Text = day.Day.ToString(GridEXCulture.Calendar);
                    // Trailing is compared with the shown month number, not with the first cell's
                    // month, because the first cell usually falls in the previous month.
                    cell.Trailing = day.Month != this._month_number;
                    cell.Visible = true;
                    cell.Selected = false;
                    cell.Bold = false;
                    // Every cell advances the date except the last one, so [5,6] holds the 42nd
                    // date counted from [0,0].
                    if (i < 5 || j < 6)
                    {
                        // At the last representable day the inner loop stops. The rest of that row
                        // keeps its earlier contents, and any later rows repeat the same date.
                        if (day >= DateTime.MaxValue.AddDays(-1))
                            break;
                        day = day.AddDays(1);
                    }
                }
            }
            // Coverage is taken from the corner cells, so it includes the trailing days on both
            // sides.
            this._coverage = new DateRange(this._days[0, 0].Date, this._days[5, 6].Date);
        }

        internal CalendarDay HitTest(int x, int y)
        {
            CalendarDay firstDay = this._days[0, 0];
            CalendarDay lastDay = this._days[5, 6];

            // Points outside the rectangle spanned by the first and last day cells give null; the
            // header cells are never returned.
            if (y < firstDay.Bounds.Top || y > lastDay.Bounds.Bottom)
                return null;
            if (x < firstDay.Bounds.Left || x > lastDay.Bounds.Right)
                return null;
            x -= firstDay.Bounds.Left;
            y -= firstDay.Bounds.Top;

            // Example: with 20 x 16 cells, a point 45 pixels right of and 20 pixels below the
            // first cell's corner falls in row 1, column 2.
            int rowIndex = y / this._dayAreaSize2.Height;
            int columnIndex = x / this._dayAreaSize2.Width;
            return this._days[rowIndex, columnIndex];
        }
    }

    /// <summary>
    /// State for one calendar cell, filled in by CalendarMonth.SetMonth and LayOut.
    /// </summary>
    internal class CalendarDay
    {
        private DateTime _Date;
        private bool _dayBar;
        private bool _weekNumber;
        private Rectangle _bounds;
        private string _text;
        private bool _visible;
        private bool _selected;
        private bool _trailing;
        private bool _bold;

        internal CalendarDay()
        {
        }

        internal DateTime Date
        {
            get { return _Date; }
            set { _Date = value; }
        }

        /// <summary>
        /// Set by LayOut on the seven day-name header cells only.
        /// </summary>
        internal bool DayBar
        {
            get { return _dayBar; }
            set { _dayBar = value; }
        }

        internal bool WeekNumber
        {
            get { return _weekNumber; }
            set { _weekNumber = value; }
        }

        internal Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        internal string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        internal bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        internal bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        /// <summary>
        /// The day belongs to the month before or after the shown one.
        /// </summary>
        internal bool Trailing
        {
            get { return _trailing; }
            set { _trailing = value; }
        }

        /// <summary>
        /// The day is a marked date, drawn bold.
        /// </summary>
        internal bool Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }
    }

    /// <summary>
    /// A pop-up list of seven consecutive months. The month in the middle is the one passed to
    /// PerformShow, and dragging above or below the list scrolls it.
    /// </summary>
    internal class MonthPicker : Control
    {
        /// <summary>
        /// While the pointer stays above or below the list, this timer scrolls one month every 150
        /// ms.
        /// </summary>
        private Timer _tick;
        internal CalendarControl OwnerCalendar;
        /// <summary>
        /// Scroll direction: -1, 0 or +1.
        /// </summary>
        private int delta;
        /// <summary>
        /// Height of one month row. PerformShow must set it before mouse moves arrive, because
        /// OnMouseMove divides by it.
        /// </summary>
        protected int monthHeight;
        internal Color SelectionBackColor;
        internal Color SelectionForeColor;
        private object _selection;
        /// <summary>
        /// Month in the top row; the other six rows follow it.
        /// </summary>
        private DateTime _month;
        /// <summary>
        /// Parent window handle saved when the control is detached, and restored on close.
        /// </summary>
        private IntPtr previousParent;

        public MonthPicker()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            this.InitComponent();
        }

        private void InitComponent()
        {
            _tick = new Timer();
            _tick.Interval = 150;
            _tick.Tick += new EventHandler(this.OnTick);
        }

        /// <summary>
        /// Handles the Tick event of the scroll timer.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e"><see cref="EventArgs"/> instance containing the event data.</param>
        protected void OnTick(object sender, EventArgs e)
        {
            // Keeps scrolling in the direction OnMouseMove last chose.
            this.Month = _month.AddMonths(this.delta);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseMove"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);


            Rectangle rect = this.ClientRectangle;

            // Reset first so that any move that does not scroll stops the timer.
            this.delta = 0;
            // Navigation.
            if (rect.Contains(e.X, e.Y))
            {
                int deltaY = e.Y - rect.Top;
                // Example: a row height of 18 and a pointer 40 pixels below the top give n = 2,
                // the third visible month.
                int n = deltaY / this.monthHeight;
                this.Selection = this._month.AddMonths(n);
            }
            else
            {
                // Outside the list nothing is selected. Above or below it, the list scrolls at
                // once and then keeps scrolling through the timer.
                this.Selection = null;
                if (e.Y < rect.Top)
                {
                    this.Month = this._month.AddMonths(-1);
                    this.delta = -1;
                }
                else if (e.Y > rect.Bottom)
                {
                    this.Month = this._month.AddMonths(1);
                    this.delta = +1;
                }
            }

            // Beside the list, at the same height, delta stays 0, so the timer stops without
            // scrolling.
            _tick.Enabled = this.delta != 0;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing the mouse anywhere ends the pick and reports the current Selection, which
            // is null when the pointer was outside the list.
            this.PerformClose(false);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"></see> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            StringFormat format = new StringFormat();
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoWrap;
            Brush foreBrush = new SolidBrush(this.ForeColor);
            Brush backBrush = new SolidBrush(this.BackColor);
            Rectangle rect = this.ClientRectangle;
            int top = rect.Top;
            DateTime currentMonth = this._month;
            // Each of the seven rows is one month, moving down one row height and forward one
            // month at each step.
            for (int i = 0; i < 7; top += this.monthHeight, currentMonth = currentMonth.AddMonths(1), i++)
            {
                Rectangle itemRect = new Rectangle(rect.Left, top, rect.Width, this.monthHeight);
                // Matching year and month marks the selected row, whatever day the selection
                // holds.
                if (this._selection != null
                    && currentMonth.Month == ((DateTime)this._selection).Month
                    && currentMonth.Year == ((DateTime)this._selection).Year)
                {
                    Brush selectBackBrush = new SolidBrush(this.SelectionBackColor);
                    e.Graphics.FillRectangle(selectBackBrush, itemRect);
                    selectBackBrush.Dispose();

                    Brush selectForeBrush = new SolidBrush(SelectionForeColor);
                    e.Graphics.DrawString(currentMonth.ToString(GridEXCulture.MonthNameColumnFormat, System.Windows.Forms.Application.CurrentCulture), this.Font, selectForeBrush, itemRect, format);
                    selectForeBrush.Dispose();
                }
                else
                {
                    e.Graphics.FillRectangle(backBrush, itemRect);
                    e.Graphics.DrawString(currentMonth.ToString(GridEXCulture.MonthNameColumnFormat, System.Windows.Forms.Application.CurrentCulture), this.Font, foreBrush, itemRect, format);
                }
            }
            foreBrush.Dispose();
            foreBrush = null;
            backBrush.Dispose();
            backBrush = null;

            // The border is drawn last, over the row fills.
            GridUtilities.DrawFlatBorder(e.Graphics, SystemPens.WindowFrame, this.ClientRectangle);
        }

        /// <summary>
        /// Gets or sets the current selection.
        /// </summary>
        /// <value>The current selection.</value>
        internal object Selection
        {
            get { return _selection; }
            set
            {
                if (value != null && !(value is DateTime))
                    throw new ArgumentException();

                // This compares object references, so assigning a newly boxed DateTime counts as a
                // change and repaints even when the date is the same.
                if (this._selection != value)
                {
                    this._selection = value;
                    this.LayoutContent();
                    // Update after Invalidate paints straight away rather than waiting for the
                    // message queue.
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Relayout all month items.
        /// </summary>
        private void LayoutContent()
        {
            // Invalidates the whole client area, because both a selection change and a scroll
            // affect every row.
            Region r = new Region(ClientRectangle);
            Invalidate(r);
        }

        /// <summary>
        /// Current scrolled month.
        /// </summary>
        internal DateTime Month
        {
            get { return _month; }
            set
            {
                // Repaints only when the month actually changes.
                if (this._month != value)
                {
                    this._month = value;
                    this.LayoutContent();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets the required creation parameters when the control handle is created.
        /// </summary>
        /// <value></value>
        /// <returns>A CreateParams that includes the required creation parameters.</returns>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode"/>
        /// </PermissionSet>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x80; /* WS_EX_TOOLWINDOW */
                return cp;
            }
        }

        #region OPEN/CLOSE
        /// <summary>
        /// Show the calendar window.
        /// </summary>
        /// <param name="location">Window location</param>
        /// <param name="monthSize">A month size.</param>
        /// <param name="month">Current selected month.</param>
        internal void PerformShow(Point location, Size monthSize, DateTime month)
        {
            // Calculates window size;
            this.monthHeight = monthSize.Height;
            // Moves the window up three rows plus the border pixel, so the middle row lines up
            // with the given location. The row height is taken from monthSize first.
            location.Y -= this.monthHeight * 3 + 1;
            // Seven rows plus two pixels for the top and bottom border.
            monthSize.Height = monthSize.Height * 7 + 2;
            this.Size = monthSize;
            // Three months earlier at the top puts the given month in the fourth, middle row.
            this.Month = month.AddMonths(-3);

            // Show window.
            this.previousParent = NativeMethods.SetParent(this.Handle, IntPtr.Zero);
            // Set after SetParent has detached the control, so the location applies to a window
            // that has no parent.
            this.Location = location;
            NativeMethods.SetWindowPos(this.Handle, new IntPtr(-1/*HWND_TOPMOST*/), 0, 0, 0, 0, 0x0040/*SWP_SHOWWINDOW*/ | 0x0002 /*SWP_NOMOVE*/| 0x0001 /*SWP_NOSIZE*/);
            // Capturing the mouse lets OnMouseMove see positions above and below the list, which
            // is how scrolling is driven.
            GridUtilities.SetCapture(this, true);
        }

        /// <summary>
        /// Close the calendar.
        /// </summary>
        internal void PerformClose(bool cancel)
        {
            // Hides the window and puts it back under its saved parent before reporting the
            // result.
            this.Hide();
            NativeMethods.SetParent(this.Handle, this.previousParent);
            this.previousParent = IntPtr.Zero;
            // OwnerCalendar must be set before closing; it receives the selection as a boxed
            // DateTime, or null.
            this.OwnerCalendar.OnMonthPicked(this.Selection);
        }
        #endregion
    }

    /// <summary>
    /// Carries a single chosen date.
    /// </summary>
    internal class DateSelectedEventArgs : EventArgs
    {
        private DateTime _selectedValue;

        public DateSelectedEventArgs(DateTime date)
        {
            this._selectedValue = date;
        }

        public DateTime Value
        {
            get { return this._selectedValue; }
        }
    }
}
