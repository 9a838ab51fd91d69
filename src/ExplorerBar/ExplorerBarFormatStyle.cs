using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// The colours, font and theme settings used to draw one area of the ExplorerBar. Styles are
	/// layered with Merge: each non-empty value of the later style wins.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ExplorerBarFormatStyle : IDisposable, IJanusXmlLayoutsSupport
	{
		private ExplorerBar owner;
		private PredefinedStyle predefinedStyle = PredefinedStyle.None;
		private VisualStyle visualStyle = VisualStyle.Default;

		private Color backColor = Color.Empty;
		private Color backColorGradient = Color.Empty;
		private Color foreColor = Color.Empty;
		private Font font = null;
		private TriState fontBold = TriState.Empty;
		private TriState fontItalic = TriState.Empty;
		private TriState fontUnderline = TriState.Empty;
		/// <summary>
		/// -1 marks Blend as unset: Merge skips it and drawing takes the owner's DefaultBlend
		/// instead. Alpha uses -1 the same way.
		/// </summary>
		private float blend = -1f;
		private int alpha = -1;
		private AlphaMode backColorAlphaMode = AlphaMode.Inherit;
		private AlphaMode foreColorAlphaMode = AlphaMode.Inherit;
		private BackgroundThemeStyle backgroundThemeStyle = BackgroundThemeStyle.Default;
		private ForegroundThemeStyle foregroundThemeStyle = ForegroundThemeStyle.Default;

		// The control's alpha settings, handed down by a(int, AlphaMode, AlphaMode).
		private int controlAlpha = -1;
		/// <summary>
		/// Until a(int, AlphaMode, AlphaMode) is called, Inherit alpha modes resolve to Opaque, so
		/// colours draw at alpha 255.
		/// </summary>
		private AlphaMode controlBackAlphaMode = AlphaMode.Opaque;
		private AlphaMode controlForeAlphaMode = AlphaMode.Opaque;

		/// <summary>
		/// Drawing objects are cached between paints. OnChanged releases them so that a property
		/// change shows on the next paint.
		/// </summary>
		private Brush backBrush;
		private Brush foreBrush;
		private Font resolvedFont;

		/// <summary>Called when a property of the style changes.</summary>
		internal EventHandler fireChanged;

		public ExplorerBarFormatStyle()
		{
		}

		internal ExplorerBarFormatStyle(ExplorerBar owner, PredefinedStyle predefinedStyle)
		{
			this.owner = owner;
			this.predefinedStyle = predefinedStyle;
			// Any change clears the owner's cached layout. Reset runs after this handler is set,
			// so construction already notifies the owner once.
			this.fireChanged = delegate { owner.clearListBox(); };
			this.Reset();
		}

		internal ExplorerBarFormatStyle(ExplorerBarItem item)
		{
			// Item and group styles look up the ExplorerBar on each change, because the item may
			// not be in a bar yet. They keep PredefinedStyle.None, so all their defaults are
			// empty.
			this.fireChanged = delegate
			{
				if (item.ExplorerBar != null)
					item.ExplorerBar.clearListBox();
			};
		}

		internal ExplorerBarFormatStyle(ExplorerBarGroup group)
		{
			this.fireChanged = delegate
			{
				if (group.ExplorerBar != null)
					group.ExplorerBar.clearListBox();
			};
		}

		/// <summary>
		/// Copies the values, owner, look and control alpha settings. The predefined style and the
		/// change handler are not copied, so a copy raises no notifications.
		/// </summary>
		internal ExplorerBarFormatStyle(ExplorerBarFormatStyle style)
		{
			this.CopyValues(style);
			this.owner = style.owner;
			this.visualStyle = style.visualStyle;
			this.controlAlpha = style.controlAlpha;
			this.controlBackAlphaMode = style.controlBackAlphaMode;
			this.controlForeAlphaMode = style.controlForeAlphaMode;
		}

		private void CopyValues(ExplorerBarFormatStyle style)
		{
			this.backColor = style.backColor;
			this.backColorGradient = style.backColorGradient;
			this.foreColor = style.foreColor;
			this.font = style.font;
			this.fontBold = style.fontBold;
			this.fontItalic = style.fontItalic;
			this.fontUnderline = style.fontUnderline;
			this.blend = style.blend;
			this.alpha = style.alpha;
			this.backColorAlphaMode = style.backColorAlphaMode;
			this.foreColorAlphaMode = style.foreColorAlphaMode;
			this.backgroundThemeStyle = style.backgroundThemeStyle;
			this.foregroundThemeStyle = style.foregroundThemeStyle;
		}

		private void OnChanged()
		{
			// Cached brushes are released before listeners run, so anything they paint builds
			// brushes from the new values.
			this.Dispose();
			if (this.fireChanged != null)
				this.fireChanged(this, EventArgs.Empty);
		}

		#region Properties

		public Color BackColor
		{
			get { return backColor; }
			set { if (backColor != value) { backColor = value; OnChanged(); } }
		}

		public bool ShouldSerializeBackColor()
		{
			// Compares against a fresh style built from the predefined values of the current look,
			// so a colour equal to that look's default is not written.
			return backColor != Defaults().backColor;
		}

		public Color BackColorGradient
		{
			get { return backColorGradient; }
			set { if (backColorGradient != value) { backColorGradient = value; OnChanged(); } }
		}

		public bool ShouldSerializeBackColorGradient()
		{
			return backColorGradient != Defaults().backColorGradient;
		}

		public Color ForeColor
		{
			get { return foreColor; }
			set { if (foreColor != value) { foreColor = value; OnChanged(); } }
		}

		public bool ShouldSerializeForeColor()
		{
			return foreColor != Defaults().foreColor;
		}

		[DefaultValue(null)]
		public Font Font
		{
			get { return font; }
			set { if (font != value) { font = value; OnChanged(); } }
		}

		[DefaultValue(TriState.Empty)]
		public TriState FontBold
		{
			get { return fontBold; }
			set { if (fontBold != value) { fontBold = value; OnChanged(); } }
		}

		[DefaultValue(TriState.Empty)]
		public TriState FontItalic
		{
			get { return fontItalic; }
			set { if (fontItalic != value) { fontItalic = value; OnChanged(); } }
		}

		[DefaultValue(TriState.Empty)]
		public TriState FontUnderline
		{
			get { return fontUnderline; }
			set { if (fontUnderline != value) { fontUnderline = value; OnChanged(); } }
		}

		/// <summary>
		/// The share (0 to 1) of the ExplorerBar's BlendColor mixed into the back colours; -1 takes
		/// the ExplorerBar's DefaultBlend.
		/// </summary>
		[DefaultValue(-1f)]
		public float Blend
		{
			get { return blend; }
			set
			{
				// Only 0 to 1 or exactly -1 pass. For example, -0.5 or 1.2 throw.
				if ((value < 0 || value > 1) && value != -1)
					throw new ArgumentOutOfRangeException();
				if (blend != value) { blend = value; OnChanged(); }
			}
		}

		[DefaultValue(-1)]
		public int Alpha
		{
			get { return alpha; }
			set
			{
				// The valid range is -1 (unset) to 255.
				if (value < -1 || value > 255)
					throw new ArgumentOutOfRangeException();
				if (alpha != value) { alpha = value; OnChanged(); }
			}
		}

		[DefaultValue(AlphaMode.Inherit)]
		public AlphaMode BackColorAlphaMode
		{
			get { return backColorAlphaMode; }
			set { if (backColorAlphaMode != value) { backColorAlphaMode = value; OnChanged(); } }
		}

		[DefaultValue(AlphaMode.Inherit)]
		public AlphaMode ForeColorAlphaMode
		{
			get { return foreColorAlphaMode; }
			set { if (foreColorAlphaMode != value) { foreColorAlphaMode = value; OnChanged(); } }
		}

		public BackgroundThemeStyle BackgroundThemeStyle
		{
			get { return backgroundThemeStyle; }
			set { if (backgroundThemeStyle != value) { backgroundThemeStyle = value; OnChanged(); } }
		}

		public bool ShouldSerializeBackgroundThemeStyle()
		{
			return backgroundThemeStyle != Defaults().backgroundThemeStyle;
		}

		public ForegroundThemeStyle ForegroundThemeStyle
		{
			get { return foregroundThemeStyle; }
			set { if (foregroundThemeStyle != value) { foregroundThemeStyle = value; OnChanged(); } }
		}

		public bool ShouldSerializeForegroundThemeStyle()
		{
			return foregroundThemeStyle != Defaults().foregroundThemeStyle;
		}

		[Browsable(false)]
		public VisualStyle VisualStyle
		{
			get { return visualStyle; }
		}

		#endregion

		#region Defaults

		/// <summary>
		/// Sets the style of the given look: the predefined colours are taken again.
		/// </summary>
		internal void a(VisualStyle visualStyle)
		{
			// This must be read before the look changes. A style that still held the old look's
			// defaults takes the new look's defaults. A style with set values keeps them and only
			// drops its cached brushes.
			bool wasDefault = this.IsDefault();
			this.visualStyle = visualStyle;
			if (wasDefault)
				this.Reset();
			else
				this.OnChanged();
		}

		private ExplorerBarFormatStyle Defaults()
		{
			// A throwaway style: the parameterless constructor sets no change handler and
			// ApplyPredefined raises nothing, so building it notifies no one. Each call allocates
			// one.
			ExplorerBarFormatStyle style = new ExplorerBarFormatStyle();
			style.predefinedStyle = this.predefinedStyle;
			style.visualStyle = this.visualStyle;
			style.ApplyPredefined();
			return style;
		}

		private void ApplyPredefined()
		{
			// Every value is cleared to its empty marker before the switch, so values set earlier
			// never survive a reset. Predefined styles without a case stay all empty.
			backColor = Color.Empty;
			backColorGradient = Color.Empty;
			foreColor = Color.Empty;
			font = null;
			fontBold = TriState.Empty;
			fontItalic = TriState.Empty;
			fontUnderline = TriState.Empty;
			blend = -1f;
			alpha = -1;
			backColorAlphaMode = AlphaMode.Inherit;
			foreColorAlphaMode = AlphaMode.Inherit;
			backgroundThemeStyle = BackgroundThemeStyle.Default;
			foregroundThemeStyle = ForegroundThemeStyle.Default;
			// Only Office2003 uses the control colours for the background and group header. Every
			// other look uses the window and caption colours.
			bool office = visualStyle == VisualStyle.Office2003;
			switch (predefinedStyle)
			{
				case PredefinedStyle.ControlBackground:
					backColor = office ? SystemColors.Control : SystemColors.Window;
					backgroundThemeStyle = BackgroundThemeStyle.ControlBackground;
					break;
				case PredefinedStyle.Group:
					backColor = office ? SystemColors.ControlLight : SystemColors.Window;
					backColorGradient = office ? SystemColors.ControlDark : SystemColors.InactiveCaption;
					foreColor = SystemColors.ControlText;
					fontBold = TriState.True;
					backgroundThemeStyle = BackgroundThemeStyle.GroupHeader;
					foregroundThemeStyle = ForegroundThemeStyle.GroupHeader;
					break;
				case PredefinedStyle.SpecialGroup:
					backColor = SystemColors.ActiveCaption;
					backColorGradient = SystemColors.Highlight;
					foreColor = SystemColors.ActiveCaptionText;
					fontBold = TriState.True;
					backgroundThemeStyle = BackgroundThemeStyle.SpecialGroupHeader;
					foregroundThemeStyle = ForegroundThemeStyle.SpecialGroupHeader;
					break;
				case PredefinedStyle.GroupBackground:
					backColor = SystemColors.InactiveCaption;
					foreColor = SystemColors.HotTrack;
					blend = 0.55f;
					backgroundThemeStyle = BackgroundThemeStyle.Items;
					foregroundThemeStyle = ForegroundThemeStyle.Item;
					break;
				case PredefinedStyle.Hot:
					foreColor = SystemColors.Highlight;
					break;
				case PredefinedStyle.Selected:
					backColor = SystemColors.Highlight;
					foreColor = SystemColors.HighlightText;
					break;
			}
		}

		public void Reset()
		{
			this.ApplyPredefined();
			this.OnChanged();
		}

		public bool ShouldSerialize()
		{
			return !this.IsDefault();
		}

		internal bool IsDefault()
		{
			ExplorerBarFormatStyle d = this.Defaults();
			// font is compared by reference, so an equal but separate Font counts as a difference.
			return backColor == d.backColor && backColorGradient == d.backColorGradient && foreColor == d.foreColor &&
				font == d.font && fontBold == d.fontBold && fontItalic == d.fontItalic && fontUnderline == d.fontUnderline &&
				blend == d.blend && alpha == d.alpha && backColorAlphaMode == d.backColorAlphaMode &&
				foreColorAlphaMode == d.foreColorAlphaMode && backgroundThemeStyle == d.backgroundThemeStyle &&
				foregroundThemeStyle == d.foregroundThemeStyle;
		}

		#endregion

		#region Layering

		/// <summary>
		/// Returns a new style: this one with every value that style sets laid over it.
		/// </summary>
		internal ExplorerBarFormatStyle Merge(ExplorerBarFormatStyle style)
		{
			// The copy carries this style's owner, look and control alpha. A null style gives a
			// plain copy.
			ExplorerBarFormatStyle result = new ExplorerBarFormatStyle(this);
			if (style == null)
				return result;
			if (style.owner != null)
				result.owner = style.owner;
			// Each empty marker (Color.Empty, null, TriState.Empty, -1, Inherit, Default) means
			// not set. So a later style can never turn a set value back to empty.
			if (style.backColor != Color.Empty) result.backColor = style.backColor;
			if (style.backColorGradient != Color.Empty) result.backColorGradient = style.backColorGradient;
			if (style.foreColor != Color.Empty) result.foreColor = style.foreColor;
			if (style.font != null) result.font = style.font;
			if (style.fontBold != TriState.Empty) result.fontBold = style.fontBold;
			if (style.fontItalic != TriState.Empty) result.fontItalic = style.fontItalic;
			if (style.fontUnderline != TriState.Empty) result.fontUnderline = style.fontUnderline;
			if (style.blend != -1f) result.blend = style.blend;
			if (style.alpha != -1) result.alpha = style.alpha;
			if (style.backColorAlphaMode != AlphaMode.Inherit) result.backColorAlphaMode = style.backColorAlphaMode;
			if (style.foreColorAlphaMode != AlphaMode.Inherit) result.foreColorAlphaMode = style.foreColorAlphaMode;
			if (style.backgroundThemeStyle != BackgroundThemeStyle.Default) result.backgroundThemeStyle = style.backgroundThemeStyle;
			if (style.foregroundThemeStyle != ForegroundThemeStyle.Default) result.foregroundThemeStyle = style.foregroundThemeStyle;
			return result;
		}

		/// <summary>
		/// Hands the control's alpha and alpha modes to this style; Inherit modes resolve to them.
		/// </summary>
		internal void a(int controlAlpha, AlphaMode backMode, AlphaMode foreMode)
		{
			this.controlAlpha = controlAlpha;
			this.controlBackAlphaMode = backMode;
			this.controlForeAlphaMode = foreMode;
		}

		/// <summary>
		/// The alpha (0-255) that the given alpha and mode give: Opaque 255, Transparent 0,
		/// UseAlpha the alpha (the control's when -1), Inherit the control's back colour mode.
		/// </summary>
		internal int a(int alpha, AlphaMode mode)
		{
			// Inherit falls back to the control's back colour mode, even for foreground colours.
			// GetForeBrush resolves Inherit to the fore mode before calling. Example: UseAlpha
			// with alpha -1 and a control alpha of 128 gives 128; with both at -1 it gives 255.
			if (mode == AlphaMode.Inherit)
				mode = this.controlBackAlphaMode;
			switch (mode)
			{
				case AlphaMode.Transparent:
					return 0;
				case AlphaMode.UseAlpha:
					if (alpha == -1)
						alpha = this.controlAlpha;
					return alpha < 0 ? 255 : alpha;
				default:
					return 255;
			}
		}

		#endregion

		#region Drawing

		private Color Blended(Color color)
		{
			float b = this.blend;
			Color blendColor = SystemColors.Window;
			if (this.owner != null)
			{
				// Without an owner, -1 stays below zero and the colour is returned unblended.
				if (b == -1f)
					b = this.owner.DefaultBlend;
				blendColor = this.owner.BlendColor;
			}
			// A blend of 0 or an empty colour leaves the colour as it is.
			if (b <= 0f || color.IsEmpty)
				return color;
			return BorderPainter.a(color, blendColor, b);
		}

		private Brush CreateBrush(Rectangle bounds, LinearGradientMode mode)
		{
			if (backColor.IsEmpty)
				return null;
			// Both gradient stops share this one alpha.
			int a = this.a(this.alpha, this.backColorAlphaMode);
			Color c1 = Color.FromArgb(a, Blended(backColor));
			// LinearGradientBrush rejects a rectangle with zero width or height, so zero-sized
			// bounds fall back to a solid brush of the first colour.
			if (!backColorGradient.IsEmpty && bounds.Width > 0 && bounds.Height > 0)
			{
				Color c2 = Color.FromArgb(a, Blended(backColorGradient));
				return new LinearGradientBrush(bounds, c1, c2, mode);
			}
			return new SolidBrush(c1);
		}

		/// <summary>
		/// The brush that fills the background of an area with the given bounds; released by
		/// Dispose.
		/// </summary>
		internal Brush BackBrush(Rectangle bounds)
		{
			// The previous brush is disposed here, so a brush returned by an earlier call must not
			// be kept across calls.
			if (backBrush != null)
				backBrush.Dispose();
			backBrush = CreateBrush(bounds, LinearGradientMode.Vertical);
			return backBrush;
		}

		/// <summary>
		/// The brush of a group header: the gradient runs across the header.
		/// </summary>
		internal Brush GetOutlookBarBackRectangle(Rectangle bounds)
		{
			// Shares the cached back brush with BackBrush, so calling either one disposes the
			// other's last result.
			if (backBrush != null)
				backBrush.Dispose();
			backBrush = CreateBrush(bounds, LinearGradientMode.Horizontal);
			return backBrush;
		}

		/// <summary>
		/// A new brush of the back colour, owned by the caller.
		/// </summary>
		internal Brush BeginGradientBrush()
		{
			// Not cached; the caller must dispose it. No gradient is applied.
			if (backColor.IsEmpty)
				return null;
			return new SolidBrush(Color.FromArgb(this.a(this.alpha, this.backColorAlphaMode), Blended(backColor)));
		}

		internal Brush GetForeBrush()
		{
			if (foreColor.IsEmpty)
				return null;
			// Cached until the next change. The fore colour is not blended.
			if (foreBrush == null)
			{
				AlphaMode mode = foreColorAlphaMode == AlphaMode.Inherit ? controlForeAlphaMode : foreColorAlphaMode;
				foreBrush = new SolidBrush(Color.FromArgb(this.a(this.alpha, mode), foreColor));
			}
			return foreBrush;
		}

		internal Font GetFont(Font baseFont)
		{
			// baseFont must not be null when Font is unset and any font override is set, because
			// its Style is read below.
			Font f = font != null ? font : baseFont;
			// With no overrides the font is returned as is and nothing is created.
			if (fontBold == TriState.Empty && fontItalic == TriState.Empty && fontUnderline == TriState.Empty)
				return f;
			FontStyle fs = f.Style;
			if (fontBold != TriState.Empty)
				fs = fontBold == TriState.True ? fs | FontStyle.Bold : fs & ~FontStyle.Bold;
			if (fontItalic != TriState.Empty)
				fs = fontItalic == TriState.True ? fs | FontStyle.Italic : fs & ~FontStyle.Italic;
			if (fontUnderline != TriState.Empty)
				fs = fontUnderline == TriState.True ? fs | FontStyle.Underline : fs & ~FontStyle.Underline;
			// When the overrides already match the font's style, no new font is made. Example: a
			// bold base font with FontBold True.
			if (fs == f.Style)
				return f;
			// The cached font is reused only while its family, size and style still match the base
			// font and overrides. Otherwise it is replaced.
			if (resolvedFont == null || resolvedFont.Style != fs || resolvedFont.FontFamily.Name != f.FontFamily.Name || resolvedFont.Size != f.Size)
			{
				if (resolvedFont != null)
					resolvedFont.Dispose();
				resolvedFont = new Font(f, fs);
			}
			return resolvedFont;
		}

		/// <summary>
		/// Releases the brushes and font this style made; they are made again when next asked for.
		/// </summary>
		public void Dispose()
		{
			if (backBrush != null)
			{
				backBrush.Dispose();
				backBrush = null;
			}
			if (foreBrush != null)
			{
				foreBrush.Dispose();
				foreBrush = null;
			}
			resolvedFont = null;
		}

		#endregion

		#region Layouts

		string IJanusXmlLayoutsSupport.Identifier { get { return null; } }

		bool IJanusXmlLayoutsSupport.IsCollection { get { return false; } }

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			// Only values that differ from the predefined ones are written, so a layout holds just
			// the changes.
			ExplorerBarFormatStyle d = this.Defaults();
			if (backColor != d.backColor) writer.AddValue("BackColor", backColor);
			if (backColorGradient != d.backColorGradient) writer.AddValue("BackColorGradient", backColorGradient);
			if (foreColor != d.foreColor) writer.AddValue("ForeColor", foreColor);
			if (font != d.font) writer.AddValue("Font", font);
			if (fontBold != d.fontBold) writer.AddValue("FontBold", fontBold);
			if (fontItalic != d.fontItalic) writer.AddValue("FontItalic", fontItalic);
			if (fontUnderline != d.fontUnderline) writer.AddValue("FontUnderline", fontUnderline);
			if (blend != d.blend) writer.AddValue("Blend", blend);
			if (alpha != d.alpha) writer.AddValue("Alpha", alpha);
			if (backColorAlphaMode != d.backColorAlphaMode) writer.AddValue("BackColorAlphaMode", backColorAlphaMode);
			if (foreColorAlphaMode != d.foreColorAlphaMode) writer.AddValue("ForeColorAlphaMode", foreColorAlphaMode);
			if (backgroundThemeStyle != d.backgroundThemeStyle) writer.AddValue("BackgroundThemeStyle", backgroundThemeStyle);
			if (foregroundThemeStyle != d.foregroundThemeStyle) writer.AddValue("ForegroundThemeStyle", foregroundThemeStyle);
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// A value missing from the layout takes the predefined one, not the value held before
			// loading.
			ExplorerBarFormatStyle d = this.Defaults();
			backColor = (Color)JanusLayoutReader.GetPropertyValue(reader, "BackColor", typeof(Color), d.backColor);
			backColorGradient = (Color)JanusLayoutReader.GetPropertyValue(reader, "BackColorGradient", typeof(Color), d.backColorGradient);
			foreColor = (Color)JanusLayoutReader.GetPropertyValue(reader, "ForeColor", typeof(Color), d.foreColor);
			font = (Font)JanusLayoutReader.GetPropertyValue(reader, "Font", typeof(Font), d.font);
			fontBold = (TriState)JanusLayoutReader.GetPropertyValue(reader, "FontBold", typeof(TriState), d.fontBold);
			fontItalic = (TriState)JanusLayoutReader.GetPropertyValue(reader, "FontItalic", typeof(TriState), d.fontItalic);
			fontUnderline = (TriState)JanusLayoutReader.GetPropertyValue(reader, "FontUnderline", typeof(TriState), d.fontUnderline);
			blend = (float)JanusLayoutReader.GetPropertyValue(reader, "Blend", typeof(float), d.blend);
			alpha = (int)JanusLayoutReader.GetPropertyValue(reader, "Alpha", typeof(int), d.alpha);
			backColorAlphaMode = (AlphaMode)JanusLayoutReader.GetPropertyValue(reader, "BackColorAlphaMode", typeof(AlphaMode), d.backColorAlphaMode);
			foreColorAlphaMode = (AlphaMode)JanusLayoutReader.GetPropertyValue(reader, "ForeColorAlphaMode", typeof(AlphaMode), d.foreColorAlphaMode);
			backgroundThemeStyle = (BackgroundThemeStyle)JanusLayoutReader.GetPropertyValue(reader, "BackgroundThemeStyle", typeof(BackgroundThemeStyle), d.backgroundThemeStyle);
			foregroundThemeStyle = (ForegroundThemeStyle)JanusLayoutReader.GetPropertyValue(reader, "ForegroundThemeStyle", typeof(ForegroundThemeStyle), d.foregroundThemeStyle);
			// Fields are written directly rather than through the properties, so this one
			// notification covers the whole load.
			this.OnChanged();
		}

		#endregion
	}
}
