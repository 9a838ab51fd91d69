/*
 * A single-line text box that holds a typed numeric value and shows it formatted for the
 * application's current culture. Text is cut into slots (digits, sign, separators, currency or
 * percent symbols, parentheses, spaces) by a small state machine, and both keystrokes and whole
 * text changes are checked against that grammar. ParseValue turns the slot text back into the
 * chosen numeric type, and RefreshText turns the stored value into display text. The flags
 * suppressValidation and formatting tell OnTextChanged whether a change came from typing, an
 * internal assignment or a reformat. lastValidText is the text that rejected edits roll back to.
 */
namespace Janus.Windows.GridEX.EditControls {
    using System;
    using System.Drawing.Design;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;
    using System.Globalization;
    using Janus.Windows.GridEX;
    using Janus.Windows.UI;
    using Janus.Windows.GridEX.Internal;
    using TriState = Janus.Windows.GridEX.TriState;

    [LicenseProvider(typeof(GridEXLicenseProvider))]
    [ToolboxItem(false)]
    public class NumericEdit : TextBox {
        /// <summary>
        /// One piece of the text as cut up by SplitIntoSlots: the kind of token, the exact
        /// characters it covered, and whether those characters are only a leading part of a
        /// multi-character symbol.
        /// </summary>
        private class NumberSlot {
            internal NumericEdit.NumberCategory Category;
            internal string Text;
            /// <summary>
            /// Set by MatchSlot when the input matches only a prefix of a longer separator, sign,
            /// currency or percent symbol. OnKeyPress refuses keystrokes that would follow such a
            /// fragment.
            /// </summary>
            internal bool IsPartial;

            internal NumberSlot (NumericEdit.NumberCategory nc, string slot) {
                this.Text = slot;
                this.Category = nc;
                this.IsPartial = false;
            }
        }

        /// <summary>
        /// Validates the license first, then sets right alignment and a zero value. The empty text
        /// already parses to 0, so the Value setter sees no change and does not format. The
        /// explicit RefreshText then shows "0.00" for the default Decimal type with the Number mask
        /// in an en-US culture.
        /// </summary>
        public NumericEdit () {
            this.ValidateLicense();
            this.TextAlign = HorizontalAlignment.Right;
            this.Value = 0;
            this.RefreshText();
        }

        /// <summary>
        /// Same setup as the public constructor, but the caller chooses whether license validation
        /// runs at all.
        /// </summary>
        internal NumericEdit (bool checkLicense) {
            if (checkLicense) {
                this.ValidateLicense();
            }
            this.TextAlign = HorizontalAlignment.Right;
            this.Value = 0;
            this.RefreshText();
        }

        /// <summary>
        /// At runtime it temporarily replaces and locks LicenseManager's context around Validate,
        /// and the finally block always unlocks it and restores the previous context, even if
        /// validation throws. At design time it validates with whatever context is current. Either
        /// way the result is kept in licenser.
        /// </summary>
        private void ValidateLicense () {
            #region License
            if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
                lock (typeof (LicenseManager)) {
                    LicenseContext oldContext = LicenseManager.CurrentContext;
                    try {
                        LicenseManager.CurrentContext = new JNSDD();
                        LicenseManager.LockContext(licenseLock);
                        licenser = (GridEXLicenseProvider.ci)LicenseManager.Validate(typeof (NumericEdit), this);
                    }
                    finally {
                        LicenseManager.UnlockContext(licenseLock);
                        LicenseManager.CurrentContext = oldContext;
                    }
                }
            }
            else {
                licenser = (GridEXLicenseProvider.ci)LicenseManager.Validate(typeof (NumericEdit), this);
            }
            #endregion
        }

        /// <summary>
        /// Any attempt to turn multiline on is undone immediately, so the box stays a single line
        /// whatever the caller sets.
        /// </summary>
        protected override void OnMultilineChanged (EventArgs e) {
            this.Multiline = false;
        }

        /// <summary>
        /// -1 means no fixed count: GetDecimalDigits then derives it from the value type, mask and
        /// culture. Values below -1 throw. A real change reformats the text at once.
        /// </summary>
        [DefaultValue(-1)]
        public int DecimalDigits {
            get { return decimalDigits; }
            set {
                if (value < -1) {
                    throw new System.ArgumentOutOfRangeException();
                }
                if (decimalDigits != value) {
                    decimalDigits = value;
                    this.RefreshText();
                }
            }
        }

        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public new bool Multiline {
            get { return base.Multiline; }
            set {  }
        }

        /// <summary>
        /// Only read in OnGotFocus. In Value mode, a box outside an edit host swaps its formatted
        /// text for the plain ToString of the value while it has focus.
        /// </summary>
        [DefaultValue(NumericEditMode.FormattedText)]
        public NumericEditMode EditMode {
            get { return editMode; }
            set { editMode = value; }
        }

        /// <summary>
        /// Works out how many digits may follow the decimal separator, with -1 meaning unlimited.
        /// An explicit DecimalDigits wins. Otherwise a custom FormatString means unlimited, integer
        /// types mean 0, and the remaining types take the culture's currency, number or percent
        /// digit count from the mask. For a Double with the Number mask in en-US this returns 2, so
        /// "1.234" is rejected.
        /// </summary>
        private int GetDecimalDigits () {
            if (this.decimalDigits == -1) {
                if (this.formatString == "") {
                    switch (this.valueType) {
                        case NumericEditValueType.SByte:
                        case NumericEditValueType.Byte:
                        case NumericEditValueType.Int16:
                        case NumericEditValueType.UInt16:
                        case NumericEditValueType.Int32:
                        case NumericEditValueType.UInt32:
                        case NumericEditValueType.Int64:
                        case NumericEditValueType.UInt64:
                            return 0;
                        default:
                            switch (formatMask) {
                                case NumericEditFormatMask.Currency:
                                    return this.GetNumberFormat().CurrencyDecimalDigits;
                                case NumericEditFormatMask.General:
                                case NumericEditFormatMask.Number:
                                    return this.GetNumberFormat().NumberDecimalDigits;
                                case NumericEditFormatMask.Percent:
                                    return this.GetNumberFormat().PercentDecimalDigits;
                                default:
                                    return -1;
                            }
                    }
                }
                else {
                    return -1;
                }
            }
            else {
                return decimalDigits;
            }
        }

        [SpecialName]
        internal bool GetAllowEmptyValue() {
            return allowEmptyValue;
        }

        [SpecialName]
        internal void SetAllowEmptyValue (bool p) {
            allowEmptyValue = p;
        }

        [DefaultValue(NumericEditNullBehavior.NoNulls)]
        public NumericEditNullBehavior NullBehavior {
            get { return nullBehavior; }
            // Unknown enum values throw. Switching to NoNulls while the value is null or DBNull
            // replaces it with 0, because empty text would no longer parse to a null marker.
            set {
                if (!Enum.IsDefined(typeof (NumericEditNullBehavior), value)) {
                    throw new InvalidEnumArgumentException();
                }
                if (this.nullBehavior != value) {
                    this.nullBehavior = value;
                    if (this.nullBehavior == NumericEditNullBehavior.NoNulls) {
                        if ((this.currentValue == null) || (this.currentValue == System.DBNull.Value)) {
                            this.Value = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Relies on the NumericEditValueType members having the same numbers as the matching
        /// TypeCode members, since the enum is cast directly.
        /// </summary>
        private TypeCode GetValueTypeCode () {
            return (TypeCode)this.valueType;
        }

        [Browsable(false)]
        [Bindable(BindableSupport.Yes)]
        public object Value {
            // Each read re-parses the visible text, so typed but uncommitted text is reflected. If
            // parsing throws, the last stored value is returned unchanged.
            get {
                try {
                    this.currentValue = this.ParseValue(this.Text);
                }
                catch {}
                return this.currentValue;
            }
            // Null is refused unless empty values or AllowNull are enabled. Strings go through
            // ParseValue, and other IConvertible values are converted to the ValueType, so
            // assigning the int 5 to a Decimal box stores 5m. Text is reformatted, Modified
            // cleared and ValueChanged raised only if the converted value differs from the current
            // parsed text.
            set {
                if ((!allowEmptyValue) && (value == null) && (this.nullBehavior != NumericEditNullBehavior.AllowNull)) {
                    throw new System.ArgumentNullException();
                }
                if (value == System.DBNull.Value) {
                    value = System.DBNull.Value;
                }
                else if (value is string) {
                    value = this.ParseValue((string)value);
                }
                else if (value is IConvertible) {
                    value = System.Convert.ChangeType(value, this.GetValueTypeCode());
                }
                // Re-reads the value from the text before comparing, so the comparison is made
                // against what is actually displayed rather than a stale stored value.
                this.currentValue = this.Value;
                if (GridUtilities.CompareValues(value, this.currentValue, null, true) != 0) {
                    this.currentValue = value;
                    this.RefreshText();
                    this.Modified = false;
                    this.OnValueChanged(EventArgs.Empty);
                }
            }
        }

        [Description("Event fired when the Value property changes")]
        public event EventHandler ValueChanged;

        protected virtual void OnValueChanged (System.EventArgs e) {
            if (this.ValueChanged != null) {
                this.ValueChanged(this, e);
            }
        }

        [DefaultValue(NumericEditValueType.Decimal)]
        public NumericEditValueType ValueType {
            get { return this.valueType; }
            // Changing the type converts the current value to the new type. If the conversion
            // throws, for example 300m into Byte overflowing, the value falls back to 0. The text
            // is then reformatted for the new type.
            set {
                if (!Enum.IsDefined(typeof (NumericEditValueType), value)) {
                    throw new InvalidEnumArgumentException();
                }
                if (value != this.valueType) {
                    this.valueType = value;
                    try {
                        this.Value = this.currentValue;
                    }
                    catch {
                        this.Value = 0;
                    }
                    this.RefreshText();
                }
            }
        }

        [DefaultValue(NumericEditFormatMask.Number)]
        public NumericEditFormatMask FormatMask {
            get { return this.formatMask; }
            // Unknown enum values throw. The text is reformatted even if the mask is unchanged,
            // and the stored value is not re-parsed under the new mask.
            set {
                if (!Enum.IsDefined(typeof (NumericEditFormatMask), value)) {
                    throw new InvalidEnumArgumentException();
                }
                this.formatMask = value;
                this.RefreshText();
            }
        }

        [DefaultValue("")]
        public string FormatString {
            get { return this.formatString; }
            set {
                if (this.formatString != value) {
                    this.formatString = value;
                    this.RefreshText();
                }
            }
        }

        /// <summary>
        /// Builds the display text from the stored value. Null or DBNull shows as empty. Without a
        /// FormatString, a standard format is built from the mask and digit count: Number with 2
        /// digits gives "n2", so 1234.5 shows as "1,234.50" in en-US. If the value is not
        /// IFormattable, the catch falls back to its plain string. The formatting flag makes
        /// OnTextChanged accept the result without re-validating it.
        /// </summary>
        private void RefreshText () {
            formatting = true;
            if ((this.currentValue == null) || (this.currentValue == System.DBNull.Value)) {
                // Assigning base.Text skips the overridden Text setter, so the formatted string is
                // shown without being parsed back into Value.
                base.Text = "";
            }
            else if (formatString == "") {
                string format = "";
                switch (formatMask) {
                    case NumericEditFormatMask.Currency:
                        format = "c";
                        format += this.GetDecimalDigits();
                        break;
                    case NumericEditFormatMask.General:
                        format = "g";
                        break;
                    case NumericEditFormatMask.Number:
                        format = "n";
                        format += this.GetDecimalDigits();
                        break;
                    case NumericEditFormatMask.Percent:
                        format = "p";
                        format += this.GetDecimalDigits();
                        break;
                }
                try {
                    base.Text = ((System.IFormattable)this.currentValue).ToString(format, this.GetNumberFormat());
                }
                catch {
                    base.Text = GridUtilities.ToStringOrEmpty(this.currentValue);
                }
            }
            else {
                string str = ((System.IFormattable)this.currentValue).ToString(this.formatString, this.GetNumberFormat());
                base.Text = str;
            }
            formatting = false;
        }

        /// <summary>
        /// Up, Down, PageUp, PageDown, Enter and Escape are declared non-input keys, so they are
        /// left to the form's dialog-key processing instead of the box. Left at the very start and
        /// Right at the very end, with nothing selected, are handed over the same way. Home and End
        /// are always kept by the box.
        /// </summary>
        protected override bool IsInputKey (Keys keyData) {
            switch (keyData) {
                case Keys.Up:
                case Keys.Down:
                case Keys.PageDown:
                case Keys.PageUp:
                case Keys.Enter:
                case Keys.Escape:
                    return false;
                case Keys.Home:
                case Keys.End:
                    return true;
                case Keys.Left:
                    if ((SelectionStart == 0) && (base.SelectionLength == 0)) {
                        return false;
                    }
                    return base.IsInputKey(keyData);
                case Keys.Right:
                    if ((SelectionStart == Text.Length) && (base.SelectionLength == 0)) {
                        return false;
                    }
                    return base.IsInputKey(keyData);
                default:
                    return base.IsInputKey(keyData);
            }
        }

        /// <summary>
        /// Converts text to a value of the current ValueType using the application culture. Empty
        /// text becomes an empty string, DBNull or null according to the flags. With NoNulls it
        /// falls through and parses as 0. Space slots are dropped before parsing, so "1 234" is
        /// parsed as "1234". A parse failure throws to the caller.
        /// </summary>
        private object ParseValue (string p) {
            if (p == "") {
                if (allowEmptyValue) {
                    return "";
                }
                if (this.nullBehavior == NumericEditNullBehavior.AllowDBNull) {
                    return System.DBNull.Value;
                }
                else if (this.nullBehavior == NumericEditNullBehavior.AllowNull) {
                    return null;
                }
            }
            ArrayList slots = this.SplitIntoSlots(p);
            p = "";
            // Any InvalidData slot is kept here, so text that failed the slot grammar still
            // reaches Parse and is expected to throw there.
            foreach (NumericEdit.NumberSlot slot in slots) {
                if (slot.Category != NumericEdit.NumberCategory.Space) {
                    p += slot.Text;
                }
            }

            bool percent = false;
            System.Globalization.NumberStyles style;
            switch (formatMask) {
                case NumericEditFormatMask.Currency:
                    style = NumberStyles.Currency;
                    break;
                // The percent symbol is removed before parsing. Only Decimal, Double and Single
                // results are then divided by 100: "12.5 %" loses its space and symbol, parses as
                // 12.5 and becomes 0.125.
                case NumericEditFormatMask.Percent:
                    style = NumberStyles.Number;
                    int index = p.IndexOf(GetNumberFormat().PercentSymbol);
                    if (index != -1) {
                        p = p.Remove(index, GetNumberFormat().PercentSymbol.Length);
                    }
                    percent = true;
                    break;
                default:
                    style = NumberStyles.Number;
                    break;
            }

            object result = 0;
            // Empty text and a lone negative sign both parse as zero, so text that is still being
            // typed has a value.
            if (p.Length == 0) {
                p = "0";
            }
            else if (p == NumberFormatInfo.CurrentInfo.NegativeSign) {
                p = "0";
            }
            switch (valueType) {
                case NumericEditValueType.Byte:
                    result = System.Byte.Parse(p, style, this.GetNumberFormat());
                    break;
                case NumericEditValueType.Decimal:
                    // A lone decimal separator is likewise treated as zero for the fractional
                    // types.
                    if (p == NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator) {
                        p = "0";
                    }
                    result = decimal.Parse(p, style, this.GetNumberFormat());
                    if (percent) {
                        result = ((decimal)result) / new decimal(100);
                    }
                    break;
                case NumericEditValueType.Double:
                    if (p == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) {
                        p = "0";
                    }
                    result = double.Parse(p, style, this.GetNumberFormat());
                    if (percent) {
                        result = ((double)result) / 100;
                    }
                    break;
                case NumericEditValueType.Int16:
                    result = System.Int16.Parse(p, style, this.GetNumberFormat());
                    break;
                case NumericEditValueType.Int32:
                    result = System.Int32.Parse(p, style, this.GetNumberFormat());
                    break;
                case NumericEditValueType.Int64:
                    result = System.Int64.Parse(p, style, this.GetNumberFormat());
                    break;
                case NumericEditValueType.SByte:
                    result = System.SByte.Parse(p, style, this.GetNumberFormat());
                    break;
                case NumericEditValueType.Single:
                    if (p == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) {
                        p = "0";
                    }
                    result = System.Single.Parse(p, style, this.GetNumberFormat());
                    if (percent) {
                        result = ((float)result) / 100;
                    }
                    break;
                case NumericEditValueType.UInt16:
                    result = System.UInt16.Parse(p, style, this.GetNumberFormat());
                    break;
                case NumericEditValueType.UInt32:
                    result = System.UInt32.Parse(p, style, this.GetNumberFormat());
                    break;
                case NumericEditValueType.UInt64:
                    result = System.UInt64.Parse(p, style, this.GetNumberFormat());
                    break;
            }
            return result;
        }

        /// <summary>
        /// Delete turns on suppressValidation so the following text change skips the slot check.
        /// The keypad Decimal key is remembered until key-up so OnKeyPress can swap its "." for the
        /// culture's separator.
        /// </summary>
        protected override void OnKeyDown (KeyEventArgs e) {
            base.OnKeyDown(e);
            if (!e.Handled) {
                if (e.KeyCode == Keys.Delete) {
                    suppressValidation = true;
                }
                else if (e.KeyCode == Keys.Decimal) {
                    this.decimalKeyPressed = true;
                }
            }
        }

        protected override void OnKeyUp (System.Windows.Forms.KeyEventArgs e) {
            base.OnKeyUp(e);
            this.decimalKeyPressed = false;
        }

        /// <summary>
        /// Starts an edit with a single typed character that replaces the whole text, with the
        /// caret placed after it. A character that is not valid text on its own, such as a letter,
        /// is ignored. Validation is suppressed because the check has already been done here.
        /// </summary>
        internal void BeginEditWith (char p) {
            if (this.IsValidText("" + p)) {
                suppressValidation = true;
                base.Text = "" + p;
                this.SelectionStart = this.Text.Length;
            }
        }

        [SpecialName]
        internal void SetReadOnly (bool p) {
            // Read only for the box itself: it takes typed text but leaves it to its owner (the
            // navigator reads it on Return) instead of committing it on leaving.
            this.validateOnLostFocus = !p;
        }

        /// <summary>
        /// When true, focus selects all the text. If focus came from a mouse click, the selection
        /// is deferred to OnMouseDown via selectOnMouseDown.
        /// </summary>
        [SpecialName]
        internal void SetAutoSelect (bool p) {
            this.autoSelect = p;
        }

        [SpecialName]
        internal bool GetUserFlag () {
            return this.userFlag;
        }

        [SpecialName]
        internal void SetUserFlag (bool p) {
            this.userFlag = p;
        }

        /// <summary>
        /// Runs the SelectAll deferred by OnGotFocus. The click that gave focus would otherwise
        /// place the caret and undo a selection made earlier. The flag is cleared first so only the
        /// first click selects.
        /// </summary>
        protected override void OnMouseDown (MouseEventArgs e) {
            base.OnMouseDown(e);
            if (this.selectOnMouseDown) {
                this.selectOnMouseDown = false;
                this.SelectAll();
            }
        }

        private static readonly object licenseLock = new object();

        protected override void OnEnter (EventArgs e) {
            base.OnEnter(e);
        }

        /// <summary>
        /// Box outside an edit host only: in Value mode the text is swapped for the raw value, for
        /// example "1,234.50" becomes "1234.50". suppressValidation is set so that raw text is not
        /// rejected.
        /// </summary>
        protected override void OnGotFocus (EventArgs e) {
            base.OnGotFocus(e);
            if (this.autoSelect && MouseButtons != MouseButtons.None) {
                this.selectOnMouseDown = true;
            }
            if (!this.IsInsideHost()) {
                if (editMode == NumericEditMode.Value) {
                    suppressValidation = true;
                    this.showingRawValue = true;
                    if ((this.currentValue == null) || (this.currentValue == System.DBNull.Value)) {
                        base.Text = "";
                    }
                    else {
                        base.Text = GridUtilities.ToStringOrEmpty(this.Value);
                    }
                    this.showingRawValue = false;
                }
                if (this.autoSelect) {
                    this.SelectAll();
                }
            }
        }

        [SpecialName]
        private bool IsInsideHost () {
            // Walks up the parent chain and reports whether any ancestor is an EditControlHost. A
            // hosted box skips the focus-time text swap and select-all.
            Control ctrl = GridUtilities.GetParent(this);
            while (ctrl != null) {
                if (ctrl is EditControlHost) {
                    return true;
                }
                ctrl = GridUtilities.GetParent(ctrl);
            }
            return false;
        }

        protected override void OnLeave (EventArgs e) {
            base.OnLeave(e);
        }

        /// <summary>
        /// Commits the typed text when focus leaves, unless validateOnLostFocus is off. RefreshText
        /// is called explicitly because the Value setter only reformats on a change. Raw "1234.5"
        /// parses to the same value, so without this call it would stay unformatted. Unparseable
        /// text falls back to DBNull, null or 0 by NullBehavior. Modified is saved and restored
        /// because the Value setter clears it.
        /// </summary>
        protected override void OnLostFocus (EventArgs e) {
            base.OnLostFocus(e);
            if (!validateOnLostFocus) {
                return;
            }
            bool modified = Modified;
            try {
                this.Value = this.ParseValue(this.Text);
                this.RefreshText();
            }
            catch {
                if (this.nullBehavior == NumericEditNullBehavior.AllowDBNull) {
                    this.Value = System.DBNull.Value;
                }
                else if (this.NullBehavior == NumericEditNullBehavior.AllowNull) {
                    this.Value = null;
                }
                else {
                    this.Value = 0;
                }
                this.RefreshText();
            }
            Modified = modified;
        }

        /// <summary>
        /// The base handler, and with it the TextChanged event, runs only when ValidateTextChange
        /// accepts the new text.
        /// </summary>
        protected override void OnTextChanged (EventArgs e) {
            if (this.ValidateTextChange()) {
                base.OnTextChanged(e);
            }
        }

        /// <summary>
        /// Decides whether a text change stands. A change from typing or paste that is not
        /// suppressed must pass the slot grammar and parse; otherwise the text is put back to
        /// lastValidText. Suppressed changes and reformats are accepted as they are, raise
        /// ValueChanged if the parsed value differs, and clear the one-shot suppress flag. Every
        /// accepted change becomes the new lastValidText.
        /// </summary>
        private bool ValidateTextChange () {
            if ((suppressValidation == false) && (formatting == false)) {
                if (!this.IsValidText(Text)) {
                    this.suppressValidation = true;
                    // The flag is raised around the rollback so the nested OnTextChanged it
                    // triggers takes the accepting branch rather than validating lastValidText
                    // again.
                    base.Text = this.lastValidText;
                    this.suppressValidation = false;
                    return false;
                }
                else {
                    try {
                        object temp = this.ParseValue(Text);
                        if (temp != this.currentValue) {
                            this.OnValueChanged(EventArgs.Empty);
                        }
                        this.lastValidText = Text;
                        return true;
                    }
                    catch {
                        this.suppressValidation = true;
                        base.Text = this.lastValidText;
                        this.suppressValidation = false;
                        return false;
                    }
                }
            }
            else {
                if (!this.formatting) {
                    try {
                        object temp = this.ParseValue(Text);
                        if (Janus.Windows.GridEX.Internal.GridUtilities.CompareValues(temp, this.currentValue, null, true) != 0) {
                            this.OnValueChanged(EventArgs.Empty);
                        }
                    }
                    catch {
                    }
                }
                suppressValidation = false;
                this.lastValidText = Text;
                return true;
            }
        }

        /// <summary>
        /// Empty means parentheses are allowed only with the Currency mask; True or False forces
        /// the choice. See AllowsParentheses.
        /// </summary>
        [DefaultValue(TriState.Empty)]
        public TriState AllowParentheses {
            get {
                return allowParentheses;
            }
            set {
                allowParentheses = value;
            }
        }

        [SpecialName]
        internal bool GetAllowSign () {
            return this.allowSign;
        }

        /// <summary>
        /// When false, SplitIntoSlots treats any sign character as invalid data.
        /// </summary>
        [SpecialName]
        internal void SetAllowSign (bool p) {
            this.allowSign = p;
        }

        private bool AllowsParentheses () {
            if (this.allowParentheses == TriState.Empty) {
                return this.formatMask == NumericEditFormatMask.Currency;
            }
            else if (this.allowParentheses == TriState.True) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every culture-dependent symbol, separator and digit count in this class comes from the
        /// application's current culture, read afresh on each call.
        /// </summary>
        [SpecialName]
        private System.Globalization.NumberFormatInfo GetNumberFormat () {
            return Application.CurrentCulture.NumberFormat;
        }

        /// <summary>
        /// Checks a printable keystroke before the box inserts it. The text that would result, the
        /// selection replaced by the character, is cut into slots. The key is refused if any slot
        /// is invalid, if a fractional digit group is longer than the allowed digit count, or if
        /// the slot starting at the caret follows a partial symbol. Backspace only turns on
        /// suppressValidation.
        /// </summary>
        protected override void OnKeyPress (KeyPressEventArgs e) {
            base.OnKeyPress(e);
            if (!e.Handled) {
                if (!char.IsControl(e.KeyChar)) {
                    string pasteStr = "" + e.KeyChar;
                    // For the keypad decimal key, "." is replaced by the culture's separator, so
                    // "," is inserted in a comma-decimal culture.
                    if (this.decimalKeyPressed) {
                        if (pasteStr == ".") {
                            pasteStr = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                        }
                    }
                    string attempt = this.GetTextBeforeSelection() + pasteStr + this.GetTextAfterSelection();
                    ArrayList slots = this.SplitIntoSlots(attempt);
                    int slot = 0;
                    int currentSlotIndex = -1;
                    int slotIndex = 0;
                    bool decimalFound = false;
                    // slot keeps the running character offset of each slot, so currentSlotIndex
                    // ends up as the index of the slot that begins exactly at the caret position,
                    // or -1 if none does.
                    foreach (NumericEdit.NumberSlot cslot in slots) {
                        if (cslot.Category == NumericEdit.NumberCategory.InvalidData) {
                            e.Handled = true;
                            return;
                        }
                        if (cslot.Category == NumericEdit.NumberCategory.DecimalSepator) {
                            decimalFound = true;
                        }
                        // With 2 allowed digits, typing "4" after "1.23" gives a digit group "234"
                        // after the separator; its length 3 is over the limit, so the key is
                        // dropped.
                        if ((decimalFound) && (cslot.Category == NumericEdit.NumberCategory.DigitGroup) && (cslot.Text.Length > this.GetDecimalDigits()) && (this.GetDecimalDigits() != -1)) {
                            e.Handled = true;
                            return;
                        }
                        if (this.SelectionStart == slot) {
                            currentSlotIndex = slotIndex;
                        }
                        slot += cslot.Text.Length;
                        slotIndex += 1;
                    }
                    if ((currentSlotIndex > 0) && (((NumericEdit.NumberSlot)slots[currentSlotIndex - 1]).IsPartial == true)) {
                        e.Handled = true;
                    }
                    // Accepted keystrokes were already checked above, so the resulting text change
                    // skips the full validation pass.
                    this.suppressValidation = true;

                    if (e.Handled == false) {
                        // The separator differs from the typed character, so it is inserted
                        // through SelectedText and the original key is cancelled.
                        if (decimalKeyPressed && pasteStr != "" + e.KeyChar) {
                            SelectedText = pasteStr;
                            e.Handled = true;
                        }
                    }
                }
                else {
                    if (e.KeyChar == 8) {
                        this.suppressValidation = true;
                    }
                }
            }
        }

        /// <summary>
        /// Together with GetTextAfterSelection this gives the text around the selection. With
        /// "1234", selection start 1 and length 2, the parts are "1" and "4", so typing "9" is
        /// tested as "194".
        /// </summary>
        private string GetTextBeforeSelection () {
            if (this.SelectionStart == 0) {
                return "";
            }
            else {
                return this.Text.Substring(0, this.SelectionStart);
            }
        }

        private string GetTextAfterSelection () {
            int endPos = SelectionStart + base.SelectionLength;
            if (endPos < Text.Length) {
                return Text.Substring(endPos);
            }
            else {
                return "";
            }
        }

        /// <summary>
        /// Same slot grammar and fractional digit limit as OnKeyPress, applied to a complete string
        /// without any caret position.
        /// </summary>
        private bool IsValidText (string p) {
            bool decimalFound = false;
            ArrayList slots = this.SplitIntoSlots(p);
            foreach (NumericEdit.NumberSlot slot in slots) {
                if (slot.Category == NumericEdit.NumberCategory.InvalidData) {
                    return false;
                }
                if (slot.Category == NumericEdit.NumberCategory.DecimalSepator) {
                    decimalFound = true;
                }
                if ((decimalFound) && (slot.Category == NumericEdit.NumberCategory.DigitGroup) && (slot.Text.Length > this.GetDecimalDigits()) && (this.GetDecimalDigits() != -1)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Cuts text into slots with a left-to-right state machine. The flags record what may still
        /// appear, and the order of the checks gives their priority. In en-US with the Number mask,
        /// "-1,234.5" becomes sign, digits "1", group ",", digits "234", decimal ".", digits "5".
        /// The first character that fits nothing is added as an InvalidData slot holding the rest
        /// of the text, and scanning stops there.
        /// </summary>
        private System.Collections.ArrayList SplitIntoSlots (string p) {
            bool allowPar = this.AllowsParentheses();
            bool parOpen = false;
            bool allowSignHere = this.allowSign;
            bool allowCurrency = this.formatMask == NumericEditFormatMask.Currency;
            bool allowNumber = true;
            bool allowGroup = false;
            // Integer types get 0 digits from GetDecimalDigits, so their text can never contain a
            // decimal separator.
            bool allowDecimal = !(GetDecimalDigits() == 0);
            bool allowPercent = this.formatMask == NumericEditFormatMask.Percent;
            bool isNumber = false;
            bool isDecimal = false;
            ArrayList ret = new ArrayList();
            int pos = 0;
            while (pos < p.Length) {
                if (allowPar) {
                    NumericEdit.NumberSlot obj = this.MatchSlot(p, pos, NumericEdit.NumberCategory.OpenParentheses);
                    if (obj != null) {
                        pos += obj.Text.Length;
                        allowPar = false;
                        parOpen = true;
                        allowSignHere = false;
                        ret.Add(obj);
                        continue;
                    }
                }
                // A sign is accepted only once, before or after the digits, so "12-" is a valid
                // trailing negative. A sign after digits closes off further digits.
                if (allowSignHere) {
                    NumericEdit.NumberSlot obj = this.MatchSlot(p, pos, NumericEdit.NumberCategory.Sign);
                    if (obj != null) {
                        pos += obj.Text.Length;
                        allowSignHere = false;
                        ret.Add(obj);
                        allowNumber = !isNumber;
                        allowPar = false;
                        allowPercent = allowNumber && allowPercent;
                        continue;
                    }
                }
                if (allowCurrency) {
                    NumericEdit.NumberSlot obj = this.MatchSlot(p, pos, NumericEdit.NumberCategory.CurrencySymbol);
                    if (obj != null) {
                        pos += obj.Text.Length;
                        allowCurrency = false;
                        ret.Add(obj);
                        allowNumber = !isNumber;
                        continue;
                    }
                }
                if (allowNumber) {
                    NumericEdit.NumberSlot obj = this.MatchSlot(p, pos, NumericEdit.NumberCategory.DigitGroup);
                    if (obj != null) {
                        pos += obj.Text.Length;
                        isNumber = true;
                        ret.Add(obj);
                        // Group separators may follow digits only before the decimal separator and
                        // never with the General mask.
                        allowGroup = !isDecimal && (this.formatMask != NumericEditFormatMask.General);
                        continue;
                    }
                }
                if (allowDecimal) {
                    NumericEdit.NumberSlot obj = this.MatchSlot(p, pos, NumericEdit.NumberCategory.DecimalSepator);
                    if (obj != null) {
                        pos += obj.Text.Length;
                        allowGroup = false;
                        allowDecimal = false;
                        isDecimal = true;
                        ret.Add(obj);
                        continue;
                    }
                }
                if (allowGroup) {
                    NumericEdit.NumberSlot obj = this.MatchSlot(p, pos, NumericEdit.NumberCategory.GroupSeparator);
                    if (obj != null) {
                        pos += obj.Text.Length;
                        ret.Add(obj);
                        continue;
                    }
                }
                // After a closing parenthesis no digits, separators or percent symbol may follow.
                // Only a currency symbol or spaces can still match.
                if (parOpen) {
                    NumericEdit.NumberSlot obj = this.MatchSlot(p, pos, NumericEdit.NumberCategory.CloseParentheses);
                    if (obj != null) {
                        pos += obj.Text.Length;
                        allowPar = false;
                        parOpen = false;
                        allowDecimal = false;
                        allowGroup = false;
                        allowNumber = false;
                        allowPercent = false;
                        ret.Add(obj);
                        continue;
                    }
                }
                // A percent symbol placed before any digits still lets digits and separators
                // follow, so "%12" is accepted. One placed after digits ends them.
                if (allowPercent) {
                    NumericEdit.NumberSlot obj = this.MatchSlot(p, pos, NumericEdit.NumberCategory.PercentSymbol);
                    if (obj != null) {
                        pos += obj.Text.Length;
                        allowNumber = !isNumber;
                        allowPercent = false;
                        allowDecimal = !isNumber;
                        allowGroup = !isNumber && (this.formatMask != NumericEditFormatMask.General);
                        ret.Add(obj);
                        continue;
                    }
                }
                // Whitespace is taken one character at a time. Once digits have been seen, a space
                // stops any further digits, so "12 3" is invalid.
                NumericEdit.NumberSlot result = this.MatchSlot(p, pos, NumericEdit.NumberCategory.Space);
                if (result != null) {
                    pos += result.Text.Length;
                    ret.Add(result);
                    allowNumber = !isNumber;
                }
                else {
                    ret.Add(new NumericEdit.NumberSlot(NumericEdit.NumberCategory.InvalidData, p.Substring(pos)));
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Tries to match one slot of the given kind at pos. For multi-character symbols that do
        /// not match in full, it tries shorter and shorter leading parts and returns the longest
        /// that matches, marked partial. A one-character symbol never yields a partial match
        /// because the loop stops before length 0.
        /// </summary>
        private NumericEdit.NumberSlot MatchSlot (string p, int pos, NumericEdit.NumberCategory target) {
            if (p.Length == 0) {
                return null;
            }
            string str = p.Substring(pos);
            switch (target) {
                case NumericEdit.NumberCategory.OpenParentheses:
                    if (str.StartsWith("(")) {
                        return new NumericEdit.NumberSlot(target, "(");
                    }
                    return null;
                case NumericEdit.NumberCategory.CloseParentheses:
                    if (str.StartsWith(")")) {
                        return new NumericEdit.NumberSlot(target, ")");
                    }
                    return null;
                case NumericEdit.NumberCategory.CurrencySymbol:
                    if (str.StartsWith(GetNumberFormat().CurrencySymbol)) {
                        return new NumericEdit.NumberSlot(NumericEdit.NumberCategory.CurrencySymbol, GetNumberFormat().CurrencySymbol);
                    }
                    {
                        string target2 = GetNumberFormat().CurrencySymbol;
                        for (int i = target2.Length - 1; i > 0; i--) {
                            if (str.StartsWith(target2.Substring(0, i))) {
                                NumericEdit.NumberSlot slot = new NumericEdit.NumberSlot(target, target2.Substring(0, i));
                                slot.IsPartial = true;
                                return slot;
                            }
                        }
                        return null;
                    }
                case NumericEdit.NumberCategory.DecimalSepator:
                    if (str.StartsWith(this.GetDecimalSeparator())) {
                        return new NumericEdit.NumberSlot(NumericEdit.NumberCategory.DecimalSepator, this.GetDecimalSeparator());
                    }
                    else {
                        string target2 = this.GetDecimalSeparator();
                        for (int i = target2.Length - 1; i > 0; i--) {
                            if (str.StartsWith(target2.Substring(0, i))) {
                                NumericEdit.NumberSlot slot = new NumericEdit.NumberSlot(target, target2.Substring(0, i));
                                slot.IsPartial = true;
                                return slot;
                            }
                        }
                        return null;
                    }
                case NumericEdit.NumberCategory.GroupSeparator:
                    if (str.StartsWith(this.GetGroupSeparator())) {
                        return new NumericEdit.NumberSlot(NumericEdit.NumberCategory.GroupSeparator, this.GetGroupSeparator());
                    }
                    else {
                        string target2 = this.GetGroupSeparator();
                        for (int i = target2.Length - 1; i > 0; i--) {
                            if (str.StartsWith(target2.Substring(0, i))) {
                                NumericEdit.NumberSlot slot = new NumericEdit.NumberSlot(target, target2.Substring(0, i));
                                slot.IsPartial = true;
                                return slot;
                            }
                        }
                        return null;
                    }
                // The positive sign is tried first, including its partial prefixes, before the
                // negative sign is tried.
                case NumericEdit.NumberCategory.Sign:
                    string target3 = GetNumberFormat().PositiveSign;
                    if (str.StartsWith(target3)) {
                        return new NumericEdit.NumberSlot(NumericEdit.NumberCategory.Sign, target3);
                    }
                    else {
                        for (int i = target3.Length - 1; i > 0; i--) {
                            if (str.StartsWith(target3.Substring(0, i))) {
                                NumericEdit.NumberSlot slot = new NumericEdit.NumberSlot(target, target3.Substring(0, i));
                                slot.IsPartial = true;
                                return slot;
                            }
                        }
                    }
                    target3 = GetNumberFormat().NegativeSign;
                    if (str.StartsWith(target3)) {
                        return new NumericEdit.NumberSlot(NumericEdit.NumberCategory.Sign, target3);
                    }
                    else {
                        for (int i = target3.Length - 1; i > 0; i--) {
                            if (str.StartsWith(target3.Substring(0, i))) {
                                NumericEdit.NumberSlot slot = new NumericEdit.NumberSlot(target, target3.Substring(0, i));
                                slot.IsPartial = true;
                                return slot;
                            }
                        }
                        return null;
                    }
                case NumericEdit.NumberCategory.PercentSymbol:
                    string target4 = GetNumberFormat().PercentSymbol;
                    if (str.StartsWith(target4)) {
                        return new NumericEdit.NumberSlot(NumericEdit.NumberCategory.PercentSymbol, target4);
                    }
                    else {
                        for (int i = target4.Length - 1; i > 0; i--) {
                            if (str.StartsWith(target4.Substring(0, i))) {
                                NumericEdit.NumberSlot slot = new NumericEdit.NumberSlot(target, target4.Substring(0, i));
                                slot.IsPartial = true;
                                return slot;
                            }
                        }
                        return null;
                    }
                // The digit case below relies on pos being inside the string, which
                // SplitIntoSlots' loop condition provides.
                case NumericEdit.NumberCategory.Space:
                    if (char.IsWhiteSpace(p[pos])) {
                        return new NumericEdit.NumberSlot(NumericEdit.NumberCategory.Space, "" + p[pos]);
                    }
                    return null;
                default:
                    {
                        // Takes the longest run of characters that char.IsDigit accepts, so at
                        // "12a" the slot is "12". Returns null if the first character is not a
                        // digit.
                        int i = 0;
                        string str2 = "";
                        while (char.IsDigit(str[i])) {
                            str2 += str[i];
                            i += 1;
                            if (i >= str.Length) {
                                break;
                            }
                        }
                        if (str2.Length > 0) {
                            return new NumericEdit.NumberSlot(NumericEdit.NumberCategory.DigitGroup, str2);
                        }
                        return null;
                    }
            }
        }

        /// <summary>
        /// Currency masks use the culture's currency separators, all other masks its number
        /// separators. The same choice is made for group separators below.
        /// </summary>
        private string GetDecimalSeparator () {
            if (formatMask == NumericEditFormatMask.Currency) {
                return GetNumberFormat().CurrencyDecimalSeparator;
            }
            else {
                return GetNumberFormat().NumberDecimalSeparator;
            }
        }

        private string GetGroupSeparator () {
            if (formatMask == NumericEditFormatMask.Currency) {
                return GetNumberFormat().CurrencyGroupSeparator;
            }
            else {
                return GetNumberFormat().NumberGroupSeparator;
            }
        }

        /// <summary>
        /// Single-line view of Lines: reading gives null, and writing keeps only the first line,
        /// sending it through the parsing Text setter.
        /// </summary>
        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public new string[] Lines {
            get { return null; }
            set {
                if (value == null || value.Length == 0) {
                    this.Text = "";
                }
                else {
                    this.Text = value[0];
                }
            }
        }

        /// <summary>
        /// These overrides pin AcceptsReturn, AcceptsTab and WordWrap to false, since the box holds
        /// only a single line of numeric text.
        /// </summary>
        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public new bool AcceptsReturn {
            get { return false; }
            set { base.AcceptsReturn = false; }
        }
        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public new bool AcceptsTab {
            get { return false; }
            set { base.AcceptsTab = false; }
        }
        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public new bool WordWrap {
            get { return false; }
            set { base.WordWrap = false; }
        }
        /// <summary>
        /// Undoes any change to AcceptsTab as soon as it is raised, matching the pinned property
        /// above.
        /// </summary>
        protected override void OnAcceptsTabChanged (EventArgs e) {
            this.AcceptsTab = false;
        }

        [DefaultValue(HorizontalAlignment.Right)]
        public new HorizontalAlignment TextAlign {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }
        /// <summary>
        /// Assigned text is parsed and goes through the Value setter, so it is committed and
        /// reformatted. Text that fails to parse is silently ignored. If it parses to the current
        /// value, for example "1234.5" while "1,234.50" is shown, the displayed text does not
        /// change.
        /// </summary>
        public override string Text {
            get { return base.Text; }
            set {
                if (value != base.Text) {
                    try {
                        object result = this.ParseValue(value);
                        this.Value = result;
                    }
                    catch {
                    }
                }
            }
        }

        private GridEXLicenseProvider.ci licenser;
        /// <summary>
        /// -1 means the digit count is derived; see GetDecimalDigits.
        /// </summary>
        private int decimalDigits = -1;
        private NumericEditMode editMode = NumericEditMode.FormattedText;
        private NumericEditNullBehavior nullBehavior = NumericEditNullBehavior.NoNulls;
        /// <summary>
        /// Starts at -1m but is overwritten during construction, when the setter re-reads the empty
        /// text as 0.
        /// </summary>
        private object currentValue = new decimal(-1);
        private NumericEditValueType valueType = NumericEditValueType.Decimal;
        private NumericEditFormatMask formatMask = NumericEditFormatMask.Number;
        private string formatString = "";
        /// <summary>
        /// One-shot flag: the next text change skips the slot check, and ValidateTextChange clears
        /// it again.
        /// </summary>
        private bool suppressValidation = false;
        /// <summary>
        /// True only while RefreshText writes the text, so that change is taken without parsing or
        /// raising ValueChanged.
        /// </summary>
        private bool formatting = false;
        private bool userFlag = false;
        /// <summary>
        /// True between a keypad Decimal key-down and the next key-up.
        /// </summary>
        private bool decimalKeyPressed = false;
        private bool selectOnMouseDown = false;
        private bool autoSelect = true;
        private bool showingRawValue;
        /// <summary>
        /// Cleared by SetReadOnly; when false, OnLostFocus leaves the text uncommitted.
        /// </summary>
        internal bool validateOnLostFocus = true;
        /// <summary>
        /// The last accepted text, restored whenever a change fails validation.
        /// </summary>
        private string lastValidText = "";
        private TriState allowParentheses = TriState.Empty;
        private bool allowSign = true;
        private bool allowEmptyValue = false;
        /// <summary>
        /// The token kinds produced by MatchSlot. InvalidData is added only by SplitIntoSlots, for
        /// the unparseable rest of the text.
        /// </summary>
        private enum NumberCategory {
            DigitGroup,
            GroupSeparator,
            DecimalSepator,
            Sign,
            CurrencySymbol,
            OpenParentheses,
            CloseParentheses,
            PercentSymbol,
            Space,
            InvalidData,
        }
    }
}
