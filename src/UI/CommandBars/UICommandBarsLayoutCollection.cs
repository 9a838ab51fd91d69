/*
 * Holds either the top-level layouts of a command manager or the child layouts of one layout; each
 * constructor sets only one of the two owners. The insert and remove hooks keep each layout in at
 * most one collection and point its ParentCollection back here. Key lookups are case-insensitive
 * under the invariant culture. Serialization writes layouts as entries named Key.Layout followed
 * by their position, and reading stops at the first missing position.
 */
using System;
using System.Collections;
using System.Globalization;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.UI.CommandBars
{
    /// <summary>
    /// Represents a collection of UICommandBarsLayout objects.
    /// </summary>
    public class UICommandBarsLayoutCollection : CollectionBase, IJanusXmlLayoutsSupport
    {
        /// <summary>
        /// Set only for a top-level collection; child collections leave it null and resolve the
        /// manager through parentLayout.
        /// </summary>
        internal UICommandManager commandManager;
        private UICommandBarsLayout parentLayout = null;

        #region IXmlLayoutSupport
        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return true; }
        }

        /// <summary>
        /// Reads consecutive indexed entries until one is missing. For example, with Layout0,
        /// Layout1 and Layout3 present, only two layouts load. Each layout goes through Add, so a
        /// top-level collection rejects incremental layouts.
        /// </summary>
        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
        {
            // base.Clear triggers OnClear, which detaches the old layouts first.
            base.Clear();

            int index = 0;
            PropertyValue pv = info[Key.Layout + index];
            while (pv != null)
            {
                UICommandBarsLayout loaded = new UICommandBarsLayout();
                pv.DeserializeObject(loaded);
                Add(loaded);
                index++;
                pv = info[Key.Layout + index];
            }

            // Runs after all layouts are added, so the manager sees complete ownership. If several
            // are flagged, the last one wins, and only a top-level collection has a CommandManager
            // here.
            foreach (UICommandBarsLayout layout in this)
            {
                if (layout.isCurrentLayout && CommandManager != null)
                    CommandManager.CurrentLayout = layout;
            }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            int index = 0;
            foreach (UICommandBarsLayout layout in this)
            {
                info.AddValue(Key.Layout + index, layout);
                index++;
            }
        }
        #endregion

        internal UICommandBarsLayoutCollection(UICommandManager manager)
        {
            this.commandManager = manager;
        }

        internal UICommandBarsLayoutCollection(UICommandBarsLayout parentLayout)
        {
            this.parentLayout = parentLayout;
        }

        /// <summary>
        /// Gets the layout that owns this collection.
        /// </summary>
        internal UICommandBarsLayout Parent
        {
            get { return parentLayout; }
        }

        public UICommandManager CommandManager
        {
            get { return commandManager; }
        }

        /// <summary>
        /// Walks up through owning layouts to the top-level collection that holds the manager.
        /// </summary>
        internal UICommandManager CommandManagerInternal
        {
            get
            {
                if (parentLayout == null)
                    return commandManager;

                return parentLayout.CommandManagerInternal;
            }
        }

        public void Add(UICommandBarsLayout layout)
        {
            base.List.Add(layout);
        }

        public void AddRange(UICommandBarsLayout[] layouts)
        {
            foreach (UICommandBarsLayout layout in layouts)
                Add(layout);
        }

        /// <summary>
        /// Rejects null, any type other than exactly UICommandBarsLayout (subclasses included),
        /// layouts already owned by a collection, and incremental layouts in a top-level
        /// collection.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            if (value == null)
                throw new ArgumentNullException();

            if (value.GetType() != typeof(UICommandBarsLayout))
                throw new InvalidCastException();

            UICommandBarsLayout layout = (UICommandBarsLayout)value;
            if (layout.ParentCollection != null)
                throw new InvalidOperationException();

            if (parentLayout == null && !layout.StandAlone)
                throw new InvalidOperationException("Only stand-alone layouts can be added to this collection");
        }

        /// <summary>
        /// Ownership is set before Incremental2StandAlone because that method needs ParentLayout to
        /// find the parent's merged layout.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            UICommandBarsLayout layout = (UICommandBarsLayout)value;
            layout.ParentCollection = this;
            layout.Incremental2StandAlone();
        }

        public void Remove(UICommandBarsLayout layout)
        {
            base.List.Remove(layout);
        }

        /// <summary>
        /// If the removed layout was current, the manager is cleared before the layout is detached,
        /// so the manager never points at a detached layout.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            UICommandManager manager = CommandManagerInternal;
            if (manager != null && manager.CurrentLayout == (UICommandBarsLayout)value)
                manager.CurrentLayout = null;

            ((UICommandBarsLayout)value).ParentCollection = null;
        }

        /// <summary>
        /// Only detaches the layouts; the manager's CurrentLayout is not reset here.
        /// </summary>
        protected override void OnClear()
        {
            foreach (UICommandBarsLayout layout in this)
                layout.ParentCollection = null;
        }

        public int IndexOf(UICommandBarsLayout layout)
        {
            return base.List.IndexOf(layout);
        }

        public UICommandBarsLayout this[int index]
        {
            get { return (UICommandBarsLayout)base.List[index]; }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException instead of returning null when no key matches, so
        /// check Contains(string) first.
        /// </summary>
        public UICommandBarsLayout this[string key]
        {
            get
            {
                CultureInfo culture = CultureInfo.InvariantCulture;
                foreach (UICommandBarsLayout layout in this)
                {
                    if (string.Compare(layout.Key, key, true, culture) == 0)
                        return layout;
                }

                throw new ArgumentOutOfRangeException();
            }
        }

        public bool Contains(UICommandBarsLayout layout)
        {
            return base.List.Contains(layout);
        }

        public bool Contains(string layoutKey)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            foreach (UICommandBarsLayout layout in this)
            {
                if (string.Compare(layout.Key, layoutKey, true, culture) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Searches each layout's tree in collection order and returns the first flagged layout
        /// found.
        /// </summary>
        internal UICommandBarsLayout findCurrentLayout()
        {
            foreach (UICommandBarsLayout layout in this)
            {
                UICommandBarsLayout current = layout.findCurrentLayout();
                if (current != null)
                    return current;
            }

            return null;
        }
    }
}
