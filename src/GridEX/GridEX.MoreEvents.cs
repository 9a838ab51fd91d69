/*
 * Declares the public events of the GridEX control, each stored in the control's inherited Events
 * handler list under its own key field, with a protected virtual On... method that looks up the
 * delegate by that key and calls it with the grid as sender. Internal bridge methods turn
 * InternalRow objects into GridEXRow wrappers through g, raise the expand and collapse events, and
 * return whether a handler cancelled. GetLayout, SaveLayoutFile and LoadLayoutFile move layout
 * state between the control, GridEXLayout objects and streams, using a "visual" entry that the
 * save and load methods share. The file also holds the checked-row helpers, the tooltip properties
 * and the incremental-search settings.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;
using Janus.Windows.GridEX.Design;
using Janus.Windows.GridEX.Internal;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Represents a data source bound, multi-column, two dimensional grid.
	/// </summary>
	public partial class GridEX : ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
	{
		#region Events

		#region Public events.

		/// <summary>
		/// Occurs after a change in the groups collection has been commited.
		/// </summary>
		[Description("Occurs after a change in the groups collection has been commited.")]
		public event GroupsChangedEventHandler GroupsChanged
		{
			// Handlers are combined into the inherited EventHandlerList under the key cmx, and
			// OnGroupsChanged reads that same key, so the add, remove and raise sides must all use
			// one key or subscribers are silently never called.
			add { base.Events.AddHandler(cmx, value); }
			remove { base.Events.RemoveHandler(cmx, value); }
		}

		/// <summary>
		/// Raisers are protected virtual, so a derived grid can react before or after the
		/// subscribers; an override that skips the base call stops every subscriber from being
		/// notified.
		/// </summary>
		protected virtual void OnGroupsChanged(GroupsChangedEventArgs e)
		{
			// The "as" cast gives null when nobody has subscribed, and the null check then skips
			// the call; a combined delegate runs its handlers in the order they were added.
			GroupsChangedEventHandler handler = Events[cmx] as GroupsChangedEventHandler;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs after a change in the SortKeys collection has been commited.
		/// </summary>
		[Description("Occurs after a change in the SortKeys collection has been commited.")]
		public event EventHandler SortKeysChanged
		{
			// Same add and remove pattern as GroupsChanged, keyed by coo; the raiser passes
			// whatever EventArgs the caller supplies, usually EventArgs.Empty.
			add { base.Events.AddHandler(coo, value); }
			remove { base.Events.RemoveHandler(coo, value); }
		}

		protected virtual void OnSortKeysChanged(EventArgs e)
		{
			EventHandler handler = Events[coo] as EventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs after a record changes in a record have been passed to the datasource.
		/// </summary>
		[Description("Occurs after a record changes in a record have been passed to the datasource.")]
		public event EventHandler RecordUpdated
		{
			add { base.Events.AddHandler(cmy, value); }
			remove { base.Events.RemoveHandler(cmy, value); }
		}

		protected virtual void OnRecordUpdated(EventArgs e)
		{
			EventHandler handler = Events[cmy] as EventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs after a new record has been added to the datasource.
		/// </summary>
		[Description("Occurs after a new record has been added to the datasource.")]
		public event EventHandler RecordAdded
		{
			add { base.Events.AddHandler(cmz, value); }
			remove { base.Events.RemoveHandler(cmz, value); }
		}

		protected virtual void OnRecordAdded(EventArgs e)
		{
			EventHandler handler = Events[cmz] as EventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before the changes made by the user are committed
		/// to the datasource.
		/// </summary>
		[Description(
			"Occurs before the changes made by the user are committed to the datasource."
			)]
		public event CancelEventHandler UpdatingRecord
		{
			add { base.Events.AddHandler(cna, value); }
			remove { base.Events.RemoveHandler(cna, value); }
		}

		/// <summary>
		/// Handlers signal refusal by setting e.Cancel; this method returns nothing, so the code
		/// that raises it must read e.Cancel from the same args object afterwards to decide whether
		/// to commit.
		/// </summary>
		protected virtual void OnUpdatingRecord(CancelEventArgs e)
		{
			CancelEventHandler handler = Events[cna] as CancelEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before adding a new record to the data source.
		/// </summary>
		[Description("Occurs before adding a new record to the data source.")]
		public event CancelEventHandler AddingRecord
		{
			add { base.Events.AddHandler(cnb, value); }
			remove { base.Events.RemoveHandler(cnb, value); }
		}

		/// <summary>
		/// As with UpdatingRecord, a cancelled add is visible only through e.Cancel after this call
		/// returns; if there are no handlers, Cancel keeps whatever value the caller constructed it
		/// with.
		/// </summary>
		protected virtual void OnAddingRecord(CancelEventArgs e)
		{
			CancelEventHandler handler = Events[cnb] as CancelEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before a column header drag operation begins.
		/// </summary>
		[Description("Occurs before a column header drag operation begins.")]
		public event ColumnActionCancelEventHandler DraggingColumn
		{
			add { base.Events.AddHandler(cnc, value); }
			remove { base.Events.RemoveHandler(cnc, value); }
		}

		/// <summary>
		/// Drag events for columns, groups and column sets each have their own key (cnc, cnd, cne),
		/// so a handler attached to one never fires for the others, even though the three are
		/// raised the same way.
		/// </summary>
		protected virtual void OnDraggingColumn(ColumnActionCancelEventArgs e)
		{
			ColumnActionCancelEventHandler handler = Events[cnc] as ColumnActionCancelEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before a group header drag operation begins.
		/// </summary>
		[Description("Occurs before a group header drag operation begins.")]
		public event GroupActionCancelEventHandler DraggingGroup
		{
			add { base.Events.AddHandler(cnd, value); }
			remove { base.Events.RemoveHandler(cnd, value); }
		}

		protected virtual void OnDraggingGroup(GroupActionCancelEventArgs e)
		{
			GroupActionCancelEventHandler handler = Events[cnd] as GroupActionCancelEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before a column set header drag operation begins.
		/// </summary>
		[Description("Occurs before a column set header drag operation begins.")]
		public event ColumnSetActionCancelEventHandler DraggingColumnSet
		{
			add { base.Events.AddHandler(cne, value); }
			remove { base.Events.RemoveHandler(cne, value); }
		}

		protected virtual void OnDraggingColumnSet(ColumnSetActionCancelEventArgs e)
		{
			ColumnSetActionCancelEventHandler handler = Events[cne] as ColumnSetActionCancelEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when the user resizes cards.
		/// </summary>
		[Description("Occurs when the user resizes cards.")]
		public event SizingCardsEventHandler SizingCards
		{
			add { base.Events.AddHandler(cnf, value); }
			remove { base.Events.RemoveHandler(cnf, value); }
		}

		protected virtual void OnSizingCards(SizingCardsEventArgs e)
		{
			SizingCardsEventHandler handler = Events[cnf] as SizingCardsEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when user clicks in a button on a cell.
		/// </summary>
		[Description("Occurs when user clicks in a button on a cell.")]
		public event ColumnActionEventHandler ColumnButtonClick
		{
			add { base.Events.AddHandler(cng, value); }
			remove { base.Events.RemoveHandler(cng, value); }
		}

		protected virtual void OnColumnButtonClick(ColumnActionEventArgs e)
		{
			ColumnActionEventHandler handler = Events[cng] as ColumnActionEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when the user sizes a column.
		/// </summary>
		[Description("Occurs when the user sizes a column.")]
		public event SizingColumnEventHandler SizingColumn
		{
			add { base.Events.AddHandler(cnh, value); }
			remove { base.Events.RemoveHandler(cnh, value); }
		}

		protected virtual void OnSizingColumn(SizingColumnEventArgs e)
		{
			SizingColumnEventHandler handler = Events[cnh] as SizingColumnEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when the user sizes a ColumnSet.
		/// </summary>
		[Description("Occurs when the user sizes a ColumnSet.")]
		public event SizingColumnSetEventHandler SizingColumnSet
		{
			add { base.Events.AddHandler(cni, value); }
			remove { base.Events.RemoveHandler(cni, value); }
		}

		protected virtual void OnSizingColumnSet(SizingColumnSetEventArgs e)
		{
			SizingColumnSetEventHandler handler = Events[cni] as SizingColumnSetEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when the user clicks in a column header.
		/// </summary>
		[Description("Occurs when the user clicks in a column header.")]
		public event ColumnActionEventHandler ColumnHeaderClick
		{
			add { base.Events.AddHandler(cnj, value); }
			remove { base.Events.RemoveHandler(cnj, value); }
		}

		protected virtual void OnColumnHeaderClick(ColumnActionEventArgs e)
		{
			ColumnActionEventHandler handler = Events[cnj] as ColumnActionEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when the user clicks in a group by box header.
		/// </summary>
		[Description("Occurs when the user clicks in a group by box header.")]
		public event GroupActionEventHandler GroupByBoxHeaderClick
		{
			add { base.Events.AddHandler(cnk, value); }
			remove { base.Events.RemoveHandler(cnk, value); }
		}

		protected virtual void OnGroupByBoxHeaderClick(GroupActionEventArgs e)
		{
			GroupActionEventHandler handler = Events[cnk] as GroupActionEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before a dropdown list or calendar dropdown is shown.
		/// </summary>
		[Description("Occurs before a dropdown list or calendar dropdown is shown.")]
		public event ColumnActionEventHandler DropDown
		{
			add { base.Events.AddHandler(cnl, value); }
			remove { base.Events.RemoveHandler(cnl, value); }
		}

		protected virtual void OnDropDown(ColumnActionEventArgs e)
		{
			ColumnActionEventHandler handler = Events[cnl] as ColumnActionEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when the user scroll the GridEX control.
		/// </summary>
		[Description("Occurs when the user scroll the GridEX control.")]
		public event EventHandler Scroll
		{
			add { base.Events.AddHandler(cnm, value); }
			remove { base.Events.RemoveHandler(cnm, value); }
		}

		protected virtual void OnScroll(EventArgs e)
		{
			EventHandler handler = Events[cnm] as EventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when a dropdown list or calendar dropdown is hidden.
		/// </summary>
		[Description("Occurs when a dropdown list or calendar dropdown is hidden.")]
		public event DropDownHideEventHandler DropDownHide
		{
			add { base.Events.AddHandler(cnn, value); }
			remove { base.Events.RemoveHandler(cnn, value); }
		}

		protected virtual void OnDropDownHide(DropDownHideEventArgs e)
		{
			DropDownHideEventHandler handler = Events[cnn] as DropDownHideEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when a value typed by the user is not present in the ValueList or DropDown associated with a column.
		/// </summary>
		[Description(
			"Occurs when a value typed by the user is not present in the ValueList or DropDown associated with a column.")]
		public event NotInListEventHandler NotInList
		{
			add { base.Events.AddHandler(cno, value); }
			remove { base.Events.RemoveHandler(cno, value); }
		}

		protected virtual void OnNotInList(NotInListEventArgs e)
		{
			NotInListEventHandler handler = Events[cno] as NotInListEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs after a cell is selected.
		/// </summary>
		[Description("Occurs after a cell is selected.")]
		public event EventHandler CurrentCellChanged
		{
			add { base.Events.AddHandler(cnq, value); }
			remove { base.Events.RemoveHandler(cnq, value); }
		}

		protected virtual void OnCurrentCellChanged(EventArgs e)
		{
			EventHandler handler = Events[cnq] as EventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before a cell is selected.
		/// </summary>
		[Description("Occurs before a cell is selected.")]
		public event CurrentCellChangingEventHandler CurrentCellChanging
		{
			add { base.Events.AddHandler(cnp, value); }
			remove { base.Events.RemoveHandler(cnp, value); }
		}

		/// <summary>
		/// The changing event uses key cnp and the matching CurrentCellChanged uses cnq, so the
		/// before and after notifications are subscribed to separately.
		/// </summary>
		protected virtual void OnCurrentCellChanging(CurrentCellChangingEventArgs e)
		{
			CurrentCellChangingEventHandler handler = Events[cnp] as CurrentCellChangingEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when the selected row(s) change.
		/// </summary>
		[Description("Occurs when the selected row(s) change.")]
		public event EventHandler SelectionChanged
		{
			add { base.Events.AddHandler(cnr, value); }
			remove { base.Events.RemoveHandler(cnr, value); }
		}

		protected virtual void OnSelectionChanged(EventArgs e)
		{
			EventHandler handler = Events[cnr] as EventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before the rows in the control are filtered.
		/// </summary>
		[Description("Occurs before the rows in the control are filtered.")]
		public event CancelEventHandler ApplyingFilter
		{
			add { base.Events.AddHandler(cns, value); }
			remove { base.Events.RemoveHandler(cns, value); }
		}

		/// <summary>
		/// Cancelable like UpdatingRecord; the paired FilterApplied below is a separate event with
		/// its own key, cnt.
		/// </summary>
		protected virtual void OnApplyingFilter(CancelEventArgs e)
		{
			CancelEventHandler handler = Events[cns] as CancelEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs after filter has been applied.
		/// </summary>
		[Description("Occurs after filter has been applied.")]
		public event EventHandler FilterApplied
		{
			add { base.Events.AddHandler(cnt, value); }
			remove { base.Events.RemoveHandler(cnt, value); }
		}

		protected virtual void OnFilterApplied(EventArgs e)
		{
			EventHandler handler = Events[cnt] as EventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs after a layout is loaded.
		/// </summary>
		[Description("Occurs after a layout is loaded.")]
		public event EventHandler LayoutLoad
		{
			add { base.Events.AddHandler(cnu, value); }
			// Remove goes through Events rather than base.Events, but add and raise must still
			// agree on the key cnu for a handler to be found.
			remove { Events.RemoveHandler(cnu, value); }
		}

		protected virtual void OnLayoutLoad(EventArgs e)
		{
			EventHandler handler = Events[cnu] as EventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs after the CurrentLayout property has changed.
		/// </summary>
		[Description("Occurs after the CurrentLayout property has changed.")]
		public event EventHandler CurrentLayoutChanged
		{
			add { Events.AddHandler(cnw, value); }
			remove { Events.RemoveHandler(cnw, value); }
		}

		protected virtual void OnCurrentLayoutChanged(EventArgs e)
		{
			EventHandler handler = Events[cnw] as EventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before the CurrentLayout property changes
		/// </summary>
		[Description("Occurs before the CurrentLayout property changes")]
		public event CancelEventHandler CurrentLayoutChanging
		{
			add { Events.AddHandler(cnv, value); }
			remove { Events.RemoveHandler(cnv, value); }
		}

		/// <summary>
		/// Cancel-before and notify-after pair with CurrentLayoutChanged; both keys (cnv, cnw) are
		/// passed through the Events property directly.
		/// </summary>
		protected virtual void OnCurrentLayoutChanging(CancelEventArgs e)
		{
			CancelEventHandler handler = Events[cnv] as CancelEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when a link column is clicked.
		/// </summary>
		[Description("Occurs when a link column is clicked.")]
		public event ColumnActionEventHandler LinkClicked
		{
			add { base.Events.AddHandler(cnx, value); }
			remove { base.Events.RemoveHandler(cnx, value); }
		}

		protected virtual void OnLinkClicked(ColumnActionEventArgs e)
		{
			ColumnActionEventHandler handler = Events[cnx] as ColumnActionEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when an owner drawn area needs to be painted.
		/// </summary>
		[Description("Occurs when an owner drawn area needs to be painted.")]
		public event DrawGridAreaEventHandler DrawGridArea
		{
			add { base.Events.AddHandler(cny, value); }
			remove { base.Events.RemoveHandler(cny, value); }
		}

		/// <summary>
		/// The DrawGridAreaEventArgs object is handed to subscribers as is, so anything a handler
		/// sets on it is visible to the caller once this returns.
		/// </summary>
		protected virtual void OnDrawGridArea(DrawGridAreaEventArgs e)
		{
			DrawGridAreaEventHandler handler = Events[cny] as DrawGridAreaEventHandler;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when a custom edit column is about to be edited.
		/// </summary>
		[Description("Occurs when a custom edit column is about to be edited.")]
		public event InitCustomEditEventHandler InitCustomEdit
		{
			add { base.Events.AddHandler(coa, value); }
			remove { base.Events.RemoveHandler(coa, value); }
		}

		protected virtual void OnInitCustomEdit(InitCustomEditEventArgs e)
		{
			InitCustomEditEventHandler handler = Events[coa] as InitCustomEditEventHandler;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when edition in a custom edit column ends.
		/// </summary>
		[Description("Occurs when edition in a custom edit column ends.")]
		public event EndCustomEditEventHandler EndCustomEdit
		{
			add { base.Events.AddHandler(cob, value); }
			remove { base.Events.RemoveHandler(cob, value); }
		}

		protected virtual void OnEndCustomEdit(EndCustomEditEventArgs e)
		{
			EndCustomEditEventHandler handler = Events[cob] as EndCustomEditEventHandler;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before a row is expanded.
		/// </summary>
		[Description("Occurs before a row is expanded.")]
		public event RowActionCancelEventHandler ExpandingRow
		{
			add { base.Events.AddHandler(coc, value); }
			remove { base.Events.RemoveHandler(coc, value); }
		}

		/// <summary>
		/// Raised through fExpandingRow, which reads e.Cancel afterwards and reports the result as
		/// a bool.
		/// </summary>
		protected virtual void OnExpandingRow(RowActionCancelEventArgs e)
		{
			RowActionCancelEventHandler handler = Events[coc] as RowActionCancelEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs before a row is collapsed.
		/// </summary>
		[Description("Occurs before a row is collapsed.")]
		public event RowActionCancelEventHandler CollapsingRow
		{
			add { base.Events.AddHandler(coe, value); }
			remove { base.Events.RemoveHandler(coe, value); }
		}

		protected virtual void OnCollapsingRow(RowActionCancelEventArgs e)
		{
			RowActionCancelEventHandler handler = Events[coe] as RowActionCancelEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs after a row is expanded.
		/// </summary>
		[Description("Occurs after a row is expanded.")]
		public event RowActionEventHandler RowExpanded
		{
			add { base.Events.AddHandler(cod, value); }
			remove { base.Events.RemoveHandler(cod, value); }
		}

		protected virtual void OnRowExpanded(RowActionEventArgs e)
		{
			RowActionEventHandler handler = Events[cod] as RowActionEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs after a row is collapsed.
		/// </summary>
		[Description("Occurs after a row is collapsed.")]
		public event RowActionEventHandler RowCollapsed
		{
			add { base.Events.AddHandler(cof, value); }
			remove { base.Events.RemoveHandler(cof, value); }
		}

		protected virtual void OnRowCollapsed(RowActionEventArgs e)
		{
			RowActionEventHandler handler = Events[cof] as RowActionEventHandler;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		#endregion

		#region Layouts

		/// <summary>
		/// Builds a new detached layout from the control's present state: store fills the writer
		/// and layout, storeSetting adds the control-level settings, and StoreInLayout packs the
		/// writer into the layout under an empty name.
		/// </summary>
		public GridEXLayout GetLayout()
		{
			GridEXLayout layout = new GridEXLayout();
			JanusLayoutWriter writer = new JanusLayoutWriter();

			store(writer, layout);

			storeSetting(writer.SettingsWriter());
			JanusLayoutWriter.StoreInLayout(string.Empty, writer, layout);

			// The binding is copied last and by reference, so the returned layout points at the
			// same data source and member the grid is currently using.
			layout.DataMember = DataMember;
			layout.DataSource = DataSource;

			return layout;
		}

		public void LoadLayoutFile(System.IO.Stream stream)
		{
			// When UpdateData reports failure, the DataChanged flag is cleared so the
			// pending-change state does not carry over into the layout being loaded.
			if (!UpdateData())
				DataChanged = false;

			JanusLayoutReader fileReader = JanusLayoutReader.FromStream(stream);

			// Everything below depends on a "visual" entry in the stream; without one, the method
			// returns and the control's settings and layouts are left as they were.
			PropertyValue val = fileReader["visual"];
			if (val != null)
			{
				JanusLayoutReader reader = val.GetLayoutReader();

				// Control-level settings are applied in full before the layouts collection is
				// rebuilt, so the layouts are deserialized on top of the file's settings.
				LoadSetting(reader, PersistenceMode.All);

				// The collection is cleared first, so the file's layouts replace the existing ones
				// rather than merging with them; a missing "layouts" entry leaves it empty.
				layouts.Clear();
				val = reader["layouts"];
				if (val != null)
				{
					val.DeserializeObject(layouts);
				}

				GridEXLayout layout = layouts.GetCurrentLayout();
				if (layout != null)
				{
					// The loaded layout is given the values in cgf and cgb as its data source and
					// member before it becomes current, so the CurrentLayout setter sees the
					// binding already in place.
					layout.DataSource = cgf;
					layout.DataMember = cgb;
					CurrentLayout = layout;
					FillLayout(reader);
					if (RowCount > 0)
					{
						// cix is raised only while the selection is cleared and then lowered
						// again; the row position is reset to the first row only when at least one
						// row exists, so an empty grid skips both steps.
						cix = true;
						SelectedItems.Clear();
						cix = false;
						Row = 0;
					}
				}
				else
				{
					// With no current layout, this branch raises LayoutLoad explicitly; the other
					// branch does not raise it in this method.
					CurrentLayout = null;
					OnLayoutLoad(EventArgs.Empty);
				}

				// Both branches refresh the shared layout manager instance and repaint the
				// records.
				GridEXLayoutManager.GetInstance().Refresh();
				InvalidateRecords();
			}
		}

		public void SaveLayoutFile(System.IO.Stream stream)
		{
			// The current layout is updated from the control first, so the serialized data
			// reflects the live grid and not the layout's last stored state.
			if (currentLayout != null)
			{
				currentLayout.Update();
			}

			// The control is wrapped under the key "visual" with the custom layout type, which is
			// the entry LoadLayoutFile looks for when reading a stream back.
			PropertyValue cust = new PropertyValue("visual", this);
			cust.LayoutType = JanusLayoutReader.CustomLayoutKey;

			JanusLayoutWriter writer = new JanusLayoutWriter(cust, true);
			writer.FillStream(stream);
		}

		#endregion

		/// <summary>
		/// A format-style owner change needs only a repaint of the records; no layout data is
		/// rebuilt here.
		/// </summary>
		void IFormatStyleOwner.InvalidateFormatStyleLayout()
		{
			InvalidateRecords();
		}

		GridEX IFormatStyleOwner.GridEX
		{
			get { return this; }
		}

		/// <summary>
		/// Indicates whether the control should update the current row when users moves to another
		/// control.
		/// </summary>
		[Description("Indicates whether the control should update the current row when users moves to another control.")]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool UpdateOnLeave
		{
			// Plain read and write of the backing field coz; no validation or side effects.
			get { return this.coz; }
			set { this.coz = value; }
		}

		/// <summary>
		/// Indicates whether the should should wait for presenting the edit control in a cell when the user clicks in it.
		/// </summary>
		[DefaultValue(false), Category("Behavior"),
		 Description("Indicates whether the should should wait for presenting the edit control in a cell when the user clicks in it.")
		]
		public bool DelayEditionOnClick
		{
			// Stored in cpa with no validation or repaint.
			get { return cpa; }
			set { cpa = value; }
		}

		protected override void OnSystemColorsChanged(EventArgs e)
		{
			base.OnSystemColorsChanged(e);

			// The field chooser is optional, so its color table is refreshed only when one exists.
			if (fieldChooser != null)
			{
				fieldChooser.UpdateColorTable();
			}
		}

		internal void UpdateEditControls(GridEXRow row)
		{
			// The check only pushes a value when the given row is the current row (same DataRow),
			// the current column acts as a selector and an edit control is open, so that the open
			// editor shows the row's new checked state.
			if (currentRow != null && row.DataRow == currentRow.DataRow && currentColumn != null && currentColumn.ActAsSelector &&
				currentEditControl != null)
			{
				currentEditControl.SetValue(row.IsChecked);
			}

			// Runs for any row; row must be non-null, because Format is called on it
			// unconditionally.
			OnCurrentEditRowChanged(row, true);

			row.Format();
			Invalidate();
		}

		#region Event Handlers

		#region CheckedRows Operations

		public void CheckAllRecords()
		{
			// Checking and unchecking do nothing unless ShowCheckBoxes() is true, so calls on a
			// grid without check boxes leave all rows unchanged.
			if (ShowCheckBoxes())
			{
				dataManager.GetRows().CheckAll(true);
				Refresh();
			}
		}

		public void UnCheckAllRecords()
		{
			if (ShowCheckBoxes())
			{
				dataManager.GetRows().CheckAll(false);
				Refresh();
			}
		}

		public GridEXRow[] GetCheckedRows()
		{
			// Each InternalRow from the data manager is wrapped through g into a GridEXRow; no
			// checked rows gives an empty array, never null.
			ArrayList rows = dataManager.GetRows().GetCheckedRows();
			GridEXRow[] checkedRows = new GridEXRow[rows.Count];

			for (int i = 0; i < rows.Count; i++)
			{
				checkedRows[i] = g((InternalRow) rows[i]);
			}

			return checkedRows;
		}

		public GridEXRow[] GetUncheckedRows()
		{
			ArrayList rows = dataManager.GetRows().GetUncheckedRows();
			// Same conversion as GetCheckedRows over the unchecked list; the local name
			// checkedRows holds the unchecked rows here.
			GridEXRow[] checkedRows = new GridEXRow[rows.Count];

			for (int i = 0; i < rows.Count; i++)
			{
				checkedRows[i] = g((InternalRow) rows[i]);
			}

			return checkedRows;
		}

		#endregion

		internal bool fExpandingRow(InternalRow ecb)
		{
			// The root row is always allowed to expand without raising ExpandingRow; every other
			// row is wrapped and offered to handlers, and true means no handler cancelled.
			if (ecb.RowType == InternalRowType.Root)
			{
				return true;
			}
			GridEXRow row = g(ecb);
			RowActionCancelEventArgs e = new RowActionCancelEventArgs(row);
			OnExpandingRow(e);

			return (!e.Cancel);
		}

		internal bool fCollapsingRow(InternalRow ecb)
		{
			// Mirrors fExpandingRow: root rows pass without an event, and for others a false
			// result tells the caller that a handler cancelled the collapse.
			if (ecb.RowType == InternalRowType.Root)
			{
				return true;
			}

			GridEXRow row = g(ecb);
			RowActionCancelEventArgs e = new RowActionCancelEventArgs(row);
			OnCollapsingRow(e);

			return (!e.Cancel);
		}

		internal void fRowExpanded(InternalRow ecb)
		{
			// Root rows raise no RowExpanded event; after the event for any other row, records are
			// repainted only if the expanded row is not empty.
			if (ecb.RowType != InternalRowType.Root)
			{
				GridEXRow row = g(ecb);
				RowActionEventArgs e = new RowActionEventArgs(row);
				OnRowExpanded(e);

				if (!ecb.IsEmpty())
				{
					InvalidateRecords();
				}
			}
		}

		internal void fRowCollapsed(InternalRow ecb)
		{
			// Unlike fRowExpanded, no repaint is requested here after the event.
			if (ecb.RowType != InternalRowType.Root)
			{
				GridEXRow row = g(ecb);
				RowActionEventArgs e = new RowActionEventArgs(row);
				OnRowCollapsed(e);
			}
		}

		#endregion

		protected override void OnThemedAreasChanged()
		{
			base.OnThemedAreasChanged();

			if (fieldChooser != null)
			{
				// The true argument also invalidates the field chooser's child controls.
				fieldChooser.Invalidate(true);
			}

			if (currentEditControl != null)
			{
				// An open editor is restyled according to whether the EditControls flag is set in
				// ThemedAreas, for example ThemedAreas without that flag gives false.
				currentEditControl.setWindowsStyle((ThemedAreas & ThemedArea.EditControls) != 0);
			}
		}

		#region Tooltips

		/// <summary>
		/// Text used as tool tip for cells
		/// </summary>
		[Description("Text used as tool tip for cells")]
		[DefaultValue("")]
		public string CellToolTipText
		{
			get { return this.cpb; }
			set
			{
				// Null is rejected with ArgumentNullException; use the empty string, the default,
				// for no text.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.cpb = value;
			}
		}

		[DefaultValue(CellToolTip.UseUserToolTip), Category("Behavior"),
		 Description("Indicates which tool tip text is used in cells.")
		]
		public CellToolTip CellToolTip
		{
			get { return this.cellToolTip; }
			set
			{
				// Values not defined in CellToolTip throw; Show is stored as UseCellToolTipText,
				// so after setting Show the getter returns UseCellToolTipText.
				if (!Enum.IsDefined(typeof (CellToolTip), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value == CellToolTip.Show)
				{
					value = CellToolTip.UseCellToolTipText;
				}
				this.cellToolTip = value;
			}
		}

		#endregion

        #region  Incremental Search
        /// <summary>
        /// Specifies how the control will search records when the user types the control
        /// </summary>
        [Description("Specifies how the control will search records when the user types the control")]
        [DefaultValue(IncrementalSearchMode.None)]
        public IncrementalSearchMode IncrementalSearchMode
        {
            get { return this.cpd; }
            set
            {
                // Undefined enum values throw InvalidEnumArgumentException before the field cpd is
                // changed.
                if (!Enum.IsDefined(typeof(IncrementalSearchMode), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                this.cpd = value;
            }
        }

		/// <summary>
		/// Represents the column in the RootTable the control should search for values when it is in incremental search mode.
		/// </summary>
		[TypeConverter(typeof (ColumnConverter))]
		[Description("Represents the column in the RootTable the control should search for values when it is in incremental search mode.")]
		[Editor(typeof (ColumnEditor), typeof (UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public GridEXColumn SearchColumn
		{
			get { return searchColumn; }
			set
			{
				// Null clears the search column; a column from any table other than the root table
				// is rejected with ArgumentException.
				if (value != null && value.Table != rootTable)
				{
					throw new ArgumentException("The column does not belong to the table.");
				}
				searchColumn = value;
			}
		}

		private GridEXColumn GetColumnForSearch()
		{
			// Returns null when there is no root table or the search mode is None; otherwise an
			// explicit SearchColumn wins, then the first sort key's column. Example: a mode other
			// than None, SearchColumn null and sort keys [Name, Date] gives Name; no sort keys
			// gives null.
			if (rootTable != null && cpd != IncrementalSearchMode.None)
			{
				if (searchColumn == null)
				{
					if (rootTable.SortKeys.Count > 0)
					{
						return rootTable.SortKeys[0].Column;
					}
				}
				else
				{
					return searchColumn;
				}
			}
			return null;
		}

        #endregion

    }
}
