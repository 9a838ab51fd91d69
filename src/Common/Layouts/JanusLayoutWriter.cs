using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace Janus.Windows.Common.Layouts
{
    /// <summary>
    /// Collects named values and writes them as layout XML, one element a value.
    /// </summary>
    public class JanusLayoutWriter
    {
        private readonly ArrayList values = new ArrayList();
        private readonly bool standAlone;

        public JanusLayoutWriter()
        {
        }

        public JanusLayoutWriter(PropertyValue value, bool standAlone)
        {
            values.Add(value);
            this.standAlone = standAlone;
        }

        public void AddValue(string name, object value)
        {
            // An empty name can be no element: such a value is not kept.
            if (name.Length == 0)
            {
                return;
            }
            values.Add(new PropertyValue(name, value));
        }

        // Adds each object of the list under the name followed by its index (the layouts' collections).
        internal void AddList(IList list, string name)
        {
            for (int i = 0; i < list.Count; i++)
            {
                AddValue(name + i.ToString(System.Globalization.CultureInfo.InvariantCulture), list[i]);
            }
        }

        // Adds a value that is written into the XML itself, never as a layout reference.
        internal void AddInlineValue(string name, object value)
        {
            PropertyValue property = new PropertyValue(name, value);
            property.inline = true;
            values.Add(property);
        }

        internal static XmlWriterSettings Settings(bool declaration)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CheckCharacters = false;
            settings.OmitXmlDeclaration = !declaration;
            settings.ConformanceLevel = declaration ? ConformanceLevel.Document : ConformanceLevel.Fragment;
            return settings;
        }

        internal void WriteValues(XmlWriter writer, IJanusLayout layout)
        {
            foreach (PropertyValue value in values)
            {
                value.Write(writer, value.inline ? null : layout);
            }
        }

        private void Write(XmlWriter writer)
        {
            IJanusLayout layout = null;
            if (!standAlone && values.Count == 1)
            {
                layout = ((PropertyValue)values[0]).Value as IJanusLayout;
            }
            WriteValues(writer, layout);
            writer.Flush();
        }

        /// <summary>
        /// The writer a control's own settings are added to: this one, so they are stored with
        /// the rest of the layout.
        /// </summary>
        internal JanusLayoutWriter SettingsWriter()
        {
            return this;
        }

        public void FillStream(Stream stream)
        {
            XmlWriterSettings settings = Settings(true);
            settings.Encoding = new UTF8Encoding(false);
            settings.CloseOutput = false;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                Write(writer);
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, Settings(false)))
            {
                Write(writer);
            }
            return builder.ToString();
        }

        public static void StoreInLayout(string key, JanusLayoutWriter writer, IJanusLayout layout)
        {
            layout.LayoutReferences.Clear();
            StringBuilder builder = new StringBuilder();
            using (XmlWriter xmlWriter = XmlWriter.Create(builder, Settings(false)))
            {
                xmlWriter.WriteStartElement(XmlConvert.EncodeLocalName(key.Length == 0 ? "Layout" : key));
                writer.WriteValues(xmlWriter, layout);
                xmlWriter.WriteEndElement();
            }
            layout.LayoutString = builder.ToString();
        }
    }
}
