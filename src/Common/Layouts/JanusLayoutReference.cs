using System.Collections;
using System.Globalization;
using System.Xml;

namespace Janus.Windows.Common.Layouts
{
    /// <summary>
    /// An object that a layout stores once and that its values point at by id.
    /// </summary>
    public class JanusLayoutReference
    {
        private readonly string referenceId;
        private readonly object instance;

        public JanusLayoutReference(string referenceId, object instance)
        {
            this.referenceId = referenceId;
            this.instance = instance;
        }

        public string ReferenceId
        {
            get { return referenceId; }
        }

        public object Instance
        {
            get { return instance; }
        }
    }

    /// <summary>
    /// Holds the objects a layout stores once. Add(object) gives back the reference already held
    /// for an instance, so each instance is stored under one id.
    /// </summary>
    public class JanusLayoutReferenceCollection : CollectionBase, IJanusXmlLayoutsSupport
    {
        public JanusLayoutReference this[string referenceId]
        {
            get
            {
                // Linear search; the first reference with a matching id wins, and null comes back
                // when none matches.
                foreach (JanusLayoutReference reference in InnerList)
                {
                    if (reference.ReferenceId == referenceId)
                    {
                        return reference;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Adds the reference as given, without checking whether its id or instance is already
        /// present.
        /// </summary>
        public void Add(JanusLayoutReference reference)
        {
            InnerList.Add(reference);
        }

        public JanusLayoutReference Add(object instance)
        {
            foreach (JanusLayoutReference reference in InnerList)
            {
                // Compares by reference identity, so two distinct but equal objects get separate
                // entries.
                if (reference.Instance == instance)
                {
                    return reference;
                }
            }
            // The id comes from the count: with three references this is "R3". If a loaded id
            // already uses it, underscores are appended ("R3_", "R3__") until the id is free.
            string id = "R" + InnerList.Count.ToString(CultureInfo.InvariantCulture);
            while (this[id] != null)
            {
                id += "_";
            }
            JanusLayoutReference added = new JanusLayoutReference(id, instance);
            InnerList.Add(added);
            return added;
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            // Cleared first so a loaded layout replaces the list rather than adding to it; with no
            // node the list stays empty.
            InnerList.Clear();
            if (reader.node == null)
            {
                return;
            }
            foreach (XmlNode child in reader.node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                PropertyValue value = PropertyValue.FromXmlNode(child, null);
                object instance = value.GetStoredValue();
                // When no stored value comes back, the node is read again as a plain object.
                if (instance == null)
                {
                    instance = value.GetValue(typeof(object));
                }
                InnerList.Add(new JanusLayoutReference(value.Name, instance));
            }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            foreach (JanusLayoutReference reference in InnerList)
            {
                writer.AddInlineValue(reference.ReferenceId, reference.Instance);
            }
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
