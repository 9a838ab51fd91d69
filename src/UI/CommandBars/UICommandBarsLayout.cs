/*
 * Holds one command-bar layout: a raw layout XML string plus key, description, tag, custom
 * properties, layout references and child layouts. It reads and writes all of these through
 * JanusLayoutReader and JanusLayoutWriter, from and to streams, XML strings and XmlReaders.
 * Layouts form a tree: each ChildLayouts collection points back to the layout that owns it, so
 * ParentLayout and CommandManagerInternal are found by walking up through ParentCollection. A
 * child layout may store only an incremental difference from its parent. MergedLayout rebuilds the
 * full layout by merging from the root down, and Update and Incremental2StandAlone turn a full
 * layout back into an increment. IsDirty compares the merged layout with the layout the attached
 * command manager reports.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI;
using Janus.Windows.UI.Internal;
using Janus.Windows.UI.Tab;
using Janus.Windows.UI.CommandBars;

using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;
using System.Xml;

using Janus.Windows.Common.Design;
using Janus.Windows.UI.Design;
using System.IO;

namespace Janus.Windows.UI.CommandBars
{

    /// <summary>
    /// Defines a Layout for the UICommandManager Control Bars.
    /// </summary>
    [TypeConverter(typeof(UICommandBarsLayoutConverter))]
    public class UICommandBarsLayout : ICloneable, IJanusLayout, IJanusXmlLayoutsSupport
    {
        /// <summary>
        /// Builds an empty layout and fills it through the private Load. An ArgumentException is
        /// thrown when the stream has no root layout entry.
        /// </summary>
        public static UICommandBarsLayout FromStream(Stream stream)
        {
            UICommandBarsLayout load = new UICommandBarsLayout();
            load.Load(stream);
            return load;
        }

        /// <summary>
        /// Parses the string and requires a root JanusLayout entry, throwing ArgumentException
        /// otherwise. The root entry then fills the new instance.
        /// </summary>
        public static UICommandBarsLayout FromXMLString(string xmlString)
        {
            UICommandBarsLayout load = new UICommandBarsLayout();
            JanusLayoutReader reader = JanusLayoutReader.FromString(xmlString);
            PropertyValue pv = reader[LayoutKey.JanusLayout];
            if (pv == null)
                throw new ArgumentException("Invalid XML layout format");
            pv.DeserializeObject(load);
            return load;
        }

        /// <summary>
        /// Loads the reader's whole remaining content into an XmlDocument first, so the reader is
        /// consumed. After that it applies the same root-entry check as FromXMLString.
        /// </summary>
        public static UICommandBarsLayout FromXMLReader(XmlReader xmlReader)
        {
            UICommandBarsLayout load = new UICommandBarsLayout();
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlReader);
            JanusLayoutReader reader = JanusLayoutReader.FromParentNode(doc);
            PropertyValue pv = reader[LayoutKey.JanusLayout];
            if (pv == null)
                throw new ArgumentException("Invalid XML layout format");
            pv.DeserializeObject(load);
            return load;
        }

        /// <summary>
        /// Identifies the layout in its collection; Serialize omits it while it is empty.
        /// </summary>
        private string commandLayoutKey = string.Empty;
        private object objectTag = null;

        /// <summary>
        /// Raw layout XML, either a full layout or an increment over the parent's merged layout, as
        /// JanusLayoutMerger.IsIncrementalLayout decides. An empty string is allowed.
        /// </summary>
        private string commandbarslayout = string.Empty;
        /// <summary>
        /// Stored current-layout flag. IsCurrentLayout only uses it while the layout is in no
        /// collection, and findCurrentLayout searches for it after deserialization.
        /// </summary>
        internal bool isCurrentLayout = false;
        /// <summary>
        /// IsDirty returns true at once while this is set; both branches of Update clear it.
        /// </summary>
        private bool dirty = false;
        private string description = string.Empty;

        /// <summary>
        /// Manager assigned through the internal UICommandManager property. It is separate from
        /// CommandManagerInternal, which comes from the parent collection, and Update and IsDirty
        /// do nothing without it.
        /// </summary>
        private UICommandManager _commandManager;
        private JanusCustomPropertyCollection customProperties;
        private UICommandBarsLayoutCollection _parentCollection;
        private JanusLayoutReferenceCollection layoutsRef;
        private UICommandBarsLayoutCollection childLayouts;

        /// <summary>
        /// Associated UICommandManager object.
        /// </summary>
        internal UICommandManager UICommandManager
        {
            get { return _commandManager; }
            set
            {
                // Assigning the same manager again changes nothing. Attaching any manager sets the
                // current flag, and detaching with null clears it.
                if (_commandManager != value)
                {
                    if (value == null)
                        isCurrentLayout = false;

                    _commandManager = value;

                    if (_commandManager != null)
                    {
                        isCurrentLayout = true;
                    }
                }
            }
        }
        


        #region IXmlLayoutSupport
        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return commandLayoutKey; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return false; }
        }
        void IJanusLayout.SetDataBinding(object datasource, string datamember)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Every value has a default when its entry is missing, so a sparse entry resets the fields
        /// rather than keeping old values. For example, with no CustomProperties entry the
        /// collection is emptied.
        /// </summary>
        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            commandLayoutKey = (string)JanusLayoutReader.GetPropertyValue(reader, LayoutKey.Key, typeof(string), string.Empty);

            // References are cleared first so that loaded ones replace, rather than extend, the
            // existing set.
            LayoutReferences.Clear();
            reader.DeserializeObject(LayoutKey.LayoutReferences, layoutsRef);

            isCurrentLayout = (bool)JanusLayoutReader.GetPropertyValue(reader, LayoutKey.IsCurrentLayout, typeof(bool), false);

            description = (string)JanusLayoutReader.GetPropertyValue(reader, LayoutKey.Description, typeof(string), string.Empty);

            // The child collection clears itself before loading, and each loaded child passes
            // through its insertion checks.
            reader.DeserializeObject(LayoutKey.ChildLayouts, this.childLayouts);

            PropertyValue pvCustomProperties = reader[LayoutKey.CustomProperties];
            if (pvCustomProperties != null)
                pvCustomProperties.DeserializeObject(this.customProperties);
            else
                customProperties.Clear();

            // A tag is stored as text plus an optional type name. For example, an int tag of 5 is
            // written with TagType "System.Int32" and read back through ConvertValue. If the type
            // cannot be resolved or converted, the raw string is kept.
            string tagValue = (string)JanusLayoutReader.GetPropertyValue(reader, LayoutKey.Tag, typeof(string), null);
            if (tagValue != null)
            {
                string tagType = (string)JanusLayoutReader.GetPropertyValue(reader, LayoutKey.TagType, typeof(string), null);
                if (tagType == null)
                    this.objectTag = tagValue;
                else
                {
                    try
                    {
                        this.objectTag = PropertyValue.ConvertValue(tagValue, System.Type.GetType(tagType));
                    }
                    catch
                    {
                        // ignore problem with loading an assemblie.
                        this.objectTag = tagValue;
                    }
                }
            }

            // A missing layout entry yields an empty layout string.
            RawXML rawUnPaired = (RawXML)JanusLayoutReader.GetPropertyValue(reader, LayoutKey.CommandBarsLayout, typeof(RawXML), new RawXML(string.Empty));
            commandbarslayout = rawUnPaired.XML;
        }

        /// <summary>
        /// Only non-default values are written; Deserialize's defaults restore everything that is
        /// omitted.
        /// </summary>
        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            if (this.commandLayoutKey != string.Empty)
                writer.AddValue(LayoutKey.Key, this.commandLayoutKey);

            if (this.layoutsRef.Count > 0)
                writer.AddValue(LayoutKey.LayoutReferences, this.LayoutReferences);

            if (this.description != string.Empty)
                writer.AddValue(LayoutKey.Description, this.description);

            if (this.childLayouts.Count > 0)
                writer.AddValue(LayoutKey.ChildLayouts, this.childLayouts);

            if (this.commandbarslayout != string.Empty)
                writer.AddValue(LayoutKey.CommandBarsLayout, new RawXML(this.commandbarslayout));

            if (this.isCurrentLayout)
                writer.AddValue(LayoutKey.IsCurrentLayout, this.isCurrentLayout);

            if (this.customProperties.Count > 0)
                writer.AddValue(LayoutKey.CustomProperties, this.customProperties);

            if (this.objectTag != null)
            {
                // String tags carry no TagType entry, and Deserialize treats a missing TagType as
                // a plain string.
                if (!(this.objectTag is string))
                    writer.AddValue(LayoutKey.TagType, this.objectTag.GetType().FullName);
                writer.AddValue(LayoutKey.Tag, this.objectTag);
            }
        }
        #endregion

        public UICommandBarsLayout()
        {
            // The child collection is created with this layout as its parent, so each child's
            // ParentLayout resolves to this instance.
            this.childLayouts = new UICommandBarsLayoutCollection(this);
            this.layoutsRef = new JanusLayoutReferenceCollection();
            this.customProperties = new JanusCustomPropertyCollection();
        }

        /// <summary>
        /// Gets or sets the key used to identify the layout in a collection.
        /// </summary>
        [DefaultValue("")]
        [Description("Represents the key used to identify the layout in a collection")]
        public string Key
        {
            get { return this.commandLayoutKey; }
            set
            {
                if (commandLayoutKey != value)
                {
                    // Keys compare case-insensitively under the invariant culture. Changing only
                    // the case, such as "Main" to "MAIN", skips the duplicate check. Any other new
                    // key throws if a sibling already uses it in any casing.
                    if ((_parentCollection != null) && string.Compare(commandLayoutKey, value, true, CultureInfo.InvariantCulture) != 0)
                        if (_parentCollection.Contains(value))
                            throw new InvalidOperationException("Cannot rename the key. A layout with the specified key already exist");

                    this.commandLayoutKey = value;
                }
            }
        }

        [DefaultValue(null)]
        [Editor("Janus.Windows.UI.Design.ObjectTypeEditor", typeof(UITypeEditor))]
        public object Tag
        {
            get { return this.objectTag; }
            set { this.objectTag = value; }
        }

        public JanusCustomPropertyCollection CustomProperties
        {
            get { return this.customProperties; }
        }
        
        [DefaultValue("")]
        [Browsable(false)]
        [Localizable(true)]
        public string LayoutString
        {
            get { return commandbarslayout; }
            set { commandbarslayout = value; }
        }

        [DefaultValue(false)]
        public bool IsCurrentLayout
        {
            // Once the layout is reached through a collection with a manager, the manager's
            // CurrentLayout decides the answer and the stored flag is ignored.
            get
            {
                if (this.CommandManagerInternal != null)
                {
                    if (this.CommandManagerInternal.CurrentLayout == this)
                        return true;
                    return false;
                }
                else
                    return isCurrentLayout;
            }
            set
            {
                // Inside a collection, true makes this the manager's current layout. False sets
                // the manager's CurrentLayout to null, whichever layout was current.
                if (_parentCollection != null)
                {
                    if (value)
                        _parentCollection.CommandManagerInternal.CurrentLayout = this;
                    else
                        _parentCollection.CommandManagerInternal.CurrentLayout = null;
                }
                else
                    isCurrentLayout = value;
            }
        }

        /// <summary>
        /// Gets a value indicating the merged layout.
        /// </summary>
        internal UICommandBarsLayout MergedLayout
        {
            // A root layout returns itself rather than a copy. Otherwise the parent's merged
            // layout is built recursively and merged with this into a new instance. For a
            // grandchild, the root is merged with the child, and the result is merged with the
            // grandchild, producing a fresh object on each call.
            get
            {
                if (ParentLayout == null)
                    return this;

                JanusLayoutMerger merger = new JanusLayoutMerger();
                UICommandBarsLayout parentMergedlayout = ParentLayout.MergedLayout;

                UICommandBarsLayout outLayout = new UICommandBarsLayout();
                merger.MergeLayouts(outLayout, parentMergedlayout, this);

                return outLayout;
            }
        }

        /// <summary>
        /// Resolves through the collection chain up to the top-level collection that holds the
        /// manager; it is null when the layout is detached.
        /// </summary>
        internal UICommandManager CommandManagerInternal
        {
            get
            {
                if (_parentCollection != null)
                    return _parentCollection.CommandManagerInternal;

                return null;
            }
        }

        /// <summary>
        /// Gets a reference to the layout that is the parent of the current layout.
        /// </summary>
        [Browsable(false)]
        public UICommandBarsLayout ParentLayout
        {
            get
            {
                if (_parentCollection != null)
                    return _parentCollection.Parent;
                return null;
            }
        }

        internal UICommandBarsLayoutCollection ParentCollection
        {
            get { return _parentCollection; }
            set { _parentCollection = value; }
        }

        /// <summary>
        /// Updates the layout based on the current state of the Command Manager.
        /// </summary>
        public void Update()
        {
            // A root layout takes the manager's layout string and reference collection directly;
            // the collection object is assigned, not copied. A child layout is rewritten as an
            // increment against its parent's merged layout.
            if (_commandManager != null)
            {
                if (ParentLayout == null)
                {
                    UICommandBarsLayout managerLayout = _commandManager.GetLayout();
                    this.commandbarslayout = managerLayout.commandbarslayout;
                    this.layoutsRef = managerLayout.layoutsRef;

                    dirty = false;
                }
                else
                {
                    // when an incremental layout is updated, its an incremental layout againg.
                    JanusLayoutMerger merger = new JanusLayoutMerger();
                    UICommandBarsLayout currentLayout = _commandManager.GetLayout();

                    merger.CreateIncrementalLayout(this, ParentLayout.MergedLayout, currentLayout);

                    dirty = false;
                }
            }
        }

        /// <summary>
        /// Saves the layout to a Binary Stream.
        /// </summary>
        /// <param name="stream">The Stream object, usually an instance of <see cref="FileStream" />.</param>
        public void Save(Stream stream)
        {
            // LayoutType marks the root entry as a command bars layout. The same root key is what
            // Load and the From methods check for.
            PropertyValue pvCommandBar = new PropertyValue(LayoutKey.JanusLayout, this);
            pvCommandBar.LayoutType = "CommandBars";
            JanusLayoutWriter cmWriter = new JanusLayoutWriter(pvCommandBar, true);

            cmWriter.FillStream(stream);
        }

        /// <summary>
        /// Saves the layout to a XmlWriter object.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter object that receives the output of the current layout</param>
        public void Save(XmlWriter xmlWriter)
        {
            PropertyValue pvCommandBar = new PropertyValue(LayoutKey.JanusLayout, this);
            pvCommandBar.LayoutType = "CommandBars";
            JanusLayoutWriter cmWriter = new JanusLayoutWriter(pvCommandBar, false);

            // WriteRaw inserts the text into the writer as is, without escaping.
            xmlWriter.WriteRaw(cmWriter.ToString());
        }

        /// <summary>
        /// Gets the current command bars layout in a XML string
        /// </summary>
        /// <returns>A xml reprentation of the current command bars layout</returns>
        public string GetXmlString()
        {
            PropertyValue pvCommandBar = new PropertyValue(LayoutKey.JanusLayout, this);
            pvCommandBar.LayoutType = "CommandBars";
            JanusLayoutWriter cmWriter = new JanusLayoutWriter(pvCommandBar, false);

            return cmWriter.ToString();
        }

        /// <summary>
        /// Checks for the root entry before deserializing into this instance, so a foreign stream
        /// fails with ArgumentException.
        /// </summary>
        private void Load(Stream stream)
        {
            JanusLayoutReader reader = JanusLayoutReader.FromStream(stream);

            PropertyValue pv = reader[LayoutKey.JanusLayout];
            if (pv == null)
                throw new ArgumentException("Invalid stream format");

            reader.DeserializeObject(LayoutKey.JanusLayout, this);
        }

        #region ICloneable Members

        /// <summary>
        /// Copies the key, layout string and description, and creates new custom property objects.
        /// The reference items and the tag object are shared with the original. Child layouts, the
        /// current flag and the parent collection are not copied, so the clone starts detached.
        /// </summary>
        public object Clone()
        {
            UICommandBarsLayout clone = new UICommandBarsLayout();

            clone.commandLayoutKey = commandLayoutKey;
            clone.commandbarslayout = commandbarslayout;

            foreach (JanusLayoutReference layoutRef in layoutsRef)
                clone.LayoutReferences.Add(layoutRef);

            clone.objectTag = this.objectTag;
            clone.description = this.description;
            foreach (JanusCustomProperty property in customProperties)
                clone.customProperties.Add(new JanusCustomProperty(property.Name, property.Value));

            return clone;
        }

        /// <summary>
        /// Clones the layout and its children (optionally).
        /// </summary>
        /// <param name="includeChildren">True to include all child layouts in the cloning process, otherwise false.</param>
        /// <returns>The cloned copy of the UICommandBarsLayout object, including parent and children (optionally).</returns>
        public UICommandBarsLayout CloneLayout(bool includeChildren)
        {
            // Recursive. Adding each cloned child to the clone's child collection sets its parent
            // and runs Incremental2StandAlone.
            UICommandBarsLayout clone = (UICommandBarsLayout)this.Clone();

            if (includeChildren)
                foreach (UICommandBarsLayout childlayout in this.childLayouts)
                    clone.childLayouts.Add(childlayout.CloneLayout(true));

            return clone;
        }

        #endregion

        /// <summary>
        /// Gets a value indicating wheter the current layout is dirty.
        /// </summary>
        /// <returns>True of the layout is dirty and needs to be recalculated, otherwise false.</returns>
        public bool IsDirty()
        {
            // Always false without an attached manager. Otherwise the manager's current layout is
            // compared with this layout merged over its ancestors.
            if (_commandManager != null)
            {
                if (dirty)
                    return true;

                UICommandBarsLayout currentLayout = _commandManager.GetLayout();
                bool isDirty = !Compare(this.MergedLayout, currentLayout);

                return isDirty;
            }

            return false;
        }

        /// <summary>
        /// Two layouts count as equal only when their strings match exactly and neither has any
        /// layout references, so any reference makes the layout dirty.
        /// </summary>
        private bool Compare(UICommandBarsLayout refLayout, UICommandBarsLayout layout)
        {
            // this is a compare method to check if the layout is dirty.
            if (refLayout.commandbarslayout != layout.commandbarslayout)
                return false;

            if (refLayout.LayoutReferences.Count > 0 || layout.LayoutReferences.Count > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Gets or sets a string that can be used to store an informational description in the layout.
        /// </summary>
        [DefaultValue("")]
        [Description("Represents a string that can be used to store an informational description in the layout.")]
        public string Description
        {
            get { return this.description; }
            set
            {
                this.description = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public JanusLayoutReferenceCollection LayoutReferences
        {
            get { return layoutsRef; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UICommandBarsLayoutCollection ChildLayouts
        {
            get { return childLayouts; }
        }

        /// <summary>
        /// Applies only to layouts that have a parent. An empty or full layout string is rewritten
        /// as an increment against the parent's merged layout, and strings that are already
        /// incremental are left alone. The collection calls this after insertion, once ParentLayout
        /// is available.
        /// </summary>
        internal void Incremental2StandAlone()
        {
            if (ParentLayout != null)
            {
                if (this.commandbarslayout == string.Empty || !JanusLayoutMerger.IsIncrementalLayout(this.commandbarslayout))
                {
                    JanusLayoutMerger merger = new JanusLayoutMerger();
                    merger.CreateIncrementalLayout(this, ParentLayout.MergedLayout, this);
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first layout whose stored flag is set.
        /// </summary>
        internal UICommandBarsLayout findCurrentLayout()
        {
            if (isCurrentLayout)
                return this;

            foreach (UICommandBarsLayout childlayout in childLayouts)
            {
                UICommandBarsLayout layout = childlayout.findCurrentLayout();
                if (layout != null)
                    return layout;
            }

            return null;
        }

        /// <summary>
        /// A full layout is standalone. An incremental one defers to its parent, so the chain ends
        /// true at the first full ancestor and false if it reaches the root still incremental.
        /// </summary>
        internal bool isStandAlone
        {
            get
            {
                if (JanusLayoutMerger.IsIncrementalLayout(this.commandbarslayout))
                {
                    if (ParentLayout == null)
                        return false;
                    else
                        return ParentLayout.isStandAlone;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Indicates whether the current UICommandBarsLayout instance can be saved and loaded alone in a stream. 
        /// </summary>
        [Browsable(false)]
        public bool StandAlone
        {
            get
            {
                // Unlike isStandAlone, this ignores ancestors and looks only at this layout's own
                // string; an empty string counts as standalone.
                if (commandbarslayout != string.Empty && JanusLayoutMerger.IsIncrementalLayout(commandbarslayout))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Gets a new UICommandBarsLayout (without parent layout) that represents the current instance. 
        /// </summary>
        /// <returns>A standalone UICommandBarsLayout instance.</returns>
        public UICommandBarsLayout ConvertToStandAlone()
        {
            // A standalone layout becomes a clone without children. Otherwise the merged layout
            // gets this layout's key, tag and description and has its current flag cleared.
            if (StandAlone)
                return CloneLayout(false);

            UICommandBarsLayout outLayout = MergedLayout;
            outLayout.isCurrentLayout = false;
            outLayout.commandLayoutKey = this.commandLayoutKey;
            outLayout.objectTag = this.objectTag;
            outLayout.description = this.description;

            return outLayout;
        }

        #region IJanusLayout implementation

        IJanusLayout IJanusLayout.Clone()
        {
            return (IJanusLayout)this.Clone();
        }

        /// <summary>
        /// The manager found through the collection chain, null when the layout is detached.
        /// </summary>
        IJanusControl IJanusLayout.Owner
        {
            get { return this.CommandManagerInternal; }
        }

        object IJanusLayout.DataSource
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        string IJanusLayout.DataMember
        {
            get { return String.Empty; }
            set { throw new NotSupportedException(); }
        }
        #endregion

    }

    /// <summary>
    /// Lets the designer emit code for a layout as a call to the parameterless constructor.
    /// </summary>
    public class UICommandBarsLayoutConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                // Update runs first so the layout captures the manager's current state before code
                // is generated.
                if (value != null)
                {
                    UICommandBarsLayout layout = (UICommandBarsLayout)value;
                    layout.Update();
                }
                System.Type[] paramTypes = new System.Type[] { };
                ConstructorInfo info = typeof(UICommandBarsLayout).GetConstructor(paramTypes);

                object[] paramValues = new object[] { };
                // Passing false as isComplete means the remaining properties are serialized
                // separately after construction.
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(info, paramValues, false);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
