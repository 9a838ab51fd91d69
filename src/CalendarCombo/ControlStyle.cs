/*
 * Holds the button colours of a calendar combo and derives from them the hot and pressed format
 * styles and a cached hot border pen. Each property setter and SetVisualStyle ends in OnChanged,
 * which frees the cached pen and the format styles' resources, pushes the visual style into both
 * format styles again and then tells the owner. The next paint therefore rebuilds from the current
 * values. Empty hover colours stand for system colours that are resolved at each read, and the
 * designer persists only values set away from their defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// The look of the buttons of a CalendarCombo and of its drop-down calendar: the face colour,
	/// the hover colours and blends, and the hot and pressed format styles worked out from them.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ControlStyle : ICalendarFormatStyleOwner
	{
		/// <summary>
		/// May be null; OnChanged checks it before notifying.
		/// </summary>
		internal IControlStyleOwner owner;

		private Color controlColor = SystemColors.Control;
		/// <summary>
		/// Empty means "use the system colour": the getter returns SystemColors.Highlight while
		/// this stays empty, so the colour follows system changes and ShouldSerializeHoverBaseColor
		/// reports false.
		/// </summary>
		private Color hoverBaseColor = Color.Empty;
		private Color hoverBlendColor = Color.Empty;
		/// <summary>
		/// Matches the DefaultValue attribute on HoverBlend, so the designer does not persist the
		/// default.
		/// </summary>
		private float hoverBlend = 0.7f;
		private float hoverSelectedBlend = 0.5f;
		private VisualStyle visualStyle = VisualStyle.Standard;

		private CalendarFormatStyle hotFormatStyle;
		private CalendarFormatStyle pressedFormatStyle;

		private Pen hotBorderPen;

		internal ControlStyle(IControlStyleOwner owner)
		{
			this.owner = owner;
			this.hotFormatStyle = new CalendarFormatStyle(this, PredefinedStyle.Hot);
			this.pressedFormatStyle = new CalendarFormatStyle(this, PredefinedStyle.Pressed);
			// Both format styles must exist first, because ApplyVisualStyle calls into each of
			// them.
			this.ApplyVisualStyle();
		}

		[Description("The color of the face of the buttons.")]
		public Color ControlColor
		{
			get
			{
				return this.controlColor;
			}
			set
			{
				// Setting an equal colour skips OnChanged, so no resources are freed and the owner
				// is not told.
				if (this.controlColor != value)
				{
					this.controlColor = value;
					this.OnChanged();
				}
			}
		}

		public bool ShouldSerializeControlColor()
		{
			return this.controlColor != SystemColors.Control;
		}

		public void ResetControlColor()
		{
			this.ControlColor = SystemColors.Control;
		}

		[Description("The base color of a button under the mouse.")]
		public Color HoverBaseColor
		{
			get
			{
				return this.hoverBaseColor.IsEmpty ? SystemColors.Highlight : this.hoverBaseColor;
			}
			set
			{
				if (this.hoverBaseColor != value)
				{
					this.hoverBaseColor = value;
					this.OnChanged();
				}
			}
		}

		public bool ShouldSerializeHoverBaseColor()
		{
			return !this.hoverBaseColor.IsEmpty;
		}

		public void ResetHoverBaseColor()
		{
			this.HoverBaseColor = Color.Empty;
		}

		[Description("The color blended with HoverBaseColor.")]
		public Color HoverBlendColor
		{
			get
			{
				return this.hoverBlendColor.IsEmpty ? SystemColors.Window : this.hoverBlendColor;
			}
			set
			{
				if (this.hoverBlendColor != value)
				{
					this.hoverBlendColor = value;
					this.OnChanged();
				}
			}
		}

		public bool ShouldSerializeHoverBlendColor()
		{
			return !this.hoverBlendColor.IsEmpty;
		}

		public void ResetHoverBlendColor()
		{
			this.HoverBlendColor = Color.Empty;
		}

		[DefaultValue(0.7f)]
		[Description("The share of HoverBlendColor in a hot button.")]
		public float HoverBlend
		{
			get
			{
				return this.hoverBlend;
			}
			set
			{
				// The range is 0 to 1 inclusive. Unlike the colour setters, a valid value equal to
				// the current one still runs OnChanged.
				if (value < 0f || value > 1f)
				{
					throw new ArgumentOutOfRangeException();
				}
				this.hoverBlend = value;
				this.OnChanged();
			}
		}

		[DefaultValue(0.5f)]
		[Description("The share of HoverBlendColor in a pressed button.")]
		public float HoverSelectedBlend
		{
			get
			{
				return this.hoverSelectedBlend;
			}
			set
			{
				if (value < 0f || value > 1f)
				{
					throw new ArgumentOutOfRangeException();
				}
				this.hoverSelectedBlend = value;
				this.OnChanged();
			}
		}

		[Description("The format style of a button under the mouse.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CalendarFormatStyle HotFormatStyle
		{
			get
			{
				return this.hotFormatStyle;
			}
		}

		[Description("The format style of a pressed button.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CalendarFormatStyle PressedFormatStyle
		{
			get
			{
				return this.pressedFormatStyle;
			}
		}

		internal VisualStyle GetVisualStyle()
		{
			return this.visualStyle;
		}

		internal void SetVisualStyle(VisualStyle value)
		{
			if (this.visualStyle != value)
			{
				this.visualStyle = value;
				this.ApplyVisualStyle();
				this.OnChanged();
			}
		}

		/// <summary>
		/// Whether the hover colours are blended (a hover blend is set); otherwise a hot button
		/// takes HoverBaseColor as it is.
		/// </summary>
		internal bool HasHoverBlend()
		{
			// True when either blend is above zero. For example, hoverBlend 0 with
			// hoverSelectedBlend 0.5 gives true; only both at 0 gives false.
			return this.hoverBlend > 0f || this.hoverSelectedBlend > 0f;
		}

		/// <summary>
		/// The pen of the border of a hot or pushed box.
		/// </summary>
		internal Pen GetHotBorderPen()
		{
			// The colour is fixed when the pen is made and kept until DisposeResources clears it.
			// Each change runs OnChanged, which clears it, so the next call picks up the new
			// HoverBaseColor or visual style.
			if (this.hotBorderPen == null)
			{
				this.hotBorderPen = new Pen(this.visualStyle == VisualStyle.Office2003 ? SystemColors.Highlight : this.HoverBaseColor);
			}
			return this.hotBorderPen;
		}

		/// <summary>
		/// Frees what the last paint made; it is made again on the next use.
		/// </summary>
		internal void DisposeResources()
		{
			if (this.hotBorderPen != null)
			{
				this.hotBorderPen.Dispose();
				this.hotBorderPen = null;
			}
			this.hotFormatStyle.DisposeResources();
			this.pressedFormatStyle.DisposeResources();
		}

		/// <summary>
		/// The system colors changed: the defaults taken from them are worked out again.
		/// </summary>
		internal void OnSystemColorsChanged()
		{
			// Rebuilds from the new system colours without notifying the owner.
			this.DisposeResources();
			this.ApplyVisualStyle();
		}

		private void ApplyVisualStyle()
		{
			this.hotFormatStyle.ApplyVisualStyle(this.visualStyle);
			this.pressedFormatStyle.ApplyVisualStyle(this.visualStyle);
		}

		private void OnChanged()
		{
			this.DisposeResources();
			this.ApplyVisualStyle();
			if (this.owner != null)
			{
				this.owner.OnControlStyleChanged();
			}
		}

		Calendar ICalendarFormatStyleOwner.Calendar
		{
			// The format styles owned by a ControlStyle belong to no calendar.
			get { return null; }
		}
	}
}
