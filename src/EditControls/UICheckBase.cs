using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.EditControls
{
	/// <summary>
	/// Base of the check controls (UIRadioButton): the licence check, the hot and pressed states
	/// from the mouse, the layout of the button and its text, and the format style they are drawn
	/// with.
	/// </summary>
	[ToolboxItem(false)]
	public class UICheckBase : System.Windows.Forms.Control, IFormatStyleOwner
	{
		/// <summary>
		/// One key shared by every instance; it locks the LicenseManager context while validation
		/// runs under the swapped context.
		/// </summary>
		private static readonly object licenseKey = new object();
		private UIBarsLicenseProvider.db license;
		private UIFormatStyle formatStyle;
		private VisualStyle visualStyle = VisualStyle.Standard;
		private bool useThemes = true;
		private bool autoCheck = true;
		private Appearance appearance = Appearance.Normal;
		private bool isHot = false;
		private bool isPressed = false;
		internal bool highlightFocus = false;
		internal ThemeRenderer themeRenderer = null;
		internal Rectangle buttonBounds = Rectangle.Empty;
		internal ButtonStateColors colors = new ButtonStateColors();

		public UICheckBase()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.formatStyle = new UIFormatStyle(this);
			this.Size = new Size(104, 24);
			// Called directly so buttonBounds is set even if assigning Size raised no resize.
			this.LayoutButton();
		}

		/// <summary>
		/// Validates the licence of the derived control, as UIProgressBar does.
		/// </summary>
		internal void InitLicense()
		{
			// At run time validation runs under a custom context. At design time it runs under the
			// current one.
			if (LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime)
			{
				// The lock serializes the swap of the static CurrentContext across threads. The
				// finally block restores it even if Validate throws. Unlocking must come first,
				// because LicenseManager refuses to replace a locked context.
				lock (typeof(LicenseManager))
				{
					LicenseContext originalContext = LicenseManager.CurrentContext;
					try
					{
						LicenseManager.CurrentContext = new JNSDD();
						LicenseManager.LockContext(licenseKey);
						this.license = (UIBarsLicenseProvider.db)LicenseManager.Validate(this.GetType(), this);
					}
					finally
					{
						LicenseManager.UnlockContext(licenseKey);
						LicenseManager.CurrentContext = originalContext;
					}
				}
			}
			else
				this.license = (UIBarsLicenseProvider.db)LicenseManager.Validate(this.GetType(), this);
		}

		#region IFormatStyleOwner Members
		void IFormatStyleOwner.PropertyChange()
		{
			this.Invalidate();
		}

		Control IFormatStyleOwner.Owner
		{
			get { return this; }
		}
		#endregion

		#region Properties
		[Description("The format style properties used to draw the control."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle FormatStyle
		{
			get { return this.formatStyle; }
		}

		[DefaultValue(VisualStyle.Standard),
		Description("Determines the visual style of the control.")]
		public VisualStyle VisualStyle
		{
			get { return this.visualStyle; }
			set
			{
				if (this.visualStyle != value)
				{
					this.visualStyle = value;
					// The state colours follow the visual style, so they are refreshed before the
					// repaint.
					this.colors.SetVisualStyle(value);
					this.Invalidate();
				}
			}
		}

		[DefaultValue(true),
		Description("Specifies whether the control will be drawn using Windows XP Visual Styles.")]
		public bool UseThemes
		{
			get { return this.useThemes; }
			set
			{
				if (this.useThemes != value)
				{
					this.useThemes = value;
					this.Invalidate();
				}
			}
		}

		[DefaultValue(true),
		Description("Indicates whether the control changes its state by itself when it is clicked.")]
		public bool AutoCheck
		{
			get { return this.autoCheck; }
			// Only stored; changing it needs no repaint.
			set { this.autoCheck = value; }
		}

		[DefaultValue(Appearance.Normal),
		Description("Determines whether the control is drawn as a check mark or as a button.")]
		public Appearance Appearance
		{
			get { return this.appearance; }
			set
			{
				if (this.appearance != value)
				{
					this.appearance = value;
					// The appearance decides the button bounds, so layout runs before the repaint.
					this.LayoutButton();
					this.Invalidate();
				}
			}
		}

		internal bool IsHot
		{
			get { return this.isHot; }
		}

		internal bool IsPressed
		{
			get { return this.isPressed; }
		}
		#endregion

		#region State
		internal void SetButtonState(bool pressed)
		{
			if (this.isPressed != pressed)
			{
				this.isPressed = pressed;
				this.Invalidate();
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			this.isHot = true;
			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.isHot = false;
			this.Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only the left button presses the control. Focus is taken first so the focus cue and
			// the pressed state show in the same repaint.
			if (e.Button == MouseButtons.Left)
			{
				if (this.CanFocus)
					this.Focus();
				this.SetButtonState(true);
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// The focus rectangle is drawn only when the window is showing focus cues.
			this.highlightFocus = this.ShowFocusCues;
			this.Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.highlightFocus = false;
			this.Invalidate();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// Both states are cleared so a control that is enabled again does not come back drawn
			// hot or pressed.
			this.isHot = false;
			this.isPressed = false;
			this.Invalidate();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			this.Invalidate();
		}
		#endregion

		#region Layout and drawing
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.LayoutButton();
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			this.LayoutButton();
			this.Invalidate();
		}

		/// <summary>
		/// Places the 13-pixel button at the middle of the leading side; a button appearance takes
		/// the whole control.
		/// </summary>
		private void LayoutButton()
		{
			Rectangle client = this.ClientRectangle;
			if (this.appearance == Appearance.Button)
			{
				this.buttonBounds = client;
				return;
			}
			int size = 13;
			// With a 104x24 client: left to right x = 1, y = (24 - 13) / 2 = 5, giving
			// (1,5,13,13); right to left x = 104 - 13 - 1 = 90.
			int x = this.RightToLeft == RightToLeft.Yes ? client.Right - size - 1 : client.X + 1;
			this.buttonBounds = new Rectangle(x, client.Y + (client.Height - size) / 2, size, size);
		}

		/// <summary>
		/// The area of the text: beside the button, or the whole control for a button appearance.
		/// </summary>
		private Rectangle GetTextBounds()
		{
			Rectangle client = this.ClientRectangle;
			if (this.appearance == Appearance.Button)
				return client;
			// Gap of 5 pixels after the button: 13 + 5 = 18, so with a 104x24 client the text gets
			// (18,0,86,24), or (0,0,86,24) right to left.
			int offset = this.buttonBounds.Width + 5;
			if (this.RightToLeft == RightToLeft.Yes)
				return new Rectangle(client.X, client.Y, client.Width - offset, client.Height);
			return new Rectangle(client.X + offset, client.Y, client.Width - offset, client.Height);
		}

		internal StringFormat GetStringFormat()
		{
			// The caller owns the returned StringFormat.
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			format.Alignment = this.appearance == Appearance.Button ? StringAlignment.Center : StringAlignment.Near;
			format.HotkeyPrefix = this.ShowKeyboardCues ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.Hide;
			// NoWrap keeps the text on one line, matching the single-line focus rectangle.
			format.FormatFlags |= StringFormatFlags.NoWrap;
			if (this.RightToLeft == RightToLeft.Yes)
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			return format;
		}

		internal void DrawText(Graphics graphics, UIFormatStyle style, StringFormat format)
		{
			// Empty text draws nothing, but the focus rectangle is still measured from a space.
			if (this.Text.Length == 0)
				return;
			graphics.DrawString(this.Text, style.hbi(this.Font), style.ComputedForegroundBrush, this.GetTextBounds(), format);
		}

		/// <summary>
		/// Draws the focus rectangle around the text.
		/// </summary>
		internal void DrawHighlightFocus(Graphics graphics, UIFormatStyle style, StringFormat format)
		{
			Rectangle textBounds = this.GetTextBounds();
			if (this.appearance == Appearance.Button)
			{
				textBounds.Inflate(-3, -3);
			}
			else
			{
				// Measuring a space for empty text keeps the focus rectangle a line high. The
				// rectangle gets 2 pixels of margin but never exceeds the text bounds: a 40.3-wide
				// measure gives 43.
				SizeF size = graphics.MeasureString(this.Text.Length > 0 ? this.Text : " ", style.hbi(this.Font), textBounds.Width, format);
				int width = Math.Min(textBounds.Width, (int)Math.Ceiling(size.Width) + 2);
				int height = Math.Min(textBounds.Height, (int)Math.Ceiling(size.Height) + 2);
				// Left to right it starts one pixel before the text. Right to left it is aligned
				// to the right edge of the text bounds.
				int x = this.RightToLeft == RightToLeft.Yes ? textBounds.Right - width : textBounds.X - 1;
				textBounds = new Rectangle(x, textBounds.Y + (textBounds.Height - height) / 2, width, height);
			}
			ControlPaint.DrawFocusRectangle(graphics, textBounds);
		}

		/// <summary>
		/// Draws the control as a push button, down when checked.
		/// </summary>
		internal void DrawNormalRadioButton(Graphics graphics, UIFormatStyle style, Rectangle clip, bool isChecked, bool hot)
		{
			UIHelper.a(graphics, style, clip, this.ClientRectangle);
			// Standard and Default styles use the system push button, pushed while checked or
			// pressed.
			if (this.visualStyle == VisualStyle.Standard || this.visualStyle == VisualStyle.Default)
			{
				ButtonState state = ButtonState.Normal;
				if (isChecked || this.isPressed)
					state |= ButtonState.Pushed;
				if (!this.Enabled)
					state |= ButtonState.Inactive;
				ControlPaint.DrawButton(graphics, this.ClientRectangle, state);
				return;
			}
			Color back = Color.Empty;
			if (this.Enabled)
			{
				// Priority for the fill: pressed with the mouse over it, then hot, then checked. A
				// disabled control gets no fill.
				if (this.isPressed && this.isHot)
					back = this.colors.pressed;
				else if (this.isHot || hot)
					back = this.colors.hot;
				else if (isChecked)
					back = this.colors.selected;
			}
			if (!back.IsEmpty)
			{
				using (Brush brush = new SolidBrush(back))
				{
					graphics.FillRectangle(brush, this.ClientRectangle);
				}
			}
			// The border is drawn whenever there is a fill, and also for a checked control with
			// none.
			if (!back.IsEmpty || isChecked)
			{
				using (Pen pen = new Pen(SystemColors.Highlight))
				{
					UIHelper.a(graphics, pen, this.ClientRectangle);
				}
			}
		}
		#endregion
	}
}
