/*
 * Moves one named layout property between an object and an XML element. Write emits the element:
 * objects implementing IJanusXmlLayoutsSupport become nested elements, simple values become
 * invariant-culture text, and other objects become converter text, base64 data (when writing
 * inline, with no layout) or a reference id registered in the layout's reference table.
 * FromXmlNode keeps a copy of a read element, and GetValue or GetStoredValue turn it back into a
 * value later. Those methods resolve references through the owner layout and nested objects
 * through JanusLayoutReader, and they parse text with the static ConvertValue, which also serves
 * callers holding plain strings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;

namespace Janus.Windows.Common.Layouts
{
    [ComVisible(false)]
    public class PropertyValue
    {
        /// <summary>
        /// The layout whose reference table resolves reference ids and which JanusLayoutReader
        /// instances receive; it is set only through FromXmlNode.
        /// </summary>
        private IJanusLayout ownerLayout;

        /// <summary>
        /// The element name is decoded back into the property name, and the element is deep-cloned,
        /// so the value no longer depends on the source document; Value stays null, and the data is
        /// read from the node on demand.
        /// </summary>
        public static PropertyValue FromXmlNode(XmlNode node, IJanusLayout layout)
        {
            PropertyValue result = new PropertyValue(XmlConvert.DecodeName(node.Name), null);
            result.ownerLayout = layout;
            result.node = node.CloneNode(true);
            return result;
        }

        /// <summary>
        /// The element copy kept by FromXmlNode; it is null for values built by the constructor,
        /// and the read methods then return null.
        /// </summary>
        internal XmlNode node = null;
        /// <summary>
        /// Write sets this when called without a layout and does not clear it, so the value keeps
        /// inline behaviour on any later Write.
        /// </summary>
        internal bool inline = false;
        private string layoutType = null;
        private string propertyName = bi.a("");
        private object propertyValue = null;

        public PropertyValue(string name, object value)
        {
            propertyName = name;
            propertyValue = value;
        }

        public string LayoutType
        {
            get { return layoutType; }
            set { layoutType = value; }
        }

        public string Name
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        public object Value
        {
            get { return propertyValue; }
            set { propertyValue = value; }
        }

        public void DeserializeObject(object targetInstance)
        {
            if (node == null || targetInstance == null)
            {
                return;
            }
            if (typeof(IJanusXmlLayoutsSupport).IsAssignableFrom(targetInstance.GetType()))
            {
                JanusLayoutReader reader;
                // A value read without an owner layout that targets a layout object lets that
                // target act as its own layout, so references inside it resolve against its table;
                // a target that does not implement the interface is ignored.
                if (ownerLayout == null && targetInstance is IJanusLayout)
                {
                    reader = JanusLayoutReader.FromNode(node, (IJanusLayout)targetInstance);
                }
                else
                {
                    reader = JanusLayoutReader.FromNode(node, ownerLayout);
                }
                ((IJanusXmlLayoutsSupport)targetInstance).Deserialize(reader);
            }
        }

        public JanusLayoutReader GetLayoutReader()
        {
            if (node == null)
            {
                return null;
            }
            return JanusLayoutReader.FromNode(node, ownerLayout);
        }

        /// <summary>
        /// The attribute text is the reference id; the result is null when there is no owner layout
        /// or the id is not registered.
        /// </summary>
        private object ResolveReference(XmlNode referenceNode)
        {
            if (referenceNode == null)
            {
                return null;
            }
            string referenceId = referenceNode.Value;
            if (ownerLayout != null && ownerLayout.LayoutReferences[referenceId] != null)
            {
                return ownerLayout.LayoutReferences[referenceId].Instance;
            }
            return null;
        }

        /// <summary>
        /// Reads the storage-type attribute that Write puts on inline images, icons and
        /// binary-serialized objects, and decodes the content to match; a missing attribute, an
        /// unknown kind or a serialized entry without content gives null.
        /// </summary>
        internal object GetStoredValue()
        {
            if (node == null)
            {
                return null;
            }
            XmlNode storageNode = node.Attributes.GetNamedItem(XmlConvert.EncodeLocalName(bi.a("\t.(?;7\u000E#*?")));
            if (storageNode == null)
            {
                return null;
            }
            string storageType = storageNode.Value;
            if (storageType == null)
            {
                return null;
            }
            if (storageType == bi.a("\u00137;=?"))
            {
                return ImageFromNode(node);
            }
            if (storageType == bi.a("\u0013954"))
            {
                if (node.FirstChild == null)
                {
                    return null;
                }
                return IconFromBase64(node.FirstChild.Value);
            }
            if (storageType == bi.a("\t?(3;63 ;86?"))
            {
                if (node.FirstChild != null)
                {
                    return DeserializeBinary(node.FirstChild.Value);
                }
            }
            return null;
        }

        /// <summary>
        /// The checks run in a fixed order, and a reference attribute wins over everything else, so
        /// a referenced value is returned whatever destinationType asks for.
        /// </summary>
        public object GetValue(Type destinationType)
        {
            if (node == null)
            {
                return null;
            }
            XmlNode referenceNode = node.Attributes.GetNamedItem(XmlConvert.EncodeLocalName(bi.a("\u0008?<?(?49?")));
            if (referenceNode != null)
            {
                return ResolveReference(referenceNode);
            }
            // CreateInstance with false needs a public parameterless constructor; any failure,
            // including the permission demand, turns into a null result instead of an exception.
            if (typeof(IJanusXmlLayoutsSupport).IsAssignableFrom(destinationType))
            {
                ReflectionPermission permission = new ReflectionPermission(ReflectionPermissionFlag.AllFlags);
                try
                {
                    permission.Demand();
                    IJanusXmlLayoutsSupport instance = (IJanusXmlLayoutsSupport)Activator.CreateInstance(destinationType, false);
                    DeserializeObject(instance);
                    return instance;
                }
                catch
                {
                    return null;
                }
            }
            // The inner markup is returned unparsed, mirroring the raw write of RawXML values.
            if (destinationType == typeof(RawXML))
            {
                return new RawXML(node.InnerXml);
            }
            if (typeof(Image).IsAssignableFrom(destinationType))
            {
                return ImageFromNode(node);
            }
            if (destinationType == typeof(Icon))
            {
                if (node.FirstChild == null)
                {
                    return null;
                }
                return IconFromBase64(node.FirstChild.Value);
            }
            if (destinationType == typeof(char))
            {
                if (node.FirstChild == null)
                {
                    return null;
                }
                string text = (string)ConvertValue(node.FirstChild.Value, typeof(string));
                // Write surrounds a char with the same delimiter on both sides; for a delimiter,
                // x, delimiter (length 3), the check passes and Substring(1, 1) gives x, while a
                // lone delimiter (length 1) is parsed as that char itself.
                if (text.StartsWith(bi.a("}")) && text.EndsWith(bi.a("}")) && text.Length > 1)
                {
                    return ConvertValue(text.Substring(1, 1), destinationType);
                }
                return ConvertValue(text, destinationType);
            }
            // An element with no content gives the default text for strings, Color.Empty for
            // colors and null for anything else.
            if (node.FirstChild == null)
            {
                if (destinationType == typeof(string))
                {
                    return bi.a("");
                }
                if (destinationType == typeof(Color))
                {
                    return Color.Empty;
                }
                return null;
            }
            return ConvertValue(node.FirstChild.Value, destinationType);
        }

        /// <summary>
        /// Every path ends the element opened below, even after an exception is shown, so the
        /// writer's element nesting stays balanced.
        /// </summary>
        internal void Write(XmlWriter writer, IJanusLayout layout)
        {
            if (layout == null)
            {
                inline = true;
            }
            writer.WriteStartElement(XmlConvert.EncodeLocalName(propertyName));
            // The layout type is followed by a second attribute with a fixed value.
            if (layoutType != null)
            {
                writer.WriteStartAttribute(XmlConvert.EncodeLocalName(bi.a("\u0016;#5/.\u000E#*?")), null);
                writer.WriteString(layoutType);
                writer.WriteEndAttribute();
                writer.WriteStartAttribute(XmlConvert.EncodeLocalName(bi.a("\u0016;#5/.\u000C?()354")), null);
                writer.WriteString(bi.a("ktk"));
                writer.WriteEndAttribute();
            }
            try
            {
                if (propertyValue != null)
                {
                    // The identifier and collection attributes must come before the nested
                    // content, since XmlWriter accepts attributes only before child content.
                    if (propertyValue is IJanusXmlLayoutsSupport)
                    {
                        IJanusXmlLayoutsSupport support = (IJanusXmlLayoutsSupport)propertyValue;
                        if (support.Identifier != null)
                        {
                            writer.WriteStartAttribute(XmlConvert.EncodeLocalName(bi.a("\u0013\u001E")), null);
                            writer.WriteString(support.Identifier);
                            writer.WriteEndAttribute();
                        }
                        if (support.IsCollection)
                        {
                            writer.WriteStartAttribute(XmlConvert.EncodeLocalName(bi.a("\u0019566?9.354")), null);
                            writer.WriteString(bi.a(".(/?"));
                            writer.WriteEndAttribute();
                        }
                        JanusLayoutWriter layoutWriter = new JanusLayoutWriter();
                        support.Serialize(layoutWriter);
                        layoutWriter.WriteValues(writer, layout);
                    }
                    else if (propertyValue.GetType() == typeof(RawXML))
                    {
                        writer.WriteRaw(((RawXML)propertyValue).XML);
                    }
                    else if (Type.GetTypeCode(propertyValue.GetType()) != TypeCode.Object)
                    {
                        try
                        {
                            if (propertyValue is DateTime)
                            {
                                writer.WriteString(((DateTime)propertyValue).ToString(CultureInfo.InvariantCulture));
                            }
                            else if (propertyValue is bool)
                            {
                                if ((bool)propertyValue)
                                {
                                    writer.WriteString(bool.TrueString);
                                }
                                else
                                {
                                    writer.WriteString(bool.FalseString);
                                }
                            }
                            else if (propertyValue is char)
                            {
                                // The char is wrapped in a delimiter on each side, which GetValue
                                // strips when reading a char.
                                writer.WriteString(bi.a("}") + Convert.ToString(propertyValue, CultureInfo.InvariantCulture) + bi.a("}"));
                            }
                            else if (propertyValue is IConvertible)
                            {
                                writer.WriteString(((IConvertible)propertyValue).ToString(CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                writer.WriteString(Convert.ToString(propertyValue, CultureInfo.InvariantCulture));
                            }
                        }
                        catch
                        {
                            writer.WriteString(Convert.ToString(propertyValue, CultureInfo.InvariantCulture));
                        }
                    }
                    else if (propertyValue is TimeSpan)
                    {
                        // TimeSpan and Guid ToString forms are the ones TimeSpan.Parse and the
                        // Guid string constructor in ConvertValue accept.
                        writer.WriteString(propertyValue.ToString());
                    }
                    else if (propertyValue is Guid)
                    {
                        writer.WriteString(propertyValue.ToString());
                    }
                    else if (inline && propertyValue is Image)
                    {
                        // Inline images get the storage-type marker that GetStoredValue checks,
                        // then an optional alpha child and an image-data child.
                        writer.WriteStartAttribute(XmlConvert.EncodeLocalName(bi.a("\t.(?;7\u000E#*?")), null);
                        writer.WriteString(bi.a("\u00137;=?"));
                        writer.WriteEndAttribute();
                        // SaveImage fills this stream as a side effect; it stays empty unless some
                        // pixel has alpha below 255, and then the alpha child is left out.
                        MemoryStream alphaStream = new MemoryStream();
                        MemoryStream imageStream = SaveImage((Image)propertyValue, alphaStream);
                        if (imageStream != null)
                        {
                            if (alphaStream.Length > 0L)
                            {
                                writer.WriteStartElement(XmlConvert.EncodeLocalName(bi.a("\u000E(;4)*;(?49#\u001E;.;")));
                                writer.WriteBase64(alphaStream.ToArray(), 0, (int)alphaStream.Length);
                                writer.WriteEndElement();
                            }
                            writer.WriteStartElement(XmlConvert.EncodeLocalName(bi.a("\u00137;=?\u001E;.;")));
                            writer.WriteBase64(imageStream.ToArray(), 0, (int)imageStream.Length);
                            writer.WriteEndElement();
                            imageStream.Close();
                        }
                        alphaStream.Close();
                    }
                    else if (inline && propertyValue is Icon)
                    {
                        // Icons are written as the base64 of their saved bytes directly as element
                        // text, with no child elements.
                        writer.WriteStartAttribute(XmlConvert.EncodeLocalName(bi.a("\t.(?;7\u000E#*?")), null);
                        writer.WriteString(bi.a("\u0013954"));
                        writer.WriteEndAttribute();
                        MemoryStream iconStream = new MemoryStream();
                        try
                        {
                            ((Icon)propertyValue).Save(iconStream);
                            writer.WriteBase64(iconStream.ToArray(), 0, (int)iconStream.Length);
                            iconStream.Flush();
                            iconStream.Close();
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Converter text is used only when the type's converter works in both
                        // directions, so the value can be read back.
                        string text = TryConvertToString(propertyValue);
                        if (text != null)
                        {
                            writer.WriteString(text);
                        }
                        else if (inline)
                        {
                            // An inline value with no converter text that is not ISerializable
                            // writes nothing, leaving an empty element.
                            if (propertyValue is ISerializable)
                            {
                                writer.WriteStartAttribute(XmlConvert.EncodeLocalName(bi.a("\t.(?;7\u000E#*?")), null);
                                writer.WriteString(bi.a("\t?(3;63 ;86?"));
                                writer.WriteEndAttribute();
                                // The serialization-formatter permission is asserted only around
                                // the BinaryFormatter call and then reverted.
                                SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.SerializationFormatter);
                                try
                                {
                                    permission.Assert();
                                    BinaryFormatter formatter = new BinaryFormatter();
                                    MemoryStream stream = new MemoryStream();
                                    formatter.Serialize(stream, propertyValue);
                                    stream.Flush();
                                    writer.WriteBase64(stream.ToArray(), 0, (int)stream.Length);
                                    stream.Close();
                                    CodeAccessPermission.RevertAssert();
                                }
                                catch
                                {
                                }
                            }
                        }
                        else
                        {
                            // Reached only when inline is false, which means this call received a
                            // layout; the object is registered in its reference table, and only
                            // the id is written.
                            JanusLayoutReference reference = layout.LayoutReferences.Add(propertyValue);
                            writer.WriteStartAttribute(XmlConvert.EncodeLocalName(bi.a("\u0008?<?(?49?")), null);
                            writer.WriteString(reference.ReferenceId);
                            writer.WriteEndAttribute();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user rather than thrown, and the element is still
                // closed below.
                MessageBox.Show(ex.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// An alpha array is applied only when it holds at least one byte; otherwise the stream is
        /// loaded as a plain image.
        /// </summary>
        private Image LoadImage(Stream stream, byte[] alphaValues)
        {
            if (alphaValues != null && alphaValues.Length > 0)
            {
                return LoadImageWithAlpha(stream, alphaValues);
            }
            return Image.FromStream(stream);
        }

        private Image LoadImageWithAlpha(Stream stream, byte[] alphaValues)
        {
            // The decoded bitmap is disposed after its pixels are copied into the new bitmap that
            // is returned.
            Bitmap bitmap = (Bitmap)Image.FromStream(stream);
            Image result = ApplyAlpha(bitmap, alphaValues);
            bitmap.Dispose();
            return result;
        }

        private Image ApplyAlpha(Bitmap source, byte[] alphaValues)
        {
            Bitmap result = new Bitmap(source.Width, source.Height);
            int height = source.Height;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < source.Width; x++)
                {
                    // Alpha bytes are stored row by row, one per pixel; in a 4-pixel-wide image,
                    // pixel (1, 2) uses index 2 × 4 + 1 = 9, matching the order WriteAlphaChannel
                    // writes.
                    int index = y * source.Width + x;
                    result.SetPixel(x, y, Color.FromArgb(alphaValues[index], source.GetPixel(x, y)));
                }
            }
            return result;
        }

        private MemoryStream SaveImage(Image image, MemoryStream alphaStream)
        {
            MemoryStream stream;
            try
            {
                // Images with an alpha format are saved as BMP, with alpha kept in alphaStream;
                // others keep their own format, and any save failure falls back to BMP.
                if (Image.IsAlphaPixelFormat(image.PixelFormat))
                {
                    stream = SaveAlphaImage(image, alphaStream);
                }
                else
                {
                    stream = new MemoryStream();
                    image.Save(stream, image.RawFormat);
                }
            }
            catch
            {
                stream = new MemoryStream();
                image.Save(stream, ImageFormat.Bmp);
            }
            stream.Flush();
            // The stream is rewound so a reader starts at the first byte.
            stream.Position = 0L;
            return stream;
        }

        private MemoryStream SaveAlphaImage(Image image, MemoryStream alphaStream)
        {
            MemoryStream stream = new MemoryStream();
            image.Save(stream, ImageFormat.Bmp);
            stream.Flush();
            stream.Position = 0L;
            WriteAlphaChannel(image, alphaStream);
            return stream;
        }

        private void WriteAlphaChannel(Image image, Stream alphaStream)
        {
            // The image is copied into a Bitmap so GetPixel can be used on any Image.
            Bitmap bitmap = new Bitmap(image);
            bool hasTransparency = false;
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color color = bitmap.GetPixel(x, y);
                    byte alpha = color.A;
                    alphaStream.WriteByte(alpha);
                    if (alpha < 255)
                    {
                        hasTransparency = true;
                    }
                }
            }
            bitmap.Dispose();
            // A fully opaque image gets its alpha bytes truncated to zero length, which makes
            // Write omit the alpha child.
            if (!hasTransparency)
            {
                alphaStream.SetLength(0L);
            }
        }

        private static string TryConvertToString(object value)
        {
            try
            {
                Type type = value.GetType();
                // Only the first TypeConverterAttribute is used, inherited ones included; the
                // converter must convert both from and to string, and any failure gives null.
                object[] attributes = type.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                if (attributes.Length > 0)
                {
                    Type converterType = Type.GetType(((TypeConverterAttribute)attributes[0]).ConverterTypeName);
                    TypeConverter converter = (TypeConverter)Activator.CreateInstance(converterType, false);
                    if (converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string)))
                    {
                        return (string)converter.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(string));
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Same lookup as TryConvertToString, but it throws InvalidCastException instead of
        /// returning null, which ConvertObjectToString turns into its own error.
        /// </summary>
        private static string ConvertToStringWithConverter(object value)
        {
            try
            {
                Type type = value.GetType();
                object[] attributes = type.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                if (attributes.Length > 0)
                {
                    Type converterType = Type.GetType(((TypeConverterAttribute)attributes[0]).ConverterTypeName);
                    TypeConverter converter = (TypeConverter)Activator.CreateInstance(converterType, false);
                    if (converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string)))
                    {
                        return (string)converter.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(string));
                    }
                }
            }
            catch
            {
            }
            throw new InvalidCastException();
        }

        private static object ConvertFromStringWithConverter(string value, Type destinationType)
        {
            try
            {
                // Inheritance is off here, so only attributes declared on the destination type
                // itself are used, unlike the two writing helpers.
                object[] attributes = destinationType.GetCustomAttributes(typeof(TypeConverterAttribute), false);
                if (attributes.Length > 0)
                {
                    Type converterType = Type.GetType(((TypeConverterAttribute)attributes[0]).ConverterTypeName);
                    TypeConverter converter = (TypeConverter)Activator.CreateInstance(converterType, false);
                    if (converter.CanConvertFrom(typeof(string)))
                    {
                        return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                    }
                }
            }
            catch
            {
            }
            throw new InvalidCastException();
        }

        private static bool IsNullOrDBNull(object value)
        {
            if (value == null)
            {
                return true;
            }
            if (Convert.IsDBNull(value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null and DBNull map to one fixed marker text. Simple values follow the same rules as
        /// Write, except that chars are not wrapped in delimiters and TimeSpan is handled by its
        /// converter.
        /// </summary>
        public static string ConvertObjectToString(object value)
        {
            if (IsNullOrDBNull(value))
            {
                return bi.a("!4/66'");
            }
            if (Type.GetTypeCode(value.GetType()) != TypeCode.Object)
            {
                try
                {
                    if (value is DateTime)
                    {
                        DateTime date = (DateTime)value;
                        return date.ToString(CultureInfo.InvariantCulture);
                    }
                    if (value is bool)
                    {
                        if ((bool)value)
                        {
                            return bool.TrueString;
                        }
                        return bool.FalseString;
                    }
                    if (value is IConvertible)
                    {
                        return ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
                    }
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            if (value is Guid)
            {
                return value.ToString();
            }
            try
            {
                return ConvertToStringWithConverter(value);
            }
            catch
            {
                // The error message is formatted with the value's type.
                throw new Exception(string.Format(bi.a(""), value.GetType()));
            }
        }

        public static object ConvertValue(string value, Type destinationType)
        {
            return ConvertValue(value, destinationType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null string gives null. Enum targets parse by name, ignoring case; other simple types
        /// parse with the given culture, and object-coded types use their own parsers or
        /// converters.
        /// </summary>
        public static object ConvertValue(string value, Type destinationType, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return null;
            }
            if (Type.GetTypeCode(destinationType) != TypeCode.Object)
            {
                // Type.GetTypeCode reports an enum's underlying integer type, so enums must be
                // caught before the switch or their names would be parsed as numbers.
                if (destinationType.IsEnum)
                {
                    return Enum.Parse(destinationType, value, true);
                }
                try
                {
                    IConvertible convertible = value;
                    switch (Type.GetTypeCode(destinationType))
                    {
                        case TypeCode.Boolean:
                            // Only text matching TrueString in any case is true; "TRUE" gives
                            // true, while "yes" or "1" give false.
                            return string.Compare(value, bool.TrueString, true) == 0;
                        case TypeCode.Byte:
                            return convertible.ToByte(cultureInfo);
                        case TypeCode.Int16:
                            return convertible.ToInt16(cultureInfo);
                        case TypeCode.Int32:
                            return convertible.ToInt32(cultureInfo);
                        case TypeCode.Int64:
                            return convertible.ToInt64(cultureInfo);
                        case TypeCode.Single:
                            return convertible.ToSingle(cultureInfo);
                        case TypeCode.Double:
                            return convertible.ToDouble(cultureInfo);
                        case TypeCode.Decimal:
                            return convertible.ToDecimal(cultureInfo);
                        case TypeCode.DateTime:
                            return convertible.ToDateTime(cultureInfo);
                    }
                }
                catch
                {
                }
                // Types missing from the switch (Char, String, SByte and the unsigned ones) and
                // failed parses land here, so ChangeType's own exception can reach the caller.
                return Convert.ChangeType(value, Type.GetTypeCode(destinationType), cultureInfo);
            }
            if (destinationType == typeof(TimeSpan))
            {
                try
                {
                    return TimeSpan.Parse(value);
                }
                catch
                {
                    // An unparsable TimeSpan becomes TimeSpan.Zero, and an unparsable Guid becomes
                    // Guid.Empty, rather than an error.
                    return TimeSpan.Zero;
                }
            }
            if (destinationType == typeof(Guid))
            {
                try
                {
                    return new Guid(value);
                }
                catch
                {
                    return Guid.Empty;
                }
            }
            if (destinationType == typeof(Color))
            {
                if (value.Length == 0)
                {
                    return Color.Empty;
                }
                // A zero-length color string means Color.Empty; other text goes to Color's
                // converter.
                return ConvertFromStringWithConverter(value, destinationType);
            }
            try
            {
                if (destinationType == typeof(object))
                {
                    return value;
                }
                return ConvertFromStringWithConverter(value, destinationType);
            }
            catch
            {
                // When the converter path fails, the text is tried as base64 binary data, and
                // DeserializeBinary returns the text itself if that fails too.
                return DeserializeBinary(value);
            }
        }

        /// <summary>
        /// The bytes are tried as icon data first and then as a binary-serialized Icon; the stream
        /// is closed in either case.
        /// </summary>
        private Icon IconFromBase64(string base64)
        {
            byte[] data = Convert.FromBase64String(base64);
            MemoryStream stream = new MemoryStream(data, 0, data.Length);
            Icon icon = null;
            try
            {
                try
                {
                    icon = new Icon(stream);
                }
                catch
                {
                    icon = (Icon)DeserializeBinary(base64);
                }
            }
            finally
            {
                stream.Close();
            }
            return icon;
        }

        private Image ImageFromNode(XmlNode node)
        {
            try
            {
                // Text content without child elements means a binary-serialized image; otherwise
                // the alpha and image-data children written by Write are looked up.
                if (!node.FirstChild.HasChildNodes)
                {
                    return (Image)DeserializeBinary(node.FirstChild.Value);
                }
                XmlNode alphaNode = JanusLayoutMerger.FindChild(node, bi.a("\u000E(;4)*;(?49#\u001E;.;"), null);
                XmlNode imageNode = JanusLayoutMerger.FindChild(node, bi.a("\u00137;=?\u001E;.;"), null);
                byte[] alphaValues = null;
                MemoryStream imageStream = null;
                if (alphaNode != null)
                {
                    alphaValues = Convert.FromBase64String(alphaNode.FirstChild.Value);
                }
                if (imageNode != null)
                {
                    byte[] imageData = Convert.FromBase64String(imageNode.FirstChild.Value);
                    imageStream = new MemoryStream(imageData, 0, imageData.Length);
                }
                if (imageStream != null)
                {
                    return LoadImage(imageStream, alphaValues);
                }
                // An element with no image-data child gives null even when alpha data is present.
                return null;
            }
            catch
            {
                return (Image)DeserializeBinary(node.FirstChild.Value);
            }
        }

        /// <summary>
        /// The binder limits what can be created, and any failure returns the input text itself
        /// instead of null or an exception.
        /// </summary>
        private static object DeserializeBinary(string base64)
        {
            SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.SerializationFormatter);
            try
            {
                permission.Assert();
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new DrawingTypesBinder();
                byte[] data = Convert.FromBase64String(base64);
                MemoryStream stream = new MemoryStream(data);
                object result = formatter.Deserialize(stream);
                stream.Close();
                CodeAccessPermission.RevertAssert();
                return result;
            }
            catch
            {
                return base64;
            }
        }

        // The values a layout holds in binary form are drawing objects (images, icons, fonts): a type of any
        // other assembly in the data is refused, so a layout file makes no other objects.
        private sealed class DrawingTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Assembly drawing = typeof(Image).Assembly;
                // Only the simple assembly name is compared, so version and key differences do not
                // matter; a type name missing from that assembly is refused as well.
                Type type = new AssemblyName(assemblyName).Name == drawing.GetName().Name ? drawing.GetType(typeName) : null;
                if (type == null)
                {
                    throw new SerializationException(typeName);
                }
                return type;
            }
        }
    }
}
