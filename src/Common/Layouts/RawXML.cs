/*
 * Wraps XML markup that PropertyValue writes unescaped inside an element and fills from an
 * element's inner XML. Equality and hashing use only the string, and a null string hashes to zero.
 */
using System.Runtime.InteropServices;

namespace Janus.Windows.Common.Layouts
{
    [ComVisible(false)]
    public struct RawXML
    {
        private string xml;

        public RawXML(string xml)
        {
            this.xml = xml;
        }

        public string XML
        {
            get { return xml; }
            set { xml = value; }
        }

        public override int GetHashCode()
        {
            return xml == null ? 0 : xml.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is RawXML && ((RawXML)obj).xml == xml;
        }
    }
}
