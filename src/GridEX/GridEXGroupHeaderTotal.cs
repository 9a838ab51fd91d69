/*
 * Holds one aggregate shown in the group headers of a GridEX table: the column to total, the
 * aggregate function, an optional filter condition that limits the rows counted, and the prefix,
 * suffix and format used to render the value. The total reaches its table only through the
 * collection that owns it. So Table, the column lookup during layout load and the grid refresh all
 * need Collection to be set first. Every public setter that changes a rendering value calls
 * RefreshGridEX, except Key. The IJanusGroupHeaderTotal members route their writes through the
 * public setters, so they get the same checks and refresh.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
namespace Janus.Windows.GridEX
{
	public class GridEXGroupHeaderTotal : IJanusXmlLayoutsSupport, ITableProvider, IJanusGroupHeaderTotal
	{
		/// <summary>
		/// Owning collection, set by the collection when the total is inserted or deserialized and
		/// cleared on remove or clear; it is null while the total is detached.
		/// </summary>
		private GridEXGroupHeaderTotalCollection collection;
		
		/// <summary>
		/// The layout identifier is the Key, so it is an empty string when no key was assigned.
		/// </summary>
		string IJanusXmlLayoutsSupport.Identifier
		{
			get
			{
				return this.key;
			}
		}
		
		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get
			{
				return false;
			}
		}
		
		GridEXTable ITableProvider.Table
		{
			get
			{
				return this.Table;
			}
		}
		
		void IJanusXmlLayoutsSupport.Deserialize(Janus.Windows.Common.Layouts.JanusLayoutReader info)
		{
			if (this.Table != null)
			{
				// The layout stores the column by index and resolves it against the owning table's
				// Columns, so Collection must already be set. When the table is null, the entry is
				// missing (default -1) or the index is out of range, the column field keeps its
				// current value.
				int columnIndex = (int)JanusLayoutReader.GetPropertyValue(info, bk.a("\u001956\u00134>?\""), typeof(int), -1);
				if (columnIndex >= 0 && columnIndex < this.Table.Columns.Count)
				{
					this.column = this.Table.Columns[columnIndex];
				}
			}
			this.aggregateFunction = (AggregateFunction)JanusLayoutReader.GetPropertyValue(info, bk.a("\u001B==(?=;.?\u001C/49.354"), typeof(AggregateFunction), AggregateFunction.None);
			// A filter condition is created only when the layout has an entry for it. Its cwd link
			// is set to this total before its own properties are read, as the FilterCondition
			// setter does; with no entry the current condition is kept.
			PropertyValue propertyValue = info[bk.a("\u001C36.?(\u001954>3.354")];
			if (propertyValue != null)
			{
				this.filterCondition = new GridEXFilterCondition();
				this.filterCondition.cwd = this;
				propertyValue.DeserializeObject(this.filterCondition);
			}
			this.totalFormatMode = (FormatMode)JanusLayoutReader.GetPropertyValue(info, bk.a("\u000E5.;6\u001C5(7;.\u00175>?"), typeof(FormatMode), FormatMode.UseIFormattable);
			this.totalFormatString = (string)JanusLayoutReader.GetPropertyValue(info, bk.a("\u000E5.;6\u001C5(7;.\t.(34="), typeof(string), bk.a(""));
			this.totalPrefix = (string)JanusLayoutReader.GetPropertyValue(info, bk.a("\u000E5.;6\n(?<3\""), typeof(string), bk.a("r"));
			this.totalSuffix = (string)JanusLayoutReader.GetPropertyValue(info, bk.a("\u000E5.;6\t/<<3\""), typeof(string), bk.a("s"));
			this.key = (string)JanusLayoutReader.GetPropertyValue(info, bk.a("\u0011?#"), typeof(string), string.Empty);
		}
		
		void IJanusXmlLayoutsSupport.Serialize(Janus.Windows.Common.Layouts.JanusLayoutWriter info)
		{
			// Each value is written only when it differs from its field default, and the column
			// only when it is set and has a real index. Deserialize supplies those same defaults
			// for omitted entries, so a round trip restores them.
			if (this.column != null && this.column.Index != -1)
			{
				info.AddValue(bk.a("\u001956\u00134>?\""), this.column.Index);
			}
			if (this.aggregateFunction != AggregateFunction.None)
			{
				info.AddValue(bk.a("\u001B==(?=;.?\u001C/49.354"), this.aggregateFunction);
			}
			if (this.filterCondition != null)
			{
				info.AddValue(bk.a("\u001C36.?(\u001954>3.354"), this.filterCondition);
			}
			if (this.totalFormatMode != FormatMode.UseIFormattable)
			{
				info.AddValue(bk.a("\u000E5.;6\u001C5(7;.\u00175>?"), this.totalFormatMode);
			}
			if (this.totalFormatString != bk.a(""))
			{
				info.AddValue(bk.a("\u000E5.;6\u001C5(7;.\t.(34="), this.totalFormatString);
			}
			if (this.totalPrefix != bk.a("r"))
			{
				info.AddValue(bk.a("\u000E5.;6\n(?<3\""), this.totalPrefix);
			}
			if (this.totalSuffix != bk.a("s"))
			{
				info.AddValue(bk.a("\u000E5.;6\t/<<3\""), this.totalSuffix);
			}
			// Key is never null here because its setter rejects null, so checking Length is
			// enough.
			if (this.key.Length > 0)
			{
				info.AddValue(bk.a("\u0011?#"), this.key);
			}
		}
		
		/// <summary>
		/// These defaults are repeated in Deserialize and Serialize; a change to one default has to
		/// be made in all three places, or omitted entries will load differently.
		/// </summary>
		private GridEXColumn column = null;
		private AggregateFunction aggregateFunction = AggregateFunction.None;
		private string totalSuffix = bk.a("s");
		private string totalPrefix = bk.a("r");
		private FormatMode totalFormatMode = FormatMode.UseIFormattable;
		private string totalFormatString = bk.a("");
		private GridEXFilterCondition filterCondition = null;
		private string key = string.Empty;
		
		public GridEXGroupHeaderTotal()
		{
		}
		
		internal GridEXGroupHeaderTotalCollection Collection
		{
			get
			{
				return this.collection;
			}
			set
			{
				this.collection = value;
			}
		}
		
		[Browsable(false)]
		public GridEXTable Table
		{
			get
			{
				if (this.collection != null)
				{
					return this.collection.Table;
				}
				return null;
			}
		}
		
		[Description("Represents the GridEXColumn object to summarize.")]
		[DefaultValue((string)null)]
		[Editor(typeof(Janus.Windows.GridEX.Design.ColumnEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(Janus.Windows.GridEX.Design.ColumnConverter))]
		public GridEXColumn Column
		{
			get
			{
				return this.column;
			}
			set
			{
				// Compared by reference, so assigning the same column does nothing and skips the
				// refresh.
				if (this.column != value)
				{
					this.column = value;
					this.RefreshGridEX();
				}
			}
		}
		
		[Description("Represents the aggregate function whose result will be shown in the total row.")]
		[DefaultValue(AggregateFunction.None)]
		public AggregateFunction AggregateFunction
		{
			get
			{
				return this.aggregateFunction;
			}
			set
			{
				// Undefined values, such as casted integers, are rejected before anything changes.
				if (!Enum.IsDefined(typeof(AggregateFunction), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (this.aggregateFunction != value)
				{
					this.aggregateFunction = value;
					this.RefreshGridEX();
				}
			}
		}
		
		[Description("The text displayed after the total value.")]
		[DefaultValue(")")]
		public string TotalSuffix
		{
			get
			{
				return this.totalSuffix;
			}
			set
			{
				// Null is rejected; an empty string is accepted.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				if (this.totalSuffix != value)
				{
					this.totalSuffix = value;
					this.RefreshGridEX();
				}
			}
		}
		
		[DefaultValue("(")]
		[Description("The text displayed before the total value.")]
		public string TotalPrefix
		{
			get
			{
				return this.totalPrefix;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException(bk.a("\u000E5.;6\n(?<3\"z9;4z45.z8?z4/66t"));
				}
				if (this.totalPrefix != value)
				{
					this.totalPrefix = value;
					this.RefreshGridEX();
				}
			}
		}
		
		[DefaultValue(FormatMode.UseIFormattable)]
		[Description("Determines how values will be formatted.")]
		public FormatMode TotalFormatMode
		{
			get
			{
				return this.totalFormatMode;
			}
			set
			{
				if (!Enum.IsDefined(typeof(FormatMode), value))
				{
					throw new InvalidEnumArgumentException();
				}
				// UseDefault is folded into UseIFormattable, so the field never holds UseDefault.
				// For example, setting UseDefault while the mode is UseIFormattable changes
				// nothing and skips the refresh.
				if (value == FormatMode.UseDefault)
				{
					value = FormatMode.UseIFormattable;
				}
				if (value != this.totalFormatMode)
				{
					this.totalFormatMode = value;
					this.RefreshGridEX();
				}
			}
		}
		
		[DefaultValue("")]
		[Description("Represents the format to use when rendering total values.")]
		public string TotalFormatString
		{
			get
			{
				return this.totalFormatString;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException(bk.a(""));
				}
				if (value != this.totalFormatString)
				{
					this.totalFormatString = value;
					this.RefreshGridEX();
				}
			}
		}
		
		[Editor(typeof(Janus.Windows.GridEX.Design.FilterConditionEditor), typeof(UITypeEditor))]
		[DefaultValue((string)null)]
		[Description("Represents the filter condition that rows need to meet in order to include them in the summary operation.")]
		[TypeConverter(typeof(Janus.Windows.GridEX.Design.FilterConditionConverter))]
		public GridEXFilterCondition FilterCondition
		{
			get
			{
				return this.filterCondition;
			}
			set
			{
				if (this.filterCondition != value)
				{
					// The replaced condition has its cwd link cleared before the new one is
					// attached, so it no longer points back at this total.
					if (this.filterCondition != null)
					{
						this.filterCondition.cwd = null;
					}
					this.filterCondition = value;
					if (this.filterCondition != null)
					{
						this.filterCondition.cwd = this;
					}
					this.RefreshGridEX();
				}
			}
		}
		
		/// <summary>
		/// With None the result is always false. Without a column only Count is accepted, and any
		/// filter is checked against the given table. With a column, the table must pass gva with
		/// the column's table, and the filter is checked against the column's table. Example: Count
		/// with no column and no filter returns true; Sum with no column returns false.
		/// </summary>
		internal bool IsValidFor(GridEXTable table)
		{
			if (this.aggregateFunction == AggregateFunction.None)
			{
				return false;
			}
			if (this.column == null)
			{
				if (this.aggregateFunction != AggregateFunction.Count)
				{
					return false;
				}
				if (this.filterCondition != null && !this.filterCondition.a(table))
				{
					return false;
				}
			}
			else
			{
				if (!table.gva(this.column.Table))
				{
					return false;
				}
				if (this.filterCondition != null && !this.filterCondition.a(this.column.Table))
				{
					return false;
				}
			}
			return true;
		}
		
		[Description("The key used to identify an object in a colletion.")]
		[DefaultValue("")]
		public string Key
		{
			get
			{
				return this.key;
			}
			set
			{
				// Null is rejected. Changing the key does not refresh the grid, and uniqueness is
				// not checked here.
				if (value == null)
				{
					throw new ArgumentException(bk.a(""));
				}
				if (value != this.key)
				{
					this.key = value;
				}
			}
		}
		
		private void RefreshGridEX()
		{
			// Calls aq on the grid that owns the table; does nothing while the total is detached
			// or its table has no grid.
			if (this.Table != null && this.Table.GridEX != null)
			{
				this.Table.GridEX.aq();
			}
		}
		
		IJanusFieldOwner IJanusGroupHeaderTotal.Owner
		{
			get
			{
				return this.Table;
			}
		}
		
		IJanusField IJanusGroupHeaderTotal.Field
		{
			get
			{
				return this.column;
			}
			set
			{
				// Only a GridEXColumn or null is accepted. The assignment goes through Column, so
				// the same-value check and the refresh still apply.
				if (value != null && !(value is GridEXColumn))
				{
					throw new ArgumentException();
				}
				this.Column = (GridEXColumn)value;
			}
		}
		
		JanusAggregateFunction IJanusGroupHeaderTotal.AggregateFunction
		{
			get
			{
				// Converts between this grid's AggregateFunction and the shared
				// JanusAggregateFunction. The setter goes through AggregateFunction, so undefined
				// values are still rejected.
				return Janus.Windows.GridEX.Internal.CommonEnumConverter.Convert(this.aggregateFunction);
			}
			set
			{
				this.AggregateFunction = Janus.Windows.GridEX.Internal.CommonEnumConverter.Convert(value);
			}
		}
		
		string IJanusGroupHeaderTotal.FormatString
		{
			get
			{
				return this.TotalFormatString;
			}
			set
			{
				this.TotalFormatString = value;
			}
		}
		
		JanusFormatMode IJanusGroupHeaderTotal.FormatMode
		{
			get
			{
				// The setter goes through TotalFormatMode, so UseDefault is folded and undefined
				// values are rejected.
				return Janus.Windows.GridEX.Internal.CommonEnumConverter.Convert(this.totalFormatMode);
			}
			set
			{
				this.TotalFormatMode = Janus.Windows.GridEX.Internal.CommonEnumConverter.Convert(value);
			}
		}
		
		string IJanusGroupHeaderTotal.Prefix
		{
			get
			{
				// Getters read the fields directly, while setters use the public properties for
				// the null check and refresh.
				return this.totalPrefix;
			}
			set
			{
				this.TotalPrefix = value;
			}
		}
		
		string IJanusGroupHeaderTotal.Suffix
		{
			get
			{
				return this.totalSuffix;
			}
			set
			{
				this.TotalSuffix = value;
			}
		}
	}
}
