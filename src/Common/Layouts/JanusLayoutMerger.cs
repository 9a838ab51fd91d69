using System.IO;
using System.Xml;

namespace Janus.Windows.Common.Layouts
{
    /// <summary>
    /// Makes a child layout that holds only what differs from its parent, and merges such a layout back
    /// over its parent.
    /// </summary>
    public class JanusLayoutMerger
    {
        /// <summary>
        /// Incremental marks an element that holds only its differences from the parent. Removed
        /// marks an element that the parent has and the child lacks.
        /// </summary>
        private const string IncrementalAttribute = "Incremental";
        private const string RemovedAttribute = "Removed";

        public JanusLayoutMerger()
        {
        }

        /// <summary>
        /// A null string is parsed as empty text.
        /// </summary>
        private static XmlDocument Parse(string xml)
        {
            return JanusLayoutReader.Load(new StringReader(xml ?? ""));
        }

        /// <summary>
        /// Returns false for any text that fails to parse, or that has no root element, instead of
        /// throwing. Only XmlException is caught.
        /// </summary>
        public static bool IsIncrementalLayout(string layoutString)
        {
            try
            {
                XmlElement root = Parse(layoutString).DocumentElement;
                return root != null && root.HasAttribute(IncrementalAttribute);
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Matches on the decoded element name and, when id is not null, on the id attribute's
        /// value too. The first match in document order wins.
        /// </summary>
        internal static XmlNode FindChild(XmlNode parent, string name, string id)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && XmlConvert.DecodeName(child.Name) == name &&
                    (id == null || ((XmlElement)child).GetAttribute(XmlConvert.EncodeLocalName(bi.a("\u0013\u001E"))) == id))
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// An element without the id attribute matches the first sibling in the parent that has the
        /// same name.
        /// </summary>
        private static XmlNode Match(XmlNode parent, XmlElement element)
        {
            string idName = XmlConvert.EncodeLocalName(bi.a("\u0013\u001E"));
            return FindChild(parent, XmlConvert.DecodeName(element.Name), element.HasAttribute(idName) ? element.GetAttribute(idName) : null);
        }

        private static bool HasElements(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Equal children are dropped. When both sides have element children, the result gets an
        /// attributes-only copy marked Incremental and the recursion fills it. Otherwise the whole
        /// element is copied. Parent children absent from current are added as empty copies marked
        /// Removed.
        /// </summary>
        private static void Difference(XmlNode parent, XmlNode current, XmlElement result)
        {
            foreach (XmlNode child in current.ChildNodes)
            {
                XmlElement element = child as XmlElement;
                if (element == null)
                {
                    continue;
                }
                XmlNode match = Match(parent, element);
                // The comparison is on the text, so preserved whitespace or a different attribute
                // order counts as a change.
                if (match != null && match.OuterXml == element.OuterXml)
                {
                    continue;
                }
                if (match != null && HasElements(match) && HasElements(element))
                {
                    // ImportNode with deep false copies the element and its attributes but none of
                    // its children.
                    XmlElement partial = (XmlElement)result.OwnerDocument.ImportNode(element, false);
                    partial.SetAttribute(IncrementalAttribute, bool.TrueString);
                    Difference(match, element, partial);
                    result.AppendChild(partial);
                }
                else
                {
                    result.AppendChild(result.OwnerDocument.ImportNode(element, true));
                }
            }
            foreach (XmlNode child in parent.ChildNodes)
            {
                XmlElement element = child as XmlElement;
                if (element != null && Match(current, element) == null)
                {
                    XmlElement removed = (XmlElement)result.OwnerDocument.ImportNode(element, false);
                    removed.SetAttribute(RemovedAttribute, bool.TrueString);
                    result.AppendChild(removed);
                }
            }
        }

        /// <summary>
        /// Removed deletes the match, and does nothing if there is none. Incremental with a match
        /// copies its other attributes onto the match and recurses. Anything else replaces the
        /// match or is appended.
        /// </summary>
        private static void Apply(XmlNode target, XmlNode changes)
        {
            foreach (XmlNode child in changes.ChildNodes)
            {
                XmlElement element = child as XmlElement;
                if (element == null)
                {
                    continue;
                }
                XmlNode match = Match(target, element);
                if (element.HasAttribute(RemovedAttribute))
                {
                    if (match != null)
                    {
                        target.RemoveChild(match);
                    }
                }
                else if (match != null && element.HasAttribute(IncrementalAttribute))
                {
                    foreach (XmlAttribute attribute in element.Attributes)
                    {
                        if (attribute.Name != IncrementalAttribute)
                        {
                            ((XmlElement)match).SetAttribute(attribute.Name, attribute.Value);
                        }
                    }
                    Apply(match, element);
                }
                else
                {
                    XmlNode imported = target.OwnerDocument.ImportNode(element, true);
                    if (match != null)
                    {
                        target.ReplaceChild(imported, match);
                    }
                    else
                    {
                        target.AppendChild(imported);
                    }
                }
            }
        }

        /// <summary>
        /// A reference whose ReferenceId the target already holds is skipped, so the first one
        /// added wins.
        /// </summary>
        private static void CopyReferences(IJanusLayout source, IJanusLayout target)
        {
            foreach (JanusLayoutReference reference in source.LayoutReferences)
            {
                if (target.LayoutReferences[reference.ReferenceId] == null)
                {
                    target.LayoutReferences.Add(reference);
                }
            }
        }

        /// <summary>
        /// Example: parent &lt;L&gt;&lt;A x="1"/&gt;&lt;B/&gt;&lt;/L&gt; and current &lt;L&gt;&lt;A
        /// x="2"/&gt;&lt;/L&gt; give &lt;L Incremental="True"&gt;&lt;A x="2"/&gt;&lt;B
        /// Removed="True"/&gt;&lt;/L&gt;.
        /// </summary>
        public void CreateIncrementalLayout(IJanusLayout target, IJanusLayout parent, IJanusLayout current)
        {
            XmlElement parentRoot = Parse(parent.LayoutString).DocumentElement;
            XmlElement currentRoot = Parse(current.LayoutString).DocumentElement;
            XmlDocument result = new XmlDocument();
            // A current layout with no root element yields an empty layout string.
            if (currentRoot == null)
            {
                target.LayoutString = "";
                return;
            }
            XmlElement root = (XmlElement)result.ImportNode(currentRoot, false);
            root.SetAttribute(IncrementalAttribute, bool.TrueString);
            result.AppendChild(root);
            // With no parent root, the comparison is against an empty element of the same name, so
            // every child counts as added.
            Difference(parentRoot ?? (XmlNode)result.CreateElement(currentRoot.Name), currentRoot, root);
            // When target is current, its own references stay as they are; otherwise they are
            // replaced by current's.
            if (target != current)
            {
                target.LayoutReferences.Clear();
                CopyReferences(current, target);
            }
            target.LayoutString = result.OuterXml;
        }

        /// <summary>
        /// A child that is not incremental replaces the parent outright. References already in the
        /// target come first, then the parent's, then the child's, and on a shared id the earlier
        /// one is kept.
        /// </summary>
        public void MergeLayouts(IJanusLayout target, IJanusLayout parent, IJanusLayout child)
        {
            if (!IsIncrementalLayout(child.LayoutString))
            {
                target.LayoutString = child.LayoutString;
                CopyReferences(child, target);
                return;
            }
            XmlDocument merged = Parse(parent.LayoutString);
            XmlElement changes = Parse(child.LayoutString).DocumentElement;
            // With no parent root, an attributes-only copy of the child's root becomes the root,
            // so every change lands as an addition.
            if (merged.DocumentElement == null)
            {
                merged.AppendChild(merged.ImportNode(changes, false));
            }
            Apply(merged.DocumentElement, changes);
            // Without this, the merged result would itself read as incremental to
            // IsIncrementalLayout.
            merged.DocumentElement.RemoveAttribute(IncrementalAttribute);
            CopyReferences(parent, target);
            CopyReferences(child, target);
            target.LayoutString = merged.OuterXml;
        }
    }
}
