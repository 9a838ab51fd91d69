/*
 * Holds a set of optional text and background appearance settings in which every field has an
 * "unset" sentinel, so one style can be layered over another with a(), which copies the receiver
 * and overwrites only what the second style sets. Property setters validate their input and then
 * call OnPropertyChanged, which keeps the cached isEmpty flag current and notifies the owner. At
 * draw time, hbi turns the font overrides into a concrete Font based on a caller's font. The
 * background and foreground brushes are built on demand and stay cached until hbh disposes them.
 * Layout persistence writes only the fields that are set and reads missing ones back as their
 * sentinels.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Internal;
using Janus.Windows.UI.Design;

namespace Janus.Windows.UI
{
	/// <summary>
	/// ExpandableObjectConverter lets a property grid show the style as an expandable node with its
	/// own sub-properties.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class UIFormatStyle : IJanusXmlLayoutsSupport, IJanusFormatStyle
	{
		#region Internal members.
		/// <summary>
		/// Receives PropertyChange calls from OnPropertyChanged. It is null for styles made with
		/// the public constructor or by copying, and such styles notify nobody.
		/// </summary>
		internal IFormatStyleOwner owner;

		internal object Owner
		{
			get { return this.owner; }
		}
		#endregion

		#region Constructors.
		public UIFormatStyle()
		{
		}

		/// <summary>
		/// Reset assigns fields directly, so constructing with an owner does not call
		/// PropertyChange.
		/// </summary>
		internal UIFormatStyle(IFormatStyleOwner owner)
		{
			this.owner = owner;
			this.Reset();
		}
		#endregion

		#region Serialization.

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		/// <summary>
		/// Every field is assigned, and each absent key falls back to the same sentinel Reset uses,
		/// so a stored layout replaces the current values instead of merging into them.
		/// fontScaleFactor, the owner and the cached brushes are left untouched, no PropertyChange
		/// is raised, and isEmpty is recomputed at the end from the loaded fields.
		/// </summary>
		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
		{
			this.alpha = (int)JanusLayoutReader.GetPropertyValue(info, Key._Alpha4, typeof(int), -1);
			this.backColor = (Color)JanusLayoutReader.GetPropertyValue(info, Key._BackColor, typeof(Color), Color.Empty);
			this.backColorAlpha = (AlphaMode)JanusLayoutReader.GetPropertyValue(info, Key._BackColorAlphaMode, typeof(AlphaMode), AlphaMode.Empty); ;
			this.backgroundImage = (Image)JanusLayoutReader.GetPropertyValue(info, Key._BackgroundImage, typeof(Image), null);
			this.backgroundImageDrawMode = (BackgroundImageDrawMode)JanusLayoutReader.GetPropertyValue(info, Key._BackgroundImageDrawMode, typeof(BackgroundImageDrawMode), BackgroundImageDrawMode.Empty);
			this.font = (Font)JanusLayoutReader.GetPropertyValue(info, Key._Font, typeof(Font), null);
			// A font read from the layout counts as supplied rather than derived, so Serialize
			// writes it back and hbh does not dispose it.
			if (this.font != null)
				this.createdFont = true;
			this.fontBold = (TriState)JanusLayoutReader.GetPropertyValue(info, Key._FontBold, typeof(TriState), TriState.Empty);
			this.fontItalic = (TriState)JanusLayoutReader.GetPropertyValue(info, Key._FontItalic, typeof(TriState), TriState.Empty);
			this.fontName = (string)JanusLayoutReader.GetPropertyValue(info, Key._FontName, typeof(string), string.Empty);
			this.fontSize = (float)JanusLayoutReader.GetPropertyValue(info, Key._FontSize, typeof(float), 0f);
			this.fontStrikeout = (TriState)JanusLayoutReader.GetPropertyValue(info, Key._FontStrikeout, typeof(TriState), TriState.Empty);
			this.fontUnderline = (TriState)JanusLayoutReader.GetPropertyValue(info, Key._FontUnderline, typeof(TriState), TriState.Empty);
			this.foreColor = (Color)JanusLayoutReader.GetPropertyValue(info, Key._ForeColor, typeof(Color), Color.Empty);
			this.foreColorAlpha = (AlphaMode)JanusLayoutReader.GetPropertyValue(info, Key._ForeColorAlphaMode, typeof(AlphaMode), AlphaMode.Empty); ;
			this.blend = (float)JanusLayoutReader.GetPropertyValue(info, Key._Blend, typeof(float), -1f);
			this.blendGradient = (float)JanusLayoutReader.GetPropertyValue(info, Key._BlendGradient, typeof(float), -1f);
			this.backColorGradient = (Color)JanusLayoutReader.GetPropertyValue(info, Key._BackColorGradient, typeof(Color), Color.Empty);
			this.backgroundGradientMode = (BackgroundGradientMode)JanusLayoutReader.GetPropertyValue(info, Key._BackgroundGradientMode, typeof(BackgroundGradientMode), BackgroundGradientMode.Empty);
			this.isEmpty = this.GetIsEmpty();
		}

		/// <summary>
		/// Each value is written only when it differs from its sentinel, which matches the defaults
		/// Deserialize substitutes, so an untouched style writes nothing and a round trip restores
		/// the same values.
		/// </summary>
		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
		{
			if (this.alpha != -1)
				info.AddValue(Key._Alpha4, this.alpha);

			if (this.backColor != Color.Empty)
				info.AddValue(Key._BackColor, this.backColor);

			if (this.backColorAlpha != AlphaMode.Empty)
				info.AddValue(Key._BackColorAlphaMode, this.backColorAlpha);

			if (this.backgroundImage != null)
				info.AddValue(Key._BackgroundImage, this.backgroundImage);

			if (this.backgroundImageDrawMode != BackgroundImageDrawMode.Empty)
				info.AddValue(Key._BackgroundImageDrawMode, this.backgroundImageDrawMode);

			// A font that hbi derived from a base font has createdFont false and is left out,
			// because it can be rebuilt from the individual font overrides.
			if (this.font != null && this.createdFont)
				info.AddValue(Key._Font, this.font);

			if (this.fontBold != TriState.Empty)
				info.AddValue(Key._FontBold, this.fontBold);

			if (this.fontItalic != TriState.Empty)
				info.AddValue(Key._FontItalic, this.fontItalic);

			if (this.fontName != string.Empty)
				info.AddValue(Key._FontName, this.fontName);

			if (this.fontSize != 0f)
				info.AddValue(Key._FontSize, this.fontSize);

			if (this.fontStrikeout != TriState.Empty)
				info.AddValue(Key._FontStrikeout, this.fontStrikeout);

			if (this.fontUnderline != TriState.Empty)
				info.AddValue(Key._FontUnderline, this.fontUnderline);

			if (this.foreColor != Color.Empty)
				info.AddValue(Key._ForeColor, this.foreColor);

			if (this.foreColorAlpha != AlphaMode.Empty)
				info.AddValue(Key._ForeColorAlphaMode, this.foreColorAlpha);

			if (this.blend != -1f)
				info.AddValue(Key._Blend, this.blend);

			if (this.blendGradient != -1f)
				info.AddValue(Key._BlendGradient, this.blendGradient);

			if (this.backColorGradient != Color.Empty)
				info.AddValue(Key._BackColorGradient, this.backColorGradient);

			if (this.backgroundGradientMode != BackgroundGradientMode.Empty)
				info.AddValue(Key._BackgroundGradientMode, this.backgroundGradientMode);
		}
		#endregion

		/// <summary>
		/// Fields are assigned directly, so no PropertyChange is raised and the cached isEmpty flag
		/// keeps its previous value; fontScaleFactor returns to 1 along with the sentinels.
		/// </summary>
		public void Reset()
		{
			this.alpha = -1;
			this.backColor = Color.Empty;
			this.backColorAlpha = AlphaMode.Empty;
			this.backgroundImage = null;
			this.backgroundImageDrawMode = BackgroundImageDrawMode.Empty;
			this.font = null;
			this.fontBold = TriState.Empty;
			this.fontItalic = TriState.Empty;
			this.fontName = string.Empty;
			this.fontSize = 0;
			this.fontStrikeout = TriState.Empty;
			this.fontUnderline = TriState.Empty;
			this.foreColor = Color.Empty;
			this.foreColorAlpha = AlphaMode.Empty;
			this.fontScaleFactor = 1f;
			this.blend = -1f;
			this.blendGradient = -1f;
			this.backColorGradient = Color.Empty;
			this.backgroundGradientMode = BackgroundGradientMode.Empty;
		}

		/// <summary>
		/// Cached result of GetIsEmpty, maintained incrementally by OnPropertyChanged and checked
		/// by a() to return early for an empty overlay.
		/// </summary>
		internal bool IsEmpty
		{
			get { return this.isEmpty; }
		}

		/// <summary>
		/// Scans every setting against its sentinel and returns false at the first one that is set.
		/// fontScaleFactor is not part of the test, so a style whose only setting is a scale factor
		/// still counts as empty.
		/// </summary>
		internal bool GetIsEmpty()
		{
			if (this.alpha != -1)
				return false;

			if (!this.BackColor.IsEmpty)
				return false;

			if (this.backColorAlpha != AlphaMode.Empty)
				return false;

			if (this.backgroundImage != null)
				return false;

			if (this.backgroundImageDrawMode != BackgroundImageDrawMode.Empty)
				return false;

			if (this.font != null)
				return false;

			if (this.FontBold != TriState.Empty)
				return false;

			if (this.fontItalic != TriState.Empty)
				return false;

			if (this.fontName != string.Empty)
				return false;

			if (this.fontSize != 0)
				return false;

			if (this.fontStrikeout != TriState.Empty)
				return false;

			if (this.fontUnderline != TriState.Empty)
				return false;

			if (!this.ForeColor.IsEmpty)
				return false;

			if (this.foreColorAlpha != AlphaMode.Empty)
				return false;

			if (this.Blend != -1)
				return false;

			if (this.BlendGradient != -1)
				return false;

			if (!this.BackColorGradient.IsEmpty)
				return false;

			if (this.BackgroundGradientMode != BackgroundGradientMode.Empty)
				return false;

			return true;
		}

		/// <summary>
		/// Copies every setting except the owner, useDisabledColors and the cached brushes, so the
		/// copy raises no notifications and builds its own brushes. The background image object is
		/// shared by reference, while an explicit font is cloned so that disposing one style's font
		/// leaves the other intact.
		/// </summary>
		internal UIFormatStyle(UIFormatStyle formatStyle)
		{
			this.alpha = formatStyle.Alpha;
			this.backColor = formatStyle.BackColor;
			this.backColorAlpha = formatStyle.BackColorAlphaMode;

			this.backgroundImage = formatStyle.backgroundImage;
			this.backgroundImageDrawMode = formatStyle.backgroundImageDrawMode;

			// When the source holds an explicit font, the copy keeps a clone of that font, clears
			// the individual font overrides and marks the clone as supplied, so hbh will not
			// dispose it.
			if (formatStyle.font != null)
			{
				this.font = (Font)formatStyle.font.Clone();
				this.fontBold = TriState.Empty;
				this.fontItalic = TriState.Empty;
				this.fontSize = 0;
				this.fontName = string.Empty;
				this.fontStrikeout = TriState.Empty;
				this.fontUnderline = TriState.Empty;
				this.createdFont = true;
			}
			else
			{
				this.font = null;
				this.fontBold = formatStyle.FontBold;
				this.fontItalic = formatStyle.fontItalic;
				this.fontName = formatStyle.fontName;
				this.fontSize = formatStyle.fontSize;
				this.fontStrikeout = formatStyle.fontStrikeout;
				this.fontUnderline = formatStyle.fontUnderline;
			}

			this.foreColor = formatStyle.ForeColor;
			this.foreColorAlpha = formatStyle.foreColorAlpha;

			this.fontScaleFactor = formatStyle.fontScaleFactor;
			this.blend = formatStyle.Blend;
			this.blendGradient = formatStyle.BlendGradient;
			this.backColorGradient = formatStyle.BackColorGradient;
			this.backgroundGradientMode = formatStyle.BackgroundGradientMode;
			// isEmpty is copied rather than recomputed, so the copy reports the same emptiness as
			// its source.
			this.isEmpty = formatStyle.isEmpty;
		}

		/// <summary>
		/// Accepts values from 0 to 1 inclusive and throws for anything else. If a font is already
		/// held, HandleFont rebuilds it at the scaled size; fonts built later by hbi or ComputeFont
		/// apply the factor themselves.
		/// </summary>
		internal float FontScaleFactor
		{
			get { return this.fontScaleFactor; }
			set
			{
				if (value < 0 || value > 1)
					throw new ArgumentOutOfRangeException();
				this.fontScaleFactor = value;
				if (this.font != null)
					this.HandleFont(this.font);
			}
		}

		/// <summary>
		/// Works on a copy and fills in only the alpha and the two alpha modes that are still
		/// unset, using the supplied fallbacks; values already set in this style are kept.
		/// </summary>
		internal UIFormatStyle ResolveFromOthers(int alpha, AlphaMode backColorAlpha, AlphaMode foreColorAlpha)
		{
			UIFormatStyle resolved = new UIFormatStyle(this);
			if (resolved.alpha == -1)
				resolved.alpha = alpha;
			if (resolved.backColorAlpha == AlphaMode.Empty)
				resolved.backColorAlpha = backColorAlpha;
			if (resolved.foreColorAlpha == AlphaMode.Empty)
				resolved.foreColorAlpha = foreColorAlpha;

			return resolved;
		}

		/// <summary>
		///    Returns a copy of this UIFormatStyle with the properties that are set
		///    in the supplied UIFormatStyle applied over it.
		/// </summary>
		internal UIFormatStyle a(UIFormatStyle secondary, bool doNotResolveAlpha)
		{
			// When there is nothing to overlay, the receiver itself is returned, not a copy, so
			// callers must not modify the result expecting it to be independent.
			if (secondary == null || secondary.IsEmpty)
				return this;

			// Working on a copy leaves both this style and secondary unmodified.
			UIFormatStyle resolved = new UIFormatStyle(this);

			// Resolve the fontScaleFactor
			if (secondary.fontScaleFactor != 1.0f)
				resolved.fontScaleFactor = secondary.fontScaleFactor; 


			// With doNotResolveAlpha set, all background settings (alpha, back color and its alpha
			// mode, image and draw mode, blends, gradient) stay as they are in this style, while
			// foreground and font settings below are merged either way. Example: this style has
			// BackColor White and FontBold True, and secondary has BackColor Blue, ForeColor Red
			// and FontBold False. With the flag false the result is Blue/Red/not bold; with it
			// true the result is White/Red/not bold.
			if (!doNotResolveAlpha)
			{

				if (secondary.alpha != -1)
					resolved.alpha = secondary.alpha;
				if (!secondary.backColor.IsEmpty)
					resolved.backColor = secondary.backColor;
				if (secondary.backColorAlpha != AlphaMode.Empty)
					resolved.backColorAlpha = secondary.backColorAlpha;
				
				if (secondary.backgroundImage != null)
					resolved.backgroundImage = secondary.backgroundImage;
				if (secondary.backgroundImageDrawMode != BackgroundImageDrawMode.Empty)
					resolved.backgroundImageDrawMode = secondary.backgroundImageDrawMode;
				
				if (secondary.blend != -1)
					resolved.blend = secondary.blend;
				if (secondary.blendGradient != -1)
					resolved.blendGradient = secondary.blendGradient;
				if (secondary.backColorGradient != Color.Empty)
					resolved.backColorGradient = secondary.backColorGradient;
				if (secondary.backgroundGradientMode != BackgroundGradientMode.Empty)
					resolved.backgroundGradientMode = secondary.backgroundGradientMode;
			}

			if (!secondary.foreColor.IsEmpty)
				resolved.foreColor = secondary.foreColor;
			if (secondary.foreColorAlpha != AlphaMode.Empty)
				resolved.foreColorAlpha = secondary.foreColorAlpha;

			// An explicit font in secondary wins outright and is cloned so the result owns its
			// copy; otherwise the individual overrides are layered one at a time.
			if (secondary.font != null)
			{
				resolved.font = (Font)secondary.font.Clone();
				resolved.createdFont = true;
			}
			else
			{
				if (secondary.fontBold != TriState.Empty)
					resolved.fontBold = secondary.fontBold;
				if (secondary.fontItalic != TriState.Empty)
					resolved.fontItalic = secondary.fontItalic;
				if (secondary.fontName != string.Empty)
					resolved.fontName = secondary.fontName;
				if (secondary.fontSize != 0f)
					resolved.fontSize = secondary.fontSize;
				if (secondary.fontStrikeout != TriState.Empty)
					resolved.fontStrikeout = secondary.fontStrikeout;
				if (secondary.fontUnderline != TriState.Empty)
					resolved.fontUnderline = secondary.fontUnderline;

				// If the result carries an explicit font inherited from this style, it is rebuilt
				// so the newly layered overrides apply to it. Without a font, the overrides wait
				// for hbi.
				if (resolved.font != null)
					resolved.ComputeFont();
			}


			// secondary is known to be non-empty at this point, so the result is always marked
			// non-empty.
			if (!secondary.isEmpty)
				resolved.isEmpty = false;


			return resolved;
		}

		/// <summary>
		/// Overlay that includes the alpha and background settings.
		/// </summary>
		internal UIFormatStyle a(UIFormatStyle secondary)
		{
			return this.a(secondary, false);
		}

		/// <summary>
		/// -1 means unset; values from 0 to 255 are stored and passed to the brush builders along
		/// with the alpha modes. Only an actual change calls OnPropertyChanged, with resolveIsEmpty
		/// true when the value goes back to -1.
		/// </summary>
		[DefaultValue(-1)]
		[Description("Represents the alpha component that will be applied to the colors in the FormatStyle.")]
		public int Alpha
		{
			get { return this.alpha; }
			set
			{
				if (value < -1 || value > 255)
					throw new ArgumentOutOfRangeException();

				if (value != this.alpha)
				{
					this.alpha = value;
					this.OnPropertyChanged((value == -1));
				}
			}
		}

		/// <summary>
		/// The Reset and ShouldSerialize pairs follow the designer naming convention, so a property
		/// grid can restore each value and code serialization can skip values that are at their
		/// sentinel.
		/// </summary>
		public void ResetAlpha()
		{
			this.Alpha = -1;
		}

		public bool ShouldSerializeAlpha()
		{
			return this.alpha != -1;
		}

		[Description("Represents the background color of the UIFormatStyle.")]
		public Color BackColor
		{
			get { return this.backColor; }
			set
			{
				if (value != this.backColor)
				{
					this.backColor = value;
					this.OnPropertyChanged(value.IsEmpty);
				}
			}
		}

		/// <summary>
		/// Effective back color: with a nonzero blend, the window color is mixed into BackColor by
		/// that fraction; otherwise BackColor is returned unchanged, or Color.Empty when unset.
		/// With a white window color, Blend 0.25 and BackColor (0,0,128) give (64,64,160).
		/// </summary>
		internal Color a()
		{
			if (this.ComputedBlend() != 0f)
			{
				if (!BackColor.IsEmpty)
					return this.GetBlendedColor(
						this.ComputedWindowColor(),
						BackColor,
						this.ComputedBlend());
			}

			if (!BackColor.IsEmpty)
				return BackColor;

			return Color.Empty;
		}

		/// <summary>
		/// Works like a() for the gradient end color, except that an unset gradient color falls
		/// back to SystemColors.Window instead of Color.Empty.
		/// </summary>
		internal Color b()
		{
			if (this.ComputedBlendGradient() != 0f)
			{
				if (!BackColorGradient.IsEmpty)
					return this.GetBlendedColor(
						this.ComputedWindowColor(),
						BackColorGradient,
						this.ComputedBlendGradient());
			}

			if (!BackColorGradient.IsEmpty)
				return BackColorGradient;

			return SystemColors.Window;
		}

		[Description("Represents the background color used in a linear gradient pattern.")]
		public Color BackColorGradient
		{
			get { return this.backColorGradient; }
			set
			{
				if (value != this.backColorGradient)
				{
					this.backColorGradient = value;
					this.OnPropertyChanged(value.IsEmpty);
				}
			}
		}

		public void ResetBackColorGradient()
		{
			this.BackColorGradient = Color.Empty;
		}

		public bool ShouldSerializeBackColorGradient()
		{
			return !this.backColorGradient.IsEmpty;
		}

		/// <summary>
		/// Both Empty and Solid mean no gradient (see GradientActive); any other mode makes
		/// a(Rectangle) build a gradient brush.
		/// </summary>
		[Description("Specifies if a linear gradient will be applied and its direction.")]
		public BackgroundGradientMode BackgroundGradientMode
		{
			get { return this.backgroundGradientMode; }
			set
			{
				if (this.backgroundGradientMode != value)
				{
					this.backgroundGradientMode = value;
					this.OnPropertyChanged(value == BackgroundGradientMode.Empty);
				}
			}
		}

		public bool ShouldSerializeBackgroundGradientMode()
		{
			return (this.backgroundGradientMode != BackgroundGradientMode.Empty);
		}

		public void ResetBackgroundGradientMode()
		{
			this.BackgroundGradientMode = BackgroundGradientMode.Empty;
		}

		public void ResetBackColor()
		{
			this.BackColor = Color.Empty;
		}

		public bool ShouldSerializeBackColor()
		{
			return !this.backColor.IsEmpty;
		}

		/// <summary>
		/// Values that are not defined AlphaMode members throw InvalidEnumArgumentException before
		/// any comparison is made.
		/// </summary>
		[DefaultValue(AlphaMode.Empty)]
		[Description("Determines how alpha should be combined with the background color.")]
		public AlphaMode BackColorAlphaMode
		{
			get { return this.backColorAlpha; }
			set
			{
				if (!Enum.IsDefined(typeof(AlphaMode), value))
					throw new InvalidEnumArgumentException();

				if (value != this.backColorAlpha)
				{
					this.backColorAlpha = value;
					this.OnPropertyChanged(value == AlphaMode.Empty);
				}
			}
		}

		public void ResetBackColorAlphaMode()
		{
			this.BackColorAlphaMode = AlphaMode.Empty;
		}

		public bool ShouldSerializeBackColorAlphaMode()
		{
			return (this.backColorAlpha != AlphaMode.Empty);
		}

		[Description("Specifies the foreground color of the UIFormatStyle.")]
		public Color ForeColor
		{
			get { return this.foreColor; }
			set
			{
				if (value != this.foreColor)
				{
					this.foreColor = value;
					this.OnPropertyChanged(this.foreColor.IsEmpty);
				}
			}
		}

		public void ResetForeColor()
		{
			this.ForeColor = Color.Empty;
		}

		public bool ShouldSerializeForeColor()
		{
			return !this.foreColor.IsEmpty;
		}

		[DefaultValue(AlphaMode.Empty)]
		[Description("Determines how Alpha should be combined with the foreground color.")]
		public AlphaMode ForeColorAlphaMode
		{
			get { return this.foreColorAlpha; }
			set
			{
				if (!Enum.IsDefined(typeof(AlphaMode), value))
					throw new InvalidEnumArgumentException();

				if (value != this.foreColorAlpha)
				{
					this.foreColorAlpha = value;
					this.OnPropertyChanged(this.foreColorAlpha == AlphaMode.Empty);
				}
			}
		}

		/// <summary>
		/// Assigning a font marks it as supplied, so Serialize writes it and hbh keeps it;
		/// assigning null clears that mark. The font is stored as given, and the individual
		/// overrides reach it only when a tri-state setter or a() calls ComputeFont.
		/// </summary>
		[Description("Represent the font used to draw a text.")]
		[DefaultValue(null)]
		public Font Font
		{
			get { return this.font; }
			set
			{
				if (value != this.font)
				{
					this.font = value;
					this.createdFont = (value != null);
					this.OnPropertyChanged(!this.createdFont);
				}
			}
		}

		/// <summary>
		/// At factor 1 the font is kept as it is; otherwise a new font built from only the family
		/// and the scaled size replaces it, so 12pt at 0.75 becomes 9pt.
		/// </summary>
		private void HandleFont(Font font)
		{
			if (this.fontScaleFactor == 1f)
				this.font = font;
			else
				this.font = new Font(font.FontFamily, font.Size * this.fontScaleFactor);
		}

		/// <summary>
		/// Returns the font to draw with, given the font the caller would otherwise use. An
		/// explicit or previously derived font wins. With no overrides and no scaling, baseFont
		/// itself is returned and nothing is cached. Otherwise, a clone of baseFont is rebuilt by
		/// ComputeFont and cached with createdFont false, so later calls return it regardless of
		/// baseFont until hbh disposes it.
		/// </summary>
		internal Font hbi(Font baseFont)
		{
			if (this.font != null)
				return this.font;

			if (this.fontBold == TriState.Empty &&
				this.fontItalic == TriState.Empty &&
				this.fontName.Length <= 0 &&
				this.fontSize == 0 &&
				this.fontStrikeout == TriState.Empty &&
				this.fontUnderline == TriState.Empty)
			{
				if (this.fontScaleFactor == 1f)
					return baseFont;

				// The clone serves only as a template: ComputeFont reads its name, size and style,
				// then disposes it and replaces it.
				this.font = (Font)baseFont.Clone();
				this.ComputeFont();   // This will take into account the scale factor.
				return this.font;
			}

			this.font = (Font)baseFont.Clone();
			this.ComputeFont();
			return this.font;
		}

		[DefaultValue(null)]
		[Editor(typeof(Janus.Windows.UI.Design.ImageEditor), typeof(UITypeEditor))]
		[Description("Represent the background image")]
		public Image BackgroundImage
		{
			get { return this.backgroundImage; }
			set
			{
				if (this.backgroundImage != value)
				{
					this.backgroundImage = value;
					this.OnPropertyChanged(value == null);
				}
			}
		}


		[DefaultValue(BackgroundImageDrawMode.Empty)]
		[Description("Determines how the background image is drawn.")]
		public BackgroundImageDrawMode BackgroundImageDrawMode
		{
			get { return this.backgroundImageDrawMode; }
			set
			{
				if (!Enum.IsDefined(typeof(BackgroundImageDrawMode), value))
					throw new InvalidEnumArgumentException();

				if (value != this.backgroundImageDrawMode)
				{
					this.backgroundImageDrawMode = value;
					this.OnPropertyChanged(value == BackgroundImageDrawMode.Empty);
				}
			}
		}

		/// <summary>
		/// Takes the name and point size from the current font unless fontName or a positive
		/// fontSize overrides them. Each style flag comes from the current font when its TriState
		/// is Empty and from the TriState otherwise, and the size is then multiplied by
		/// fontScaleFactor. Example: an 8pt regular font with FontBold True, FontSize 10 and factor
		/// 0.5 becomes a 5pt bold font with the same name.
		/// </summary>
		private void ComputeFont()
		{
			if (this.font == null)
				return;

			string fontName = this.font.Name;
			float fontSize = this.font.SizeInPoints;
			FontStyle fontStyle = 0;

			if (this.fontName != null && this.fontName.Length > 0)
				fontName = this.fontName;

			if (this.fontSize > 0)
				fontSize = this.fontSize;

			bool bold =
				(this.FontBold == TriState.Empty) ? font.Bold :
				(this.FontBold == TriState.False) ? false : true;

			bool italic = (fontItalic == TriState.Empty) ? font.Italic :
				(fontItalic == TriState.False) ? false : true;

			bool strikeout = (fontStrikeout == TriState.Empty) ? font.Strikeout :
				(fontStrikeout == TriState.False) ? false : true;

			bool underline = (fontUnderline == TriState.Empty) ? font.Underline :
				(fontUnderline == TriState.False) ? false : true;

			if (bold)
				fontStyle |= FontStyle.Bold;
			if (italic)
				fontStyle |= FontStyle.Italic;
			if (strikeout)
				fontStyle |= FontStyle.Strikeout;
			if (underline)
				fontStyle |= FontStyle.Underline;

			if (this.fontScaleFactor != 1f)
				fontSize = fontSize * this.fontScaleFactor;

			// The previous font is disposed before it is replaced, so a caller still holding that
			// Font from hbi or the Font property must not use it afterwards.
			this.font.Dispose();
			this.font = null;
			this.font = new Font(fontName, fontSize, fontStyle);
		}

		[Description("Indicate whether the Font object used is bold.")]
		[DefaultValue(TriState.Empty)]
		public TriState FontBold
		{
			get { return this.fontBold; }
			set
			{
				if (!Enum.IsDefined(typeof(TriState), value))
					throw new InvalidEnumArgumentException();

				if (value != fontBold)
				{
					this.fontBold = value;
					// A held font is rebuilt immediately, so it reflects the new value before the
					// owner is notified; the same applies to the other three tri-state setters.
					if (this.font != null) this.ComputeFont();
					this.OnPropertyChanged(value == TriState.Empty);
				}
			}
		}

		[DefaultValue(TriState.Empty)]
		[Description("Indicates whether the Font object used is italic.")]
		public TriState FontItalic
		{
			get { return this.fontItalic; }
			set
			{
				if (!Enum.IsDefined(typeof(TriState), value))
					throw new InvalidEnumArgumentException();

				if (value != this.fontItalic)
				{
					this.fontItalic = value;
					if (this.font != null) this.ComputeFont();
					this.OnPropertyChanged(value == TriState.Empty);
				}
			}
		}

		[DefaultValue(TriState.Empty)]
		[Description("Indicates whether the Font object used is underline")]
		public TriState FontUnderline
		{
			get { return this.fontUnderline; }
			set
			{
				if (!Enum.IsDefined(typeof(TriState), value))
					throw new InvalidEnumArgumentException();

				if (value != this.fontUnderline)
				{
					this.fontUnderline = value;
					if (this.font != null) this.ComputeFont();
					this.OnPropertyChanged(this.fontUnderline == TriState.Empty);
				}
			}
		}

		[DefaultValue(TriState.Empty)]
		[Description("Indicates whether the Font object used has a horizontal line through the font.")]
		public TriState FontStrikeout
		{
			get { return this.fontStrikeout; }
			set
			{
				if (!Enum.IsDefined(typeof(TriState), value))
					throw new InvalidEnumArgumentException();

				if (value != this.fontStrikeout)
				{
					this.fontStrikeout = value;
					if (this.font != null) this.ComputeFont();
					this.OnPropertyChanged(value == TriState.Empty);
				}
			}
		}

		/// <summary>
		/// Unlike the tri-state setters, a name change does not rebuild a held font; the new name
		/// is used at the next ComputeFont.
		/// </summary>
		[DefaultValue("")]
		public string FontName
		{
			get { return this.fontName; }
			set
			{
				if (value != this.fontName)
				{
					this.fontName = value;
					this.OnPropertyChanged(this.fontName.Length == 0);
				}
			}
		}

		/// <summary>
		/// Negative sizes throw, and 0 means unset. As with FontName, a held font is not rebuilt
		/// here.
		/// </summary>
		[DefaultValue(0f)]
		public float FontSize
		{
			get { return this.fontSize; }
			set
			{
				if (value < 0f)
					throw new ArgumentOutOfRangeException();

				if (value != this.fontSize)
				{
					this.fontSize = value;
					this.OnPropertyChanged(value == 0f);
				}
			}

		}

		/// <summary>
		/// resolveIsEmpty is true when the property was just cleared to its sentinel. Setting a
		/// value makes the style non-empty at once, while clearing one can only turn a non-empty
		/// style empty, so the full GetIsEmpty scan runs only in that case. The owner is told only
		/// after isEmpty is current.
		/// </summary>
		private void OnPropertyChanged(bool resolveIsEmpty)
		{
			if (resolveIsEmpty == false)
				this.isEmpty = false;
			else if (this.isEmpty == false)
				this.isEmpty = this.GetIsEmpty();

			if (this.owner != null)
				this.owner.PropertyChange();
		}

		/// <summary>
		/// Drops the cached brushes, so the next a(Rectangle) or ComputedForegroundBrush call
		/// rebuilds them from the current settings. The font is disposed only when hbi derived it
		/// (createdFont false); a supplied font is kept. Property setters never clear these caches
		/// themselves.
		/// </summary>
		internal void hbh()
		{
			if (this.lastBackgroundColor != null)
			{
				this.lastBackgroundColor.Dispose();
				this.lastBackgroundColor = null;
			}

			if (this.lastForegroundColor != null)
			{
				this.lastForegroundColor.Dispose();
				this.lastForegroundColor = null;
			}

			if (this.font != null && !this.createdFont)
			{
				this.font.Dispose();
				this.font = null;
			}
		}

		private bool GradientActive
		{
			get
			{
				if (this.BackgroundGradientMode == BackgroundGradientMode.Empty ||
					this.BackgroundGradientMode == BackgroundGradientMode.Solid)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Returns the background brush. A solid brush is built once and reused until hbh clears
		/// it; a gradient brush depends on bounds, so it is disposed and rebuilt on every call. The
		/// rectangle grows one pixel to the left and top, so (10,10,100,20) becomes (9,9,101,21).
		/// When the grown width or height is not positive, no gradient brush is made and null is
		/// returned.
		/// </summary>
		internal Brush a(Rectangle bounds)
		{
			if (this.lastBackgroundColor == null || this.GradientActive)
			{
				if (this.lastBackgroundColor != null)
				{
					this.lastBackgroundColor.Dispose();
					this.lastBackgroundColor = null;
				}

				if (this.GradientActive)
				{
					bounds.X -= 1;
					bounds.Width += 1;
					bounds.Y -= 1;
					bounds.Height += 1;
					if ((bounds.Width > 0) && (bounds.Height > 0))
						this.lastBackgroundColor = UIHelper.a(
						this.GetBlendedColor(
						this.ComputedWindowColor(),
						BackColor,
						this.ComputedBlend()
						),
						this.GetBlendedColor(
						this.ComputedWindowColor(),
						BackColorGradient,
						this.ComputedBlendGradient()
						),
						bounds,
						this.BackgroundGradientMode,
						Alpha,
						this.BackColorAlphaMode);
				}
				else
				{
					// With a blend set, the window color is mixed into BackColor; an unset
					// BackColor skips the mix and is passed on as Color.Empty.
					if (this.ComputedBlend() != 0f)
					{
						if (!BackColor.IsEmpty)
						{
							this.lastBackgroundColor = UIHelper.a(
								this.GetBlendedColor(
								this.ComputedWindowColor(),
								BackColor,
								this.ComputedBlend()),
																   Alpha, this.BackColorAlphaMode);
						}
						else
						{
							this.lastBackgroundColor = UIHelper.a(
								BackColor, Alpha, this.BackColorAlphaMode);
						}
					}
					else
					{
						this.lastBackgroundColor = UIHelper.a(
							BackColor, Alpha, this.BackColorAlphaMode);
					}
				}
			}

			return this.lastBackgroundColor;
		}

		/// <summary>
		/// Maps certain system colors to fixed gray, white, silver, black or gainsboro values; any
		/// other system color and every non-system color is returned unchanged.
		/// </summary>
		internal Color GetDisabledColor(Color color)
		{
			if (color.IsSystemColor)
			{
				switch (color.ToKnownColor())
				{
					case KnownColor.AppWorkspace:
					case KnownColor.ControlDark:
					case KnownColor.Desktop:
					case KnownColor.GrayText:
						return Color.Gray;

					case KnownColor.ActiveCaptionText:
					case KnownColor.HighlightText:
					case KnownColor.InactiveCaption:
					case KnownColor.Info:
					case KnownColor.Window:
						return Color.White;

					case KnownColor.ActiveBorder:
					case KnownColor.Control:
					case KnownColor.ControlLight:
					case KnownColor.InactiveBorder:
					case KnownColor.Menu:
					case KnownColor.ScrollBar:
						return Color.Silver;

					case KnownColor.ActiveCaption:
					case KnownColor.ControlDarkDark:
					case KnownColor.ControlText:
					case KnownColor.Highlight:
					case KnownColor.HotTrack:
					case KnownColor.InactiveCaptionText:
					case KnownColor.InfoText:
					case KnownColor.MenuText:
					case KnownColor.WindowFrame:
					case KnownColor.WindowText:
						return Color.Black;

					case KnownColor.ControlLightLight:
						return Color.Gainsboro;
				}
			}
			return color;
		}

		/// <summary>
		/// Mixes each RGB channel as color1*blendFactor + color2*(1-blendFactor), rounds the result
		/// and caps it at 255; the returned color is opaque. If either color is Empty, the other is
		/// returned unmixed. White and black at 0.5 give (128,128,128), because Math.Round sends
		/// 127.5 to the even value 128.
		/// </summary>
		internal Color GetBlendedColor(Color color1, Color color2, float blendFactor)
		{
			if (color1 == Color.Empty)
				return color2;
			if (color2 == Color.Empty)
				return color1;

			float fBlue = color1.R * blendFactor + color2.R * (1 - blendFactor);
			int iBlue = (int)System.Math.Round(fBlue, 0);
			float fGreen = color1.G * blendFactor + color2.G * (1 - blendFactor);
			int iGreen = (int)System.Math.Round(fGreen, 0);
			float fRed = color1.B * blendFactor + color2.B * (1 - blendFactor);
			int iRed = (int)System.Math.Round(fRed, 0);
			if (iBlue > 255) iBlue = 255;
			if (iGreen > 255) iGreen = 255;
			if (iRed > 255) iRed = 255;
			return Color.FromArgb(iBlue, iGreen, iRed); ;
		}

		/// <summary>
		/// Built on first use from ForeColor, alpha and foreColorAlpha and then reused, so later
		/// ForeColor or Alpha changes take effect only after hbh clears the cache.
		/// </summary>
		internal Brush ComputedForegroundBrush
		{
			get
			{
				if (this.lastForegroundColor == null)
				{
					this.lastForegroundColor = UIHelper.a(
						this.ForeColor,
						this.alpha,
						this.foreColorAlpha);
				}

				return this.lastForegroundColor;
			}
		}


		/// <summary>
		/// Returns either SystemColors.Highlight or BackColor. BackColor is the result unless one
		/// of the UIHelper.a checks below selects Highlight; the read-only and selector flags
		/// decide which reference colors are built for those checks.
		/// </summary>
		internal Color GetAccessibilityColor(bool isReadOnly, bool accessibleSelector)
		{
			Color avgColor;

			if (isReadOnly && accessibleSelector)
			{
				avgColor = UIHelper.a(SystemColors.Highlight, SystemColors.Window, .5f);
				if (UIHelper.a(avgColor, BackColor))
					return SystemColors.Highlight;
				return BackColor;
			}

			if (UIHelper.a(SystemColors.Highlight, BackColor))
				return BackColor;

			if (accessibleSelector)
			{
				avgColor = UIHelper.a(SystemColors.Control, SystemColors.Highlight, .8f);
				avgColor = UIHelper.a(avgColor, SystemColors.Window, .53f);
				if (UIHelper.a(avgColor, BackColor))
					return SystemColors.Highlight;
			}
			else if (isReadOnly)
			{
				avgColor = UIHelper.a(SystemColors.Control, SystemColors.Highlight, .1f);
				Color readOnlyColor = UIHelper.a(avgColor, SystemColors.Window, .33f);

				// Mean of the three channels, scaled to the range 0 to 1. At 0.85 or above the
				// reference color is rebuilt: an intensity of 0.9 gives a factor of 0.45, so 0.55
				// is passed with Color.Black.
				float intensity = ((readOnlyColor.R + readOnlyColor.G + readOnlyColor.B) / 3f) / 255f;

				if (intensity >= .85f)
				{
					float factor = intensity - .45f;

					readOnlyColor = UIHelper.a(
						UIHelper.a(avgColor, Color.Black, 1f - factor),
						SystemColors.Window,
						.33f);
				}

				if (UIHelper.a(readOnlyColor, BackColor))
					return SystemColors.Highlight;
			}

			return BackColor;
		}

		/// <summary>
		/// Accepts values from 0 to 1, or exactly -1 for unset; any other value throws.
		/// ComputedBlend treats -1 as 0, so an unset blend and a blend of 0 both leave BackColor
		/// unmixed.
		/// </summary>
		[Description("Indicates the percentage of the Window color to blend with the BackColor.")]
		[DefaultValue(-1f)]
		public float Blend
		{
			get { return this.blend; }
			set
			{
				if (value < 0 || value > 1)
				{
					if (value != -1)
						throw new ArgumentOutOfRangeException();
				}

				if (value != this.blend)
				{
					this.blend = value;
					this.OnPropertyChanged(this.blend == -1);
				}
			}
		}

		/// <summary>
		/// Uses the same range and sentinel as Blend, applied to BackColorGradient through
		/// ComputedBlendGradient.
		/// </summary>
		[Description("Indicates the percentage of the Window color to blend with the BackColorGradient.")]
		[DefaultValue(-1f)]
		public float BlendGradient
		{
			get { return this.blendGradient; }
			set
			{
				if (value < 0 || value > 1)
				{
					if (value != -1)
						throw new ArgumentOutOfRangeException();
				}

				if (value != this.blendGradient)
				{
					this.blendGradient = value;
					this.OnPropertyChanged(value == -1);
				}
			}
		}

		internal float ComputedBlend()
		{
			if (Blend == -1)
				return 0;
			return Blend;
		}

		internal float ComputedBlendGradient()
		{
			if (BlendGradient == -1)
				return 0;
			return BlendGradient;
		}

		/// <summary>
		/// Returns SystemColors.Window, or its GetDisabledColor mapping (white) when
		/// useDisabledColors is set.
		/// </summary>
		internal Color ComputedWindowColor()
		{
			Color disabledColor = System.Drawing.SystemColors.Window;
			if (this.useDisabledColors)
				disabledColor = this.GetDisabledColor(disabledColor);
			return disabledColor;
		}

		#region IJanusFormatStyle
		JanusAppearance IJanusFormatStyle.Appearance
		{
			get { return JanusAppearance.Empty; }
			set { /* Appearance is not supported. UIFormatStyle is to be used for applying UI properties individually.*/ }
		}

		/// <summary>
		/// These interface members translate between the Janus enums and this class's enums through
		/// StyleEnumConverter and assign through the public properties, so the same validation and
		/// change notification apply.
		/// </summary>
		JanusAlphaMode IJanusFormatStyle.BackColorAlphaMode
		{
			get { return StyleEnumConverter.Convert(this.BackColorAlphaMode); }
			set { this.BackColorAlphaMode = StyleEnumConverter.Convert(value); }
		}

		JanusGradientMode IJanusFormatStyle.BackgroundGradientMode
		{
			get { return StyleEnumConverter.Convert(this.BackgroundGradientMode); }
			set { this.BackgroundGradientMode = StyleEnumConverter.Convert(value); }
		}

		JanusTriState IJanusFormatStyle.FontBold
		{
			get { return StyleEnumConverter.Convert(this.FontBold); }
			set { this.FontBold = StyleEnumConverter.Convert(value); }
		}

		JanusTriState IJanusFormatStyle.FontItalic
		{
			get { return StyleEnumConverter.Convert(this.fontItalic); }
			set { this.FontItalic = StyleEnumConverter.Convert(value); }
		}

		JanusTriState IJanusFormatStyle.FontUnderline
		{
			get { return StyleEnumConverter.Convert(this.fontUnderline); }
			set { this.FontUnderline = StyleEnumConverter.Convert(value); }
		}

		int IJanusFormatStyle.Alpha
		{
			get { return this.Alpha; }
		}

		JanusTriState IJanusFormatStyle.FontStrikeout
		{
			get { return StyleEnumConverter.Convert(this.fontStrikeout); }
			set { this.FontStrikeout = StyleEnumConverter.Convert(value); }
		}

		JanusBackgroundImageDrawMode IJanusFormatStyle.BackgroundImageDrawMode
		{
			get { return StyleEnumConverter.Convert(this.backgroundImageDrawMode); }
			set { this.BackgroundImageDrawMode = StyleEnumConverter.Convert(value); }
		}

		JanusAlphaMode IJanusFormatStyle.ForeColorAlphaMode
		{
			get { return StyleEnumConverter.Convert(this.foreColorAlpha); }
			set { this.ForeColorAlphaMode = StyleEnumConverter.Convert(value); }
		}

		/// <summary>
		/// This style holds no alignment: the alignment members read as Empty and throw
		/// NotSupportedException on write.
		/// </summary>
		JanusImageHorizontalAlignment IJanusFormatStyle.ImageHorizontalAlign
		{
			get { return JanusImageHorizontalAlignment.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusImageVerticalAlignment IJanusFormatStyle.ImageVerticalAlign
		{
			get { return JanusImageVerticalAlignment.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusTextAlignment IJanusFormatStyle.LineAlignment
		{
			get { return JanusTextAlignment.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusTextAlignment IJanusFormatStyle.TexAlignment
		{
			get { return JanusTextAlignment.Empty; }
			set { throw new NotSupportedException(); }
		}

		string IJanusFormatStyle.Name
		{
			get { return string.Empty; }
		}

		IJanusControl IJanusFormatStyle.Owner
		{
			get { return null; }
		}

		object IJanusFormatStyle.PredefinedStyle
		{
			get { return PredefinedStyle.None; }
		}

		/// <summary>
		/// Reports which features this style accepts through the shared interface.
		/// </summary>
		bool IJanusFormatStyle.Supports(FormatStyleSupportedFeature feature)
		{
			// Only the font features and the background image report true; every other feature
			// reports false.
			switch (feature)
			{
				case FormatStyleSupportedFeature.Font:
				case FormatStyleSupportedFeature.FontName:
				case FormatStyleSupportedFeature.FontSize:
				case FormatStyleSupportedFeature.FontStyles:
				case FormatStyleSupportedFeature.BackgroundImage:
					return true;
				default:
					return false;
			}
		}
		#endregion

		#region Private members.
		/// <summary>
		/// Starts true because every field below starts at its sentinel.
		/// </summary>
		private bool isEmpty = true;
		/// <summary>
		/// Sentinels: -1 for alpha and the blends, Color.Empty, the Empty enum members, a null
		/// image and font, an empty fontName and a fontSize of 0 all mean "not set".
		/// </summary>
		private int alpha = -1;
		private Color backColor = Color.Empty;
		private AlphaMode backColorAlpha = AlphaMode.Empty;
		private Image backgroundImage;
		private BackgroundImageDrawMode backgroundImageDrawMode =
			BackgroundImageDrawMode.Empty;
		/// <summary>
		/// 1 means no scaling; the setter allows values from 0 to 1.
		/// </summary>
		private float fontScaleFactor = 1f;
		private Font font;
		/// <summary>
		/// True when the font was supplied (by the setter, a layout, a copy or an overlay) rather
		/// than derived by hbi; it decides whether Serialize writes the font and whether hbh
		/// disposes it.
		/// </summary>
		private bool createdFont = false;
		private TriState fontBold = TriState.Empty;
		private TriState fontItalic = TriState.Empty;
		private string fontName = "";
		private TriState fontStrikeout = TriState.Empty;
		private TriState fontUnderline = TriState.Empty;
		private float fontSize = 0;
		private Color foreColor = Color.Empty;
		private AlphaMode foreColorAlpha = AlphaMode.Empty;
		/// <summary>
		/// When set, ComputedWindowColor passes the window color through GetDisabledColor.
		/// </summary>
		private bool useDisabledColors = false;
		private float blend = -1f;
		private float blendGradient = -1f;
		private Color backColorGradient = Color.Empty;
		private BackgroundGradientMode backgroundGradientMode =
			BackgroundGradientMode.Empty;
		/// <summary>
		/// Cached brushes owned by this style; hbh disposes them, and a(Rectangle) also replaces
		/// the background brush whenever a gradient is active.
		/// </summary>
		private Brush lastBackgroundColor;
		private Brush lastForegroundColor;
		#endregion
	}
}
