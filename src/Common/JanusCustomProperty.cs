/*
 * Holds a named value that can belong to a collection and be saved to and loaded from an XML
 * layout. The owner reference ties the two halves of its state together: while an owner is set,
 * the name cannot change, but the value can. Serialize writes the name, then the value's
 * assembly-qualified type name for non-string values, then the value. Deserialize reads the same
 * keys back and uses the stored type name to turn the text into a typed value through
 * PropertyValue.ConvertValue.
 */
using System;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.Common
{
    public class JanusCustomProperty : IJanusXmlLayoutsSupport
    {
        private string propertyName;
        private object propertyValue;
        /// <summary>
        /// The collection holding this property, or null when it stands alone; while it is set,
        /// Name refuses renames.
        /// </summary>
        private JanusCustomPropertyCollection owner;

        /// <summary>
        /// Builds an unowned property with default name text and a null value, which Deserialize
        /// then fills in.
        /// </summary>
        public JanusCustomProperty() : this(null, bi.a(""), null)
        {
        }

        public JanusCustomProperty(string name, object propertyValue) : this(null, name, propertyValue)
        {
        }

        internal JanusCustomProperty(JanusCustomPropertyCollection owner, string name, object propertyValue)
        {
            propertyName = name;
            this.propertyValue = propertyValue;
            this.owner = owner;
        }

        internal JanusCustomPropertyCollection GetOwner()
        {
            return owner;
        }

        internal void SetOwner(JanusCustomPropertyCollection collection)
        {
            owner = collection;
        }

        public string Name
        {
            get { return propertyName; }
            set
            {
                // Setting the current name again is allowed even while owned, because only an
                // actual change reaches the owner check.
                if (propertyName != value)
                {
                    if (owner != null)
                    {
                        throw new InvalidOperationException(bi.a(""));
                    }
                    propertyName = value;
                }
            }
        }

        public object Value
        {
            get { return propertyValue; }
            set { propertyValue = value; }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
        {
            propertyName = (string)JanusLayoutReader.GetPropertyValue(info, bi.a("\u0014;7?"), typeof(string), bi.a(""));
            string typeName = (string)JanusLayoutReader.GetPropertyValue(info, bi.a("\u000C;6/?\u000E#*?"), typeof(string), bi.a(""));
            // When the type-name read returns the same default that was passed to it, the value
            // was written as a string, so the raw text is kept.
            if (typeName == bi.a(""))
            {
                propertyValue = JanusLayoutReader.GetPropertyValue(info, bi.a("\u000C;6/?"), typeof(string), null);
                return;
            }
            propertyValue = JanusLayoutReader.GetPropertyValue(info, bi.a("\u000C;6/?"), typeof(string), null);
            // If Type.GetType cannot resolve the name, it yields null and the conversion throws;
            // since the assignment comes only after ConvertValue returns, the string value read
            // above stays in place.
            try
            {
                propertyValue = PropertyValue.ConvertValue((string)propertyValue, Type.GetType(typeName));
            }
            catch
            {
            }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            if (propertyName != null && propertyName.Length > 0)
            {
                writer.AddValue(bi.a("\u0014;7?"), propertyName);
            }
            if (propertyValue != null)
            {
                // Strings get no type-name entry, so Deserialize sees the default type name and
                // keeps the text as is.
                if (!(propertyValue is string))
                {
                    writer.AddValue(bi.a("\u000C;6/?\u000E#*?"), propertyValue.GetType().AssemblyQualifiedName);
                }
                writer.AddValue(bi.a("\u000C;6/?"), propertyValue);
            }
        }

        /// <summary>
        /// A null identifier makes PropertyValue.Write skip the identifier attribute for this
        /// object.
        /// </summary>
        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        /// <summary>
        /// False means PropertyValue.Write adds no collection-marker attribute.
        /// </summary>
        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return false; }
        }
    }
}
