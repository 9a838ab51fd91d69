/*
 * Draws a horizontal progress bar whose filled width is proportional to Value within
 * Minimum..Maximum, and raises ValueChanged when Value changes. The range setters keep min <=
 * Value <= max at all times, clamping Value through its own setter when the range shrinks past it.
 * A paint either uses a ThemeRenderer created for that paint, when UseThemes is on and ThemeHelper
 * allows it, or draws the background, border and bar itself. In that second case it uses two
 * UIFormatStyle objects combined with defaults picked by VisualStyle. Everything but the optional
 * percentage text goes into an off-screen bitmap that is mirrored for right-to-left layouts, and
 * the text is drawn afterwards straight onto the screen so it is never mirrored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Internal;
using Janus.Windows.EditControls.Design;

namespace Janus.Windows.EditControls
{
	[ToolboxItem(true)]
	[LicenseProvider(typeof(Janus.Windows.UI.UIBarsLicenseProvider))]
	[DefaultEvent("ValueChanged")]
	[DefaultProperty("Value")]
	/// <summary>
	/// Represents a progress bar that can be formatted with specific colors.
	/// </summary>
	public class UIProgressBar : System.Windows.Forms.Control, IFormatStyleOwner
	{
		/// <summary>
		/// Key under which ValueChanged handlers are stored in the control's Events list; the one
		/// shared instance keeps add, remove and raise pointing at the same entry.
		/// </summary>
		private static readonly object EventValueChanged = new object();
		/// <summary>
		/// Passed to LicenseManager.LockContext and UnlockContext so only this code can unlock the
		/// context it swaps in.
		/// </summary>
		private static readonly object licenseKey = new object();
		/// <summary>
		/// Stays null when the control is created from its own assembly, because InitLicense is
		/// skipped then.
		/// </summary>
		private UIBarsLicenseProvider.db license;
		private System.ComponentModel.Container components = null;
		private Janus.Windows.UI.BorderStyle flatBorderStyle = Janus.Windows.UI.BorderStyle.SunkenLight3D;
		/// <summary>
		/// The Value, Minimum and Maximum setters keep min &lt;= val &lt;= max.
		/// </summary>
		private int val = 0;
		private int max = 100;
		private int min = 0;
		private bool useThemes = true;
		private Color borderColor = SystemColors.ControlDark;
		private UIFormatStyle visualGradientFormatStyle = null;
		private UIFormatStyle backgroundFormatStyle = null;
		private bool showPercentage = false;
		private StringAlignment stringAlignment = StringAlignment.Center;
		private VisualStyle visualStyle = VisualStyle.Standard;
		/// <summary>
		/// Non-null only during OnPaint: it is created at the start of a themed paint and cleared
		/// at the end, so the theme check is repeated on every paint.
		/// </summary>
		private ThemeRenderer themeRenderer = null;

		public UIProgressBar() : base()
		{
			// Licensing is validated only for callers outside this assembly; construction from
			// inside the library skips it.
			if(Assembly.GetCallingAssembly() != this.GetType().Assembly) InitLicense();
			InitializeComponent();
			
			// User painting into a double buffer, a full repaint on resize and no separate
			// background erase let OnPaint own every pixel without flicker.
			SetStyle(ControlStyles.UserPaint,true); 
			SetStyle(ControlStyles.DoubleBuffer,true);
			SetStyle(ControlStyles.ResizeRedraw,true);
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.SupportsTransparentBackColor,true);
			
			// Both styles get this control as their owner, which through IFormatStyleOwner lets
			// them reach it and request a repaint.
			backgroundFormatStyle = new UIFormatStyle(this);
			visualGradientFormatStyle = new UIFormatStyle(this);
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing );
		}

		internal UIBarsLicenseProvider.dc GetInheritedProperties()
		{
			return license.a();
		}

		private void InitLicense()
		{
			if(LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime)
			{
				// At run time the shared LicenseManager context is swapped, so the lock on
				// typeof(LicenseManager) serialises this with other code doing the same. The
				// finally block unlocks and restores the original context even if Validate throws.
				lock(typeof(LicenseManager))
				{
					LicenseContext originalContext = LicenseManager.CurrentContext;
					try
					{
						LicenseManager.CurrentContext = new JNSDD();
						// Locked right after switching so no other code can replace the context
						// while Validate runs.
						LicenseManager.LockContext(licenseKey);
						license = (UIBarsLicenseProvider.db)LicenseManager.Validate(typeof (UIProgressBar), this);
					}
					finally
					{
						LicenseManager.UnlockContext(licenseKey);
						LicenseManager.CurrentContext = originalContext;
					}
				}
			}
			else
				license = (Janus.Windows.UI.UIBarsLicenseProvider.db)(LicenseManager.Validate(typeof (UIProgressBar), this));
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		
		#region IFormatStyleOwner Members

		/// <summary>
		/// Called by the owned format styles; any change to them just repaints the control.
		/// </summary>
		void IFormatStyleOwner.PropertyChange()
		{
			this.Invalidate();
		}
		
		Control IFormatStyleOwner.Owner
		{
			get
			{
				return this;
			}
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Hidden from the property grid and IntelliSense; OnPaint never reads BackColor or
		/// ForeColor, taking its colors from the format styles instead.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)]
		public new System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)]
		public new System.Drawing.Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}
		[DefaultValue(Janus.Windows.UI.BorderStyle.SunkenLight3D),
		Description("The border style of the control.")]
		public Janus.Windows.UI.BorderStyle BorderStyle
		{
			get { return flatBorderStyle;}
			set
			{
				// Like the other setters here, it compares before assigning, so setting the same
				// value causes no repaint.
				if (flatBorderStyle != value)
				{
					flatBorderStyle = value;
					this.Invalidate();
				}
			}
		}
		[Bindable(true), DefaultValue(0), 
		Description("Represents the current position for the progress bar, in the range specified by the Minimum and Maximum properties.")]
		public int Value
		{
			get
			{
				return val;
			}
			set
			{
				if (val != value)
				{
					// The range check only runs when the value actually differs; assigning the
					// current value is silently ignored even while it is in range.
					if (value > max || value < min) 
					{
						throw new Exception("'" + value.ToString() + "'" + " is not a valid value for 'Value'. 'Value' must be greater than or equal to 'Minimum' and less than or equal to 'Maximum'.");
					}
					val = value;
					// The event fires before the repaint. Update then paints the invalidated area
					// synchronously, so the bar advances even while a loop on the UI thread keeps
					// messages from being processed.
					this.OnValueChanged(EventArgs.Empty);
					this.Invalidate();
					this.Update();
				}
			}
		}
		[DefaultValue(100), 
		Description("Represents the maximum value of the range of the control.")]
		public int Maximum
		{
			get
			{
				return max;
			}
			set
			{
				if (max != value)
				{
					// Lowering Maximum below Minimum drags Minimum down with it, and a Value above
					// the new Maximum is clamped through the Value setter, so ValueChanged fires.
					// Example: range 0..100 with Value 50, then Maximum = -10, gives min -10, max
					// -10 and Value -10.
					if (value < min)
						min = value;
					max = value;
					if (Value > max)
						Value = max;
					this.Invalidate();
				}
			}
		}
		[DefaultValue(0), 
		Description("Represents the minimum value of the range of the control.")]
		public int Minimum
		{
			get
			{
				return min;
			}
			set
			{
				if (min != value)
				{
					// Mirror of Maximum: raising Minimum above Maximum raises Maximum too, and a
					// smaller Value is pulled up to the new Minimum. Example: 0..100 with Value
					// 50, then Minimum = 200, gives 200..200 with Value 200.
					if (value > max)
						max = value;
					min = value;
					if (Value < min)
						Value = min;
					this.Invalidate();
				}
			}
		}
		[DefaultValue(true),
		Description("Specifies whether the control will be drawn using Windows XP Visual Styles.")]
		public bool UseThemes
		{
			get {return useThemes;}
			set
			{
				if (useThemes != value)
				{
					useThemes = value;
					this.Invalidate();
				}
			}
		}
		[Description("The color of the border of the control when it´s border is Flat.")]
		public Color FlatBorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				if (borderColor != value)
				{
					borderColor = value;
					this.Invalidate();
				}
			}
		}
		/// <summary>
		/// Get-only: the style object is serialized by content, so designers edit its properties
		/// instead of replacing the object.
		/// </summary>
		[Description("The format style properties used to draw the progress bar of the control."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle ProgressFormatStyle
		{
			get { return visualGradientFormatStyle; }
		}
		[Description("The format style properties used to draw the background of the control."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle BackgroundFormatStyle
		{
			get { return backgroundFormatStyle; }
		}
		
		[Description("Specifies whether a text, representing the percentage of the value, will be draw in the control."),
		DefaultValue(false)]
		public bool ShowPercentage
		{
			get {return showPercentage;}
			set
			{
				if (showPercentage != value)
				{
					showPercentage = value;
					this.Invalidate();
				}
			}
		}
		
		[Description("Determines how the the text is aligned"),
		DefaultValue(StringAlignment.Center)]
		public StringAlignment StringAlignment
		{
			get {return stringAlignment;}
			set
			{
				if (stringAlignment != value)
				{
					stringAlignment = value;
					this.Invalidate();
				}
			}
		}

		[DefaultValue(VisualStyle.Standard),
		Description("Specifies after which appearance style the control will be formatted")] 
		public VisualStyle VisualStyle
		{
			get { return visualStyle; }
			set
			{
				// Undefined enum values throw; Default is stored as OfficeXP, so reading
				// VisualStyle never returns Default.
				if (!Enum.IsDefined(typeof(VisualStyle), value))
					throw new InvalidEnumArgumentException();
				if (value == VisualStyle.Default)
					value = VisualStyle.OfficeXP;
				if (visualStyle != value)
				{
					visualStyle = value;
					this.Invalidate();
				}
			}
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// ResetX and ShouldSerializeX follow the designer naming convention for FlatBorderColor,
		/// which has no DefaultValue attribute; the color is written to code only when it differs
		/// from ControlDark.
		/// </summary>
		public void ResetFlatBorderColor()
		{
			this.FlatBorderColor = SystemColors.ControlDark;
		}

		public bool ShouldSerializeFlatBorderColor()
		{
			return !(borderColor.Equals(SystemColors.ControlDark));
		}
		private UIFormatStyle GetBackGroundStyle()
		{
			// Default background is a horizontal gradient for Office2003 and plain Control for
			// every other style. The user's BackgroundFormatStyle is then passed to a() on these
			// defaults, and its result replaces them.
			UIFormatStyle backstyle = new UIFormatStyle();
			
			if (VisualStyle == VisualStyle.Office2003)
			{
				backstyle.BackColor = UIHelper.a(SystemColors.Control, SystemColors.Window, 0.25f);
				backstyle.BackColorGradient = SystemColors.Control;
				backstyle.BackgroundGradientMode = BackgroundGradientMode.Horizontal;
			}
			else
				backstyle.BackColor = SystemColors.Control;
			backstyle = backstyle.a(this.BackgroundFormatStyle);
			return backstyle;
		}
		private UIFormatStyle GetGradientStyle()
		{
			UIFormatStyle gradientstyle = new UIFormatStyle();
			// Office styles derive the bar color from Control and Highlight through UIHelper.a;
			// every other style uses Highlight with HighlightText.
			if (visualStyle == VisualStyle.OfficeXP || visualStyle == VisualStyle.Office2003)
			{
				Color boxBorder = UIHelper.a(SystemColors.Control, SystemColors.Highlight, 0.1f);
				Color backColor = UIHelper.a(boxBorder, SystemColors.Window, 0.33f);
				// Gray is the mean of R, G and B scaled to 0..1. At 0.85 or more, the color is
				// rebuilt with 1 - (gray - 0.45) as the blend argument, so gray 0.9 passes 0.55.
				float gray = (backColor.R + backColor.G + backColor.B) / 3.0f / 255.0f;
				if (gray >= 0.85f)
				{
					float BColorChecked = gray - 0.45f;
					backColor = UIHelper.a(UIHelper.a(boxBorder, Color.Black, 1.0f - BColorChecked), SystemColors.Window, 0.33f);
				}
				gradientstyle.BackColor = backColor;
				gradientstyle.ForeColor = SystemColors.ControlText;
			}
			else
			{
				gradientstyle.BackColor = SystemColors.Highlight;
				gradientstyle.ForeColor = SystemColors.HighlightText;
			}
			gradientstyle = gradientstyle.a(this.ProgressFormatStyle);
			return gradientstyle;
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			// The renderer is created anew on each paint, so changes to UseThemes or VisualStyle
			// take effect on the next paint.
			if (useThemes && ThemeHelper.b(VisualStyle == VisualStyle.Office2003))
			{
				themeRenderer = new ThemeRenderer("Progress", VisualStyle == VisualStyle.Office2003);
			}

			// Captured once so the bar and the percentage label use the same value.
			int drawValue = this.Value;

			// This local UIFormatStyle shadows the visualStyle field; inside this method,
			// this.visualStyle still means the VisualStyle enum.
			UIFormatStyle visualStyle = this.GetGradientStyle();

			Rectangle rec = this.ClientRectangle;

			// Everything up to the percentage text is drawn into this bitmap so it can be flipped
			// for right-to-left before being copied to the screen.
			Bitmap bmp = new Bitmap(this.Width, this.Height);
			Graphics gph = Graphics.FromImage(bmp);

			if (themeRenderer != null)
			{
				if (this.VisualStyle == VisualStyle.Office2003)
				{
					themeRenderer.a(gph, this.ClientRectangle, false, false, true, true, true);
					Rectangle gRect = this.ClientRectangle;
					// The fill is inset 3 pixels from each edge of the themed frame.
					gRect.Inflate(-3, -3);
					if (this.max - this.min > 0)
					{
						// Multiplying before dividing keeps integer precision. For a
						// 200-pixel-wide control the inset width is 194, and Value 25 in 0..100
						// gives 194 * 25 / 100 = 48 pixels. An empty range (max == min) draws no
						// fill rather than dividing by zero.
						gRect.Width = gRect.Width * (drawValue - this.min) / (this.max - this.min);
					}
					else
					{
						gRect.Width = 0;
					}

					if (gRect.Width > 0)
					{
						themeRenderer.a(gph, gRect, true, false, true, true, true);
					}
				}
				else
				{
					// Using XPVisualStyles.
					
					double percentage = 0;
					if (this.Maximum - this.Minimum > 0)
					{
						// XP themes take a percentage rather than a width; the float cast avoids
						// integer division, so Value 1 in 0..3 gives 33.3, truncated to 33 in the
						// call.
						percentage = (drawValue - this.Minimum) / (float)(this.Maximum - this.Minimum) * 100.0;
					}
					themeRenderer.haw(gph, this.ClientRectangle, (int)percentage);
					visualStyle.ForeColor = SystemColors.ControlText;
					drawValue = this.Value;
				}
				// rec becomes the text area, 3 pixels inside the control.
				rec.Inflate(-3, -3);
			}
			else
			{
				UIFormatStyle boxStyle = GetBackGroundStyle();
				
				UIHelper.a(gph, boxStyle, e.ClipRectangle, this.ClientRectangle);
				
				Rectangle newRec = this.ClientRectangle;
				// Only Standard honours the chosen BorderStyle; other visual styles draw a Flat
				// border whenever BorderStyle is not None. newRec takes the rectangle returned by
				// UIHelper.a and becomes the base for the fill.
				if (this.BorderStyle != Janus.Windows.UI.BorderStyle.None)
				{
					if (this.visualStyle == VisualStyle.Standard)
					{
						newRec = UIHelper.a(gph, boxStyle.BackColor, this.borderColor, 
							this.ClientRectangle, this.BorderStyle);
					}
					else
					{
						newRec = UIHelper.a(gph, boxStyle.BackColor, this.borderColor, 
							this.ClientRectangle, Janus.Windows.UI.BorderStyle.Flat);
					}
				}
				boxStyle.hbh();
				
				newRec.Inflate(-3, -3);
				rec = newRec;
				// Same proportional width as the themed Office2003 path, measured from the area
				// left inside the border.
				if (this.max - this.min > 0)
				{
					newRec.Width = newRec.Width * (drawValue - this.min) / (this.max - this.min);
				}
				else
				{
					newRec.Width = 0;
				}
				
				visualStyle.a(newRec);
				
				if (newRec.Width > 0)
				{
					UIHelper.a(gph, visualStyle, e.ClipRectangle, newRec);
					
					// Non-standard styles add a Highlight line along the top edge of the fill.
					if (this.visualStyle != VisualStyle.Standard)
					{
						gph.DrawLine(SystemPens.Highlight, newRec.X, newRec.Y, newRec.X + newRec.Width, newRec.Y);
					}
				}
				
			}
			// Flipping the finished bitmap makes the bar grow from the right; the text is drawn
			// after the flip, so it is not mirrored.
			if (this.RightToLeft == RightToLeft.Yes)
				bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
			e.Graphics.DrawImage(bmp, this.ClientRectangle);

			gph.Dispose();
			gph = null;
			bmp.Dispose();
			bmp = null;

			if (showPercentage)
			{
				int percentage = 0;
				// Integer percentage for the label; an empty range shows 0%, and Value 2 in 0..3
				// shows 66% because the cast truncates.
				if (this.Maximum - this.Minimum > 0)
				{
					percentage = (int)((float)(drawValue - this.Minimum) / (this.Maximum - this.Minimum) * 100);
				}
				String drawString = percentage.ToString() + "%";
				StringFormat sf = new StringFormat();
				sf.LineAlignment = StringAlignment.Center;
				sf.FormatFlags |= StringFormatFlags.NoWrap;
				sf.Alignment = stringAlignment;
				// The label follows right-to-left reading order when the control does.
				if (this.RightToLeft == RightToLeft.Yes)
				{
					sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}

				// Drawn in rec, the inset area, centred vertically, placed horizontally by
				// StringAlignment and kept on one line.
				e.Graphics.DrawString(drawString, visualStyle.hbi(this.Font),
						  visualStyle.ComputedForegroundBrush, rec, sf);
				sf.Dispose();
				sf = null;
			}

			// Cleared so the field is null again outside OnPaint.
			if (themeRenderer != null)
			{
				themeRenderer.har();
				themeRenderer = null;
			}

			visualStyle.hbh();
			base.OnPaint (e);
		}
		#endregion
		
		#region Events
		[Description("Event fired when the Value property has changed.")]
		public event EventHandler ValueChanged
		{
			add {this.Events.AddHandler(EventValueChanged, value);}
			remove {this.Events.RemoveHandler(EventValueChanged, value);}
		}	

		/// <summary>
		/// Raised only from the Value setter, which includes the clamping done by Minimum and
		/// Maximum.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			EventHandler handler = Events[EventValueChanged] as EventHandler;
			if (handler != null)
				handler(this, e);
		}
		#endregion
	}
}
