using System;
using System.Collections;
using System.Drawing;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// Collection of items.
    /// </summary>
    internal partial class ItemCollection : CollectionBase
    {
        /// <summary>
        /// Every item in the collection repaints through this control, so it must be set before
        /// InvalidateBounds is called.
        /// </summary>
        internal System.Windows.Forms.Control Parent=null;

        /// <summary>
        /// Class Constructor
        /// </summary>
        internal ItemCollection(System.Windows.Forms.Control parent)
        {
            Parent=parent;
        }

        internal void InvalidateBounds(Rectangle bounds)
        {
            // The second argument also repaints child controls under the rectangle.
            Parent.Invalidate(bounds,true);
        }
        /// <summary>
        /// Adds new ItemBase to end of the Collection and assigns the ItemBase to it's owner.
        /// </summary>
        public void Add(ItemBase value)
        {
            // The new item's id equals its index, since it is appended at the end.
            value.Collection =this;
            value.ControlId=List.Count;
            List.Add(value);
        }
        /// <summary>
        /// Inserts a new Item in the colleciton.
        /// </summary>
        public void Insert(int index ,ItemBase value)
        {
            // An index past the end is clamped to an append; negative indexes are not clamped.
            if (index>List.Count) index=List.Count;
            value.Collection=this;
            List.Insert(index,value);
            // Every item's id is renumbered because the insertion shifts all later items.
            RestoreOrder();
        }
        /// <summary>
        /// Gets index of the ItemBase.
        /// </summary>
        public int IndexOf(ItemBase value)
        {
            return List.IndexOf(value);
        }
        /// <summary>
        /// Removes the ItemBase from collection and assigns the ItemBase to an non-collection owner.
        /// </summary>
        public void Remove(ItemBase value)
        {
            if (List.Contains(value))
            {
                // The item is detached before removal, and Remove ignores items the collection
                // does not hold.
                value.Collection=null;
                value.ControlId=-1;
                List.Remove(value);
            }
        }
        /// <summary>
        /// Called after a ItemBase has been removed from the Collection.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Later items shift down, so their ids are renumbered to match the new positions.
            RestoreOrder();
        }
        private void RestoreOrder()
        {
            // Keeps the rule that every item's ControlId equals its position in the list.
            for (int i=0;i<Count;i++){((ItemBase) InnerList [i]).ControlId =i;}
        }
        /// <summary>
        /// Gets item of the collection after specified index.
        /// </summary>
        public CommandBarItem GetItemAt(int index)
        {
            // The cast throws if the entry is a different item type.
            return (CommandBarItem) List[index];
        }
        /// <summary>
        /// Gets Item of specified Command.
        /// </summary>
        public CommandBarItem this[UICommand command]
        {

            get
            {
                // Every entry must be a command item with a command, or the loop throws.
                foreach (CommandBarItem item in List)
                    if (item.Command.Equals(command))
                        return item;
                return null; 
                
            }
        }
        /// <summary>
        /// Gets Item of specified index
        /// </summary>
        public ItemBase this[int index]
        {
            get
            {
                // Lookup goes by ControlId first; the plain positional index is only a fallback,
                // which throws when out of range.
                foreach (ItemBase item in List)
                    if (item.ControlId==index)
                        return item;
                return (ItemBase) List[index];
            }
        }
        /// <summary>
        /// Indicates that the Item list contains a ItemBase Object.
        /// </summary>
        public bool Contains(ItemBase value)
        {
            return List.Contains (value);
        }
    }
}
