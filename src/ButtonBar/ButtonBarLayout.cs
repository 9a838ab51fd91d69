using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Xml;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ButtonBar
{
    /// <summary>
    /// A saved arrangement of a ButtonBar (its groups, items and settings) under a key.
    /// </summary>
    public class ButtonBarLayout : IJanusLayout, IJanusXmlLayoutsSupport
    {
        /// <summary>
        /// Key and LayoutString never hold null: their setters store null as "", and Serialize
        /// reads layoutString.Length without a check.
        /// </summary>
        private string key = "";
        private string layoutString = "";
        private bool allowEdit = true;
        private ButtonBarLayoutCollection childLayouts;
        private JanusLayoutReferenceCollection layoutReferences = new JanusLayoutReferenceCollection();
        /// <summary>
        /// Set by ButtonBarLayoutCollection on insert and cleared on removal; gkr climbs these
        /// links.
        /// </summary>
        internal ButtonBarLayoutCollection parentCollection;
        private ButtonBar appliedTo;

        // Whether this is the current layout of its ButtonBar (saved with the layouts).
        internal bool ph;

        public ButtonBarLayout()
        {
            childLayouts = new ButtonBarLayoutCollection(this);
        }

        public static ButtonBarLayout FromStream(Stream stream)
        {
            return FromReader(JanusLayoutReader.FromStream(stream));
        }

        public static ButtonBarLayout FromXMLString(string xmlString)
        {
            return FromReader(JanusLayoutReader.FromString(xmlString));
        }

        /// <summary>
        /// XmlDocument.Load consumes the rest of the reader, so pass one positioned at the layout's
        /// root.
        /// </summary>
        public static ButtonBarLayout FromXMLReader(XmlReader xmlReader)
        {
            XmlDocument document = new XmlDocument();
            document.Load(xmlReader);
            return FromReader(JanusLayoutReader.FromParentNode(document));
        }

        private static ButtonBarLayout FromReader(JanusLayoutReader reader)
        {
            ButtonBarLayout layout = new ButtonBarLayout();
            // The root must hold a ButtonBarLayout element; any other XML throws ArgumentException
            // rather than giving an empty layout.
            PropertyValue value = reader["ButtonBarLayout"];
            if (value == null)
            {
                throw new ArgumentException("Invalid XML layout format");
            }
            value.DeserializeObject(layout);
            return layout;
        }

        [DefaultValue("")]
        public string Key
        {
            get { return key; }
            set { key = value == null ? "" : value; }
        }

        [Browsable(false), DefaultValue("")]
        public string LayoutString
        {
            get { return layoutString; }
            set { layoutString = value == null ? "" : value; }
        }

        [DefaultValue(true)]
        public bool AllowEdit
        {
            get { return allowEdit; }
            set { allowEdit = value; }
        }

        internal bool a()
        {
            return allowEdit;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonBarLayoutCollection ChildLayouts
        {
            get { return childLayouts; }
        }

        // The ButtonBar whose Layouts hold this layout.
        internal ButtonBar gkr()
        {
            // Climbs through the layouts owning each child collection. For a layout in
            // bar.Layouts[0].ChildLayouts, that collection's ownerLayout is the parent layout,
            // whose parentCollection is bar.Layouts, whose ownerLayout is null, so bar is
            // returned. A layout in no collection, or under a parent in none, gives null.
            ButtonBarLayoutCollection collection = parentCollection;
            while (collection != null && collection.ownerLayout != null)
            {
                collection = collection.ownerLayout.parentCollection;
            }
            return collection == null ? null : collection.owner;
        }

        // The ButtonBar the layout is applied to as its current layout, or none.
        internal void a(ButtonBar buttonBar)
        {
            // Null forgets the bar but leaves ph as it was; only a non-null bar marks the layout
            // current.
            appliedTo = buttonBar;
            if (buttonBar != null)
            {
                ph = true;
            }
        }

        // The layout whose settings are loaded.
        internal ButtonBarLayout gks()
        {
            return this;
        }

        /// <summary>
        /// Stores the present arrangement of the ButtonBar the layout is applied to.
        /// </summary>
        public void Update()
        {
            // The bar it was applied to wins over the bar that holds it. Nothing is stored when
            // AllowEdit is false or neither bar exists.
            ButtonBar buttonBar = appliedTo != null ? appliedTo : gkr();
            if (buttonBar != null && allowEdit)
            {
                layoutString = buttonBar.GetLayout().LayoutString;
            }
        }

        public override string ToString()
        {
            return key;
        }

        #region IJanusLayout Members

        void IJanusLayout.SetDataBinding(object datasource, string datamember)
        {
            throw new NotSupportedException();
        }

        IJanusLayout IJanusLayout.Clone()
        {
            // Only key, layout string and AllowEdit are copied: the clone has no children or
            // references, is not marked current and belongs to no collection, so its Owner is
            // null.
            ButtonBarLayout layout = new ButtonBarLayout();
            layout.key = key;
            layout.layoutString = layoutString;
            layout.allowEdit = allowEdit;
            return layout;
        }

        IJanusControl IJanusLayout.Owner
        {
            get { return gkr(); }
        }

        object IJanusLayout.DataSource
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        string IJanusLayout.DataMember
        {
            get { return ""; }
            set { throw new NotSupportedException(); }
        }

        [Browsable(false)]
        public JanusLayoutReferenceCollection LayoutReferences
        {
            get { return layoutReferences; }
        }

        #endregion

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
            // Values equal to the defaults Deserialize uses are left out: AllowEdit is written
            // only when false, IsCurrentLayout only when set.
            writer.AddValue("Key", key);
            if (!allowEdit)
            {
                writer.AddValue("AllowEdit", allowEdit);
            }
            if (ph)
            {
                writer.AddValue("IsCurrentLayout", true);
            }
            if (childLayouts.Count > 0)
            {
                writer.AddValue("ChildLayouts", childLayouts);
            }
            if (layoutString.Length > 0)
            {
                // Written as raw XML so the saved arrangement nests as markup rather than as
                // escaped text.
                writer.AddValue("LayoutString", new RawXML(layoutString));
            }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            key = (string)JanusLayoutReader.GetPropertyValue(reader, "Key", typeof(string), "");
            // Missing elements fall back to the defaults Serialize omits, so a minimal document
            // gives an editable, non-current layout.
            allowEdit = (bool)JanusLayoutReader.GetPropertyValue(reader, "AllowEdit", typeof(bool), true);
            ph = (bool)JanusLayoutReader.GetPropertyValue(reader, "IsCurrentLayout", typeof(bool), false);
            // Cleared first so reading into a used layout replaces its children instead of
            // appending.
            childLayouts.Clear();
            reader.DeserializeObject("ChildLayouts", childLayouts);
            // A missing LayoutString element reads the same as an empty one.
            RawXML xml = (RawXML)JanusLayoutReader.GetPropertyValue(reader, "LayoutString", typeof(RawXML), new RawXML(""));
            layoutString = xml.XML;
        }

        #endregion
    }

    /// <summary>
    /// The layouts of a ButtonBar, or the child layouts of a layout.
    /// </summary>
    public class ButtonBarLayoutCollection : CollectionBase, IJanusXmlLayoutsSupport
    {
        internal ButtonBar owner;
        internal ButtonBarLayout ownerLayout;

        internal ButtonBarLayoutCollection(ButtonBar owner)
        {
            this.owner = owner;
        }

        internal ButtonBarLayoutCollection(ButtonBarLayout ownerLayout)
        {
            this.ownerLayout = ownerLayout;
        }

        public ButtonBarLayout this[int index]
        {
            get { return (ButtonBarLayout)InnerList[index]; }
        }

        public int Add(ButtonBarLayout layout)
        {
            return List.Add(layout);
        }

        /// <summary>
        /// Keeps the back link gkr follows; removal clears it again.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            ((ButtonBarLayout)value).parentCollection = this;
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((ButtonBarLayout)value).parentCollection = null;
        }

        // The layout saved as the current one, searched in the children too; null when none is.
        internal ButtonBarLayout gkw()
        {
            // Depth-first in list order: a marked parent wins over its children, and the first
            // marked layout found is returned even if others are marked.
            foreach (ButtonBarLayout layout in InnerList)
            {
                if (layout.ph)
                {
                    return layout;
                }
                ButtonBarLayout child = layout.ChildLayouts.gkw();
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return true; }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            writer.AddList(this, "ButtonBarLayout");
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            reader.ReadList(this, typeof(ButtonBarLayout));
        }

        #endregion
    }

    /// <summary>
    /// The visual style of each area of the ButtonBar; Default takes the control's VisualStyle.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ButtonBarVisualStyleAreas : IJanusXmlLayoutsSupport
    {
        private ButtonBar owner;
        private VisualStyle backgroundStyle = VisualStyle.Default;
        private VisualStyle controlBorderStyle = VisualStyle.Default;
        private VisualStyle groupsStyle = VisualStyle.Default;
        private VisualStyle itemsStyle = VisualStyle.Default;

        internal ButtonBarVisualStyleAreas(ButtonBar owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Throws InvalidEnumArgumentException before anything is assigned, so a failed set leaves
        /// the field unchanged and the owner is not notified.
        /// </summary>
        private static VisualStyle Set(VisualStyle value)
        {
            if (!Enum.IsDefined(typeof(VisualStyle), value))
            {
                throw new InvalidEnumArgumentException();
            }
            return value;
        }

        [DefaultValue(VisualStyle.Default)]
        public VisualStyle BackgroundStyle
        {
            get { return backgroundStyle; }
            set
            {
                backgroundStyle = Set(value);
                // The owner is told even when the value is unchanged; each setter reports only its
                // own ThemedArea flag.
                owner.OnThemedAreaChanged(ThemedArea.Background);
            }
        }

        [DefaultValue(VisualStyle.Default)]
        public VisualStyle ControlBorderStyle
        {
            get { return controlBorderStyle; }
            set
            {
                controlBorderStyle = Set(value);
                owner.OnThemedAreaChanged(ThemedArea.Border);
            }
        }

        [DefaultValue(VisualStyle.Default)]
        public VisualStyle GroupsStyle
        {
            get { return groupsStyle; }
            set
            {
                groupsStyle = Set(value);
                owner.OnThemedAreaChanged(ThemedArea.Groups);
            }
        }

        [DefaultValue(VisualStyle.Default)]
        public VisualStyle ItemsStyle
        {
            get { return itemsStyle; }
            set
            {
                itemsStyle = Set(value);
                owner.OnThemedAreaChanged(ThemedArea.Items);
            }
        }

        // Whether any area has its own style (then the areas are saved).
        internal bool a()
        {
            return backgroundStyle != VisualStyle.Default || controlBorderStyle != VisualStyle.Default
                || groupsStyle != VisualStyle.Default || itemsStyle != VisualStyle.Default;
        }

        public override string ToString()
        {
            // Empty so the property grid shows no summary text beside the expandable entry.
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
            // All four are always written, defaults included; whether the areas are saved at all
            // rests with a().
            writer.AddValue("BackgroundStyle", backgroundStyle);
            writer.AddValue("ControlBorderStyle", controlBorderStyle);
            writer.AddValue("GroupsStyle", groupsStyle);
            writer.AddValue("ItemsStyle", itemsStyle);
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            // Fields are set directly, so OnThemedAreaChanged is not called; missing elements read
            // as Default.
            backgroundStyle = (VisualStyle)JanusLayoutReader.GetPropertyValue(reader, "BackgroundStyle", typeof(VisualStyle), VisualStyle.Default);
            controlBorderStyle = (VisualStyle)JanusLayoutReader.GetPropertyValue(reader, "ControlBorderStyle", typeof(VisualStyle), VisualStyle.Default);
            groupsStyle = (VisualStyle)JanusLayoutReader.GetPropertyValue(reader, "GroupsStyle", typeof(VisualStyle), VisualStyle.Default);
            itemsStyle = (VisualStyle)JanusLayoutReader.GetPropertyValue(reader, "ItemsStyle", typeof(VisualStyle), VisualStyle.Default);
        }

        #endregion
    }
}
