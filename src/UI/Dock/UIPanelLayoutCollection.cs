/*
 * Holds sibling layouts, either at the top level of a UIPanelManager or as the children of one
 * UIPanelLayout. It keeps each member's Collection back-reference in step so that the layout can
 * find its manager and its parent. Insert checks reject nulls, other types, layouts already in a
 * collection and, at the top level, incremental layouts. After insertion, each layout is made
 * incremental relative to its parent when one exists. Serialization writes members under numbered
 * entries starting at zero, and deserialization reads them until the first missing number and then
 * restores the current layout from the saved flags.
 */
using System;
using System.Collections;
using System.Globalization;
using Janus.Windows.Common.Layouts;
namespace Janus.Windows.UI.Dock {

	public class UIPanelLayoutCollection : CollectionBase, IJanusXmlLayoutsSupport {
		
		/// <summary>
		/// Only one of these is set, depending on which constructor ran. PanelManager prefers the
		/// parent layout's manager when there is a parent.
		/// </summary>
		private UIPanelManager panelManager;
		private UIPanelLayout parentLayout = null;

		string IJanusXmlLayoutsSupport.Identifier {
			get {
				return null;
			}
		}

		bool IJanusXmlLayoutsSupport.IsCollection {
			get {
				return true;
			}
		}

		/// <summary>
		/// Clear first runs OnClear, which detaches the existing layouts. Entries are read as the
		/// fixed prefix followed by 0, 1, 2 and so on, stopping at the first gap, so with entries
		/// 0, 1 and 3 only two layouts are loaded.
		/// </summary>
		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info) {
			base.Clear();
			int num = 0;
			PropertyValue propertyValue = info[ bm.a("\u0016;#5/.") + num.ToString()];
			while (propertyValue != null) {
				UIPanelLayout panelLayout = new UIPanelLayout();
				propertyValue.DeserializeObject(panelLayout);
				this.Add(panelLayout);
				num++;
				propertyValue = info[ bm.a("\u0016;#5/.") + num.ToString()];
			}
			// Each flagged layout is made current in turn, so if several carry the flag the last
			// one wins. This step needs a reachable PanelManager.
			IEnumerator enumerator = base.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    UIPanelLayout panelLayout2 = (UIPanelLayout)enumerator.Current;
                    if (panelLayout2.isCurrentLayout)
                    {
                        this.PanelManager.CurrentLayout = panelLayout2;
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
		}

		/// <summary>
		/// Numbers follow collection order, so a save and reload keeps the order and the indexes.
		/// </summary>
		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info) {
			int num = 0;
			IEnumerator enumerator = base.GetEnumerator();
			try {
				while (enumerator.MoveNext()) {
					UIPanelLayout panelLayout = (UIPanelLayout)enumerator.Current;
					info.AddValue( bm.a("\u0016;#5/.") + num.ToString(), panelLayout);
					num++;
				}
			} finally {
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Top-level collection owned directly by a manager.
		/// </summary>
		internal UIPanelLayoutCollection(UIPanelManager manager) {
			this.panelManager = manager;
		}

		/// <summary>
		/// Child collection. Its manager is looked up through the parent layout on every access.
		/// </summary>
		internal UIPanelLayoutCollection(UIPanelLayout parentLayout) {
			this.parentLayout = parentLayout;
		}

		internal UIPanelLayout OwnerLayout {
			get {
				return parentLayout;
			}
		}

		/// <summary>
		/// For a child collection the manager comes from the parent layout, which resolves it
		/// through its own collection, up to the top level.
		/// </summary>
		public UIPanelManager PanelManager {
			get {
				if (parentLayout == null) {
					return panelManager;
				}

				return parentLayout.Manager;
			}
		}

		/// <summary>
		/// Going through List makes the OnInsert checks and OnInsertComplete run.
		/// </summary>
		public void Add(UIPanelLayout layout) {
			List.Add(layout);
		}

		public void AddRange(UIPanelLayout[] layouts) {
			foreach (UIPanelLayout layout in layouts) {
				Add(layout);
			}
		}

		/// <summary>
		/// Validation runs before the item is stored, so a rejected layout leaves the collection
		/// unchanged. The exact-type comparison also rejects subclasses of UIPanelLayout.
		/// Incremental layouts are refused here when there is no parent layout, because such a
		/// layout would have nothing to merge with.
		/// </summary>
		protected override void OnInsert(int index, object value) {
			if (value == null) {
				throw new ArgumentNullException();
			}

			if (value.GetType() != typeof(UIPanelLayout)) {
				throw new InvalidCastException();
			}

			UIPanelLayout newLayout = (UIPanelLayout)value;
			if (newLayout.Collection != null) {
				throw new InvalidOperationException();
			}

			if (parentLayout == null && !newLayout.StandAlone) {
				throw new InvalidOperationException( bm.a("ｿｽｷｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｷｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽﾗ｡ｿｽｷｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽ"));
			}
		}

		/// <summary>
		/// The back-reference must be set before MakeIncremental, because that method finds the
		/// parent through Collection.
		/// </summary>
		protected override void OnInsertComplete(int index, object value) {
			UIPanelLayout newLayout = (UIPanelLayout)value;
			newLayout.Collection = this;
			newLayout.MakeIncremental();
		}

		public void Remove(UIPanelLayout layout) {
			List.Remove(layout);
		}

		/// <summary>
		/// Removing the current layout clears the manager's CurrentLayout. The back-reference is
		/// dropped last, so afterwards the layout reports no parent or manager through this
		/// collection.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value) {
			UIPanelManager panelManager = PanelManager;
			if (panelManager != null) {
				if (panelManager.CurrentLayout == (UIPanelLayout)value) {
					panelManager.CurrentLayout = null;
				}
			}
			((UIPanelLayout)value).Collection = null;
		}

		/// <summary>
		/// Runs before the items are removed and detaches each layout from this collection.
		/// </summary>
		protected override void OnClear() {
			IEnumerator enumerator = base.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    UIPanelLayout panelLayout = (UIPanelLayout)enumerator.Current;
                    panelLayout.Collection = null;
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

		public int IndexOf(UIPanelLayout layout) {
			return List.IndexOf(layout);
		}

		public UIPanelLayout this[int index] {
			get {
				return (UIPanelLayout)List[index];
			}
		}

		/// <summary>
		/// Returns the first layout whose key matches, ignoring case under the invariant culture. A
		/// missing key throws ArgumentOutOfRangeException instead of returning null, so check
		/// Contains(string) first.
		/// </summary>
		public UIPanelLayout this[string key] {
			get {
				CultureInfo invariantCulture = CultureInfo.InvariantCulture;
				IEnumerator enumerator = base.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        UIPanelLayout panelLayout = (UIPanelLayout)enumerator.Current;
                        if (string.Compare(panelLayout.Key, key, true, invariantCulture) == 0)
                        {
                            return panelLayout;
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
				throw new ArgumentOutOfRangeException();
			}
		}

		public bool Contains(UIPanelLayout layout) {
			return List.Contains(layout);
		}

		/// <summary>
		/// Uses the same case-insensitive comparison as the key indexer and as the duplicate check
		/// in the Key setter.
		/// </summary>
		public bool Contains(string layoutKey) {
			CultureInfo invariantCulture = CultureInfo.InvariantCulture;
			IEnumerator enumerator = base.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    UIPanelLayout panelLayout = (UIPanelLayout)enumerator.Current;
                    if (string.Compare(panelLayout.Key, layoutKey, true, invariantCulture) == 0)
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

		/// <summary>
		/// Searches each member's subtree in order and returns the first layout whose stored flag
		/// is set, or null when none is set.
		/// </summary>
		internal UIPanelLayout FindCurrentLayout() {
			IEnumerator enumerator = base.GetEnumerator();
			try {
				while (enumerator.MoveNext()) {
					UIPanelLayout panelLayout = (UIPanelLayout)enumerator.Current;
					UIPanelLayout panelLayout2 = panelLayout.FindCurrentLayout();
					if (panelLayout2 != null) {
						return panelLayout2;
					}
				}
			} finally {
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
			return null;
		}
	}
}
