/*
 * Holds the look and behavior options for tabbed MDI groups and tells the owning UIPanelManager
 * when they change. Most setters store a value only when it differs and then call
 * OnSettingChanged, which calls panelManager.r(). VisualStyle and UseThemes also call
 * panelManager.e(). Unset values are resolved later against the manager, in the BorderColor
 * getter, a() and gzn(). The same default tests decide what ShouldSerialize reports and what the
 * XML layout Serialize writes, and Deserialize puts back each default when a value is absent.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Dock
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class TabbedMdiSettings : IFormatStyleOwner, IJanusXmlLayoutsSupport
    {
        // Fields
        private Color borderColor;
        /// <summary>
        /// UseDefault here means the manager's VisualStyle is used; see a().
        /// </summary>
        private PanelVisualStyle visualStyle;
        /// <summary>
        /// Size(0,0) is the unset value; it is not written to layouts and doesn't make
        /// ShouldSerialize true.
        /// </summary>
        private Size imageSize;
        private bool useFormIcons;
        private bool allowDrag;
        private MdiGroupOrientation groupOrientation;
        /// <summary>
        /// Set once by the constructor; every setter that sends notifications calls into it.
        /// </summary>
        private UIPanelManager panelManager;
        private PanelPadding windowPadding;
        private UIFormatStyle tabStripFormatStyle;
        private UIStateStyles tabStateStyles;
        private bool showCloseButton;
        private TabScrollButtons scrollButtons;
        private StringTrimming tabCaptionTrimming;
        /// <summary>
        /// Zero is the default; negative input is stored as zero.
        /// </summary>
        private int maxTabSize;
        /// <summary>
        /// Three-state value: True and False override, and any other value defers to
        /// panelManager.UseThemes; see gzn().
        /// </summary>
        private InheritableBoolean useThemes;

        // Methods
        internal TabbedMdiSettings(UIPanelManager panelManager)
        {
            this.panelManager = panelManager;
            this.Initialize();
        }

        /// <summary>
        /// Every notifying setter, and IFormatStyleOwner.PropertyChange, goes through this method.
        /// </summary>
        private void OnSettingChanged()
        {
            this.panelManager.r();
        }

        [DescriptionAttribute("Specifies the the appearance for Mdi Tab Groups."),
        DefaultValueAttribute(0),
        LocalizableAttribute(false)]
        public PanelVisualStyle VisualStyle
        {
            get
            {
                return this.visualStyle;
            }
            set
            {
                // Casting an integer to the enum can produce an undefined value; such a value
                // throws InvalidEnumArgumentException before anything changes.
                if (!Enum.IsDefined(typeof(PanelVisualStyle), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                // Assigning the current value does nothing, so the manager is not notified.
                if (this.visualStyle != value)
                {
                    this.visualStyle = value;
                    // panelManager.e() is called before OnSettingChanged.
                    this.panelManager.e();
                    this.OnSettingChanged();
                }
            }
        }

        [DescriptionAttribute("Indicates the border color the mdi client area and Mdi Tab Groups.")]
        public Color BorderColor
        {
            get
            {
                // An empty stored color means no explicit value. The getter then returns the
                // manager's Border color, while the field stays empty and is not serialized.
                if (this.borderColor.IsEmpty)
                {
                    return this.panelManager.h().a().a(PanelColors.Border);
                }
                return this.borderColor;
            }
            set
            {
                // The comparison uses the stored field and not the getter. So assigning the
                // displayed manager color to an unset BorderColor still stores it and makes it
                // explicit.
                if (this.borderColor != value)
                {
                    this.borderColor = value;
                    this.OnSettingChanged();
                }
            }
        }

        public bool ShouldSerializeBorderColor()
        {
            // Only an explicitly set color is saved; the manager fallback never is.
            return !this.borderColor.IsEmpty;
        }

        public void ResetBorderColor()
        {
            // Storing Color.Empty makes the getter fall back to the manager again.
            this.BorderColor = Color.Empty;
        }

        [LocalizableAttribute(false),
         DescriptionAttribute("Determines whether mdi tab groups should be drawn using Theme colors and appearance."),
         DefaultValueAttribute(0)]
        public InheritableBoolean UseThemes
        {
            get
            {
                return this.useThemes;
            }
            set
            {
                if (!Enum.IsDefined(typeof(InheritableBoolean), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                if (this.useThemes != value)
                {
                    this.useThemes = value;
                    // Changing UseThemes calls only panelManager.e(), not OnSettingChanged.
                    this.panelManager.e();
                }
            }
        }

        internal bool gzn()
        {
            // True and False are taken as they are, and any other value uses
            // panelManager.UseThemes. The result is then ANDed with ThemeHelper.a(), so UseThemes
            // set to True still yields false whenever that call returns false.
            bool result = false;
            switch (this.useThemes)
            {
                case InheritableBoolean.True:
                    result = true;
                    break;

                case InheritableBoolean.False:
                    result = false;
                    break;

                default:
                    result = this.panelManager.UseThemes;
                    break;
            }
            return (result && ThemeHelper.a());
        }

        internal PanelVisualStyle a()
        {
            // UseDefault defers to the manager's VisualStyle; every other value is returned as
            // stored.
            if (this.visualStyle == PanelVisualStyle.UseDefault)
            {
                return this.panelManager.VisualStyle;
            }
            return this.visualStyle;
        }

        public bool ShouldSerialize()
        {
            // Returns true as soon as any setting tested here differs from its default, so the
            // order of the checks doesn't change the result. The defaults are: UseDefault style,
            // close button shown, no form icons, Automatic scroll buttons, empty strip style,
            // padding not needing serialization, Character trimming, zero max size, Horizontal
            // orientation, dragging allowed, zero image size and tab state styles not needing
            // serialization.
            if (this.visualStyle != PanelVisualStyle.UseDefault)
            {
                return true;
            }
            if (!this.showCloseButton)
            {
                return true;
            }
            if (this.useFormIcons)
            {
                return true;
            }
            if (this.scrollButtons != TabScrollButtons.Automatic)
            {
                return true;
            }
            if (!this.tabStripFormatStyle.IsEmpty)
            {
                return true;
            }
            if (this.windowPadding.ShouldSerialize())
            {
                return true;
            }
            if (this.tabCaptionTrimming != StringTrimming.Character)
            {
                return true;
            }
            if (this.maxTabSize != 0)
            {
                return true;
            }
            if (this.groupOrientation != MdiGroupOrientation.Horizontal)
            {
                return true;
            }
            if (!this.allowDrag)
            {
                return true;
            }
            // Comparing with Size(0,0) gives the same answer as the IsEmpty test in
            // ShouldSerializeImageSize.
            if (this.imageSize != new Size(0, 0))
            {
                return true;
            }
            return this.tabStateStyles.ShouldSerialize();
        }

        [LocalizableAttribute(true),
         DescriptionAttribute("Determines whether tabs should draw the icon of the form in an MdiChildTab."),
         DefaultValueAttribute(false)]
        public bool UseFormIcons
        {
            get
            {
                return this.useFormIcons;
            }
            set
            {
                if (this.useFormIcons != value)
                {
                    this.useFormIcons = value;
                    this.OnSettingChanged();
                }
            }
        }

        [DescriptionAttribute("The size used to draw images and icons on an Mdi tabs"),
        LocalizableAttribute(true)]
        public Size ImageSize
        {
            get
            {
                return this.imageSize;
            }
            set
            {
                if (this.imageSize != value)
                {
                    this.imageSize = value;
                    this.OnSettingChanged();
                }
            }
        }

        /// <summary>
        /// ImageSize has no DefaultValue attribute, so this method and ResetImageSize tell the
        /// designer when to save the value and how to reset it.
        /// </summary>
        public bool ShouldSerializeImageSize()
        {
            return !this.imageSize.IsEmpty;
        }

        public void ResetImageSize()
        {
            this.ImageSize = new Size(0, 0);
        }

        [DefaultValueAttribute(true),
         DescriptionAttribute("Determines whether users can drag Mdi tabs to create new groups."),
         LocalizableAttribute(true)]
        public bool AllowDrag
        {
            get
            {
                return this.allowDrag;
            }
            set
            {
                // Stored directly, with no change check and no call to OnSettingChanged.
                this.allowDrag = value;
            }
        }

        [DefaultValueAttribute(0),
         DescriptionAttribute("Determines whether the tab groups are tiled horizontally or vertically within the client region of the Mdi parent form."),
         LocalizableAttribute(false)]
        public MdiGroupOrientation GroupOrientation
        {
            get
            {
                return this.groupOrientation;
            }
            set
            {
                if (!Enum.IsDefined(typeof(MdiGroupOrientation), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                if (this.groupOrientation != value)
                {
                    this.groupOrientation = value;
                    this.OnSettingChanged();
                }
            }
        }

        /// <summary>
        /// The designer default 1 is StringTrimming.Character, the same default that
        /// ShouldSerialize, Serialize and Deserialize use.
        /// </summary>
        [DefaultValueAttribute(1),
         DescriptionAttribute("Determines how text is trimmed in mdi tabs."),
         LocalizableAttribute(true)]
        public StringTrimming TabCaptionTrimming
        {
            get
            {
                return this.tabCaptionTrimming;
            }
            set
            {
                if (!Enum.IsDefined(typeof(StringTrimming), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                if (this.tabCaptionTrimming != value)
                {
                    this.tabCaptionTrimming = value;
                    this.OnSettingChanged();
                }
            }
        }

        [DescriptionAttribute("Determines the maximum width for an mdi tab."),
        LocalizableAttribute(true),
        DefaultValueAttribute(0)]
        public int MaxTabSize
        {
            get
            {
                return this.maxTabSize;
            }
            set
            {
                // Negative values are clamped to zero, not rejected. For example, -5 stores 0, and
                // if 0 was already stored nothing is notified.
                if (value < 0)
                {
                    value = 0;
                }
                if (this.maxTabSize != value)
                {
                    this.maxTabSize = value;
                    this.OnSettingChanged();
                }
            }
        }

        [DescriptionAttribute("Padding settings for all edges of an mdi child form."),
        LocalizableAttribute(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PanelPadding WindowPadding
        {
            get
            {
                return this.windowPadding;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
         DescriptionAttribute("Settings used to draw the tab strip background of mdi tab groups.")]
        public UIFormatStyle TabStripFormatStyle
        {
            get
            {
                return this.tabStripFormatStyle;
            }
        }

        [DescriptionAttribute("The UIStateStyles that holds the format styles used to draw the tabs of mdi tab groups in their different states."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIStateStyles TabStateStyles
        {
            get
            {
                return this.tabStateStyles;
            }
        }

        [DefaultValueAttribute(true),
         DescriptionAttribute("Determines whether the close button is visible in Mdi tab groups."),
         LocalizableAttribute(true)]
        public bool ShowCloseButton
        {
            get
            {
                return this.showCloseButton;
            }
            set
            {
                if (this.showCloseButton != value)
                {
                    this.showCloseButton = value;
                    this.OnSettingChanged();
                }
            }
        }

        [DefaultValueAttribute(0),
         DescriptionAttribute("Determines when scroll buttons are visible in an Mdi tab group."),
         LocalizableAttribute(false)]
        public TabScrollButtons ScrollButtons
        {
            get
            {
                return this.scrollButtons;
            }
            set
            {
                if (!Enum.IsDefined(typeof(TabScrollButtons), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                if (this.scrollButtons != value)
                {
                    this.scrollButtons = value;
                    this.OnSettingChanged();
                }
            }
        }

        string IJanusXmlLayoutsSupport.Identifier
        {
            get
            {
                return null;
            }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Fields are assigned directly here, so setter validation, clamping and change
        /// notification are all bypassed.
        /// </summary>
        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            // Each simple value is read with the same default that Serialize leaves out, so a
            // value missing from the layout comes back as that default.
            this.visualStyle = (PanelVisualStyle)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u000C3)/;6\t.#6?"), typeof(PanelVisualStyle), PanelVisualStyle.UseDefault);
            this.imageSize = (Size)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u00137;=?\t3 ?"), typeof(Size), Size.Empty);
            this.useFormIcons = (bool)JanusLayoutReader.GetPropertyValue(reader, bm.a(""), typeof(bool), false);
            this.allowDrag = (bool)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001B665-\u001E(;="), typeof(bool), true);
            this.groupOrientation = (MdiGroupOrientation)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001D(5/*\u0015(3?4.;.354"), typeof(MdiGroupOrientation), MdiGroupOrientation.Horizontal);
            this.maxTabSize = (int)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0017;\"\u000E;8\t3 ?"), typeof(int), 0);
            this.scrollButtons = (TabScrollButtons)JanusLayoutReader.GetPropertyValue(reader, bm.a("\t9(566\u0018/..54)"), typeof(TabScrollButtons), TabScrollButtons.Automatic);
            this.showCloseButton = (bool)JanusLayoutReader.GetPropertyValue(reader, bm.a("\t25-\u001965)?\u0018/..54"), typeof(bool), true);
            this.tabCaptionTrimming = (StringTrimming)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u000E;8\u0019;*.354\u000E(37734="), typeof(StringTrimming), StringTrimming.Character);
            // Object-valued settings are read into the existing instances when they are present;
            // when one is absent, its Reset is called.
            PropertyValue layoutValue = reader[bm.a("\u000E;8\t.;.?\t.#6?)")];
            if (layoutValue != null)
            {
                layoutValue.DeserializeObject(this.tabStateStyles);
            }
            else
            {
                this.tabStateStyles.Reset();
            }
            layoutValue = reader[bm.a("\u000E;8\t.(3*\u001C5(7;.\t.#6?")];
            if (layoutValue != null)
            {
                layoutValue.DeserializeObject(this.tabStripFormatStyle);
            }
            else
            {
                this.tabStripFormatStyle.Reset();
            }
            layoutValue = reader[bm.a("\r34>5-\n;>>34=")];
            if (layoutValue != null)
            {
                layoutValue.DeserializeObject(this.windowPadding);
            }
            else
            {
                this.windowPadding.Reset();
            }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            // Only values that differ from their defaults are written, and these match the tests
            // in ShouldSerialize. Each key passed to bm.a must be the same one Deserialize reads
            // for that property, or the value won't round-trip.
            if (!this.allowDrag)
            {
                info.AddValue(bm.a("\u001B665-\u001E(;="), this.allowDrag);
            }
            if (this.groupOrientation != MdiGroupOrientation.Horizontal)
            {
                info.AddValue(bm.a("\u001D(5/*\u0015(3?4.;.354"), this.groupOrientation);
            }
            if (this.maxTabSize != 0)
            {
                info.AddValue(bm.a("\u0017;\"\u000E;8\t3 ?"), this.maxTabSize);
            }
            if (this.ShouldSerializeImageSize())
            {
                info.AddValue(bm.a("\u00137;=?\t3 ?"), this.imageSize);
            }
            if (this.scrollButtons != TabScrollButtons.Automatic)
            {
                info.AddValue(bm.a("\t9(566\u0018/..54)"), this.scrollButtons);
            }
            if (!this.showCloseButton)
            {
                info.AddValue(bm.a("\t25-\u001965)?\u0018/..54"), this.showCloseButton);
            }
            if (this.visualStyle != PanelVisualStyle.UseDefault)
            {
                info.AddValue(bm.a("\u000C3)/;6\t.#6?"), this.visualStyle);
            }
            if (this.tabCaptionTrimming != StringTrimming.Character)
            {
                info.AddValue(bm.a("\u000E;8\u0019;*.354\u000E(37734="), this.tabCaptionTrimming);
            }
            // The tab state styles and padding decide for themselves whether they are written,
            // through their own ShouldSerialize.
            if (this.tabStateStyles.ShouldSerialize())
            {
                info.AddValue(bm.a("\u000E;8\t.;.?\t.#6?)"), this.tabStateStyles);
            }
            if (!this.tabStripFormatStyle.IsEmpty)
            {
                info.AddValue(bm.a("\u000E;8\t.(3*\u001C5(7;.\t.#6?"), this.tabStripFormatStyle);
            }
            if (this.useFormIcons)
            {
                info.AddValue(bm.a(""), this.useFormIcons);
            }
            if (this.windowPadding.ShouldSerialize())
            {
                info.AddValue(bm.a("\r34>5-\n;>>34="), this.windowPadding);
            }
        }

        Control IFormatStyleOwner.Owner
        {
            get
            {
                // No owning control is reported for the format styles held here.
                return null;
            }
        }

        void IFormatStyleOwner.PropertyChange()
        {
            // When called through IFormatStyleOwner, notifies the manager the same way the setters
            // do.
            this.OnSettingChanged();
        }
    }


}
