using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The look of a grid element. Values left empty are taken from the styles beneath it when
	/// styles are combined; the style a builder returns is released by its caller.
	/// </summary>
	public class GridEXFormatStyle : Component, IJanusXmlLayoutsSupport, IJanusFormatStyle
	{
		internal IFormatStyleOwner cxh;
		private PredefinedStyle predefinedStyle;
		private string key = "";
		private Color backColor = Color.Empty;
		private Color foreColor = Color.Empty;
		private Font font;
		private TriState fontBold = TriState.Empty;
		private TextAlignment textAlignment = TextAlignment.Empty;
		private TextAlignment lineAlignment = TextAlignment.Empty;
		private ImageHorizontalAlignment imageHorizontalAlignment = ImageHorizontalAlignment.Empty;
		private Appearance appearance = Appearance.Empty;
		private Brush backBrush;
		private Brush foreBrush;
		private Font boldFont;

		public GridEXFormatStyle()
		{
		}

		public GridEXFormatStyle(GridEXFormatStyle formatStyle)
		{
			// The copy gets no owner, so later changes to it release its own cached objects but
			// invalidate no grid layout.
			this.CopyFrom(formatStyle, true);
		}

		internal GridEXFormatStyle(IFormatStyleOwner owner, PredefinedStyle predefinedStyle)
		{
			this.cxh = owner;
			this.predefinedStyle = predefinedStyle;
		}

		public string Key
		{
			get { return this.key; }
			// Null is kept as an empty string. A new key calls no Changed, so no layout is
			// invalidated.
			set { this.key = value == null ? "" : value; }
		}

		[Browsable(false)]
		public GridEX GridEX
		{
			get { return this.cxh == null ? null : this.cxh.GridEX; }
		}

		[Browsable(false)]
		public PredefinedStyle PredefinedStyle
		{
			get { return this.predefinedStyle; }
		}

		public Color BackColor
		{
			get { return this.backColor.IsEmpty ? this.DefaultBackColor : this.backColor; }
			set { this.backColor = value; this.Changed(); }
		}

		public Color ForeColor
		{
			get { return this.foreColor.IsEmpty ? this.DefaultForeColor : this.foreColor; }
			set { this.foreColor = value; this.Changed(); }
		}

		/// <summary>
		/// The colour a predefined style of the grid shows while its own is empty: the system
		/// highlight for the selection, the grid's colour of the area for the others.
		/// </summary>
		private Color DefaultBackColor
		{
			get
			{
				// The selection colours follow the system highlight whatever the grid holds.
				if (this.predefinedStyle == PredefinedStyle.SelectedFormatStyle)
					return SystemColors.Highlight;
				GridEX grid = this.GridEX;
				return grid == null ? Color.Empty : grid.GetPredefinedBackColor(this.predefinedStyle);
			}
		}

		private Color DefaultForeColor
		{
			get
			{
				if (this.predefinedStyle == PredefinedStyle.SelectedFormatStyle)
					return SystemColors.HighlightText;
				GridEX grid = this.GridEX;
				return grid == null ? Color.Empty : grid.GetPredefinedForeColor(this.predefinedStyle);
			}
		}

		public Font Font
		{
			get { return this.font; }
			set { this.font = value; this.Changed(); }
		}

		public TriState FontBold
		{
			get { return this.fontBold; }
			set { this.fontBold = value; this.Changed(); }
		}

		public TextAlignment TextAlignment
		{
			get { return this.textAlignment; }
			set { this.textAlignment = value; this.Changed(); }
		}

		public TextAlignment LineAlignment
		{
			get { return this.lineAlignment; }
			set { this.lineAlignment = value; this.Changed(); }
		}

		public ImageHorizontalAlignment ImageHorizontalAlignment
		{
			get { return this.imageHorizontalAlignment; }
			set { this.imageHorizontalAlignment = value; this.Changed(); }
		}

		public Appearance Appearance
		{
			get { return this.appearance; }
			set { this.appearance = value; this.Changed(); }
		}

		/// <summary>
		/// Whether no value of the style is set.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get
			{
				// Fields are tested, not properties, so a predefined style that only shows the
				// grid's defaults still counts as empty.
				return this.backColor.IsEmpty && this.foreColor.IsEmpty && this.font == null && this.fontBold == TriState.Empty
					&& this.textAlignment == TextAlignment.Empty && this.lineAlignment == TextAlignment.Empty
					&& this.imageHorizontalAlignment == ImageHorizontalAlignment.Empty && this.appearance == Appearance.Empty;
			}
		}

		/// <summary>
		/// This style over parent for the given look; without a theme the look adds nothing.
		/// </summary>
		internal GridEXFormatStyle CreateGradientFormatStyle(GridEXFormatStyle parent, bool themeForced, string colorScheme, VisualStyle visualStyle)
		{
			if (parent == null)
				return this.Combine(null);
			// The parent's values are the base and this style's set values win over them. The
			// owner is then taken from this style, since a copy has none.
			GridEXFormatStyle style = parent.Combine(this);
			style.cxh = this.cxh;
			return style;
		}

		/// <summary>
		/// A new style holding this style's values with the set values of formatStyle over them.
		/// </summary>
		/// <summary>
		/// What owns the style: the grid for a predefined style, a collection for a named one.
		/// </summary>
		internal object a()
		{
			return this.cxh;
		}

		/// <summary>
		/// Whether the style is a named one kept by the grid (so it is shared, not released).
		/// </summary>
		internal bool b()
		{
			// A non-empty key marks a named style.
			return this.key.Length > 0;
		}

		internal GridEXFormatStyle Combine(GridEXFormatStyle formatStyle)
		{
			// The base copy takes the key and predefined style from this style; only the set
			// values of formatStyle go over them.
			GridEXFormatStyle style = new GridEXFormatStyle(this);
			if (formatStyle != null)
			{
				style.CopyFrom(formatStyle, false);
			}
			return style;
		}

		/// <summary>
		/// This style for an element drawn with the given appearance, alpha and blend colour: the
		/// appearance is taken where the style leaves it empty.
		/// </summary>
		internal GridEXFormatStyle CalcRestoredStyleEvent(int alpha, Appearance appearance, Appearance borderAppearance, Color blendColor)
		{
			GridEXFormatStyle style = this.Combine(null);
			// An appearance set on the style wins over the one passed in.
			if (style.appearance == Appearance.Empty)
			{
				style.appearance = appearance;
			}
			return style;
		}

		internal Font GetFont(Font defaultFont)
		{
			Font baseFont = this.font != null ? this.font : defaultFont;
			// The base font is returned as is when no bold setting applies or it already matches.
			// With FontBold True and a bold base, no new font is made; with True and a regular
			// base, a bold copy is made once and cached.
			if (this.fontBold == TriState.Empty || baseFont == null || baseFont.Bold == (this.fontBold == TriState.True))
			{
				return baseFont;
			}
			// The cache is built from the base font of the first call that needs it, and is
			// dropped only by Release, which every setter reaches through Changed.
			if (this.boldFont == null)
			{
				FontStyle fs = this.fontBold == TriState.True ? (baseFont.Style | FontStyle.Bold) : (baseFont.Style & ~FontStyle.Bold);
				this.boldFont = new Font(baseFont, fs);
			}
			// The cached font belongs to this style and is disposed by Release; callers must not
			// dispose it.
			return this.boldFont;
		}

		internal Brush GetForeBrush()
		{
			if (this.foreBrush == null)
			{
				// When neither a set nor a default colour exists, the system window text colour is
				// used. The brush belongs to this style and is disposed by Release.
				this.foreBrush = new SolidBrush(this.ForeColor.IsEmpty ? SystemColors.WindowText : this.ForeColor);
			}
			return this.foreBrush;
		}

		internal Brush GetBackBrush(Rectangle bounds)
		{
			if (this.backBrush == null)
			{
				// An empty set and default colour falls back to the system window colour; the
				// brush is owned and released like the fore brush.
				this.backBrush = new SolidBrush(this.BackColor.IsEmpty ? SystemColors.Window : this.BackColor);
			}
			return this.backBrush;
		}

		public void Reset()
		{
			this.backColor = Color.Empty;
			this.foreColor = Color.Empty;
			this.font = null;
			this.fontBold = TriState.Empty;
			this.textAlignment = TextAlignment.Empty;
			this.lineAlignment = TextAlignment.Empty;
			this.imageHorizontalAlignment = ImageHorizontalAlignment.Empty;
			this.appearance = Appearance.Empty;
			this.Changed();
		}

		/// <summary>
		/// Only cached drawing objects are freed; the values stay, so the style can still be drawn
		/// and rebuilds them on demand.
		/// </summary>
		internal void Release()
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
			if (this.boldFont != null)
			{
				this.boldFont.Dispose();
				this.boldFont = null;
			}
		}

		private void CopyFrom(GridEXFormatStyle source, bool all)
		{
			if (source == null)
			{
				return;
			}
			// The BackColor and ForeColor properties are read, not the fields. A source whose
			// colour comes from its predefined default therefore passes that colour on as an
			// explicit value, and in a partial copy that default counts as set.
			if (all || !source.BackColor.IsEmpty) this.backColor = source.BackColor;
			if (all || !source.ForeColor.IsEmpty) this.foreColor = source.ForeColor;
			if (all || source.font != null) this.font = source.font;
			if (all || source.fontBold != TriState.Empty) this.fontBold = source.fontBold;
			if (all || source.textAlignment != TextAlignment.Empty) this.textAlignment = source.textAlignment;
			if (all || source.lineAlignment != TextAlignment.Empty) this.lineAlignment = source.lineAlignment;
			if (all || source.imageHorizontalAlignment != ImageHorizontalAlignment.Empty) this.imageHorizontalAlignment = source.imageHorizontalAlignment;
			if (all || source.appearance != Appearance.Empty) this.appearance = source.appearance;
			if (all)
			{
				this.key = source.key;
				this.predefinedStyle = source.predefinedStyle;
			}
		}

		private void Changed()
		{
			// Cached brushes and the bold font hold the old values, so they are dropped before the
			// layout is invalidated; the next Get call rebuilds them.
			this.Release();
			if (this.cxh != null)
			{
				this.cxh.InvalidateFormatStyleLayout();
			}
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// Fields are set directly so the owner is invalidated once, by the Changed at the end,
			// rather than once per value. Values missing from the layout reset to empty.
			this.key = (string)JanusLayoutReader.GetPropertyValue(reader, "Key", typeof(string), "");
			this.backColor = (Color)JanusLayoutReader.GetPropertyValue(reader, "BackColor", typeof(Color), Color.Empty);
			this.foreColor = (Color)JanusLayoutReader.GetPropertyValue(reader, "ForeColor", typeof(Color), Color.Empty);
			this.fontBold = (TriState)JanusLayoutReader.GetPropertyValue(reader, "FontBold", typeof(TriState), TriState.Empty);
			this.textAlignment = (TextAlignment)JanusLayoutReader.GetPropertyValue(reader, "TextAlignment", typeof(TextAlignment), TextAlignment.Empty);
			this.lineAlignment = (TextAlignment)JanusLayoutReader.GetPropertyValue(reader, "LineAlignment", typeof(TextAlignment), TextAlignment.Empty);
			this.imageHorizontalAlignment = (ImageHorizontalAlignment)JanusLayoutReader.GetPropertyValue(reader, "ImageHorizontalAlignment", typeof(ImageHorizontalAlignment), ImageHorizontalAlignment.Empty);
			this.appearance = (Appearance)JanusLayoutReader.GetPropertyValue(reader, "Appearance", typeof(Appearance), Appearance.Empty);
			this.Changed();
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			// Only set values are written; Deserialize restores each missing one as empty.
			if (this.key.Length > 0)
				writer.AddValue("Key", this.key);
			if (!this.backColor.IsEmpty)
				writer.AddValue("BackColor", this.backColor);
			if (!this.foreColor.IsEmpty)
				writer.AddValue("ForeColor", this.foreColor);
			if (this.fontBold != TriState.Empty)
				writer.AddValue("FontBold", this.fontBold);
			if (this.textAlignment != TextAlignment.Empty)
				writer.AddValue("TextAlignment", this.textAlignment);
			if (this.lineAlignment != TextAlignment.Empty)
				writer.AddValue("LineAlignment", this.lineAlignment);
			if (this.imageHorizontalAlignment != ImageHorizontalAlignment.Empty)
				writer.AddValue("ImageHorizontalAlignment", this.imageHorizontalAlignment);
			if (this.appearance != Appearance.Empty)
				writer.AddValue("Appearance", this.appearance);
		}

		protected override void Dispose(bool disposing)
		{
			// Brushes and the bold font are released only on an explicit Dispose, not from a
			// finalizer.
			if (disposing)
			{
				this.Release();
			}
			base.Dispose(disposing);
		}

		#region IJanusFormatStyle

		// The shared format-style editors see the grid's style through this interface; what the
		// grid's style does not hold reads as empty and cannot be set.

		JanusAppearance IJanusFormatStyle.Appearance
		{
			get { return CommonEnumConverter.Convert(this.Appearance); }
			set { this.Appearance = CommonEnumConverter.Convert(value); }
		}

		JanusAlphaMode IJanusFormatStyle.BackColorAlphaMode
		{
			get { return JanusAlphaMode.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusAlphaMode IJanusFormatStyle.ForeColorAlphaMode
		{
			get { return JanusAlphaMode.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusGradientMode IJanusFormatStyle.BackgroundGradientMode
		{
			get { return JanusGradientMode.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusTriState IJanusFormatStyle.FontBold
		{
			get { return CommonEnumConverter.Convert(this.FontBold); }
			set { this.FontBold = CommonEnumConverter.Convert(value); }
		}

		JanusTriState IJanusFormatStyle.FontItalic
		{
			get { return JanusTriState.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusTriState IJanusFormatStyle.FontUnderline
		{
			get { return JanusTriState.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusTriState IJanusFormatStyle.FontStrikeout
		{
			get { return JanusTriState.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusBackgroundImageDrawMode IJanusFormatStyle.BackgroundImageDrawMode
		{
			get { return JanusBackgroundImageDrawMode.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusImageHorizontalAlignment IJanusFormatStyle.ImageHorizontalAlign
		{
			get { return CommonEnumConverter.Convert(this.ImageHorizontalAlignment); }
			set { this.ImageHorizontalAlignment = CommonEnumConverter.Convert(value); }
		}

		JanusImageVerticalAlignment IJanusFormatStyle.ImageVerticalAlign
		{
			get { return JanusImageVerticalAlignment.Empty; }
			set { throw new NotSupportedException(); }
		}

		JanusTextAlignment IJanusFormatStyle.LineAlignment
		{
			get { return CommonEnumConverter.Convert(this.LineAlignment); }
			set { this.LineAlignment = CommonEnumConverter.Convert(value); }
		}

		JanusTextAlignment IJanusFormatStyle.TexAlignment
		{
			get { return CommonEnumConverter.Convert(this.TextAlignment); }
			set { this.TextAlignment = CommonEnumConverter.Convert(value); }
		}

		int IJanusFormatStyle.Alpha
		{
			// The style holds no alpha value; -1 is what editors receive for it.
			get { return -1; }
		}

		string IJanusFormatStyle.Name
		{
			get { return this.Key; }
		}

		IJanusControl IJanusFormatStyle.Owner
		{
			get { return this.GridEX; }
		}

		object IJanusFormatStyle.PredefinedStyle
		{
			get { return this.PredefinedStyle; }
		}

		/// <summary>
		/// Editors should offer only these features; setting the members that always read empty
		/// throws NotSupportedException.
		/// </summary>
		bool IJanusFormatStyle.Supports(FormatStyleSupportedFeature feature)
		{
			switch (feature)
			{
				case FormatStyleSupportedFeature.Font:
				case FormatStyleSupportedFeature.FontName:
				case FormatStyleSupportedFeature.FontSize:
				case FormatStyleSupportedFeature.TextAlignment:
				case FormatStyleSupportedFeature.LineAlignment:
					return true;
				default:
					return false;
			}
		}

		#endregion
	}
}
