/*
 * Holds the UITabPage items of one UITab. All additions and removals made through List run
 * OnInsertComplete and OnRemoveComplete. These attach or detach the page, renumber every page's
 * pageIndex and call into the owner. Layout serialization writes each page under a fixed prefix
 * plus its position. Deserialization reads those entries back from index 0 until one is missing.
 * Key lookups ignore case using the invariant culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Tab
{
    public class UITabPageCollection : CollectionBase, IJanusXmlLayoutsSupport
    {
        string IJanusXmlLayoutsSupport.Identifier { get { return null; } }

        bool IJanusXmlLayoutsSupport.IsCollection { get { return true; } }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            int index = 0;
            PropertyValue propertyValue = reader[bm.a("\u000E;8\n;=?") + index];
            while (propertyValue != null)
            {
                UITabPage item = new UITabPage();
                // InnerList bypasses the insert hook, so loaded pages get no SetCollection call
                // and no owner notification; pageIndex is set here instead.
                this.InnerList.Add(item);
                item.pageIndex = index;
                index++;
                propertyValue.DeserializeObject(item);
                // Reading stops at the first missing index: entries 0, 1 and 3 load only pages 0
                // and 1.
                propertyValue = reader[bm.a("\u000E;8\n;=?") + index];
            }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            int num = 0;
            IEnumerator enumerator = ((IEnumerable)this).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    UITabPage uITabPage = (UITabPage)enumerator.Current;
                    // Entries are numbered by enumeration order, matching the indexes Deserialize
                    // expects.
                    info.AddValue(bm.a("\u000E;8\n;=?") + num, uITabPage);
                    num++;
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        internal UITab owner = null;

        /// <summary>
        /// The owner given here is reused by every hook and by each attached page's TabControl.
        /// </summary>
        internal UITabPageCollection(UITab tabControl)
        {
            owner = tabControl;
        }

        public void AddRange(UITabPage[] tabPages)
        {
            if (tabPages != null)
            {
                UITabPage[] array = tabPages;
                for (int i = 0; i < array.Length; i++)
                {
                    UITabPage value = array[i];
                    base.List.Add(value);
                }
            }
        }

        public new void Clear()
        {
            // The decrement and increment cancel, so i stays 0 and the first page is removed until
            // Count is 0; three pages take three passes. Each removal goes through Remove and the
            // removal hook.
            for (int i = 0; i < base.Count; i--, i++)
            {
                UITabPage uITabPage = (UITabPage)base.List[i];
                this.Remove(uITabPage);
            }
        }

        internal void ClearWithoutNotification()
        {
            // Bypasses the removal hook, so the pages keep their collection reference and
            // pageIndex, and the owner is not told.
            base.InnerList.Clear();
        }

        public void Add(UITabPage tabPage)
        {
            base.List.Add(tabPage);
        }

        public void Remove(UITabPage tabPage)
        {
            // The Contains check makes removing a page that isn't in the collection a no-op.
            if (this.Contains(tabPage))
            {
                base.List.Remove(tabPage);
            }
        }

        public bool Contains(UITabPage tabPage)
        {
            return base.List.Contains(tabPage);
        }

        internal UITabPage FindByName(string key)
        {
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
            foreach (UITabPage uITabPage in base.List)
            {
                // Matches the control Name, not Key, ignoring case; returns null when no page
                // matches.
                if (string.Compare(uITabPage.Name, key, true, invariantCulture) == 0)
                {
                    return uITabPage;
                }
            }
            return null;
        }

        public bool Contains(string key)
        {
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
            IEnumerator enumerator = ((IEnumerable)this).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    UITabPage uITabPage = (UITabPage)enumerator.Current;
                    if (string.Compare(uITabPage.Key, key, true, invariantCulture) == 0)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            return false;
        }

        public void Insert(int index, UITabPage tabPage)
        {
            // An existing page is removed first, with its removal hook, so the index refers to
            // positions after removal. For pages A, B, C, Insert(2, A) leaves B, C; 2 is at least
            // the count, so A is appended, giving B, C, A.
            if (this.Contains(tabPage))
            {
                this.Remove(tabPage);
            }
            if (index >= ((ICollection)base.List).Count)
            {
                this.Add(tabPage);
                return;
            }
            base.List.Insert(index, tabPage);
        }

        public UITabPage this[int index]
        {
            get { return (UITabPage)base.List[index]; }
        }

        public UITabPage this[string key]
        {
            get
            {
                CultureInfo invariantCulture = CultureInfo.InvariantCulture;
                foreach (UITabPage uITabPage in base.List)
                {
                    if (string.Compare(uITabPage.Key, key, true, invariantCulture) == 0)
                    {
                        return uITabPage;
                    }
                }
                // Unlike Contains(string), a missing key throws instead of returning false.
                throw new ArgumentOutOfRangeException(bm.a("") + key + bm.a(""));
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            UITabPage uITabPage = (UITabPage)value;
            // The page is attached and every index renumbered before the owner is called, so the
            // owner sees the page with its final index.
            uITabPage.SetCollection(this);
            this.UpdateIndexes();
            this.owner.a(uITabPage);
            NotifyChanged();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            UITabPage uITabPage = (UITabPage)value;
            // Remaining pages are renumbered first. The page is detached, then passed to the owner
            // while it still holds its old pageIndex, which is reset to -1 only afterwards.
            this.UpdateIndexes();
            uITabPage.SetCollection(null);
            this.owner.c(uITabPage);
            uITabPage.pageIndex = -1;
            NotifyChanged();
        }

        internal void UpdateIndexes()
        {
            for (int i = 0; i < ((ICollection)base.List).Count; i++)
            {
                UITabPage uITabPage = (UITabPage)base.List[i];
                uITabPage.pageIndex = i;
            }
        }

        private void NotifyChanged()
        {
            this.owner.g();
        }
    }
}
