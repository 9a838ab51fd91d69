using System;
using System.ComponentModel;
using System.Drawing;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ButtonBar
{
    /// <summary>
    /// Colours and font of a part of the ButtonBar. Empty values inherit: Combine lays a style over another.
    /// A style made for a predefined part takes that part's colours from the ButtonBarStyle applied to it.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ButtonBarFormatStyle : IJanusXmlLayoutsSupport, IDisposable
    {
        private IButtonBarOwner owner;
        private PredefinedStyle predefined;
        private bool isPredefined;
        private ButtonBarStyle currentStyle = ButtonBarStyle.Office2000;
        private VisualStyle appliedVisualStyle = VisualStyle.Standard;
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private Font font;
        /// <summary>
        /// -1 keeps each colour's own alpha, because WithAlpha only overrides alpha when it is 0 or
        /// more.
        /// </summary>
        private int alpha = -1;
        private AlphaMode backColorAlphaMode = AlphaMode.Opaque;
        private AlphaMode foreColorAlphaMode = AlphaMode.Opaque;
        /// <summary>
        /// Brushes are built on first use and cached. Every change calls Dispose so the next
        /// request builds them from the current values.
        /// </summary>
        private Brush backBrush;
        private Brush foreBrush;

        public ButtonBarFormatStyle()
        {
        }

        internal ButtonBarFormatStyle(IButtonBarOwner owner, PredefinedStyle predefined)
        {
            this.owner = owner;
            this.predefined = predefined;
            this.isPredefined = true;
            // Office2000 matches no case in ApplyStyle, so every predefined part starts with empty
            // colours and inherits.
            ApplyStyle(ButtonBarStyle.Office2000);
        }

        internal ButtonBarFormatStyle(ButtonBarFormatStyle style)
        {
            // Owner, predefined kind and brushes are not copied. A copy is never predefined, never
            // invalidates a control, and can be disposed without touching this style's brushes.
            CopyFrom(style);
        }

        private void CopyFrom(ButtonBarFormatStyle style)
        {
            backColor = style.backColor;
            foreColor = style.foreColor;
            // The copy refers to the same Font object.
            font = style.font;
            alpha = style.alpha;
            backColorAlphaMode = style.backColorAlphaMode;
            foreColorAlphaMode = style.foreColorAlphaMode;
            currentStyle = style.currentStyle;
            appliedVisualStyle = style.appliedVisualStyle;
        }

        private void Changed()
        {
            // Dropping the cached brushes first stops them from drawing with the old colour.
            Dispose();
            if (owner != null && owner.ButtonBar != null)
            {
                owner.ButtonBar.Invalidate(true);
            }
        }

        public Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
                Changed();
            }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set
            {
                foreColor = value;
                Changed();
            }
        }

        [DefaultValue(null)]
        public Font Font
        {
            get { return font; }
            set
            {
                font = value;
                Changed();
            }
        }

        [Browsable(false)]
        public AlphaMode ForeColorAlphaMode
        {
            get { return foreColorAlphaMode; }
        }

        [Browsable(false)]
        public ButtonBarStyle CurrentStyle
        {
            get { return currentStyle; }
        }

        [Browsable(false)]
        public VisualStyle AppliedVisualStyle
        {
            get { return appliedVisualStyle; }
        }

        public bool ShouldSerializeBackColor()
        {
            return !backColor.IsEmpty;
        }

        public bool ShouldSerializeForeColor()
        {
            return !foreColor.IsEmpty;
        }

        public bool ShouldSerialize()
        {
            // Alpha and the alpha modes are never serialized.
            return ShouldSerializeBackColor() || ShouldSerializeForeColor() || font != null;
        }

        public void Reset()
        {
            // Alpha and the alpha modes are kept.
            backColor = Color.Empty;
            foreColor = Color.Empty;
            font = null;
            Dispose();
        }

        private bool IsEmpty
        {
            // Alpha is not counted, so a style that only sets alpha still combines as empty.
            get { return backColor.IsEmpty && foreColor.IsEmpty && font == null; }
        }

        /// <summary>
        /// The style with the set values of the given style laid over this one: this instance when the
        /// given one sets nothing, else a new style the caller disposes.
        /// </summary>
        internal ButtonBarFormatStyle Combine(ButtonBarFormatStyle style)
        {
            // Callers tell "nothing laid over" from a new style by reference equality, and they
            // dispose only what differs from what they keep.
            if (style == null || style == this || style.IsEmpty)
            {
                return this;
            }
            // The result keeps this style's alpha, modes and applied style; only the set colours
            // and font are taken from the given style.
            ButtonBarFormatStyle result = new ButtonBarFormatStyle(this);
            if (!style.backColor.IsEmpty)
            {
                result.backColor = style.backColor;
            }
            if (!style.foreColor.IsEmpty)
            {
                result.foreColor = style.foreColor;
            }
            if (style.font != null)
            {
                result.font = style.font;
            }
            return result;
        }

        // The alpha the control draws with and the modes of the background and the text.
        internal void Apply(int alpha, AlphaMode backColorAlphaMode, AlphaMode foreColorAlphaMode)
        {
            this.alpha = alpha;
            this.backColorAlphaMode = backColorAlphaMode;
            this.foreColorAlphaMode = foreColorAlphaMode;
            // The brushes bake in alpha, so they must be rebuilt.
            Dispose();
        }

        /// <summary>
        /// Gives a predefined style the colours of the ButtonBarStyle.
        /// </summary>
        internal void ApplyStyle(ButtonBarStyle style)
        {
            currentStyle = style;
            // Every style other than Office2003 maps to Standard.
            appliedVisualStyle = style == ButtonBarStyle.Office2003 ? VisualStyle.Office2003 : VisualStyle.Standard;
            // A user-made style keeps its own colours; only the applied style changes.
            if (!isPredefined)
            {
                return;
            }
            Color back = Color.Empty;
            Color fore = Color.Empty;
            switch (predefined)
            {
                case PredefinedStyle.Hot:
                    if (style == ButtonBarStyle.OfficeXP || style == ButtonBarStyle.CommonDialog)
                    {
                        back = Color.FromArgb(182, 189, 210);
                    }
                    else if (style == ButtonBarStyle.Office2003)
                    {
                        back = Color.FromArgb(255, 238, 194);
                    }
                    break;
                case PredefinedStyle.Selected:
                    if (style == ButtonBarStyle.OfficeXP || style == ButtonBarStyle.CommonDialog)
                    {
                        back = Color.FromArgb(133, 146, 181);
                    }
                    else if (style == ButtonBarStyle.Office2003)
                    {
                        back = Color.FromArgb(254, 128, 62);
                    }
                    break;
                case PredefinedStyle.Groups:
                    if (style == ButtonBarStyle.Office2003)
                    {
                        back = Color.FromArgb(196, 218, 250);
                    }
                    break;
                case PredefinedStyle.GroupBackground:
                    if (style == ButtonBarStyle.Office2003)
                    {
                        back = Color.FromArgb(227, 239, 255);
                    }
                    break;
            }
            // The fore colour is always cleared. The back colour is cleared wherever no case sets
            // it, for example Groups under OfficeXP.
            backColor = back;
            foreColor = fore;
            Dispose();
        }

        internal Font GetFont(Font defaultFont)
        {
            return font != null ? font : defaultFont;
        }

        private static Color WithAlpha(Color color, int alpha, AlphaMode mode)
        {
            if (mode == AlphaMode.Transparent && alpha >= 0)
            {
                // For example, alpha 128 with an opaque colour yields that colour at alpha 128. An
                // alpha above 255 makes Color.FromArgb throw.
                return Color.FromArgb(alpha, color);
            }
            return color;
        }

        // The brush of the background over the bounds; null when the style has no back colour.
        internal Brush GetBrush(Rectangle bounds)
        {
            // The bounds are not used, so every caller gets the same cached brush. The style owns
            // it and disposes it on the next change.
            if (backColor.IsEmpty)
            {
                return null;
            }
            if (backBrush == null)
            {
                backBrush = new SolidBrush(WithAlpha(backColor, alpha, backColorAlphaMode));
            }
            return backBrush;
        }

        // The brush of the text; null when the style has no fore colour.
        internal Brush GetForeBrush()
        {
            if (foreColor.IsEmpty)
            {
                return null;
            }
            if (foreBrush == null)
            {
                foreBrush = new SolidBrush(WithAlpha(foreColor, alpha, foreColorAlphaMode));
            }
            return foreBrush;
        }

        // Frees the brushes; the style stays usable and makes them again when asked.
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
        }

        public override string ToString()
        {
            return "";
        }

        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return false; }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            if (ShouldSerializeBackColor())
            {
                writer.AddValue("BackColor", backColor);
            }
            if (ShouldSerializeForeColor())
            {
                writer.AddValue("ForeColor", foreColor);
            }
            if (font != null)
            {
                writer.AddValue("Font", font);
            }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            // Absent values become empty or null, so loading replaces all three even when the
            // layout omits them.
            backColor = (Color)JanusLayoutReader.GetPropertyValue(reader, "BackColor", typeof(Color), Color.Empty);
            foreColor = (Color)JanusLayoutReader.GetPropertyValue(reader, "ForeColor", typeof(Color), Color.Empty);
            font = (Font)JanusLayoutReader.GetPropertyValue(reader, "Font", typeof(Font), null);
            Dispose();
        }

        #endregion
    }
}
