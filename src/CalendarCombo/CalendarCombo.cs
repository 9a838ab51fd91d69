/*
 * Implements a Windows Forms date-time editor that shows its value either as masked, separately
 * selectable segments or, in Free edit style, through a child TextBox, with an optional check box,
 * spin buttons and a button that opens a Calendar drop-down. BuildSegments splits the format
 * string from DateFormat or CustomFormat into DateSegment runs. Keyboard, mouse, wheel and
 * spin-timer input change the selected segment, and committed changes reach SetValueCore, which
 * repaints and raises ValueChanged and BindableValueChanged. A separate null state (isNullDate)
 * sits beside currentValue, which keeps the last date while null, and BindableValue maps that
 * state to NullValue or DBNull for data binding. The drop-down calendar also stores MinDate and
 * MaxDate, is loaded from the current value in DropDownCore and hands its choice back in
 * CloseDropDown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Globalization;
using System.Security;
using System.Security.Permissions;
using System.Drawing.Design;
using System.Drawing.Imaging;
using Janus.Windows.Common;

namespace Janus.Windows.CalendarCombo
{
	[LicenseProvider(typeof(CalendarLicenseProvider))]
	[DefaultEvent("ValueChanged")]
	public partial class CalendarCombo : Control, IControlStyleOwner, ICalendarDropDownOwner
	{
		#region Miembros

		#region Variables de instancia y de clase

		/// <summary>
		/// Drop-down calendar created once in the constructor. It also stores MinDate and MaxDate,
		/// so Value's clamping reads its limits from this object.
		/// </summary>
		private Calendar calendar;

		/// <summary>
		/// Value that BindableValue returns and accepts to mean no date; while it is null,
		/// DBNull.Value takes that role in the getter.
		/// </summary>
		private object nullValue = null;
		private object lastBindableValue = null;

		/// <summary>
		/// True while the control holds no date. currentValue is not cleared meanwhile: it keeps
		/// the last date, and ClampValue still moves it into range.
		/// </summary>
		private bool isNullDate = false;
		private bool textDirty = false;

		private CalendarComboButton dropDownButton;
		private CalendarComboButton upButton;
		private CalendarComboButton downButton;
		private CalendarComboButton checkBoxButton;
		private ControlStyle buttonsStyle;
		/// <summary>
		/// Repeats the held spin button. Spin starts it with a 300 ms first delay, each tick sets
		/// 150 ms, and OnPressedButtonChanged stops it on release.
		/// </summary>
		private Timer spinTimer;

		private string customFormat = bh.a("");
		private DateFormat dateFormat = Janus.Windows.CalendarCombo.DateFormat.Short;

		private CalendarLicenseProvider.LicenseKeySupported license;

		private bool themesActive = false;

		private bool dropDownEnabled = true;
		/// <summary>
		/// The date behind Value. Code that must not commit pending segment input reads this field
		/// directly, since the Value getter folds that input in.
		/// </summary>
		private DateTime currentValue;
		/// <summary>
		/// Segments built by BuildSegments from the active format string, in display order;
		/// painting, hit testing and segment navigation walk this array.
		/// </summary>
		private DateSegment[] segments;
		private ControlStyle controlStyle;
		/// <summary>
		/// Segment that receives typed characters and spin steps, or null for none. It is assigned
		/// only inside SetSelectedSegment, which commits the outgoing segment first.
		/// </summary>
		private DateSegment selectedSegment;
		/// <summary>
		/// Office 2003 palette, created on demand by GetOffice2003Colors and released and nulled at
		/// the end of every OnPaint.
		/// </summary>
		private Office2003ButtonColors office2003Colors = null;
		/// <summary>
		/// Set by InvalidateLayout. OnPaint calls LayoutParts once and clears it, so part bounds
		/// are recomputed only on the paint after a change.
		/// </summary>
		private bool layoutPending = true;
		private bool mouseOver = false;
		/// <summary>
		/// Button under a held left click; hotButton below is the button under the idle pointer.
		/// SetPressedButton and SetHotButton keep each button's own pressed or hot flag in step
		/// with these fields.
		/// </summary>
		private CalendarComboButton pressedButton;
		private CalendarComboButton hotButton;
		/// <summary>
		/// Set to 0 or 2 by UpdateBorderWidth from the effective border style. OnMouseDown insets
		/// the segment hit area by it, and button painters receive borderWidth &gt; 0.
		/// </summary>
		internal int borderWidth = 0;

		private HoverMode hoverMode = HoverMode.None;

		private BorderStyle borderStyle = BorderStyle.SunkenLight3D;

		private bool autoSize = true;

		private bool showDropDown = true;
		private bool showUpDown = false;

		/// <summary>
		/// Created on demand by GetFlatBorderPen and disposed by DisposeFlatBorderPen after every
		/// paint and on each FlatBorderColor change, so the next request always gets the current
		/// colour.
		/// </summary>
		private Pen flatBorderPen;

		private Color flatBorderColor = SystemColors.ControlDark;
		private ThemedArea themedAreas = ThemedArea.All;

		private bool isChecked = true;
		private bool showCheckBox = false;
		private bool nullable = false;

		private int dropDownColumns = 1;
		private int dropDownRows = 1;

		private EventHandler checkedChanged;
		private EventHandler bindableValueChanged = null;
		private EventHandler todayButtonClick = null;
		private EventHandler noneButtonClick = null;
		private EventHandler valueChanged;

		private VisualStyle visualStyle = VisualStyle.Standard;

		private EventHandler dropDown;

		private EventHandler closeUp;

		private bool droppedDown;

		private DateIncrements increments = new DateIncrements();

		private EditStyle editStyle = EditStyle.Masked;
		private TextBox textBox;

		private bool readOnly = false;

		/// <summary>
		/// True while a child TextBox event is re-raised through this control's On* overrides.
		/// Those overrides then raise only the base event and skip their own segment, button and
		/// focus handling.
		/// </summary>
		private bool forwardingEvent = false;

		/// <summary>
		/// Set while OnGotFocus moves focus into the TextBox, so TextBox_GotFocus does not call
		/// OnGotFocus again.
		/// </summary>
		private bool focusingTextBox = false;

		#endregion

		#region Constructores
		/// <summary>
		/// The license is validated before anything else is built. The calendar must exist before
		/// the buttons style is handed to it and before MinDate or MaxDate can be read.
		/// </summary>
		public CalendarCombo()
		{
			ValidateLicense();

			this.calendar = this.CreateCalendar();
			this.calendar.EnabledChanged += new EventHandler(OnCalendarEnabledChanged);

			this.spinTimer = new Timer();
			this.spinTimer.Enabled = false;
			// 150 ms is the repeat rate; Spin overrides it with 300 ms for the first delay of each
			// press.
			this.spinTimer.Interval = 150;
			this.spinTimer.Tick += new EventHandler(OnSpinTimerTick);

			this.downButton = new CalendarComboButton(this, 1);
			this.upButton = new CalendarComboButton(this, -1);
			this.checkBoxButton = new CalendarComboButton(this, 0);
			this.dropDownButton = new CalendarComboButton(this, 1);

			// Starts at today's date, the same default ResetValue restores and
			// ShouldSerializeValue compares against.
			this.currentValue = DateTime.Today;

			// UserPaint together with DoubleBuffer and AllPaintingInWmPaint makes OnPaint draw the
			// whole control off screen; ResizeRedraw repaints on every size change.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, true);
			SetStyle(ControlStyles.UserMouse, true);

			this.BuildSegments();

			this.controlStyle = new ControlStyle(this);
			this.buttonsStyle = new ControlStyle(this);
			this.calendar.SetButtonsStyle(this.buttonsStyle);

			this.BackColor = SystemColors.Window;

			// Setting the size runs OnResize, which marks the layout pending.
			base.Size = new Size (200, 20);
		}

		internal CalendarLicenseProvider.LicenseInfo GetLicense()
		{
			return this.license.Info;
		}

		/// <summary>
		/// Reports the version of the assembly that contains CalendarCombo, read through
		/// reflection.
		/// </summary>
		public static string GetCalendarComboVersion()
		{
			return typeof(CalendarCombo).Assembly.GetName().Version.ToString();
		}
		
		public new Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}
		/// <summary>
		/// The designer skips serializing BackColor while it equals SystemColors.Window, the
		/// default the constructor sets.
		/// </summary>
		public bool ShouldSerializeBackColor()
		{
			return !this.BackColor.Equals(SystemColors.Window);
		}
		public void ResetBackColor()
		{
			this.BackColor = SystemColors.Window;
		}
		/// <summary>
		/// At run time validation briefly swaps LicenseManager.CurrentContext for a
		/// CalendarLicenseContext locked with licenseContextKey. The monitor on
		/// typeof(LicenseManager) serializes that swap with any other code that locks the same
		/// object. At design time the current context is used unchanged.
		/// </summary>
		private void ValidateLicense()
		{
			if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
			{
				Type type;
				System.Threading.Monitor.Enter(type = typeof(LicenseManager));

				try
				{
					LicenseContext context = LicenseManager.CurrentContext;

					try
					{
						LicenseManager.CurrentContext = new CalendarLicenseContext();
						LicenseManager.LockContext(licenseContextKey);
						this.license = (CalendarLicenseProvider.LicenseKeySupported) LicenseManager.Validate(typeof(CalendarCombo), this);
					}
					finally
					{
						// The context is unlocked before it is restored, because LicenseManager
						// refuses to change CurrentContext while it is locked. The finally blocks
						// undo both steps even if Validate throws.
						LicenseManager.UnlockContext(licenseContextKey);
						LicenseManager.CurrentContext = context;
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(type);
				}
			}
			else
			{
				this.license = (CalendarLicenseProvider.LicenseKeySupported) LicenseManager.Validate(typeof(CalendarCombo), this);
			}
		}
		/// <summary>
		/// The license object is disposed only on explicit disposal (disposing true), never on the
		/// finalizer path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.license != null)
			{
				this.license.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the drop-down calendar with the UnmanagedCode permission asserted. RevertAssert
		/// in the finally block ends the assertion whether or not construction throws.
		/// </summary>
		private Calendar CreateCalendar()
		{
			SecurityPermission sp = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
			sp.Assert();
			try
			{
				return this.NewCalendar();
			}
			finally { CodeAccessPermission.RevertAssert(); }
		}

		private Calendar NewCalendar()
		{
			return new CalendarDropDown(this);
		}
		/// <summary>
		/// Mirrors the calendar's Enabled into dropDownEnabled, which IsDropDownEnabled combines
		/// with this control's own Enabled.
		/// </summary>
		private void OnCalendarEnabledChanged(object sender, EventArgs e)
		{
			this.SetDropDownEnabled(this.calendar.Enabled);
		}
		/// <summary>
		/// Each tick repeats one step of the held spin button. While the pointer is off the button
		/// (IsPressed false after OnMouseMove), or no segment is selected, a tick does nothing but
		/// the timer keeps running until release. Holding for one second gives the immediate step
		/// from Spin plus ticks at about 300, 450, 600, 750 and 900 ms: six steps.
		/// </summary>
		private void OnSpinTimerTick(object sender, EventArgs e)
		{
			if (this.pressedButton != null && this.pressedButton.IsPressed() && this.selectedSegment != null)
			{
				if (this.pressedButton == this.upButton)
				{
					this.Value = this.selectedSegment.Increment(this.currentValue, this.increments, this.MaxDate);
				}
				else
				{
					this.Value = this.selectedSegment.Decrement(this.currentValue, this.increments, this.MinDate);
				}
				// Spin sets 300 ms for the first delay; from the first tick on the interval is 150
				// ms.
				this.spinTimer.Interval = 150;
				this.InvalidateLayout();
			}
		}
		#endregion

		#region Bindable properties
		[
		DefaultValue(null),
		Browsable(false)
		]
		public object NullValue
		{
			get
			{
				return this.nullValue;
			}
			set
			{
				// This is object inequality, which compares references for boxed values, so
				// assigning a new box holding the same date still counts as a change.
				if (this.nullValue != value)
				{
					this.nullValue = value;
					this.UpdateNullBindableValue();
				}
			}
		}
		/// <summary>
		/// Acts only in the null state. It passes the new marker, or DBNull when NullValue is null,
		/// through the BindableValue setter, which records it and keeps the null state.
		/// </summary>
		private void UpdateNullBindableValue()
		{
			if (this.IsNullDate)
			{
				if (this.nullValue == null)
				{
					this.BindableValue = DBNull.Value;
				}
				else
				{
					this.BindableValue = this.nullValue;
				}
			}
		}

		[Bindable(true)]
		[Description("Represents a date, or null (Nothing in Visual Basic), associated with the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object BindableValue
		{
			get
			{
				// In the null state this returns NullValue, or DBNull.Value when NullValue is
				// null; otherwise it reads Value, which commits pending segment or text input
				// first.
				if (this.isNullDate)
				{
					if (this.nullValue != null)
					{
						return this.nullValue;
					}
					else
					{
						return DBNull.Value;
					}
				}

				return this.Value; 
			}
			set 
			{ 
				// Every assigned value is recorded here before it is interpreted, including one
				// that later fails to parse.
				this.lastBindableValue = value;

				// null, DBNull and any value equal to NullValue by CalendarUtils.SafeCompare all mean no date.
				// currentValue keeps its last date for when the null state is left.
				if ((value == null) || (value == DBNull.Value) || (CalendarUtils.SafeCompare(value, this.nullValue, null, Application.CurrentCulture) == 0))
				{
					this.IsNullDate = true;
					return;
				}

				// A DateTime goes straight to SetValueCore, which raises both change events
				// itself. Clearing the field directly therefore adds no second
				// BindableValueChanged from the IsNullDate setter. The same date is applied again
				// when it ends the null state.
				if (value is System.DateTime)
				{
					if (((DateTime) value != this.Value) || this.IsNullDate)
					{
						this.isNullDate = false;
						this.SetValueCore((DateTime) value);
					}
				}
				else if (value is string)
				{
					// Strings: empty text means no date. Other text goes through DateTime.Parse in
					// the thread culture, then through the Value setter, which clamps it to
					// MinDate..MaxDate. Any parse failure is rethrown as a bare ArgumentException.
					try
					{
						if (((string) value).Length == 0)
						{
							this.IsNullDate = true;
						}
						else
						{
							DateTime dt = DateTime.Parse((string) value);
							this.Value = dt;
						}
					}
					catch
					{
						throw new ArgumentException();
					}
				}
				else
				{
					try
					{
						// Any other type is converted with ToString and then handled like a
						// string.
						string strValue = value.ToString();
						if (strValue.Length == 0)
						{
							this.IsNullDate = true;
						}
						else
						{
							DateTime dt = DateTime.Parse(strValue);
							this.Value = dt;
						}
					}
					catch
					{
						throw new ArgumentException();
					}
				}
			}
		}
		[
		Description("Indicates whether the Value property is null."), 
		DefaultValue(false)
		]
		public bool IsNullDate
		{
			get
			{
				return this.isNullDate;
			}
			set
			{
				// A real change refreshes the Free-mode text, repaints and raises
				// BindableValueChanged. TextChanged is raised here only in Masked mode; in Free
				// mode the TextBox's own TextChanged, caused by UpdateTextBoxText, is forwarded by
				// TextBox_TextChanged.
				if (this.isNullDate != value)
				{
					this.isNullDate = value;
					this.UpdateTextBoxText();
					this.Invalidate();

					this.OnBindableValueChanged(EventArgs.Empty);

					if (this.EditStyle == Janus.Windows.CalendarCombo.EditStyle.Masked)
					{
						this.OnTextChanged(EventArgs.Empty);
					}
				}
			}
		}
		/// <summary>
		/// Writes currentValue in the active format into the Free-mode TextBox, or the null-state
		/// text while there is no date. Does nothing in Masked mode or when the TextBox is missing
		/// or disposed.
		/// </summary>
		private void UpdateTextBoxText()
		{
			if (this.editStyle == Janus.Windows.CalendarCombo.EditStyle.Free && this.textBox != null && !this.textBox.IsDisposed)
			{
				if (this.isNullDate)
				{
					this.textBox.Text = bh.a("");
				}
				else
				{
					this.textBox.Text = this.currentValue.ToString(this.GetFormatString(), Application.CurrentCulture);
				}
			}
		}
		/// <summary>
		/// Commits pending input. ParseText applies Free-mode text and raises Parse; in Masked
		/// mode, clearing the selection makes SetSelectedSegment fold the segment's typed value
		/// into Value.
		/// </summary>
		public void EndEdit()
		{
			this.ParseText();

			if (this.editStyle == Janus.Windows.CalendarCombo.EditStyle.Masked)
			{
				this.SetSelectedSegment(null);
			}
		}
		[
		Editor(typeof(Janus.Windows.CalendarCombo.Design.DateTimeEditor), typeof(UITypeEditor)), 
		Bindable(true), 
		TypeConverter(typeof(DateTimeConverter)), 
		Description("The date-time value assigned to the control.")
		]
		public DateTime Value
		{
			// Reading Value commits pending input before returning it. ParseText applies Free-mode
			// text. In Masked mode the selected segment's ApplyValue result is folded into currentValue
			// and the segment is reset from it. A read can therefore raise ValueChanged through
			// ParseText.
			get
			{
				this.ParseText();

				if (this.editStyle == Janus.Windows.CalendarCombo.EditStyle.Masked && this.selectedSegment != null)
				{
					this.currentValue = this.selectedSegment.ApplyValue(this.currentValue);

					this.selectedSegment.SetHighlighted(false);
					this.selectedSegment.SetValue(this.currentValue);
					this.selectedSegment.SetHighlighted(true);
				}

				return this.currentValue;
			}
			set
			{
				// Steps run in a fixed order: clamp into MinDate..MaxDate, then compare with
				// NullValue, then store only when the date differs from currentValue or the
				// textDirty condition holds.
				if (value < this.MinDate)
				{
					value = this.MinDate;
				}

				if (value > this.MaxDate)
				{
					value = this.MaxDate;
				}

				// NullValue is compared after clamping, through CalendarUtils.SafeCompare with the
				// application culture. A match switches to the null state and leaves currentValue
				// untouched.
				if (CalendarUtils.SafeCompare(value, this.nullValue, null, Application.CurrentCulture) == 0)
				{
					this.IsNullDate = true;
					return;
				}

				if (value != this.currentValue || (this.textDirty && this.textBox != null && this.textBox.Text != bh.a("")))
				{
					if (this.isNullDate)
					{
						// The flag is cleared directly because SetValueCore raises
						// BindableValueChanged itself.
						this.isNullDate = false;
					}
					this.textDirty = false;
					this.SetValueCore(value);
				}
			}
		}
		/// <summary>
		/// Stores the date, refreshes the display, then raises ValueChanged followed by
		/// BindableValueChanged. It neither clamps nor compares with NullValue.
		/// </summary>
		private void SetValueCore(DateTime value)
		{
			this.currentValue = value;

			if (this.editStyle == Janus.Windows.CalendarCombo.EditStyle.Masked)
			{
				// Clearing and then restoring the selection makes the segment reload from the new
				// currentValue through SetValue. The clear step also runs SetSelectedSegment's
				// commit of the outgoing segment, which assigns Value again.
				DateSegment seg = this.selectedSegment;
				this.SetSelectedSegment(null);
				this.SetSelectedSegment(seg);
				this.InvalidateLayout();
				this.OnTextChanged(EventArgs.Empty);
			}
			else
			{
				this.UpdateTextBoxText();
			}

			this.Invalidate();

			OnValueChanged(EventArgs.Empty);
			this.OnBindableValueChanged(EventArgs.Empty);
		}
		/// <summary>
		/// Works out which date the shown input stands for and applies it. In Free mode the TextBox
		/// text is parsed with the active format, then with the general parser, and text neither
		/// parser accepts gives the null state. In Masked mode the current value and null flag pass
		/// through unchanged. Parse handlers may replace both through ParseEventArgs before the
		/// result is applied.
		/// </summary>
		private void ParseText()
		{
			bool isNullDate = this.isNullDate;
			DateTime value = this.currentValue;

			if (this.textBox != null && !this.textBox.IsDisposed && this.editStyle == Janus.Windows.CalendarCombo.EditStyle.Free)
			{
				if (this.textBox.Text == bh.a(""))
				{
					isNullDate = true;
				}
				else
				{
					try
					{
						value = DateTime.ParseExact(this.textBox.Text, this.GetFormatString(), Application.CurrentCulture.DateTimeFormat);
						isNullDate = false;
					}
					catch
					{
						try
						{
							value = DateTime.Parse(this.textBox.Text, Application.CurrentCulture.DateTimeFormat);
							isNullDate = false;
						}
						catch
						{
							isNullDate = true;
							this.textDirty = false;
						}
					}
				}
			}

			// ParseEventArgs receives Text, which in Free mode is the raw TextBox text and
			// otherwise the formatted currentValue or the null-state text.
			ParseEventArgs e = new ParseEventArgs(this.Text, value, isNullDate);
			this.OnParse(e);
			
			// For the null case only fields change, so there is no repaint or TextChanged here.
			// BindableValueChanged is raised only when the state actually flips.
			if (e.IsNullDate)
			{
				if (!this.isNullDate)
				{
					this.isNullDate = true;
					this.OnBindableValueChanged(EventArgs.Empty);
				}
			}
			else
			{
				if (e.Value != this.currentValue)
				{
					// A different date goes through the Value setter, which clamps it and raises
					// the change events.
					this.Value = e.Value;
					this.isNullDate = false;
				}
				else
				{
					// Same date, but the null state ends: only the flag changes and
					// BindableValueChanged is raised; ValueChanged is not.
					if (this.isNullDate)
					{
						this.isNullDate = false;
						this.OnBindableValueChanged(EventArgs.Empty);
					}
				}
			}			
		}
		/// <summary>
		/// Restores the designer default by assigning the field only, with no repaint and no
		/// events.
		/// </summary>
		public void ResetValue()
		{
			this.currentValue = DateTime.Today;
		}
		/// <summary>
		/// Not serialized while null or while equal to today's date, which is also the
		/// constructor's default.
		/// </summary>
		public bool ShouldSerializeValue()
		{
			if (this.IsNullDate)
				return false;
			else
				return !this.currentValue.Equals(DateTime.Today);
		}
		[
		Description("The custom date-time format string."), 
		Localizable(true), 
		DefaultValue("")
		]
		public string CustomFormat
		{
			get
			{
				return this.customFormat;
			}
			set
			{
				// Rebuilding changes the segments only when DateFormat is Custom, since
				// GetFormatString reads customFormat only in that case.
				if (this.customFormat != value)
				{
					this.customFormat = value;

					this.BuildSegments();
				}
			}
		}

		
		[
		Description("The format of the date and time displayed in the control."),
		DefaultValue(DateFormat.Short),
		]
		public DateFormat DateFormat
		{
			get
			{
				return this.dateFormat;
			}
			set
			{
				// Values outside the enum are rejected with InvalidEnumArgumentException before
				// anything changes.
				if (!Enum.IsDefined(typeof(DateFormat), value))
				{
					throw new InvalidEnumArgumentException();
				}

				if (this.dateFormat != value)
				{
					this.dateFormat = value;

					this.InvalidateLayout();
					this.BuildSegments();
				}
			}
		}
        #endregion

        #region Métodos Paint
        /// <summary>
        /// Maps DateFormat to a .NET date-time pattern from the current thread's
        /// DateTimeFormatInfo. Custom returns CustomFormat as stored, and DateTime joins the short
        /// date and long time patterns with a separator string.
        /// </summary>
        private string GetFormatString()
		{
			switch (this.dateFormat)
			{
				case Janus.Windows.CalendarCombo.DateFormat.Custom:
					return this.customFormat;
				case Janus.Windows.CalendarCombo.DateFormat.DateTime:
					return DateTimeFormatInfo.CurrentInfo.ShortDatePattern + bh.a("z") + DateTimeFormatInfo.CurrentInfo.LongTimePattern;
				case Janus.Windows.CalendarCombo.DateFormat.Long:
					return DateTimeFormatInfo.CurrentInfo.LongDatePattern;
				case Janus.Windows.CalendarCombo.DateFormat.Short:
					return DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
				case Janus.Windows.CalendarCombo.DateFormat.Time:
					return DateTimeFormatInfo.CurrentInfo.LongTimePattern;
				default:
                    return bh.a("");
			}
		}
        #endregion

        #region Métodos de Eventos de Layout
        /// <summary>
        /// Hidden from the designer and the editor; OnPaint fills the whole client area, which
        /// covers any background image.
        /// </summary>
        [
        Browsable(false), 
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public new Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}
		}
		/// <summary>
		/// Same rule as UpdateBorderWidth, but it returns the width instead of storing it.
		/// </summary>
		private int GetBorderWidth()
		{
			if (this.GetEffectiveBorderStyle() == Janus.Windows.CalendarCombo.BorderStyle.Standard)
				return 0;
			else
                return 2;
        }
        /// <summary>
        /// The Free-mode TextBox follows the control's colours; OnEnabledChanged and
        /// OnBackColorChanged do the same for its background.
        /// </summary>
        protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);

			if (this.textBox != null)
			{
				this.textBox.ForeColor = this.ForeColor;
			}
        }
        protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.InvalidateLayout();
		}
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
            this.InvalidateLayout();
        }
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			this.InvalidateLayout();
			this.BuildSegments();
		}
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			if (this.textBox != null)
			{
				// A disabled control gives the TextBox SystemColors.Control, the same colour
				// OnPaint uses to fill a disabled control.
				if (!this.Enabled)
				{
					this.textBox.BackColor = SystemColors.Control;
				}
				else
				{
					this.textBox.BackColor = this.BackColor;
				}
			}
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			// controlStyle.ControlColor is updated before base raises BackColorChanged, so
			// handlers already see the style in step.
			this.controlStyle.ControlColor = this.BackColor;
			if (this.textBox != null)
			{
				this.textBox.BackColor = this.BackColor;
			}
			base.OnBackColorChanged(e);
		}
		private bool GetThemesActive()
		{
			return this.themesActive;
		}
		/// <summary>
		/// Called on every paint; only an actual change of theme state triggers another layout and
		/// repaint.
		/// </summary>
		private void SetThemesActive(bool value)
		{
			if (this.themesActive != value)
			{
				this.themesActive = value;
				this.InvalidateLayout();
				this.Invalidate();
			}
		}
		internal bool IsDropDownEnabled()
		{
			// The drop-down opens only when both this control and the calendar are enabled.
			return this.Enabled && this.dropDownEnabled;
		}
		internal void SetDropDownEnabled(bool value)
		{
			if (this.dropDownEnabled != value)
			{
				this.dropDownEnabled = value;
                this.Invalidate();
            }
		}
		private Office2003ButtonColors GetOffice2003Colors()
		{
			if (this.office2003Colors == null)
			{
				this.office2003Colors = new Office2003ButtonColors(Color.Empty);
			}
            return this.office2003Colors;
		}
		/// <summary>
		/// Draws a button arrow in ForeColor, or in GrayText when disabled, with a pen created and
		/// disposed on each call.
		/// </summary>
		private void DrawArrow(System.Drawing.Graphics gfx, Rectangle rect, int lineOffset)
		{
			Pen arrowPen = null;

			if (this.Enabled)
			{
				arrowPen = new Pen(this.ForeColor);
			}
			else
			{
				arrowPen = new Pen(SystemColors.GrayText);
			}

			CalendarUtils.DrawArrow(gfx, rect.Width, rect, lineOffset, arrowPen);

			arrowPen.Dispose();
			arrowPen = null;
		}
		/// <summary>
		/// Any BorderStyle other than Standard always gets a border. A Standard border is drawn
		/// only in Highlight hover mode, and only while the pointer is over the control, a segment
		/// is selected or the drop-down is open.
		/// </summary>
		private bool ShouldDrawBorder()
		{
			if (this.BorderStyle != Janus.Windows.CalendarCombo.BorderStyle.Standard)
			{
				return true;
			}
			else if (this.HoverMode == Janus.Windows.CalendarCombo.HoverMode.Highlight)
			{
				if (this.IsMouseOver() || this.GetSelectedSegment() != null || this.DroppedDown)
				{
					return true;
				}
			}

			return false;
		}
		internal void InvalidateLayout()
		{
			// Both steps are needed: the flag makes the next OnPaint recompute part bounds, and
			// Invalidate makes sure that paint happens.
			layoutPending = true;
			this.Invalidate();
		}
		/// <summary>
		/// Paints in fixed layers: pending layout, theme state, background and text, border, check
		/// box, drop-down button, spin buttons, then an extra pass for the hot button. Each part
		/// tries themed drawing first (its own Office2003 drawing or ComboThemePainter) and falls
		/// back to classic drawing when that reports nothing painted. The painted flag is reset
		/// between parts, so one part's result never suppresses the next.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.layoutPending)
			{
				this.LayoutParts(e.Graphics);
				this.layoutPending = false;
			}

			// themesActive is refreshed on every paint, so IsThemed answers for the current system
			// theme and VisualStyle.
			this.SetThemesActive(Office2003ButtonColors.IsThemeActive(this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003));

			Brush textBrush;

			if (this.Enabled)
			{
				textBrush = new SolidBrush(this.BackColor);
				e.Graphics.FillRectangle(textBrush, this.ClientRectangle);
				textBrush.Dispose();

				// While the check box is shown and cleared, the text is drawn in GrayText, so the
				// unchecked value appears dimmed.
				if (this.showCheckBox && !this.isChecked)
				{
					textBrush = new SolidBrush(SystemColors.GrayText);
				}
				else
				{
					textBrush = new SolidBrush(this.ForeColor);
				}
			}
			else
			{
				e.Graphics.FillRectangle(SystemBrushes.Control, this.ClientRectangle);
				textBrush = new SolidBrush(SystemColors.GrayText);
			}
			

			if (this.editStyle == Janus.Windows.CalendarCombo.EditStyle.Masked)
			{
				foreach (DateSegment seg in this.segments)
				{
					// Inflating by zero in both directions just yields a copy of seg.bounds.
					Rectangle rect = Rectangle.Inflate(seg.bounds, 0, 0);
					string text = seg.GetText(this.currentValue, this.isNullDate);
					StringFormat sf = seg.textFormat;

					if (this.RightToLeft == RightToLeft.Yes)
					{
						sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					}

					// Highlight colours are used only while the control has focus and the check
					// box, if shown, is checked.
					if (seg.IsHighlighted() && this.Focused && (!this.showCheckBox || this.isChecked))
					{
						e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
						e.Graphics.DrawString(text, this.Font, SystemBrushes.HighlightText, rect, sf);
					}
					else
					{
						e.Graphics.DrawString(text, this.Font, textBrush, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height), sf);
					}
				}
			}
			else
			{
				// In Free mode the text is drawn into the TextBox bounds; this is what shows when
				// the TextBox is hidden, as CreateTextBox does in design mode.
				StringFormat sf = new StringFormat();
				sf.LineAlignment = StringAlignment.Center;

				e.Graphics.DrawString(this.Text, this.Font, textBrush, this.textBox.Bounds, sf);
			}

			textBrush.Dispose();
			textBrush = null;

			bool painted = false;
			bool hot = false;
			bool pushed = false;

			// Only Highlight hover mode lets the whole control look hot (pointer over, focused or
			// a segment selected) and pushed (drop-down open); in other modes both stay false.
			if (this.HoverMode == Janus.Windows.CalendarCombo.HoverMode.Highlight)
			{
				hot = this.IsMouseOver() || this.Focused || this.GetSelectedSegment() != null;
				pushed = this.DroppedDown;
			}

			// Border order: a themed Office2003 frame in the palette border colour, or the system
			// theme through ComboThemePainter; failing that, a flat Office2003 border uses the hot
			// pen when hot or pushed and the flat border pen otherwise; any other case goes to
			// CalendarUtils.DrawBorder with the effective style.
			if (this.ShouldDrawBorder())
			{
				if (this.IsThemed(ThemedArea.Border))
				{
					painted = true;

					if (this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003)
					{
						Pen p;

						if (this.Enabled)
						{
							p = new Pen(this.GetOffice2003Colors().border);
						}
						else
						{
							p = new Pen(SystemColors.ControlDark);
						}

						CalendarUtils.DrawFrame(e.Graphics, p, this.ClientRectangle);
						p.Dispose();
						p = null;

					}
					else
					{
						painted = ComboThemePainter.DrawBorder(e.Graphics, this.ClientRectangle, this.Enabled);
					}
				}

				if (!painted)
				{
					if (this.GetEffectiveBorderStyle() == Janus.Windows.CalendarCombo.BorderStyle.Flat && this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003)
					{
						if (hot || pushed)
						{
							CalendarUtils.DrawFrame(e.Graphics, this.buttonsStyle.GetHotBorderPen(), this.ClientRectangle);
						}
						else
						{
							CalendarUtils.DrawFrame(e.Graphics, this.GetFlatBorderPen(), this.ClientRectangle);
						}
						painted = true;
					}

					if (!painted)
					{
						CalendarUtils.DrawBorder(e.Graphics, this.controlStyle, this.ClientRectangle, this.GetEffectiveBorderStyle());
					}
				}
			}
			
			painted = false;

			if (this.showCheckBox)
			{
				// The check box counts as part of the DropDownButton themed area.
				if (this.IsThemed(ThemedArea.DropDownButton))
				{
					if (this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003)
					{
						this.DrawOffice2003CheckBox(e.Graphics);
						painted = true;
					}
					else
					{
						painted = ComboThemePainter.DrawCheckBox(e.Graphics, this.checkBoxButton.bounds, this.checkBoxButton.IsHot(), this.checkBoxButton.IsPressed(), this.isChecked, this.Enabled);
					}
				}

				if (!painted)
				{
					this.DrawCheckBox(e.Graphics);
				}

				painted = false;
			}

			// Worked cases: Highlight mode with the pointer over gives true through hot;
			// HoverMode.None with a SunkenLight3D border gives true; HoverMode.None with
			// BorderStyle.None gives false.
			bool blendSurface = hot || pushed || (this.HoverMode == Janus.Windows.CalendarCombo.HoverMode.None && !(this.BorderStyle == Janus.Windows.CalendarCombo.BorderStyle.None));

			if (this.showDropDown)
			{
				if (this.IsThemed(ThemedArea.DropDownButton))
				{
					if (this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003)
					{
						// A disabled drop-down gets a Control-coloured fill first, and PaintButton
						// then draws over it with enabled false.
						if (!this.IsDropDownEnabled())
						{
							e.Graphics.FillRectangle(SystemBrushes.Control, this.dropDownButton.bounds);
						}

						// The drop-down button looks pressed while it is held and also while the
						// calendar is open.
						this.GetOffice2003Colors().PaintButton(e.Graphics, this.dropDownButton.bounds, this.dropDownButton.bounds, hot || this.dropDownButton.IsHot(), pushed || this.dropDownButton.IsPressed() || this.DroppedDown, this.IsDropDownEnabled(), true, blendSurface, this.borderWidth > 0);
						
						this.DrawArrow(e.Graphics, this.dropDownButton.bounds, 1);
						painted = true;
					}
					else
					{
						painted = ComboThemePainter.DrawDropDownButton(e.Graphics, this.dropDownButton.bounds, hot || this.dropDownButton.IsHot(), pushed || this.dropDownButton.IsPressed(), this.IsDropDownEnabled());
					}
				}

				if (!painted)
				{
					this.dropDownButton.Paint(e.Graphics, this.buttonsStyle, this.IsDropDownEnabled(), hot, pushed, this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003 ? blendSurface : false, this.GetFlatBorderPen(), this.borderWidth > 0, this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003);
				}

                painted = false;
			}

			if (this.showUpDown)
			{
				if (this.IsThemed(ThemedArea.SpinButtons))
				{
					if (this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003)
					{
						// Office2003 spin buttons are painted on one surface that runs from the
						// top of the up button to the bottom of the down button, with each
						// button's own bounds passed alongside.
						Rectangle rect = this.upButton.bounds;
						rect.Height = this.downButton.bounds.Bottom - this.upButton.bounds.Top;

						this.GetOffice2003Colors().PaintButton(e.Graphics, rect, this.upButton.bounds, hot || this.upButton.IsHot(), this.upButton.IsPressed(), this.Enabled, true, blendSurface, this.borderWidth > 0);

						this.DrawArrow(e.Graphics, this.upButton.bounds, -1);
						painted = true;
					}
					else
					{
						painted = ComboThemePainter.DrawSpinUpButton(e.Graphics, this.upButton.bounds, hot || this.upButton.IsHot(), this.upButton.IsPressed(), this.Enabled);
					}
				}

				if (!painted)
				{
					this.upButton.Paint(e.Graphics, this.buttonsStyle, this.Enabled, hot, pushed, this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003 ? blendSurface : false, this.GetFlatBorderPen(), this.borderWidth > 0, this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003);
				}

				painted = false;

				if (this.IsThemed(ThemedArea.SpinButtons))
				{
					if (this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003)
					{
						Rectangle rect = this.upButton.bounds;
						rect.Height = this.downButton.bounds.Bottom - this.upButton.bounds.Top;

						this.GetOffice2003Colors().PaintButton(e.Graphics, rect, this.downButton.bounds, hot || this.downButton.IsHot(), this.downButton.IsPressed(), this.Enabled, true, blendSurface, this.borderWidth > 0);

						this.DrawArrow(e.Graphics, this.downButton.bounds, 1);
						painted = true;
					}
					else
					{
						painted = ComboThemePainter.DrawSpinDownButton(e.Graphics, this.downButton.bounds, hot || this.downButton.IsHot(), this.downButton.IsPressed(), this.Enabled);
					}
				}

				if (!painted)
				{
					this.downButton.Paint(e.Graphics, this.buttonsStyle, this.Enabled, hot, pushed, this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003 ? blendSurface : false, this.GetFlatBorderPen(), this.borderWidth > 0, this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003);
				}

				painted = false;
			}

			// Without active themes, the hot button other than the check box is drawn once more on
			// top when buttonsStyle.HasHoverBlend() holds.
			if (!this.themesActive || this.themedAreas == ThemedArea.None)
			{
				if (this.buttonsStyle.HasHoverBlend() && this.hotButton != null && this.hotButton != this.checkBoxButton)
				{
					this.hotButton.Paint(e.Graphics, this.buttonsStyle, this.Enabled, hot, pushed, this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003 && this.ShouldDrawBorder(), this.GetFlatBorderPen(), this.borderWidth > 0, this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003);
				}
			}

			// Per-paint resources are freed at the end of every paint: the flat border pen, both
			// styles' cached resources and the Office2003 palette, which is also nulled so the
			// next paint builds it again.
			this.DisposeFlatBorderPen();
			this.controlStyle.DisposeResources();
			this.buttonsStyle.DisposeResources();

			if (this.office2003Colors != null)
			{
				this.office2003Colors.DisposeResources();
				this.office2003Colors = null;
			}
		}
		/// <summary>
		/// Draws an 11x11 box centred in the check box button and shifted one pixel right.
		/// office2003Colors is non-null here only when an earlier step of the same OnPaint called
		/// GetOffice2003Colors, because OnPaint nulls it at the end; that decides between the
		/// Office palette and the buttonsStyle or system colours. For a 17x20 button the box starts
		/// 4 pixels in ((17-11)/2+1) and 4 down ((20-11)/2).
		/// </summary>
		private void DrawOffice2003CheckBox(Graphics gfx)
		{
			Brush buttonBrush = null;
			Pen buttonBorderPen = null;
			Color borderColor = Color.Empty;
			Rectangle rect = this.checkBoxButton.bounds;

			Rectangle buttonBox = new Rectangle(rect.Left + (rect.Width - 11) / 2 + 1, rect.Top + (rect.Height - 11) / 2, 11, 11);

			if (!this.Enabled)
			{
				buttonBrush = new SolidBrush(SystemColors.Window);
				borderColor = CalendarUtils.BlendColors(Color.Black, SystemColors.Control, 0.14F);
				buttonBorderPen = new Pen(borderColor);
			}
			else
			{
				if (this.office2003Colors != null)
				{
					borderColor = SystemColors.Highlight;
					if (this.checkBoxButton.IsHot())
					{
						if (this.checkBoxButton.IsPressed())
						{
							buttonBrush = new LinearGradientBrush(buttonBox, this.office2003Colors.pressedTop, this.office2003Colors.pressedBottom, LinearGradientMode.Vertical);
						}
						else
						{
							buttonBrush = new LinearGradientBrush(buttonBox, this.office2003Colors.hotTop, this.office2003Colors.hotBottom, LinearGradientMode.Vertical);
						}
					}
					else
					{
						buttonBrush = new LinearGradientBrush(buttonBox, this.office2003Colors.faceLight, Color.White, LinearGradientMode.ForwardDiagonal);
						Blend gradientBlend = new Blend(3);

						gradientBlend.Positions = new float[] {0F, 0.3F, 1.0F};
						gradientBlend.Factors = new float[] {0.4F, 0.6F, 1.0F};

						((LinearGradientBrush) buttonBrush).Blend = gradientBlend;
					}

					buttonBorderPen = new Pen(this.office2003Colors.border);
				}
				else if (this.checkBoxButton.IsHot())
				{
					if (this.checkBoxButton.IsPressed())
					{
						buttonBrush = new SolidBrush(this.buttonsStyle.PressedFormatStyle.BackColor);
					}
					else
					{
						buttonBrush = new SolidBrush(this.buttonsStyle.HotFormatStyle.BackColor);
					}
					borderColor = SystemColors.Highlight;
					buttonBorderPen = new Pen(SystemColors.Highlight);
				}
				else
				{
					borderColor = SystemColors.ControlDark;

					buttonBrush = new LinearGradientBrush(buttonBox, SystemColors.ControlDark, Color.White, LinearGradientMode.ForwardDiagonal);
					Blend gradientBlend = new Blend(3);

					gradientBlend.Positions = new float[] {0F, 0.3F, 1.0F};
					gradientBlend.Factors = new float[] {0.6F, 0.8F, 1.0F};

					((LinearGradientBrush) buttonBrush).Blend = gradientBlend;

					buttonBorderPen = new Pen(SystemColors.ControlDark);
				}
			}

			gfx.FillRectangle(buttonBrush, buttonBox);
			buttonBrush.Dispose();
			buttonBrush = null;
			CalendarUtils.DrawFrame(gfx, buttonBorderPen, buttonBox);
			buttonBorderPen.Dispose();

			// Bright border colours (GetBrightness above 0.4) are blended with black by
			// CalendarUtils.BlendColors before the check mark is drawn with them.
			if (this.Enabled && borderColor.GetBrightness() > 0.4)
			{
				borderColor = CalendarUtils.BlendColors(borderColor, Color.Black, 0.75F);
			}

			if (this.isChecked)
			{
				// The mark stays inside the frame: the box shrinks by one pixel per side here, and
				// DrawCheckMark shrinks it once more.
				Rectangle r = buttonBox;
				r.Inflate(-1, -1);
				buttonBorderPen = new Pen(borderColor);
				this.DrawCheckMark(gfx, r, buttonBorderPen);
				buttonBorderPen.Dispose();
			}
		}
		private bool IsMouseOver()
		{
			return this.mouseOver;
		}
		/// <summary>
		/// Repaints only in Highlight hover mode, the only mode whose painting reads mouseOver.
		/// </summary>
		private void SetMouseOver(bool value)
		{
			if (this.mouseOver != value)
			{
				this.mouseOver = value;
				if (this.HoverMode == Janus.Windows.CalendarCombo.HoverMode.Highlight)
				{
					this.Invalidate();
				}
			}
		}
		/// <summary>
		/// Classic check box. Office2003 style hands off to DrawOffice2003CheckBox; otherwise a
		/// frame is drawn with CalendarUtils.DrawFrame, and the rectangle it returns is filled and
		/// receives the check mark.
		/// </summary>
		private void DrawCheckBox(Graphics gfx)
		{
			if (this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003)
			{
				this.DrawOffice2003CheckBox(gfx);
				return;
			}

			Rectangle rect = this.checkBoxButton.bounds;

			Rectangle buttonBox = new Rectangle(rect.Left + (rect.Width - 11) / 2 + 1, rect.Top + (rect.Height - 11) / 2, 11, 11);

			if (this.Enabled)
			{
				buttonBox = CalendarUtils.DrawFrame(gfx, this.GetFlatBorderPen(), buttonBox);
			}
			else
			{
				buttonBox = CalendarUtils.DrawFrame(gfx, SystemPens.GrayText, buttonBox);
			}

			if (this.Enabled)
			{
				gfx.FillRectangle(SystemBrushes.Window, buttonBox);
			}
			else
			{
				gfx.FillRectangle(SystemBrushes.Control, buttonBox);
			}

			if (this.isChecked)
			{
				this.DrawCheckMark(gfx, buttonBox, null);
			}
		}
		/// <summary>
		/// Draws the tick as vertical 3-pixel strokes, one per column, stepping down for the first
		/// two columns and up after that. In the Office path an 11-pixel box arrives as 9x9 and
		/// shrinks to 7x7, giving seven strokes whose tops sit at t, t+1, t+2, t+1, t, t-1, t-2
		/// with t two pixels below the box top, so the low point is the third column.
		/// </summary>
		private void DrawCheckMark(Graphics gfx, Rectangle buttonBox, Pen pen)
		{
			// A null pen gives the classic look: WindowText, or GrayText when disabled.
			if (pen == null)
			{
				pen = SystemPens.WindowText;

				if (!this.Enabled)
				{
					pen = SystemPens.GrayText;
				}
			}

			buttonBox.Inflate(-1, -1);
			int top = buttonBox.Top + 2;
			int x = buttonBox.Left;
			for (int i = 0;i < buttonBox.Width;i++)
			{                
				gfx.DrawLine(pen, x, top, x, top + 2);
				if (i < 2)
				{
					top++;
				}
				else
				{
					top--;
				}
				x++;
			}
		}
		#endregion

		#region Métodos de Edición de Fecha
		/// <summary>
		/// Splits the active format string one character at a time into DateSegment runs.
		/// Consecutive copies of one character accepted by IsFormatChar merge into one editable
		/// run, while other characters gather into literal runs. Two marker characters each become
		/// their own one-character non-literal segment, and a quote marker toggles a mode that
		/// copies everything literally. For AAB followed by a literal x, with A and B format
		/// characters, the result is AA, B and x.
		/// </summary>
		private void BuildSegments()
		{
			if (this.editStyle == Janus.Windows.CalendarCombo.EditStyle.Free)
			{
				this.UpdateTextBoxText();
			}

			// The selected segment's index is remembered so the same position is selected in the
			// new array; if the new array is shorter, the out-of-range access lands in the catch
			// and the selection is cleared.
			int selected = -1;
			if (this.selectedSegment != null && this.segments != null)
			{
				for (int i = 0;i < this.segments.Length;i++)
				{
					if (this.selectedSegment == this.segments[i])
					{
						selected = i;
						break;
					}
				}
			}

			ArrayList list = new ArrayList();
			string format = this.GetFormatString();
			string last = bh.a("");
			string lastFormat = bh.a("");
			int index = 0;
			bool isLit = false;
			bool isLitQuote = false;

			if (format.Length > 0)
			{
				do
				{
					string c = format.Substring(index, 1);

					if (c == bh.a("}"))
					{
						isLitQuote = !isLitQuote;
						// Opening a quote closes any pending run; closing it does not, so quoted
						// text and the literals after it join one literal run.
						if (isLitQuote && last.Length > 0)
						{
							list.Add(new DateSegment(isLit, last));
							last = bh.a("");
						}
					}
					else if (!isLitQuote)
					{
						if (this.IsFormatChar(c))
						{
							// lastFormat holds the previous character of any kind, so a format
							// character that follows a different one starts a new run.
							if (c == lastFormat)
							{
								last += c;
							}
							else
							{
								if (last.Length > 0)
								{
									list.Add(new DateSegment(isLit, last));
								}
								last = c;
							}
							isLit = false;
						}
						else if (c == bh.a("u"))
						{
							if (last.Length > 0)
							{
								list.Add(new DateSegment(false, last));
							}
							list.Add(new DateSegment(false, bh.a("u")));
							last = bh.a("");
						}
						else if (c == bh.a("`"))
						{
							if (last.Length > 0)
							{
								list.Add(new DateSegment(false, last));
							}
							list.Add(new DateSegment(false, bh.a("`")));
							last = bh.a("");
						}
						else
						{
							if (isLit)
							{
								last += c;
							}
							else
							{
								if (last.Length > 0)
								{
									list.Add(new DateSegment(false, last));
								}
								last = c;
							}
							isLit = true;
						}
					}
					else
					{
						last += c;
						isLit = true;
					}

					lastFormat = c;
					index++;

				} while (index < format.Length);

				if (last.Length > 0)
				{
					list.Add(new DateSegment(isLit, last));
				}
			}

			// An empty format string yields an empty array; painting then draws no segments and
			// selection finds none.
			this.segments = new DateSegment[list.Count];
			list.CopyTo(this.segments);

			if (selected != -1)
			{
				try
				{
					this.SetSelectedSegment(this.segments[selected]);
				}
				catch
				{
					this.SetSelectedSegment(null);
				}
			}

			this.InvalidateLayout();
		}
		/// <summary>
		/// Returns true for exactly eight one-character markers. BuildSegments treats every other
		/// character as literal unless it matches one of its own special markers.
		/// </summary>
		private bool IsFormatChar(string c)
		{
			if (c == bh.a("\x0017"))
			{
				return true;
			}
			else if (c == bh.a("#"))
			{
				return true;
			}
			else if (c == bh.a(">"))
			{
				return true;
			}
			else if (c == bh.a("2"))
			{
				return true;
			}
			else if (c == bh.a("\x0012"))
			{
				return true;
			}
			else if (c == bh.a("7"))
			{
				return true;
			}
			else if (c == bh.a(")"))
			{
				return true;
			}
			else if (c == bh.a("."))
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Only raises DoubleClick through base; there is no added behaviour.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
		}

		[
		Description("The minimum allowable date"), 
		Editor(typeof(Janus.Windows.CalendarCombo.Design.DateTimeEditor), typeof(UITypeEditor)), 
		TypeConverter(typeof(DateTimeConverter))
		]
		public DateTime MinDate
		{
			get
			{
				return this.calendar.GetMinDate();
			}
			set
			{
				// The limit is stored in the drop-down calendar, and ClampValue then moves
				// currentValue into the new range.
				this.calendar.SetMinDate(value);

				this.ClampValue();
			}
		}
		
		[
		Description("The maximum allowable date"), 
		Editor(typeof(Janus.Windows.CalendarCombo.Design.DateTimeEditor), typeof(UITypeEditor)), 
		TypeConverter(typeof(DateTimeConverter))
		]
		public DateTime MaxDate
		{
			get
			{
				return this.calendar.GetMaxDate();
			}
			set
			{
				this.calendar.SetMaxDate(value);

				this.ClampValue();
			}
		}
		/// <summary>
		/// The default maximum is the date part of DateTime.MaxValue moved back one year;
		/// ShouldSerializeMaxDate compares against the same value.
		/// </summary>
		public void ResetMaxDate()
		{
			DateTime dt = DateTime.MaxValue;
			dt = dt.Date;
			this.MaxDate = dt.AddYears(-1);
		}
		
		public bool ShouldSerializeMaxDate()
		{
			DateTime a = this.MaxDate;
			DateTime dt = DateTime.MaxValue;
			dt = dt.Date;
			bool result = !a.Equals(dt.AddYears(-1));
			return result;
		}

		/// <summary>
		/// The default minimum is DateTime.MinValue plus one month, the same value ResetMinDate
		/// assigns.
		/// </summary>
		public bool ShouldSerializeMinDate()
		{
			DateTime a = this.MinDate;
			DateTime dt = DateTime.MinValue;
			bool result = !a.Equals(dt.AddMonths(1));
			return result;
		}

		public void ResetMinDate()
		{
			DateTime dt = DateTime.MinValue;
			this.MinDate = dt.AddMonths(1);
		}

		/// <summary>
		/// Outside the null state an out-of-range value goes through the Value setter and raises
		/// the change events. In the null state only currentValue is moved, with no events, so the
		/// stored date stays inside the range.
		/// </summary>
		private void ClampValue()
		{
			if (this.currentValue < this.MinDate)
			{
				if (!this.IsNullDate)
				{
					this.Value = this.MinDate;
				}
				else
				{
					this.currentValue = this.MinDate;
				}
			}
			else if (this.currentValue > this.MaxDate)
			{
				if (!this.IsNullDate)
				{
					this.Value = this.MaxDate;
				}
				else
				{
					this.currentValue = this.MaxDate;
				}
			}
		}
        #endregion

        #region Métodos de Selección de Segmentos
        private DateSegment GetSelectedSegment()
		{
			return this.selectedSegment;
		}
		/// <summary>
		/// Changes which segment takes keyboard input. The outgoing segment's ApplyValue result is
		/// committed through Value first, so partly typed input is applied before focus moves.
		/// </summary>
		private void SetSelectedSegment(DateSegment value)
		{
			// Selecting the segment that is already selected does nothing, which is why
			// SetValueCore clears to null first to force a reload.
			if (value != this.selectedSegment)
			{
				if (this.selectedSegment != null)
				{
					DateTime dt = this.selectedSegment.ApplyValue(this.currentValue);
					this.selectedSegment.SetHighlighted(false);
					this.selectedSegment = null;
					// The field is cleared before Value is assigned, so SetValueCore's own
					// clear-and-restore sees no segment to commit and does not come back through
					// here.
					this.Value = dt;
				}

				// Segments whose IsSelectable() is false never become selected. While the check box is shown
				// and cleared, no segment is selected at all.
				if ((value != null && !value.IsSelectable()) || (this.showCheckBox && !this.isChecked))
				{
					this.selectedSegment = null;
				}
				else
				{
					this.selectedSegment = value;
				}

				if (this.selectedSegment != null)
				{
					// The new segment loads its value from currentValue and is highlighted.
					this.selectedSegment.SetValue(this.currentValue);
					this.selectedSegment.SetHighlighted(true);
				}

				this.InvalidateLayout();
			}
		}
		/// <summary>
		/// Arrow keys and Delete count as input keys only while the drop-down is closed. While it
		/// is open they fall through to ProcessDialogKey, which hands them to the calendar. Every
		/// other key is reported as not an input key.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Down:
				case Keys.Up:
				case Keys.Delete:

					return !this.droppedDown;
			}

			return false;
		}

		protected override bool IsInputChar(char charCode)
		{
			// Letters and digits always count as input characters, so they reach OnKeyPress for
			// segment typing.
			if (char.IsLetterOrDigit(charCode))
			{
				return true;
			}

			return base.IsInputChar(charCode);
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// Segment keys act only when a segment is selected and the key did not come from the
			// TextBox. In the null state, Up and Down set today's date instead of stepping; Delete
			// enters the null state only when Nullable is set and the control is not read-only.
			// Left and Right swap roles under RightToLeft.
			if (!e.Handled && this.selectedSegment != null && !this.forwardingEvent)
			{
				switch (e.KeyCode)
				{
					case Keys.Delete:
						if (!this.ReadOnly && this.nullable)
						{
							this.IsNullDate = true;
						}
						break;
					case Keys.Up:
						if (!this.readOnly)
						{
							if (this.isNullDate)
							{
								this.IsNullDate = false;
								this.Value = DateTime.Today;
							}
							else
							{
								this.Value = this.selectedSegment.Increment(this.currentValue, this.increments, this.MaxDate);
							}
						}
						break;
					case Keys.Down:
						if (!this.ReadOnly)
						{
							if (this.isNullDate)
							{
								this.IsNullDate = false;
								this.Value = DateTime.Today;
							}
							else
							{
								this.Value = this.selectedSegment.Decrement(this.currentValue, this.increments, this.MinDate);
							}
						}
						break;
					case Keys.Left:
						if (this.RightToLeft == RightToLeft.No)
						{
							this.SelectPreviousSegment();
						}
						else
						{
							this.SelectNextSegment();
						}
						break;
					case Keys.Right:
						if (this.RightToLeft == RightToLeft.No)
						{
							this.SelectNextSegment();
						}
						else
						{
							this.SelectPreviousSegment();
						}
						break;
				}
			}
		}
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			if (this.ReadOnly)
				return;

			if (!e.Handled && !this.forwardingEvent)
			{
				// Space toggles a shown check box and, when there is no check box, moves to the
				// next segment; separator characters also move on. Any other character is offered
				// to the selected segment through CheckTypedChar.
				if (this.ShowCheckBox)
				{
					if (e.KeyChar.Equals(' '))
					{
						this.Checked = !this.Checked;
					}
				}

				switch (e.KeyChar)
				{
					case ' ':
						if (!this.showCheckBox)
							this.SelectNextSegment();
						break;
					case ',':
					case '-':
					case '.':
					case '/':
					case ':':

						this.SelectNextSegment();

						break;
					default:

						if (this.selectedSegment != null)
						{
							if (this.isNullDate)
							{
								// In the null state the character is checked against today's date.
								// If it is accepted, today's date becomes currentValue and the
								// null state ends, so typing into an empty control starts from
								// today.
								if (this.selectedSegment.CheckTypedChar(e.KeyChar, DateTime.Today))
								{
									if (this.IsNullDate)
									{
										this.currentValue = DateTime.Today;
									}

									this.IsNullDate = false;

									this.Invalidate();
								}

								// When selectedSegment.IsComplete() holds after a keystroke, input moves to
								// the next selectable segment.
								if (!this.isNullDate && this.selectedSegment.IsComplete())
								{
									// At the last selectable segment, clearing and reselecting it
									// commits its input through SetSelectedSegment and reloads it,
									// so typing stays there instead of wrapping to the first
									// segment.
									if (this.selectedSegment != this.GetLastSegment())
									{
										this.SelectNextSegment();
									}
									else
									{
										this.SetSelectedSegment(null);
										this.SetSelectedSegment(this.GetLastSegment());
									}
								}
							}
							else
							{
								if (this.selectedSegment.CheckTypedChar(e.KeyChar, this.currentValue))
								{
									this.Invalidate();
								}

								if (this.selectedSegment.IsComplete())
								{
									if (this.selectedSegment != this.GetLastSegment())
									{
										this.SelectNextSegment();
									}
									else
									{
										this.SetSelectedSegment(null);
										this.SetSelectedSegment(this.GetLastSegment());
									}
								}
							}
						}
						break;
				}
			}
		}
		/// <summary>
		/// Focus goes to the TextBox in Free mode, or to the control itself; if focus did not
		/// arrive, nothing else happens. A left click then presses the button under the pointer or,
		/// when no button is hit or the control is read-only, selects a segment inside the area
		/// inset by borderWidth.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (!this.forwardingEvent)
			{
				this.SetHotButton(null);

				if (this.textBox != null)
				{
					CalendarUtils.FocusControl(this.textBox);
				}
				else
				{
					CalendarUtils.FocusControl(this);
				}

				if (!this.ContainsFocus)
				{
					return;
				}

				if (e.Button == MouseButtons.Left)
				{
					// ReadOnly short-circuits before PressButtonAt, so no button can be pressed,
					// the drop-down included; segments can still be selected.
					if (this.ReadOnly || !this.PressButtonAt(e.X, e.Y))
					{
						Rectangle rect = this.ClientRectangle;
						rect.Inflate(-this.borderWidth, -this.borderWidth);

						if (rect.Contains(e.X, e.Y))
						{
							this.SetSelectedSegment(this.GetSegmentAt(e.X, e.Y));
						}
					}
				}
			}
		}
		private CalendarComboButton GetPressedButton()
		{
			return this.pressedButton;
		}
		/// <summary>
		/// Every change of the pressed button runs OnPressedButtonChanged, which is where a press
		/// takes effect; pressing the same button again without a release does nothing.
		/// </summary>
		private void SetPressedButton(CalendarComboButton value)
		{
			if (this.pressedButton != value)
			{
				if (this.pressedButton != null)
				{
					this.pressedButton.SetPressed(false);
				}
				this.pressedButton = value;
				if (this.pressedButton != null)
				{
					this.pressedButton.SetPressed(true);
				}
				this.OnPressedButtonChanged();
			}
		}
		/// <summary>
		/// A press opens the drop-down, toggles the check box or starts spinning, and a release
		/// (null) stops the spin timer. Nothing happens while the control is disabled.
		/// </summary>
		private void OnPressedButtonChanged()
		{
			if (this.Enabled)
			{
				if (this.pressedButton == this.dropDownButton)
				{
					if (this.IsDropDownEnabled())
					{
						this.ShowDropDownCalendar();
					}
				}
				else if (this.pressedButton == this.checkBoxButton)
				{
					this.ToggleChecked();
				}
				else if (this.pressedButton != null)
				{
					this.Spin(this.pressedButton);
				}
				else
				{
					this.spinTimer.Enabled = false;
				}
			}
		}

		private void ToggleChecked()
		{
			this.Checked = !this.Checked;
		}

		private void ShowDropDownCalendar()
		{
			this.DropDownCore(true);
		}
		/// <summary>
		/// Applies one step at once and arms the timer for repeats; in the null state the first
		/// press only sets today's date. With no selected segment nothing happens and the timer
		/// stays off.
		/// </summary>
		private void Spin(CalendarComboButton button)
		{
			if (this.selectedSegment != null)
			{
				if (this.isNullDate)
				{
					this.IsNullDate = false;
					this.Value = DateTime.Today;
				}
				else if (button == this.upButton)
				{
					this.Value = this.selectedSegment.Increment(this.currentValue, this.increments, this.MaxDate);
				}
				else
				{
					this.Value = this.selectedSegment.Decrement(this.currentValue, this.increments, this.MinDate);
				}

				this.spinTimer.Interval = 300;
				this.spinTimer.Enabled = true;
			}
		}
		/// <summary>
		/// Presses the button under the point, or clears the pressed button when there is none; the
		/// return value tells whether a button was hit.
		/// </summary>
		private bool PressButtonAt(int x, int y)
		{
			CalendarComboButton n = this.GetButtonAt(x, y);
			this.SetPressedButton(n);
			return n != null;
		}
		/// <summary>
		/// Hit tests run in the order drop-down, up, down, check box; if bounds overlap, the first
		/// match wins.
		/// </summary>
		private CalendarComboButton GetButtonAt(int x, int y)
		{
			if (this.dropDownButton.HitTest(x, y))
			{
				return this.dropDownButton;
			}

			if (this.upButton.HitTest(x, y))
			{
				return this.upButton;
			}

			if (this.downButton.HitTest(x, y))
			{
				return this.downButton;
			}

			if (this.checkBoxButton.HitTest(x, y))
			{
				return this.checkBoxButton;
			}

			return null;
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (!this.forwardingEvent)
			{
				// Releasing the mouse always clears the pressed button, which also stops spinning.
				this.SetPressedButton(null);
			}
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (!this.forwardingEvent)
			{
				if (this.pressedButton != null)
				{
					// Whether the pointer is still over the pressed button is fed into
					// pressedButton.SetPressed(bool).
					this.pressedButton.SetPressed(this.pressedButton.HitTest(e.X, e.Y));
				}
				// Hot tracking updates only while no mouse button is held, so a drag keeps the hot
				// button fixed.
				if (e.Button == MouseButtons.None)
				{
					this.SetHotButton(this.GetButtonAt(e.X, e.Y));
				}
			}
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);

			this.SetMouseOver(true);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			this.SetHotButton(null);
			this.SetMouseOver(false);
		}
		private CalendarComboButton GetHotButton()
		{
			return this.hotButton;
		}
		private void SetHotButton(CalendarComboButton value)
		{
			// Only the buttons' hot flags change; nothing is invalidated here.
			if (this.hotButton != value)
			{
				if (this.hotButton != null)
				{
					this.hotButton.SetHot(false);
				}
				this.hotButton = value;
				if (this.hotButton != null)
				{
					this.hotButton.SetHot(true);
				}
			}
		}
		/// <summary>
		/// Hit test for a click. A click on a segment whose IsSelectable() is false selects the next segment
		/// after it whose IsSelectable() holds. With a selection, a click right of the last segment picks the
		/// last selectable one, and any other miss keeps the selection. With no selection, a miss
		/// falls back to the last selectable segment.
		/// </summary>
		private DateSegment GetSegmentAt(int x, int y)
		{
			bool p = false;

			foreach (DateSegment seg in this.segments)
			{
				if (p && seg.IsSelectable())
				{
					return seg;
				}

				if (seg.bounds.Contains(x, y))
				{
					if (seg.IsSelectable())
					{
						return seg;
					}
					p = true;
				}
			}

			if (this.GetSelectedSegment() != null)
			{
				if (this.segments != null)
				{
					DateSegment first = this.segments[this.segments.Length - 1];

					if (x > first.bounds.Right)
					{
						return this.GetLastSegment();
					}
				}

				return this.GetSelectedSegment();
			}

			return this.GetLastSegment();
		}
		/// <summary>
		/// Selects the first segment whose IsSelectable() holds; if there is none, the selection is
		/// left as it is.
		/// </summary>
		private void SelectFirstSegment()
		{
			if (this.segments != null)
			{
				foreach (DateSegment seg in this.segments)
				{
					if (seg.IsSelectable())
					{
						this.SetSelectedSegment(seg);
						break;
					}
				}
			}
		}
		/// <summary>
		/// Scans forward from the selected segment for the next selectable one. Past the last one,
		/// or with no selection, it wraps to the first selectable segment.
		/// </summary>
		private void SelectNextSegment()
		{
			if (this.segments != null)
			{
				bool next = false;

				foreach (DateSegment seg in this.segments)
				{
					if (seg.IsSelectable())
					{
						if (next)
						{
							this.SetSelectedSegment(seg);
							return;
						}
					}

					if (seg == this.selectedSegment)
					{
						next = true;
					}
				}
			}

			this.SelectFirstSegment();
		}

		/// <summary>
		/// Mirror of SelectNextSegment that scans backwards; before the first selectable segment it
		/// wraps to the last one.
		/// </summary>
		private void SelectPreviousSegment()
		{
			if (this.segments != null)
			{
				bool next = false;

				for (int i = this.segments.Length - 1;i >= 0;i--)
				{
					DateSegment seg = this.segments[i];

					if (seg.IsSelectable())
					{
						if (next)
						{
							this.SetSelectedSegment(seg);
							return;
						}
					}

					if (seg == this.selectedSegment)
					{
						next = true;
					}
				}
			}

			this.SelectLastSegment();
		}
		private void SelectLastSegment()
		{
			if (this.segments != null)
			{
				for (int i = this.segments.Length - 1;i >= 0;i--)
				{
					DateSegment seg = this.segments[i];

					if (seg.IsSelectable())
					{
						this.SetSelectedSegment(seg);
						break;
					}
				}
			}
		}
		/// <summary>
		/// Returns the last segment whose IsSelectable() holds, or null when there is none, without
		/// changing the selection.
		/// </summary>
		private DateSegment GetLastSegment()
		{
			if (this.segments != null)
			{
				for (int i = this.segments.Length - 1;i >= 0;i--)
				{
					DateSegment seg = this.segments[i];

					if (seg.IsSelectable())
					{
						return seg;
					}
				}
			}

			return null;
		}
		private DateSegment GetFirstSegment()
		{
			if (this.segments != null)
			{
				for (int i = 0;i < this.segments.Length;i++)
				{
					DateSegment seg = this.segments[i];

					if (seg.IsSelectable())
					{
						return seg;
					}
				}
			}

			return null;
		}
        #endregion
        #region Métodos de eventos de foco
        /// <summary>
        /// In Free mode focus is passed on to the TextBox; focusingTextBox keeps TextBox_GotFocus
        /// from calling back into this method.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			if (this.textBox != null)
			{
				this.focusingTextBox = true;
				CalendarUtils.FocusControl(this.textBox);
				this.focusingTextBox = false;
			}

			this.Invalidate();
		}
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			// Losing focus releases any pressed button, which also stops the spin timer.
			this.SetPressedButton(null);

			// The calendar's childDropDown popup, when its droppedDown flag holds, is closed before the calendar so
			// both go away with the focus.
			if (this.droppedDown)
			{
				if (this.calendar.childDropDown != null && this.calendar.childDropDown.droppedDown)
				{
					this.calendar.childDropDown.UnDrop(true);
				}
				this.CloseDropDown(true);
			}

			this.Invalidate();
		}
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			// Entering the control selects the first selectable segment, so typing starts at the
			// front.
			this.SelectFirstSegment();
		}
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);

			// In Masked mode, leaving commits the segment and then assigns Value and BindableValue
			// to themselves. Reading each runs ParseText and the Parse event, and the setters
			// raise events only if that changes something.
			if (this.EditStyle == Janus.Windows.CalendarCombo.EditStyle.Masked)
			{
				this.SetSelectedSegment(null);

				this.Value = this.Value;
				this.BindableValue = this.BindableValue;
			}
		}
		#endregion

		#region Métodos de Propiedades de Estilo
		/// <summary>
		/// Resolves the border style actually drawn. Standard with Highlight gives SunkenLight3D
		/// under the Standard visual style and Flat under any other; Standard without Highlight
		/// stays Standard; any other style becomes Flat under Office2003 and is kept otherwise.
		/// </summary>
		private BorderStyle GetEffectiveBorderStyle()
		{
			if (this.borderStyle == BorderStyle.Standard)
			{
				if (this.hoverMode == Janus.Windows.CalendarCombo.HoverMode.Highlight)
				{
					if (this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Standard)
					{
						return BorderStyle.SunkenLight3D;
					}
					else
					{
						return BorderStyle.Flat;
					}
				}
				else
				{
					return this.borderStyle;
				}
			}
			else
			{
				if (this.VisualStyle == Janus.Windows.CalendarCombo.VisualStyle.Office2003)
				{
					return Janus.Windows.CalendarCombo.BorderStyle.Flat;
				}
				else
				{
					return this.BorderStyle;
				}
			}
		}

		[
		Description("Specifies the effect of the control when the mouse hovers over it"), 
		DefaultValue(HoverMode.None)
		]
		public HoverMode HoverMode
		{
			get
			{
				return this.hoverMode;
			}
			set
			{
				if (this.hoverMode != value)
				{
					this.hoverMode = value;
					// Layout is invalidated as well, since GetEffectiveBorderStyle depends on the
					// hover mode.
					this.InvalidateLayout();
					this.Invalidate();
				}
			}
		}

		[
		Category("Appearance"),
		Description("The CalendarCombo´s border style."),
		DefaultValue(BorderStyle.SunkenLight3D)
		]
		public BorderStyle BorderStyle
		{
			get
			{
				return this.borderStyle;
			}
			set
			{
				// Undefined enum values are rejected; a change triggers a new layout and repaint.
				if (!Enum.IsDefined(typeof(BorderStyle), value))
				{
					throw new InvalidEnumArgumentException();
				}

				if (this.borderStyle != value)
				{
					this.borderStyle = value;

					this.InvalidateLayout();
					this.Invalidate();
				}
			}
		}
		/// <summary>
		/// A Standard effective border means no inset; every other style insets by 2 pixels.
		/// </summary>
		private void UpdateBorderWidth()
		{
			if (this.GetEffectiveBorderStyle() == Janus.Windows.CalendarCombo.BorderStyle.Standard)
			{
				this.borderWidth = 0;
			}
			else
			{
				this.borderWidth = 2;
			}
		}

		[
		Description("Indicates whether the height of the control automatically adjusts when the font assigned to the control is changed."),
		DefaultValue (true)
		]
		public bool AutoSize
		{
			get
			{
				return this.autoSize;
			}
			set
			{
				if (this.autoSize != value)
				{
					this.autoSize = value;

					this.InvalidateLayout();
				}
			}
		}

		[
		DefaultValue(true),
		Description("Indicates wheter the drop-down button is showed.")
		]
		public bool ShowDropDown
		{
			get
			{
				return this.showDropDown;
			}
			set
			{
				if (this.showDropDown != value)
				{
					this.showDropDown = value;

					// Showing or hiding a button only marks the layout dirty; bounds are
					// recomputed on the next paint.
					this.InvalidateLayout();
				}
			}
		}

		[
		DefaultValue(false),
		Description("Indicates whether an up-down control is used to adjust the date-time value.")
		]
		public bool ShowUpDown
		{
			get
			{
				return this.showUpDown;
			}
			set
			{
				if (this.showUpDown != value)
				{
					this.showUpDown = value;

					this.InvalidateLayout();
				}
			}
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			this.InvalidateLayout();
		}
		
		[
		Description("The color of the border of the headers and the control when it´s border is Flat.")
		]
		public Color FlatBorderColor
		{
			get
			{
				return this.flatBorderColor;
			}
			set
			{
				if (value != this.flatBorderColor)
				{
					this.flatBorderColor = value;

					this.DisposeFlatBorderPen();

					this.Invalidate();
				}
			}
		}
		public void ResetFlatBorderColor()
		{
			this.FlatBorderColor = SystemColors.ControlDark; 
		}

		public bool ShouldSerializeFlatBorderColor()
		{
			return !this.flatBorderColor.Equals(SystemColors.ControlDark);
		}

		/// <summary>
		/// Created on demand from flatBorderColor. OnPaint disposes it at the end of each paint, so
		/// callers must not keep the pen.
		/// </summary>
		private Pen GetFlatBorderPen()
		{
			if (this.flatBorderPen == null)
			{
				this.flatBorderPen = new Pen(this.flatBorderColor);
			}
			return this.flatBorderPen;
		}

		private void DisposeFlatBorderPen()
		{
			if (this.flatBorderPen != null)
			{
				this.flatBorderPen.Dispose();
				this.flatBorderPen = null;
			}
		}

		[
		Description("Represents the style used to draw the buttons in the CalendarCombo and drop-down Calendar controls."), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ControlStyle ButtonsStyle
		{
			get
			{
				return this.buttonsStyle;
			}
		}

		[
		DefaultValue(ThemedArea.Border | ThemedArea.DropDownButton | ThemedArea.SpinButtons | ThemedArea.DropDownCalendar | ThemedArea.NavigationButtons),
		Description("Specifies which parts of the CalendarCombo will be drawn using Windows XP Visual Styles."),
		TypeConverter(typeof(FlagsEnumConverter)),
		Editor(typeof(FlagsEnumEditor), typeof(UITypeEditor))
		]
		public ThemedArea ThemedAreas
		{
			get
			{
				return this.themedAreas;
			}
			set
			{
				if (this.themedAreas != value)
				{
					this.themedAreas = value;
					// The calendar is told whether it is themed from IsThemed at this moment,
					// which also requires themes to have been active at the last paint.
					this.calendar.SetThemed(this.IsThemed(ThemedArea.DropDownCalendar));
					this.InvalidateLayout();
				}
			}
		}

		/// <summary>
		/// False whenever themes were not active at the last paint; otherwise true if any bit of
		/// area is set in ThemedAreas.
		/// </summary>
		internal bool IsThemed(ThemedArea area)
		{
			if (!this.themesActive)
			{
				return false;
			}

			return (this.themedAreas & area) != 0;
		}

		#endregion

		#region Métodos de Edición

		[
		Description("Indicates whether the Value property has been set with a valid date-time value and the displayed value is able to be updated."), 
		Bindable(true), 
		DefaultValue(true)
		]
		public bool Checked
		{
			get
			{
				return this.isChecked;
			}
			set
			{
				if (this.isChecked != value)
				{
					// Checking selects the first segment, and unchecking clears the selection,
					// which commits pending input; CheckedChanged is raised after the repaint is
					// requested.
					this.isChecked = value;

					if (value)
					{
						this.SelectFirstSegment();
					}
					else
					{
						this.SetSelectedSegment(null);
					}

					this.Invalidate();

					this.OnCheckedChanged(EventArgs.Empty);
				}
			}
		}
		[
		Description("Event fired when the Checked property changes")
		]
		public event EventHandler CheckedChanged
		{
			add
			{
				this.checkedChanged = (EventHandler) Delegate.Combine(this.checkedChanged, value);
			}
			remove
			{
				this.checkedChanged = (EventHandler) Delegate.Remove(this.checkedChanged, value);
			}
		}

		protected virtual void OnCheckedChanged(EventArgs e)
		{
			if (this.checkedChanged != null)
			{
				this.checkedChanged(this, e);
			}
		}
		
		[
		Description("Indicates whether a check box is displayed to the left of the selected date."),
		DefaultValue(false)
		]
		public bool ShowCheckBox
		{
			get
			{
				return this.showCheckBox;
			}
			set
			{
				if (this.showCheckBox != value)
				{
					this.showCheckBox = value;

					this.InvalidateLayout();
				}
			}
		}

		[
		Description("Indicates whether the CalendarCombo control can accept null values."),
		DefaultValue(false)
		]
		public bool Nullable
		{
			get
			{
				return this.nullable;
			}
			set
			{
				if (value != this.nullable)
				{
					this.nullable = value;
					this.calendar.SetNullable(value);
				}
			}
		}

		[
		Description("Spcefies the number of columns for the DropDownCalendar"),
		DefaultValue(1)
		]
		public int DropDownColumns
		{
			get
			{
				return this.dropDownColumns;
			}
			set
			{
				// Negative counts throw InvalidOperationException; zero is accepted and passed to
				// the calendar's Drop as is.
				if (value < 0)
				{
					throw new System.InvalidOperationException();
				}

				this.dropDownColumns = value;
			}
		}

		[
		Description("Spcefies the number of rows for the DropDownCalendar"),
		DefaultValue(1)
		]
		public int DropDownRows
		{
			get
			{
				return this.dropDownRows;
			}
			set
			{
				if (value < 0)
				{
					throw new System.InvalidOperationException();
				}

				this.dropDownRows = value;
			}
		}

		[
		DefaultValue(""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public override string Text
		{
			get
			{
				// Free mode returns the TextBox text as typed, possibly not yet parsed; otherwise
				// it returns the formatted currentValue, or the null-state text when there is no
				// date.
				if (this.textBox != null)
				{
                    return this.textBox.Text;
                }
				else
				{
					if (this.isNullDate)
					return bh.a("");
				else
					return this.currentValue.ToString(this.GetFormatString(), Application.CurrentCulture.DateTimeFormat);
				}
			}
			set
			{
				// The value compared first sets the null flag directly, without
				// BindableValueChanged or TextChanged. Other text is parsed with the active
				// format, then with DateTime.Parse in the thread culture; an exception from that
				// second parse leaves the setter.
				if (value == bh.a(""))
				{
					this.isNullDate = true;
					this.Invalidate();
				}
				else
				{
					try
					{
						this.Value = DateTime.ParseExact(value, this.GetFormatString(), Application.CurrentCulture.DateTimeFormat);
					}
					catch
					{
						this.Value = DateTime.Parse(value);
					}
				}
			}
		}

		[
		Description("Event fired when the BindableValue property changes")
		]
		public event EventHandler BindableValueChanged
		{
			add
			{
				this.bindableValueChanged = (EventHandler) Delegate.Combine(this.bindableValueChanged, value);
			}
			remove
			{
				this.bindableValueChanged = (EventHandler) Delegate.Remove(this.bindableValueChanged, value);
			}
		}

		protected virtual void OnBindableValueChanged(EventArgs e)
		{
			if (this.bindableValueChanged != null)
			{
				this.bindableValueChanged(this, e);
			}
		}

		[
		Description("Event fired when the TodayButton is clicked.")
		]
		public event EventHandler TodayButtonClick
		{
			add
			{
				this.todayButtonClick = (EventHandler) Delegate.Combine(this.todayButtonClick, value);
			}
			remove
			{
				this.todayButtonClick = (EventHandler) Delegate.Remove(this.todayButtonClick, value);
			}
		}

		protected virtual void OnTodayButtonClick(EventArgs e)
		{
			if (this.todayButtonClick != null)
			{
				this.todayButtonClick(this, e);
			}
		}

		[
		Description("Event fired when the NoneButton is clicked.")
		]
		public event EventHandler NoneButtonClick
		{
			add
			{
				this.noneButtonClick = (EventHandler) Delegate.Combine(this.noneButtonClick, value);
			}
			remove
			{
				this.noneButtonClick = (EventHandler) Delegate.Remove(this.noneButtonClick, value);
			}
		}

		protected virtual void OnNoneButtonClick(EventArgs e)
		{
			if (this.noneButtonClick != null)
			{
				this.noneButtonClick(this, e);
			}
		}
		[
		Description("Event fired when the Value property changes")
		]
		public event System.EventHandler ValueChanged
		{
			add
			{
				this.valueChanged = (EventHandler) Delegate.Combine(this.valueChanged, value);
			}
			remove
			{
				this.valueChanged = (EventHandler) Delegate.Remove(this.valueChanged, value);
			}
		}

		protected virtual void OnValueChanged(System.EventArgs e)
		{
			if (this.valueChanged != null)
			{
				this.valueChanged(this, e);
			}
		}
		#endregion

		#region Métodos DropDown
		protected override void OnSystemColorsChanged(EventArgs e)
		{
			base.OnSystemColorsChanged(e);

			// System colour changes are passed on to the drop-down calendar and to both styles.
			this.DropDownCalendar.OnSystemColorsChanged();
			this.controlStyle.OnSystemColorsChanged();
			this.buttonsStyle.OnSystemColorsChanged();
		}

		/// <summary>
		/// Loads the calendar from the current state and shows it under this control's screen
		/// rectangle. A real date is selected with "none" cleared, and any exception from the
		/// calendar is swallowed; a null date selects today with "none" set. FirstMonth starts at
		/// the value or at today. DroppingDown can cancel before droppedDown is set and DropDown is
		/// raised.
		/// </summary>
		private void DropDownCore(bool captureMouse)
		{
			if (!this.Visible)
				return;

			Rectangle rect = this.ClientRectangle;
			rect.Location = this.PointToScreen(rect.Location);

			if (this.BindableValue != DBNull.Value && CalendarUtils.SafeCompare(this.BindableValue, this.NullValue, null, Application.CurrentCulture) != 0)
			{
				try
				{
					this.calendar.SetNoneSelected(false);
					this.calendar.SetSelectedDate(this.Value);
				}
				catch
				{}
			}
			else
			{
				this.calendar.SetSelectedDate(DateTime.Today);
				this.calendar.SetNoneSelected(true);
			}

			if (!this.IsNullDate)
			{
				this.calendar.FirstMonth = this.Value;
			}
			else
			{
				this.calendar.FirstMonth = DateTime.Today;
			}

			CancelEventArgs e = new CancelEventArgs();
			this.OnDroppingDown(e);

			if (e.Cancel)
				return;

			this.droppedDown = true;
			this.OnDropDown(EventArgs.Empty);
			this.calendar.Drop(rect, this, this.dropDownColumns, this.dropDownRows);
			// captureMouse is passed to CalendarUtils.CaptureMouse with the calendar as the
			// target.
			CalendarUtils.CaptureMouse(this.calendar, captureMouse);
		}

		internal void RaiseTodayButtonClick()
		{
			this.OnTodayButtonClick(EventArgs.Empty);
		}

		internal void RaiseNoneButtonClick()
		{
			this.OnNoneButtonClick(EventArgs.Empty);
		}

		[
		Description("Event fired when the drop-down Calendar is shown.")
		]
		public event System.EventHandler DropDown
		{
			add
			{
				this.dropDown = (EventHandler) Delegate.Combine(this.dropDown, value);
			}
			remove
			{
				this.dropDown = (EventHandler) Delegate.Remove(this.dropDown, value);
			}
		}

		protected virtual void OnDropDown(EventArgs e)
		{
			if (this.dropDown != null)
			{
				this.dropDown(this, e);
			}
		}

		/// <summary>
		/// Key object for DroppingDown handlers in the control's Events list.
		/// </summary>
		private static readonly object droppingDownEvent = new object();

		[
		Description("Event fired when the DropDownCalendar is about to be displayed.")
		]
		public event CancelEventHandler DroppingDown
		{
			add
			{
				this.Events.AddHandler(droppingDownEvent, value);
			}
			remove
			{
				this.Events.RemoveHandler(droppingDownEvent, value);
			}
		}

		protected virtual void OnDroppingDown(CancelEventArgs e)
		{
			CancelEventHandler handler = (CancelEventHandler) this.Events[droppingDownEvent];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Key for Parse handlers; OnParse runs from ParseText each time pending input is
		/// committed.
		/// </summary>
		private static readonly object parseEvent = new object();

		public event ParseEventHandler Parse
		{
			add
			{
				this.Events.AddHandler(parseEvent, value);
			}
			remove
			{
				this.Events.RemoveHandler(parseEvent, value);
			}
		}

		protected virtual void OnParse(ParseEventArgs e)
		{
			ParseEventHandler handler = (ParseEventHandler) this.Events[parseEvent];

			if (handler != null)
			{
				handler(this, e);
			}
		}

		void ICalendarDropDownOwner.OnDropListHide(bool cancel)
		{
			// The calendar reports its closing here; cancel decides whether its selection is
			// taken, as CloseDropDown shows.
			this.CloseDropDown(cancel);
		}

		[
		Description("Event fired when the drop-down calendar is dismissed and disappears.")
		]
		public event EventHandler CloseUp
		{
			add
			{
				this.closeUp = (EventHandler) Delegate.Combine(this.closeUp, value);
			}
			remove
			{
				this.closeUp = (EventHandler) Delegate.Remove(this.closeUp, value);
			}
		}

		protected virtual void OnCloseUp(EventArgs e)
		{
			if (this.closeUp != null)
			{
				this.closeUp(this, e);
			}
		}

		[
		Browsable(false), 
		DefaultValue(false)
		]
		public bool DroppedDown
		{
			get
			{
				return this.droppedDown;
			}
			set
			{
				// The flag and the button's pressed look are set before opening or closing.
				// Closing from here passes cancel true, so the calendar's selection is not taken.
				if (this.droppedDown != value)
				{
					this.droppedDown = value;

					if (this.dropDownButton != null)
					{
						this.dropDownButton.SetPressed(value);
					}
					
					if (value)
					{
						this.DropDownCore(true);
					}
					else
					{
						this.CloseDropDown(true);
					}
				}
			}
		}

		/// <summary>
		/// Hides the calendar and clears the pressed state. Unless cancelled, it then takes the
		/// calendar's choice: "none" gives the null state, otherwise the picked day is combined
		/// with the current time of day. With a current time of 14:30:15.250, the picked day at
		/// 14:30:15 results, milliseconds dropped. CloseUp is raised in both cases.
		/// </summary>
		private void CloseDropDown(bool cancel)
		{
			if (this.calendar != null)
			{
				this.calendar.UnDrop(cancel);
			}

			if (this.DroppedDown)
			{
				this.droppedDown = false;
				if (this.dropDownButton != null)
				{
					this.dropDownButton.SetPressed(false);
				}
			}

			this.SetPressedButton(null);

			if (!cancel)
			{
				int hour = 0;
				int minute = 0;
				int second = 0;
				// Assigned through the property, so a change of null state raises
				// BindableValueChanged before Value is set.
				this.IsNullDate = this.calendar.GetNoneSelected();
				if (!this.isNullDate)
				{
					hour = this.currentValue.Hour;
					minute = this.currentValue.Minute;
					second = this.currentValue.Second;
					this.Value = new DateTime(this.calendar.GetSelectedDate().Year, this.calendar.GetSelectedDate().Month, this.calendar.GetSelectedDate().Day, hour, minute, second);
				}
				
				if (this.textBox != null)
				{
					this.textBox.SelectAll();
				}
			}

			this.OnCloseUp(EventArgs.Empty);
		}
        #endregion

        #region Métodos de Copy & Paste
        protected override bool ProcessDialogKey(Keys keyData)
        {
			// While the drop-down is open the calendar gets every key first, and keys it declines
			// go to base. Otherwise Enter commits input, F4 or Alt+Down toggles the drop-down when
			// it is shown and the control is editable, and Ctrl+V, Ctrl+C and Ctrl+X use the
			// clipboard.
			if (this.droppedDown)
			{
				if (this.calendar.ProcessDropDownKey(keyData))
				{
					return true;
				}
			}
			else
			{
				switch (keyData)
				{
					case Keys.Enter:

						if (this.textBox != null && this.editStyle == Janus.Windows.CalendarCombo.EditStyle.Free)
						{
							this.ParseText();
							this.UpdateTextBoxText();
						}
						else
						{
							this.SetSelectedSegment(null);
						}

						break;

					case Keys.Escape:

						if (this.droppedDown)
						{
							CloseDropDown(false);
							return true;
						}

						break;

					case Keys.F4:
					case Keys.Alt | Keys.Down:

						if (!this.ShowDropDown || this.ReadOnly)
							break;

						if (this.droppedDown)
						{
							this.CloseDropDown(false);
						}
						else
						{
							this.DropDownCore(true);
						}
					
						return true;

					case Keys.Control | Keys.V:

						// Paste prefers a DateTime on the clipboard, then text parsed with the
						// application culture. Unparsable text is ignored, and the key is consumed
						// in every case.
						System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
						
						if (data != null)
						{
							if (data.GetDataPresent(typeof(System.DateTime)))
							{
								this.Value = (System.DateTime) data.GetData(typeof(System.DateTime));
								return true;
							}
							else if (data.GetDataPresent(typeof(string)))
							{
								string d = (string) data.GetData(typeof(string));

								try
								{
									this.Value = System.DateTime.Parse(d, System.Windows.Forms.Application.CurrentCulture.DateTimeFormat);
								}
								catch{}
							}
						}
						return true;
					
					case Keys.Control | Keys.C:
						
						// Copy puts both a DateTime and the formatted text on the clipboard, and
						// does nothing while BindableValue is DBNull; Cut does the same and then
						// sets the null state through BindableValue.
						if (this.BindableValue != System.DBNull.Value)
						{
							System.Windows.Forms.IDataObject dataO = new System.Windows.Forms.DataObject();
							dataO.SetData(typeof(System.DateTime), this.currentValue);
							dataO.SetData(typeof(string), this.currentValue.ToString(this.GetFormatString(), System.Windows.Forms.Application.CurrentCulture));
							System.Windows.Forms.Clipboard.SetDataObject(dataO);
						}
						
						return true;
						
					case Keys.Control | Keys.X:
						
						if (this.BindableValue != System.DBNull.Value)
						{
							System.Windows.Forms.IDataObject dataO = new System.Windows.Forms.DataObject();
							dataO.SetData(typeof(System.DateTime), this.currentValue);
							dataO.SetData(typeof(string), this.currentValue.ToString(this.GetFormatString(), System.Windows.Forms.Application.CurrentCulture));
							System.Windows.Forms.Clipboard.SetDataObject(dataO);
							this.BindableValue = System.DBNull.Value;
						}
						
						return true;
				}
			}

			return base.ProcessDialogKey(keyData);
        }

		[
		Description("The drop-down Calendar control associated with this CalendarCombo control."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(DropDownEditor), typeof(UITypeEditor))
		]
		public Calendar DropDownCalendar
		{
			get
			{
				return this.calendar;
			}
		}

		[
		Localizable(true), 
		DefaultValue("Today"),
		Description("The text displayed in the Today button.")
		]
		public string TodayButtonText
		{
			get
			{
				return this.calendar.GetTodayButtonText();
			}
			set
			{
				this.calendar.SetTodayButtonText(value);
			}
		}

		[
		DefaultValue("None"), 
		Localizable(true),
		Description("The text displayed in the Null button.")
		]
		public string NullButtonText
		{
			get
			{
				return this.calendar.GetNoneButtonText();
			}
			set
			{
				this.calendar.SetNoneButtonText(value);
			}
		}

		[
		Description("Specifies the the appearance for the control."), 
		DefaultValue(VisualStyle.Standard)
		]
		public VisualStyle VisualStyle
		{
			get
			{
				return this.visualStyle;
			}
			set
			{
				if (!Enum.IsDefined(typeof(VisualStyle), value))
				{
					throw new InvalidEnumArgumentException();
				}

				// Default is stored as Standard. A change is pushed into both styles and into the
				// drop-down calendar.
				if (value == Janus.Windows.CalendarCombo.VisualStyle.Default)
				{
					value = Janus.Windows.CalendarCombo.VisualStyle.Standard;
				}

				if (this.visualStyle != value)
				{
					this.visualStyle = value;

					this.controlStyle.SetVisualStyle(value);
					this.buttonsStyle.SetVisualStyle(value);

					this.InvalidateLayout();

					this.DropDownCalendar.VisualStyle = value;
					this.Invalidate();
				}
			}
		}

		[
		DefaultValue(1),
		Description("Indicates the number of years to increase/decrease when the user clicks on the up-down buttons.")
		]
		public int YearIncrement
		{
			get
			{
				return this.increments.year;
			}
			set
			{
				// Each increment setter rejects values outside its range with
				// ArgumentOutOfRangeException: years 0 or more, months 0 to 11, days 0 to 30,
				// hours 0 to 12, minutes and seconds 0 to 60.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException();
				}

				this.increments.year = value;
			}
		}

		[
		Description("Indicates the number of months to increase/decrease when the user clicks on the up-down buttons."), 
		DefaultValue(1)
		]
		public int MonthIncrement
		{
			get
			{
				return this.increments.month;
			}
			set
			{
				if (value < 0 || value > 11)
				{
					throw new ArgumentOutOfRangeException();
				}

				this.increments.month = value;
			}
		}

		[
		DefaultValue(1),
		Description("Indicates the number of days to increase/decrease when the user clicks on the up-down buttons.")
		]
		public int DayIncrement
		{
			get
			{
				return this.increments.day;
			}
			set
			{
				if (value < 0 || value > 30)
				{
					throw new ArgumentOutOfRangeException();
				}

				this.increments.day = value;
			}
		}

		[
		Description("Indicates the number of hours to increase/decrease when the user clicks on the up-down buttons."), 
		DefaultValue(1)
		]
		public int HourIncrement
		{
			get
			{
				return this.increments.hour;
			}
			set
			{
				if (value < 0 || value > 12)
				{
					throw new ArgumentOutOfRangeException();
				}

				this.increments.hour = value;
			}
		}

		[
		Description("Indicates the number of minutes to increase/decrease when the user clicks on the up-down buttons."),
		DefaultValue(5)
		]
		public int MinuteIncrement
		{
			get
			{
				return this.increments.minute;
			}
			set
			{
				if (value < 0 || value > 60)
				{
					throw new ArgumentOutOfRangeException();
				}

				this.increments.minute = value;
			}
		}

		[
		Description("Indicates the number of seconds to increase/decrease when the user clicks on the up-down buttons."), 
		DefaultValue(5)
		]
		public int SecondIncrement
		{
			get
			{
				return this.increments.second;
			}
			set
			{
				if (value < 0 || value > 60)
				{
					throw new ArgumentOutOfRangeException();
				}

				this.increments.second = value;
			}
		}

		/// <summary>
		/// With the drop-down open, each call moves the calendar one month: later for a negative
		/// delta, earlier otherwise. With it closed, the selected segment steps down for a negative
		/// delta and up otherwise, unless the control is read-only or no segment is selected. Only
		/// the sign counts, so a delta of 240 is still one step.
		/// </summary>
		private void ScrollByWheel(int delta)
		{
			if (this.droppedDown)
			{
				if (this.calendar != null)
				{
					if (delta < 0)
					{
						this.calendar.FirstMonth = this.calendar.FirstMonth.AddMonths(1);
					}
					else
					{
						this.calendar.FirstMonth = this.calendar.FirstMonth.AddMonths(-1);
					}
				}
			}
			else if (!this.ReadOnly && this.selectedSegment != null)
			{
			if (delta < 0)
			{
				this.Value = this.selectedSegment.Decrement(this.currentValue, this.increments, this.MinDate);
			}
			else
				{
					this.Value = this.selectedSegment.Increment(this.currentValue, this.increments, this.MaxDate);
				}
			}
		}

		[
		DefaultValue(true),
		Description("Indicates whether the today button is showed.")
		]
		public bool ShowTodayButton
		{
			get
			{
				return this.calendar.GetShowTodayButton();
			}
			set
			{
				this.calendar.SetShowTodayButton(value);
			}
		}

		[
		DefaultValue(false),
		Description("Indicates whether the null button is showed.")
		]
		public bool ShowNullButton
		{
			get
			{
				return this.calendar.GetShowNoneButton();
			}
			set
			{
				this.calendar.SetShowNoneButton(value);
			}
		}

		[
		Description("Specifies the edition style for the control."), 
		DefaultValue(EditStyle.Masked)
		]
		public EditStyle EditStyle
		{
			get
			{
				return this.editStyle;
			}
			set
			{
				if (this.editStyle != value)
				{
					this.editStyle = value;
					// Switching the edit style creates or destroys the TextBox right away.
					this.UpdateEditStyle();
				}
			}
		}

		[
		Browsable(false)
		]
		public TextBox TextBox
		{
			get
			{
				return this.textBox;
			}
		}

		public override ContextMenu ContextMenu
		{
			get
			{
				return base.ContextMenu;
			}
			set
			{
				base.ContextMenu = value;

				if (this.textBox != null)
				{
					this.textBox.ContextMenu = value;
				}
			}
		}
		
		[
		DefaultValue(false),
		Description("Indicates whether the contents of the control can be changed.")
		]
		public bool ReadOnly
		{
			get
			{
				return this.readOnly;
			}
			set
			{
				this.readOnly = value;

			if (this.textBox != null)
			{
				this.textBox.ReadOnly = value;
			}
		}
		}
		/// <summary>
		/// Masked mode removes the TextBox and makes the control itself selectable; Free mode adds
		/// the TextBox and makes the control non-selectable, so focus lands in the TextBox.
		/// </summary>
		private void UpdateEditStyle()
		{
			if (this.editStyle == Janus.Windows.CalendarCombo.EditStyle.Masked)
			{
				this.DestroyTextBox();
				this.SetStyle(ControlStyles.Selectable, true);
			}
			else
			{
				this.CreateTextBox();
				this.SetStyle(ControlStyles.Selectable, false);
			}
		}
		private void DestroyTextBox()
		{
			if (this.textBox != null)
			{
				this.UnhookTextBox();

				// The field is cleared before CalendarUtils.FocusControl(this), so focus handlers reached from there
				// see no text box and do not route focus back to the one being disposed.
				if (this.textBox.ContainsFocus)
				{
					TextBox tb = this.textBox;
					this.textBox = null;
					CalendarUtils.FocusControl(this);
					tb.Dispose();
				}
				else
				{
					this.textBox.Dispose();
					this.textBox = null;
				}
			}
		}
		/// <summary>
		/// The new TextBox takes the control's menu, colours and read-only state and has no border;
		/// it is hidden in design mode, where OnPaint draws the text instead. It is filled before
		/// the handlers are hooked, so that first text is not forwarded through
		/// TextBox_TextChanged.
		/// </summary>
		private void CreateTextBox()
		{
			if (this.textBox == null)
			{
				this.textBox = new TextBox();

				this.textBox.ContextMenu = this.ContextMenu;
				this.textBox.Visible = !this.DesignMode;
				this.textBox.BackColor = this.BackColor;
				this.textBox.ForeColor = this.ForeColor;
				this.textBox.ReadOnly = this.readOnly;
				this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;

				this.UpdateTextBoxText();
				this.HookTextBox();

				this.Controls.Add(this.textBox);

				this.InvalidateLayout();
			}
		}
		/// <summary>
		/// Routes TextBox events into this control's handlers; key, mouse and text events go
		/// through the forwardingEvent guard.
		/// </summary>
		private void HookTextBox()
		{
			this.textBox.GotFocus += new EventHandler(TextBox_GotFocus);
			this.textBox.LostFocus += new EventHandler(this.TextBox_LostFocus);
			this.textBox.KeyDown += new KeyEventHandler(this.TextBox_KeyDown);
			this.textBox.KeyUp += new KeyEventHandler(this.TextBox_KeyUp);
			this.textBox.KeyPress += new KeyPressEventHandler(this.TextBox_KeyPress);
			this.textBox.MouseDown += new MouseEventHandler(this.TextBox_MouseDown);
			this.textBox.MouseUp += new MouseEventHandler(this.TextBox_MouseUp);
			this.textBox.MouseMove += new MouseEventHandler(this.TextBox_MouseMove);
			this.textBox.TextChanged += new EventHandler(this.TextBox_TextChanged);
			this.textBox.Click += new EventHandler(this.TextBox_Click);
			this.textBox.DoubleClick += new EventHandler(this.TextBox_DoubleClick);

		}

		/// <summary>
		/// Detaches the TextBox handlers listed here before the TextBox is disposed.
		/// </summary>
		private void UnhookTextBox()
		{
			this.textBox.GotFocus -= new EventHandler(TextBox_GotFocus);
			this.textBox.LostFocus -= new EventHandler(this.TextBox_LostFocus);
			this.textBox.KeyDown -= new KeyEventHandler(this.TextBox_KeyDown);
			this.textBox.KeyUp -= new KeyEventHandler(this.TextBox_KeyUp);
			this.textBox.KeyPress -= new KeyPressEventHandler(this.TextBox_KeyPress);
			this.textBox.MouseDown -= new MouseEventHandler(this.TextBox_MouseDown);
			this.textBox.MouseUp -= new MouseEventHandler(this.TextBox_MouseUp);
			this.textBox.MouseMove -= new MouseEventHandler(this.TextBox_MouseMove);
			this.textBox.TextChanged -= new EventHandler(this.TextBox_TextChanged);
		}

		private void TextBox_Click(object sender, System.EventArgs e)
		{
			// Click and DoubleClick from the TextBox are raised as this control's own events
			// through base.
			base.OnClick(e);
		}
		private void TextBox_DoubleClick(object sender, System.EventArgs e)
		{
			base.OnDoubleClick(e);
		}
		private void TextBox_TextChanged(object sender, System.EventArgs e)
		{
			// This forwarder and the key and mouse forwarders set forwardingEvent around the call,
			// so the overrides raise the public event but skip their own handling.
			this.forwardingEvent = true;

			OnTextChanged(e);

			this.forwardingEvent = false;
		}
		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			this.forwardingEvent = true;

			OnKeyDown(e);

			// If the forwarded KeyDown stays unhandled while the drop-down is open, the calendar
			// gets the key, and a key it takes is marked handled so the TextBox ignores it.
			if (!e.Handled && this.droppedDown && this.calendar.ProcessDropDownKey(e.KeyData))
			{
				e.Handled = true;

			}

			this.forwardingEvent = false;
		}
		private void TextBox_KeyUp(object sender, KeyEventArgs e)
		{
			this.forwardingEvent = true;

			OnKeyUp(e);

			this.forwardingEvent = false;
		}
		private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			this.forwardingEvent = true;

			OnKeyPress(e);

			this.forwardingEvent = false;
		}

		private void TextBox_MouseDown(object sender, MouseEventArgs e)
		{
			this.forwardingEvent = true;
			// Mouse positions are recomputed from Cursor.Position in this control's client
			// coordinates, because the TextBox reports them relative to itself.
			Point p = Cursor.Position;

			p = this.PointToClient(p);

			MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);

			OnMouseDown(me);

			this.forwardingEvent = false;
		}

		private void TextBox_MouseUp(object sender, MouseEventArgs e)
		{
			this.forwardingEvent = true;
			Point p = Cursor.Position;

			p = this.PointToClient(p);

			MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);

			OnMouseUp(me);

			this.forwardingEvent = false;
		}
		
		private void TextBox_MouseMove(object sender, MouseEventArgs e)
		{
			this.forwardingEvent = true;
			Point p = Cursor.Position;

			p = this.PointToClient(p);

			MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);

			OnMouseMove(me);

			this.forwardingEvent = false;
		}
		private void TextBox_GotFocus(object sender, EventArgs e)
		{
			// Selecting all text on focus lets typing replace the whole date.
			this.textBox.SelectAll();

			if (!this.focusingTextBox)
				OnGotFocus(e);
		}

		private void TextBox_LostFocus(object sender, EventArgs e)
		{
			// When focus leaves the TextBox, its text is parsed and rewritten in the active
			// format; OnLostFocus runs only when focus has left the whole control.
			this.ParseText();
			this.UpdateTextBoxText();

			if (!this.ContainsFocus)
				OnLostFocus(e);
		}
        #endregion

		#region IControlStyleOwner Members

		/// <summary>
		/// Key object passed to LicenseManager.LockContext and UnlockContext in ValidateLicense.
		/// </summary>
		private static readonly object licenseContextKey = new object();

		Pen IControlStyleOwner.FlatBorderPen
		{
			get { return this.GetFlatBorderPen(); }
		}

		CalendarCombo IControlStyleOwner.CalendarCombo
		{
			get { return this; }
		}

		void IControlStyleOwner.OnControlStyleChanged()
		{
			// Any style change marks the layout dirty and repaints.
			this.InvalidateLayout();
		}
		#endregion

		protected override void WndProc(ref Message msg)
		{
			// 0x20a is WM_MOUSEWHEEL. It is handled here and not passed to base.WndProc, so the
			// base mouse-wheel processing and the MouseWheel event do not run for wheel input.
			if (msg.Msg == 0x20a)
			{
				// The wheel delta sits in the high word of WParam, in steps of 120 per notch. One
				// notch away from the user gives 120, one toward the user -120, whatever keys sit in
				// the low word. ScrollByWheel looks only at the sign.
				int iDelta = (short) ((long) msg.WParam >> 16);

				this.ScrollByWheel(iDelta);
			}
			else
			{
				base.WndProc(ref msg);
			}
		}
		#endregion
	}
}
