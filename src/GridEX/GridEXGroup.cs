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
	/// A grouping of a table's rows by the values of one column.
	/// </summary>
	public class GridEXGroup : Component, IJanusGroup
	{
		internal GridEXGroupCollection collection;
		internal int index = -1;
		private GridEXColumn column;
		private SortOrder sortOrder = SortOrder.Ascending;
		private GroupInterval groupInterval = GroupInterval.Default;
		private string groupFormatString = "";
		private FormatMode groupFormatMode = FormatMode.UseDefault;
		private string groupPrefix = "";
		private string headerCaption = "";
		private GridEXFormatStyle headerStyle;
		private object captionProvider;

		public GridEXGroup()
		{
		}

		public GridEXGroup(GridEXColumn column)
		{
			this.column = column;
		}

		public GridEXGroup(GridEXColumn column, SortOrder sortOrder)
		{
			this.column = column;
			this.sortOrder = sortOrder;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
			set { this.column = value; this.Regroup(); }
		}

		public SortOrder SortOrder
		{
			get { return this.sortOrder; }
			set { this.sortOrder = value; this.Regroup(); }
		}

		public GroupInterval GroupInterval
		{
			get { return this.groupInterval; }
			set { this.groupInterval = value; this.Regroup(); }
		}

		public string GroupFormatString
		{
			get { return this.groupFormatString; }
			set { this.groupFormatString = value; }
		}

		public FormatMode GroupFormatMode
		{
			get { return this.groupFormatMode; }
			set { this.groupFormatMode = value; }
		}

		public string GroupPrefix
		{
			get { return this.groupPrefix; }
			set { this.groupPrefix = value; }
		}

		public string HeaderCaption
		{
			get { return this.headerCaption; }
			set { this.headerCaption = value; }
		}

		public GridEXFormatStyle HeaderStyle
		{
			get { return this.headerStyle; }
			set { this.headerStyle = value; }
		}

		[Browsable(false)]
		public object CaptionProvider
		{
			get { return this.captionProvider; }
			set { this.captionProvider = value; }
		}

		[Browsable(false)]
		public int Index
		{
			get { return this.index; }
		}

		[Browsable(false)]
		public GridEXTable Table
		{
			get { return this.collection == null ? null : this.collection.czc; }
		}

		internal GridEXGroupCollection a()
		{
			return this.collection;
		}

		/// <summary>
		/// Regroups the table's rows after a change of this group.
		/// </summary>
		private void Regroup()
		{
			if (this.collection != null)
			{
				this.collection.NotifyGroupsChanged();
			}
		}

		/// <summary>
		/// Called by the row manager while it lays out a regrouping of the table: the group keeps
		/// nothing apart from its column, so there is nothing to renew (a regroup here would start
		/// the regrouping that called it over again).
		/// </summary>
		internal void Refresh()
		{
		}
	}
}
