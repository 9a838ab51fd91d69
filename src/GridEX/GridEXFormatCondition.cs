/*
 * Holds two types. GridEXFilterConditionCollection keeps the child filter conditions of one owning
 * GridEXFilterCondition and checks each insert, set, remove and clear against the links conditions
 * carry. GridEXFormatCondition decides whether a row matches, either through its filter condition
 * or through a column, an operator and one or two values, and names the format styles the grid
 * applies to matching rows. Both types write themselves to XML layouts and read themselves back.
 * Objects stay tied together through shared link fields: cwc on a filter condition holds its
 * collection, cwd holds the format condition it hangs from, and cxh on a style holds the format
 * condition that owns it.
 */
namespace Janus.Windows.GridEX {

	/// <summary>
	/// The list is private and reachable only through the members below, so every change except
	/// Deserialize passes through the OnXxx checks.
	/// </summary>
	public class GridEXFilterConditionCollection: System.Collections.ICollection, System.Collections.IEnumerable, System.ICloneable, Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport {
		private System.Collections.ArrayList list;
		private GridEXFilterCondition owner;
		string Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.Identifier {
			get {
				return null;
			}
		}
		bool Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.IsCollection {
			get {
				return true;
			}
		}
		void Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.Deserialize(Janus.Windows.Common.Layouts.JanusLayoutReader info) {
			// Children are stored under one fixed name followed by 0, 1, 2…; reading stops at the
			// first missing index, so a gap in the numbering drops every later child.
			int index = 0;
			Janus.Windows.Common.Layouts.PropertyValue value = info[string.Concat((object)bk.a("\u001C36.?(\u001954>3.354"), (object)index)];

			while (value != null) {
				GridEXFilterCondition condition = new GridEXFilterCondition();
				// While DeserializeObject runs, the new child shares the owner's cwd link. The
				// link is cleared again before the child is stored, which matches OnInsert's rule
				// that a stored child has no cwd of its own.
				condition.cwd = owner.cwd;
				value.DeserializeObject(condition);
				condition.cwd = null;
				// The child goes straight into the list and skips OnInsert. OnInsert would throw
				// here whenever the owner is attached to a format condition.
				list.Add((object)condition);
				condition.cwc = this;
				index++;
				value = info[string.Concat((object)bk.a("\u001C36.?(\u001954>3.354"), (object)index)];
			}
		}
		void Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.Serialize(Janus.Windows.Common.Layouts.JanusLayoutWriter info) {
			// Writes the same indexed names Deserialize reads, in list order, so the order of the
			// children survives a round trip.
			int index = 0;

			foreach (GridEXFilterCondition condition in (System.Collections.IEnumerable)this) {
				info.AddValue(string.Concat((object)bk.a("\u001C36.?(\u001954>3.354"), (object)index), (object)condition);
				index++;
			}
		}
		internal GridEXFilterConditionCollection(GridEXFilterCondition owner) {
			this.owner = owner;
			list = new System.Collections.ArrayList();
		}
		internal GridEXFilterCondition Owner {
			get {
				return owner;
			}
			set {
				owner = value;
			}
		}
		/// <summary>
		/// OnRemove runs before the list changes, so a refused remove leaves both the list and the
		/// condition's cwc link as they were.
		/// </summary>
		internal void Remove(GridEXFilterCondition condition) {
			this.OnRemove((object)condition);
			list.Remove((object)condition);
			this.OnRemoveComplete((object)condition);
		}
		public GridEXFilterCondition this[int index] {
			get {
				return (GridEXFilterCondition)list[index];
			}
			// OnSet rejects null and rejects a condition already linked elsewhere. Putting back
			// the same object is allowed.
			set {
				this.OnSet(list[index], (object)value);
				list[index] = (object)value;
			}
		}
		/// <summary>
		/// A condition whose LogicalOperator is still the enum's default is given And before it is
		/// stored. For example, a new condition with no operator set is joined with And to the ones
		/// before it.
		/// </summary>
		internal void Add(GridEXFilterCondition condition) {
			if (condition == null) {
				throw new System.ArgumentNullException();
			}
			if (condition.LogicalOperator == default(LogicalOperator)) {
				condition.LogicalOperator = LogicalOperator.And;
			}
			this.OnInsert(-1, (object)condition);
			list.Add((object)condition);
			// Count has already grown by one at this point, so Count - 1 is the index the
			// condition just took.
			this.OnInsertComplete(Count - 1, (object)condition);
		}
		/// <summary>
		/// The operator given here overwrites the one on the condition, and then Add runs all the
		/// usual checks.
		/// </summary>
		internal void Add(LogicalOperator logicalOperator, GridEXFilterCondition condition) {
			condition.LogicalOperator = logicalOperator;
			Add(condition);
		}
		object System.ICloneable.Clone() {
			// The copy has no owner, so the owner-attached check in OnInsert does not apply to it.
			// Each child is cloned rather than shared.
			GridEXFilterConditionCollection copy = new GridEXFilterConditionCollection(null);

			foreach (GridEXFilterCondition condition in (System.Collections.IEnumerable)this) {
				copy.Add((GridEXFilterCondition)condition.Clone());
			}
			return copy;
		}
		public int Count {
			get {
				return list.Count;
			}
		}
		/// <summary>
		/// Clearing is refused while the owner hangs from a format condition. Otherwise every
		/// child's cwc link is cut before the list is emptied.
		/// </summary>
		private void OnClear() {
			if (owner != null && owner.cwd != null) {
				throw new System.InvalidOperationException(GridEXFilterCondition.cwb);
			}
			foreach (GridEXFilterCondition condition in (System.Collections.IEnumerable)this) {
				condition.cwc = null;
			}
		}
		internal void Clear() {
			OnClear();
			list.Clear();
		}
		/// <summary>
		/// Refuses an insert in three cases: the owner hangs from a format condition, the condition
		/// is the owner itself (the collection would then contain its own owner), or the condition
		/// already belongs to a collection or a format condition.
		/// </summary>
		private void OnInsert(int index, object value) {
			if (owner != null && owner.cwd != null) {
				throw new System.InvalidOperationException(GridEXFilterCondition.cwb);
			}
			GridEXFilterCondition condition = (GridEXFilterCondition)value;
			if ((object)condition == (object)owner) {
				throw new System.InvalidOperationException(bk.a("\u0003:jl>\u001568<h.5+?j54;.+h<2j><.j9-0+(5h9,(g\u0010\u00169(\u0016\u00162.\u0015(3(.h5-3*h./2j!+?.2h3,k2h.\u0010*08/,kk\u0015!?.\u0014+/A*\";-45\"(=h+g5h693/&67g\u0010\u001A>;(?h,'6=\".4-\"(=h3\"2(\">43$k\u001E5!\u0014';,62A*\";:\"0-\"h\";=?8$.h3\"'k<:..g5k:=>*?gA"));
			}
			if (condition.cwc != null || condition.cwd != null) {
				throw new System.InvalidOperationException(bk.a("\u0003:jl>\u001568<h.5?<j80.5bh\"1+h4+:h'(=:\u000B+\";(.5bh9,(?\"/;5.\u0010pj</$?5(h>\"6\u001A:\"/$?,伴张亹亩亸亼亵亱亯亱亯仳伳仱仮仰仿伎伎从仠仰"));
			}
		}
		/// <summary>
		/// Only here, after the insert succeeded, does the condition get its cwc link back to this
		/// collection.
		/// </summary>
		private void OnInsertComplete(int index, object value) {
			((GridEXFilterCondition)value).cwc = this;
		}
		private void OnRemove(object value) {
			if (owner != null && owner.cwd != null) {
				throw new System.InvalidOperationException(GridEXFilterCondition.cwb);
			}
		}
		private void OnRemoveComplete(object value) {
			((GridEXFilterCondition)value).cwc = null;
		}
		private void OnSet(object oldValue, object newValue) {
			if (newValue == null) {
				throw new System.ArgumentNullException();
			}
			if (oldValue != newValue) {
				GridEXFilterCondition condition = (GridEXFilterCondition)newValue;
				if (condition.cwd != null || condition.cwc != null) {
					throw new System.InvalidOperationException(bk.a("\u0003:jl>\u001568<h.5?<j80.5bh\"1+h4+:h'(=:\u000B\"67g\u0010\u001C=%\u0015./h5&!-h/%k\u0014$.h\",9,*h<2h$1+\u0012bj!+?.2h3,k2h'1:h&+ac\u00072(\"43$k\u001E<67g\u0010\u001C=%\u0015./h5&!-\u0010pj5&g5(2(.?\u001A wh,>!%+k5$gk9,0;3h8k'1:h>,'6:\u000B\"67g\u0010\u001C=%\u0015./h5&!-\u00135?$.h+<j\u0016\u001A wh,>!%+k5$gk=,'<gh9,0;38g\u001E"));
				}
			}
		}
		public int IndexOf(GridEXFilterCondition condition) {
			return list.IndexOf((object)condition);
		}
		void System.Collections.ICollection.CopyTo(System.Array array, int arrayIndex) {
			list.CopyTo(array, arrayIndex);
		}
		bool System.Collections.ICollection.IsSynchronized {
			get {
				return list.IsSynchronized;
			}
		}
		object System.Collections.ICollection.SyncRoot {
			get {
				return list.SyncRoot;
			}
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return list.GetEnumerator();
		}
	}
	/// <summary>
	/// A single formatting rule for a table. It can be stored on its own (table field) or in a
	/// GridEXFormatConditionCollection; in that case the collection supplies the table and the
	/// grid.
	/// </summary>
	[
	  System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class GridEXFormatCondition: Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport, Janus.Windows.GridEX.Internal.IFormatStyleOwner, ITableProvider, Janus.Windows.Common.IJanusFormatCondition {
		internal GridEXTable table;
		private GridEXFormatConditionCollection collection;
		/// <summary>
		/// Stays -1 while the condition belongs to no collection. The Collection setter puts it
		/// back to -1 when the condition leaves one.
		/// </summary>
		internal int index = -1;
		private GridEXFilterCondition filterCondition;
		/// <summary>
		/// When true, a change rebuilds the whole table through the grid instead of asking the
		/// collection to refresh its conditions. See OnChanged.
		/// </summary>
		internal bool refreshTable = false;
		private GridEXColumn column;
		private object value1;
		private object value2;
		private GridEXFormatStyle formatStyle;
		private GridEXFormatStyle previewRowFormatStyle;
		private ConditionOperator conditionOperator = ConditionOperator.Equal;
		private GridEXColumn targetColumn;
		/// <summary>
		/// False only after Deserialize, because layouts store Value1 and Value2 as strings.
		/// ConvertValues turns them into the column's type and sets this back to true.
		/// </summary>
		private bool valuesConverted = true;
		private string key = bk.a("\u001C$35?i\u0015$gh40837;h./&.h5+<+5.35f");
		private bool enabled = true;
		private bool allowMerge = true;
		string Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.Identifier {
			get {
				return key;
			}
		}
		bool Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.IsCollection {
			get {
				return false;
			}
		}
		/// <summary>
		/// Reads only the fields Serialize writes and fills the rest with defaults. Column and
		/// target column arrive as indexes into Table.Columns. An index outside 0..Count-1, or a
		/// missing one (read as -1), leaves the current column untouched rather than clearing it.
		/// Nothing column-related is read when the condition has no table yet.
		/// </summary>
		void Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.Deserialize(Janus.Windows.Common.Layouts.JanusLayoutReader info) {
			int columnIndex;
			if (Table != null) {
				columnIndex = (int)Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\u001956\u00134>?\""), typeof(int), (object)(-1));
				if (columnIndex >= 0 && columnIndex < Table.Columns.Count) {
					column = Table.Columns[columnIndex];
				}
				columnIndex = (int)Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\u000E;(=?.\u001956\u00134>?\""), typeof(int), (object)(-1));
				if (columnIndex >= 0 && columnIndex < Table.Columns.Count) {
					targetColumn = Table.Columns[columnIndex];
				}
			}
			conditionOperator = (ConditionOperator)Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\u001954>3.354\u0015*?(;.5("), typeof(ConditionOperator), (object)Janus.Windows.GridEX.ConditionOperator.Equal);
			// An old style this condition owns is released first (its cxh link cleared), so it is
			// not left pointing at this condition after being replaced.
			if (formatStyle != null && (object)formatStyle.cxh == (object)this) {
				formatStyle.cxh = null;
				formatStyle = null;
			}
			formatStyle = (GridEXFormatStyle)Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\u001C5(7;.\t.#6?"), typeof(GridEXFormatStyle), null);
			int formatStyleIndex;
			// A style stored inline becomes owned by this condition. Otherwise the layout may hold
			// an index into the grid's FormatStyles, and the style at that index is shared, not
			// owned. An index outside the list leaves no style.
			if (formatStyle == null) {
				formatStyleIndex = (int)Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\u001C5(7;.\t.#6?\u00134>?\""), typeof(int), (object)(-1));
				if ((object)ParentGridEX != null && formatStyleIndex >= 0 && formatStyleIndex < ParentGridEX.FormatStyles.Count) {
					formatStyle = ParentGridEX.FormatStyles[formatStyleIndex];
				}
			} else {
				formatStyle.cxh = this;
			}
			if (previewRowFormatStyle != null && (object)previewRowFormatStyle.cxh == (object)this) {
				previewRowFormatStyle.cxh = null;
				previewRowFormatStyle = null;
			}
			previewRowFormatStyle = (GridEXFormatStyle)Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\n(?,3?-\u00085-\u001C5(7;.\t.#6?"), typeof(GridEXFormatStyle), null);
			int previewStyleIndex;
			if (previewRowFormatStyle == null) {
				previewStyleIndex = (int)Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\n(?,3?-\u00085-\u001C5(7;.\t.#6?\u00134>?\""), typeof(int), (object)(-1));
				if ((object)ParentGridEX != null && previewStyleIndex >= 0 && previewStyleIndex < ParentGridEX.FormatStyles.Count) {
					previewRowFormatStyle = ParentGridEX.FormatStyles[previewStyleIndex];
				}
			} else {
				previewRowFormatStyle.cxh = this;
			}
			enabled = (bool)Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\u001F4;86?>"), typeof(bool), (object)true);
			value1 = Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\u000C;6/?k"), typeof(string), null);
			value2 = Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\u000C;6/?h"), typeof(string), null);
			// The filter condition is linked to this condition through cwd before it deserializes
			// its own content. When the layout has no filter entry, any earlier filter condition
			// is dropped.
			Janus.Windows.Common.Layouts.PropertyValue filterValue = info[bk.a("\u001C36.?(\u001954>3.354")];
			if (filterValue != null) {
				filterCondition = new GridEXFilterCondition();
				filterCondition.cwd = this;
				filterValue.DeserializeObject(filterCondition);
			} else {
				filterCondition = null;
			}
			key = (string)Janus.Windows.Common.Layouts.JanusLayoutReader.GetPropertyValue(info, bk.a("\u0011?#"), typeof(string), string.Empty);
			// Set after both values were read as strings; the next ConvertValues call converts
			// them to the column's type.
			valuesConverted = false;
		}
		/// <summary>
		/// Writes only what differs from the defaults Deserialize assumes. For example, Enabled is
		/// written only when false, and the key only when it is not empty.
		/// </summary>
		void Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.Serialize(Janus.Windows.Common.Layouts.JanusLayoutWriter info) {
			if (column != null) {
				info.AddValue(bk.a("\u001956\u00134>?\""), (object)column.Index);
			}
			if (conditionOperator != default(ConditionOperator)) {
				info.AddValue(bk.a("\u001954>3.354\u0015*?(;.5("), (object)conditionOperator);
			}
			// An owned style is written inline, and only when its b() returns false. A shared
			// style is written as its position in the grid's FormatStyles, and only when the grid
			// is known.
			if (formatStyle != null) {
				if ((object)formatStyle.cxh == (object)this) {
					if (!formatStyle.b()) {
						info.AddValue(bk.a("\u001C5(7;.\t.#6?"), (object)formatStyle);
					}
				} else if ((object)ParentGridEX != null) {
					int formatStyleIndex = ParentGridEX.FormatStyles.IndexOf(formatStyle);
					info.AddValue(bk.a("\u001C5(7;.\t.#6?\u00134>?\""), (object)formatStyleIndex);
				}
			}
			if (previewRowFormatStyle != null) {
				if ((object)previewRowFormatStyle.cxh == (object)this) {
					if (!previewRowFormatStyle.b()) {
						info.AddValue(bk.a("\n(?,3?-\u00085-\u001C5(7;.\t.#6?"), (object)previewRowFormatStyle);
					}
				} else if ((object)ParentGridEX != null) {
					int previewStyleIndex = ParentGridEX.FormatStyles.IndexOf(previewRowFormatStyle);
					info.AddValue(bk.a("\n(?,3?-\u00085-\u001C5(7;.\t.#6?\u00134>?\""), (object)previewStyleIndex);
				}
			}
			if (targetColumn != null) {
				info.AddValue(bk.a("\u000E;(=?.\u001956\u00134>?\""), (object)targetColumn.Index);
			}
			if (!enabled) {
				info.AddValue(bk.a("\u001F4;86?>"), (object)enabled);
			}
			if (value1 != null) {
				info.AddValue(bk.a("\u000C;6/?k"), value1);
			}
			if (value2 != null) {
				info.AddValue(bk.a("\u000C;6/?h"), value2);
			}
			if (key != string.Empty) {
				info.AddValue(bk.a("\u0011?#"), (object)key);
			}
			if (filterCondition != null) {
				info.AddValue(bk.a("\u001C36.?(\u001954>3.354"), (object)filterCondition);
			}
		}
		/// <summary>
		/// Runs once after a layout load. The values are converted only when the column compares
		/// cell values (CompareTarget 0); for text comparison they stay strings. For a non-string
		/// column an empty string becomes null, so "" on an int column means no value. A failed
		/// conversion is swallowed and leaves that value as read; if Value1 converts and Value2
		/// fails, Value1 stays converted. Either way the flag is set, so no second attempt is made.
		/// </summary>
		internal void ConvertValues() {
			if (!valuesConverted && column != null) {
				if ((int)column.CompareTarget == 0) {
					object first = value1;
					object second = value2;
					if ((object)column.Type != (object)typeof(string)) {
						if (first is string && ((string)first).Length == 0) {
							first = null;
						}
						if (second is string && ((string)second).Length == 0) {
							second = null;
						}
					}
					try {
						if (first != null && (object)first.GetType() != (object)column.Type) {
							value1 = Janus.Windows.Common.Layouts.PropertyValue.ConvertValue(first.ToString(), column.Type);
						}
						if (second != null && (object)second.GetType() != (object)column.Type) {
							value2 = Janus.Windows.Common.Layouts.PropertyValue.ConvertValue(second.ToString(), column.Type);
						}
					} catch {
					}
				}
				valuesConverted = true;
			}
			// The filter condition's gto runs on every call, whether or not the values needed
			// converting.
			if (filterCondition != null) {
				filterCondition.gto();
			}
		}
		/// <summary>
		/// Starts with no column, the Equal operator and no values.
		/// </summary>
		public GridEXFormatCondition(): this((GridEXColumn)null, Janus.Windows.GridEX.ConditionOperator.Equal, (object)null, (object)null) {
		}
		public GridEXFormatCondition(GridEXColumn column, ConditionOperator conditionOperator, object value): this(column, conditionOperator, value, (object)null) {
		}
		public GridEXFormatCondition(GridEXColumn column, ConditionOperator conditionOperator, object value1, object value2) {
			this.column = column;
			this.conditionOperator = conditionOperator;
			this.value1 = value1;
			this.value2 = value2;
			refreshTable = false;
			index = -1;
		}
		[
		  System.ComponentModel.DescriptionAttribute("The key used to identify an object in a colletion."), System.ComponentModel.DefaultValueAttribute("")]
		public string Key {
			get {
				return key;
			}
			set {
				key = value;
			}
		}
		/// <summary>
		/// The copy starts detached: no table, no collection, index -1. Styles this condition owns
		/// are duplicated and owned by the copy. Styles shared from the grid stay shared.
		/// </summary>
		public GridEXFormatCondition Clone() {
			GridEXFormatCondition copy = new GridEXFormatCondition();
			copy.allowMerge = allowMerge;
			copy.valuesConverted = valuesConverted;
			copy.column = column;
			copy.conditionOperator = conditionOperator;
			copy.enabled = enabled;
			if (filterCondition != null) {
				copy.filterCondition = (GridEXFilterCondition)filterCondition.Clone();
			}
			if (formatStyle != null && (object)formatStyle.cxh == (object)this) {
				copy.formatStyle = new GridEXFormatStyle(formatStyle);
				copy.formatStyle.cxh = copy;
			} else {
				copy.formatStyle = formatStyle;
			}
			if (previewRowFormatStyle != null && (object)previewRowFormatStyle.cxh == (object)this) {
				copy.previewRowFormatStyle = new GridEXFormatStyle(previewRowFormatStyle);
				copy.previewRowFormatStyle.cxh = copy;
			} else {
				copy.previewRowFormatStyle = previewRowFormatStyle;
			}
			copy.key = key;
			copy.targetColumn = targetColumn;
			copy.value1 = value1;
			copy.value2 = value2;
			return copy;
		}
		internal GridEXFormatConditionCollection Collection {
			get {
				return collection;
			}
			// Leaving a collection (null) resets Index to -1; moving to another collection keeps
			// the old index value.
			set {
				if ((object)value != (object)collection) {
					collection = value;
					if ((object)collection == null) {
						index = -1;
					}
				}
			}
		}
		/// <summary>
		/// Prefers the grid of the table set directly on the condition and falls back to the
		/// collection's grid. It is null when the condition is attached to neither.
		/// </summary>
		internal GridEX ParentGridEX {
			get {
				if (table != null) {
					return table.GridEX;
				}
				if ((object)collection != null) {
					return collection.GridEX;
				}
				return null;
			}
		}
		[System.ComponentModel.BrowsableAttribute(false)]
		public int Index {
			get {
				return index;
			}
		}
		[
		  System.ComponentModel.DefaultValueAttribute((string)null), System.ComponentModel.EditorAttribute(typeof(Janus.Windows.GridEX.Design.FilterConditionEditor), typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.TypeConverterAttribute(typeof(Janus.Windows.GridEX.Design.FilterConditionConverter)), System.ComponentModel.DescriptionAttribute("The filter condition that rows need to meet in order to apply the FormatStyle associated to this instance in them.")]
		public GridEXFilterCondition FilterCondition {
			get {
				return filterCondition;
			}
			// The old filter condition is unlinked before the new one is linked, so at most one of
			// the two points at this condition through cwd.
			set {
				if ((object)filterCondition != (object)value) {
					if (filterCondition != null) {
						filterCondition.cwd = null;
					}
					filterCondition = value;
					if (filterCondition != null) {
						filterCondition.cwd = this;
					}
				}
			}
		}
		[
		  System.ComponentModel.DefaultValueAttribute((string)null), System.ComponentModel.EditorAttribute(typeof(Janus.Windows.GridEX.Design.ColumnEditor), typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.TypeConverterAttribute(typeof(Janus.Windows.GridEX.Design.ColumnConverter)), System.ComponentModel.DescriptionAttribute("The GridEXColumn to compare the value(s).")]
		public GridEXColumn Column {
			get {
				return column;
			}
			// When Table is known, a column from another table is refused. The change is reported
			// only when a different column is set.
			set {
				if (value != null && Table != null && (object)value.Table != (object)Table) {
					throw new System.InvalidOperationException();
				}
				if ((object)column != (object)value) {
					column = value;
					this.OnChanged();
				}
			}
		}
		[System.ComponentModel.BrowsableAttribute(false)]
		public GridEXTable Table {
			get {
				if ((object)collection == null) {
					return table;
				}
				return collection.table;
			}
		}
		/// <summary>
		/// With no table given, the condition counts as belonging. Otherwise a target column from
		/// another table rules it out. A filter condition, when present, decides the rest; without
		/// one, the compared column must be in gridTable. For example, a condition on a child
		/// table's column with no filter condition does not belong to the root table.
		/// </summary>
		internal bool BelongsTo(GridEXTable gridTable) {
			if (gridTable == null) {
				return true;
			}
			if (targetColumn != null && (object)targetColumn.Table != (object)gridTable) {
				return false;
			}
			if (filterCondition != null) {
				return filterCondition.a(gridTable);
			}
			if (column == null || (object)column.Table != (object)gridTable) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Does nothing while no grid is reachable. With refreshTable set, the grid's m is called
		/// for the table and the collection is not told.
		/// </summary>
		private void OnChanged() {
			GridEX grid = ParentGridEX;
			if ((object)grid != null) {
				if (refreshTable) {
					grid.m(Table);
					return;
				}
				NotifyCollectionChanged();
			}
		}
		internal void NotifyCollectionChanged() {
			if ((object)collection != null) {
				collection.RefreshConditions();
			}
		}
		[
		  System.ComponentModel.DefaultValueAttribute((string)null), System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.StringConverter)), System.ComponentModel.DescriptionAttribute("The object value to compare.")]
		public object Value1 {
			get {
				return value1;
			}
			// The object values are compared by reference, so setting a newly boxed number equal
			// to the old one still counts as a change. A value set in code is taken as final and
			// is not converted by ConvertValues.
			set {
				if (value != value1) {
					value1 = value;
					valuesConverted = true;
					this.OnChanged();
				}
			}
		}
		[
		  System.ComponentModel.DescriptionAttribute("The object value to compare when the condition operator requires two values."), System.ComponentModel.DefaultValueAttribute((string)null), System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.StringConverter))]
		public object Value2 {
			get {
				return value2;
			}
			set {
				if (value != value2) {
					value2 = value;
					valuesConverted = true;
					this.OnChanged();
				}
			}
		}
		[
		  System.ComponentModel.EditorAttribute(typeof(Janus.Windows.GridEX.Design.FormatStylePropertyEditor), typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.DescriptionAttribute("The format settings that will be applied to the rows that match the condition.")]
		public GridEXFormatStyle FormatStyle {
			// Created on first read, so reading the property never returns null.
			// ShouldSerializeFormatStyle and ReleaseFormatStyle keep an unused style out of
			// layouts and memory.
			get {
				if (formatStyle == null) {
					formatStyle = new GridEXFormatStyle((Janus.Windows.GridEX.Internal.IFormatStyleOwner)this, PredefinedStyle.None);
				}
				return formatStyle;
			}
			// Null stands for a new blank style. A style for which a() is non-null must belong to
			// this condition's grid; any other style must have no owner yet and is then claimed
			// through cxh. The style being replaced is released only if this condition owned it.
			set {
				if (value == null) {
					value = new GridEXFormatStyle();
				}
				if ((object)value != (object)formatStyle) {
					if (value.a() != null) {
						if ((object)ParentGridEX == null || (object)ParentGridEX != (object)value.GridEX) {
							throw new System.InvalidOperationException();
						}
					} else {
						if (value.cxh != null) {
							throw new System.InvalidOperationException();
						}
						value.cxh = this;
					}
					if (formatStyle != null && (object)formatStyle.cxh == (object)this) {
						formatStyle.cxh = null;
					}
					formatStyle = value;
					this.OnChanged();
				}
			}
		}
		[
		  System.ComponentModel.EditorAttribute(typeof(Janus.Windows.GridEX.Design.FormatStylePropertyEditor), typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.DescriptionAttribute("The format settings that will be applied to the preview row in rows that match the condition.")]
		public GridEXFormatStyle PreviewRowFormatStyle {
			get {
				if (previewRowFormatStyle == null) {
					previewRowFormatStyle = new GridEXFormatStyle((Janus.Windows.GridEX.Internal.IFormatStyleOwner)this, PredefinedStyle.None);
				}
				return previewRowFormatStyle;
			}
			// Follows the same ownership rules as the FormatStyle setter, applied to the style
			// used for the preview row.
			set {
				if (value == null) {
					value = new GridEXFormatStyle();
				}
				if ((object)value != (object)previewRowFormatStyle) {
					if (value.a() != null) {
						if ((object)ParentGridEX == null || (object)ParentGridEX != (object)value.GridEX) {
							throw new System.InvalidOperationException();
						}
					} else {
						if (value.cxh != null) {
							throw new System.InvalidOperationException();
						}
						value.cxh = this;
					}
					if (previewRowFormatStyle != null && (object)previewRowFormatStyle.cxh == (object)this) {
						previewRowFormatStyle.cxh = null;
					}
					previewRowFormatStyle = value;
					this.OnChanged();
				}
			}
		}
		public void ResetFormatStyle() {
			FormatStyle.Reset();
		}
		/// <summary>
		/// A missing style, or an owned one whose b() returns true, is left out of serialization; a
		/// shared style is always written.
		/// </summary>
		public bool ShouldSerializeFormatStyle() {
			if (formatStyle == null) {
				return false;
			}
			if ((object)formatStyle.cxh == (object)this && formatStyle.b()) {
				return false;
			}
			return true;
		}
		[
		  System.ComponentModel.DescriptionAttribute("The condition operator used for comparison."), System.ComponentModel.DefaultValueAttribute((object)0)]
		public ConditionOperator ConditionOperator {
			get {
				return conditionOperator;
			}
			set {
				if (value != conditionOperator) {
					conditionOperator = value;
					this.OnChanged();
				}
			}
		}
		/// <summary>
		/// A filter condition, when present, decides on its own and the column, operator and values
		/// are ignored. Otherwise a null row, a null column or a row with no Data never matches.
		/// </summary>
		internal bool Evaluate(Janus.Windows.GridEX.Internal.InternalRow row) {
			if (filterCondition != null) {
				return filterCondition.a(row);
			}
			if (row == null || Column == null || row.Data == null) {
				return false;
			}
			object cellValue = null;
			GridEXRow valueRow, textRow;
			// CompareTarget 0 compares cell values; bound columns read them through the column's a
			// from the row, unbound ones through the GridEXRow that ParentGridEX.g returns. Any
			// other target compares the cell's display text.
			if ((int)column.CompareTarget == 0) {
				if (column.Bound) {
					cellValue = Column.a(row);
				} else {
					valueRow = ParentGridEX.g(row);
					cellValue = valueRow.Cells[column.Index].Value;
				}
			} else {
				textRow = ParentGridEX.g(row);
				cellValue = textRow.Cells[column.Index].Text;
			}
			// Each value is changed to the runtime type of the cell and stored back into the
			// field, so later rows compare against the converted value. For example, Value1 "10"
			// against an Int32 cell of 12 becomes Int32 10, and GreaterThan then returns true. A
			// failed change leaves the value as it was.
			if (!Janus.Windows.GridEX.Internal.GridUtilities.IsNullOrDBNull(value1) && !Janus.Windows.GridEX.Internal.GridUtilities.IsNullOrDBNull(cellValue)) {
				try {
					value1 = System.Convert.ChangeType(value1, cellValue.GetType());
				} catch {
				}
			}
			if (!Janus.Windows.GridEX.Internal.GridUtilities.IsNullOrDBNull(value2) && !Janus.Windows.GridEX.Internal.GridUtilities.IsNullOrDBNull(cellValue)) {
				try {
					value2 = System.Convert.ChangeType(value2, cellValue.GetType());
				} catch {
				}
			}
			ConditionOperator op = conditionOperator;
			bool isNull;
			switch (op) {
				case Janus.Windows.GridEX.ConditionOperator.IsNull:
					return cellValue == null || System.Convert.IsDBNull(cellValue);
				case Janus.Windows.GridEX.ConditionOperator.NotIsNull:
					return cellValue != null && !System.Convert.IsDBNull(cellValue);
				// A null or DBNull cell counts as empty; a string cell counts only when it equals
				// the fixed text tested here.
				case Janus.Windows.GridEX.ConditionOperator.IsEmpty:
					isNull = cellValue == null || System.Convert.IsDBNull(cellValue);
					if (isNull) {
						return true;
					}
					if (cellValue is string && (string)cellValue == bk.a("")) {
						return true;
					}
					return false;
				case Janus.Windows.GridEX.ConditionOperator.NotIsEmpty:
					isNull = cellValue == null || System.Convert.IsDBNull(cellValue);
					if (isNull) {
						return false;
					}
					if (cellValue is string && (string)cellValue == bk.a("")) {
						return false;
					}
					return true;
				case Janus.Windows.GridEX.ConditionOperator.Equal:
					return Janus.Windows.GridEX.Internal.GridUtilities.CompareValuesWithConversion(cellValue, value1, (System.Collections.IComparer)null, column.CompareIgnoreCase) == 0;
				case Janus.Windows.GridEX.ConditionOperator.NotEqual:
					return !(Janus.Windows.GridEX.Internal.GridUtilities.CompareValuesWithConversion(cellValue, value1, (System.Collections.IComparer)null, column.CompareIgnoreCase) == 0);
				// Inclusive at both ends: the cell matches when Value1 <= cell <= Value2. For
				// example, with 5 and 10 the cells 5, 7 and 10 match and 11 does not.
				case Janus.Windows.GridEX.ConditionOperator.Between:
					return Janus.Windows.GridEX.Internal.GridUtilities.CompareValuesWithConversion(cellValue, value1, (System.Collections.IComparer)null, column.CompareIgnoreCase) >= 0 && !(Janus.Windows.GridEX.Internal.GridUtilities.CompareValuesWithConversion(cellValue, value2, (System.Collections.IComparer)null, column.CompareIgnoreCase) > 0);
				case Janus.Windows.GridEX.ConditionOperator.Contains:
					return Janus.Windows.GridEX.Internal.GridUtilities.ContainsText(cellValue, value1, column.CompareIgnoreCase);
				case Janus.Windows.GridEX.ConditionOperator.EndsWith:
					return Janus.Windows.GridEX.Internal.GridUtilities.EndsWithText(cellValue, value1, column.CompareIgnoreCase);
				case Janus.Windows.GridEX.ConditionOperator.BeginsWith:
					return Janus.Windows.GridEX.Internal.GridUtilities.StartsWithText(cellValue, value1, column.CompareIgnoreCase);
				case Janus.Windows.GridEX.ConditionOperator.GreaterThan:
					return Janus.Windows.GridEX.Internal.GridUtilities.CompareValuesWithConversion(cellValue, value1, (System.Collections.IComparer)null, column.CompareIgnoreCase) > 0;
				case Janus.Windows.GridEX.ConditionOperator.GreaterThanOrEqualTo:
					return Janus.Windows.GridEX.Internal.GridUtilities.CompareValues(cellValue, value1, (System.Collections.IComparer)null, column.CompareIgnoreCase) >= 0;
				case Janus.Windows.GridEX.ConditionOperator.LessThan:
					return Janus.Windows.GridEX.Internal.GridUtilities.CompareValuesWithConversion(cellValue, value1, (System.Collections.IComparer)null, column.CompareIgnoreCase) < 0;
				case Janus.Windows.GridEX.ConditionOperator.LessThanOrEqualTo:
					return Janus.Windows.GridEX.Internal.GridUtilities.CompareValuesWithConversion(cellValue, value1, (System.Collections.IComparer)null, column.CompareIgnoreCase) <= 0;
				// The exact complement of Between: the cell must be below Value1 or above Value2.
				case Janus.Windows.GridEX.ConditionOperator.NotBetween:
					return Janus.Windows.GridEX.Internal.GridUtilities.CompareValuesWithConversion(cellValue, value1, (System.Collections.IComparer)null, column.CompareIgnoreCase) < 0 || Janus.Windows.GridEX.Internal.GridUtilities.CompareValuesWithConversion(cellValue, value2, (System.Collections.IComparer)null, column.CompareIgnoreCase) > 0;
				case Janus.Windows.GridEX.ConditionOperator.NotContains:
					return !Janus.Windows.GridEX.Internal.GridUtilities.ContainsText(cellValue, value1, column.CompareIgnoreCase);
				// Any operator not handled above never matches.
				default:
					return false;
			}
		}
		[
		  System.ComponentModel.EditorAttribute(typeof(Janus.Windows.GridEX.Design.ColumnEditor), typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.TypeConverterAttribute(typeof(Janus.Windows.GridEX.Design.ColumnConverter)), System.ComponentModel.DefaultValueAttribute((string)null), System.ComponentModel.DescriptionAttribute("The GridEXColumn object where the FormatStyle will be applied.")]
		public GridEXColumn TargetColumn {
			get {
				return targetColumn;
			}
			// Same table check as Column: when the table is known, a target column from another
			// table is refused.
			set {
				if (Table != null && value != null && (object)value.Table != (object)Table) {
					throw new System.InvalidOperationException();
				}
				if ((object)value != (object)targetColumn) {
					targetColumn = value;
					this.OnChanged();
				}
			}
		}
		/// <summary>
		/// Drops the style reference when it carries no style data; the FormatStyle getter then
		/// creates a fresh one on the next read.
		/// </summary>
		internal void ReleaseFormatStyle() {
			if (!Janus.Windows.GridEX.Internal.GridUtilities.HasStyleData(formatStyle)) {
				formatStyle = null;
			}
		}
		[
		  System.ComponentModel.DefaultValueAttribute(true), System.ComponentModel.DescriptionAttribute("Determines whether to apply the format condition in the records of the parent table.")]
		public bool Enabled {
			get {
				return enabled;
			}
			// Goes straight to the collection, so refreshTable has no effect on this change.
			set {
				if (enabled != value) {
					enabled = value;
					NotifyCollectionChanged();
				}
			}
		}
		[
		  System.ComponentModel.DefaultValueAttribute(true), System.ComponentModel.DescriptionAttribute("Determines whether the format style associated to this format condition should be merged with the format style of other format condition instances.")]
		public bool AllowMerge {
			get {
				return allowMerge;
			}
			set {
				if (value != allowMerge) {
					allowMerge = value;
					NotifyCollectionChanged();
				}
			}
		}
		/// <summary>
		/// Any change inside a style this condition uses makes the grid repaint its records,
		/// because matching rows may now look different.
		/// </summary>
		void Janus.Windows.GridEX.Internal.IFormatStyleOwner.InvalidateFormatStyleLayout() {
			if ((object)ParentGridEX != null) {
				ParentGridEX.InvalidateRecords();
			}
		}
		GridEX Janus.Windows.GridEX.Internal.IFormatStyleOwner.GridEX {
			get {
				return ParentGridEX;
			}
		}
		Janus.Windows.Common.IJanusFieldOwner Janus.Windows.Common.IJanusFormatCondition.Owner {
			get {
				return Table;
			}
		}
		bool Janus.Windows.Common.IJanusFormatCondition.CanHaveTargetField {
			get {
				return true;
			}
		}
		Janus.Windows.Common.JanusConditionOperator Janus.Windows.Common.IJanusFormatCondition.ConditionOperator {
			get {
				return Janus.Windows.GridEX.Internal.CommonEnumConverter.Convert(conditionOperator);
			}
			set {
				this.ConditionOperator = Janus.Windows.GridEX.Internal.CommonEnumConverter.Convert(value);
			}
		}
		/// <summary>
		/// The interface setters accept only GridEX types, throw ArgumentException for others, and
		/// pass through the public setters so their table and ownership checks still apply.
		/// </summary>
		Janus.Windows.Common.IJanusField Janus.Windows.Common.IJanusFormatCondition.Field {
			get {
				return column;
			}
			set {
				if (value != null && !((object)value is GridEXColumn)) {
					throw new System.ArgumentException();
				}
				Column = (GridEXColumn)(object)value;
			}
		}
		Janus.Windows.Common.IJanusFormatStyle Janus.Windows.Common.IJanusFormatCondition.FormatStyle {
			// Reads the field directly, so unlike the public FormatStyle getter this can return
			// null when no style was created yet.
			get {
				return formatStyle as Janus.Windows.Common.IJanusFormatStyle;
			}
			set {
				if (value != null && !((object)value is GridEXFormatStyle)) {
					throw new System.ArgumentException();
				}
				FormatStyle = (GridEXFormatStyle)(object)value;
			}
		}
		Janus.Windows.Common.IJanusField Janus.Windows.Common.IJanusFormatCondition.TargetField {
			get {
				return targetColumn;
			}
			set {
				if (value != null && !((object)value is GridEXColumn)) {
					throw new System.ArgumentException();
				}
				TargetColumn = (GridEXColumn)(object)value;
			}
		}
		Janus.Windows.Common.IJanusFilterCondition Janus.Windows.Common.IJanusFormatCondition.FilterCondition {
			get {
				return filterCondition;
			}
			set {
				if (value != null && !((object)value is GridEXFilterCondition)) {
					throw new System.ArgumentException();
				}
				FilterCondition = (GridEXFilterCondition)(object)value;
			}
		}
		bool Janus.Windows.Common.IJanusFormatCondition.HaveFormatStyle2 {
			get {
				return false;
			}
		}
		/// <summary>
		/// Format conditions here carry a single style, so FormatStyle2 is always null and setting
		/// it throws.
		/// </summary>
		Janus.Windows.Common.IJanusFormatStyle Janus.Windows.Common.IJanusFormatCondition.FormatStyle2 {
			get {
				return null;
			}
			set {
				throw new System.NotSupportedException();
			}
		}
	}
}
