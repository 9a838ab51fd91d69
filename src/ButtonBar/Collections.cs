using System;
using System.Collections;
using System.Xml;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ButtonBar
{
    /// <summary>
    /// The groups of a ButtonBar, in display order.
    /// </summary>
    public class ButtonBarGroupCollection : CollectionBase, IJanusXmlLayoutsSupport
    {
        private ButtonBar owner;

        // While false, removing the selected group does not select another (a drag moves it back in at once).
        internal bool nu = true;

        internal ButtonBarGroupCollection(ButtonBar owner)
        {
            this.owner = owner;
        }

        public ButtonBarGroup this[int index]
        {
            get { return (ButtonBarGroup)InnerList[index]; }
        }

        public int Add(ButtonBarGroup group)
        {
            return List.Add(group);
        }

        public void Insert(int index, ButtonBarGroup group)
        {
            List.Insert(index, group);
        }

        public void Remove(ButtonBarGroup group)
        {
            List.Remove(group);
        }

        /// <summary>
        /// Keeps each group's index equal to its position; it runs over the whole list on every
        /// insert and removal.
        /// </summary>
        private void Renumber()
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                ((ButtonBarGroup)InnerList[i]).index = i;
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ButtonBarGroup group = (ButtonBarGroup)value;
            group.owner = owner;
            Renumber();
            // The group has its owner and index before the bar is asked to host its container or
            // select it.
            if (group.Container)
            {
                owner.SetContainer(group);
            }
            if (group.Visible)
            {
                owner.SetSelectedGroup(group, true);
            }
            owner.RecreateScrollers(true);
        }

        protected override void OnRemove(int index, object value)
        {
            ButtonBarGroup group = (ButtonBarGroup)value;
            // Runs before the group leaves the list, so the bar still finds it when deselecting
            // it.
            if (nu && group == owner.SelectedGroup)
            {
                owner.SetSelectedGroup(group, false);
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ButtonBarGroup group = (ButtonBarGroup)value;
            Renumber();
            // If the removed group is still selected, the first remaining group takes over, or
            // null when the list is now empty.
            if (nu && group == owner.SelectedGroup)
            {
                owner.SelectedGroup = Count > 0 ? this[0] : null;
            }
            group.owner = null;
            owner.RecreateScrollers(true);
        }

        protected override void OnClear()
        {
            // Detached here because OnClearComplete runs after the list is already empty.
            foreach (ButtonBarGroup group in InnerList)
            {
                group.owner = null;
            }
        }

        protected override void OnClearComplete()
        {
            owner.SelectedGroup = null;
            owner.RecreateScrollers(true);
        }

        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return true; }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            writer.AddList(this, "Group");
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            // Loading replaces the groups; a reader with no node leaves the collection empty.
            Clear();
            if (reader.node == null)
            {
                return;
            }
            ButtonBarGroup selected = null;
            foreach (XmlNode child in reader.node.ChildNodes)
            {
                // Only element children are groups; comments and whitespace are skipped.
                if (child.NodeType == XmlNodeType.Element)
                {
                    ButtonBarGroup group = new ButtonBarGroup();
                    PropertyValue.FromXmlNode(child, null).DeserializeObject(group);
                    if (group.Selected)
                    {
                        selected = group;
                    }
                    Add(group);
                }
            }
            // Applied after every group is added, overriding whatever the adds selected; if
            // several are marked Selected, the last one wins.
            if (selected != null)
            {
                owner.SelectedGroup = selected;
            }
        }

        #endregion
    }

    /// <summary>
    /// The items of a ButtonBarGroup, in display order.
    /// </summary>
    public class ButtonBarItemCollection : CollectionBase, IJanusXmlLayoutsSupport
    {
        private ButtonBarGroup group;

        internal ButtonBarItemCollection(ButtonBarGroup group)
        {
            this.group = group;
        }

        internal ButtonBarGroup GetGroup()
        {
            return group;
        }

        public ButtonBarItem this[int index]
        {
            get { return (ButtonBarItem)InnerList[index]; }
        }

        public int Add(ButtonBarItem item)
        {
            return List.Add(item);
        }

        public void Insert(int index, ButtonBarItem item)
        {
            List.Insert(index, item);
        }

        public void Remove(ButtonBarItem item)
        {
            List.Remove(item);
        }

        private void Changed()
        {
            // Keeps od equal to the position; scrollers are rebuilt only when the group is on a
            // bar.
            for (int i = 0; i < InnerList.Count; i++)
            {
                ((ButtonBarItem)InnerList[i]).od = i;
            }
            if (group.owner != null)
            {
                group.owner.RecreateScrollers(true);
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((ButtonBarItem)value).collection = this;
            Changed();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ButtonBarItem item = (ButtonBarItem)value;
            // A removed item must not stay the bar's selected item.
            if (group.owner != null && group.owner.SelectedItem == item)
            {
                group.owner.SelectedItem = null;
            }
            item.collection = null;
            Changed();
        }

        protected override void OnClear()
        {
            foreach (ButtonBarItem item in InnerList)
            {
                item.collection = null;
            }
        }

        protected override void OnClearComplete()
        {
            Changed();
        }

        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return true; }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            writer.AddList(this, "Item");
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            reader.ReadList(this, typeof(ButtonBarItem));
        }

        #endregion
    }
}
