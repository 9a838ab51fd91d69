/*
 * Represents a named category with an optional tag, read and written through the layout reader and
 * writer. The category name serves as the identifier. A tag that is not a string is saved with its
 * type name so it can be converted back when loaded.
 */
using System;
using System.ComponentModel;
using Janus.Windows.Common.Layouts;
using System.Drawing.Design;
using Janus.Windows.Common.Design;
using Janus.Windows.UI.Design;

namespace Janus.Windows.UI.CommandBars
{ 
    /// <summary>
    /// Represents a named category used to group commands.
    /// </summary>
    [TypeConverter("Janus.Windows.UI.Design.UICommandCategoryConverter")]
    public class UICommandCategory : IJanusXmlLayoutsSupport
    {
        private string category = string.Empty;
        private object tag = null;

        public UICommandCategory()
        {
        }

        public UICommandCategory(string category)
        {
            this.category = category;
        }

        /// <summary>
        /// Gets or sets the name of the Category.
        /// </summary>
        [Description("Represents the name of the UICommandCategory.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string CategoryName
        {
            get { return category; }
            // Assigning the same name again changes nothing.
            set
            {
                if (this.category != value)
                {
                    this.category = value;
                }
            }
        }

        #region IXmlLayoutSupport
        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return category; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return false; }
        }

        [DefaultValue(null)]
        [Editor("Janus.Windows.UI.Design.ObjectTypeEditor", typeof(UITypeEditor))]
        [Browsable(false)]
        public object Tag
        {
            get { return tag; }
            set
            {
                if (tag != value)
                {
                    tag = value;
                }
            }
        }
        /// <summary>
        /// A missing Tag entry resets the tag to null. When the type named by TagType cannot be
        /// loaded or converted, the raw string is kept as the tag.
        /// </summary>
        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            string tagValue = (string)JanusLayoutReader.GetPropertyValue(reader, Key.Tag, typeof(string), null);
            if (tagValue != null)
            {
                string tagType = (string)JanusLayoutReader.GetPropertyValue(reader, Key.TagType, typeof(string), null);
                if (tagType != null)
                {
                    try
                    {
                        Type type = System.Type.GetType(tagType);
                        this.tag = PropertyValue.ConvertValue(tagValue, type);
                    }
                    catch
                    {
                        // ignore problem with loading an assemblie.
                        this.tag = tagValue;
                    }
                }
                else
                    this.tag = tagValue;
            }
            else
                this.tag = null;

            // A missing name entry resets the name to empty, matching Serialize, which skips empty
            // names.
            this.category = (string)JanusLayoutReader.GetPropertyValue(reader, Key.Name, typeof(string), string.Empty);
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            if (this.category.Length > 0)
                info.AddValue(Key.Name, this.category);

            if (this.tag != null)
            {
                // String tags are written without a type, and Deserialize treats a missing TagType
                // as a plain string.
                if (this.tag.GetType() != typeof(string))
                    info.AddValue(Key.TagType, this.tag.GetType().FullName);
                info.AddValue(Key.Tag, this.tag);
            }
        }
        #endregion

    }
}
