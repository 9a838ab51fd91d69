using System;
using System.IO;
using System.Xml;

namespace Janus.Windows.Common.Layouts
{
    /// <summary>
    /// Reads the named values of one level of layout XML.
    /// </summary>
    public class JanusLayoutReader
    {
        public const string CustomLayoutKey = "CustomLayout";

        /// <summary>
        /// When null there is nothing to read: the indexer returns null and ReadList leaves the
        /// list empty.
        /// </summary>
        internal XmlNode node;
        private IJanusLayout layout;

        public JanusLayoutReader()
        {
        }

        internal static JanusLayoutReader FromNode(XmlNode node, IJanusLayout layout)
        {
            JanusLayoutReader reader = new JanusLayoutReader();
            reader.node = node;
            reader.layout = layout;
            return reader;
        }

        // Fills the list again with an object of the type for each element of this level (the layouts' collections).
        internal void ReadList(System.Collections.IList list, Type type)
        {
            // The list is cleared even when there is no node.
            list.Clear();
            if (node == null)
            {
                return;
            }
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    // The type needs a public parameterless constructor, or Activator throws.
                    object value = Activator.CreateInstance(type);
                    PropertyValue.FromXmlNode(child, null).DeserializeObject(value);
                    list.Add(value);
                }
            }
        }

        /// <summary>
        /// CheckCharacters is off, so characters outside the XML range do not stop the load.
        /// Whitespace nodes are kept, and JanusLayoutMerger compares them in OuterXml.
        /// </summary>
        internal static XmlDocument Load(TextReader text)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.CheckCharacters = false;
            settings.ConformanceLevel = ConformanceLevel.Auto;
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            using (XmlReader reader = XmlReader.Create(text, settings))
            {
                document.Load(reader);
            }
            return document;
        }

        public static JanusLayoutReader FromStream(Stream stream)
        {
            return FromParentNode(Load(new StreamReader(stream)));
        }

        public static JanusLayoutReader FromString(string xml)
        {
            return FromParentNode(Load(new StringReader(xml)));
        }

        public static JanusLayoutReader FromParentNode(XmlDocument document)
        {
            // Readers made from a stream or a string carry no layout, so PropertyValue receives
            // null.
            return FromNode(document, null);
        }

        public static JanusLayoutReader FromLayout(IJanusLayout layout)
        {
            return FromNode(Load(new StringReader(layout.LayoutString)), layout);
        }

        public PropertyValue this[string name]
        {
            get
            {
                if (node == null)
                {
                    return null;
                }
                // StoreInLayout keeps an empty key as "Layout": read it back the same way.
                if (name.Length == 0)
                {
                    name = "Layout";
                }
                // Names are compared after XmlConvert.DecodeName, so encoded element names match
                // plain keys. The first matching element wins.
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element && XmlConvert.DecodeName(child.Name) == name)
                    {
                        return PropertyValue.FromXmlNode(child, layout);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A missing name leaves the target untouched.
        /// </summary>
        public void DeserializeObject(string name, object targetInstance)
        {
            PropertyValue value = this[name];
            if (value != null)
            {
                value.DeserializeObject(targetInstance);
            }
        }

        /// <summary>
        /// The default is returned for a null reader, a missing name, a null result, or any
        /// exception during conversion.
        /// </summary>
        public static object GetPropertyValue(JanusLayoutReader reader, string name, Type type, object defaultValue)
        {
            PropertyValue value = reader == null ? null : reader[name];
            if (value == null)
            {
                return defaultValue;
            }
            try
            {
                object result = value.GetValue(type);
                return result ?? defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }
    }
}
