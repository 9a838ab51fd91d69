/*
 * Tests layout persistence in the Janus common library. A Sample object is written with
 * JanusLayoutWriter and read back with JanusLayoutReader, either through a stream or stored in a
 * ButtonBarLayout, and every field must come back unchanged. Sample implements
 * IJanusXmlLayoutsSupport, so its Serialize and Deserialize methods must use the same element
 * names. Full builds a Sample with values that differ from the defaults, and AssertSame checks a
 * loaded copy against it. Other tests cover defaults for missing or unreadable values, an
 * incremental layout merged back onto its parent, which values are rebuilt from binary form, and
 * the lock on a custom property's name while the property is in a collection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using Janus.Windows.ButtonBar;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Xunit;

namespace Controls.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// Sample is set to Second, the value that differs from the default First, so the enum
        /// round trip can be seen.
        /// </summary>
        public enum Kind { First, Second }

        // A persisted object with one value of each kind that PropertyValue handles.
        public class Sample : IJanusXmlLayoutsSupport
        {
            public int Number; public double Ratio; public string Text; public bool Flag; public DateTime When;
            public Kind Kind; public Color Color; public Font Font; public Sample Child; public RawXML Raw;
            public Bitmap Picture; public char Letter;
            /// <summary>
            /// The collection is created here because Deserialize fills the existing collection in
            /// place rather than assigning a new one.
            /// </summary>
            public JanusCustomPropertyCollection Properties = new JanusCustomPropertyCollection();

            /// <summary>
            /// GetPropertyValue reads the named element and returns the given default when the
            /// value cannot be read. Every name must match the one Serialize writes.
            /// </summary>
            void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader r)
            {
                Number = (int)JanusLayoutReader.GetPropertyValue(r, "Number", typeof(int), 0);
                Ratio = (double)JanusLayoutReader.GetPropertyValue(r, "Ratio", typeof(double), 0.0);
                Text = (string)JanusLayoutReader.GetPropertyValue(r, "Text", typeof(string), null);
                Flag = (bool)JanusLayoutReader.GetPropertyValue(r, "Flag", typeof(bool), false);
                When = (DateTime)JanusLayoutReader.GetPropertyValue(r, "When", typeof(DateTime), DateTime.MinValue);
                Kind = (Kind)JanusLayoutReader.GetPropertyValue(r, "Kind", typeof(Kind), Kind.First);
                Color = (Color)JanusLayoutReader.GetPropertyValue(r, "Color", typeof(Color), Color.Empty);
                Font = (Font)JanusLayoutReader.GetPropertyValue(r, "Font", typeof(Font), null);
                Child = (Sample)JanusLayoutReader.GetPropertyValue(r, "Child", typeof(Sample), null);
                Raw = (RawXML)JanusLayoutReader.GetPropertyValue(r, "Raw", typeof(RawXML), new RawXML(""));
                // The picture is read as an Image and then cast to Bitmap.
                Picture = (Bitmap)JanusLayoutReader.GetPropertyValue(r, "Picture", typeof(Image), null);
                Letter = (char)JanusLayoutReader.GetPropertyValue(r, "Letter", typeof(char), ' ');
                r.DeserializeObject("Properties", Properties);
            }

            void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter w)
            {
                w.AddValue("Number", Number); w.AddValue("Ratio", Ratio); w.AddValue("Text", Text);
                w.AddValue("Flag", Flag); w.AddValue("When", When); w.AddValue("Kind", Kind);
                w.AddValue("Color", Color); w.AddValue("Font", Font); w.AddValue("Child", Child);
                w.AddValue("Raw", Raw); w.AddValue("Picture", Picture); w.AddValue("Letter", Letter);
                w.AddValue("Properties", Properties);
            }

            /// <summary>
            /// Gives no identifier and reports a single object, not a collection.
            /// </summary>
            string IJanusXmlLayoutsSupport.Identifier { get { return null; } }

            bool IJanusXmlLayoutsSupport.IsCollection { get { return false; } }
        }

        /// <summary>
        /// Every field is set away from its default. Text holds the characters &lt;, &gt; and
        /// &amp;, so escaping is tested. The picture has a pixel at (1, 1) with alpha 128, so
        /// transparency must also survive. Child tests nesting, and Raw holds XML with an attribute
        /// and an empty element.
        /// </summary>
        private static Sample Full()
        {
            Bitmap picture = new Bitmap(3, 2);
            picture.SetPixel(1, 1, Color.FromArgb(128, 255, 0, 0));
            Sample sample = new Sample
            {
                Number = 42, Ratio = 2.5, Text = "a <b> & c", Flag = true, When = new DateTime(2024, 2, 29, 13, 5, 0),
                Kind = Kind.Second, Color = Color.FromArgb(10, 20, 30), Font = new Font(FontFamily.GenericSansSerif, 9.5f, FontStyle.Bold),
                Child = new Sample { Number = 7, Text = "inner" }, Raw = new RawXML("<x a=\"1\"><y /></x>"),
                Picture = picture, Letter = 'q'
            };
            sample.Properties.Add(new JanusCustomProperty("Owner", "me"));
            sample.Properties.Add(new JanusCustomProperty("Tint", Color.Red));
            return sample;
        }

        /// <summary>
        /// Colors are compared as ARGB values, the font by size and bold, and the child by Number
        /// and Text only. The picture is checked by size and by the alpha at (1, 1). Custom
        /// properties are checked by position, so their order must be kept: Owner, then Tint.
        /// </summary>
        private static void AssertSame(Sample expected, Sample actual)
        {
            Assert.Equal(expected.Number, actual.Number);
            Assert.Equal(expected.Ratio, actual.Ratio);
            Assert.Equal(expected.Text, actual.Text);
            Assert.Equal(expected.Flag, actual.Flag);
            Assert.Equal(expected.When, actual.When);
            Assert.Equal(expected.Kind, actual.Kind);
            Assert.Equal(expected.Color.ToArgb(), actual.Color.ToArgb());
            Assert.Equal(expected.Font.Size, actual.Font.Size);
            Assert.Equal(expected.Font.Bold, actual.Font.Bold);
            Assert.Equal(expected.Child.Number, actual.Child.Number);
            Assert.Equal(expected.Child.Text, actual.Child.Text);
            Assert.Equal(expected.Raw.XML, actual.Raw.XML);
            Assert.Equal(expected.Letter, actual.Letter);
            Assert.Equal(new Size(3, 2), actual.Picture.Size);
            Assert.Equal(128, actual.Picture.GetPixel(1, 1).A);
            Assert.Equal(2, actual.Properties.Count);
            JanusCustomProperty[] properties = actual.Properties.Cast<JanusCustomProperty>().ToArray();
            Assert.Equal("me", properties[0].Value);
            Assert.Equal("Owner", properties[0].Name);
            Assert.Equal(Color.Red, properties[1].Value);
        }

        [Fact]
        public void EachKindOfValueRoundTripsThroughAStream()
        {
            Sample sample = Full();
            MemoryStream stream = new MemoryStream();
            new JanusLayoutWriter(new PropertyValue("Sample", sample), true).FillStream(stream);
            // The stream is rewound after writing so the reader starts at the root element.
            stream.Position = 0;

            Sample loaded = new Sample();
            // The reader fills the existing object rather than creating a new one.
            JanusLayoutReader.FromStream(stream).DeserializeObject("Sample", loaded);

            AssertSame(sample, loaded);
        }

        [Fact]
        public void ImagesInALayoutGoThroughItsReferences()
        {
            Sample sample = Full();
            ButtonBarLayout layout = new ButtonBarLayout();
            JanusLayoutWriter writer = new JanusLayoutWriter();
            writer.AddValue("Sample", sample);
            writer.AddValue("References", layout.LayoutReferences);
            JanusLayoutWriter.StoreInLayout("Root", writer, layout);
            // After storing, the layout holds exactly one reference, and the picture is the
            // sample's only image.
            Assert.Equal(1, layout.LayoutReferences.Count);

            // A layout saved as text and read back keeps its references.
            ButtonBarLayout copy = new ButtonBarLayout { LayoutString = layout.LayoutString };
            JanusLayoutReader reader = JanusLayoutReader.FromLayout(copy)["Root"].GetLayoutReader();
            // The references are read into the copy first, and the sample read afterwards takes
            // its picture from them.
            reader.DeserializeObject("References", copy.LayoutReferences);
            Sample loaded = new Sample();
            reader.DeserializeObject("Sample", loaded);

            AssertSame(sample, loaded);
        }

        [Fact]
        public void MissingValuesGiveTheDefault()
        {
            // "x" is not a number, and there is no element named Other.
            JanusLayoutReader reader = JanusLayoutReader.FromString("<Root><Number>x</Number></Root>");
            Assert.Null(reader["Other"]);
            Assert.Equal(5, JanusLayoutReader.GetPropertyValue(reader, "Other", typeof(int), 5));
            // The unreadable Number falls back to the default of 5, just as the missing Other
            // does.
            Assert.Equal(5, JanusLayoutReader.GetPropertyValue(reader["Root"].GetLayoutReader(), "Number", typeof(int), 5));
            // An empty icon element gives no icon.
            Assert.Null(JanusLayoutReader.FromString("<Icon/>")["Icon"].GetValue(typeof(Icon)));
        }

        [Fact]
        public void AnIncrementalLayoutHoldsTheChangesAndMergesBack()
        {
            Sample first = Full();
            ButtonBarLayout parent = new ButtonBarLayout();
            JanusLayoutWriter writer = new JanusLayoutWriter();
            writer.AddValue("Sample", first);
            JanusLayoutWriter.StoreInLayout("Root", writer, parent);

            Sample changed = Full();
            // The changed sample differs from the first in Child.Text and in Number, 1 instead of
            // 42. Text stays the same.
            changed.Child.Text = "changed";
            changed.Number = 1;
            ButtonBarLayout current = new ButtonBarLayout();
            writer = new JanusLayoutWriter();
            writer.AddValue("Sample", changed);
            JanusLayoutWriter.StoreInLayout("Root", writer, current);

            ButtonBarLayout child = new ButtonBarLayout();
            JanusLayoutMerger merger = new JanusLayoutMerger();
            // The child layout gets what differs between parent and current.
            merger.CreateIncrementalLayout(child, parent, current);
            Assert.True(JanusLayoutMerger.IsIncrementalLayout(child.LayoutString));
            Assert.False(JanusLayoutMerger.IsIncrementalLayout(parent.LayoutString));
            // Text is the same in both layouts, so its escaped form must not appear in the
            // incremental layout.
            Assert.DoesNotContain("a &lt;b&gt;", child.LayoutString);

            ButtonBarLayout merged = new ButtonBarLayout();
            // Merging the child onto the parent brings back the changed values and keeps Text from
            // the parent.
            merger.MergeLayouts(merged, parent, child);
            Sample loaded = new Sample();
            JanusLayoutReader.FromLayout(merged)["Root"].GetLayoutReader().DeserializeObject("Sample", loaded);
            Assert.Equal(1, loaded.Number);
            Assert.Equal("changed", loaded.Child.Text);
            Assert.Equal("a <b> & c", loaded.Text);
        }

        [Fact]
        public void OnlyDrawingObjectsAreMadeFromTheBinaryFormOfALayout()
        {
            // A custom property whose type has no text form is held in binary form.
            Sample sample = Full();
            sample.Properties.Add(new JanusCustomProperty("Table", new Hashtable { { "a", 1 } }));
            MemoryStream stream = new MemoryStream();
            new JanusLayoutWriter(new PropertyValue("Sample", sample), true).FillStream(stream);
            // The picture goes in binary form too, as an older layout holds it.
            stream.Position = 0;
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            MemoryStream picture = new MemoryStream();
            new BinaryFormatter().Serialize(picture, sample.Picture);
            // The Picture element's text is replaced with the base64 of the bitmap in
            // BinaryFormatter form.
            document.SelectSingleNode("/Sample/Picture").InnerText = Convert.ToBase64String(picture.ToArray());
            stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;

            Sample loaded = new Sample();
            JanusLayoutReader.FromStream(stream).DeserializeObject("Sample", loaded);

            Assert.Equal(new Size(3, 2), loaded.Picture.Size);
            // The bitmap is rebuilt from its binary form, but the Hashtable property comes back as
            // a string.
            Assert.IsType<string>(loaded.Properties.Cast<JanusCustomProperty>().Last().Value);
        }

        [Fact]
        public void ACustomPropertyNameIsFixedOnceAdded()
        {
            JanusCustomPropertyCollection properties = new JanusCustomPropertyCollection();
            JanusCustomProperty property = new JanusCustomProperty("Name", 1);
            properties.Add(property);
            // Renaming fails while the property is in a collection; after Clear it succeeds.
            Assert.Throws<InvalidOperationException>(() => property.Name = "Other");
            properties.Clear();
            property.Name = "Other";
            Assert.Equal("Other", property.Name);
        }
    }
}
