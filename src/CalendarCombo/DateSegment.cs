/*
 * Models one piece of a date/time mask, either a fixed literal or one field of a date such as day,
 * month, year, hour or AM/PM. The constructor classifies the pattern text by prefix into a
 * PortionType and picks the text alignment. SetValue loads the segment from a date, CheckTypedChar
 * consumes keystrokes into currentText, intValue and the displayed Literal and marks the segment
 * updated, and ApplyValue folds an updated value back into a date; Increment and Decrement step
 * the field directly. SetValue must run before typing, since the day range check reads the date it
 * stores, and changing the highlight clears the updated flag so typed text is dropped.
 */
using System;
using System.Globalization;
using System.Drawing;

namespace Janus.Windows.CalendarCombo
{
    /// <summary>
    /// This class will hold the properties and actions for the custom
    /// user mask pattern.
    /// </summary>
    internal partial class DateSegment
    {
        /// <summary>
        /// Holds the literal text for literal and separator segments and, while editing, the text
        /// to display (typed digits, the matched month name or the AM/PM designator).
        /// </summary>
        private string mask = bh.a("");        
        private string formatPattern = bh.a("");
        private bool highlighted = false;
        /// <summary>
        /// Characters typed so far for this segment; SetValue clears it, except for years, where it
        /// is filled with the current year.
        /// </summary>
        private string currentText = bh.a("");
        /// <summary>
        /// Numeric value of the field being edited: day, month (1 to 12), hour, minute, second,
        /// year, or 0 for AM and 1 for PM.
        /// </summary>
        private int intValue = 0;
        /// <summary>
        /// Public and replaced per instance, so each segment has its own StringFormat to change.
        /// </summary>
        public StringFormat textFormat = null;
        public Rectangle bounds;
        private PortionType type;
        /// <summary>
        /// Date captured by SetValue; CheckValue uses its year and month to find how many days the
        /// month has.
        /// </summary>
        private DateTime currentDateValue;
        /// <summary>
        /// True once a typed character was accepted; ApplyValue returns its input unchanged while
        /// this is false.
        /// </summary>
        private bool isUpdated = false;

        /// <summary>
        /// Literal or empty text becomes a Literal segment with the text as its mask; anything else
        /// is kept as the format pattern and typed by its first characters, tested in order with
        /// the first match winning. A pattern that matches none of the tests keeps the default
        /// PortionType.
        /// </summary>
        internal DateSegment(bool literal, string text)
        {
            // Clones GenericTypographic so the alignment and flag changes below touch only this
            // segment's copy, not the shared instance.
            textFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
            textFormat.LineAlignment = StringAlignment.Center;
            textFormat.FormatFlags = StringFormatFlags.NoWrap;

            textFormat.Trimming = StringTrimming.None;
            textFormat.FormatFlags = textFormat.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;
            textFormat.FormatFlags = textFormat.FormatFlags | StringFormatFlags.NoClip;

            if (literal || text.Length == 0)
            {
                type = PortionType.Literal;
                mask = text;
            }
            else
            {
                formatPattern = text;
                // The month-name patterns are empty in this code, and every text starts with an empty
                // one: they are passed over, so a run of month characters is a month number.
                if (bh.a("").Length > 0 && text.StartsWith(bh.a("")))
                {
                    type = PortionType.MonthName;
                }
                else if (bh.a("").Length > 0 && text.StartsWith(bh.a("")))
                {
                    type = PortionType.MonthAbbreviated;
                }
                else if (text.StartsWith(bh.a("\u0017")))
                {
                    type = PortionType.Month;
                }
                else if (text.StartsWith(bh.a(">>>")))
                {
                    type = PortionType.DayOfWeek;
                }
                else if (text.StartsWith(bh.a(">")))
                {
                    type = PortionType.Day;
                }
                else if (text.StartsWith(bh.a("#")))
                {
                    type = PortionType.Year;
                }
                else if (text.StartsWith(bh.a("2")))
                {
                    type = PortionType.Hour12;
                }
                else if (text.StartsWith(bh.a("\u0012")))
                {
                    type = PortionType.Hour24;
                }
                else if (text.StartsWith(bh.a("7")))
                {
                    type = PortionType.Minute;
                }
                else if (text.StartsWith(bh.a(")")))
                {
                    type = PortionType.Second;
                }
                else if (text.StartsWith(bh.a(".")))
                {
                    type = PortionType.AMPM;
                }
                else if (text.StartsWith(bh.a("u")))
                {
                    type = PortionType.DateSeparator;
                    // Separator segments show the current culture's separator, not the pattern
                    // text.
                    mask = DateTimeFormatInfo.CurrentInfo.DateSeparator;
                }
                else if (text.StartsWith(bh.a("`")))
                {
                    mask = DateTimeFormatInfo.CurrentInfo.TimeSeparator;
                    type = PortionType.TimeSeparator;
                }
            }

            // Text-like segments are centred; numeric fields are aligned to the far edge so
            // shorter values line up.
            switch (type)
            {
                case PortionType.MonthAbbreviated:
                case PortionType.MonthName:
                case PortionType.DayOfWeek:
                case PortionType.DateSeparator:
                case PortionType.TimeSeparator:
                case PortionType.Literal:
                    textFormat.Alignment = StringAlignment.Center;
                    break;
                default:
                    textFormat.Alignment = StringAlignment.Far;
                    break;
            }
        }

        /// <summary>
        /// Is the value of the portion within the dates bounds
        /// </summary>
        public bool IsComplete()
        {
            {
                // Reports whether typing has filled the segment. For example, a Day segment
                // holding "7" is incomplete and "07" is complete; years need four characters and
                // AM/PM must equal a designator ignoring case.
                switch (type)
                {
                    case PortionType.Year:
                        if (currentText.Length == 4)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }

                    case PortionType.MonthName:
                    case PortionType.MonthAbbreviated:
                        // A month name is complete once the typed text is as long as the matched
                        // name, or when it holds two characters that are both non-letters, meaning
                        // a two-digit month number.
                        if (currentText.Length == mask.Length)
                        {
                            return true;
                        }
                        else if (currentText.Length == 2)
                        {
                            if (Char.IsLetter(currentText, 0))
                            {
                                return false;
                            }
                            if (Char.IsLetter(currentText, 1))
                            {
                                return false;
                            }

                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case PortionType.AMPM:
                        if (currentText.ToUpper() == DateTimeFormatInfo.CurrentInfo.AMDesignator.ToUpper())
                        {
                            return true;
                        }
                        if (currentText.ToUpper() == DateTimeFormatInfo.CurrentInfo.PMDesignator.ToUpper())
                        {
                            return true;
                        }
                        return false;
                    case PortionType.Day:
                    default:
                        if (currentText.Length == 2)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                }
            }
        }

        /// <summary>
        /// This function will draw the string to 
        /// the graphics object
        /// </summary>
        /// <param name="e">GDI+ object</param>
        /// <param name="f">Font to draw</param>
        /// <param name="width">Width of rectangle</param>
        /// <param name="height">Height of rectangle</param>
        /// <param name="x">x Value</param>
        /// <param name="dt">Current date to draw</param>
        public void Draw(Graphics e, Font f, int width, int height, int x, DateTime dt)
        {
            // After drawing, the stored rectangle is shifted left by its own width.
            DrawString(e, f, width, height, x, dt);
            bounds.X -= bounds.Width;
        }


        /// <summary>
        /// Port Type this instance contains.
        /// </summary>
        public PortionType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// Should the cursor in the combo include this portion.
        /// </summary>
        public bool IsSelectable()
        {
            {
                // Separators, literals and day-of-week names are skipped by the cursor;
                // SetHighlighted also refuses to highlight them.
                switch(type)
                {
                    case PortionType.DayOfWeek:
                    case PortionType.DateSeparator:
                    case PortionType.TimeSeparator:
                    case PortionType.Literal:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Handles incrementing the selected portion
        /// of the date
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="inc"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public DateTime Increment(DateTime dt, DateIncrements inc, DateTime max)
        {
            // Adds the step for this segment's field only and wraps once around that field's
            // range, leaving the other fields alone; a Year step clamps at max.Year instead of
            // wrapping. The day is clamped to the new month's length last, so 31 January plus one
            // month gives the last day of February.
            int Year = dt.Year;
            int Month = dt.Month;
            int Day = dt.Day;
            int Hour = dt.Hour;
            int Minute = dt.Minute;
            int Second = dt.Second;
            switch (type)
            {
                case PortionType.AMPM:
                    // AM/PM toggles by twelve hours, keeping the date.
                    if (Hour < 12)
                    {
                        Hour += 12;
                    }
                    else
                    {
                        Hour -= 12;
                    }
                    break;
                case PortionType.Day:
                    Day += inc.day;
                    if (Day > DateTime.DaysInMonth(Year, Month))
                    {
                        // Wraps by one month length; day 31 plus 1 in a 31-day month gives 1 in
                        // the same month.
                        Day -= DateTime.DaysInMonth(Year, Month);
                    }
                    break;
                case PortionType.Hour12:
                    // Stays in the same half of the day: hour 11 plus 1 becomes 0, and hour 23
                    // plus 1 becomes 12.
                    if (Hour < 12)
                    {
                        Hour += inc.hour;
                        if (Hour > 11)
                        {
                            Hour -= 12;
                        }
                    }
                    else
                    {
                        Hour += inc.hour;
                        if (Hour > 23)
                        {
                            Hour -= 12;
                        }
                    }
                    break;
                case PortionType.Hour24:
                    Hour += inc.hour;
                    if (Hour > 23)
                    {
                        Hour -= 24;
                    }
                    break;
                case PortionType.Minute:
                    Minute += inc.minute;
                    if (Minute > 59)
                    {
                        Minute -= 60;
                    }
                    break;
                case PortionType.Month:
                case PortionType.MonthAbbreviated:
                case PortionType.MonthName:
                    Month += inc.month;
                    // Wraps using the current culture calendar's month count for the year.
                    if (Month > DateTimeFormatInfo.CurrentInfo.Calendar.GetMonthsInYear(Year))
                    {
                        Month -= DateTimeFormatInfo.CurrentInfo.Calendar.GetMonthsInYear(Year);
                    }
                    break;
                case PortionType.Second:
                    Second += inc.second;
                    if (Second > 59)
                    {
                        Second -= 60;
                    }
                    break;
                case PortionType.Year:
                    Year += inc.year;
                    if (Year > max.Year)
                    {
                        Year = max.Year;
                    }
                    // Kept in intValue so GetText can show the stepped year while the segment is
                    // highlighted.
                    intValue = Year;
                    break;
            }
            if (Day > DateTime.DaysInMonth(Year, Month))
            {
                Day = DateTime.DaysInMonth(Year, Month);
            }

            return new DateTime(Year, Month, Day, Hour, Minute, Second);
        }

        /// <summary>
        /// Handles the decrement of the selected portion
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dec"></param>
        /// <param name="min"></param>
        /// <returns></returns>
        public DateTime Decrement(DateTime dt, DateIncrements dec, DateTime min)
        {
            // Mirror of Increment: subtracts the step from this segment's field, wraps below the
            // field's start, clamps the year at min.Year and finally clamps the day to the month
            // length.
            int Year = dt.Year;
            int Month = dt.Month;
            int Day = dt.Day;
            int Hour = dt.Hour;
            int Minute = dt.Minute;
            int Second = dt.Second;
            switch (type)
            {
                case PortionType.AMPM:
                    if (Hour < 12)
                    {
                        Hour += 12;
                    }
                    else
                    {
                        Hour -= 12;
                    }
                    break;
                case PortionType.Day:
                    Day -= dec.day;
                    if (Day < 1)
                    {
                        Day += DateTime.DaysInMonth(Year, Month);
                    }
                    break;
                case PortionType.Hour12:
                    if (Hour < 12)
                    {
                        Hour -= dec.hour;
                        if (Hour < 0)
                        {
                            Hour += 12;
                        }
                    }
                    else
                    {
                        // PM hours are taken down to the 0-11 range, stepped and wrapped, then
                        // moved back to PM: hour 13 minus 1 gives 12, and hour 12 minus 1 gives
                        // 23.
                        Hour -= 12;
                        Hour -= dec.hour;
                        if (Hour < 0)
                        {
                            Hour += 12;
                        }
                        if (Hour < 12)
                        {
                            Hour += 12;
                        }
                    }
                    break;
                case PortionType.Hour24:
                    Hour -= dec.hour;
                    if (Hour < 0)
                    {
                        Hour += 24;
                    }
                    break;
                case PortionType.Minute:
                    Minute -= dec.minute;
                    if (Minute < 0)
                    {
                        Minute += 60;
                    }
                    break;
                case PortionType.Month:
                case PortionType.MonthAbbreviated:
                case PortionType.MonthName:
                    Month -= dec.month;
                    if (Month < 1)
                    {
                        // Month 1 minus 1 wraps to 12.
                        Month += 12;
                    }
                    break;
                case PortionType.Second:
                    Second -= dec.second;
                    if (Second < 0)
                    {
                        Second += 60;
                    }
                    break;
                case PortionType.Year:
                    Year -= dec.year;
                    if (Year < min.Year)
                    {
                        Year = min.Year;
                    }
                    intValue = Year;
                    break;
            }
            // Needed after a month or year change, such as stepping a 31st into a 30-day month.
            if (Day > DateTime.DaysInMonth(Year, Month))
            {
                Day = DateTime.DaysInMonth(Year, Month);
            }

            return new DateTime(Year, Month, Day, Hour, Minute, Second);
        }


        /// <summary>
        /// Literal value.
        /// </summary>
        public string Literal
        {
            // The mask text; typing code sets it to the text to display for the field.
            get
            {
                return mask;
            }
            set
            {
                mask = value;
            }
        }

        /// <summary>
        /// User Pattern
        /// </summary>
        public string UserMask
        {
            // The format pattern given to the constructor, used by GetText to format the date
            // part.
            get
            {
                return formatPattern;
            }
            set
            {
                formatPattern = value;
            }
        }

        /// <summary>
        /// Is this portion the highlighted portion.
        /// </summary>
        public bool IsHighlighted()
        {
                return highlighted;
        }

        public void SetHighlighted(bool value)
        {
                // Non-selectable segments never become highlighted, so GetText and ApplyValue do
                // not see them as being edited.
                if (!this.IsSelectable())
                {
                    return;
                }

                if (highlighted != value)
                {
                    highlighted = value;
                    // Any change of highlight drops the updated state, so text typed into a
                    // segment is no longer shown once it loses or gains focus.
                    isUpdated = false;
                }
        }

        /// <summary>
        /// Gets the date part based on the mask for this
        /// DateSegment instance.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="withMask"></param>
        /// <returns></returns>
        public string GetText(DateTime dt, bool withMask)
        {
            // A highlighted segment that was typed into shows the typed text instead of the
            // formatted date. With withMask set, each field segment returns the bh.a text in place
            // of the date part, while literals and separators still show their text.
            if (highlighted && isUpdated)
            {
                return mask;
            }

            if (withMask && (type != PortionType.Literal) && (type != PortionType.DateSeparator) && (type != PortionType.TimeSeparator))
            {
                return bh.a("");
            }

            switch (type)
            {
                case PortionType.DateSeparator:
                case PortionType.TimeSeparator:
                case PortionType.Literal:
                    return mask;
                case PortionType.Year:
                    // A highlighted year shows intValue, which Increment, Decrement and SetValue
                    // keep current.
                    if (highlighted)
                    {
                        return intValue.ToString(System.Windows.Forms.Application.CurrentCulture);
                    }
                    break;
            }

            // DateTime.ToString reads a one-character format string as a standard format
            // specifier, so a one-character pattern is formatted with the bh.a prefix in front of
            // it rather than alone.
            if (formatPattern.Length == 1)
            {
                return dt.ToString(bh.a("\u007F") + formatPattern, System.Windows.Forms.Application.CurrentCulture);
            }
            return dt.ToString(formatPattern, System.Windows.Forms.Application.CurrentCulture);
        }

        /// <summary>
        /// Sets the value of the int value.
        /// </summary>
        /// <param name="dt"></param>
        public void SetValue(DateTime dt)
        {
            // Resets editing to the given date; typed text is cleared so the next keystroke starts
            // a fresh value.
            currentText = bh.a("");
            switch (Type)
            {
                case PortionType.AMPM:
                    if (dt.Hour < 12)
                    {
                        intValue = 0;
                    }
                    else
                    {
                        intValue = 1;
                    }
                    break;
                case PortionType.Day:
                    intValue = dt.Day;
                    break;
                case PortionType.Hour12:
                    intValue = dt.Hour;
                    // Hours after noon are moved into the 1-12 range: 15 becomes 3, while 0 and 12
                    // stay as they are.
                    if (intValue > 12)
                    {
                        intValue -= 12;
                    }
                    break;
                case PortionType.Hour24:
                    intValue = dt.Hour;
                    break;
                case PortionType.Minute:
                    intValue = dt.Minute;
                    break;
                case PortionType.Month:
                case PortionType.MonthAbbreviated:
                case PortionType.MonthName:
                    intValue = dt.Month;
                    break;
                case PortionType.Second:
                    intValue = dt.Second;
                    break;
                case PortionType.Year:
                    // The year is read through the current culture's calendar and put in
                    // currentText and the mask, so typing adds to the shown year until CheckValue
                    // rejects it and the digit starts a new value.
                    intValue = DateTimeFormatInfo.CurrentInfo.Calendar.GetYear(dt);
                    currentText = intValue.ToString(System.Windows.Forms.Application.CurrentCulture);
                    mask = currentText;
                    break;

            }
            currentDateValue = dt;
        }

        /// <summary>
        /// Returns a new date with the prepared value.
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DateTime ApplyValue(DateTime dt)
        {
            // Only an updated segment changes the date. Each field is replaced only if intValue is
            // in range; otherwise the date comes back unchanged.
            if (!isUpdated)
            {
                return dt;
            }
            
            DateTime returnDate = dt;
            switch (type)
            {
                case PortionType.AMPM:
                    if (intValue == 0)
                    {
                        if (dt.Hour > 11)
                        {
                            returnDate = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour - 12, dt.Minute, dt.Second);
                        }
                    }
                    else
                    {
                        if (dt.Hour < 12)
                        {
                            returnDate = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour + 12, dt.Minute, dt.Second);
                        }
                    }
                    break;
                case PortionType.Day:
                    // Out-of-range days are ignored rather than clamped.
                    if (intValue > 0 && intValue <= DateTime.DaysInMonth(dt.Year, dt.Month))
                    {
                        returnDate = new DateTime(dt.Year, dt.Month, intValue, dt.Hour, dt.Minute, dt.Second);
                    }
                    break;
                case PortionType.Hour12:
                    if (intValue > 0 && intValue < 13)
                    {
                        // Keeps the date's half of the day: 3 typed into a PM time gives 15, and
                        // 12 gives 12. In the AM half, 12 % 12 gives 0.
                        if (dt.Hour > 11)
                        {
                            if (intValue == 12)
                            {
                                returnDate = new DateTime(dt.Year, dt.Month, dt.Day, 12, dt.Minute, dt.Second);
                            }
                            else
                            {
                                returnDate = new DateTime(dt.Year, dt.Month, dt.Day, intValue + 12, dt.Minute, dt.Second);
                            }
                        }
                        else
                        {
                            returnDate = new DateTime(dt.Year, dt.Month, dt.Day, intValue % 12, dt.Minute, dt.Second);
                        }
                    }
                    break;
                case PortionType.Hour24:
                    if (intValue >= 0 && intValue < 24)
                    {
                        returnDate = new DateTime(dt.Year, dt.Month, dt.Day, intValue, dt.Minute, dt.Second);
                    }
                    break;
                case PortionType.Minute:
                    if (intValue >= 0 && intValue < 60)
                    {
                        returnDate = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, intValue, dt.Second);
                    }
                    break;
                case PortionType.Month:
                case PortionType.MonthAbbreviated:
                case PortionType.MonthName:
                    if (intValue > 0 && intValue < 13)
                    {
                        try
                        {
                            returnDate = new DateTime(dt.Year, intValue, dt.Day, dt.Hour, dt.Minute, dt.Second);
                        }
                        catch
                        {
                            // The constructor above throws when the day does not exist in the new
                            // month; the day is then clamped, so 31 January set to month 2 gives
                            // the last day of February.
                            returnDate = new DateTime(dt.Year, intValue, DateTime.DaysInMonth(dt.Year, intValue), dt.Hour, dt.Minute, dt.Second);
                        }
                    }
                    break;
                case PortionType.Second:
                    if (intValue >= 0 && intValue < 60)
                    {
                        returnDate = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, intValue);
                    }
                    break;
                case PortionType.Year:
                    int year = dt.Year;
                    if (currentText.Length > 0)
                    {
                        try
                        {
                            // The typed year is widened by the calendar's two-digit year rule and
                            // converted from the culture calendar to a Gregorian year; if any step
                            // fails, the date's own year is kept.
                            int tValue = int.Parse(currentText);
                            intValue = CultureInfo.CurrentCulture.Calendar.ToFourDigitYear(tValue);
                            year = CultureInfo.CurrentCulture.Calendar.ToDateTime(intValue, 1, 1, dt.Hour, dt.Minute, dt.Second, 0).Year;
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        returnDate = new DateTime(year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
                    }
                    catch
                    {
                        // Clamps the day when the same date does not exist in the new year, such
                        // as 29 February.
                        returnDate = new DateTime(year, dt.Month, DateTime.DaysInMonth(year, dt.Month), dt.Hour, dt.Minute, dt.Second);
                    }
                    break;
            }

            return returnDate;
        }

        /// <summary>
        /// Checks the typed value for validation.
        /// </summary>
        /// <param name="letter"></param>
        /// <param name="startDate"></param>
        /// <returns></returns>
        public bool CheckTypedChar(char letter, DateTime startDate)
        {
            // Month-name segments first try digits and, when a number is accepted, show the
            // matching name; letters go through NextMonthValue. AM/PM has its own matcher, and
            // every other field takes digits only. Acceptance marks the segment updated.
            bool returnValue = false;
            switch (this.Type)
            {
                case PortionType.MonthName:
                case PortionType.MonthAbbreviated:
                    returnValue = this.IsValidChar(letter, startDate);
                    if (returnValue)
                    {
                        try
                        {
                            if (type == PortionType.MonthName)
                            {
                                // The empty catch covers an intValue that cannot index the name
                                // array, leaving the Literal as CheckValue set it.
                                this.Literal = DateTimeFormatInfo.CurrentInfo.MonthNames[this.intValue - 1];
                            }
                            else
                            {
                                this.Literal = DateTimeFormatInfo.CurrentInfo.AbbreviatedMonthNames[this.intValue - 1];
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        returnValue = this.NextMonthValue(letter, startDate);
                    }
                    break;
                case PortionType.AMPM:
                    returnValue = this.IsValidAMPMChar(letter, startDate);
                    break;
                default:
                    returnValue = this.IsValidChar(letter, startDate);
                    break;
            }

            if (returnValue == true)
            {
                isUpdated = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the next month value based on the text entered.
        /// </summary>
        /// <param name="letter"></param>
        /// <param name="startDate"></param>
        /// <returns></returns>
        private bool NextMonthValue(char letter, DateTime startDate)
        {
            // Matches the typed letters against the culture's month names without regard to case,
            // starting just after the current month and wrapping around, so each new match moves
            // forward. With English names and intValue 6, typing J searches from July onward and
            // picks July.
            string testValue = this.currentText + letter;
            testValue = testValue.ToUpper();
            string[] values;
            if (type == PortionType.MonthAbbreviated)
            {
                values = System.Globalization.DateTimeFormatInfo.CurrentInfo.AbbreviatedMonthNames;
            }
            else
            {
                values = System.Globalization.DateTimeFormatInfo.CurrentInfo.MonthNames;
            }

            // intValue is one-based, so starting the search at it begins at the month after the
            // current one.
            int iStart = this.intValue;

            if (iStart < 0)
            {
                iStart = 0;
            }
            for (int i = iStart; i < values.Length; i++)
            {
                if (values[i].ToUpper().StartsWith(testValue))
                {
                    this.intValue = i + 1;
                    this.Literal = values[i];
                    this.currentText = testValue;
                    return true;
                }
            }
            for (int i = 0; i < iStart; i++)
            {
                if (values[i].ToUpper().StartsWith(testValue))
                {
                    this.intValue = i + 1;
                    this.Literal = values[i];
                    this.currentText = testValue;
                    return true;
                }
            }

            // If the letter does not continue the typed text, typing starts over with the letter
            // alone. The second call begins from the same bh.a text it compares against, so it
            // recurses at most once.
            if (currentText != bh.a(""))
            {
                this.currentText = bh.a("");
                return this.NextMonthValue(letter, startDate);
            }

            return false;
        }

        /// <summary>
        /// Checks to see if the int value is valid
        /// </summary>
        /// <param name="letter"></param>
        /// <param name="startDate"></param>
        /// <returns></returns>
        private bool IsValidChar(char letter, DateTime startDate)
        {
            // Accepts a digit when it extends the typed text to a valid value; otherwise the digit
            // alone is tried as a new value. For a Day, typing 3 then 5 rejects 35 and starts
            // again at 5.
            if (Char.IsDigit(letter))
            {
                string testValue = this.currentText + letter;
                if (!CheckValue(testValue))
                {
                    testValue = letter.ToString();
                    if (!CheckValue(testValue))
                    {
                        return false;
                    }
                }

            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the value for validation based on date portion.
        /// </summary>
        /// <param name="testValue"></param>
        /// <returns></returns>
        private bool CheckValue(string testValue)
        {
            // The bh.a text compared here is accepted as it stands, without changing intValue.
            if (testValue == bh.a("j"))
            {
                this.currentText = bh.a("j");
                this.Literal = bh.a("j");
                return true;
            }
            int i = this.intValue;

            // If parsing fails, i keeps the current intValue, so the outcome depends only on
            // whether that value is still in range.
            try
            {
                i = int.Parse(testValue);
            }
            catch
            {
            }

            // On success the typed text becomes the shown Literal, and intValue holds the parsed
            // number for ApplyValue.
            if (this.CheckValue(i))
            {
                this.intValue = i;
                this.currentText = testValue;
                this.Literal = currentText;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Compares the date portion values
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool CheckValue(int i)
        {
            // Range check per field; AM/PM, literal and separator types always fail here.
            switch (this.Type)
            {
                case PortionType.Day:
                    // Uses the month saved by SetValue, so 31 is rejected for a 30-day month even
                    // before the date is applied.
                    if ((i > 0) && (i <= DateTime.DaysInMonth(this.currentDateValue.Year, this.currentDateValue.Month)))
                    {
                        return true;
                    }
                    return false;
                case PortionType.Hour12:
                    if (i > 0 && i < 13)
                    {
                        return true;
                    }
                    return false;
                case PortionType.Hour24:
                    if (i >= 0 && i < 24)
                    {
                        return true;
                    }
                    return false;
                case PortionType.Minute:
                case PortionType.Second:
                    if (i >= 0 && i <= 59)
                    {
                        return true;
                    }
                    return false;
                case PortionType.Month:
                case PortionType.MonthAbbreviated:
                case PortionType.MonthName:
                    if (i > 0 && i < 13)
                    {
                        return true;
                    }
                    return false;
                case PortionType.Year:
                    // Years are limited to 1 through 9999, the range a DateTime can hold.
                    if (i > 0 && i < 10000)
                    {
                        return true;
                    }
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Handles converting the 0-23 time to the 1-12 time.
        /// </summary>
        /// <param name="startDate"></param>
        /// <returns></returns>
        private DateTime ConvertToAM(DateTime startDate)
        {
            // Moves a PM time back by twelve hours; AM times are returned unchanged.
            if (startDate.Hour > 11)
            {
                return startDate.AddHours(-12);
            }
            return startDate;
        }

        /// <summary>
        /// Handles converting the 1-12 scale to 0-23 time.
        /// </summary>
        /// <param name="startDate"></param>
        /// <returns></returns>
        private DateTime ConvertToPM(DateTime startDate)
        {
            // Moves an AM time forward by twelve hours; PM times are returned unchanged.
            if (startDate.Hour < 12)
            {
                return startDate.AddHours(12);

            }
            return startDate;
        }

        /// <summary>
        /// Checks to see if the value is valid for AM and PM
        /// </summary>
        /// <param name="letter"></param>
        /// <param name="startDate"></param>
        /// <returns></returns>
        private bool IsValidAMPMChar(char letter, DateTime startDate)
        {
            // Adds the letter in upper case to the typed text and checks it as a prefix of the AM
            // designator first, then the PM one, so a shared prefix selects AM. When the longer
            // text fits neither, the letter alone is tried, so with AM and PM typing A then P ends
            // on PM.
            string testValue = this.currentText + Char.ToUpper(letter);
            if (System.Globalization.DateTimeFormatInfo.CurrentInfo.AMDesignator.ToUpper().StartsWith(testValue))
            {
                this.intValue = 0;
                this.currentText = testValue;
                this.Literal = DateTimeFormatInfo.CurrentInfo.AMDesignator;
                return true;
            }
            else if (System.Globalization.DateTimeFormatInfo.CurrentInfo.PMDesignator.ToUpper().StartsWith(testValue))
            {
                this.intValue = 1;
                this.currentText = testValue;
                this.Literal = DateTimeFormatInfo.CurrentInfo.PMDesignator;

                return true;
            }
            else if (currentText.Length > 0)
            {
                testValue = (new string(Char.ToUpper(letter), 1));

                if (System.Globalization.DateTimeFormatInfo.CurrentInfo.AMDesignator.ToUpper().StartsWith(testValue))
                {
                    this.intValue = 0;
                    this.currentText = testValue;
                    this.Literal = DateTimeFormatInfo.CurrentInfo.AMDesignator;
                    return true;
                }
                else if (System.Globalization.DateTimeFormatInfo.CurrentInfo.PMDesignator.ToUpper().StartsWith(testValue))
                {
                    this.intValue = 1;
                    this.currentText = testValue;
                    this.Literal = DateTimeFormatInfo.CurrentInfo.PMDesignator;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
    }
}
