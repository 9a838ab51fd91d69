/*
 * Holds one set of appearance settings for a calendar element: back color, gradient color and
 * mode, fore color, font style flags, font scale and two blend amounts. Each unset value is kept
 * as a sentinel (Color.Empty, TriState.Empty, -1 for blends, 1 for scale), and several getters
 * fall back to defaults that ApplyVisualStyle picks from the predefined style. Merge layers the
 * set values of one style over a copy of another, and CreateResolved fixes the blend amounts so a
 * copy no longer depends on an owner. Brushes and a derived font are cached on the instance and
 * released by DisposeResources, and the public setters repaint the owning calendar when a value
 * changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Janus.Windows.CalendarCombo
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CalendarFormatStyle
	{
		/// <summary>
		/// The owner may be a Calendar or a ControlStyle; Calendar, the Effective* lookups and
		/// ApplyVisualStyle branch on which one it is, and a null owner makes them fall back to
		/// system colors or zero.
		/// </summary>
		internal ICalendarFormatStyleOwner owner;

		private Color backColor;

		private Color backColorGradient;

		private BackgroundGradientMode backgroundGradientMode;

		private Color foreColor;

		private Font font;

		/// <summary>
		/// Empty means the matching style bit is taken from the current font; False and True force
		/// it off or on in UpdateFont.
		/// </summary>
		internal TriState fontBold;

		private TriState fontItalic;

		private TriState fontUnderline;

		private TriState fontStrikeout;

		/// <summary>
		/// Cached by GetBackgroundBrush; a solid brush is reused across calls, while a gradient
		/// brush is rebuilt on each call because it depends on the bounds.
		/// </summary>
		private Brush backBrush;

		private Brush foreBrush;

		/// <summary>
		/// Chooses the defaults produced by DefaultForeColor and ApplyVisualStyle, and marks styles
		/// that IsIgnorable and Merge never treat as empty.
		/// </summary>
		private PredefinedStyle predefinedStyle;

		/// <summary>
		/// Filled by ApplyVisualStyle and returned by the BackColor getter while backColor is
		/// Color.Empty.
		/// </summary>
		private Color defaultBackColor;

		private Color defaultBackColorGradient;

		private BackgroundGradientMode defaultGradientMode;

		/// <summary>
		/// The copy constructor leaves the copy without an owner, so its EffectiveBlend would drop
		/// to zero; storing the source's effective blends as explicit values keeps the resolved
		/// look.
		/// </summary>
		internal static CalendarFormatStyle CreateResolved(CalendarFormatStyle style)
		{
			CalendarFormatStyle calendarFormatStyle = new CalendarFormatStyle(style);
			calendarFormatStyle.blend = style.EffectiveBlend;
			calendarFormatStyle.blendGradient = style.EffectiveBlendGradient;
			return calendarFormatStyle;
		}

		public CalendarFormatStyle() : this(PredefinedStyle.None)
		{
		}

		/// <summary>
		/// 1 means unscaled; the FontScale setter keeps it within 0 to 2.
		/// </summary>
		private float fontScale = 1f;

		/// <summary>
		/// -1 means unset, and EffectiveBlend then asks the calendar or owner; explicit values are
		/// limited to 0 through 1 by the Blend setter.
		/// </summary>
		private float blend = -1f;

		private float blendGradient = -1f;

		/// <summary>
		/// predefinedStyle must be set before Reset, because Reset reads it through
		/// DefaultForeColor and ApplyVisualStyle.
		/// </summary>
		internal CalendarFormatStyle(PredefinedStyle predefinedStyle)
		{
			this.predefinedStyle = predefinedStyle;
			this.Reset();
		}

		/// <summary>
		/// The owner is stored before Reset so ApplyVisualStyle can already read the owner's
		/// ControlStyle colors.
		/// </summary>
		internal CalendarFormatStyle(ICalendarFormatStyleOwner owner, PredefinedStyle predefinedStyle)
		{
			this.owner = owner;
			this.predefinedStyle = predefinedStyle;
			this.Reset();
		}

		[Browsable(false)]
		public Calendar Calendar
		{
			get
			{
				Calendar result;
				if (this.owner == null)
				{
					result = null;
				}
				else
				{
					result = this.owner.Calendar;
				}
				return result;
			}
		}

		/// <summary>
		/// foreColor is reset to DefaultForeColor rather than Empty, because
		/// ShouldSerializeForeColor and IsEmpty compare it against that default. The visual-style
		/// defaults are rebuilt for VisualStyle.Default.
		/// </summary>
		public void Reset()
		{
			this.backColor = Color.Empty;
			this.font = null;
			this.fontBold = TriState.Empty;
			this.fontItalic = TriState.Empty;
			this.fontStrikeout = TriState.Empty;
			this.fontUnderline = TriState.Empty;
			this.foreColor = this.DefaultForeColor;
			this.fontScale = 1f;
			this.blend = -1f;
			this.blendGradient = -1f;
			this.backColorGradient = Color.Empty;
			this.backgroundGradientMode = BackgroundGradientMode.Empty;
			this.ApplyVisualStyle(VisualStyle.Default);
		}

		/// <summary>
		/// True as soon as any raw field differs from its unset sentinel; the defaults from
		/// ApplyVisualStyle live in separate fields and never count.
		/// </summary>
		public bool ShouldSerialize()
		{
			bool result;
			if (this.backColor != Color.Empty)
			{
				result = true;
			}
			else
			{
				if (this.font != null)
				{
					result = true;
				}
				else
				{
					if (this.fontBold != TriState.Empty)
					{
						result = true;
					}
					else
					{
						if (this.fontItalic != TriState.Empty)
						{
							result = true;
						}
						else
						{
							if (this.fontStrikeout != TriState.Empty)
							{
								result = true;
							}
							else
							{
								if (this.fontUnderline != TriState.Empty)
								{
									result = true;
								}
								else
								{
									if (this.foreColor != this.DefaultForeColor)
									{
										result = true;
									}
									else
									{
										if (this.fontScale != 1f)
										{
											result = true;
										}
										else
										{
											if (this.blend != -1f)
											{
												result = true;
											}
											else
											{
												if (this.blendGradient != -1f)
												{
													result = true;
												}
												else
												{
													if (this.backColorGradient != Color.Empty)
													{
														result = true;
													}
													else
													{
														if (this.backgroundGradientMode != BackgroundGradientMode.Empty)
														{
															result = true;
														}
														else
														{
															result = false;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A predefined style owned directly by a Calendar is never ignorable, even when nothing in
		/// it is set; any other style is ignorable only when IsEmpty holds.
		/// </summary>
		internal bool IsIgnorable
		{
			get
			{
				bool result;
				if (this.predefinedStyle != PredefinedStyle.None && this.owner is Calendar)
				{
					result = false;
				}
				else
				{
					result = this.IsEmpty;
				}
				return result;
			}
		}

		/// <summary>
		/// Same checks as ShouldSerialize except that font and fontScale are not looked at, so a
		/// style whose only setting is a custom font or a scale still counts as empty.
		/// </summary>
		internal bool IsEmpty
		{
			get
			{
				bool result;
				if (!this.backColor.IsEmpty)
				{
					result = false;
				}
				else
				{
					if (this.fontBold != TriState.Empty)
					{
						result = false;
					}
					else
					{
						if (this.fontItalic != TriState.Empty)
						{
							result = false;
						}
						else
						{
							if (this.fontStrikeout != TriState.Empty)
							{
								result = false;
							}
							else
							{
								if (this.fontUnderline != TriState.Empty)
								{
									result = false;
								}
								else
								{
									if (this.foreColor != this.DefaultForeColor)
									{
										result = false;
									}
									else
									{
										if (this.blend != -1f)
										{
											result = false;
										}
										else
										{
											if (this.blendGradient != -1f)
											{
												result = false;
											}
											else
											{
												if (!this.backColorGradient.IsEmpty)
												{
													result = false;
												}
												else
												{
													if (this.backgroundGradientMode != BackgroundGradientMode.Empty)
													{
														result = false;
													}
													else
													{
														result = true;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// The copy always has PredefinedStyle.None and no owner. BackColor, BackColorGradient and
		/// BackgrodunGradientMode are read through their getters, so the base's visual-style
		/// defaults become explicit values in the copy.
		/// </summary>
		public CalendarFormatStyle(CalendarFormatStyle baseStyle)
		{
			this.predefinedStyle = PredefinedStyle.None;
			this.backColor = baseStyle.BackColor;
			if (baseStyle.font != null)
			{
				// The font is cloned, and the copy keeps its own Font object. The tri-state flags
				// are cleared so the cloned font's own style is used as it stands.
				this.font = (Font) baseStyle.font.Clone();
				this.fontBold = TriState.Empty;
				this.fontItalic = TriState.Empty;
				this.fontStrikeout = TriState.Empty;
				this.fontUnderline = TriState.Empty;
			}
			else
			{
				this.font = null;
				this.fontBold = baseStyle.fontBold;
				this.fontItalic = baseStyle.fontItalic;
				this.fontStrikeout = baseStyle.fontStrikeout;
				this.fontUnderline = baseStyle.fontUnderline;
			}
			this.foreColor = baseStyle.foreColor;
			this.fontScale = baseStyle.fontScale;
			this.blend = baseStyle.blend;
			this.blendGradient = baseStyle.blendGradient;
			this.backColorGradient = baseStyle.BackColorGradient;
			this.backgroundGradientMode = baseStyle.BackgrodunGradientMode;
		}

		/// <summary>
		/// The setter accepts 0 through 2 and rescales a cached font at once; for example, a 12 pt
		/// font built at scale 1.5 becomes 12 / 1.5 × 1 = 8 pt when the scale is set to 1.
		/// </summary>
		internal float FontScale
		{
			get
			{
				return this.fontScale;
			}
			set
			{
				if (value < 0f || value > 2f)
				{
					throw new ArgumentOutOfRangeException();
				}
				float oldScale = this.fontScale;
				this.fontScale = value;
				if (this.font != null)
				{
					this.ApplyFontScale(this.font, oldScale);
				}
			}
		}

		/// <summary>
		/// Returns this unchanged when the overlay is null, or is a plain style with nothing set.
		/// Otherwise each value the overlay sets replaces the matching value in a copy of this
		/// style, and unset values leave the copy alone.
		/// </summary>
		internal CalendarFormatStyle Merge(CalendarFormatStyle style)
		{
			CalendarFormatStyle result;
			if (style == null || (style.predefinedStyle == PredefinedStyle.None && style.IsEmpty))
			{
				result = this;
			}
			else
			{
				CalendarFormatStyle calendarFormatStyle = new CalendarFormatStyle(this);
				if (style.fontScale != 1f)
				{
					calendarFormatStyle.fontScale = style.fontScale;
				}
				if (!style.BackColor.IsEmpty)
				{
					calendarFormatStyle.backColor = style.BackColor;
				}
				if (!style.ForeColor.IsEmpty)
				{
					calendarFormatStyle.foreColor = style.foreColor;
				}
				if (style.blend != -1f)
				{
					calendarFormatStyle.blend = style.blend;
				}
				if (style.blendGradient != -1f)
				{
					calendarFormatStyle.blendGradient = style.blendGradient;
				}
				if (style.BackColorGradient != Color.Empty)
				{
					calendarFormatStyle.backColorGradient = style.BackColorGradient;
				}
				if (style.BackgrodunGradientMode != BackgroundGradientMode.Empty)
				{
					calendarFormatStyle.backgroundGradientMode = style.BackgrodunGradientMode;
				}
				if (style.font != null)
				{
					// The overlay's Font object is assigned, not cloned, so both styles refer to
					// the same instance.
					calendarFormatStyle.font = style.font;
				}
				else
				{
					if (style.fontBold != TriState.Empty)
					{
						calendarFormatStyle.fontBold = style.fontBold;
					}
					if (style.fontItalic != TriState.Empty)
					{
						calendarFormatStyle.fontItalic = style.fontItalic;
					}
					if (style.fontStrikeout != TriState.Empty)
					{
						calendarFormatStyle.fontStrikeout = style.fontStrikeout;
					}
					if (style.fontUnderline != TriState.Empty)
					{
						calendarFormatStyle.fontUnderline = style.fontUnderline;
					}
					// A font copied from this style is rebuilt so the flags just merged are
					// applied to it.
					if (calendarFormatStyle.font != null)
					{
						calendarFormatStyle.UpdateFont();
					}
				}
				result = calendarFormatStyle;
			}
			return result;
		}

		/// <summary>
		/// The getter falls back to the visual-style default, but the setter stores the raw value,
		/// so assigning Color.Empty brings the default back.
		/// </summary>
		[Description("The background color of this CalendarFormatStyle.")]
		public Color BackColor
		{
			get
			{
				Color result;
				if (this.backColor.IsEmpty)
				{
					result = this.defaultBackColor;
				}
				else
				{
					result = this.backColor;
				}
				return result;
			}
			set
			{
				if (value != this.backColor)
				{
					this.backColor = value;
					this.InvalidateCalendar();
				}
			}
		}

		/// <summary>
		/// Follows the same fallback rule as BackColor, using defaultBackColorGradient.
		/// </summary>
		[Description("Specifies the background color used in a linear gradient pathern.")]
		public Color BackColorGradient
		{
			get
			{
				Color result;
				if (this.backColorGradient.IsEmpty)
				{
					result = this.defaultBackColorGradient;
				}
				else
				{
					result = this.backColorGradient;
				}
				return result;
			}
			set
			{
				if (value != this.backColorGradient)
				{
					this.backColorGradient = value;
					this.InvalidateCalendar();
				}
			}
		}

		public void ResetBackColorGradient()
		{
			this.BackColorGradient = Color.Empty;
		}

		public bool ShouldSerializeBackColorGradient()
		{
			bool result;
			if (!this.backColorGradient.IsEmpty)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Empty in the field means the visual-style default mode from defaultGradientMode is
		/// reported.
		/// </summary>
		[Description("Specifies if a linear gradient will be applied and its direction.")]
		public BackgroundGradientMode BackgrodunGradientMode
		{
			get
			{
				BackgroundGradientMode result;
				if (this.backgroundGradientMode == BackgroundGradientMode.Empty)
				{
					result = this.defaultGradientMode;
				}
				else
				{
					result = this.backgroundGradientMode;
				}
				return result;
			}
			set
			{
				if (this.backgroundGradientMode != value)
				{
					this.backgroundGradientMode = value;
					this.InvalidateCalendar();
				}
			}
		}

		public bool ShouldSerializeBackgrodunGradientMode()
		{
			return this.backgroundGradientMode != BackgroundGradientMode.Empty;
		}

		public void ResetBackgrodunGradientMode()
		{
			this.BackgrodunGradientMode = BackgroundGradientMode.Empty;
		}

		public void ResetBackColor()
		{
			this.BackColor = Color.Empty;
		}

		public bool ShouldSerializeBackColor()
		{
			bool result;
			if (!this.backColor.IsEmpty)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// No fallback applies here, so this returns Color.Empty for styles whose DefaultForeColor
		/// is Empty.
		/// </summary>
		[Description("Specifies the foreground color of the CalendarFormatStyle.")]
		public Color ForeColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				if (value != this.foreColor)
				{
					this.foreColor = value;
					this.InvalidateCalendar();
				}
			}
		}

		public void ResetForeColor()
		{
			this.ForeColor = this.DefaultForeColor;
		}

		public bool ShouldSerializeForeColor()
		{
			return !this.foreColor.Equals(this.DefaultForeColor);
		}

		/// <summary>
		/// Setting this only swaps the reference and repaints. The tri-state flags are not
		/// reapplied.
		/// </summary>
		internal Font CustomFont
		{
			get
			{
				return this.font;
			}
			set
			{
				if (value != this.font)
				{
					this.font = value;
					this.InvalidateCalendar();
				}
			}
		}

		// The font was made at oldScale, so its size is brought back to scale one first.
		private void ApplyFontScale(Font baseFont, float oldScale)
		{
			// With the scale unchanged, the given font is kept as it is and not rebuilt.
			if (this.fontScale == oldScale)
			{
				this.font = baseFont;
			}
			else
			{
				this.font = new Font(baseFont.FontFamily, baseFont.Size / oldScale * this.fontScale, baseFont.Style);
			}
		}

		/// <summary>
		/// A cached font wins and the argument is ignored. With no flags set and scale 1, baseFont
		/// itself is returned and nothing is cached. Otherwise a font scaled from baseFont is
		/// built, given the flags and cached; for example, a 10 pt base at scale 1.2 gives 12 pt.
		/// </summary>
		internal Font GetFont(Font baseFont)
		{
			Font result;
			if (this.font != null)
			{
				result = this.font;
			}
			else
			{
				if (this.fontBold == TriState.Empty && this.fontItalic == TriState.Empty && this.fontStrikeout == TriState.Empty && this.fontUnderline == TriState.Empty)
				{
					if (this.fontScale == 1f)
					{
						result = baseFont;
					}
					else
					{
						this.font = new Font(baseFont.Name, baseFont.SizeInPoints * this.fontScale, baseFont.Style);
						this.UpdateFont();
						result = this.font;
					}
				}
				else
				{
					this.font = new Font(baseFont.Name, baseFont.SizeInPoints * this.fontScale, baseFont.Style);
					this.UpdateFont();
					result = this.font;
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps the font's name and point size and rebuilds only its style. Each Empty flag keeps
		/// the current bit, False clears it and True sets it. The old Font is disposed before the
		/// new one replaces it.
		/// </summary>
		internal void UpdateFont()
		{
			if (this.font != null)
			{
				string name = this.font.Name;
				float size = this.font.SizeInPoints;
				FontStyle fontStyle = FontStyle.Regular;
				bool bold;
				if (this.fontBold == TriState.Empty)
				{
					bold = this.font.Bold;
				}
				else if (this.fontBold == TriState.False)
				{
					bold = false;
				}
				else
				{
					bold = true;
				}
				bool italic;
				if (this.fontItalic == TriState.Empty)
				{
					italic = this.font.Italic;
				}
				else if (this.fontItalic == TriState.False)
				{
					italic = false;
				}
				else
				{
					italic = true;
				}
				bool strikeout;
				if (this.fontStrikeout == TriState.Empty)
				{
					strikeout = this.font.Strikeout;
				}
				else if (this.fontStrikeout == TriState.False)
				{
					strikeout = false;
				}
				else
				{
					strikeout = true;
				}
				bool underline;
				if (this.fontUnderline == TriState.Empty)
				{
					underline = this.font.Underline;
				}
				else if (this.fontUnderline == TriState.False)
				{
					underline = false;
				}
				else
				{
					underline = true;
				}
				if (bold)
				{
					fontStyle |= FontStyle.Bold;
				}
				if (italic)
				{
					fontStyle |= FontStyle.Italic;
				}
				if (strikeout)
				{
					fontStyle |= FontStyle.Strikeout;
				}
				if (underline)
				{
					fontStyle |= FontStyle.Underline;
				}
				this.font.Dispose();
				this.font = null;
				this.font = new Font(name, size, fontStyle);
			}
		}

		/// <summary>
		/// Values outside the TriState enum throw; a cached font is rebuilt only when one exists,
		/// and a font derived later by GetFont gets the flag through UpdateFont.
		/// </summary>
		[Description("Indicates whether the Font object used is bold.")]
		[DefaultValue(TriState.Empty)]
		public TriState FontBold
		{
			get
			{
				return this.fontBold;
			}
			set
			{
				if (!Enum.IsDefined(typeof(TriState), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != this.fontBold)
				{
					this.fontBold = value;
					if (this.font != null)
					{
						this.UpdateFont();
					}
					this.InvalidateCalendar();
				}
			}
		}

		[Description("Indicates whether the Font object used is italic.")]
		[DefaultValue(TriState.Empty)]
		public TriState FontItalic
		{
			get
			{
				return this.fontItalic;
			}
			set
			{
				if (!Enum.IsDefined(typeof(TriState), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != this.fontItalic)
				{
					this.fontItalic = value;
					if (this.font != null)
					{
						this.UpdateFont();
					}
					this.InvalidateCalendar();
				}
			}
		}

		private Brush CreateSolidBrush(Color color)
		{
			return new SolidBrush(color);
		}

		/// <summary>
		/// Angles are 0 for Horizontal, 90 for Vertical, 45 for Diagonal and 225 for
		/// DiagonalBackward. Solid and any other mode give a plain solid brush in color.
		/// </summary>
		private Brush CreateGradientBrush(Color color, Color gradientColor, Rectangle bounds, BackgroundGradientMode mode)
		{
			BackgroundGradientMode backgroundGradientMode = mode;
			Brush result;
			switch (backgroundGradientMode)
			{
			case BackgroundGradientMode.Solid:
				result = new SolidBrush(color);
				break;
			case BackgroundGradientMode.Diagonal:
				result = new LinearGradientBrush(bounds, color, gradientColor, 45f);
				break;
			case BackgroundGradientMode.DiagonalBackward:
				result = new LinearGradientBrush(bounds, color, gradientColor, 225f);
				break;
			case BackgroundGradientMode.Horizontal:
				result = new LinearGradientBrush(bounds, color, gradientColor, 0f);
				break;
			case BackgroundGradientMode.Vertical:
				result = new LinearGradientBrush(bounds, color, gradientColor, 90f);
				break;
			default:
				result = new SolidBrush(color);
				break;
			}
			return result;
		}

		[DefaultValue(TriState.Empty)]
		[Description("Specifies whether the Font object used is underlined.")]
		public TriState FontUnderline
		{
			get
			{
				return this.fontUnderline;
			}
			set
			{
				if (!Enum.IsDefined(typeof(TriState), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != this.fontUnderline)
				{
					this.fontUnderline = value;
					if (this.font != null)
					{
						this.UpdateFont();
					}
					this.InvalidateCalendar();
				}
			}
		}

		[DefaultValue(TriState.Empty)]
		[Description("Specifies whether the Font object used has a horizontal line through the font.")]
		public TriState FontStrikeout
		{
			get
			{
				return this.fontStrikeout;
			}
			set
			{
				if (!Enum.IsDefined(typeof(TriState), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != this.fontStrikeout)
				{
					this.fontStrikeout = value;
					if (this.font != null)
					{
						this.UpdateFont();
					}
					this.InvalidateCalendar();
				}
			}
		}

		/// <summary>
		/// Does nothing unless the owner chain leads to a Calendar.
		/// </summary>
		private void InvalidateCalendar()
		{
			if (this.Calendar != null)
			{
				this.Calendar.Invalidate();
			}
		}

		/// <summary>
		/// After this the font field is null, so the next GetFont call builds a new font from its
		/// argument.
		/// </summary>
		internal void DisposeResources()
		{
			if (this.backBrush != null)
			{
				this.backBrush.Dispose();
				this.backBrush = null;
			}
			if (this.foreBrush != null)
			{
				this.foreBrush.Dispose();
				this.foreBrush = null;
			}
			if (this.font != null)
			{
				this.font.Dispose();
				this.font = null;
			}
		}

		/// <summary>
		/// Read through the getter, so a gradient default from ApplyVisualStyle counts as well.
		/// </summary>
		private bool UsesGradient
		{
			get
			{
				return this.BackgrodunGradientMode != BackgroundGradientMode.Empty && this.BackgrodunGradientMode != BackgroundGradientMode.Solid;
			}
		}

		/// <summary>
		/// Gradient colors are BackColor and BackColorGradient, each blended toward
		/// EffectiveBlendColor by its own effective amount. A gradient is built only for bounds of
		/// positive width and height; otherwise a solid brush is used. The style disposes the
		/// returned brush itself, on the next rebuild or in DisposeResources.
		/// </summary>
		internal Brush GetBackgroundBrush(Rectangle bounds)
		{
			if (this.backBrush == null || this.UsesGradient)
			{
				if (this.backBrush != null)
				{
					this.backBrush.Dispose();
					this.backBrush = null;
				}
				if (this.UsesGradient && bounds.Width > 0 && bounds.Height > 0)
				{
					this.backBrush = this.CreateGradientBrush(this.BlendColors(255, this.EffectiveBlendColor, this.BackColor, this.EffectiveBlend), this.BlendColors(255, this.EffectiveBlendColor, this.BackColorGradient, this.EffectiveBlendGradient), bounds, this.BackgrodunGradientMode);
				}
				else
				{
					if (this.EffectiveBlend != 0f && !this.BackColor.IsEmpty)
					{
						this.backBrush = this.CreateSolidBrush(this.BlendColors(255, this.EffectiveBlendColor, this.BackColor, this.EffectiveBlend));
					}
					else
					{
						this.backBrush = this.CreateSolidBrush(this.BackColor);
					}
				}
			}
			return this.backBrush;
		}

		/// <summary>
		/// Linear mix in which amount is the weight of blendColor; for example, white blended into
		/// (0,0,128) at 0.25 gives (63,63,159) after truncation. If either color is Empty, the
		/// other is returned unchanged with its own alpha.
		/// </summary>
		private Color BlendColors(int alpha, Color blendColor, Color baseColor, float amount)
		{
			Color result;
			if (blendColor == Color.Empty)
			{
				result = baseColor;
			}
			else
			{
				if (baseColor == Color.Empty)
				{
					result = blendColor;
				}
				else
				{
					int red = (int) (blendColor.R * amount + baseColor.R * (1f - amount));
					int green = (int) (blendColor.G * amount + baseColor.G * (1f - amount));
					int blue = (int) (blendColor.B * amount + baseColor.B * (1f - amount));
					result = Color.FromArgb(alpha, red, green, blue);
				}
			}
			return result;
		}

		/// <summary>
		/// Always fully opaque; GetBlendedBackColor passes this to BlendColors.
		/// </summary>
		internal int Alpha
		{
			get
			{
				return 255;
			}
		}

		/// <summary>
		/// The brush is created on the first call only; defaultColor is used when foreColor is
		/// Empty and is ignored once the brush is cached.
		/// </summary>
		internal Brush GetForeBrush(Color defaultColor)
		{
			if (this.foreBrush == null)
			{
				if (this.foreColor != Color.Empty)
				{
					this.foreBrush = new SolidBrush(this.foreColor);
				}
				else
				{
					this.foreBrush = new SolidBrush(defaultColor);
				}
			}
			return this.foreBrush;
		}

		internal PredefinedStyle Predefined
		{
			get
			{
				return this.predefinedStyle;
			}
		}

		/// <summary>
		/// Selected text uses HighlightText and Trailing days use GrayText; every other style has
		/// no default fore color.
		/// </summary>
		private Color DefaultForeColor
		{
			get
			{
				PredefinedStyle predefinedStyle = this.predefinedStyle;
				Color result;
				switch (predefinedStyle)
				{
				case PredefinedStyle.Selected:
					result = SystemColors.HighlightText;
					break;
				default:
					if (predefinedStyle != PredefinedStyle.Trailing)
					{
						result = Color.Empty;
					}
					else
					{
						result = SystemColors.GrayText;
					}
					break;
				}
				return result;
			}
		}

		/// <summary>
		/// Accepts 0 through 1 or exactly -1, which means unset; anything else throws.
		/// </summary>
		[DefaultValue(-1f)]
		[Description("Indicates the percentage of the BlendColor to blend with the BackColor.")]
		public float Blend
		{
			get
			{
				return this.blend;
			}
			set
			{
				if (value < 0f || value > 1f)
				{
					if (value != -1f)
					{
						throw new ArgumentOutOfRangeException();
					}
				}
				if (value != this.blend)
				{
					this.blend = value;
					this.InvalidateCalendar();
				}
			}
		}

		[Description("Indicates the percentage of the BlendColor to blend with the BackColorGradient.")]
		[DefaultValue(-1f)]
		public float BlendGradient
		{
			get
			{
				return this.blendGradient;
			}
			set
			{
				if (value < 0f || value > 1f)
				{
					if (value != -1f)
					{
						throw new ArgumentOutOfRangeException();
					}
				}
				if (value != this.blendGradient)
				{
					this.blendGradient = value;
					this.InvalidateCalendar();
				}
			}
		}

		/// <summary>
		/// Lookup order: an explicit blend; then the calendar's DefaultBlend; then, for a
		/// ControlStyle owner that is not Office2003 and has a hover blend, HoverBlend for Hot or
		/// HoverSelectedBlend for Pressed and Selected; otherwise 0.
		/// </summary>
		internal float EffectiveBlend
		{
			get
			{
				float result;
				if (this.blend == -1f)
				{
					if (this.Calendar != null)
					{
						result = this.Calendar.DefaultBlend;
					}
					else
					{
						if (this.owner != null && this.owner is ControlStyle)
						{
							ControlStyle controlStyle = this.owner as ControlStyle;
							if (controlStyle.GetVisualStyle() != VisualStyle.Office2003 && controlStyle.HasHoverBlend())
							{
								if (this.predefinedStyle == PredefinedStyle.Hot)
								{
									result = controlStyle.HoverBlend;
									return result;
								}
								if (this.predefinedStyle == PredefinedStyle.Pressed || this.predefinedStyle == PredefinedStyle.Selected)
								{
									result = controlStyle.HoverSelectedBlend;
									return result;
								}
							}
						}
						result = 0f;
					}
				}
				else
				{
					result = this.blend;
				}
				return result;
			}
		}

		/// <summary>
		/// Unlike EffectiveBlend, this has no ControlStyle branch, so without a calendar an unset
		/// value gives 0.
		/// </summary>
		internal float EffectiveBlendGradient
		{
			get
			{
				float result;
				if (this.blendGradient == -1f)
				{
					if (this.Calendar != null)
					{
						result = this.Calendar.DefaultBlend;
					}
					else
					{
						result = 0f;
					}
				}
				else
				{
					result = this.blendGradient;
				}
				return result;
			}
		}

		/// <summary>
		/// Order is the calendar's BlendColor, then the ControlStyle owner's HoverBlendColor, then
		/// SystemColors.Window.
		/// </summary>
		internal Color EffectiveBlendColor
		{
			get
			{
				Color result;
				if (this.Calendar != null)
				{
					result = this.Calendar.BlendColor;
				}
				else
				{
					if (this.OwnerControlStyle != null)
					{
						result = this.OwnerControlStyle.HoverBlendColor;
					}
					else
					{
						result = SystemColors.Window;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the back color as it is when it is Empty and no blend applies. An Empty back
		/// color with a non-zero blend yields the blend color itself, because BlendColors returns
		/// the non-empty side.
		/// </summary>
		internal Color GetBlendedBackColor()
		{
			Color result;
			if (this.BackColor.IsEmpty && this.EffectiveBlend == 0f)
			{
				result = this.BackColor;
			}
			else
			{
				Color backColor = this.BlendColors(this.Alpha, this.EffectiveBlendColor, this.BackColor, this.EffectiveBlend);
				result = backColor;
			}
			return result;
		}

		private ControlStyle OwnerControlStyle
		{
			get
			{
				ControlStyle result;
				if (this.owner != null && this.owner is ControlStyle)
				{
					result = (this.owner as ControlStyle);
				}
				else
				{
					result = null;
				}
				return result;
			}
		}

		/// <summary>
		/// All three defaults are cleared first, so switching visual style leaves no values from
		/// the previous one. Only the predefined styles named in the switches get defaults;
		/// Trailing and all others stay empty.
		/// </summary>
		internal void ApplyVisualStyle(VisualStyle visualStyle)
		{
			this.defaultBackColor = Color.Empty;
			this.defaultBackColorGradient = Color.Empty;
			this.defaultGradientMode = BackgroundGradientMode.Empty;
			if (visualStyle == VisualStyle.Office2003)
			{
				PredefinedStyle predefinedStyle = this.predefinedStyle;
				switch (predefinedStyle)
				{
				case PredefinedStyle.Header:
				case PredefinedStyle.Button:
					// Header and button parts get a vertical gradient from a lightened control
					// color down to SystemColors.Control.
					this.defaultBackColor = CalendarUtils.BlendColors(SystemColors.Control, SystemColors.Window, 0.25f);
					this.defaultBackColorGradient = SystemColors.Control;
					this.defaultGradientMode = BackgroundGradientMode.Vertical;
					return;
				case PredefinedStyle.Hot:
				{
					Color color = CalendarUtils.BlendColors(SystemColors.Control, SystemColors.Highlight, 0.1f);
					Color color2 = CalendarUtils.BlendColors(color, SystemColors.Window, 0.33f);
					// Brightness is the channel average scaled to 0..1. At 0.85 or above the base
					// is darkened toward black with weight 1 - (brightness - 0.45); for example,
					// brightness 0.9 passes 0.55.
					float brightness = (color2.R + color2.G + color2.B) / 3f / 255f;
					if (brightness >= 0.85f)
					{
						float num2 = brightness - 0.45f;
						this.defaultBackColor = CalendarUtils.BlendColors(CalendarUtils.BlendColors(color, Color.Black, 1f - num2), SystemColors.Window, 0.33f);
					}
					else
					{
						this.defaultBackColor = color2;
					}
					this.defaultGradientMode = BackgroundGradientMode.Solid;
					return;
				}
				case PredefinedStyle.Selected:
				case PredefinedStyle.Pressed:
					this.defaultBackColor = CalendarUtils.BlendColors(SystemColors.Highlight, SystemColors.Window, 0.5f);
					this.defaultGradientMode = BackgroundGradientMode.Solid;
					return;
				case PredefinedStyle.Trailing:
					break;
				default:
					return;
				}
			}
			else
			{
				PredefinedStyle predefinedStyle = this.predefinedStyle;
				switch (predefinedStyle)
				{
				case PredefinedStyle.Header:
				case PredefinedStyle.Button:
					// Outside Office2003 a ControlStyle owner's colors take precedence over system
					// colors, and header and button parts get no default gradient mode.
					if (this.OwnerControlStyle != null)
					{
						this.defaultBackColor = this.OwnerControlStyle.ControlColor;
					}
					else
					{
						this.defaultBackColor = SystemColors.Control;
					}
					break;
				case PredefinedStyle.Hot:
					if (this.OwnerControlStyle != null)
					{
						this.defaultBackColor = this.OwnerControlStyle.HoverBaseColor;
					}
					else
					{
						this.defaultBackColor = SystemColors.Highlight;
					}
					this.defaultGradientMode = BackgroundGradientMode.Solid;
					break;
				case PredefinedStyle.Selected:
				case PredefinedStyle.Pressed:
					if (this.OwnerControlStyle != null)
					{
						this.defaultBackColor = this.OwnerControlStyle.HoverBaseColor;
					}
					else
					{
						this.defaultBackColor = SystemColors.Highlight;
					}
					this.defaultGradientMode = BackgroundGradientMode.Solid;
					break;
				}
			}
		}
	}
}
