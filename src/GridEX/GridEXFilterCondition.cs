using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A condition on a column's values (column, operator, one or two values), joined with the
	/// conditions in Conditions by their logical operators. A row is included when the whole
	/// expression holds.
	/// </summary>
	public class GridEXFilterCondition : Component, IFilterCondition, IJanusFilterCondition, ICloneable, IJanusXmlLayoutsSupport
	{
		/// <summary>
		/// The message of the error of adding a condition that belongs elsewhere.
		/// </summary>
		internal static readonly string cwb = bk.a("");
		/// <summary>
		/// Set while the condition hangs off a table provider, such as a format condition. While it
		/// is set, this condition's Conditions refuse inserts, removals and clearing.
		/// </summary>
		internal ITableProvider cwd;
		/// <summary>
		/// The collection that holds this condition, or null at the top level.
		/// </summary>
		internal GridEXFilterConditionCollection cwc;
		private GridEXColumn column;
		private ConditionOperator conditionOperator = ConditionOperator.Equal;
		private object value1;
		private object value2;
		private LogicalOperator logicalOperator = LogicalOperator.None;
		private GridEXFilterConditionCollection conditions;
		private bool negation;
		private GridEXColumn valueColumn1;
		private GridEXColumn valueColumn2;

		public GridEXFilterCondition()
		{
			this.conditions = new GridEXFilterConditionCollection(this);
		}

		public GridEXFilterCondition(GridEXColumn column, ConditionOperator conditionOperator, object value1) : this()
		{
			this.column = column;
			this.conditionOperator = conditionOperator;
			this.value1 = value1;
		}

		public GridEXFilterCondition(GridEXColumn column, ConditionOperator conditionOperator, object value1, object value2) : this(column, conditionOperator, value1)
		{
			this.value2 = value2;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
			set { this.column = value; }
		}

		public ConditionOperator ConditionOperator
		{
			get { return this.conditionOperator; }
			set { this.conditionOperator = value; }
		}

		public object Value1
		{
			get { return this.value1; }
			set { this.value1 = value; }
		}

		public object Value2
		{
			get { return this.value2; }
			set { this.value2 = value; }
		}

		public LogicalOperator LogicalOperator
		{
			get { return this.logicalOperator; }
			set { this.logicalOperator = value; }
		}

		public GridEXFilterConditionCollection Conditions
		{
			get { return this.conditions; }
		}

		/// <summary>
		/// Whether the condition (with its nested conditions) is negated.
		/// </summary>
		internal bool Negation
		{
			get { return this.negation; }
			set { this.negation = value; }
		}

		/// <summary>
		/// The columns whose values in the same row stand for Value1 and Value2 when set.
		/// </summary>
		internal GridEXColumn ValueColumn1
		{
			get { return this.valueColumn1; }
			set { this.valueColumn1 = value; }
		}

		internal GridEXColumn ValueColumn2
		{
			get { return this.valueColumn2; }
			set { this.valueColumn2 = value; }
		}

		internal bool IsComposite
		{
			get { return this.conditions.Count > 0; }
		}

		/// <summary>
		/// A group of conditions with no column of its own: its first condition takes no logical operator.
		/// </summary>
		internal bool TopLevelGroup
		{
			get { return this.column == null && this.IsComposite; }
		}

		/// <summary>
		/// The condition whose Conditions hold this one.
		/// </summary>
		internal GridEXFilterCondition ParentCondition
		{
			get { return this.cwc == null ? null : this.cwc.Owner; }
		}

		/// <summary>
		/// The table the condition filters: its column's, or the first column found in the nested
		/// conditions.
		/// </summary>
		[Browsable(false)]
		public GridEXTable Table
		{
			get
			{
				GridEXColumn c = this.GetColumn();
				if (c != null)
					return c.Table;
				// With no column anywhere in the tree, the table comes from cwd.
				return this.cwd == null ? null : this.cwd.Table;
			}
		}

		internal GridEXColumn GetColumn()
		{
			if (this.column != null)
				return this.column;
			// Searches depth-first, so the first nested condition that has a column decides.
			foreach (GridEXFilterCondition condition in this.conditions)
			{
				GridEXColumn c = condition.GetColumn();
				if (c != null)
					return c;
			}
			return null;
		}

		public void AddCondition(LogicalOperator logicalOperator, GridEXFilterCondition condition)
		{
			// The given operator overwrites the one already on condition.
			condition.LogicalOperator = logicalOperator;
			this.conditions.Add(condition);
		}

		/// <summary>
		/// Whether every column the condition names belongs to table.
		/// </summary>
		internal bool a(GridEXTable table)
		{
			if (this.column != null && this.column.Table != table)
				return false;
			foreach (GridEXFilterCondition condition in this.conditions)
			{
				if (!condition.a(table))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Whether row meets the condition and its nested conditions (fails them, when negated).
		/// </summary>
		internal bool a(InternalRow row)
		{
			// Nested conditions are combined left to right with no precedence: A Or B And C means
			// (A Or B) And C. Without a column of its own, the first nested result is the start
			// and its operator is ignored.
			bool result = this.column == null ? true : this.Matches(row);
			bool first = this.column == null;
			foreach (GridEXFilterCondition condition in this.conditions)
			{
				bool value = condition.a(row);
				if (first)
				{
					result = value;
					first = false;
					continue;
				}
				switch (condition.LogicalOperator)
				{
					case LogicalOperator.Or:
						result = result || value;
						break;
					case LogicalOperator.Xor:
						result = result ^ value;
						break;
					// Any operator other than Or and Xor, None included, acts as And.
					default:
						result = result && value;
						break;
				}
			}
			// Negation applies to the combined result, after all nested conditions.
			return result != this.negation;
		}

		private bool Matches(InternalRow row)
		{
			object cellValue = this.column.a(row);
			if (this.column.CompareTarget == ColumnCompareTarget.Text)
				cellValue = this.column.a(cellValue, true);
			// When a value column is set, that column's value in the same row replaces the fixed
			// value.
			object value1 = this.valueColumn1 == null ? this.value1 : this.valueColumn1.a(row);
			object value2 = this.valueColumn2 == null ? this.value2 : this.valueColumn2.a(row);
			bool ignoreCase = this.column.CompareIgnoreCase;
			// Null and DBNull both count as null. IsEmpty also accepts an empty string.
			bool isNull = GridUtilities.IsNullOrDBNull(cellValue);
			switch (this.conditionOperator)
			{
				case ConditionOperator.IsNull:
					return isNull;
				case ConditionOperator.NotIsNull:
					return !isNull;
				case ConditionOperator.IsEmpty:
					return isNull || (cellValue is string && ((string)cellValue).Length == 0);
				case ConditionOperator.NotIsEmpty:
					return !(isNull || (cellValue is string && ((string)cellValue).Length == 0));
				case ConditionOperator.Contains:
					return GridUtilities.ContainsText(cellValue, value1, ignoreCase);
				case ConditionOperator.NotContains:
					return !GridUtilities.ContainsText(cellValue, value1, ignoreCase);
				case ConditionOperator.BeginsWith:
					return GridUtilities.StartsWithText(cellValue, value1, ignoreCase);
				case ConditionOperator.EndsWith:
					return GridUtilities.EndsWithText(cellValue, value1, ignoreCase);
			}
			// The operators below compare values. Between includes both Value1 and Value2, and an
			// operator handled in neither switch gives false.
			int c1 = GridUtilities.CompareValuesWithConversion(cellValue, value1, null, ignoreCase);
			switch (this.conditionOperator)
			{
				case ConditionOperator.Equal:
					return c1 == 0;
				case ConditionOperator.NotEqual:
					return c1 != 0;
				case ConditionOperator.GreaterThan:
					return c1 > 0;
				case ConditionOperator.GreaterThanOrEqualTo:
					return c1 >= 0;
				case ConditionOperator.LessThan:
					return c1 < 0;
				case ConditionOperator.LessThanOrEqualTo:
					return c1 <= 0;
				case ConditionOperator.Between:
					return c1 >= 0 && GridUtilities.CompareValuesWithConversion(cellValue, value2, null, ignoreCase) <= 0;
				case ConditionOperator.NotBetween:
					return !(c1 >= 0 && GridUtilities.CompareValuesWithConversion(cellValue, value2, null, ignoreCase) <= 0);
			}
			return false;
		}

		/// <summary>
		/// Converts the values to the column's type (text typed in a filter row).
		/// </summary>
		internal void gto()
		{
			// String columns and columns without a type keep their values as they are. Only string
			// values are converted below.
			if (this.column == null || this.column.Type == null || this.column.Type == typeof(string))
				return;
			if (this.value1 is string)
				this.value1 = PropertyValue.ConvertValue((string)this.value1, this.column.Type);
			if (this.value2 is string)
				this.value2 = PropertyValue.ConvertValue((string)this.value2, this.column.Type);
		}

		public object Clone()
		{
			// The clone shares the column references and deep-copies the nested conditions. It
			// gets no cwd or cwc, so it can be added anywhere.
			GridEXFilterCondition copy = new GridEXFilterCondition(this.column, this.conditionOperator, this.value1, this.value2);
			copy.logicalOperator = this.logicalOperator;
			copy.negation = this.negation;
			copy.valueColumn1 = this.valueColumn1;
			copy.valueColumn2 = this.valueColumn2;
			foreach (GridEXFilterCondition condition in this.conditions)
				copy.conditions.Add((GridEXFilterCondition)condition.Clone());
			return copy;
		}

		#region Layout persistence

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		/// <summary>
		/// Reads the condition back; its column is found by index in the table of cwd.
		/// </summary>
		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
		{
			// Columns are stored by Index, so a layout reads back right only against a table with
			// columns in the same order. A missing or out-of-range index gives null.
			GridEXTable table = this.cwd == null ? null : this.cwd.Table;
			int columnIndex = (int)JanusLayoutReader.GetPropertyValue(info, bk.a("\u001956\u00134>?\""), typeof(int), -1);
			this.column = this.ColumnAt(table, columnIndex);
			this.conditionOperator = (ConditionOperator)JanusLayoutReader.GetPropertyValue(info, bk.a("\u001954>3.354\u0015*?(;.5("), typeof(ConditionOperator), ConditionOperator.Equal);
			this.value1 = JanusLayoutReader.GetPropertyValue(info, bk.a("\u000C;6/?k"), typeof(string), null);
			this.value2 = JanusLayoutReader.GetPropertyValue(info, bk.a("\u000C;6/?h"), typeof(string), null);
			this.logicalOperator = (LogicalOperator)JanusLayoutReader.GetPropertyValue(info, "LogicalOperator", typeof(LogicalOperator), LogicalOperator.None);
			this.negation = (bool)JanusLayoutReader.GetPropertyValue(info, "Negation", typeof(bool), false);
			this.valueColumn1 = this.ColumnAt(table, (int)JanusLayoutReader.GetPropertyValue(info, "ValueColumn1", typeof(int), -1));
			this.valueColumn2 = this.ColumnAt(table, (int)JanusLayoutReader.GetPropertyValue(info, "ValueColumn2", typeof(int), -1));
			// Values are read as strings and converted only after the column is set. The column
			// must be read first.
			this.gto();
			// The collection gives each child this condition's cwd while reading, so nested
			// columns resolve against the same table.
			info.DeserializeObject("Conditions", this.conditions);
		}

		private GridEXColumn ColumnAt(GridEXTable table, int index)
		{
			return table != null && index >= 0 && index < table.Columns.Count ? table.Columns[index] : null;
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
		{
			// Null, None and false values are not written; the reader's defaults restore them.
			if (this.column != null)
				info.AddValue(bk.a("\u001956\u00134>?\""), this.column.Index);
			info.AddValue(bk.a("\u001954>3.354\u0015*?(;.5("), this.conditionOperator);
			if (this.value1 != null)
				info.AddValue(bk.a("\u000C;6/?k"), this.value1);
			if (this.value2 != null)
				info.AddValue(bk.a("\u000C;6/?h"), this.value2);
			if (this.logicalOperator != LogicalOperator.None)
				info.AddValue("LogicalOperator", this.logicalOperator);
			if (this.negation)
				info.AddValue("Negation", true);
			if (this.valueColumn1 != null)
				info.AddValue("ValueColumn1", this.valueColumn1.Index);
			if (this.valueColumn2 != null)
				info.AddValue("ValueColumn2", this.valueColumn2.Index);
			if (this.conditions.Count > 0)
				info.AddValue("Conditions", this.conditions);
		}

		#endregion
	}
}
