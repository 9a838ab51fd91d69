/*
 * A scrollable page shown inside a UITab control, attached through UITabPageCollection. Its state
 * lives in private fields. Setters that affect the tab strip call RefreshTab, which reaches the
 * owning control only while the page belongs to a collection. SetCollection, called by the
 * collection on insert and removal, moves the lazily created style objects to the new owner or
 * detaches them. Layout serialization writes only non-default values and reads back with matching
 * defaults. Background painting draws with a format style derived from the control's and the
 * page's panel styles, or with a cached themed bitmap.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Design;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Tab
{
    [Designer(typeof(JanusTabPageDesigner))]
    [ToolboxItem(false)]
    public class UITabPage : ScrollableControl, IJanusXmlLayoutsSupport
    {
        /// <summary>
        /// Themed background bitmap kept between paints; released on resize, visibility change and
        /// dispose so it is rebuilt for the current size.
        /// </summary>
        private System.Drawing.Bitmap backgroundCache;

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return key; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return false; }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            // Fields are set directly rather than through their setters, so loading a layout never
            // triggers RefreshTab. The defaults passed here match the field initializers.
            allowClose = (bool)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001B665-\u001965)?"), typeof(bool), (object)true);
            icon = (System.Drawing.Icon)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0013954"), typeof(System.Drawing.Icon), null);
            image = (System.Drawing.Image)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u00137;=?"), typeof(System.Drawing.Image), null);
            imageIndexValue = (int)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u00137;=?\u00134>?\""), typeof(int), (object)(-1));
            key = (string)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0011?#"), typeof(string), bm.a(""));
            panelFormatStyle = (UIFormatStyle)JanusLayoutReader.GetPropertyValue(reader, bm.a("\n;4?6\u001C5(7;.\t.#6?"), typeof(UIFormatStyle), null);
            if (panelFormatStyle != null && (object)collection != null)
            {
                panelFormatStyle.owner = collection.owner;
            }
            // Any existing state styles are discarded. The StateStyles getter then creates a fresh
            // instance for the reader to fill, bound to the current TabControl.
            stateStyles = null;
            PropertyValue stateStylesValue = reader[bm.a("\t.;.?\t.#6?)")];
            if (stateStylesValue != null)
            {
                stateStylesValue.DeserializeObject(StateStyles);
            }
            tabVisible = (bool)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u000E;8\u000C3)386?"), typeof(bool), (object)true);
            this.Text = (string)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u000E?\"."), typeof(string), bm.a(""));
            toolTipText = (string)JanusLayoutReader.GetPropertyValue(reader, bm.a("") + "ToolTipText", typeof(string), bm.a(""));
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            // Only values that differ from their defaults are written; Deserialize restores the
            // rest from its own defaults.
            if (!allowClose)
            {
                info.AddValue(bm.a("\u001B665-\u001965)?"), (object)allowClose);
            }
            if ((object)icon != null)
            {
                info.AddValue(bm.a("\u0013954"), (object)icon);
            }
            if ((object)image != null)
            {
                info.AddValue(bm.a("\u00137;=?"), (object)image);
            }
            if (imageIndexValue != -1)
            {
                info.AddValue(bm.a("\u00137;=?\u00134>?\""), (object)imageIndexValue);
            }
            if (key.Length > 0)
            {
                info.AddValue(bm.a("\u0011?#"), (object)key);
            }
            if (panelFormatStyle != null && !panelFormatStyle.IsEmpty)
            {
                info.AddValue(bm.a("\n;4?6\u001C5(7;.\t.#6?"), (object)panelFormatStyle);
            }
            if (stateStyles != null && stateStyles.ShouldSerialize())
            {
                info.AddValue(bm.a("\t.;.?\t.#6?)"), (object)stateStyles);
            }
            if (!tabVisible)
            {
                info.AddValue(bm.a("\u000E;8\u000C3)386?"), (object)tabVisible);
            }
            if (this.Text.Length > 0)
            {
                info.AddValue(bm.a("\u000E?\"."), (object)this.Text);
            }
            if (toolTipText.Length > 0)
            {
                info.AddValue(bm.a("") + "ToolTipText", (object)toolTipText);
            }
            // The control Name is written when set, under its own property name.
            if (this.Name.Length > 0)
            {
                info.AddValue(bm.a("\u0014;7?"), (object)this.Name);
            }
        }

        /// <summary>
        /// Both shorter constructors pass -1 as the image index, which means no image from the
        /// image list.
        /// </summary>
        public UITabPage() : this(bm.a(""), -1)
        {
        }

        public UITabPage(string text) : this(text, -1)
        {
        }

        private System.ComponentModel.Container components = null;
        private UITabPageCollection collection = null;
        private bool allowClose = true;
        private string toolTipText = bm.a("");
        private string key = bm.a("");
        /// <summary>
        /// Position within the owning collection, kept by UpdateIndexes; -1 while the page is
        /// detached.
        /// </summary>
        internal int pageIndex = -1;
        private System.Drawing.Icon icon = null;
        /// <summary>
        /// Selection flag used only while the page has no owning TabControl; once attached,
        /// selection is read from the control.
        /// </summary>
        internal bool selected = false;
        private System.Drawing.Image image = null;
        private int imageIndexValue = -1;
        private UIStateStyles stateStyles = null;
        private bool tabVisible = true;
        private UIFormatStyle panelFormatStyle = null;
        internal bool pendingUpdate = true;
        private System.Drawing.Size tabSize = System.Drawing.Size.Empty;

        /// <summary>
        /// User painting, double buffering and resize redraw let OnPaintBackground draw the whole
        /// background and repaint it on every size change. The page itself is never a tab stop.
        /// </summary>
        public UITabPage(string text, int imageIndex)
        {
            this.InitializeComponent();
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            this.Text = text;
            TabStop = false;
            ImageIndex = imageIndex;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (object)components != null)
            {
                components.Dispose();
            }
            // The cached bitmap is released whether or not managed disposal is requested.
            DisposeBackgroundCache();
            // Removal from the collection happens only when a Form is obtained for the page and
            // that form is visible and not disposing. Tearing down a closing form therefore leaves
            // the collection untouched.
            if (disposing && (object)collection != null)
            {
                Form form = UIHelper.a(this);
                if ((object)form != null && !form.Disposing && form.Visible)
                {
                    collection.Remove(this);
                }
            }
            base.Dispose(disposing);
        }

        protected override void WndProc(ref Message m)
        {
            // Horizontal scroll, vertical scroll and mouse-wheel messages force an immediate
            // repaint of the page and its children before the base handles the scroll.
            if (m.Msg == 0x114 || m.Msg == 0x115 || m.Msg == 0x20A)
            {
                Invalidate(true);
                Update();
            }
            base.WndProc(ref m);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new DockStyle Dock
        {
            get { return base.Dock; }
            // Assignments are ignored, so the page keeps whatever docking the base already has.
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(false)]
        public new bool TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }

        [Description("Specifies whether the user can close the tab page using the close button of the UITab control")]
        [DefaultValue(true)]
        public bool AllowClose
        {
            get { return allowClose; }
            set
            {
                if (allowClose != value)
                {
                    allowClose = value;
                    // The owning control is called only when the change affects the visible close
                    // button: the page is selected and the control shows one.
                    if (selected && (object)collection != null && collection.owner.ShowCloseButton)
                    {
                        collection.owner.A();
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Color BackColor
        {
            get
            {
                // Any color that isn't fully opaque is reported as the effective color from
                // GetEffectiveBackColor instead.
                if (base.BackColor.A != 255)
                {
                    return GetEffectiveBackColor();
                }
                return base.BackColor;
            }
            set { base.BackColor = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        [Description("The text of the ToolTip for the tab page.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; }
        }

        [DefaultValue("")]
        [Description("Represents the key used to identify an object in a collection")]
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        [Browsable(false)]
        public int Index
        {
            get { return pageIndex; }
        }

        [Description("Represents the Icon displayed on this tab.")]
        [Localizable(true)]
        [DefaultValue(null)]
        public Icon Icon
        {
            get { return icon; }
            set
            {
                if (icon != value)
                {
                    icon = value;
                    RefreshTab();
                }
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            // When attached, the answer comes from the control's SelectedTab, and the local flag
            // is ignored.
            get
            {
                if ((object)TabControl != null)
                {
                    if (this.Equals(TabControl.SelectedTab))
                    {
                        return true;
                    }
                    return false;
                }
                return selected;
            }
            set
            {
                if (this.Selected != value)
                {
                    if ((object)TabControl != null)
                    {
                        // For both true and false, the change is handed to the owning control with
                        // this page; the field is written only while detached.
                        TabControl.b(this);
                    }
                    else
                    {
                        selected = value;
                    }
                }
            }
        }

        [Description("Represents the Image displayed on this tab.")]
        [Localizable(true)]
        [DefaultValue(null)]
        [Editor(typeof(Janus.Windows.UI.Design.ImageEditor), typeof(UITypeEditor))]
        public Image Image
        {
            get { return image; }
            set
            {
                if (image != value)
                {
                    image = value;
                    RefreshTab();
                }
            }
        }

        [Description("Represents the image list index value of the image displayed on this tab")]
        [Editor(typeof(SmallImageIndexEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(Janus.Windows.UI.Design.ImageIndexConverter))]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int ImageIndex
        {
            get { return imageIndexValue; }
            set
            {
                if (imageIndexValue != value)
                {
                    imageIndexValue = value;
                    RefreshTab();
                }
            }
        }

        internal UITabPageCollection GetCollection()
        {
            return collection;
        }

        /// <summary>
        /// Keeps the owner of each style object that already exists in step with the collection's
        /// owner, or clears it on removal. Styles created later take TabControl at creation time.
        /// </summary>
        internal void SetCollection(UITabPageCollection value)
        {
            collection = value;
            if (stateStyles != null)
            {
                if ((object)collection != null)
                {
                    // Owner reference of the state styles; a UITab while attached, null once
                    // removed.
                    stateStyles.geh = collection.owner;
                }
                else
                {
                    stateStyles.geh = null;
                }
            }
            if (panelFormatStyle != null)
            {
                if ((object)collection != null)
                {
                    panelFormatStyle.owner = collection.owner;
                }
                else
                {
                    panelFormatStyle.owner = null;
                }
            }
        }

        [Description("Represents the object that holds the format styles used to draw the control's page in the TabControl.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIStateStyles StateStyles
        {
            get
            {
                if (stateStyles == null)
                {
                    // Created lazily with the current TabControl, which is null for a detached
                    // page; SetCollection updates the owner later.
                    stateStyles = new UIStateStyles(TabControl);
                }
                return stateStyles;
            }
        }

        [Description("Indicates whether the tab page should be displayed in the Tab control.")]
        [Localizable(true)]
        [DefaultValue(true)]
        public bool TabVisible
        {
            get { return tabVisible; }
            set
            {
                if (tabVisible != value)
                {
                    tabVisible = value;
                    // Hiding the selected page first calls the owning control with this page's
                    // index. If the page is still selected afterwards, the selection is cleared.
                    if (!tabVisible && Selected && (object)TabControl != null)
                    {
                        TabControl.c(Index);
                        if (Selected)
                        {
                            TabControl.SelectedTab = null;
                        }
                    }
                    RefreshTab();
                }
            }
        }

        [Description("Represents the format style properties used to draw the background of this control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIFormatStyle PanelFormatStyle
        {
            get
            {
                if (panelFormatStyle == null)
                {
                    panelFormatStyle = new UIFormatStyle(TabControl);
                }
                return panelFormatStyle;
            }
        }

        [Browsable(false)]
        public UITab TabControl
        {
            get
            {
                if ((object)collection != null)
                {
                    return collection.owner;
                }
                return null;
            }
        }

        internal System.Drawing.Size GetTabSize()
        {
            return tabSize;
        }

        internal void RefreshTab()
        {
            if ((object)collection != null)
            {
                // Only attached pages reach the owner. Changes made while detached take effect
                // when the collection's insert hook attaches the page.
                TabControl.f();
            }
        }

        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            RefreshTab();
        }

        protected override void OnBindingContextChanged(System.EventArgs e)
        {
            base.OnBindingContextChanged(e);
            if ((object)TabControl != null)
            {
                // Attached pages share the owning control's BindingContext, and OnControlAdded
                // passes that context on to each child.
                this.BindingContext = TabControl.BindingContext;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if ((object)e.Control != null)
            {
                e.Control.BindingContext = this.BindingContext;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            RefreshTab();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            RefreshTab();
        }

        /// <summary>
        /// Only an exactly Transparent color walks up the parent chain, returning the first
        /// non-transparent ancestor color. Any other page color, or a chain of all-transparent
        /// parents, yields SystemColors.Control; a semi-transparent color, for example, yields
        /// Control.
        /// </summary>
        private System.Drawing.Color GetEffectiveBackColor()
        {
            System.Drawing.Color backColor = base.BackColor;
            if (backColor == System.Drawing.Color.Transparent)
            {
                for (Control parent = UIHelper.b(this); (object)parent != null; parent = UIHelper.b(parent.Parent))
                {
                    backColor = parent.BackColor;
                    if (backColor != System.Drawing.Color.Transparent)
                    {
                        return backColor;
                    }
                }
            }
            return System.Drawing.SystemColors.Control;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if ((object)TabControl != null)
            {
                // The base background is painted first and then painted over; detached pages get
                // only the base painting.
                base.OnPaintBackground(e);
                // The themed path needs both the control's UseThemes and the ThemeHelper result
                // for the current visual style.
                bool flag = TabControl.UseThemes && ThemeHelper.b(TabControl.VisualStyle == TabVisualStyle.Office2003);
                if (TabControl.VisualStyle == TabVisualStyle.Office2003)
                {
                    UIFormatStyle uIFormatStyle = new UIFormatStyle(TabControl.PanelFormatStyle);
                    uIFormatStyle = uIFormatStyle.a(panelFormatStyle);
                    System.Drawing.Color backColor = uIFormatStyle.a();
                    System.Drawing.Color color = uIFormatStyle.b();
                    BackgroundGradientMode backgroundGradientMode = uIFormatStyle.BackgroundGradientMode;
                    // An empty back color falls back to the theme renderer's color when themed, or
                    // to the effective back color otherwise.
                    if (backColor.IsEmpty)
                    {
                        if (flag)
                        {
                            backColor = ThemeRenderer.b();
                        }
                        else
                        {
                            backColor = GetEffectiveBackColor();
                        }
                    }
                    // A two-color gradient is synthesized only when the gradient color differs and
                    // no gradient mode is set. The second color is computed from backColor,
                    // SystemColors.Window and 0.35. Top and Left keep backColor as the start;
                    // Bottom and Right swap the two colors. Top and Bottom use a vertical
                    // gradient, Left and Right a horizontal one.
                    if (color != backColor && backgroundGradientMode == BackgroundGradientMode.Empty)
                    {
                        switch (TabControl.TabStripAlignment)
                        {
                            case TabStripAlignment.Top:
                                color = UIHelper.a(backColor, SystemColors.Window, 0.35f);
                                backgroundGradientMode = BackgroundGradientMode.Vertical;
                                break;
                            case TabStripAlignment.Bottom:
                                color = backColor;
                                backColor = UIHelper.a(backColor, SystemColors.Window, 0.35f);
                                backgroundGradientMode = BackgroundGradientMode.Vertical;
                                break;
                            case TabStripAlignment.Left:
                                color = UIHelper.a(backColor, SystemColors.Window, 0.35f);
                                backgroundGradientMode = BackgroundGradientMode.Horizontal;
                                break;
                            case TabStripAlignment.Right:
                                color = backColor;
                                backColor = UIHelper.a(backColor, SystemColors.Window, 0.35f);
                                backgroundGradientMode = BackgroundGradientMode.Horizontal;
                                break;
                        }
                    }
                    uIFormatStyle.BackColorGradient = color;
                    uIFormatStyle.BackgroundGradientMode = backgroundGradientMode;
                    uIFormatStyle.BackColor = backColor;
                    UIHelper.a(e.Graphics, uIFormatStyle, e.ClipRectangle, base.ClientRectangle);
                    uIFormatStyle.hbh();
                    return;
                }
                if (flag)
                {
                    int num = 10;
                    // The themed background is drawn through the cached bitmap, passed by
                    // reference so the helper can create or reuse it.
                    UIHelper.a(e.Graphics, ref backgroundCache, base.ClientRectangle, e.ClipRectangle, TabControl.TabStripAlignment, num);
                }
                else
                {
                    UIFormatStyle uIFormatStyle2 = new UIFormatStyle(TabControl.PanelFormatStyle);
                    uIFormatStyle2 = uIFormatStyle2.a(panelFormatStyle);
                    // An empty merged back color is replaced by the effective back color before
                    // filling.
                    if (uIFormatStyle2.BackColor.IsEmpty)
                    {
                        uIFormatStyle2.BackColor = GetEffectiveBackColor();
                    }
                    UIHelper.a(e.Graphics, uIFormatStyle2, e.ClipRectangle, base.ClientRectangle);
                    uIFormatStyle2.hbh();
                }
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // Only the selected page invalidates the owning control; the cache is released for
            // every page.
            if (Selected)
            {
                if ((object)TabControl != null)
                {
                    TabControl.Invalidate();
                }
                Invalidate(true);
            }
            DisposeBackgroundCache();
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            DisposeBackgroundCache();
        }

        private void DisposeBackgroundCache()
        {
            if ((object)backgroundCache != null)
            {
                backgroundCache.Dispose();
                backgroundCache = null;
            }
        }
    }
}
