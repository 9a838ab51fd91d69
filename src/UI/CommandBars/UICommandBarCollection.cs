/*
 * Holds the command bars of an ICommandBarOwner and exposes them to accessibility clients and to
 * layout serialization. UICommandBarAccessibleObject reports a bar's name and role, and lists its
 * items as children with the customize item, when there is one, as a last extra child. Public Add
 * and Remove can be vetoed by the owning UICommandManager and go through the CollectionBase hooks,
 * which validate the bar's manager, renumber CollectionIndex and notify the owner. AddInternal and
 * ClearInternal work on the inner list directly and skip all of that. MergeCommandBars and
 * UnmergeCommandBars move bars between this collection and a child manager, keep captured layouts
 * in _deFaultLayouts, and sort bars with CommandBarComparer.
 */
using System;
using System.Collections;
using System.Globalization;
using Janus.Windows.Common.Layouts;
using System.Windows.Forms;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Accessibility wrapper that keeps the UICommandBar so its overrides can read the bar's name,
	/// role, type and items.
	/// </summary>
	internal class UICommandBarAccessibleObject : Control.ControlAccessibleObject 
	{
		UICommandBar _commandBar = null;
		public UICommandBarAccessibleObject(UICommandBar commandBar) : base(commandBar)
		{
			_commandBar = commandBar;
		}

		public override string Name
		{
			get
			{
				// Only a null AccessibleName falls back to the bar's Text.
				string objResult = _commandBar.AccessibleName;
				if (objResult != null)
					return objResult;
				return _commandBar.Text;
			}
			set
			{
				base.Name = value;
			}
		}

		public override AccessibleRole Role
		{
			get
			{
				// An explicit AccessibleRole wins; otherwise menu bars report MenuBar and every
				// other bar type reports ToolBar.
				if (_commandBar.AccessibleRole != AccessibleRole.Default)
					return _commandBar.AccessibleRole;

				if (_commandBar.CommandBarType == CommandBarType.Menu)
					return AccessibleRole.MenuBar;
				else
					return AccessibleRole.ToolBar;
			}
		}

		public override AccessibleStates State
		{
			get
			{
				return AccessibleStates.Focusable;
			}
		}

		public override int GetChildCount()
		{
			// The customize item counts as one extra child after the regular items; for example, 4
			// items plus a customize item give 5 children.
			int count = _commandBar.Items.Count;
			if (_commandBar.CustomizeItem != null)
				count++;
			return count;
		}

		public override AccessibleObject GetChild(int index)
		{
			// Indexes below Items.Count map to items, and any index at or beyond it maps to the
			// customize item when one exists. Every other index, negatives included, returns the
			// bar's own accessibility object.
			if ((index >= 0) && (index < _commandBar.Items.Count))
			{
				return _commandBar.Items.GetItemAt(index).AccessibilityObject;
			}
			else if ((index >= _commandBar.Items.Count) && (_commandBar.CustomizeItem != null))
			{
				return _commandBar.CustomizeItem.AccessibilityObject;
			}

			return _commandBar.AccessibilityObject;
		}
	}

	/// <summary>
	/// represents the command bars within the ICommandManagerOwner
	/// </summary>
	public class UICommandBarCollection : CollectionBase, IJanusXmlLayoutsSupport
	{
		#region Constructors
		/// <summary>
		/// When true, which is the default, OnInsert checks that a new bar belongs to this
		/// collection's UICommandManager; MergeCommandBars creates _deFaultLayouts with false.
		/// </summary>
		private bool _secondInstance = true;
		internal ICommandBarOwner _owner = null;
		/// <summary>
		/// Captured bar layouts, looked up by key and parent id when bars are merged or unmerged,
		/// and written as an extra entry by Serialize.
		/// </summary>
		internal UICommandBarCollection _deFaultLayouts = null;

		string IJanusXmlLayoutsSupport.Identifier
		{
			get
			{
				return null;
			}
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get
			{
				return true;
			}
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// Entry names are a fixed prefix followed by 0, 1, 2 and so on, and reading stops at
			// the first missing index. Each bar is added with AddInternal before its properties
			// are read, so no validation or owner notification happens.
			int index = 0;
			PropertyValue value = reader[StringDecoder.Decode("\u0019577;4>\u0018;(") + index];
			while (value != null)
			{
				UICommandBar commandBar = new UICommandBar();
				AddInternal(commandBar);
				index++;
				value.DeserializeObject(commandBar);
				value = reader[StringDecoder.Decode("\u0019577;4>\u0018;(") + index];
			}
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
		{
			foreach (UICommandBar commandBar in this)
			{
				// Each bar is written under its Key; the captured default layouts, if any, follow
				// as one nested entry.
				info.AddValue(commandBar.Key, commandBar);
			}
			if (_deFaultLayouts != null)
				info.AddValue(StringDecoder.Decode("\u0017?(=?>\u0018;()"), _deFaultLayouts);
		}

		internal UICommandBarCollection(ICommandBarOwner owner, bool validateBars)
		{
			_secondInstance = validateBars;
			_owner = owner;
		}
		internal UICommandBarCollection(ICommandBarOwner owner)
		{
			_owner = owner;
		}
		#endregion
		#region Methods

		#region Accesseers
		internal UICommandManager GetCommandManagerOwner()
		{
			return _owner.GetCommandManagerOwner();
		}
		
		/// <summary>
		/// returns true if the specified command bar is in the collection
		/// </summary>
		/// <param name="commandBar"></param>
		/// <returns></returns>
		public bool Contains(UICommandBar commandBar)
		{
			return InnerList.Contains(commandBar);
		}

		public bool Contains(string key)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			foreach (UICommandBar commandBar in this)
			{
				if (string.Compare(commandBar.Key, key, true, ci) == 0)
					return true;
			}
			return false;
		}

		public int IndexOf(UICommandBar commandBar)
		{
			return InnerList.IndexOf(commandBar);
		}

		/// <summary>
		/// returns the command bar at the specified index
		/// </summary>
		public UICommandBar this[int index]
		{
			get
			{
				return (UICommandBar)InnerList[index];
			}
		}

		public void AddRange(UICommandBar[] commandBars)
		{
			foreach (UICommandBar commandBar in commandBars)
			{
				Add(commandBar);
			}
		}

		/// <summary>
		/// Adds the specified command bar to the collection
		/// </summary>
		/// <param name="commandBar"></param>
		public void Add(UICommandBar commandBar)
		{
			// Adding a bar that is already present is silently ignored when there is no manager,
			// the owner is initializing or a layout is loading; in every other case it throws.
			if (InnerList.Contains(commandBar))
			{
				if (_owner.GetCommandManagerOwner() == null || _owner.IsInitializing || _owner.GetCommandManagerOwner().IsLoadingLayout)
					return;
				throw new InvalidOperationException("Trying to add an already existing command bar in the current collection");
			}
				
			// Only a UICommandManager owner can veto the add. Adding through List fires OnInsert
			// and OnInsertComplete, which validate the bar, renumber the bars and notify the
			// owner.
			if (_owner is UICommandManager && !this.GetCommandManagerOwner().NotifyBarAdding(commandBar))
				return;
			base.List.Add(commandBar);
		}

		/// <summary>
		/// Skips the duplicate check, the veto, validation, renumbering and owner notification.
		/// </summary>
		internal void AddInternal(UICommandBar commandBar)
		{
			base.InnerList.Add(commandBar);
		}

		/// <summary>
		/// Removes the specified command bar
		/// </summary>
		/// <param name="commandBar"></param>
		public void Remove(UICommandBar commandBar)
		{
			// As with Add, only a UICommandManager owner can cancel the removal; List.Remove then
			// fires OnRemoveComplete.
			if (_owner is UICommandManager && !this.GetCommandManagerOwner().NotifyBarRemoving(commandBar))
				return;

			List.Remove(commandBar);
		}

		/// <summary>
		/// Removes the command bar at the specified index
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			// Goes through Remove, so this removal can be vetoed as well.
			Remove(this[index]);
		}

		/// <summary>
		/// returns the command bar with the specified key
		/// </summary>
		public UICommandBar this[string key]
		{
			get
			{
				CultureInfo ci = CultureInfo.InvariantCulture;
				// Lookup is case-insensitive under the invariant culture and returns the first
				// match. A missing key throws ArgumentOutOfRangeException, whereas FindByKey
				// returns null.
				foreach (UICommandBar commandBar in List)
				{
					if (string.Compare(commandBar.Key, key, true, ci) == 0)
						return commandBar;
				}
				throw new ArgumentOutOfRangeException(StringDecoder.Decode("") + key + StringDecoder.Decode(""));
			}
		}

		internal UICommandBar FindByKey(string key)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			foreach (UICommandBar commandBar in List)
			{
				if (string.Compare(commandBar.Key, key, true, ci) == 0)
					return commandBar;
			}
			return null;
		}

		internal UICommandBar FindByKey(string key, Guid id)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			foreach (UICommandBar commandBar in List)
			{
				// Both the key and the parent id must match, so bars with the same key from
				// different managers stay distinct.
				if (string.Compare(commandBar.Key, key, true, ci) == 0 && id == commandBar.GetParentId())
					return commandBar;
			}
			return null;
		}

		internal UICommandBar FindByBaseCommand(UICommand command)
		{
			foreach (UICommandBar commandBar in List)
			{
				// Bars without an OwnerCommand are skipped.
				if (commandBar.OwnerCommand != null && commandBar.OwnerCommand.BaseCommand == command)
					return commandBar;
			}
			return null;
		}
		#endregion

		#region overrides
		protected override void OnInsert(int index, object value)
		{
			// Validation runs before CollectionBase adds the bar, so a throw here leaves the list
			// unchanged.
			ValidateBarType((UICommandBar)value);
			base.OnInsert(index, value);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			UICommandBar commandBar = (UICommandBar)value;
			// For a UICommandManager owner, indexes are renumbered before OnBarAdded runs, so the
			// new bar's CollectionIndex is already set when the owner is notified.
			UpdateIndexes();
			_owner.OnBarAdded(commandBar);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			UICommandBar commandBar = (UICommandBar)value;
			// The removed bar's CollectionIndex becomes -1, the owner is notified, and only then
			// are the remaining bars renumbered.
			if (_owner is UICommandManager)
				commandBar.CollectionIndex = -1;

			if (_owner != null)
				_owner.OnBarRemoved(commandBar);

			UpdateIndexes();
		}

		/// <summary>
		/// Clears the base,List collection
		/// </summary>
		public new void Clear()
		{
			// The step expression leaves i unchanged, so each pass takes the bar at index 0 and
			// hands it to Remove, with its veto and notifications.
			for (int i = 0; i < this.List.Count; i--, i++)
			{
				UICommandBar commandBar = (UICommandBar)List[i];
				Remove(commandBar);
			}
		}

		/// <summary>
		/// Empties the inner list without notifying the owner or resetting indexes.
		/// </summary>
		internal void ClearInternal()
		{
			base.InnerList.Clear();
		}
		#endregion

		#region Internal Members

		internal void ValidateBarType(UICommandBar newBar)
		{
			if (_secondInstance)
			{
				// A bar with no manager passes, and so does any bar when this collection has no
				// manager; otherwise the bar's manager must be this collection's manager.
				bool isValid = newBar.CommandManager == null || GetCommandManagerOwner() == null || (newBar.CommandManager == GetCommandManagerOwner());
				if (!isValid)
					throw new InvalidOperationException("The command bar being added is either created in another UICommandManager or a by a badic call to the UICommandBar constructor");
			}
		}

		/// <summary>
		/// Reverses MergeCommandBars for the given child manager. Each bar first records its
		/// current row and location as its merge values. MDI container bars are then unmerged and
		/// handed back, and every other bar is initialized again.
		/// </summary>
		internal void UnmergeCommandBars(UICommandManager commandMnager, bool dockCommandBars)
		{
			for (int index = 0; index < this.List.Count; index++)
			{
				UICommandBar commandBar = (UICommandBar)List[index];
				commandBar.MergeRowOrder = commandBar.RowIndex;
				commandBar.SetMergeLocation(commandBar.Location);

				if (commandBar.IsMdiContainer)
				{
					commandBar.Unmerge();

					// i tracks the position in _deFaultLayouts so the captured bar with the same
					// key and parent id can be replaced in place by the live bar; this key match
					// is case-sensitive, unlike FindByKey.
					int i = 0;
					if (_deFaultLayouts != null)
					{
						foreach (UICommandBar defaultCommandBar in _deFaultLayouts)
						{
							if (String.Compare(defaultCommandBar.Key, commandBar.Key) == 0 && defaultCommandBar.GetParentId() == commandMnager.Id)
							{
								_deFaultLayouts.List[i] = commandBar;
								break;
							}
							i++;
						}
					}

					// A bar that is also in the child manager's collection is removed from this
					// one. When docking, it is re-parented to the manager, its own DockStyle is
					// reassigned with MarkDockChanged set, and the manager arranges its bars
					// unless layout is suspended. index is then decremented so the bar that moved
					// into this slot is visited.
					if (commandMnager.CommandBars.Contains(commandBar))
					{
						this.Remove(commandBar);
						if (dockCommandBars)
						{
							commandBar.ParentBand = commandMnager;
							if (!commandMnager.IsLayoutSuspended)
							{
								commandBar.MarkDockChanged = true;
								commandBar.DockStyle = commandBar.DockStyle;
								commandMnager.ArrangeCommandBars();
							}
						}
						index--;
					}
				}
				else
				{
					try
					{
						commandBar.Initialize();
						if (dockCommandBars)
						{
							// When docking, the child manager's bar with the same key, which
							// MergeCommandBars hid, is made visible again.
							UICommandBar parentCommandBar = commandMnager.CommandBars.FindByKey(commandBar.Key);
							if (parentCommandBar != null)
								parentCommandBar.Visible = true;
						}
					}
					catch (Exception ex)
					{
						throw ex;
					}
				}
			}

			//in order to set the default Stretch property.
			ArrayList commandBars = this.GetSortedList(true, true, true);
			// Bars are taken in merged row and location order, and each one with a non-empty merge
			// location has that location applied.
			foreach (UICommandBar commandBar in commandBars)
			{
				if (!commandBar.MergeLocation.IsEmpty)
					commandBar.ApplyMergeLocation(true);
			}
		}

		/// <summary>
		/// Merges a child manager's bars into this collection in four passes. The order matters
		/// because the later passes read the MergeRowOrder and MergeLocation values set by the
		/// earlier ones.
		/// </summary>
		internal void MergeCommandBars(UICommandManager commandMnager)
		{
			UICommandBar sourceCommandBar, childCommandBar;

			IEnumerator ie = this.GetEnumerator();
			while (ie.MoveNext())
			{
				sourceCommandBar = (UICommandBar)ie.Current;
				// Pass 1: for each customized bar here, a bar with the same key in the child
				// manager is hidden and its commands are merged in. Without a match, Merge
				// receives null, and an unset MergeRowOrder of -1 takes the current RowIndex.
				if (sourceCommandBar.IsCustomized)
				{
					childCommandBar = commandMnager.CommandBars.FindByKey(sourceCommandBar.Key);
					if (childCommandBar != null)
					{
						childCommandBar.Visible = false;
						sourceCommandBar.Commands.Merge(childCommandBar.Commands, commandMnager);
					}
					else
					{
						sourceCommandBar.Commands.Merge(null, commandMnager);
						if (sourceCommandBar.MergeRowOrder == -1)
							sourceCommandBar.MergeRowOrder = sourceCommandBar.RowIndex;
					}
				}
			}

			ie = commandMnager.CommandBars.GetEnumerator();
			while (ie.MoveNext())
			{
				childCommandBar = (UICommandBar)ie.Current;
				// Pass 2: every child bar gets the manager's Id, which FindByKey(key, id) later
				// uses to pick out its captured layout.
				childCommandBar.SetParentId(commandMnager.Id);
				if (childCommandBar.IsCustomized)
				{
					//returns the inital layout values of the sepecific command bar
					sourceCommandBar = this.FindByKey(childCommandBar.Key);
					// A customized child bar with no bar of the same key here is brought in. Its
					// saved layout is looked up in _deFaultLayouts, or that collection is created
					// on first use.
					if (sourceCommandBar == null)
					{
						if (_deFaultLayouts != null)
							sourceCommandBar = _deFaultLayouts.FindByKey(childCommandBar.Key, commandMnager.Id);
						else
							_deFaultLayouts = new UICommandBarCollection(_owner, false);

						if (sourceCommandBar == null)
						{
							// The first time a bar is seen it is stored as its own default layout.
							// A negative MergeRowOrder then becomes this collection's Count, which
							// places the bar after the existing rows; with 3 bars here it gets row
							// 3.
							_deFaultLayouts.Add(childCommandBar);
							if (childCommandBar.MergeRowOrder < 0)
								childCommandBar.MergeRowOrder = Count;
						}
						else
						{
							childCommandBar.MergeRowOrder = sourceCommandBar.MergeRowOrder;
							childCommandBar.SetMergeLocation(sourceCommandBar.MergeLocation);
						}
						// ParentBand is cleared and MergeResetProps set before Add. Afterwards a
						// bar with a saved layout copies it, while a new bar reassigns its own
						// DockStyle with MarkDockChanged set.
						childCommandBar.ParentBand = null;

						childCommandBar.MergeResetProps = true;
						Add(childCommandBar);

						if (sourceCommandBar != null)
							childCommandBar.CopyMergeLayout(sourceCommandBar, commandMnager);
						else
						{
							childCommandBar.MarkDockChanged = true;
							childCommandBar.DockStyle = childCommandBar.DockStyle;
						}
					}
				}
			}

			// Pass 3, in merged order: a bar whose merge row differs from its current row is moved
			// to that row; every other bar has its merge location applied.
			ArrayList bands = GetSortedList(true, true, true);
			ie = bands.GetEnumerator();
			while (ie.MoveNext())
			{
				UICommandBar commandBar = (UICommandBar)ie.Current;
				if (commandBar.MergeRowOrder >= 0)
				{
					if (commandBar.RowIndex != commandBar.MergeRowOrder)
						commandBar.MoveToRow(commandBar.MergeRowOrder);
					else
						commandBar.ApplyMergeLocation(true);
				}
				else
					commandBar.ApplyMergeLocation(true);
			}

			ie = bands.GetEnumerator();
			while (ie.MoveNext())
			{
				UICommandBar commandBar = (UICommandBar)ie.Current;
				// Pass 4: each docked bar with a merge location different from its current
				// Location gets a justified width from X on a vertical panel, or a height from Y
				// otherwise, before Location is set.
				if (!commandBar.MergeLocation.IsEmpty && commandBar.DockPanel != null)
				{
					if (commandBar.Location != commandBar.MergeLocation)
					{
						if (commandBar.DockPanel.IsVertical)
							commandBar.SetJustifiedWidth(commandBar.MergeLocation.X);
						else
							commandBar.SetJustifiedHeight(commandBar.MergeLocation.Y);
					}
					commandBar.Location = commandBar.MergeLocation;
				}
			}
		}

		internal void UpdateIndexes()
		{
			// Only a UICommandManager owner keeps CollectionIndex in step with list position.
			if (_owner is UICommandManager)
			{
				for (int i = 0; i < Count; i++)
				{
					this[i].CollectionIndex = i;
				}
			}
		}

		internal ArrayList SortedHorzVert(bool horizontal, bool vertical)
		{
			return GetSortedList(horizontal, vertical, false);
		}

		/// <summary>
		/// vertical turns on RowIndex ordering and horizontal picks X over Y. The bars are copied
		/// into a new ArrayList, so sorting leaves this collection's own order unchanged.
		/// </summary>
		internal ArrayList GetSortedList(bool horizontal, bool vertical, bool compareMergedValues)
		{
			CommandBarComparer comparer = new CommandBarComparer(vertical, compareMergedValues);
			comparer.Horizontal = horizontal;

			ArrayList tempList = new ArrayList();
			foreach (UICommandBar commandBar in base.InnerList)
			{
				tempList.Add(commandBar);
			}

			tempList.Sort(comparer);
			return tempList;
		}

		/// <summary>
		/// Copies and sorts like GetSortedList, but orders by PackRow and then position using
		/// CommandBarPackComparer.
		/// </summary>
		internal ArrayList GetPackedList(bool horizontal)
		{
			CommandBarPackComparer comparer = new CommandBarPackComparer(horizontal);

			ArrayList tempList = new ArrayList();
			foreach (UICommandBar commandBar in base.InnerList)
			{
				tempList.Add(commandBar);
			}

			tempList.Sort(comparer);
			return tempList;
		}
        #endregion

        #endregion
    }
}
