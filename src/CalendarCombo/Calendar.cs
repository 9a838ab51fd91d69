using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// The month calendar: a grid of DropDownColumns x DropDownRows months, each with its header
	/// (month and year, the navigation buttons on the first and last header), the day names and six
	/// weeks of days, and below them the Today and None buttons. A day or a button picks a date (or
	/// none); while dropped down under a CalendarCombo the pick closes it and goes back through ICalendarDropDownOwner.
	/// </summary>
	[ToolboxItem(false)]
	public class Calendar : Control, ICalendarFormatStyleOwner
	{
		/// <summary>
		/// Parts found by GetPartAt; -1 stands for none.
		/// </summary>
		private const int PartPrevious = 0;
		private const int PartNext = 1;
		private const int PartToday = 2;
		private const int PartNone = 3;

		/// <summary>
		/// These defaults leave a month of room at the bottom of the DateTime range and a year at
		/// the top. Grid starts (up to six days before a 1st) and the months stepped through by
		/// layout and keys then stay representable, since AddDays and AddMonths throw outside the
		/// range.
		/// </summary>
		private DateTime minDate = DateTime.MinValue.AddMonths(1);
		private DateTime maxDate = DateTime.MaxValue.Date.AddYears(-1);
		private DateTime selectedDate = DateTime.Today;
		private bool noneSelected = false;
		private bool nullable = false;
		private bool themed = false;
		private DateTime firstMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
		private VisualStyle visualStyle = VisualStyle.Standard;

		private string todayButtonText = "Today";
		private string noneButtonText = "None";
		private bool showTodayButton = true;
		private bool showNoneButton = false;

		private ControlStyle buttonsStyle;
		private CalendarFormatStyle headerFormatStyle;
		private CalendarFormatStyle selectedFormatStyle;
		private CalendarFormatStyle trailingFormatStyle;

		private CalendarPadding padding = new CalendarPadding();
		private CalendarMonthInfo[] months = new CalendarMonthInfo[0];
		private int columns = 1;
		private int rows = 1;
		/// <summary>
		/// True from the start, so the first paint or mouse event lays out.
		/// </summary>
		private bool layoutPending = true;

		private Rectangle previousButton;
		private Rectangle nextButton;
		private Rectangle todayButton;
		private Rectangle noneButton;
		private int hotPart = -1;
		private int pressedPart = -1;
		private bool mouseDownInside = false;

		private Control owner;

		// droppedDown holds while the calendar is dropped down. childDropDown is a calendar dropped from this one;
		// none is, so it stays null.
		internal bool droppedDown = false;
		internal Calendar childDropDown = null;

		public Calendar()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, false);

			this.headerFormatStyle = new CalendarFormatStyle(this, PredefinedStyle.Header);
			this.selectedFormatStyle = new CalendarFormatStyle(this, PredefinedStyle.Selected);
			this.trailingFormatStyle = new CalendarFormatStyle(this, PredefinedStyle.Trailing);
			this.ApplyVisualStyle();

			this.BackColor = SystemColors.Window;
			// Sized only after the format styles exist, because Measure reads the header style's
			// font.
			this.Size = this.GetCalendarSize();
		}

		Calendar ICalendarFormatStyleOwner.Calendar
		{
			get { return this; }
		}

		[Description("The format style of the month headers.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CalendarFormatStyle HeaderFormatStyle
		{
			get { return this.headerFormatStyle; }
		}

		[Description("The format style of the selected day.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CalendarFormatStyle SelectedFormatStyle
		{
			get { return this.selectedFormatStyle; }
		}

		[Description("The format style of the days of the months before and after the ones shown.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CalendarFormatStyle TrailingFormatStyle
		{
			get { return this.trailingFormatStyle; }
		}

		[Description("Specifies the the appearance for the control.")]
		[DefaultValue(VisualStyle.Standard)]
		public VisualStyle VisualStyle
		{
			get
			{
				return this.visualStyle;
			}
			set
			{
				if (this.visualStyle != value)
				{
					this.visualStyle = value;
					this.ApplyVisualStyle();
					this.Invalidate();
				}
			}
		}

		internal float DefaultBlend
		{
			get { return 0f; }
		}

		internal Color BlendColor
		{
			get { return SystemColors.Window; }
		}

		/// <summary>
		/// The first month shown, always the first day of a month between MinDate and MaxDate.
		/// </summary>
		internal DateTime FirstMonth
		{
			get
			{
				return this.firstMonth;
			}
			set
			{
				if (value < this.minDate)
				{
					value = this.minDate;
				}
				if (value > this.maxDate)
				{
					value = this.maxDate;
				}
				// Clamped first, then cut to day 1, so a MaxDate on the 20th still yields the 1st
				// of its month.
				value = new DateTime(value.Year, value.Month, 1);

				if (value != this.firstMonth)
				{
					this.firstMonth = value;
					this.InvalidateLayout();
				}
			}
		}

		internal DateTime GetMinDate()
		{
			return this.minDate;
		}

		internal void SetMinDate(DateTime value)
		{
			this.minDate = value;
			// Keeps minDate <= maxDate by dragging the other bound along, as SetMaxDate does the
			// other way.
			if (this.maxDate < value)
			{
				this.maxDate = value;
			}
			this.InvalidateLayout();
		}

		internal DateTime GetMaxDate()
		{
			return this.maxDate;
		}

		internal void SetMaxDate(DateTime value)
		{
			this.maxDate = value;
			if (this.minDate > value)
			{
				this.minDate = value;
			}
			this.InvalidateLayout();
		}

		// The picked date.
		internal DateTime GetSelectedDate()
		{
			return this.selectedDate;
		}

		internal void SetSelectedDate(DateTime value)
		{
			// The time of day is dropped so the pick compares equal to a grid day, which is a
			// midnight value.
			this.selectedDate = value.Date;
			this.Invalidate();
		}

		// Whether "none" is the pick.
		internal bool GetNoneSelected()
		{
			return this.noneSelected;
		}

		internal void SetNoneSelected(bool value)
		{
			this.noneSelected = value;
			this.Invalidate();
		}

		internal void SetNullable(bool value)
		{
			this.nullable = value;
		}

		internal void SetThemed(bool value)
		{
			this.themed = value;
			this.Invalidate();
		}

		internal void SetButtonsStyle(ControlStyle style)
		{
			this.buttonsStyle = style;
			this.Invalidate();
		}

		// The system colors changed.
		internal void OnSystemColorsChanged()
		{
			this.ApplyVisualStyle();
			this.Invalidate();
		}

		internal string GetTodayButtonText()
		{
			return this.todayButtonText;
		}

		internal void SetTodayButtonText(string value)
		{
			this.todayButtonText = value;
			this.InvalidateLayout();
		}

		internal string GetNoneButtonText()
		{
			return this.noneButtonText;
		}

		internal void SetNoneButtonText(string value)
		{
			this.noneButtonText = value;
			this.InvalidateLayout();
		}

		internal bool GetShowTodayButton()
		{
			return this.showTodayButton;
		}

		internal void SetShowTodayButton(bool value)
		{
			this.showTodayButton = value;
			this.InvalidateLayout();
		}

		internal bool GetShowNoneButton()
		{
			return this.showNoneButton;
		}

		internal void SetShowNoneButton(bool value)
		{
			this.showNoneButton = value;
			this.InvalidateLayout();
		}

		/// <summary>
		/// Shows the calendar under rect (screen coordinates; above it when there is no room
		/// below), with columns x rows months, on behalf of owner.
		/// </summary>
		internal void Drop(Rectangle rect, Control owner, int columns, int rows)
		{
			this.owner = owner;
			// Keeps at least one panel each way; the scroll in MoveSelection relies on a count of
			// one or more.
			this.columns = Math.Max(1, columns);
			this.rows = Math.Max(1, rows);
			this.layoutPending = true;

			// Measured with the new columns and rows before the location is worked out from it.
			Size size = this.GetCalendarSize();
			Rectangle screen = Screen.FromRectangle(rect).WorkingArea;
			Point location = new Point(rect.Left, rect.Bottom);

			if (owner != null && owner.RightToLeft == RightToLeft.Yes)
			{
				// Right to left: the calendar's right edge lines up with the rectangle's.
				location.X = rect.Right - size.Width;
			}
			// Opens above only when it overflows the screen below and fits above; otherwise it
			// stays below.
			if (location.Y + size.Height > screen.Bottom && rect.Top - size.Height >= screen.Top)
			{
				location.Y = rect.Top - size.Height;
			}
			if (location.X + size.Width > screen.Right)
			{
				location.X = screen.Right - size.Width;
			}
			// Checked after the right edge, so on a screen narrower than the calendar the left
			// edge wins.
			if (location.X < screen.Left)
			{
				location.X = screen.Left;
			}

			this.hotPart = -1;
			this.pressedPart = -1;
			this.mouseDownInside = false;
			// Placed and reset before showing, so the first paint uses the new size with no hover
			// or press left from an earlier drop.
			this.Bounds = new Rectangle(location, size);
			this.droppedDown = true;
			this.Visible = true;
			this.BringToFront();
			this.Invalidate();
		}

		/// <summary>
		/// Hides the dropped calendar and releases the mouse. The owner reads the pick itself.
		/// </summary>
		internal void UnDrop(bool cancel)
		{
			// Does nothing when not dropped, so a second close is harmless. The mouse is released
			// before hiding.
			if (this.droppedDown)
			{
				this.droppedDown = false;
				this.mouseDownInside = false;
				this.pressedPart = -1;
				this.hotPart = -1;
				CalendarUtils.CaptureMouse(this, false);
				this.Visible = false;
			}
		}

		/// <summary>
		/// Ends a pick: a dropped calendar tells its owner (which closes it), or closes itself.
		/// </summary>
		internal virtual void Close(bool cancel)
		{
			if (this.droppedDown)
			{
				// An ICalendarDropDownOwner closes the calendar and reads the pick; with any other
				// owner the calendar only hides itself.
				ICalendarDropDownOwner listener = this.owner as ICalendarDropDownOwner;
				if (listener != null)
				{
					listener.OnDropListHide(cancel);
				}
				else
				{
					this.UnDrop(cancel);
				}
			}
		}

		internal virtual void OnTodayButtonClick()
		{
		}

		internal virtual void OnNoneButtonClick()
		{
		}

		/// <summary>
		/// The keys of a dropped calendar: the arrows move the pick by a day or a week, Page Up and
		/// Page Down by a month, Enter, F4 and Alt+Up/Down take it, Escape cancels, and Delete picks
		/// none when the owner is nullable.
		/// </summary>
		internal bool ProcessDropDownKey(Keys keyData)
		{
			// keyData is compared whole, so an arrow with any modifier goes unhandled and returns
			// false.
			switch (keyData)
			{
				case Keys.Left:
					// Every move goes through MoveSelection, which clamps to MinDate..MaxDate and
					// scrolls the pick into view.
					this.MoveSelection(this.selectedDate.AddDays(-1));
					return true;
				case Keys.Right:
					this.MoveSelection(this.selectedDate.AddDays(1));
					return true;
				case Keys.Up:
					this.MoveSelection(this.selectedDate.AddDays(-7));
					return true;
				case Keys.Down:
					this.MoveSelection(this.selectedDate.AddDays(7));
					return true;
				case Keys.PageUp:
					this.MoveSelection(this.selectedDate.AddMonths(-1));
					return true;
				case Keys.PageDown:
					this.MoveSelection(this.selectedDate.AddMonths(1));
					return true;
				case Keys.Enter:
				case Keys.F4:
				case Keys.Alt | Keys.Down:
				case Keys.Alt | Keys.Up:
					this.Close(false);
					return true;
				case Keys.Escape:
					this.Close(true);
					return true;
				case Keys.Delete:
					// When not nullable, Delete falls through to false so the caller can handle
					// it.
					if (this.nullable)
					{
						this.SetNoneSelected(true);
						this.Close(false);
						return true;
					}
					break;
			}

			return false;
		}

		private void MoveSelection(DateTime date)
		{
			if (date < this.minDate)
			{
				date = this.minDate;
			}
			if (date > this.maxDate)
			{
				date = this.maxDate;
			}

			this.SetSelectedDate(date);
			this.SetNoneSelected(false);

			int count = this.columns * this.rows;
			// A date before the first panel makes its month the first panel; the setter drops the
			// day.
			if (date < this.firstMonth)
			{
				this.FirstMonth = date;
			}
			else if (date >= this.firstMonth.AddMonths(count))
			{
				// Scrolls so the date's month becomes the last panel. With two panels from March
				// 1, a move to May 3 sets FirstMonth to April 3, which the setter turns into April
				// 1, so April and May show.
				this.FirstMonth = date.AddMonths(1 - count);
			}
		}

		private void ApplyVisualStyle()
		{
			this.headerFormatStyle.ApplyVisualStyle(this.visualStyle);
			this.selectedFormatStyle.ApplyVisualStyle(this.visualStyle);
			this.trailingFormatStyle.ApplyVisualStyle(this.visualStyle);
		}

		private void InvalidateLayout()
		{
			this.layoutPending = true;
			this.Invalidate();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// A new font changes every measurement, so the size is recomputed.
			this.Size = this.GetCalendarSize();
			this.InvalidateLayout();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.InvalidateLayout();
		}

		#region Layout

		private string[] GetDayNames()
		{
			DateTimeFormatInfo info = Application.CurrentCulture.DateTimeFormat;
			string[] names = new string[7];
			for (int i = 0; i < 7; i++)
			{
				// Rotates the names so column 0 is the culture's first weekday. With Monday (1)
				// first, names[0] is the Monday name and names[6] the Sunday one.
				names[i] = info.AbbreviatedDayNames[((int) info.FirstDayOfWeek + i) % 7];
			}
			return names;
		}

		private void Measure(out Size cell, out int headerHeight, out int dayHeaderHeight, out int footerHeight, out int todayWidth, out int noneWidth)
		{
			Font font = this.Font;
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				float width = g.MeasureString("00", font).Width;
				foreach (string name in this.GetDayNames())
				{
					width = Math.Max(width, g.MeasureString(name, font).Width);
				}
				// A cell fits the widest of "00" and the day names plus 6 pixels, and the font
				// height plus 4.
				cell = new Size((int) Math.Ceiling(width) + 6, font.Height + 4);
				todayWidth = (int) Math.Ceiling(g.MeasureString(this.todayButtonText, font).Width) + 16;
				noneWidth = (int) Math.Ceiling(g.MeasureString(this.noneButtonText, font).Width) + 16;
			}

			headerHeight = this.headerFormatStyle.GetFont(font).Height + 8;
			dayHeaderHeight = font.Height + 4;
			// There is no footer height when neither button shows.
			footerHeight = (this.showTodayButton || this.showNoneButton) ? font.Height + 12 : 0;
		}

		private Size GetCalendarSize()
		{
			Size cell;
			int headerHeight, dayHeaderHeight, footerHeight, todayWidth, noneWidth;
			this.Measure(out cell, out headerHeight, out dayHeaderHeight, out footerHeight, out todayWidth, out noneWidth);

			int monthWidth = 7 * cell.Width;
			// The height is the header, the day names, a one-pixel line under them, then six
			// weeks, which is the most a month can span in this grid.
			int monthHeight = headerHeight + dayHeaderHeight + 1 + 6 * cell.Height;
			// The 2 is the one-pixel border on each side. With a cell width of 24, two columns, a
			// gap of 8 and no side padding: 2 + 2 * 168 + 8 = 346.
			int width = 2 + this.padding.Left + this.columns * monthWidth + (this.columns - 1) * this.padding.HorizontalGap + this.padding.Right;
			int height = 2 + this.padding.Top + this.rows * monthHeight + (this.rows - 1) * this.padding.VerticalGap + footerHeight + this.padding.Bottom;
			// Never narrower than both footer buttons together plus 12, so long button texts widen
			// the control.
			return new Size(Math.Max(width, todayWidth + noneWidth + 12), height);
		}

		private void LayoutMonths()
		{
			this.layoutPending = false;

			Size cell;
			int headerHeight, dayHeaderHeight, footerHeight, todayWidth, noneWidth;
			this.Measure(out cell, out headerHeight, out dayHeaderHeight, out footerHeight, out todayWidth, out noneWidth);

			int count = this.columns * this.rows;
			// Month objects are rebuilt only when the panel count changes; otherwise they are
			// reused and rewritten.
			if (this.months.Length != count)
			{
				this.months = new CalendarMonthInfo[count];
				for (int k = 0; k < count; k++)
				{
					this.months[k] = new CalendarMonthInfo();
				}
			}

			int monthWidth = 7 * cell.Width;
			int monthHeight = headerHeight + dayHeaderHeight + 1 + 6 * cell.Height;
			DateTimeFormatInfo info = Application.CurrentCulture.DateTimeFormat;
			string[] dayNames = this.GetDayNames();
			DateTime lastMonth = new DateTime(this.maxDate.Year, this.maxDate.Month, 1);

			for (int r = 0; r < this.rows; r++)
			{
				for (int c = 0; c < this.columns; c++)
				{
					int k = r * this.columns + c;
					CalendarMonthInfo mi = this.months[k];
					DateTime month = this.firstMonth;
					// Panel k shows firstMonth plus k months but never steps past the month of
					// MaxDate. Panels beyond it repeat that month, and AddMonths is never asked to
					// leave the DateTime range.
					for (int n = 0; n < k && month < lastMonth; n++)
					{
						month = month.AddMonths(1);
					}

					// The 1 leaves room for the border pixel on the left and at the top.
					int x = 1 + this.padding.Left + c * (monthWidth + this.padding.HorizontalGap);
					int y = 1 + this.padding.Top + r * (monthHeight + this.padding.VerticalGap);

					mi.Index = k;
					mi.Month = month.Month;
					mi.Year = month.Year;
					mi.StartDate = month;
					mi.EndDate = month.AddDays(DateTime.DaysInMonth(month.Year, month.Month) - 1);
					mi.Bounds = new Rectangle(x, y, monthWidth, monthHeight);
					mi.MonthSize = new Size(monthWidth, monthHeight);
					// The previous button sits on the first panel, the next button on the last
					// panel of the top row.
					mi.ShowPrevious = k == 0;
					mi.ShowNext = r == 0 && c == this.columns - 1;

					// Counts the days from the culture's first weekday back to the 1st, kept in
					// 0..6 by the +7. A month starting on Wednesday (3) with Sunday (0) first
					// gives 3. A Sunday start with Monday (1) first gives (0 - 1 + 7) % 7 = 6.
					int offset = ((int) month.DayOfWeek - (int) info.FirstDayOfWeek + 7) % 7;
					DateTime gridStart = month.AddDays(-offset);
					int daysTop = y + headerHeight + dayHeaderHeight + 1;
					mi.SetGrid(new Rectangle(x, y, monthWidth, headerHeight), new Rectangle(x, daysTop, monthWidth, 6 * cell.Height), cell, gridStart);

					for (int col = 0; col < 7; col++)
					{
						CalendarDay header = mi.GetDayHeader(col);
						header.Bounds = new Rectangle(x + col * cell.Width, y + headerHeight, cell.Width, dayHeaderHeight);
						header.Text = dayNames[col];

						for (int row = 0; row < 6; row++)
						{
							CalendarDay day = mi.GetDay(row, col);
							DateTime date = gridStart.AddDays(row * 7 + col);
							day.Value = date;
							day.Bounds = new Rectangle(x + col * cell.Width, daysTop + row * cell.Height, cell.Width, cell.Height);
							day.Text = date.Day.ToString(Application.CurrentCulture);
							day.ValueIsValid = date.Month == month.Month;
							// Days of neighbouring months are drawn only before the first panel
							// and after the last, so with several panels no date shows twice.
							day.Draw = day.ValueIsValid || (k == 0 && date < month) || (k == count - 1 && date > month);
						}
					}

					// A square that leaves 4 pixels above and below it within the header.
					int side = headerHeight - 8;
					if (mi.ShowPrevious)
					{
						this.previousButton = new Rectangle(x + 4, y + 4, side, side);
					}
					if (mi.ShowNext)
					{
						this.nextButton = new Rectangle(x + monthWidth - 4 - side, y + 4, side, side);
					}
				}
			}

			// The footer starts 4 pixels under the last row of months; buttons are footerHeight -
			// 8 tall.
			int footerTop = 1 + this.padding.Top + this.rows * monthHeight + (this.rows - 1) * this.padding.VerticalGap + 4;
			int buttonHeight = footerHeight - 8;
			int total = (this.showTodayButton ? todayWidth : 0) + (this.showNoneButton ? noneWidth : 0) + (this.showTodayButton && this.showNoneButton ? 8 : 0);
			// The buttons, 8 pixels apart when both show, are centred on the client width.
			int left = (this.ClientSize.Width - total) / 2;

			// A hidden button keeps an empty rectangle, so hit tests never find it.
			this.todayButton = Rectangle.Empty;
			this.noneButton = Rectangle.Empty;
			if (this.showTodayButton)
			{
				this.todayButton = new Rectangle(left, footerTop, todayWidth, buttonHeight);
				left += todayWidth + 8;
			}
			if (this.showNoneButton)
			{
				this.noneButton = new Rectangle(left, footerTop, noneWidth, buttonHeight);
			}
		}

		private int GetPartAt(int x, int y)
		{
			// Previous stops responding once the first panel cannot move back past MinDate.
			if (this.previousButton.Contains(x, y) && this.firstMonth > this.minDate)
			{
				return PartPrevious;
			}
			if (this.nextButton.Contains(x, y))
			{
				return PartNext;
			}
			if (this.todayButton.Contains(x, y))
			{
				return PartToday;
			}
			if (this.noneButton.Contains(x, y))
			{
				return PartNone;
			}
			return -1;
		}

		private CalendarDay GetDayAt(int x, int y)
		{
			foreach (CalendarMonthInfo mi in this.months)
			{
				if (mi.DaysBounds.Contains(x, y))
				{
					CalendarDay day = mi.HitTest(x, y, false);
					// Only drawn days within MinDate..MaxDate can be picked.
					if (day != null && day.Draw && day.Value >= this.minDate.Date && day.Value <= this.maxDate)
					{
						return day;
					}
				}
			}
			return null;
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			// A change made since the last paint leaves the layout stale, and hit tests need
			// current rectangles.
			if (this.layoutPending)
			{
				this.LayoutMonths();
			}

			// With the mouse captured, a click outside the calendar closes it unpicked.
			if (!this.ClientRectangle.Contains(e.X, e.Y))
			{
				this.Close(true);
				return;
			}

			this.mouseDownInside = true;
			this.pressedPart = this.GetPartAt(e.X, e.Y);

			// Navigation acts on press, not on release.
			if (this.pressedPart == PartPrevious)
			{
				this.FirstMonth = this.firstMonth.AddMonths(-1);
			}
			else if (this.pressedPart == PartNext)
			{
				this.FirstMonth = this.firstMonth.AddMonths(1);
			}

			this.Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			// State is read and cleared before acting, since Close can hide the control.
			bool inside = this.mouseDownInside;
			int part = this.pressedPart;
			this.mouseDownInside = false;
			this.pressedPart = -1;
			this.Invalidate();

			if (inside)
			{
				// Today and None act only when released over the same button they were pressed on.
				if (part == PartToday && this.GetPartAt(e.X, e.Y) == PartToday)
				{
					this.SetSelectedDate(DateTime.Today);
					this.SetNoneSelected(false);
					this.OnTodayButtonClick();
					this.Close(false);
					return;
				}
				if (part == PartNone && this.GetPartAt(e.X, e.Y) == PartNone)
				{
					this.SetNoneSelected(true);
					this.OnNoneButtonClick();
					this.Close(false);
					return;
				}
				// A day is picked on release only when the press was on no button; the day under
				// the release point counts.
				if (part == -1)
				{
					CalendarDay day = this.GetDayAt(e.X, e.Y);
					if (day != null)
					{
						this.SetSelectedDate(day.Value);
						this.SetNoneSelected(false);
						this.Close(false);
						return;
					}
				}
			}

			// Still open: keep the mouse, so the next click outside closes it.
			if (this.droppedDown)
			{
				CalendarUtils.CaptureMouse(this, true);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (this.layoutPending)
			{
				this.LayoutMonths();
			}

			int part = this.GetPartAt(e.X, e.Y);
			if (part != this.hotPart)
			{
				this.hotPart = part;
				this.Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			if (this.hotPart != -1)
			{
				this.hotPart = -1;
				this.Invalidate();
			}
		}

		#endregion

		#region Paint

		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.layoutPending)
			{
				this.LayoutMonths();
			}

			Graphics g = e.Graphics;
			Font font = this.Font;

			using (SolidBrush back = new SolidBrush(this.BackColor))
			{
				g.FillRectangle(back, this.ClientRectangle);
			}

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			sf.FormatFlags = StringFormatFlags.NoWrap;

			Brush foreBrush = new SolidBrush(this.Enabled ? this.ForeColor : SystemColors.GrayText);
			Brush disabledBrush = new SolidBrush(SystemColors.GrayText);
			Font headerFont = this.headerFormatStyle.GetFont(font);

			foreach (CalendarMonthInfo mi in this.months)
			{
				Rectangle header = mi.HeaderBounds;
				g.FillRectangle(this.headerFormatStyle.GetBackgroundBrush(header), header);
				g.DrawString(mi.MonthName + " " + mi.Year.ToString(Application.CurrentCulture), headerFont, this.headerFormatStyle.GetForeBrush(this.ForeColor), header, sf);

				if (mi.ShowPrevious)
				{
					this.DrawNavigationButton(g, this.previousButton, -1, PartPrevious);
				}
				if (mi.ShowNext)
				{
					this.DrawNavigationButton(g, this.nextButton, 1, PartNext);
				}

				for (int col = 0; col < 7; col++)
				{
					CalendarDay dayHeader = mi.GetDayHeader(col);
					g.DrawString(dayHeader.Text, font, foreBrush, dayHeader.Bounds, sf);
				}
				Rectangle days = mi.DaysBounds;
				g.DrawLine(SystemPens.ControlDark, days.Left + 2, days.Top - 1, days.Right - 3, days.Top - 1);

				for (int row = 0; row < 6; row++)
				{
					for (int col = 0; col < 7; col++)
					{
						CalendarDay day = mi.GetDay(row, col);
						if (!day.Draw)
						{
							continue;
						}

						Rectangle rect = day.Bounds;
						Brush brush = foreBrush;
						// Highlight is worked out on each paint, so it follows the current pick.
						day.Highlight = !this.noneSelected && day.Value == this.selectedDate.Date;

						// Days out of range are greyed and never highlighted.
						if (day.Value < this.minDate.Date || day.Value > this.maxDate)
						{
							brush = disabledBrush;
						}
						else if (day.Highlight)
						{
							g.FillRectangle(this.selectedFormatStyle.GetBackgroundBrush(rect), rect);
							brush = this.selectedFormatStyle.GetForeBrush(SystemColors.HighlightText);
						}
						else if (!day.ValueIsValid)
						{
							brush = this.trailingFormatStyle.GetForeBrush(SystemColors.GrayText);
						}

						g.DrawString(day.Text, font, brush, rect, sf);

						if (day.Value == DateTime.Today)
						{
							using (Pen pen = new Pen(this.visualStyle == VisualStyle.Office2003 ? SystemColors.Highlight : Color.Maroon))
							{
								// Width - 1 and Height - 1 keep the outline inside the cell, since
								// DrawRectangle covers one pixel more than its size.
								g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
							}
						}
					}
				}
			}

			if (this.showTodayButton)
			{
				this.DrawButton(g, this.todayButton, this.todayButtonText, PartToday, sf, foreBrush);
			}
			if (this.showNoneButton)
			{
				this.DrawButton(g, this.noneButton, this.noneButtonText, PartNone, sf, foreBrush);
			}

			// Drawn last so nothing covers the border pixel the layout leaves room for.
			ControlPaint.DrawBorder(g, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);

			foreBrush.Dispose();
			disabledBrush.Dispose();
			sf.Dispose();

			// Brushes and fonts of the styles are made again on the next paint, so changes made to
			// the styles between paints show.
			this.headerFormatStyle.DisposeResources();
			this.selectedFormatStyle.DisposeResources();
			this.trailingFormatStyle.DisposeResources();
			if (this.buttonsStyle != null)
			{
				this.buttonsStyle.DisposeResources();
			}
		}

		/// <summary>
		/// The face of a button: the hot or pressed style of ButtonsStyle under the mouse, else the
		/// header look (Office 2003, or a themed calendar) or a raised classic button.
		/// </summary>
		private void DrawButtonFace(Graphics g, Rectangle rect, int part)
		{
			bool hot = this.hotPart == part;
			bool pressed = this.pressedPart == part;

			if (this.buttonsStyle != null && (hot || pressed))
			{
				CalendarFormatStyle style = pressed ? this.buttonsStyle.PressedFormatStyle : this.buttonsStyle.HotFormatStyle;
				using (SolidBrush brush = new SolidBrush(style.GetBlendedBackColor()))
				{
					g.FillRectangle(brush, rect);
				}
				g.DrawRectangle(SystemPens.Highlight, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			}
			else if (this.visualStyle == VisualStyle.Office2003 || this.themed)
			{
				g.FillRectangle(this.headerFormatStyle.GetBackgroundBrush(rect), rect);
				g.DrawRectangle(SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			}
			else
			{
				using (SolidBrush brush = new SolidBrush(this.buttonsStyle != null ? this.buttonsStyle.ControlColor : SystemColors.Control))
				{
					g.FillRectangle(brush, rect);
				}
				ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Raised);
			}
		}

		private void DrawNavigationButton(Graphics g, Rectangle rect, int direction, int part)
		{
			this.DrawButtonFace(g, rect, part);

			// The arrow's half-height is a quarter of the button, at least 2: a 16-pixel button
			// gives a triangle 8 pixels tall.
			int size = Math.Max(2, rect.Height / 4);
			int cx = rect.Left + rect.Width / 2;
			int cy = rect.Top + rect.Height / 2;
			Point[] arrow;
			if (direction < 0)
			{
				arrow = new Point[] { new Point(cx - size / 2 - 1, cy), new Point(cx + size / 2, cy - size), new Point(cx + size / 2, cy + size) };
			}
			else
			{
				arrow = new Point[] { new Point(cx + size / 2 + 1, cy), new Point(cx - size / 2, cy - size), new Point(cx - size / 2, cy + size) };
			}
			g.FillPolygon(this.Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, arrow);
		}

		private void DrawButton(Graphics g, Rectangle rect, string text, int part, StringFormat sf, Brush brush)
		{
			this.DrawButtonFace(g, rect, part);
			g.DrawString(text, this.Font, brush, rect, sf);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.headerFormatStyle.DisposeResources();
				this.selectedFormatStyle.DisposeResources();
				this.trailingFormatStyle.DisposeResources();
			}
			base.Dispose(disposing);
		}
	}
}
