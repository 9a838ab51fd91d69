/*
 * A date editor that keeps a DateTime in step with its text and offers a drop-down calendar. The
 * text is the source of truth: each text change is parsed in OnTextChanged into selectedValue,
 * which is null when the text is empty or cannot be parsed. Opening the drop-down seeds the
 * calendar from that value's date, or today. Closing it without cancel writes the picked day back
 * through SelectedDate, keeps the old time of day, and raises DateSelected. Changing the format or
 * provider calls Reformat, which rewrites the text without raising OnChange.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using Janus.Windows.GridEX.Internal;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.Common;
namespace Janus.Windows.GridEX.EditControls.Calendar 
{
internal class CalendarEditor : DropDownEditorBase
{
	private CalendarControl calendar;

	/// <summary>
	/// Occurs when <see cref="SelectedDate"/> change.
	/// </summary>
	private DateSelectedEventHandler dateSelected;
	private object selectedValue;
	private bool modified;

	private IFormatProvider formatProvider;
	private string formatString = "";
	/// <summary>
	/// Set only while Reformat rewrites the text, so OnTextChanged can tell that change from a user
	/// edit and skip OnChange.
	/// </summary>
	private bool reformatting = false;

	public CalendarEditor()
	{
		this.formatProvider = GridUtilities.GetCurrentCulture();
		this.SetStyle(ControlStyles.DoubleBuffer, true);
		this.InitializeCalendar();
		this.DropDownStyle = EditStyle.Combo;
	}
	
	private void InitializeCalendar(){
		this.calendar = this.CreateCalendar();
		this.calendar.SetTodayText("");
		this.calendar.SetNoneText("");
		this.calendar.ColorScheme = this.GetColorScheme();
		this.calendar.Visible = false;
	}
	
	private CalendarControl CreateCalendar(){
		return new CalendarControl();
	}
	
	/// <summary>
	/// Gets or sets the text of the drop-down calendar's Today button.
	/// </summary>
	public string ShortDayOfWeekFormat
	{
		get
		{
			return this.calendar.GetTodayText();
		}
		set
		{
			this.calendar.SetTodayText(value);
		}
	}


	/// <summary>
	/// Gets or sets the text of the drop-down calendar's None button.
	/// </summary>
	public string BigNavigationFormat
	{		
		get
		{
			return this.calendar.GetNoneText();
		}
		set
		{
			this.calendar.SetNoneText(value);
		}
	}
	
	protected override void OnDropHide(bool cancel)
	{
		GridUtilities.FocusControl(this);
		if (!cancel){
			// An empty calendar value clears both the stored value and the text.
			if (this.calendar.GetValue() == null){
				this.SelectedDate = null;
				this.Text = "";
			}
			else if (this.selectedValue == null || ((DateTime)this.selectedValue).Date != (DateTime)this.calendar.GetValue()) {
				DateTime date = (DateTime)this.calendar.GetValue();
				// The old time of day is kept: a value at 14:30 with a new day picked becomes that
				// day at 14:30.
				if (this.selectedValue != null)
					date = date.Add(((DateTime)this.selectedValue).TimeOfDay);
				// The setter formats the date into Text, and OnTextChanged then parses it back
				// into selectedValue.
				this.SelectedDate = date;
					
				this.SetSelection(Text.Length, 0);
				// The event carries the calendar's date without the time of day that was added
				// above.
				this.OnDateSelected(new DateSelectedEventArgs((DateTime)this.calendar.GetValue()));
			}
		}
		this.calendar.CloseDropDown(cancel);
		base.OnDropHide(cancel);
	}
	
	protected override void OnScrollMouseDown() {		
		base.OnScrollMouseDown();
	}
	
	protected internal override Control GetDropControl()
	{
		return this.calendar;
	}

	protected override void DropListControl(bool setCapture)
	{
		base.DropListControl(setCapture);
		Rectangle rectangle = this.GetDropDownBounds();
		rectangle.Location = this.PointToScreen(rectangle.Location);

		// If the stored value cannot be cast to DateTime, the catch below shows today instead.
		if (this.selectedValue != null && this.selectedValue != System.DBNull.Value){
			try{
				this.calendar.SetValue(((DateTime)this.selectedValue).Date);
			}catch {
				this.calendar.SetValue(DateTime.Today);
			}
		}
		else{
			this.calendar.SetValue(DateTime.Today);
		}
		this.calendar.SetSelectedFormatStyle(this.SelectedFormatStyle);
		this.calendar.ShowDropDown(rectangle, this);
		GridUtilities.SetCapture(this.calendar, setCapture);
	}
	
	protected override void OnMouseUp(MouseEventArgs me) {
		base.OnMouseUp (me);
		// The mouse is captured again after a click so the open calendar keeps getting mouse
		// input.
		if (DroppedDown)
			GridUtilities.SetCapture(this.calendar, true);
	}
	
	
	/// <summary>
	/// Produces when <see cref="SelectedDate"/> changes.
	/// </summary>
	internal event DateSelectedEventHandler DateSelected
	{
		add {
			this.dateSelected =  (DateSelectedEventHandler)Delegate.Combine(this.dateSelected, value);
		}
		remove {
			this.dateSelected =  (DateSelectedEventHandler)Delegate.Remove(this.dateSelected, value);
		}
	}

	protected internal virtual void OnDateSelected(DateSelectedEventArgs e)
	{
		if (this.dateSelected != null)
			this.dateSelected(this, e);
	}
	
	protected override bool ProcessDialogKey(Keys keyData)
	{
		// While the calendar is open it gets every dialog key except Tab, so Tab can still move
		// focus.
		if (this.DroppedDown && keyData != Keys.Tab)
			return this.calendar.ProcessDropDownKey(keyData);
		return base.ProcessDialogKey (keyData);
	}

	/// <summary>
	/// Gets or sets selected date
	/// </summary>
	public object SelectedDate
	{
		get
		{
			// Text that could not be parsed is returned as a string, and empty text is returned as
			// DBNull.
			if (this.selectedValue == null && this.Text != "")
				return this.Text;
			if (this.selectedValue == null)
				return System.DBNull.Value;
			return this.selectedValue;
		}
		set
		{
			// Values that are not IFormattable, including null, become text by string
			// concatenation, so null gives empty text.
			if (value is IFormattable)
				this.Text = "" + ((IFormattable)value).ToString(this.formatString, this.formatProvider);
			else
				this.Text = "" + value;
		}
	}

	/// <summary>
	/// The modified flag is cleared after setting, because the text change has just set it to true.
	/// </summary>
	internal void LoadValue(object value){
		if (value is string){
			this.Text = (string)value;
			this.modified = false;
		}
		else{
			this.SelectedDate = value;
			this.modified = false;
		}
	}

	/// <summary>
	/// Get or Sets a value indicating whether the user has changed the value in the SelectedDate property.
	/// </summary>
	public bool SelectedDateModified
	{
		get
		{
			return this.modified;
		}
		set
		{
			this.modified = value;
		}
	}

	/// <summary>
	/// Reformat the text of this control (if possible)
	/// </summary>
	private void Reformat(){
		this.reformatting = true;
		// Writes base.Text directly, and OnTextChanged then reparses the formatted text into
		// selectedValue.
		if (GridUtilities.IsNullOrDBNull(this.selectedValue))
			base.Text = "";
		else if (this.formatString.Length > 0)
			base.Text = ((DateTime)this.selectedValue).ToString(this.formatString, this.formatProvider);
		else
			base.Text = ((DateTime)this.selectedValue).ToString(this.formatProvider);
		this.reformatting = false;
	}

	/// <summary>
	/// Gets or sets a IFormatProvider for the text displayed in the control.
	/// </summary>
	public IFormatProvider FormatProvider
	{
		get
		{
			return this.formatProvider;
		}
		set
		{
			if (value != this.formatProvider){
				this.formatProvider = value;
				this.Reformat();
			}
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating the FormatString for the text displayed on the control.
	/// The control will combine the current value of the property with <see cref="FormatProvider"/> 
	/// </summary>
	public string FormatString
	{
		get
		{
			return this.formatString;
		}
		set
		{
			if (value != this.formatString){
				this.formatString = value;
				this.Reformat();
			}
		}
	}

	/// <summary>
	/// Gets or sets the text associated with this control.
	/// </summary>
	public override string Text
	{
		get
		{
			return base.Text;
		}
		set
		{
			// Assigning only on a real change avoids a TextChanged that would set modified.
			if (value != base.Text)
				base.Text = value;
		}
	}
	
	protected override void OnTextChanged (EventArgs te)
	{
		base.OnTextChanged (te);
		try{
			if (base.Text == "")
				selectedValue = null;
			else {
				try{
					// An empty FormatString makes ParseExact throw FormatException, so that case
					// always goes on to the general Parse below.
					selectedValue = DateTime.ParseExact(base.Text, this.FormatString, System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault);
				}
				catch{
					selectedValue = DateTime.Parse(base.Text, null, System.Globalization.DateTimeStyles.AllowWhiteSpaces | System.Globalization.DateTimeStyles.NoCurrentDateDefault);
				}
			}
		}
		catch{
			// Any parse failure leaves the text as typed but clears the value, so SelectedDate
			// returns the raw text.
			selectedValue = null;
		}
		
		// Set on every text change, including changes from Reformat and LoadValue.
		modified = true;
		if (!this.reformatting)
			this.OnChange(EventArgs.Empty);
	}
	
	
	protected override void OnControlStyleChanged()
	{
		// Guards the case where this runs before the calendar has been created.
		if (this.calendar != null){
			this.calendar.ColorScheme = this.GetColorScheme();
			// When the scheme's ccn member is a Control, its font is copied so the calendar
			// matches it.
			if (this.GetColorScheme() != null && this.GetColorScheme().ccn is Control)
				calendar.Font = ((Control)this.GetColorScheme().ccn).Font;
		}
	}
}
}
