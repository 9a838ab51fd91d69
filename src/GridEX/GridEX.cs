/*
 * Loads grid settings from a layout reader, defers binding and layout work during designer
 * initialization, tears the grid down, and connects the grid to its data. DataSource, DataMember,
 * SetDataBinding, OnBindingContextChanged and layout loading all go through a(object, string,
 * bool), which gets a CurrencyManager from the BindingContext. That manager is attached by
 * a(CurrencyManager), handed to every table by g(), and then BindInternal runs. The manager's
 * PositionChanged and ItemChanged events then move the current row or rebind. While cfz is set
 * between BeginInit and EndInit, binding, binding-context changes and layout application are only
 * recorded, and EndInit replays them in order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;
namespace Janus.Windows.GridEX
{
	public partial class GridEX : ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
	{
		/// <summary>
		/// Each call passes a key, the expected type and a default value. AllowCardSizing,
		/// RecordNavigator and ScrollBars go through their property setters and the navigator text
		/// through SetRecordNavigatorText, so their setter logic runs; every other value is written
		/// straight to its field with no change notification.
		/// </summary>
		private void d(JanusLayoutReader reader)
		{
			this.cpp = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001E#4;739\u001C36.?(34="), typeof(bool), false);
			this.cpk = (InvalidValueAction)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u00134,;63>\u000C;6/?\u001B9.354"), typeof(InvalidValueAction), InvalidValueAction.DiscardChanges);
			this.cpi = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\t25-\u001F((5()"), typeof(bool), true);
			this.updateMode = (UpdateMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000F*>;.?\u00175>?"), typeof(UpdateMode), UpdateMode.RowUpdate);
			this.cpd = (IncrementalSearchMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001349(?7?4.;6\t?;(92\u00175>?"), typeof(IncrementalSearchMode), IncrementalSearchMode.None);
			this.cke = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B665-\u001B>>\u0014?-"), typeof(InheritableBoolean), InheritableBoolean.False);
			this.AllowCardSizing = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B665-\u0019;(>\t3 34="), typeof(bool), true);
			this.ckv = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B665-\u001956/74\u001E(;="), typeof(bool), true);
			this.ckg = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B665-\u001E?6?.?"), typeof(InheritableBoolean), InheritableBoolean.False);
			this.ckh = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B665-\u001F>3."), typeof(InheritableBoolean), InheritableBoolean.True);
			this.ckd = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B665-\u0008?75,?\u001956/74)"), typeof(InheritableBoolean), InheritableBoolean.False);
			this.cjg = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B/.5\u001F>3."), typeof(bool), false);
			this.cjn = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B/.57;.39\t5(."), typeof(bool), true);
			this.cjj = (string)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0019;(>\u0019;*.354\n(?<3\""), typeof(string), string.Empty);
			this.cjl = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0019;(>\u00185(>?()"), typeof(bool), true);
			this.cjr = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0019;(>\u0012?;>?()"), typeof(bool), true);
			this.cardSpacing = (int)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0019;(>\t*;934="), typeof(int), 12);
			this.cji = (int)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0019;(>\r3>.2"), typeof(int), 250);
			this.cellToolTip = (CellToolTip)JanusLayoutReader.GetPropertyValue(reader, bk.a(""), typeof(CellToolTip), CellToolTip.UseCellToolTipText);
			this.cpb = (string)JanusLayoutReader.GetPropertyValue(reader, bk.a(""), typeof(string), bk.a(""));
			this.ckb = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001956/74\u001B/.5\u0008?)3 ?"), typeof(bool), false);
			this.cki = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001956/74\u0012?;>?()"), typeof(InheritableBoolean), InheritableBoolean.True);
			this.ckj = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001956/74\t?.\u0012?;>?()"), typeof(InheritableBoolean), InheritableBoolean.True);
			this.ckt = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001954.34/5/)\t9(566"), typeof(bool), true);
			this.cku = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001F7*.#\u00085-)"), typeof(bool), false);
			this.cjc = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001F,?4.\u001F((5(\u0012;4>634="), typeof(bool), true);
			this.cjq = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001F\"*;4>;86?\u0019;(>)"), typeof(bool), true);
			this.ckw = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001F\"*;4>;86?\u001D(5/*)"), typeof(InheritableBoolean), InheritableBoolean.True);
			this.filterMode = (FilterMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001C36.?(\u00175>?"), typeof(FilterMode), FilterMode.None);
			this.clk = (string)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001C36.?(\u00085-\u00134<5\u000E?\"."), typeof(string), bk.a(""));
			this.ckz = (FocusStyle)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001C59/)\t.#6?"), typeof(FocusStyle), FocusStyle.Dotted);
			this.cpl = (int)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001C(5 ?4\u001956/74)"), typeof(int), 0);
			this.ckm = (GridLines)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001D(3>\u001634?)"), typeof(GridLines), GridLines.Both);
			this.cie = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001D(5/*\u0018#\u00185\"\u000C3)386?"), typeof(bool), true);
			this.cig = (int)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001D(5/*\u00134>?4."), typeof(int), 16);
			this.cks = (GroupMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001D(5/*\u00175>?"), typeof(GroupMode), GroupMode.Expanded);
			this.cko = (GroupTotals)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001D(5/*\u000E5.;6)"), typeof(GroupTotals), GroupTotals.Never);
			this.ckc = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u00123>?\u001956/74)\r2?4\u001D(5/*?>"), typeof(InheritableBoolean), InheritableBoolean.False);
			this.cjs = (HideSelection)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u00123>?\t?6?9.354"), typeof(HideSelection), HideSelection.HideSelection);
			this.cio = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u00123?(;(9239;6"), typeof(bool), false);
			this.cif = (int)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u00134>?4."), typeof(int), 18);
			this.ckp = (NewRowPosition)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0014?-\u00085-\n5)3.354"), typeof(NewRowPosition), NewRowPosition.TopRow);
			// The text is applied through a method rather than stored in a field, so the navigator
			// receives it as part of the load.
			this.SetRecordNavigatorText((string)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0008?95(>\u0014;,3=;.5(\u000E?\"."), typeof(string), bk.a("\u0008?95(>`&5<")));
			this.ckq = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0008?*?;.\u0012?;>?()"), typeof(InheritableBoolean), InheritableBoolean.True);
			this.ckf = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u00085-\u0012?;>?()"), typeof(InheritableBoolean), InheritableBoolean.False);
			this.selectionMode = (SelectionMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\t?6?9.354\u00175>?"), typeof(SelectionMode), SelectionMode.SingleSelection);
			this.cjm = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\t25-\u001F7*.#\u001C3?6>)"), typeof(bool), true);
			this.cjv = (int)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000E;86?\t*;934="), typeof(int), 4);
			this.ckr = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000E5.;6\u00085-"), typeof(InheritableBoolean), InheritableBoolean.False);
			this.cik = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000E(??\u001634?)"), typeof(bool), true);
			this.view = (View)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000C3?-"), typeof(View), View.TableView);
			this.RecordNavigator = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0008?95(>\u0014;,3=;.5("), typeof(bool), false);
			this.ScrollBars = (ScrollBars)JanusLayoutReader.GetPropertyValue(reader, bk.a("\t9(566\u0018;()"), typeof(ScrollBars), ScrollBars.Automatic);
			this.cle = (TabKeyBehavior)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000E;8\u0011?#\u0018?2;,35("), typeof(TabKeyBehavior), TabKeyBehavior.ColumnNavigation);
			this.clf = (EnterKeyBehavior)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001F4.?(\u0011?#\u0018?2;,35("), typeof(EnterKeyBehavior), EnterKeyBehavior.NextRow);
			this.clg = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B99?*.)\u001F)9;*?"), typeof(bool), true);
			this.clh = (ImageSource)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u00137;=?\t5/(9?"), typeof(ImageSource), ImageSource.ExternalImageList);
			this.cll = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000E;86?\u0012?;>?()"), typeof(InheritableBoolean), InheritableBoolean.False);
			this.coz = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000F*>;.?\u00154\u0016?;,?"), typeof(bool), true);
			this.cpa = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001E?6;#\u001F>3.354\u00154\u00196391"), typeof(bool), false);
			this.cellSelectionMode = (CellSelectionMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0019?66\t?6?9.354\u00175>?"), typeof(CellSelectionMode), CellSelectionMode.EntireRow);
			// Stored texts are deserialized into the existing list; when there are none, the list
			// is reset, so texts from a previously loaded layout do not carry over.
			PropertyValue builtInTexts = reader[bk.a("")];
			if (builtInTexts != null)
			{
				builtInTexts.DeserializeObject(this.builtInTexts);
			}
			else
			{
				this.builtInTexts.Reset();
			}
			// Runs after the built-in texts are settled, whichever branch was taken.
			this.UpdateDefaultLocalizedTexts();
		}
		/// <summary>
		/// Reports cfz, which is true only between ISupportInitialize.BeginInit and EndInit.
		/// </summary>
		internal bool d()
		{
			return this.cfz;
		}
		/// <summary>
		/// While cfz is set, a(object, string, bool) only stores the source and member,
		/// OnBindingContextChanged only sets cgd, and the CurrentLayout setter skips m(); EndInit
		/// performs that deferred work.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			this.cfz = true;
		}
		void ISupportInitialize.EndInit()
		{
			// An EndInit with no matching BeginInit, or a repeated one, does nothing.
			if (this.cfz)
			{
				// The flag is cleared first; otherwise the binding call below would only store its
				// arguments again instead of binding.
				this.cfz = false;
				// cgd was set by a binding-context change during initialization; it triggers a
				// forced rebind with the stored source and member.
				if (this.cgd)
				{
					this.cgd = false;
					this.a(this.cgf, this.cgb, true);
				}
				// cgl holds the layout last applied by m(). A layout assigned during
				// initialization was stored without being applied, so it differs from cgl and gets
				// attached and applied here.
				this.currentLayout = this.layouts.GetCurrentLayout();
				if (this.currentLayout != null && this.currentLayout != this.cgl)
				{
					this.currentLayout.a(this);
					this.m();
				}
				this.InvalidateRecords();
				// The layout-load event fires before BindInternal, once the layout has been
				// applied and records invalidated.
				this.OnLayoutLoad(EventArgs.Empty);
				this.BindInternal();
			}
		}
		/// <summary>
		/// AcceptEdit runs first, while the cached edit control and row cache still exist. Each
		/// released field is set to null, so a second Dispose call skips it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.AcceptEdit();
				if (this.cfx != null)
				{
					this.cfx.Dispose();
					this.cfx = null;
				}
				if (this.fieldChooser != null)
				{
					this.fieldChooser.Close();
					this.fieldChooser = null;
				}
				if (this.watermarkImage != null)
				{
					this.watermarkImage.a();
				}
				if (this.cachedEditControl != null)
				{
					this.cachedEditControl.Dispose();
					this.cachedEditControl = null;
				}
				this.rowCache.ReleaseAll();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Detaches each of the nineteen format styles by clearing its cxh back-reference and
		/// dropping the grid's own reference; styles that are already null are skipped.
		/// </summary>
		internal void e()
		{
			if (this.rowFormatStyle != null)
			{
				this.rowFormatStyle.cxh = null;
				this.rowFormatStyle = null;
			}
			if (this.headerFormatStyle != null)
			{
				this.headerFormatStyle.cxh = null;
				this.headerFormatStyle = null;
			}
			if (this.totalRowFormatStyle != null)
			{
				this.totalRowFormatStyle.cxh = null;
				this.totalRowFormatStyle = null;
			}
			if (this.groupTotalRowFormatStyle != null)
			{
				this.groupTotalRowFormatStyle.cxh = null;
				this.groupTotalRowFormatStyle = null;
			}
			if (this.groupRowFormatStyle != null)
			{
				this.groupRowFormatStyle.cxh = null;
				this.groupRowFormatStyle = null;
			}
			if (this.cardCaptionFormatStyle != null)
			{
				this.cardCaptionFormatStyle.cxh = null;
				this.cardCaptionFormatStyle = null;
			}
			if (this.cardColumnHeaderFormatStyle != null)
			{
				this.cardColumnHeaderFormatStyle.cxh = null;
				this.cardColumnHeaderFormatStyle = null;
			}
			if (this.filterRowFormatStyle != null)
			{
				this.filterRowFormatStyle.cxh = null;
				this.filterRowFormatStyle = null;
			}
			if (this.newRowFormatStyle != null)
			{
				this.newRowFormatStyle.cxh = null;
				this.newRowFormatStyle = null;
			}
			if (this.previewRowFormatStyle != null)
			{
				this.previewRowFormatStyle.cxh = null;
				this.previewRowFormatStyle = null;
			}
			if (this.selectedFormatStyle != null)
			{
				this.selectedFormatStyle.cxh = null;
				this.selectedFormatStyle = null;
			}
			if (this.selectedInactiveFormatStyle != null)
			{
				this.selectedInactiveFormatStyle.cxh = null;
				this.selectedInactiveFormatStyle = null;
			}
			if (this.groupByBoxFormatStyle != null)
			{
				this.groupByBoxFormatStyle.cxh = null;
				this.groupByBoxFormatStyle = null;
			}
			if (this.alternatingRowFormatStyle != null)
			{
				this.alternatingRowFormatStyle.cxh = null;
				this.alternatingRowFormatStyle = null;
			}
			if (this.tableHeaderFormatStyle != null)
			{
				this.tableHeaderFormatStyle.cxh = null;
				this.tableHeaderFormatStyle = null;
			}
			if (this.linkFormatStyle != null)
			{
				this.linkFormatStyle.cxh = null;
				this.linkFormatStyle = null;
			}
			if (this.rowWithErrorsFormatStyle != null)
			{
				this.rowWithErrorsFormatStyle.cxh = null;
				this.rowWithErrorsFormatStyle = null;
			}
			if (this.groupByBoxInfoFormatStyle != null)
			{
				this.groupByBoxInfoFormatStyle.cxh = null;
				this.groupByBoxInfoFormatStyle = null;
			}
			if (this.focusCellFormatStyle != null)
			{
				this.focusCellFormatStyle.cxh = null;
				this.focusCellFormatStyle = null;
			}
		}
		/// <summary>
		/// Default control size of 400 by 376 pixels.
		/// </summary>
		private void f()
		{
			base.Size = new Size(400, 376);
		}
		/// <summary>
		/// Forwards to h(int).
		/// </summary>
		internal Image a(int imageIndex)
		{
			return this.h(imageIndex);
		}
		/// <summary>
		/// Does nothing until both a manager and a root table exist. The filter row first takes its
		/// logical row from the data manager's current row set, then every table receives the
		/// current manager. It runs after a manager change, a root-table change and a layout load.
		/// </summary>
		internal void g()
		{
			if (this.currencyManager != null && this.rootTable != null)
			{
				if (this.filterRow != null)
				{
					this.filterRow.LogicalRow = this.dataManager.GetRows().FilterRow;
				}
				foreach (GridEXTable table in this.tables)
				{
					table.a(this.currencyManager);
				}
			}
		}
		/// <summary>
		/// Returns the same field as i() and the protected CurrencyManager property.
		/// </summary>
		internal CurrencyManager h()
		{
			return this.currencyManager;
		}
		protected CurrencyManager CurrencyManager
		{
			get
			{
				return this.currencyManager;
			}
		}
		/// <summary>
		/// Same result as h().
		/// </summary>
		internal CurrencyManager i()
		{
			return this.currencyManager;
		}
		/// <summary>
		/// Unsubscribes from the old manager before replacing it, so the old manager stops calling
		/// the handlers below. A null manager is allowed, and awr is enabled only while a manager
		/// is attached.
		/// </summary>
		internal void a(CurrencyManager manager)
		{
			if (this.currencyManager != null)
			{
				this.currencyManager.PositionChanged -= new EventHandler(this.a);
				this.currencyManager.ItemChanged -= new ItemChangedEventHandler(this.a);
			}
			this.currencyManager = manager;
			if (this.currencyManager != null)
			{
				this.currencyManager.PositionChanged += new EventHandler(this.a);
				this.currencyManager.ItemChanged += new ItemChangedEventHandler(this.a);
			}
			if (this.awr != null)
			{
				this.awr.Enabled = (this.currencyManager != null);
			}
		}
		/// <summary>
		/// Handles PositionChanged. It is ignored while ignorePositionChanged is set, while
		/// confirmSelection is false, or when no manager is attached.
		/// </summary>
		private void a(object sender, EventArgs e)
		{
			if (!this.ignorePositionChanged && this.confirmSelection && this.currencyManager != null)
			{
				// Position -1 means the manager has no current item. The grid moves to the
				// new-record row when it is visible; otherwise it falls back to emptyCurrentRow.
				if (this.currencyManager.Position == -1)
				{
					if (this.IsNewRowVisible())
					{
						this.MoveToNewRecord();
						return;
					}
					this.Row = emptyCurrentRow;
					return;
				}
				else
				{
					// GetRow can return null, in which case the grid's current row is left as it
					// is.
					GridEXRow row = this.GetRow(this.currencyManager.Current);
					// A row whose index is not the new position is from a list that is changing
					// (Mono's CurrencyManager moves to 0 on a delete): the list keeps its current row.
					if (row != null && row.LogicalRow.BoundIndex == this.currencyManager.Position)
					{
						// Collapsed parents are expanded before row.Position is read and passed to
						// MoveToRow.
						row.LogicalRow.ExpandParentRows();
						this.MoveToRow(row.Position);
						this.af();
					}
				}
			}
		}
		/// <summary>
		/// Handles ItemChanged. The list under the root row's child table for RootTable is compared
		/// with the manager's list. When there is no data manager or row set, rows is null and
		/// nothing happens.
		/// </summary>
		private void a(object sender, ItemChangedEventArgs e)
		{
			// A related manager hands another list when its parent row moves: the grid binds to it again.
			ChildTableRows rows = this.dataManager == null || this.dataManager.GetRows() == null ? null : this.dataManager.GetRows().rootRow.GetChildTable(this.RootTable);
			if (rows != null && this.currencyManager.List != rows.DataSource)
			{
				this.a(this.cgf, this.cgb, true);
			}
		}
		/// <summary>
		/// The setter keeps the current source and binds it with the new member without forcing. If
		/// binding throws, the previous member is restored and the exception is swallowed, so the
		/// current layout is updated only after a successful bind.
		/// </summary>
		[Description("The name of a list in a data source for which the control displays its data."), Category("Data"), DefaultValue(""), Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor))]
		public string DataMember
		{
			get
			{
				return this.cgb;
			}
			set
			{
				string previousMember = this.cgb;
				try
				{
					this.a(this.cgf, value, false);
					if (this.currentLayout != null)
					{
						this.currentLayout.DataSource = this.cgf;
						this.currentLayout.DataMember = this.cgb;
					}
				}
				catch (Exception)
				{
					this.cgb = previousMember;
				}
			}
		}
		/// <summary>
		/// Handler for the bound component's Disposed event: it unbinds the grid by forcing a bind
		/// to a null source.
		/// </summary>
		private void b(object sender, EventArgs e)
		{
			this.a(null, bk.a(""), true);
		}
		/// <summary>
		/// While initializing, it only stores its arguments. Otherwise the member is compared
		/// case-insensitively, so "Orders" and "orders" count as the same member. cgc is set before
		/// the manager lookup and cleared when the lookup succeeds or there is no source, so it
		/// stays true only after a failed lookup. While it is true, force is ignored. A forced
		/// retry with the same source and member therefore does nothing until either one changes.
		/// </summary>
		internal void a(object dataSource, string dataMember, bool force)
		{
			if (this.cfz)
			{
				this.cgf = dataSource;
				this.cgb = dataMember;
				return;
			}
			bool sourceChanged = this.cgf != dataSource;
			bool memberChanged = string.Compare(this.cgb, dataMember, true) != 0;
			if (sourceChanged && memberChanged)
			{
				this.cgc = false;
			}
			// Without an attached manager, every call is treated as forced, unless the previous
			// lookup failed (cgc).
			if (this.currencyManager == null)
			{
				force = true;
			}
			if (this.cgc)
			{
				force = false;
			}
			if (force || sourceChanged || memberChanged)
			{
				// The Disposed subscription moves from the old source to the new one, so only the
				// currently bound component can unbind the grid.
				if (this.cgf is IComponent)
				{
					((IComponent)this.cgf).Disposed -= new EventHandler(this.b);
				}
				this.cgf = dataSource;
				this.cgb = dataMember;
				if (this.cgf is IComponent)
				{
					((IComponent)this.cgf).Disposed += new EventHandler(this.b);
				}
				this.cgc = true;
				CurrencyManager manager = null;
				// A null source, a DBNull source or a missing BindingContext skips the lookup and
				// leaves manager null, which detaches the grid from its data below.
				if (dataSource != null && this.BindingContext != null && dataSource != Convert.DBNull)
				{
					try
					{
						// The BindingContext indexer returns a BindingManagerBase. For a source
						// that is not a list, this is a PropertyManager, the cast fails, and
						// control goes to the catch block.
						manager = (CurrencyManager)this.BindingContext[dataSource, dataMember];
						this.cgc = false;
					}
					catch (Exception ex)
					{
						// In design mode the failure is reported through HandleError and the grid
						// continues unbound; at runtime it is rethrown to the caller, which the
						// DataMember setter catches.
						if (base.DesignMode)
						{
							this.HandleError(new Exception(bk.a("") + ex.Message, ex), true);
						}
						else
						{
							throw ex;
						}
					}
				}
				else
				{
					this.cgc = false;
				}
				// Tables are updated and BindInternal runs only when the manager actually changed
				// or the call was forced; otherwise only the records are invalidated.
				if (this.currencyManager != manager || force)
				{
					this.a(manager);
					this.g();
					this.BindInternal();
				}
				this.InvalidateRecords();
			}
		}
		/// <summary>
		/// During initialization only cgd is recorded for EndInit. Otherwise a bind is always
		/// attempted, forced only when the new context yields a different manager for the stored
		/// source and member.
		/// </summary>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			base.OnBindingContextChanged(e);
			if (this.cfz)
			{
				this.cgd = true;
			}
			else
			{
				// A context that gives another manager (the form's, for a grid bound before it was put on it) binds again.
				this.a(this.cgf, this.cgb, this.BindingContext != null && this.cgf != null && this.currencyManager != this.BindingContext[this.cgf, this.cgb]);
			}
			this.InvalidateRecords();
		}
		/// <summary>
		/// Returns the row count last set by b(int).
		/// </summary>
		internal int j()
		{
			return this.rowCount;
		}
		/// <summary>
		/// A negative count throws, and an unchanged count does nothing. For example, going from 0
		/// to 5 rows moves firstRow from -1 to 0. If there was no current row and cih is false, the
		/// position handler runs to select one.
		/// </summary>
		internal void b(int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (count != this.rowCount)
			{
				bool noCurrentRow = false;
				if (this.currentRow == null)
				{
					noCurrentRow = true;
				}
				this.rowCount = count;
				if (this.rowCount > 0 && this.firstRow < 0)
				{
					this.firstRow = 0;
				}
				if (noCurrentRow && !this.cih)
				{
					this.a(null, EventArgs.Empty);
				}
				// With no rows, the current row is cleared. The grid moves to the new-record row
				// when the root table offers one; otherwise Row is set to -3.
				if (this.rowCount == 0)
				{
					this.SetCurrentRow(null);
					if (this.rootTable != null && this.rootTable.HasAddNewOption)
					{
						this.MoveToNewRecord();
					}
					else
					{
						this.Row = -3;
					}
				}
				// awr receives the display count of the root list and a position. A root
				// new-record row reports -1 when Row is -1, otherwise its bound index, or Row when
				// that index is -1, with the flag set to true. Any other row reports its bound
				// index with the flag false, and having no current row reports -1.
				if (this.awr != null)
				{
					this.awr.a(this.dataManager.GetRows().RootListDisplayCount);
					if (this.currentRow != null && this.currentRow.LogicalRow != null && this.currentRow.LogicalRow.GetTableRows() != null)
					{
						if (this.currentRow.Table.IsRootTable && this.currentRow.RowType == RowType.NewRecord)
						{
							if (this.Row == -1)
							{
								this.awr.b(-1);
							}
							else
							{
								if (this.currentRow.LogicalRow.BoundIndex == -1)
								{
									this.awr.b(this.Row);
								}
								else
								{
									this.awr.b(this.currentRow.LogicalRow.BoundIndex);
								}
							}
							this.awr.b(true);
						}
						else
						{
							this.awr.b(false);
							this.awr.b(this.currentRow.LogicalRow.BoundIndex);
						}
					}
					else
					{
						this.awr.b(-1);
					}
				}
				this.OnRowCountChanged(EventArgs.Empty);
				this.InvalidateRecords();
			}
		}
		/// <summary>
		/// The setter binds without forcing. Setting a null source also clears the member, and the
		/// result is copied to the current layout. Unlike DataMember, a failed bind propagates to
		/// the caller.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint), TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design"), Category("Data"), DefaultValue(null), Description("The source of data for the GridEX control.")]
		public object DataSource
		{
			get
			{
				return this.cgf;
			}
			set
			{
				this.a(value, this.cgb, false);
				if (this.cgf == null)
				{
					this.cgb = bk.a("");
				}
				if (this.currentLayout != null)
				{
					this.currentLayout.DataSource = this.cgf;
					this.currentLayout.DataMember = this.cgb;
				}
			}
		}
		/// <summary>
		/// A forced bind rebuilds the binding even when the source and member are unchanged, unless
		/// the previous lookup failed.
		/// </summary>
		public void SetDataBinding(object dataSource, string dataMember)
		{
			this.a(dataSource, dataMember, true);
			this.InvalidateRecords();
		}
		/// <summary>
		/// Detaches the current root table, leaving the grid with no table.
		/// </summary>
		public void ClearStructure()
		{
			this.a((GridEXTable)null);
		}
		public void RetrieveStructure()
		{
			this.RetrieveStructure(false);
		}
		/// <summary>
		/// With no attached manager, a temporary BindingContext is tried and any failure is
		/// ignored. In that case the structure stays as it was. Otherwise the old root table is
		/// detached before the built one is attached.
		/// </summary>
		public void RetrieveStructure(bool retrieveChildTables)
		{
			TableBuilder builder = new TableBuilder(this);
			if (this.currencyManager == null)
			{
				try
				{
					BindingContext context = new BindingContext();
					this.a((CurrencyManager)context[this.cgf, this.cgb]);
				}
				catch
				{
				}
			}
			if (this.currencyManager != null)
			{
				CurrencyManager manager = this.currencyManager;
				this.a((GridEXTable)null);
				this.a(builder.BuildTable(manager, retrieveChildTables));
			}
			// cio is switched on once more than one table exists and is never switched off here.
			if (!this.cio)
			{
				this.cio = (this.tables.Count > 1);
			}
		}
		/// <summary>
		/// Creates the grid's collections and helpers. InitPredefinedStyles and
		/// UpdateDefaultLocalizedTexts run last, after the format-style collection and built-in
		/// texts exist.
		/// </summary>
		private void k()
		{
			this.builtInTexts = new GridEXBuiltInTextList(this);
			this.cfy = new ArrayList();
			this.editorsControlStyle = new Janus.Windows.GridEX.ControlStyle(this);
			this.selectedItems = new GridEXSelectedItemCollection(this);
			this.dataManager = new Janus.Windows.GridEX.Internal.DataManager(this, base.DesignMode);
			this.rowCache = new RowCache(this);
			this.resetTablesCollection();
			this.formatStyles = new GridEXFormatStyleCollection(this);
			this.dropDowns = new GridEXDropDownCollection(this);
			this.layouts = new GridEXLayoutCollection(this);
			this.watermarkImage = new GridEXWatermarkImage(this);
			this.InitPredefinedStyles();
			this.UpdateDefaultLocalizedTexts();
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridEXTable RootTable
		{
			get
			{
				return this.rootTable;
			}
			set
			{
				this.a(value);
			}
		}
		/// <summary>
		/// A table already owned by a grid is accepted only if it is this grid's root table. A
		/// child table, or a table owned by another grid, throws. Assigning the current root table
		/// again does nothing, and the old table is detached before the new one is attached.
		/// </summary>
		internal void a(GridEXTable table)
		{
			if (table != null && table.GridEX != null)
			{
				if (!table.IsRootTable || table.GridEX != this)
				{
					throw new InvalidOperationException();
				}
			}
			if (table != this.rootTable)
			{
				if (this.rootTable != null)
				{
					this.rootTable.a(false);
					this.rootTable.a((GridEX)null);
				}
				this.rootTable = table;
				if (this.rootTable != null)
				{
					this.rootTable.a(true);
					this.rootTable.a(this);
				}
				this.l();
				this.InvalidateRecords();
			}
		}
		/// <summary>
		/// Rebuilds the tables collection, hands the manager to the tables, rebinds and scrolls
		/// back to the origin. ShowFieldChooser is called again while the chooser is open, and
		/// OnRootTableChanged is raised last.
		/// </summary>
		internal void l()
		{
			this.resetTablesCollection();
			this.g();
			this.BindInternal();
			this.currentDocumentX = 0;
			this.currentDocumentY = 0;
			if (this.fieldChooser != null)
			{
				this.ShowFieldChooser();
			}
			this.InvalidateRecords();
			this.OnRootTableChanged();
		}
		protected internal virtual void OnRootTableChanged()
		{
		}
		/// <summary>
		/// A null collection throws. The old collection's cyq owner is cleared before the new one
		/// is set to this grid.
		/// </summary>
		[Category("Appearance"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The collection of GridEXFormatStyle objects used in the GridEX control.")]
		public GridEXFormatStyleCollection FormatStyles
		{
			get
			{
				return this.formatStyles;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.formatStyles.cyq = null;
				this.formatStyles = value;
				this.formatStyles.cyq = this;
			}
		}
		/// <summary>
		/// A fresh reader with PersistenceMode.None is passed to LoadSetting, and then the grid is
		/// unbound through SetDataBinding.
		/// </summary>
		public void Reset()
		{
			JanusLayoutReader reader = new JanusLayoutReader();
			this.LoadSetting(reader, PersistenceMode.None);
			this.SetDataBinding(null, bk.a(""));
			this.InvalidateRecords();
		}
		/// <summary>
		/// Ownership (guf) and validity (a()) are checked even when the same layout is assigned
		/// again. When UpdateData fails, DataChanged is cleared. A cancelled changing event keeps
		/// the previous layout, and czr moves to the new layout. During initialization, applying
		/// the layout waits for EndInit.
		/// </summary>
		[DefaultValue(null), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridEXLayout CurrentLayout
		{
			get
			{
				return this.currentLayout;
			}
			set
			{
				if (value != null && value.guf() != this)
				{
					throw new InvalidOperationException(bk.a(""));
				}
				if (value != null && !value.a())
				{
					throw new InvalidOperationException(bk.a(""));
				}
				if (!this.UpdateData())
				{
					this.DataChanged = false;
				}
				if (this.currentLayout != value)
				{
					CancelEventArgs args = new CancelEventArgs(false);
					this.OnCurrentLayoutChanging(args);
					if (args.Cancel)
					{
						return;
					}
					if (this.currentLayout != null)
					{
						this.currentLayout.a((GridEX)null);
						this.currentLayout.czr = false;
					}
					this.currentLayout = value;
					if (this.currentLayout != null)
					{
						this.currentLayout.a(this);
						this.currentLayout.czr = true;
					}
					if (this.cfz)
					{
						return;
					}
					this.m();
				}
			}
		}
		/// <summary>
		/// Records the layout in cgl and applies the result of gug(). With no layout or an empty
		/// layout string, the grid is bound to that layout's source, or unbound, and all settings
		/// are loaded from an empty reader. Otherwise the grid is bound to the current layout's
		/// source and the reader entry is deserialized into the grid. The changed event is skipped
		/// during initialization, and g() and aq() run in both cases.
		/// </summary>
		private void m()
		{
			this.cgl = this.currentLayout;
			GridEXLayout layout = null;
			if (this.currentLayout != null)
			{
				layout = this.currentLayout.gug();
			}
			if (layout == null || layout.LayoutString == bk.a(""))
			{
				if (layout == null)
				{
					this.a(null, bk.a(""), true);
				}
				else
				{
					this.a(layout.DataSource, layout.DataMember, true);
				}
				this.LoadSetting(new JanusLayoutReader(), PersistenceMode.All);
			}
			else
			{
				this.a(this.currentLayout.DataSource, this.currentLayout.DataMember, true);
				JanusLayoutReader reader = JanusLayoutReader.FromLayout(layout);
				PropertyValue value = reader[bk.a("")];
				if (value != null)
				{
					value.DeserializeObject(this);
				}
			}
			if (!this.cfz)
			{
				this.OnCurrentLayoutChanged(EventArgs.Empty);
			}
			this.g();
			this.aq();
		}
		/// <summary>
		/// Unlike the CurrentLayout setter, this applies settings without changing currentLayout. A
		/// null layout or an empty layout string throws ArgumentNullException. Settings are loaded
		/// with the layout's provider first, then the grid's existing source and member are rebound
		/// by force, so the new settings are in place before rows are rebuilt.
		/// </summary>
		public void LoadLayout(GridEXLayout layout)
		{
			if (layout == null || layout.LayoutString == bk.a(""))
			{
				throw new ArgumentNullException();
			}
			if (!this.UpdateData())
			{
				this.DataChanged = false;
			}
			if (!layout.a())
			{
				throw new InvalidOperationException(bk.a(""));
			}
			layout = layout.gug();
			JanusLayoutReader reader = JanusLayoutReader.FromLayout(layout);
			PropertyValue value = reader[bk.a("")];
			if (value != null)
			{
				this.LoadSetting(value.GetLayoutReader(), layout.LayoutProvider);
				this.a(this.cgf, this.cgb, true);
				this.InvalidateRecords();
			}
		}
	}
}
