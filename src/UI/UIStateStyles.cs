using System.ComponentModel;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI
{
    /// <summary>
    /// The format styles of an element in its states: normal, hot, pressed, selected and disabled.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UIStateStyles : IJanusXmlLayoutsSupport
    {
        private IFormatStyleOwner owner;
        private UIFormatStyle formatStyle;
        private UIFormatStyle hotFormatStyle;
        private UIFormatStyle pressedFormatStyle;
        private UIFormatStyle selectedFormatStyle;
        private UIFormatStyle disabledFormatStyle;

        /// <summary>
        /// A style made through this constructor has a null owner until the owner is assigned
        /// through geh.
        /// </summary>
        public UIStateStyles() : this(null)
        {
        }

        internal UIStateStyles(IFormatStyleOwner owner)
        {
            this.owner = owner;
            this.formatStyle = new UIFormatStyle(owner);
            this.hotFormatStyle = new UIFormatStyle(owner);
            this.pressedFormatStyle = new UIFormatStyle(owner);
            this.selectedFormatStyle = new UIFormatStyle(owner);
            this.disabledFormatStyle = new UIFormatStyle(owner);
        }

        /// <summary>
        /// The owner told when a style changes; the five styles follow it.
        /// </summary>
        internal IFormatStyleOwner geh
        {
            get { return this.owner; }
            set
            {
                // The owner is pushed to all five styles so that none of them keeps reporting
                // changes to the previous owner.
                this.owner = value;
                this.formatStyle.owner = value;
                this.hotFormatStyle.owner = value;
                this.pressedFormatStyle.owner = value;
                this.selectedFormatStyle.owner = value;
                this.disabledFormatStyle.owner = value;
            }
        }

        [Description("The format style of the element in its normal state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIFormatStyle FormatStyle
        {
            get { return this.formatStyle; }
        }

        [Description("The format style applied when the mouse is over the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIFormatStyle HotFormatStyle
        {
            get { return this.hotFormatStyle; }
        }

        [Description("The format style applied while the element is pressed.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIFormatStyle PressedFormatStyle
        {
            get { return this.pressedFormatStyle; }
        }

        [Description("The format style applied when the element is selected.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIFormatStyle SelectedFormatStyle
        {
            get { return this.selectedFormatStyle; }
        }

        [Description("The format style applied when the element is disabled.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIFormatStyle DisabledFormatStyle
        {
            get { return this.disabledFormatStyle; }
        }

        /// <summary>
        /// Whether any of the styles holds a setting.
        /// </summary>
        public bool ShouldSerialize()
        {
            // This is true as soon as one style is non-empty, the same test Serialize uses to
            // decide which styles it writes.
            return !this.formatStyle.IsEmpty || !this.hotFormatStyle.IsEmpty || !this.pressedFormatStyle.IsEmpty ||
                !this.selectedFormatStyle.IsEmpty || !this.disabledFormatStyle.IsEmpty;
        }

        /// <summary>
        /// Clears the settings of every style.
        /// </summary>
        public void Reset()
        {
            this.formatStyle.Reset();
            this.hotFormatStyle.Reset();
            this.pressedFormatStyle.Reset();
            this.selectedFormatStyle.Reset();
            this.disabledFormatStyle.Reset();
        }

        /// <summary>
        /// A copy of these styles with the settings of the other ones applied over them.
        /// </summary>
        internal UIStateStyles a(UIStateStyles other)
        {
            // The five styles that the constructor makes for merged are thrown away and replaced
            // by the merged ones. A null other throws on its first field access.
            UIStateStyles merged = new UIStateStyles(this.owner);
            merged.formatStyle = this.formatStyle.a(other.formatStyle);
            merged.hotFormatStyle = this.hotFormatStyle.a(other.hotFormatStyle);
            merged.pressedFormatStyle = this.pressedFormatStyle.a(other.pressedFormatStyle);
            merged.selectedFormatStyle = this.selectedFormatStyle.a(other.selectedFormatStyle);
            merged.disabledFormatStyle = this.disabledFormatStyle.a(other.disabledFormatStyle);
            return merged;
        }

        /// <summary>
        /// Releases the brushes and fonts the styles made.
        /// </summary>
        internal void a()
        {
            // Each of the five styles is released; the call works on the style objects held now.
            this.formatStyle.hbh();
            this.hotFormatStyle.hbh();
            this.pressedFormatStyle.hbh();
            this.selectedFormatStyle.hbh();
            this.disabledFormatStyle.hbh();
        }

        #region IJanusXmlLayoutsSupport

        string IJanusXmlLayoutsSupport.Identifier
        {
            // There is no identifier and no collection flag, so a layout treats this as one plain
            // object.
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return false; }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            // These names must match the ones Serialize writes, or a saved style is never found
            // again.
            this.a(reader, "FormatStyle", this.formatStyle);
            this.a(reader, "HotFormatStyle", this.hotFormatStyle);
            this.a(reader, "PressedFormatStyle", this.pressedFormatStyle);
            this.a(reader, "SelectedFormatStyle", this.selectedFormatStyle);
            this.a(reader, "DisabledFormatStyle", this.disabledFormatStyle);
        }

        private void a(JanusLayoutReader reader, string name, UIFormatStyle style)
        {
            // The style is cleared before reading. Empty styles are never written, so a missing
            // entry has to mean empty and not "keep the settings from before".
            style.Reset();
            PropertyValue value = reader[name];
            if (value != null)
                value.DeserializeObject(style);
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            // Empty styles are left out of the layout. Deserialize's reset turns their absence
            // back into empty styles.
            if (!this.formatStyle.IsEmpty)
                writer.AddValue("FormatStyle", this.formatStyle);
            if (!this.hotFormatStyle.IsEmpty)
                writer.AddValue("HotFormatStyle", this.hotFormatStyle);
            if (!this.pressedFormatStyle.IsEmpty)
                writer.AddValue("PressedFormatStyle", this.pressedFormatStyle);
            if (!this.selectedFormatStyle.IsEmpty)
                writer.AddValue("SelectedFormatStyle", this.selectedFormatStyle);
            if (!this.disabledFormatStyle.IsEmpty)
                writer.AddValue("DisabledFormatStyle", this.disabledFormatStyle);
        }

        #endregion
    }
}
