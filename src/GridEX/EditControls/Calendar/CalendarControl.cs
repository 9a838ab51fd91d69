/*
 * Runs a drop-down month calendar that shows a grid of month panels and lets the user pick a
 * single date or a date range, scroll through months, jump to a month, or press Today and None.
 * Measure() builds a template panel from the current fonts, and FitMonthPanels() or SetMonthGrid()
 * turn its size into a row-by-column grid and snap the control to it; the Font setter,
 * SetHeaderFont and SetDayNameAbbreviation call the two in that order. Painting, hit testing and
 * selection all read the shared months grid, monthLayout and the selection fields. Mouse and key
 * handlers change the selection through SetValue or SetSelectionRange, which repaint only the
 * cells affected. ShowDropDown detaches the control as a topmost popup beside an IDropDownOwner,
 * and CloseDropDown hides it and tells that owner whether the choice was cancelled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX.EditControls.Calendar
{
    internal partial class CalendarControl : Control
    {
        /// <summary>
        /// Bounds checked by GetMonthForDate and GetDayForDate: a date before its start or after
        /// its end has no cell, so selection and invalidation skip it.
        /// </summary>
        private DateRange displayRange;
        internal ControlStyle ColorScheme;
        private System.Windows.Forms.Timer scrollTimer;
        private MonthPicker monthPicker;
        /// <summary>
        /// Month panels indexed [row, column]. GetDayAt, GetMonthHeaderAt and GetMonthForDate only
        /// read indexes below monthRows and monthColumns.
        /// </summary>
        private CalendarMonth[,] months;
        internal Font headerFont;
        internal Color trailingForeColor;
        /// <summary>
        /// True from a mouse-down on a day in Range style until the next mouse-up. While it is set,
        /// OnMouseMove stretches the selection to the day under the cursor.
        /// </summary>
        private bool selectingRange;
        /// <summary>
        /// Set by ShowDropDown and cleared by HideDropDown. CloseDropDown does nothing while it is
        /// false, and OnMouseDown closes the popup on an outside click only while it is true.
        /// </summary>
        protected bool droppedDown;
        private VisualStyleInfo visualSettings;
        private int headerHeight;
        private int dayWidth;
        private int dayHeight;
        private int marginWidth;
        /// <summary>
        /// Index 0 is the backward arrow and index 1 the forward arrow. OnMouseDown tests them
        /// before the month headers, so a click on an arrow never opens the month picker.
        /// </summary>
        private Rectangle[] scrollButtons;
        private int monthColumns;
        private int monthRows;
        /// <summary>
        /// Template panel rebuilt by Measure(). Its DayAreaSize is the cell size that
        /// FitMonthPanels, SetMonthGrid and GetDayAt divide by.
        /// </summary>
        private CalendarMonth monthLayout;
        private string[] dayNames;
        private DaysOfWeekEnum firstDayOfWeek;
        private DayOfWeekAbbreviationEnum dayNameAbbreviation;
        private Rectangle calendarBounds;
        private CalendarButton todayButton;
        private CalendarButton noneButton;
        /// <summary>
        /// A captured button owns the mouse until release: OnMouseMove only toggles its pressed
        /// look, and OnMouseUp acts only if the release lands on that button.
        /// </summary>
        private bool todayButtonCaptured;
        private bool noneButtonCaptured;
        /// <summary>
        /// Month shown in the first panel. The scroll arrows, the scroll timer, the month picker
        /// and SetValue move it through SetFirstMonth.
        /// </summary>
        private DateTime firstMonth;
        /// <summary>
        /// Signed month step the scroll timer applies on each tick: minus scrollMonths for the back
        /// arrow, plus scrollMonths for the forward arrow.
        /// </summary>
        private int scrollStep;
        /// <summary>
        /// Months moved per arrow click. 0 makes the arrows do nothing, and a negative value makes
        /// each arrow move the other way.
        /// </summary>
        private int scrollMonths;
        /// <summary>
        /// Position of the clicked panel, taken from CalendarMonth.Offset when the month picker
        /// opens.
        /// </summary>
        private int pickerMonthOffset;
        private Font boldFont;
        private DateTime[] markedDates;
        private DateTime[] secondaryMarkedDates;
        private DateTime selectedDate;
        /// <summary>
        /// When set, GetValue() returns null even though selectedDate still holds a date for
        /// painting and key navigation.
        /// </summary>
        private bool isNullValue;
        private Color todayBorderColor;
        private bool showTodayBorder;
        private Color customBackColor;
        private Color customForeColor;
        private SelectionStyleEnum selectionStyle;
        private DateRange selectionRange;
        /// <summary>
        /// Boxed DateTime of the day where a range drag began, or null when no drag is running.
        /// SetSelectionRange clamps an oversized range relative to it.
        /// </summary>
        private object rangeAnchor;
        /// <summary>
        /// Upper limit that SetSelectionRange applies to the number of days in a range.
        /// </summary>
        private int maxSelectionCount;
        private IDropDownOwner dropDownOwner;
        private string todayText;
        private string noneText;
        private GridEXFormatStyle selectedFormatStyle;

        /// <summary>
        /// The month picker starts hidden with zero size; OnMouseDown sizes and places it each time
        /// it opens. The scroll timer repeats the arrow step every 150 ms while an arrow is held
        /// down.
        /// </summary>
        private void InitializeComponent()
        {
            monthPicker = CreateMonthPicker();
            monthPicker.OwnerCalendar = this;
            scrollTimer = new System.Windows.Forms.Timer();
            monthPicker.Visible = false;
            monthPicker.Location = new Point(7, 34);
            monthPicker.TabIndex = 0;
            monthPicker.Size = new Size(0, 0);
            scrollTimer.Interval = 150;
            scrollTimer.Tick += new EventHandler(OnScrollTimerTick);
            BackColor = SystemColors.Window;
            Text = bk.a("\u0019;6?4>;(");
        }

        private MonthPicker CreateMonthPicker()
        {
            return new MonthPicker();
        }

        /// <summary>
        /// Each tick moves the first month by scrollStep. An exception from AddMonths or
        /// SetFirstMonth, such as a step past the DateTime range, is swallowed, so the timer keeps
        /// ticking until mouse-up turns it off.
        /// </summary>
        protected void OnScrollTimerTick(object sender, EventArgs e)
        {
            try
            {
                SetFirstMonth(firstMonth.AddMonths(scrollStep));
            }
            catch
            {
            }
        }

        /// <summary>
        /// firstMonth starts at the current time, not the first of the month. boldFont is made only
        /// if none exists, so a font already set through the Font setter is kept.
        /// </summary>
        private void InitializeDefaults()
        {
            monthLayout = new CalendarMonth();
            UpdateDayNames();
            firstMonth = DateTime.Now;
            headerFont = (Font)base.Font.Clone();
            trailingForeColor = SystemColors.GrayText;
            if (boldFont == null)
            {
                boldFont = new Font(base.Font, FontStyle.Bold);
            }
        }

        public Font GetHeaderFont()
        {
            return headerFont;
        }

        /// <summary>
        /// headerFont sets header height and the Today/None text, so a change remeasures and refits the
        /// layout.
        /// </summary>
        public void SetHeaderFont(Font font)
        {
            headerFont = font;
            Measure();
            FitMonthPanels();
        }

        public Color GetTrailingForeColor()
        {
            return trailingForeColor;
        }

        /// <summary>
        /// Only repaints. Trailing days are painted with TrailingBrush in PaintDays.
        /// </summary>
        public void SetTrailingForeColor(Color color)
        {
            trailingForeColor = color;
            InvalidateAll();
        }

        /// <summary>
        /// The checks run in a fixed order: a captured Today button, then a captured None button,
        /// then an ordinary release. The first match returns, so a release that ends a button press
        /// never ends a drag or closes the popup through the day test.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                base.OnMouseUp(e);
                if (todayButtonCaptured)
                {
                    SetTodayButtonPressed(false);
                    if (todayButton.Bounds.Contains(e.X, e.Y))
                    {
                        SelectToday();
                    }
                    else
                    {
                        // A release away from the Today button keeps the popup open, so capture is
                        // taken back at once to keep receiving outside clicks.
                        GridUtilities.SetCapture(this, true);
                    }
                    todayButtonCaptured = false;
                    StartFocusTimer();
                    return;
                }
                if (noneButtonCaptured)
                {
                    SetNoneButtonPressed(false);
                    if (noneButton.Bounds.Contains(e.X, e.Y))
                    {
                        SelectNone();
                    }
                    noneButtonCaptured = false;
                    StartFocusTimer();
                    return;
                }
                // Any ordinary release stops arrow auto-scrolling and ends a range drag. The
                // anchor is cleared, so a later SetSelectionRange clamps from the range start.
                scrollTimer.Enabled = false;
                selectingRange = false;
                rangeAnchor = null;
                // A release on a day accepts the choice and closes the popup. In Range style this
                // happens at the end of a drag. A release inside that misses every day keeps the
                // popup open and retakes capture through the focus timer.
                if (ClientRectangle.Contains(e.X, e.Y))
                {
                    CalendarDay day = GetDayAt(e.X, e.Y);
                    if (day != null)
                    {
                       CloseDropDown(false);
                    } else StartFocusTimer();
                }
                // A release outside (the click that opened the drop-down) takes the capture back a
                // moment later: Mono lets the capture go on every release.
                else if (droppedDown) StartFocusTimer();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Today is stored without its time part, the same as the value SetValue substitutes for
        /// null.
        /// </summary>
        private void SelectToday()
        {
            SetValue(DateTime.Now.Date);
            CloseDropDown(false);
        }

        private void SelectNone()
         {
            // selectedDate keeps its value. Only the flag changes, and GetValue() reports null from then
            // on.
            isNullValue = true;
            CloseDropDown(false);
        }

        /// <summary>
        /// Exceptions are swallowed, so a failed hit test leaves the current state as it is.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                if (todayButtonCaptured)
                {
                    // The pressed look follows the pointer on and off the captured button, so
                    // dragging off and releasing there does nothing.
                    SetTodayButtonPressed(todayButton.Bounds.Contains(e.X, e.Y));
                    return;
                }
                if (noneButtonCaptured)
                {
                    SetNoneButtonPressed(noneButton.Bounds.Contains(e.X, e.Y));
                    return;
                }
                if (selectingRange)
                {
                    CalendarDay day = GetDayAt(e.X, e.Y);
                    if (day != null)
                    {
                        // During a drag, the range always runs from the fixed anchor to the day
                        // under the cursor. SetSelectionRange(DateRange) reorders and clamps it.
                        SetSelectionRange(new DateRange(rangeAnchor, day.Date));
                    }
                    return;
                }
                // Hover highlighting runs only when no mouse button is down, so a drag that starts
                // off the buttons never lights them.
                if (e.Button == MouseButtons.None)
                {
                    SetTodayButtonHot(todayButton.Bounds.Contains(e.X, e.Y));
                    SetNoneButtonHot(noneButton.Bounds.Contains(e.X, e.Y));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Leaving the control resets the hot, pressed and captured state of both buttons, so a
        /// later release cannot trigger either.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetTodayButtonHot(false);
            SetTodayButtonPressed(false);
            todayButtonCaptured = false;
            SetNoneButtonHot(false);
            SetNoneButtonPressed(false);
            noneButtonCaptured = false;
        }

        /// <summary>
        /// Hit tests run in priority order: outside the popup, scroll arrows, month headers, days,
        /// then the Today and None buttons. Each match returns before the next test.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                base.OnMouseDown(e);
                Rectangle bounds;
                // While dropped down the control holds mouse capture, so a click anywhere else on
                // screen arrives here with coordinates outside the client area and closes the
                // popup as cancelled.
                if(droppedDown)
                {
                    bounds = ClientRectangle;
                    if (!bounds.Contains(e.X, e.Y))
                    {
                        GridUtilities.SetCapture(this, false);
                        CloseDropDown(true);
                        return;
                    }
                }
                int button;
                // The first step is taken at once; the timer then repeats it every 150 ms until
                // OnMouseUp disables it.
                for (button = 0; button < 2; button++)
                {
                    if (scrollButtons[button].Contains(e.X, e.Y))
                    {
                        if (button == 0)
                        {
                            scrollStep = -scrollMonths;
                        }
                        else
                        {
                            scrollStep = scrollMonths;
                        }
                        SetFirstMonth(firstMonth.AddMonths(scrollStep));
                        scrollTimer.Enabled = true;
                        return;
                    }
                }
                CalendarMonth month = GetMonthHeaderAt(e.X, e.Y);
                if (month != null)
                {
                    // The month offset is kept for OnMonthPicked(object), which subtracts it in months. With
                    // offset 2 and April picked, the first displayed month becomes February, so
                    // April lands in the panel that was clicked.
                    pickerMonthOffset = month.Offset;
                    CalendarButton header = month.Appearance;
                    Rectangle pickerBounds = header.Bounds;
                    // The picker covers the header minus 12 px at each side and 1 px at top and
                    // bottom, the same area that GetMonthHeaderAt treats as the header hit zone.
                    // The location is turned into screen coordinates because the picker is placed
                    // on screen.
                    pickerBounds.Inflate(-12, -1);
                    Point pickerLocation = pickerBounds.Location;
                    pickerLocation = PointToScreen(pickerLocation);
                    monthPicker.BackColor = ColorScheme.WindowColor;
                    monthPicker.ForeColor = ColorScheme.WindowTextColor;
                    monthPicker.Font = Font;
                    monthPicker.Month = new DateTime(month.Year, month.Month, 1);
                    monthPicker.SelectionBackColor = SystemColors.Highlight;
                    monthPicker.SelectionForeColor = SystemColors.HighlightText;
                    // The selection colours come from the selected format style. An empty or fully
                    // transparent back colour falls back to the system highlight.
                    Color color = GetSelectedFormatStyle().BackColor;
                    monthPicker.SelectionBackColor = color;
                    if (color.IsEmpty || color.A == 0)
                    {
                        monthPicker.SelectionBackColor = SystemColors.Highlight;
                    }
                    // An empty fore colour is paired with the back colour: HighlightText on the
                    // system highlight, WindowText on any custom back colour.
                    color = GetSelectedFormatStyle().ForeColor;
                    monthPicker.SelectionForeColor = color;
                    if (color.IsEmpty)
                    {
                        if (monthPicker.SelectionBackColor == SystemColors.Highlight)
                        {
                            monthPicker.SelectionForeColor = SystemColors.HighlightText;
                        }
                        else monthPicker.SelectionForeColor = SystemColors.WindowText;
                    }
                    // The picker opens on the first day of the clicked panel's month and reports
                    // its result through OnMonthPicked.
                    monthPicker.PerformShow(pickerLocation, pickerBounds.Size, monthPicker.Month);
                    return;
                }
                CalendarDay day = GetDayAt(e.X, e.Y);
                if (day != null)
                {
                    // Free style ignores day clicks, Single sets the value at once, and Range
                    // seeds a one-day range at the anchor and starts a drag.
                    switch (selectionStyle)
                    {
                        case SelectionStyleEnum.Free:
                            break;
                        case SelectionStyleEnum.Single:
                            SetValue(day.Date);
                            break;
                        case SelectionStyleEnum.Range:
                            rangeAnchor = day.Date;
                            SetSelectionRange(new DateRange(day.Date, day.Date));
                            selectingRange = true;
                            break;
                        default:
                            break;
                    }
                    return;
                }
                // Hot is cleared before the pressed state is set, so a button is never drawn hot
                // and pressed at the same time.
                SetTodayButtonHot(false);
                SetNoneButtonHot(false);
                if (todayButton.Bounds.Contains(e.X, e.Y))
                {
                    SetTodayButtonPressed(true);
                    todayButtonCaptured = true;
                }
                else if (noneButton.Bounds.Contains(e.X, e.Y))
                {
                    SetNoneButtonPressed(true);
                    noneButtonCaptured = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The panel is picked by integer division of the point by the panel size. For example,
        /// with 180 by 150 px panels the point (200, 40) gives row 0 and column 1, and months[0,1]
        /// resolves the day. A point past the grid returns null, and any exception from the lookup
        /// also yields null.
        /// </summary>
        private CalendarDay GetDayAt(int x, int y)
        {
            try
            {
                int row = (y / monthLayout.DayAreaSize.Height);
                int column = (x / monthLayout.DayAreaSize.Width);
                // validate
                if (row > monthRows - 1 || column > monthColumns - 1)
                    return null;
                CalendarMonth month = months[row, column];
                return month.HitTest(x, y);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The calendar is painted first and the border last, so the border stays on top of panel
        /// backgrounds and headers.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            PaintCalendar(pe.Graphics);
            PaintBorder(pe.Graphics);
        }

        /// <summary>
        /// Office2003 and themed styles draw a one-pixel border in the theme's control border
        /// colour. Other styles use the colour scheme's flat border.
        /// </summary>
        private void PaintBorder(Graphics graphics)
        {
            VisualStyleInfo settings = visualSettings;
            Rectangle bounds = ClientRectangle;
            if (settings != null && settings.VisualStyle == VisualStyle.Office2003)
            {
                Pen borderPen = new Pen(settings.VSM.GetColor(GridColors.ControlBorder));
                bounds = GridUtilities.DrawFlatBorder(graphics, borderPen, bounds);
                borderPen.Dispose();
                return;
            }
            if (settings != null && settings.UseVisualStyle)
            {
                Pen themedPen = new Pen(settings.VSM.GetColor(GridColors.ControlBorder));
                GridUtilities.DrawFlatBorder(graphics, themedPen, bounds);
                themedPen.Dispose();
                return;
            }
            GridUtilities.DrawBorder(graphics, ColorScheme, bounds, BorderStyle.Flat);
        }

        /// <summary>
        /// RefitMonthPanels runs before anything is drawn, so the panels used below match the
        /// current size. The whole client area is filled first, and each panel then paints its
        /// header and days over that fill.
        /// </summary>
        private void PaintCalendar(Graphics graphics)
        {
            RefitMonthPanels(false);
            Rectangle bounds = ClientRectangle;
            graphics.FillRectangle(ColorScheme.Background, bounds);
            foreach (CalendarMonth month in months)
            {
                PaintMonthHeader(graphics, month);
                PaintDays(graphics, month);
                // A separator is drawn 2 px below the sixth week row, from the left edge of its
                // first cell to the right edge of its seventh cell.
                Rectangle cell = month.GetDay(5, 0).Bounds;
                int lineY = cell.Bottom + 2;
                cell = month.GetDay(5, 0).Bounds;
                int left = cell.X;
                cell = month.GetDay(5, 6).Bounds;
                int right = cell.Right;
                if (visualSettings.UseVisualStyle)
                {
                    Pen linePen = new Pen(visualSettings.VSM.GetColor(GridColors.Gridline));
                    graphics.DrawLine(linePen, left, lineY, right, lineY);
                    linePen.Dispose();
                }
                else 
                    graphics.DrawLine(ColorScheme.GetBorderPen(), left, lineY, right, lineY);
            }
            // Button painting uses the same style order as month headers: Office2003 first, then
            // themed visual styles, then classic scheme buttons.
            if (visualSettings.VisualStyle == VisualStyle.Office2003)
            {
                PaintOfficeButton(graphics, todayButton, GetTodayText());
                PaintOfficeButton(graphics, noneButton, GetNoneText());
            }
            else if (visualSettings.UseVisualStyle)
            {
                PaintThemedTodayButton(graphics);
                PaintThemedNoneButton(graphics);
            }
            else
            {
                PaintTodayButton(graphics);
                PaintNoneButton(graphics);
            }
        }

        private void PaintThemedTodayButton(Graphics graphics)
        {
            if (todayButton.Visible)
            {
                Rectangle bounds = todayButton.Bounds;
                ButtonPainter.DrawButton(graphics, bounds, Font, todayText, todayButton.Hot, todayButton.Pressed, TextAlignment.Center, TextAlignment.Center, false, false);
            }
        }

        private void PaintThemedNoneButton(Graphics graphics)
        {
            if (noneButton.Visible)
            {
                Rectangle bounds = noneButton.Bounds;
                ButtonPainter.DrawButton(graphics, bounds, Font, noneText, noneButton.Hot, noneButton.Pressed, TextAlignment.Center, TextAlignment.Center, false, false);
            }
        }

        /// <summary>
        /// Hidden buttons are skipped. The fill, border and centred text are all drawn inside
        /// button.Bounds.
        /// </summary>
        private void PaintOfficeButton(Graphics graphics, CalendarButton button, string text)
        {
            if (button.Visible)
            {
                Color startColor, endColor;
                // Pressed colours win over hot colours, so a pressed button under the pointer is
                // drawn pressed.
                if (button.Pressed)
                {
                    startColor = visualSettings.VSM.GetColor(GridColors.PressedElement);
                    endColor = visualSettings.VSM.GetColor(GridColors.PressedElementGradient);
                }
                else if (button.Hot)
                {
                    startColor = visualSettings.VSM.GetColor(GridColors.HotElement);
                    endColor = visualSettings.VSM.GetColor(GridColors.HotElementGradient);
                }
                else
                {
                    startColor = visualSettings.VSM.GetColor(GridColors.Button);
                    endColor = visualSettings.VSM.GetColor(GridColors.ButtonGradient);
                }
                // The gradient runs top to bottom (90 degrees) over a rectangle 1 px larger on
                // each side than the filled area.
                Brush background = new LinearGradientBrush(Rectangle.Inflate(button.Bounds, 1, 1), startColor, endColor, 90f);
                graphics.FillRectangle(background, button.Bounds);
                background.Dispose();
                Pen borderPen = new Pen(visualSettings.VSM.GetColor(GridColors.ControlBorder));
                GridUtilities.DrawFlatBorder(graphics, borderPen, button.Bounds);
                borderPen.Dispose();
                DrawText(graphics, text, Font, SystemBrushes.ControlText, button.Bounds, StringAlignment.Center, StringAlignment.Center, false);
            }
        }

        /// <summary>
        /// The header background follows the visual style. The scroll arrows are then drawn with
        /// the month's header state, once for every panel that is painted.
        /// </summary>
        private void PaintMonthHeader(Graphics graphics, CalendarMonth month)
        {
            CalendarButton header = month.Appearance;
            Rectangle bounds = header.Bounds;
            if (visualSettings.VisualStyle == VisualStyle.Office2003)
            {
                Brush brush = new SolidBrush(visualSettings.VSM.GetColor(GridColors.HeaderGradient));
                graphics.FillRectangle(brush, bounds);
                brush.Dispose();
                brush = new SolidBrush(visualSettings.VSM.GetColor(GridColors.HeaderText));
                DrawText(graphics, month.Title, Font, brush, bounds, StringAlignment.Center, StringAlignment.Center, false);
                brush.Dispose();
            }
            else if (visualSettings.UseVisualStyle)
            {
                PaintThemedMonthHeader(graphics, month, month.Bounds);
            }
            else
            {
                header = month.Appearance;
                ColorScheme.PaintButton(graphics, bounds, header.Hot, header.Pressed);
                DrawText(graphics, month.Title, Font, ColorScheme.ForeBrush, bounds, StringAlignment.Center, StringAlignment.Center, false);
            }
            // Scroll arrows are squares as tall as the header, at the ends of the top row of headers.
            Rectangle arrowBounds = scrollButtons[0];
            header = month.Appearance;
            ColorScheme.DrawButtonSingleLineMark(graphics, arrowBounds, -1, header.Pressed, header.Hot, header.Enabled);
            arrowBounds = scrollButtons[1];
            header = month.Appearance;
            ColorScheme.DrawButtonSingleLineMark(graphics, arrowBounds, 1, header.Pressed, header.Hot, header.Enabled);
        }

        /// <summary>
        /// Classic-style Today button. The text uses the header font inside the button inset by 2
        /// px, centred on one line, with hotkey prefixes shown as plain text.
        /// </summary>
        private void PaintTodayButton(Graphics graphics)
        {
            if (todayButton.Visible)
            {
                Rectangle textBounds = todayButton.Bounds;
                ColorScheme.PaintButton(graphics, todayButton.Bounds, todayButton.Hot, todayButton.Pressed);
                textBounds.Inflate(-2, -2);
                StringFormat format = new StringFormat();
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.FormatFlags |= StringFormatFlags.NoWrap;
                // Pressed text shifts one pixel only on regular (3D) buttons.
                if (todayButton.Pressed && ColorScheme.ButtonAppearance == ButtonAppearance.Regular)
                {
                    textBounds.Offset(1, 1);
                }
                graphics.DrawString(todayText, GetHeaderFont(), ColorScheme.ForeBrush, textBounds, format);
                format.Dispose();
            }
        }

        /// <summary>
        /// Same steps as PaintTodayButton for the None button and noneText.
        /// </summary>
        private void PaintNoneButton(Graphics graphics)
        {
            if (noneButton.Visible)
            {
                Rectangle textBounds = noneButton.Bounds;
                ColorScheme.PaintButton(graphics, noneButton.Bounds, noneButton.Hot, noneButton.Pressed);
                textBounds.Inflate(-2, -2);
                StringFormat format = new StringFormat();
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.FormatFlags |= StringFormatFlags.NoWrap;
                if (noneButton.Pressed && ColorScheme.ButtonAppearance == ButtonAppearance.Regular)
                {
                    textBounds.Offset(1, 1);
                }
                graphics.DrawString(noneText, GetHeaderFont(), ColorScheme.ForeBrush, textBounds, format);
            }
        }

        /// <summary>
        /// Scans panels row by row and returns the first whose header, less 12 px on each side and
        /// 1 px top and bottom, contains the point. Returns null when none does.
        /// </summary>
        private CalendarMonth GetMonthHeaderAt(int x, int y)
        {
            for (int row = 0; row < monthRows; row++)
            {
                for (int column = 0; column < monthColumns; column++)
                {
                    CalendarMonth month = months[row, column];
                    CalendarButton header = month.Appearance;
                    Rectangle bounds = header.Bounds;
                    bounds.Inflate(-12, -1);
                    if (bounds.Contains(x, y))
                    {
                        return month;
                    }
                }
            }
            return null;
        }

        private void PaintDays(Graphics graphics, CalendarMonth month)
        {
            StringFormat format = new StringFormat();
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            // Far alignment right-aligns day numbers and day names in their cells; vertical
            // centring and NoWrap keep them on one line.
            format.Alignment = StringAlignment.Far;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;
            Pen linePen;
            // The classic Standard style takes the scheme's pen; other styles build a gridline pen
            // from the visual style manager, and only that built pen is disposed after the week
            // bar.
            if (visualSettings.VisualStyle == VisualStyle.Standard && !visualSettings.UseVisualStyle)
            {
                linePen = ColorScheme.e();
            }
            else
            {
                linePen = new Pen(visualSettings.VSM.GetColor(GridColors.Gridline));
            }
            int index = 0;
            CalendarDay day;
            Rectangle dayBounds;
            while (index < 7)
            {
                day = month.GetWeekBar(index);
                dayBounds = day.Bounds;
                // The bar is shortened by one pixel, so the underline at its Bottom is drawn
                // inside the bar rather than on the first day row.
                dayBounds.Height--;
                graphics.DrawLine(linePen, dayBounds.Left, dayBounds.Bottom, dayBounds.Right, dayBounds.Bottom);
                graphics.DrawString(dayNames[index], base.Font, ColorScheme.ForeBrush, dayBounds, format);
                index++;
            }
            // Pens from ColorScheme are not disposed here; only a pen created above is.
            if (linePen != ColorScheme.e())
            {
                linePen.Dispose();
            }
            // Office2003 takes the selection colours from the theme. Other styles use the selected
            // format style, with the window text colour when its fore colour is empty. Both
            // brushes are disposed once all 42 cells are painted.
            Brush selectedBackBrush, selectedTextBrush;
            if (visualSettings.VisualStyle == VisualStyle.Office2003)
            {
                selectedBackBrush = new SolidBrush(visualSettings.VSM.GetColor(GridColors.PressedElementGradient));
                selectedTextBrush = new SolidBrush(visualSettings.VSM.GetColor(GridColors.ButtonText));
            }
            else
            {
                selectedBackBrush = new SolidBrush(GetSelectedFormatStyle().BackColor);
                if (GetSelectedFormatStyle().ForeColor.IsEmpty)
                {
                    selectedTextBrush = new SolidBrush(ColorScheme.WindowTextColor);
                }
                else
                {
                    selectedTextBrush = new SolidBrush(GetSelectedFormatStyle().ForeColor);
                }
            }
            index = 0;
            while (index < 6)
            {
                for (int column = 0; column < 7; column++)
                {
                    day = month.GetDay(index, column);
                    dayBounds = day.Bounds;
                    bool selected;
                    // Single style compares each cell with selectedDate. Other styles use the flag
                    // set by SetSelectionRange(DateRange).
                    if (selectionStyle == SelectionStyleEnum.Single)
                    {
                        if (day.Date == selectedDate)
                        {
                            selected = true;
                        }
                        else
                        {
                            selected = false;
                        }
                    }
                    else 
                        selected = day.Selected;
                    Brush textBrush;
                    // Highlight and text appear only where day.Visible is true; other cells stay
                    // blank.
                    if (selected && day.Visible)
                    {
                        graphics.FillRectangle(selectedBackBrush, dayBounds);
                        textBrush = selectedTextBrush;
                    }
                    else if (day.Trailing)
                    {
                        textBrush = TrailingBrush;
                    }
                    else
                    {
                        textBrush = ColorScheme.ForeBrush;
                    }
                    // Falls back to the fore brush when there is no brush.
                    if (textBrush == null)
                    {
                        textBrush = ColorScheme.ForeBrush;
                    }
                    if (day.Visible)
                    {
                        Font font;
                        if (day.Bold)
                        {
                            font = boldFont;
                        }
                        else
                        {
                            font = base.Font;
                        }
                        graphics.DrawString(day.Text, font, textBrush, dayBounds, format);
                        // The today frame is drawn over the cell after its text, only for visible
                        // cells whose Date equals DateTime.Today exactly.
                        if (showTodayBorder && day.Date == DateTime.Today)
                        {
                            Pen todayPen = new Pen(todayBorderColor);
                            graphics.DrawRectangle(todayPen, dayBounds);
                            todayPen.Dispose();
                            todayPen = null;
                        }
                    }
                }
                index++;
            }
            selectedBackBrush.Dispose();
            selectedTextBrush.Dispose();
            format.Dispose();
            format = null;
        }

        /// <summary>
        /// Marks the whole client area for repaint.
        /// </summary>
        private void InvalidateAll()
        {
            Rectangle bounds = ClientRectangle;
            Region region = new Region(bounds);
            Invalidate(region);
        }

        /// <summary>
        /// Paints the header as a grid column header with the month title as caption and centred
        /// text in the theme's header text colour, so it matches the grid's headers. The steps run
        /// in order: background, adornments, foreground.
        /// </summary>
        private void PaintThemedMonthHeader(Graphics graphics, CalendarMonth month, Rectangle bounds)
        {
            GridEXColumn column = new GridEXColumn();
            column.Caption = month.Title;
            LayoutItem item = new LayoutItem(Janus.Windows.GridEX.Internal.LayoutItemType.ColumnHeader, null, column, bounds);
            CalendarButton header = month.Appearance;
            item.IsHot = header.Hot;
            header = month.Appearance;
            item.IsPressed = header.Pressed;
            GridEXFormatStyle style = new GridEXFormatStyle();
            style.TextAlignment = TextAlignment.Center;
            style.ForeColor = visualSettings.VSM.GetColor(GridColors.HeaderText);
            LayoutItemPainter painter = ColorScheme.VisualStyleManager.CreatePainter(item);
            painter.PaintBackground(graphics, item, style, bounds, false, false);
            painter.PaintAddornments(graphics, item, style, bounds);
            painter.PaintForeground(graphics, item, style, bounds, false, false);
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                // boldFont and headerFont follow every font change. Measure() must measure before FitMonthPanels() refits
                // the grid to the new panel size.
                boldFont = new Font(base.Font, FontStyle.Bold);
                headerFont = (Font)value.Clone();
                Measure();
                FitMonthPanels();
            }
        }

        /// <summary>
        /// Measures once and rebuilds the template panel. Day names are refreshed first because
        /// their widths can widen the day cell. Exceptions are swallowed, and the fields set before
        /// the failure keep their new values.
        /// </summary>
        protected internal  void Measure()
        {
            if (IsDisposed || Disposing)
            {
                return;
            }
            UpdateDayNames();
            try
            {
                if (ColorScheme != null)
                {
                    // The visual style info is refreshed here so the Office2003 checks below and
                    // the painting code use the current style.
                    visualSettings = ColorScheme.VisualStyleManager.GetVisualStyleInfo();
                }
                monthLayout = new CalendarMonth();
                Graphics graphics = base.CreateGraphics();
                graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
                // The sample string is only a measuring stick. Header height comes from it in
                // headerFont, and the day cell size comes from it in boldFont.
                SizeF size = graphics.MeasureString(bk.a("bb"), headerFont);
                // Header height is the measured height of the bk.a sample in headerFont, plus 8 px in
                // Office2003 style and 6 px otherwise.
                headerHeight = (int)size.Height;
                if (visualSettings != null && visualSettings.VisualStyle == VisualStyle.Office2003)
                {
                    headerHeight += 8;
                }
                else
                {
                    headerHeight = headerHeight + 6;
                }
                size = graphics.MeasureString(bk.a("bb"), boldFont);
                // Cells are the bold sample plus 2 px wide and 3 px tall, so bold marked dates
                // still fit.
                dayWidth = (int)size.Width + 2;
                dayHeight = (int)size.Height + 3;
                int index;
                for (index = 0; index < 7; index++)
                {
                    // A day name whose width plus 4 exceeds dayWidth sets dayWidth to that width
                    // plus 2. For example, with dayWidth 18, a name 20 px wide gives 24 > 18, and
                    // dayWidth becomes 22. Later names are compared against the new width.
                    size = graphics.MeasureString(dayNames[index], base.Font);
                    if ((int)size.Width + 4 > dayWidth)
                    {
                        dayWidth = (int)size.Width + 2;
                    }
                }
                marginWidth = dayWidth;
                // A panel is seven day columns plus a margin of one day width on each side, so
                // dayWidth 22 gives a header 198 px wide, placed 1 px in from the top-left corner.
                Rectangle headerBounds = new Rectangle(1, 1, marginWidth * 2 + dayWidth * 7, headerHeight);
                if (visualSettings != null && visualSettings.VisualStyle == VisualStyle.Office2003)
                {
                    headerBounds.Y += 4;
                    headerBounds.Height -= 4;
                    headerBounds.Inflate(-4, 0);
                }
                monthLayout.Bounds = headerBounds;
                // Day cells are laid out from the measured sizes at the origin. DayAreaSize, read
                // by FitMonthPanels and GetDayAt, comes from this layout.
                monthLayout.LayOut(dayWidth, dayHeight, marginWidth, new System.Drawing.Point(0, 0));
                graphics.Dispose();
                graphics = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills dayNames with seven abbreviated names in display order, starting at the chosen
        /// first day of week. dayNames must already have at least seven slots.
        /// </summary>
        private void UpdateDayNames()
        {
            System.Globalization.DateTimeFormatInfo format = GridUtilities.GetCurrentCulture().DateTimeFormat;
            int day;
            // Default follows the current culture. Any other value is cast straight to a DayOfWeek
            // number.
            if (firstDayOfWeek == DaysOfWeekEnum.Default)
            {
                day = (int)format.FirstDayOfWeek;
            }
            else
            {
                day = (int)firstDayOfWeek;
            }
            for (int index = 0; index < 7; index++)
            {
                // Wraps past Saturday (6) to Sunday (0). A start of Monday gives Monday through
                // Saturday, then Sunday.
                if (day == 7)
                {
                    day = 0;
                }
                string name = format.GetAbbreviatedDayName((System.DayOfWeek)day);
                if (dayNameAbbreviation == DayOfWeekAbbreviationEnum.FirstLetter)
                {
                    // FirstLetter keeps only the first character of the abbreviation; this assumes
                    // the abbreviation is not empty.
                    name = name.Substring(0, 1);
                }
                dayNames[index] = name;
                day++;
            }
        }

        public DaysOfWeekEnum GetFirstDayOfWeek()
        {
            return firstDayOfWeek;
        }

        /// <summary>
        /// Only the names change here. There is no remeasure or repaint, so the change shows after
        /// the next Measure or paint.
        /// </summary>
        public void SetFirstDayOfWeek(DaysOfWeekEnum value)
        {
            firstDayOfWeek = value;
            UpdateDayNames();
        }

        public DayOfWeekAbbreviationEnum GetDayNameAbbreviation()
        {
            return dayNameAbbreviation;
        }

        /// <summary>
        /// Shorter or longer names can change dayWidth, so the layout is remeasured and refitted
        /// here.
        /// </summary>
        public void SetDayNameAbbreviation(DayOfWeekAbbreviationEnum value)
        {
            dayNameAbbreviation = value;
            UpdateDayNames();
            Measure();
            FitMonthPanels();
        }

        /// <summary>
        /// Fits as many whole panels as the client area holds in each direction, with at least one,
        /// then snaps the control to exactly that grid. For example, a 400 px width with 198 px
        /// panels gives 2 columns, and the width becomes 396.
        /// </summary>
        protected internal void FitMonthPanels()
        {
            Rectangle bounds = ClientRectangle;
            System.Drawing.Size monthSize = monthLayout.DayAreaSize;
            int oldRows = monthRows;
            int oldColumns = monthColumns;
            monthColumns = bounds.Width / monthSize.Width;
            if (monthColumns == 0)
            {
                monthColumns = 1;
            }
            monthRows = bounds.Height / monthSize.Height;
            if (monthRows == 0)
            {
                monthRows = 1;
            }
            // A full repaint is requested only when the grid shape changes; a size change alone is
            // left to the Size assignment below.
            if (oldColumns != monthColumns || oldRows != monthRows)
            {
                InvalidateAll();
            }
            Size = new System.Drawing.Size(monthSize.Width * monthColumns, monthSize.Height * monthRows);
        }

        /// <summary>
        /// Same as FitMonthPanels, but the caller gives the grid shape. A zero row or column count
        /// becomes one.
        /// </summary>
        private void SetMonthGrid(int rows, int columns)
        {
            System.Drawing.Size monthSize = monthLayout.DayAreaSize;
            int oldRows = monthRows;
            int oldColumns = monthColumns;
            monthColumns = columns;
            if (monthColumns == 0)
            {
                monthColumns = 1;
            }
            monthRows = rows;
            if (monthRows == 0)
            {
                monthRows = 1;
            }
            if (oldColumns != monthColumns || oldRows != monthRows)
            {
                InvalidateAll();
            }
            Size = new System.Drawing.Size(monthSize.Width * monthColumns, monthSize.Height * monthRows);
        }

        private bool IsTodayButtonPressed()
        {
            return todayButton.Pressed;
        }

        /// <summary>
        /// The Hot and Pressed setters all follow one pattern: they change state and invalidate
        /// only the button's rectangle, and do nothing if the value is unchanged, so mouse moves do
        /// not cause repaints.
        /// </summary>
        private void SetTodayButtonPressed(bool pressed)
        {
            if (pressed != todayButton.Pressed)
            {
                todayButton.Pressed = pressed;
                Invalidate(todayButton.Bounds);
            }
        }

        private bool IsNoneButtonPressed()
        {
            return noneButton.Pressed;
        }

        private void SetNoneButtonPressed(bool pressed)
        {
            if (pressed != noneButton.Pressed)
            {
                noneButton.Pressed = pressed;
                Invalidate(noneButton.Bounds);
            }
        }

        private bool IsTodayButtonHot()
        {
            return todayButton.Hot;
        }

        private void SetTodayButtonHot(bool hot)
        {
            if (hot != todayButton.Hot)
            {
                todayButton.Hot = hot;
                Invalidate(todayButton.Bounds);
            }
        }

        private bool IsNoneButtonHot()
        {
            return noneButton.Hot;
        }

        private void SetNoneButtonHot(bool hot)
        {
            if (hot != noneButton.Hot)
            {
                noneButton.Hot = hot;
                Invalidate(noneButton.Bounds);
            }
        }

        /// <summary>
        /// Shared text helper. Hotkey prefixes are drawn literally, and wrapping stays on unless
        /// noWrap is true.
        /// </summary>
        private void DrawText(Graphics graphics, string text, Font font, Brush brush, Rectangle bounds, StringAlignment alignment, StringAlignment lineAlignment, bool noWrap)
        {
            StringFormat format = new StringFormat();
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            format.Alignment = alignment;
            format.LineAlignment = lineAlignment;
            if (noWrap)
            {
                format.FormatFlags = StringFormatFlags.NoWrap;
            }
            graphics.DrawString(text, font, brush, bounds, format);
            format.Dispose();
            format = null;
        }

        public DateTime GetFirstMonth()
        {
            return firstMonth;
        }

        public int GetScrollMonths()
        {
            return scrollMonths;
        }

        /// <summary>
        /// Not validated and no repaint: the value takes effect on the next arrow click.
        /// </summary>
        public void SetScrollMonths(int value)
        {
            scrollMonths = value;
        }

        /// <summary>
        /// A non-null date is the picked month; subtracting the clicked panel's offset makes that
        /// month appear in the clicked panel. A null result changes nothing, but capture is retaken
        /// either way so the popup keeps getting outside clicks.
        /// </summary>
        internal void OnMonthPicked(object date)
        {
            if (date != null)
            {
                SetFirstMonth(((DateTime)date).AddMonths(-pickerMonthOffset));
            }
            GridUtilities.SetCapture(this, true);
        }

        public DateTime[] GetMarkedDates()
        {
            return markedDates;
        }

        /// <summary>
        /// The array is kept as given, then marking is reapplied and the whole control repainted.
        /// The secondary set follows the same path.
        /// </summary>
        public void SetMarkedDates(DateTime[] dates)
        {
            markedDates = dates;
            MarkDates();
            InvalidateAll();
        }

        public DateTime[] GetSecondaryMarkedDates()
        {
            return secondaryMarkedDates;
        }

        public void SetSecondaryMarkedDates(DateTime[] dates)
        {
            secondaryMarkedDates = dates;
            MarkDates();
            InvalidateAll();
        }

        /// <summary>
        /// Dates outside displayRange are rejected before the panels are scanned. GridUtilities.CompareDates results
        /// are used only by their sign.
        /// </summary>
        private CalendarMonth GetMonthForDate(object date)
        {
            if (date == null || !(date is DateTime))
            {
                return null;
            }
            if (GridUtilities.CompareDates(date, displayRange.GetStart()) < 0 || GridUtilities.CompareDates(date, displayRange.GetEnd()) > 0)
            {
                return null;
            }
            // Panels are scanned row by row, and the first whose Coverage holds the date is
            // returned.
            for (int row = 0; row < monthRows; row++)
            {
                for (int column = 0; column < monthColumns; column++)
                {
                    CalendarMonth month = months[row, column];
                    if (GridUtilities.CompareDates(date, month.Coverage.GetStart()) >= 0)
                    {
                        if (GridUtilities.CompareDates(date, month.Coverage.GetEnd()) <= 0)
                        {
                            return month;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the selected date boxed as an object, or null after None was chosen or a null
        /// value was set.
        /// </summary>
        public object GetValue()
        {
            if (!isNullValue)
            {
                return selectedDate;
            }
            return null;
        }

        public void SetValue(object value)
        {
            // A null value shows today's date but keeps isNullValue set, so GetValue() still returns
            // null.
            isNullValue = false;
            if (value == null)
            {
                DateTime now = DateTime.Now;
                value = now.Date;
                isNullValue = true;
            }
            // The old cell is invalidated before the value changes and the new cell after, so both
            // the old and the new highlight repaint.
            InvalidateDate(selectedDate);
            selectedDate = (DateTime)value;
            // A date before the first shown month scrolls so that its month becomes the first
            // panel; SetFirstMonth then handles the repaint and the final invalidation is skipped.
            if (selectedDate < firstMonth)
            {
                SetFirstMonth(new DateTime(selectedDate.Year, selectedDate.Month, 1));
                return;
            }
            // The visible span is the panel count in months starting at firstMonth. An empty grid
            // counts as one panel.
            int monthCount = months.Length;
            if (monthCount == 0)
            {
                monthCount = 1;
            }
            // The last visible day is the final day of the last panel's month. With four panels
            // starting in March, that is the last day of June, and a value in July scrolls so July
            // is the first panel.
            DateTime date = firstMonth.AddMonths(monthCount - 1);
            date = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            if (selectedDate > date)
            {
                date = new DateTime(selectedDate.Year, selectedDate.Month, 1);
                SetFirstMonth(date);
                return;
            }
            InvalidateDate(selectedDate);
        }

        /// <summary>
        /// Resolves a date to its cell by finding its panel first. Returns null for null, for a
        /// non-DateTime value, outside displayRange, or when no panel covers the date.
        /// </summary>
        private CalendarDay GetDayForDate(object date)
        {
            if (date == null || !(date is DateTime))
            {
                return null;
            }
            if (GridUtilities.CompareDates(date, displayRange.GetStart()) < 0 || GridUtilities.CompareDates(date, displayRange.GetEnd()) > 0)
            {
                return null;
            }
            CalendarMonth month = GetMonthForDate(date);
            if (month != null)
            {
                return month.GetDay(date);
            }
            return null;
        }

        /// <summary>
        /// Invalidates only the cell of a date currently shown; a date with no cell does nothing.
        /// </summary>
        private void InvalidateDate(DateTime date)
        {
            CalendarDay day = GetDayForDate(date);
            if (day != null)
            {
                InvalidateRectangle(day.Bounds);
            }
        }

        private void InvalidateRectangle(Rectangle bounds)
        {
            Region region = new Region(bounds);
            Invalidate(region);
        }

        public Color GetTodayBorderColor()
        {
            return todayBorderColor;
        }

        /// <summary>
        /// Only stores the colour; unlike SetShowTodayBorder, it does not repaint, so the new
        /// colour shows at the next paint.
        /// </summary>
        public void SetTodayBorderColor(Color color)
        {
            todayBorderColor = color;
        }

        public bool GetShowTodayBorder()
        {
            return showTodayBorder;
        }

        public void SetShowTodayBorder(bool value)
        {
            showTodayBorder = value;
            InvalidateAll();
        }

        public Color GetCustomBackColor()
        {
            return customBackColor;
        }

        public void SetCustomBackColor(Color color)
        {
            customBackColor = color;
            InvalidateAll();
        }

        public Color GetCustomForeColor()
        {
            return customForeColor;
        }

        public void SetCustomForeColor(Color color)
        {
            customForeColor = color;
            InvalidateAll();
        }

        public SelectionStyleEnum GetSelectionStyle()
        {
            return selectionStyle;
        }

        /// <summary>
        /// Switching to Range with no range yet seeds a one-day range at selectedDate. An existing
        /// range is passed back through SetSelectionRange, so the current maximum count is applied
        /// to it.
        /// </summary>
        public void SetSelectionStyle(SelectionStyleEnum style)
        {
            selectionStyle = style;
            if (selectionStyle == SelectionStyleEnum.Range)
            {
                if (selectionRange.GetStart() == null && selectionRange.GetEnd() == null)
                {
                    SetSelectionRange(new DateRange(selectedDate, selectedDate));
                    return;
                }
                SetSelectionRange(selectionRange);
            }
        }

        /// <summary>
        /// Normalises the range, clamps its length, clears the Selected flag on the old range's
        /// visible cells, sets it on the new range's cells, and repaints only the union of those
        /// cells.
        /// </summary>
        public void SetSelectionRange(DateRange range)
        {
            Region region = new Region(new Rectangle(0, 0, 0, 0));
            DateRange newRange = range;
            // Ends given in reverse order are swapped, so a drag to an earlier day still yields
            // start before end.
            if (GridUtilities.CompareDates(newRange.GetStart(), newRange.GetEnd()) > 0)
            {
                DateTime start = (DateTime)newRange.GetStart();
                newRange.SetStart(newRange.GetEnd());
                newRange.SetEnd(start);
            }
            // CountDays is inclusive, so a one-day range counts 1.
            int dayCount = CountDays((DateTime)newRange.GetStart(), (DateTime)newRange.GetEnd());
            DateTime anchor;
            // Without an anchor the end is pulled in from the start. With an anchor the range is
            // cut back to the anchor's side. For example, with a limit of 7, an anchor on the 20th
            // and a drag back to the 5th, the start becomes the 14th and the end stays the 20th,
            // which is 7 days.
            if (dayCount > maxSelectionCount)
            {
                if (rangeAnchor == null)
                {
                    anchor = (DateTime)newRange.GetStart();
                    newRange.SetEnd(anchor.AddDays((double)maxSelectionCount));
                }
                else if (GridUtilities.CompareDates(rangeAnchor, newRange.GetStart()) > 0)
                {
                    anchor = (DateTime)rangeAnchor;
                    newRange.SetStart(anchor.AddDays((double)(-maxSelectionCount + 1)));
                }
                else
                {
                    anchor = (DateTime)rangeAnchor;
                    newRange.SetEnd(anchor.AddDays((double)(maxSelectionCount - 1)));
                }
            }
            // An unchanged range returns early, with no flag updates and no repaint.
            if (newRange.GetStart() == selectionRange.GetStart() && newRange.GetEnd() == selectionRange.GetEnd())
            {
                return;
            }
            // Only days with a visible cell are touched; GetDayForDate returns null for the rest,
            // so a long range costs a lookup per day but repaints only what is shown.
            if (selectionRange.GetStart() != null && selectionRange.GetEnd() != null)
            {
                DateTime date;
                date = (DateTime)selectionRange.GetStart();
                while (GridUtilities.CompareDates(date, selectionRange.GetEnd()) <= 0)
                {
                    CalendarDay day = GetDayForDate(date);
                    if (day != null)
                    {
                        day.Selected = false;
                        region.Union(day.Bounds);
                        day = null;
                    }
                    date = date.AddDays(1);
                }
            }
            // A range with only one end becomes a single day at that end.
            if (newRange.GetStart() == null)
            {
                newRange.SetStart(newRange.GetEnd());
            }
            if (newRange.GetEnd() == null)
            {
                newRange.SetEnd(newRange.GetStart());
            }
            selectionRange = newRange;
            if (selectionRange.GetStart() != null && selectionRange.GetEnd() != null)
            {
                DateTime date;
                date = (DateTime)selectionRange.GetStart();
                while (GridUtilities.CompareDates(date, selectionRange.GetEnd()) <= 0)
                {
                    CalendarDay day = GetDayForDate(date);
                    if (day != null)
                    {
                        day.Selected = true;
                        region.Union(day.Bounds);
                        day = null;
                    }
                    date = date.AddDays(1);
                }
            }
            // One invalidation covers both the deselected and the selected cells.
            Invalidate(region);
        }

        public int GetMaxSelectionCount()
        {
            return maxSelectionCount;
        }

        /// <summary>
        /// Range style reclamps the current range to the new limit; Free style only repaints.
        /// </summary>
        public void SetMaxSelectionCount(int count)
        {
            maxSelectionCount = count;
            if (selectionStyle == SelectionStyleEnum.Range)
            {
                SetSelectionRange(selectionRange);
            }
            else if (selectionStyle == SelectionStyleEnum.Free)
            {
                InvalidateAll();
            }
        }

        /// <summary>
        /// Counts calendar days from one date to the other, inclusive, ignoring time of day and
        /// order. For example, the 3rd and the 9th of a month give 6 + 1 = 7, as do the 9th and the
        /// 3rd.
        /// </summary>
        private int CountDays(DateTime first, DateTime second)
        {
            DateTime firstDate = first.Date;
            DateTime secondDate = second.Date;
            TimeSpan difference = firstDate.Subtract(secondDate);
            int days = difference.Days;
            if (days < 0)
            {
                days = -days;
            }
            return days + 1;
        }
        /// <summary>
        /// Gives code outside the control a way to run the same key handling as ProcessDialogKey.
        /// </summary>
        internal bool ProcessDropDownKey(Keys keyData)
        {
            return ProcessDialogKey(keyData);
        }
        /// <summary>
        /// Navigation keys move the selected date through SetValue, which also scrolls the panels.
        /// They start from selectedDate even after None, and SetValue clears the null flag.
        /// AddMonths clamps to the month's end, so the 31st plus one month in a 30-day month lands
        /// on the 30th.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys key = keyData;
            switch (key)
            {
                case Keys.PageUp:
                    SetValue(selectedDate.AddMonths(-1));
                    break;
                case Keys.PageDown:
                    SetValue(selectedDate.AddMonths(1));
                    break;
                case Keys.Down:
                    SetValue(selectedDate.AddDays(7));
                    break;
                case Keys.Up:
                    SetValue(selectedDate.AddDays(-7));
                    break;
                case Keys.Right:
                    SetValue(selectedDate.AddDays(1));
                    break;
                case Keys.Left:
                    SetValue(selectedDate.AddDays(-1));
                    break;
                // Enter, F4 and Alt+Up close and accept; Escape closes and cancels.
                case Keys.Return:
                case Keys.F4:
                case Keys.Alt | Keys.Up:
                    CloseDropDown(false);
                    break;
                case Keys.Escape:
                    CloseDropDown(true);
                    break;
                // Tab is reported as not handled, so the control does not consume it and it can
                // reach other handlers.
                case Keys.Tab:
                    return false;
                default:
                    return base.ProcessDialogKey(keyData);
            }
            return true;
        }

        public string GetTodayText()
        {
            return todayText;
        }

        /// <summary>
        /// Only stores the text. Button layout and painting are not refreshed here, so the new text
        /// shows on the next paint.
        /// </summary>
        public void SetTodayText(string text)
        {
            if (text != todayText)
            {
                todayText = text;
            }
        }

        public string GetNoneText()
        {
            return noneText;
        }

        public void SetNoneText(string text)
        {
            if (text != noneText)
            {
                noneText = text;
            }
        }

        /// <summary>
        /// Builds the predefined selected style on first use when none has been set, so callers
        /// never get null.
        /// </summary>
        internal GridEXFormatStyle GetSelectedFormatStyle()
        {
            if (selectedFormatStyle == null)
            {
                this.selectedFormatStyle = new GridEXFormatStyle(null, PredefinedStyle.SelectedFormatStyle);
            }
            return this.selectedFormatStyle;
        }

        internal void SetSelectedFormatStyle(GridEXFormatStyle style)
        {
            selectedFormatStyle = style;
            if (selectedFormatStyle != null)
            {
                // The style is copied, so later changes to the caller's object do not reach the
                // calendar. Empty colors become the system highlight colors. A null style leaves
                // the field null, and GetSelectedFormatStyle() then builds the default.
                selectedFormatStyle = new GridEXFormatStyle(selectedFormatStyle);
                if (selectedFormatStyle.ForeColor == Color.Empty)
                {
                    selectedFormatStyle.ForeColor = SystemColors.HighlightText;
                }
                if (selectedFormatStyle.BackColor == Color.Empty)
                {
                    selectedFormatStyle.BackColor = SystemColors.Highlight;
                }
            }
        }

        /// <summary>
        /// Message 31 (WM_CANCELMODE) closes the popup as cancelled before default processing runs.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == 31)
            {
                CloseDropDown(true);
                base.WndProc(ref msg);
                return;
            }
            base.WndProc(ref msg);
        }

        /// <summary>
        /// One-shot timer used to retake mouse capture 20 ms after events that can lose it. It is
        /// null when idle.
        /// </summary>
        private System.Windows.Forms.Timer focusTimer;

        /// <summary>
        /// Each call creates a new timer; the tick handler disposes the one held in focusTimer
        /// after a single tick.
        /// </summary>
        private void StartFocusTimer()
        {
            focusTimer = new System.Windows.Forms.Timer();
            focusTimer.Interval = 20;
            focusTimer.Tick += new EventHandler(OnFocusTimerTick);
            focusTimer.Enabled = true;
        }

        /// <summary>
        /// Capture is retaken only while the popup is visible, so a closed drop-down does not grab
        /// the mouse. The timer is then stopped, unhooked and disposed, so it fires once.
        /// </summary>
        private void OnFocusTimerTick(object sender, EventArgs e)
        {
            if (Visible)
            {
                GridUtilities.SetCapture(this, true);
            }
            if (focusTimer != null)
            {
                focusTimer.Stop();
                focusTimer.Tick -= new EventHandler(OnFocusTimerTick);
                focusTimer.Dispose();
                focusTimer = null;
            }
        }
        /// <summary>
        /// Parent window handle saved while the control floats as a popup; zero when not dropped
        /// down.
        /// </summary>
        private IntPtr previousParent;
        /// <summary>
        /// droppedDown is set first so that close requests during showing are honoured. Layout is
        /// measured before Width is used for placement.
        /// </summary>
        internal void ShowDropDown(Rectangle ownerBounds, IDropDownOwner owner)
        {
            droppedDown = true;
            dropDownOwner = owner;
            // Measure() remeasures the layout before Width is read below, so the popup is placed using
            // its current size.
            Measure();
            LayOutMonths();
            // The popup's right edge sits 3 px inside the owner's right edge, 1 px below it. For
            // example, an owner ending at x = 500 with a 200 px wide popup gives left = 297.
            int left = ownerBounds.Right - Width - 3;
            int top = ownerBounds.Bottom + 1;
            // The handle returned by NativeMethods.SetParent is kept so that HideDropDown can pass it back to NativeMethods.SetParent
            // when the drop-down closes. h then resets it to zero.
            previousParent = NativeMethods.SetParent(Handle, IntPtr.Zero);
            Point location = new Point(left, top);
            // Horizontal placement is pulled back inside the virtual screen: first from the right
            // edge, then from the left.
            if (location.X + Width > SystemInformation.VirtualScreen.Right)
            {
                location.X = SystemInformation.VirtualScreen.Right - Width;
            }
            if (location.X < SystemInformation.VirtualScreen.Left)
            {
                location.X = SystemInformation.VirtualScreen.Left;
            }
            // If the popup would run off the bottom, it flips above the owner when there is more
            // room above than below, and shrinks to fit if it still overflows the top. Otherwise
            // it keeps its place and its height is cut to the space below.
            if (location.Y + Height > SystemInformation.VirtualScreen.Bottom)
            {
                if (ownerBounds.Y > SystemInformation.VirtualScreen.Bottom - ownerBounds.Bottom)
                {
                    location.Y = ownerBounds.Y - Height;
                    if (location.Y < SystemInformation.VirtualScreen.Top)
                    {
                        location.Y = SystemInformation.VirtualScreen.Top;
                        Height = ownerBounds.Y;
                    }
                }
                else
                {
                    Height = SystemInformation.VirtualScreen.Bottom - ownerBounds.Bottom;
                }
            }
            Location = location;
            // HWND_TOPMOST with SWP_NOSIZE | SWP_NOMOVE raises the popup above other windows
            // without changing the size and place set above.
            NativeMethods.SetWindowPos(Handle, new IntPtr(-1), 0, 0, 0, 0, 3);
            Visible = true;
            // Update paints the popup at once, before control returns to the caller.
            Update();
        }

        internal void CloseDropDown(bool cancel)
        {
            // Only an open drop-down (droppedDown true) is closed. Repeated calls from mouse, keys and
            // window messages therefore notify the owner at most once.
            if (!droppedDown)
            {
                return;
            }
            HideDropDown(cancel);
            if (dropDownOwner != null)
            {
                dropDownOwner.OnDropListHide(cancel);
                dropDownOwner = null;
            }
        }

        /// <summary>
        /// Hides the popup, restores the saved parent and releases capture. Unlike CloseDropDown it
        /// does not notify the owner.
        /// </summary>
        internal void HideDropDown(bool cancel)
        {
            // droppedDown is cleared before Hide, so any call to CloseDropDown reached while hiding finds the
            // drop-down already closed.
            droppedDown = false;
            Hide();
            NativeMethods.SetParent(Handle, previousParent);
            GridUtilities.SetCapture(this, false);
            previousParent = IntPtr.Zero;
        }

        /// <summary>
        /// The popup is created as its own window, so it can sit outside the owner's bounds on
        /// screen.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // Extended style 128 (WS_EX_TOOLWINDOW) keeps the popup off the taskbar.
                createParams.ExStyle |= 128;
                // A window of its own (WS_POPUP, not WS_CHILD): Mono keeps a parentless child window hidden.
                createParams.Style = (createParams.Style & ~0x40000000) | unchecked((int)0x80000000);
                return createParams;
            }
        }
    }
}
