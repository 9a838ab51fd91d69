using System.Collections;
using System.Xml;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.Common
{
    /// <summary>
    /// The custom properties that a layout carries; a property's name is fixed once it is added.
    /// </summary>
    public class JanusCustomPropertyCollection : CollectionBase, IJanusXmlLayoutsSupport
    {
        /// <summary>
        /// The property is stored first and then given this collection as its owner. The return
        /// value is its index in the list.
        /// </summary>
        public int Add(JanusCustomProperty property)
        {
            int index = InnerList.Add(property);
            property.SetOwner(this);
            return index;
        }

        /// <summary>
        /// CollectionBase calls this before the list is emptied, so every property is still
        /// reachable here to have its owner detached.
        /// </summary>
        protected override void OnClear()
        {
            foreach (JanusCustomProperty property in InnerList)
            {
                property.SetOwner(null);
            }
        }

        /// <summary>
        /// Clear runs first so that reading replaces the contents instead of appending to them. A
        /// null node leaves the collection empty.
        /// </summary>
        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            Clear();
            if (reader.node == null)
            {
                return;
            }
            foreach (XmlNode child in reader.node.ChildNodes)
            {
                // Each element child becomes one property. Text and whitespace nodes are skipped.
                if (child.NodeType == XmlNodeType.Element)
                {
                    JanusCustomProperty property = new JanusCustomProperty();
                    PropertyValue.FromXmlNode(child, null).DeserializeObject(property);
                    Add(property);
                }
            }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            writer.AddList(InnerList, "Property");
        }

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return true; }
        }
    }
}
