using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// The button of an EditBase: where it stands and how it is drawn.
	/// </summary>
	public class EditButton
	{
		/// <summary>
		/// The button's rectangle in client coordinates. It is Rectangle.Empty while no button is
		/// shown.
		/// </summary>
		internal Rectangle Bounds;

		/// <summary>
		/// Set on a left press over the button and cleared on the next mouse up.
		/// </summary>
		internal bool Pressed;

		/// <summary>
		/// True while the mouse is over the button; cleared when the mouse leaves the control.
		/// </summary>
		internal bool Hot;
	}

	/// <summary>
	/// Base of the edit boxes: a bordered control that hosts a text box (the edit control) and,
	/// depending on ButtonType, a button at its right side.
	/// </summary>
	public class EditBase : UserControl
	{
		private TextBox editControl;

		private EditButtonType buttonType = EditButtonType.NoButton;

		private EditButtonStyle buttonStyle = EditButtonStyle.Ellipsis;

		private HoverMode hoverMode = HoverMode.None;

		private ControlThemedAreas controlThemedAreas = ControlThemedAreas.All;

		private bool readOnly;

		private TextAlignment textAlignment;

		private BorderStyle borderStyle = BorderStyle.Sunken;

		private bool treatControlAreaAsButton;

		private bool hot;

		private readonly EditButton button = new EditButton();

		/// <summary>
		/// Held for the life of the control and disposed with it.
		/// </summary>
		private GridEXLicenseProvider.ci license;

		private static readonly object licenseContextLock = new object();

		public EditBase()
		{
			base.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer, true);
			this.BackColor = SystemColors.Window;
			// The alignment is set before EditControl because that setter applies it to the new
			// text box.
			this.textAlignment = this.DefaultTextAlignment;
			this.EditControl = this.DefaultEditControl;
			// This runs after EditControl is set, because PreferredHeight reads the text box's own
			// preferred height.
			this.Size = new Size(100, this.PreferredHeight);
		}

		/// <summary>
		/// Runs the licence check of the actual control type with the grid's licence provider.
		/// </summary>
		protected void ValidateLicense()
		{
			if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
			{
				// The process-wide licence context is swapped only under this lock, so two
				// controls validating at once cannot see each other's context.
				lock (typeof(LicenseManager))
				{
					LicenseContext currentContext = LicenseManager.CurrentContext;
					try
					{
						LicenseManager.CurrentContext = new Janus.Windows.UI.JNSDD();
						LicenseManager.LockContext(EditBase.licenseContextLock);
						this.license = (GridEXLicenseProvider.ci)LicenseManager.Validate(base.GetType(), this);
					}
					finally
					{
						// Unlock and restore run in finally, so the previous context comes back
						// even when Validate throws.
						LicenseManager.UnlockContext(EditBase.licenseContextLock);
						LicenseManager.CurrentContext = currentContext;
					}
				}
			}
			else
			{
				this.license = (GridEXLicenseProvider.ci)LicenseManager.Validate(base.GetType(), this);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.license != null)
			{
				this.license.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The edit control a new box starts with.
		/// </summary>
		protected virtual TextBox DefaultEditControl
		{
			get
			{
				return new TextBox();
			}
		}

		/// <summary>
		/// The alignment given to the text of the edit control.
		/// </summary>
		protected virtual TextAlignment DefaultTextAlignment
		{
			get
			{
				return TextAlignment.Near;
			}
		}

		/// <summary>
		/// The hosted text box; null when the whole control acts as the button.
		/// </summary>
		protected TextBox EditControl
		{
			get
			{
				return this.editControl;
			}
			set
			{
				// Assigning the same box again does nothing, so its handler is never hooked twice.
				if (this.editControl == value)
				{
					return;
				}
				if (this.editControl != null)
				{
					// The old box is unhooked before it is removed, so it no longer writes into
					// this control's Text.
					this.editControl.TextChanged -= new EventHandler(this.EditControl_TextChanged);
					base.Controls.Remove(this.editControl);
				}
				this.editControl = value;
				if (this.editControl != null)
				{
					this.editControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
					this.ApplyTextAlignment();
					this.editControl.ReadOnly = this.readOnly;
					this.editControl.TextChanged += new EventHandler(this.EditControl_TextChanged);
					base.Controls.Add(this.editControl);
					// Text is copied from the new box so both start in step. After that,
					// EditControl_TextChanged keeps them together.
					base.Text = this.editControl.Text;
				}
				this.LayoutControls();
				base.Invalidate();
			}
		}

		private void ApplyTextAlignment()
		{
			switch (this.textAlignment)
			{
			case TextAlignment.Center:
				this.editControl.TextAlign = HorizontalAlignment.Center;
				break;
			case TextAlignment.Far:
				this.editControl.TextAlign = HorizontalAlignment.Right;
				break;
			case TextAlignment.Near:
				this.editControl.TextAlign = HorizontalAlignment.Left;
				break;
			}
		}

		/// <summary>
		/// The alignment of the text; it starts as DefaultTextAlignment.
		/// </summary>
		[Description("Determines the alignment of the text.")]
		public TextAlignment TextAlignment
		{
			get
			{
				return this.textAlignment;
			}
			set
			{
				this.textAlignment = value;
				if (this.editControl != null)
				{
					this.ApplyTextAlignment();
				}
			}
		}

		[DefaultValue(BorderStyle.Sunken)]
		[Description("Determines the border of the control.")]
		public new BorderStyle BorderStyle
		{
			get
			{
				return this.borderStyle;
			}
			set
			{
				this.borderStyle = value;
				this.LayoutControls();
				base.Invalidate();
			}
		}

		[DefaultValue(EditButtonType.NoButton)]
		[Description("Determines whether the control shows a button.")]
		public EditButtonType ButtonType
		{
			get
			{
				return this.buttonType;
			}
			set
			{
				if (this.buttonType != value)
				{
					this.buttonType = value;
					this.LayoutControls();
					base.Invalidate();
				}
			}
		}

		[DefaultValue(EditButtonStyle.Ellipsis)]
		[Description("Determines the look of the button.")]
		public EditButtonStyle ButtonStyle
		{
			get
			{
				return this.buttonStyle;
			}
			set
			{
				if (this.buttonStyle != value)
				{
					this.buttonStyle = value;
					base.Invalidate();
				}
			}
		}

		[DefaultValue(false)]
		[Description("Determines whether the text can be changed.")]
		public bool ReadOnly
		{
			get
			{
				return this.readOnly;
			}
			set
			{
				if (this.readOnly != value)
				{
					this.readOnly = value;
					if (this.editControl != null)
					{
						this.editControl.ReadOnly = value;
					}
					base.Invalidate();
				}
			}
		}

		[DefaultValue(HoverMode.None)]
		[Description("Determines whether the border is highlighted while the mouse is over the control.")]
		public HoverMode HoverMode
		{
			get
			{
				return this.hoverMode;
			}
			set
			{
				this.hoverMode = value;
				base.Invalidate();
			}
		}

		[DefaultValue(ControlThemedAreas.All)]
		[Description("Determines which areas of the control are drawn with the current theme.")]
		public ControlThemedAreas ControlThemedAreas
		{
			get
			{
				return this.controlThemedAreas;
			}
			set
			{
				this.controlThemedAreas = value;
				base.Invalidate();
			}
		}

		/// <summary>
		/// When true, a press anywhere in the control counts as a press of the button.
		/// </summary>
		protected bool TreatControlAreaAsButton
		{
			get
			{
				return this.treatControlAreaAsButton;
			}
			set
			{
				this.treatControlAreaAsButton = value;
				base.Invalidate();
			}
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (this.editControl != null)
				{
					// The value goes through the text box, whose TextChanged handler then updates
					// base.Text.
					this.editControl.Text = value;
				}
				else
				{
					base.Text = value;
				}
			}
		}

		/// <summary>
		/// Fired when the button is clicked.
		/// </summary>
		[Description("Fired when the button is clicked.")]
		public event EventHandler ButtonClick;

		/// <summary>
		/// Marks the button pressed; a derived control reacts to the press.
		/// </summary>
		protected virtual void OnButtonMouseDown(EditButton editButton)
		{
			editButton.Pressed = true;
			base.Invalidate();
		}

		protected virtual void OnButtonClick(EventArgs e)
		{
			if (this.ButtonClick != null)
			{
				this.ButtonClick(this, e);
			}
		}

		private int PreferredHeight
		{
			get
			{
				// Four pixels of border are added to the content height. For example, a text box
				// preferred height of 20 gives 24. Inflate(-2, -2) in LayoutControls takes those
				// pixels back.
				return (this.editControl != null ? this.editControl.PreferredHeight : this.Font.Height + 4) + 4;
			}
		}

		private bool ButtonVisible
		{
			get
			{
				// With TreatControlAreaAsButton the button counts as shown even when ButtonType is
				// NoButton.
				return this.buttonType != EditButtonType.NoButton || this.treatControlAreaAsButton;
			}
		}

		private void LayoutControls()
		{
			Rectangle client = base.ClientRectangle;
			if (this.borderStyle != BorderStyle.None)
			{
				client.Inflate(-2, -2);
			}
			if (this.ButtonVisible)
			{
				// The button is as wide as a vertical scroll bar and as tall as the space inside
				// the border.
				int width = SystemInformation.VerticalScrollBarWidth;
				// For example, a 100x24 control with a border has inner space (2,2,96,20). With a
				// 17-pixel button, the button sits at x 81 and the text box gets x 3 and width 77.
				this.button.Bounds = new Rectangle(client.Right - width, client.Top, width, client.Height);
				client.Width -= width;
			}
			else
			{
				this.button.Bounds = Rectangle.Empty;
			}
			if (this.editControl != null)
			{
				// A text box taller than the space is cut to fit, and one that is shorter is
				// centred vertically.
				int height = Math.Min(this.editControl.Height, client.Height);
				this.editControl.Bounds = new Rectangle(client.Left + 1, client.Top + (client.Height - height) / 2, Math.Max(0, client.Width - 2), height);
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			this.LayoutControls();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			if (this.editControl != null)
			{
				this.editControl.Font = this.Font;
			}
			this.LayoutControls();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			base.Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (this.editControl != null)
			{
				// Focus is passed on to the text box, so typing goes straight into it.
				this.editControl.Focus();
			}
		}

		private void EditControl_TextChanged(object sender, EventArgs e)
		{
			base.Text = this.editControl.Text;
		}

		private bool IsOverButton(Point point)
		{
			// With TreatControlAreaAsButton the whole client area acts as the button.
			return this.treatControlAreaAsButton ? base.ClientRectangle.Contains(point) : this.button.Bounds.Contains(point);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && this.ButtonVisible && this.IsOverButton(new Point(e.X, e.Y)))
			{
				this.OnButtonMouseDown(this.button);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (this.button.Pressed)
			{
				this.button.Pressed = false;
				base.Invalidate();
				// The click fires only when the mouse is released over the button, so dragging off
				// the button cancels it.
				if (this.IsOverButton(new Point(e.X, e.Y)))
				{
					this.OnButtonClick(EventArgs.Empty);
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			bool overButton = this.ButtonVisible && this.IsOverButton(new Point(e.X, e.Y));
			if (overButton != this.button.Hot)
			{
				this.button.Hot = overButton;
				base.Invalidate();
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			this.hot = true;
			base.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.hot = false;
			// Mouse-move events stop once the mouse leaves, so the button's hot state has to be
			// cleared here.
			this.button.Hot = false;
			base.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			// A disabled or read-only box uses the control colour. That colour is also copied into
			// the text box below so the two match.
			Color backColor = this.Enabled && !this.readOnly ? this.BackColor : SystemColors.Control;
			using (Brush brush = new SolidBrush(backColor))
			{
				graphics.FillRectangle(brush, base.ClientRectangle);
			}
			if (this.editControl != null)
			{
				this.editControl.BackColor = backColor;
			}
			else if (this.Text.Length > 0)
			{
				Rectangle textBounds = base.ClientRectangle;
				textBounds.Inflate(-3, -2);
				textBounds.Width -= this.button.Bounds.Width;
				TextRenderer.DrawText(graphics, this.Text, this.Font, textBounds, this.Enabled ? this.ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
			if (this.borderStyle == BorderStyle.None)
			{
			}
			else if (this.borderStyle == BorderStyle.Flat || (this.hoverMode == HoverMode.Highlight && this.hot))
			{
				// Flat borders and the hover highlight are one solid line. The highlight colour is
				// used only while hot in Highlight mode.
				ControlPaint.DrawBorder(graphics, base.ClientRectangle, this.hot && this.hoverMode == HoverMode.Highlight ? SystemColors.Highlight : SystemColors.ControlDark, ButtonBorderStyle.Solid);
			}
			else
			{
				// Sunken and any style not listed below draw the plain sunken 3D border.
				Border3DStyle style = Border3DStyle.Sunken;
				switch (this.borderStyle)
				{
				case BorderStyle.Raised:
					style = Border3DStyle.Raised;
					break;
				case BorderStyle.RaisedLight3D:
					style = Border3DStyle.RaisedInner;
					break;
				case BorderStyle.SunkenLight3D:
					style = Border3DStyle.SunkenOuter;
					break;
				}
				ControlPaint.DrawBorder3D(graphics, base.ClientRectangle, style);
			}
			if (this.ButtonVisible && !this.button.Bounds.IsEmpty)
			{
				ButtonState state = this.button.Pressed ? ButtonState.Pushed : ButtonState.Normal;
				// Inactive wins over Pushed, so a disabled or read-only box never shows a pressed
				// button.
				if (!this.Enabled || this.readOnly)
				{
					state = ButtonState.Inactive;
				}
				if (this.buttonStyle == EditButtonStyle.DownArrow)
				{
					ControlPaint.DrawComboButton(graphics, this.button.Bounds, state);
				}
				else
				{
					ControlPaint.DrawButton(graphics, this.button.Bounds, state);
					// The ellipsis style is a plain button with three dots drawn over it.
					TextRenderer.DrawText(graphics, "...", this.Font, this.button.Bounds, this.Enabled ? SystemColors.ControlText : SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
				}
			}
		}
	}
}
