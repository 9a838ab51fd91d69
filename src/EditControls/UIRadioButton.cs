/*
 * A radio button that unchecks the checked UIRadioButton sibling when it becomes checked, and
 * exposes a bindable value shared by the group. A checked button reports its CheckedValue, and
 * assigning BindableValue checks whichever sibling's CheckedValue matches. Siblings are the
 * UIRadioButton children of the control returned by UIHelper.b(this). Checked, BindableValue and
 * SetBindableValue call one another across the group and rely on each setter returning early when
 * nothing changes. Mouse, mnemonic, focus and arrow keys all end in setting Checked, and painting
 * chooses among an Office 2003 glyph, a themed glyph, ControlPaint, a flat circle or a button
 * face.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Internal;
using System.Drawing.Drawing2D;
using Janus.Windows.EditControls.Design;
using Janus.Windows.EditControls;

namespace Janus.Windows.EditControls
{
	[ToolboxItem(true)]
	[LicenseProvider(typeof(Janus.Windows.UI.UIBarsLicenseProvider))]
	[DefaultEvent("CheckedChanged")]
	/// <summary>
	/// Represents a Windows radio button with VisualStyles theming support that may format its appearance for
	/// Office XP and Office 2003.
	/// </summary>
	public class UIRadioButton : UICheckBase
	{
		/// <summary>
		/// Keys into the control's Events list for the two events below.
		/// </summary>
		private static readonly object EventCheckedChanged = new object();
		private static readonly object EventChangeBindableValue = new object();
		/// <summary>
		/// Backing state for Checked; TabStop follows it.
		/// </summary>
		private bool check = false;
		private object checkedValue = null;
		/// <summary>
		/// Starts as false, so a button with no CheckedValue stays unchecked until true is bound.
		/// </summary>
		private object bindableValue = false;
		public UIRadioButton() : base()
		{
			// Licensing is validated only for callers outside this assembly.
			if(Assembly.GetCallingAssembly() != this.GetType().Assembly) InitLicense();
			SetStyle(ControlStyles.Selectable, true);
		}

		[Description("Indicates whether the radio button is checked or not"),
		Bindable(true), DefaultValue(false)]
		public bool Checked
		{
			get { return check; }
			set
			{
				if (check != value)
				{
					// The checked sibling is looked up before check is set, so the search cannot
					// return this button. check is then set before the sibling is unchecked, so
					// the sibling's BindableValue getter already finds this button as the active
					// one and reports its CheckedValue.
					if (value)
					{
						UIRadioButton radio = GetActiveRadioControl();
						this.check = value;
						if (radio != null)
						{
							radio.Checked = false;
						}
					}
					// CheckedChanged and the BindableValue self-assignment below run once check is
					// final. The getter re-reads the group value; if it differs from the stored
					// one, the setter stores it, raises BindableValueChanged and pushes it to
					// every sibling.
					this.check = value;
					// Only the checked button is a tab stop, so Tab enters the group at the
					// selected button.
					if (check)
						this.TabStop = true;
					else
						this.TabStop = false;

					// Disparate the Checked change event.
					OnCheckedChanged(EventArgs.Empty);
					// Sets the BindableValue with the new checked value.
					this.BindableValue = this.BindableValue;

					this.Invalidate();
				}
			}
		}
		
		[Description("Represents the value that will be consider as the checked value."),
		DefaultValue(null),
		Editor(typeof(Janus.Windows.Common.Design.ObjectTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public object CheckedValue
		{
			get {return this.checkedValue;}
			set
			{
				// A new CheckedValue re-evaluates Checked against the stored bindableValue, so
				// changing it can check or uncheck this button.
				if (this.checkedValue != value)
				{
					this.checkedValue = value;
					this.SetBindableValue();
				}
			}
		}
		
		public new bool TabStop
		{
			// Reports false for unchecked buttons whatever base.TabStop holds.
			get { return this.Checked && base.TabStop; }
			set { base.TabStop = value; }
		}

		[Bindable(true),
		Description("An object that represents a value, or null (Nothing in Visual Basic), associated with the control."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public object BindableValue
		{
			get
			{
				// Resolution order, for example: if checked with CheckedValue "B", the result is
				// "B". If unchecked while a sibling with CheckedValue "A" is checked, the result
				// is "A". Otherwise it is the stored bindableValue, which is false until assigned.
				if (this.Checked)
				{
					if (this.checkedValue != null)
						return this.checkedValue;
				}
				else
				{
					UIRadioButton checkedRadio = GetActiveRadioControl();
					if (checkedRadio != null && checkedRadio.CheckedValue != null)
						return checkedRadio.CheckedValue;
				}
				return bindableValue;
			}
			set
			{
				// A Compare result of 0 counts as equal; equal values return at once, which ends
				// the chain of calls between siblings.
				if (ValueHelper.Compare(value, bindableValue) != 0)
				{
					bindableValue = value;
					this.SetBindableValue();
					
					// After the event the value is pushed to every UIRadioButton in the container;
					// each one re-evaluates its own Checked state from it.
					OnBindableValueChanged(EventArgs.Empty);

					// Sets the new bindable value
					SetRadiosValue(bindableValue);
				}
			}
		}

		private void SetBindableValue()
		{
			// With a CheckedValue, the button is checked only when bindableValue equals it.
			// Without one it acts as a boolean binding and is checked only when bindableValue
			// equals true. Every other case unchecks it.
			if (this.checkedValue != null)
			{
				if (ValueHelper.Compare(bindableValue, this.checkedValue) == 0)
				{
					Checked = true;
					return;
				}
			}
			else if (ValueHelper.Compare(bindableValue, true) == 0)
			{
				Checked = true;
				return;
			}
			Checked = false;
		}

		private UIRadioButton GetActiveRadioControl()
		{
			// Returns the first checked UIRadioButton among the container's controls, or null when
			// there is no container or no checked button.
			Control c = UIHelper.b(this);
			if (c != null)
			{
				foreach (Control ctl in c.Controls)
				{
					if (ctl is UIRadioButton)
					{
						UIRadioButton radio = (UIRadioButton) ctl;
						if (radio.Checked)
						{
							return radio;
						}
					}
				}
			}
			return null;
		}

		private void SetRadiosValue(object value)
		{
			// Controls that are not UIRadioButton are skipped.
			Control c = UIHelper.b(this);
			if (c != null)
			{
				foreach (Control ctl in c.Controls)
				{
					if (ctl is UIRadioButton)
					{
						UIRadioButton radio = (UIRadioButton) ctl;
						radio.BindableValue = value;
					}
				}
			}
		}
		
		protected override bool ProcessMnemonic(char charCode)
		{
			// A handled mnemonic focuses and checks the button and returns true so the key goes no
			// further.
			if (Enabled && Visible && IsMnemonic(charCode, Text))
			{
				Focus();
				Checked = true;
				return true;
			}
			return base.ProcessMnemonic(charCode);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if (e.Button == MouseButtons.Left)
			{
				// Checks only on a left-button release inside the client area while IsPressed and
				// AutoCheck hold; SetButtonState(false) runs after every release.
				if ((ClientRectangle.Contains(e.X, e.Y) && AutoCheck) && IsPressed)
				{
					Checked = true;
				}
			}

			SetButtonState(false);        
		}
		/// <summary>
		/// False while base.OnMouseDown runs, so focus taken by a click does not check the button;
		/// the click checks it on mouse up instead. Focus gained any other way, such as by Tab,
		/// checks it when AutoCheck is on.
		/// </summary>
		bool UpFocus = true;

		protected override void OnMouseDown(MouseEventArgs e)
		{
			UpFocus = false;
			base.OnMouseDown (e);
			UpFocus = true;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			if (UpFocus && AutoCheck)
			{
				Checked = true;
			}
		}

		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new UIRadioButtonAccessibleObject(this);
		}

		protected override bool ProcessDialogKey(Keys key)
		{
			// Left and Up take the previous control in the container's tab order, Right and Down
			// the next one. That control is checked only if it is a UIRadioButton with AutoCheck
			// on, and the key then still goes to base.ProcessDialogKey.
			switch (key)
			{
				case Keys.Left:
				case Keys.Up:
					Control container = UIHelper.b(this);
					Control nextCtl = container.GetNextControl(this, false);
					if (nextCtl != null && nextCtl is UIRadioButton && ((UIRadioButton)nextCtl).AutoCheck)
					{
						((UIRadioButton)nextCtl).Checked=true;
					}
					break;
				case Keys.Right:
				case Keys.Down:
					container = UIHelper.b(this);
					nextCtl = container.GetNextControl(this, true);
					if (nextCtl != null && nextCtl is UIRadioButton && ((UIRadioButton)nextCtl).AutoCheck)
					{
						((UIRadioButton)nextCtl).Checked = true;
					}
					break;
			}

			return base.ProcessDialogKey (key);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			StringFormat textformatflags = GetStringFormat();
			UIFormatStyle mergeStyle = GetFormatStyle();
			// The control's own colors from GetFormatStyle are passed to a() with FormatStyle, and
			// the result is used for background, glyph and text.
			mergeStyle = mergeStyle.a(this.FormatStyle);
			
			// The focus highlight is drawn first, under the glyph and text.
			if (this.highlightFocus)
			{
				this.DrawHighlightFocus(e.Graphics, mergeStyle, textformatflags);
			}
			
			if (this.UseThemes && ThemeHelper.b(this.VisualStyle == VisualStyle.Office2003))
			{
				themeRenderer = new ThemeRenderer(StringConstants.VisualStyleRadio, this.VisualStyle == VisualStyle.Office2003);
			}
			
			// Normal appearance draws the round glyph; any other appearance draws the button look
			// with the current Checked state.
			if (this.Appearance == Appearance.Normal)
			{
				this.DrawRegularRadioButton(e.Graphics, mergeStyle, e.ClipRectangle);
			}
			else
			{
				this.DrawNormalRadioButton(e.Graphics, mergeStyle, e.ClipRectangle, this.Checked, false);
			}

			this.DrawText(e.Graphics, mergeStyle, textformatflags); 

			// The renderer is dropped after each paint, so the theme check runs again next time.
			if (themeRenderer != null)
			{
				themeRenderer.har();
				themeRenderer=null;
			}
			mergeStyle.hbh();
			textformatflags.Dispose();
			base.OnPaint (e);
		}
		
		private void DrawRegularRadioButton(System.Drawing.Graphics graph, UIFormatStyle style, Rectangle clip)
		{
			// Office2003 takes precedence over the themed branch; DrawRadioButtonO2003 still uses
			// the renderer's colors when one exists.
			if (this.VisualStyle == VisualStyle.Office2003)
			{
				UIHelper.a(graph, style, clip, this.ClientRectangle);

				DrawRadioButtonO2003(graph);
			}
			else if (themeRenderer != null)
			{
				themeRenderer.b(graph, buttonBounds, this.IsHot, this.IsPressed && this.IsHot, this.Checked, this.Enabled);
			}
			else
			{
				UIHelper.a(graph, style, clip, this.ClientRectangle);

				// Draw Radio Button
				ButtonState buttonState = ButtonState.Normal;
				// Flags combine: a checked button being pressed draws as Checked | Pushed.
				if (this.Checked)
					buttonState |= ButtonState.Checked;

				if (this.IsPressed)
					buttonState |= ButtonState.Pushed;

				if (!this.Enabled)
					buttonState |= ButtonState.Inactive;

				// Standard uses the system glyph. Other styles draw a flat circle whose fill and
				// border show the disabled, hot-pressed, hot or normal state.
				if (this.VisualStyle == VisualStyle.Standard)
					ControlPaint.DrawRadioButton(graph, buttonBounds, buttonState);
				else
				{
					SmoothingMode oldSmoothingMode = graph.SmoothingMode;
					Brush fillColor = null;
					Pen borderColor = SystemPens.ControlDark;
					Color checkedColor = Color.Black;
					if (!this.Enabled)
					{
						fillColor = new SolidBrush(SystemColors.Control);
						checkedColor = SystemColors.GrayText;
						borderColor = SystemPens.GrayText;
					}
					else if (this.IsHot)
					{
						if (this.IsPressed)
							fillColor = new SolidBrush(colors.pressed);
						else
							fillColor = new SolidBrush(colors.hot);
						borderColor = SystemPens.Highlight;
					}
					else
					{
						fillColor = new SolidBrush(SystemColors.Window);
					}
					
					Rectangle circle = buttonBounds;
					// The circle is 2 pixels smaller than buttonBounds so its outline stays inside
					// the bounds.
					circle.Height -=2;
					circle.Width -=2;

					graph.FillEllipse(fillColor, circle);
					graph.DrawEllipse(borderColor, circle);
					
					// Anti-aliasing is on only for the check dot here; the outer circle was drawn
					// in the previous mode, which is restored afterwards.
					graph.SmoothingMode = SmoothingMode.AntiAlias;
					if (this.Checked)
					{
						Rectangle checkRectangle = circle;
						// The dot is inset 3 pixels from each side of the circle.
						checkRectangle.Inflate(-3, -3);
						Brush fillChecked = new SolidBrush(checkedColor);
						graph.FillEllipse(fillChecked, checkRectangle);
						fillChecked.Dispose();
					}
					graph.SmoothingMode = oldSmoothingMode;
				}
			}
		}
		
		private void DrawRadioButtonO2003(System.Drawing.Graphics graph)
		{
			Brush fillColor;
			Color checkedColor;
			Pen borderColor;

			if (!this.Enabled)
			{
				fillColor = new SolidBrush(SystemColors.Window);
				checkedColor = UIHelper.a(Color.Black, SystemColors.Control, 0.14f);
				borderColor = new Pen(checkedColor);
			}
			else   
			{
				if (themeRenderer != null)
				{
					checkedColor = SystemColors.Highlight;

					if (this.IsHot)
					{
						if (this.IsPressed)
						{
							fillColor = new LinearGradientBrush(buttonBounds, 
								themeRenderer.pressedColor1, themeRenderer.pressedColor2, LinearGradientMode.Vertical);
						}
						else
						{
							fillColor = new LinearGradientBrush(buttonBounds, 
								themeRenderer.checkedColor1, themeRenderer.checkedColor2, LinearGradientMode.Vertical);
						}
					}
					else
					{
						// Blend factors give the fraction of the way to the end color at each
						// position: 0.4 of the way to White at the start, 0.6 at 30 percent and
						// pure White at the end.
						fillColor = new LinearGradientBrush(buttonBounds, themeRenderer.enabledBackColor,
							Color.White, LinearGradientMode.ForwardDiagonal);

						Blend radioBlend = new Blend(3);
						radioBlend.Positions = new float[] {0.0f, 0.3f, 1.0f};
						radioBlend.Factors = new float[] {0.4f, 0.6f, 1.0f};
						((LinearGradientBrush)fillColor).Blend = radioBlend;
					}
					borderColor = new Pen(themeRenderer.enabledBorderColor);
				}
				else if (this.IsHot)
				{
					if (this.IsPressed)
						fillColor = new SolidBrush(colors.pressed);
					else
						fillColor = new SolidBrush(colors.hot);
					checkedColor = SystemColors.Highlight;
					borderColor = new Pen(SystemColors.Highlight);
				}
				else
				{
					checkedColor = SystemColors.ControlDark;
					fillColor = new LinearGradientBrush(buttonBounds, 
						SystemColors.ControlDark, Color.White, LinearGradientMode.ForwardDiagonal);

					Blend radioBlend = new Blend(3);
					radioBlend.Positions = new float[] {0.0f, 0.3f, 1.0f};
					// Same blend shape with a lighter start: 0.6 of the way from ControlDark to
					// White at the first position.
					radioBlend.Factors = new float[] {0.6f, 0.8f, 1.0f};
					((LinearGradientBrush)fillColor).Blend = radioBlend;

					borderColor = new Pen(SystemColors.ControlDark);
				}
			}
			
			SmoothingMode oldSmoothingMode = graph.SmoothingMode;
			// Unlike the flat path, both the circle and the dot are anti-aliased here.
			graph.SmoothingMode = SmoothingMode.AntiAlias;

			Rectangle circle = buttonBounds;
			circle.Width -=2;
			circle.Height -=2;
			graph.FillEllipse(fillColor, circle);
			fillColor.Dispose();
			fillColor = null;
			graph.DrawEllipse(borderColor, circle);

			borderColor.Dispose();
			borderColor = null;
			if (this.Enabled)
			{
				// GetBrightness is the HSL lightness from 0 to 1. Only enabled colors above 0.4 go
				// through UIHelper.a with Black and 0.75, and the disabled color is kept as is.
				if (checkedColor.GetBrightness() > .4)
					checkedColor = UIHelper.a(checkedColor, Color.Black, 0.75f);
			}

			if (this.Checked)
			{
				Rectangle checkRectangle = circle;
				checkRectangle.Inflate(-3, -3);

				Brush fillChecked = new SolidBrush(checkedColor);
				graph.FillEllipse(fillChecked, checkRectangle);
				fillChecked.Dispose();
			}
			graph.SmoothingMode = oldSmoothingMode;
		}

		private UIFormatStyle GetFormatStyle()
		{
			// Disabled buttons draw their text in GrayText regardless of ForeColor.
			UIFormatStyle formatstyle = new UIFormatStyle();
			formatstyle.BackColor = this.BackColor;
			if (this.Enabled)
			{
				formatstyle.ForeColor = this.ForeColor;
			}
			else
			{
				formatstyle.ForeColor = SystemColors.GrayText;
			}
			formatstyle.BackgroundImage = this.BackgroundImage;
			
			return formatstyle;
		}
		#region Events
		[Description("Event fired when the Checked property has changed.")]
		public event EventHandler CheckedChanged
		{
			add { Events.AddHandler(EventCheckedChanged, value); }
			remove { Events.RemoveHandler(EventCheckedChanged, value); }
		}
		
		/// <summary>
		/// Raised by the Checked setter after check and TabStop are updated, before BindableValue
		/// is resynced.
		/// </summary>
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			EventHandler handler = Events[EventCheckedChanged] as EventHandler;
			if (handler != null) 
				handler(this, e);
		}
		#endregion
		#region System.Windows.Forms.Control Events
		[Description("Event fired when the BindableValue property has changed.")]
		public event EventHandler BindableValueChanged
		{
			add {this.Events.AddHandler(EventChangeBindableValue, value);}
			remove {this.Events.RemoveHandler(EventChangeBindableValue, value);}
		}	

		/// <summary>
		/// Raised only when the stored bindableValue changes, after Checked is re-evaluated and
		/// before the value spreads to siblings.
		/// </summary>
		protected virtual void OnBindableValueChanged(EventArgs e)
		{
			EventHandler handler = Events[EventChangeBindableValue] as EventHandler;
			if (handler != null)
				handler(this, e);
		}
		#endregion
	}
}
