using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A saved arrangement of the grid (columns, sort, groups, filters, styles) as layout XML, with
	/// the data source and member it was made for.
	/// </summary>
	public class GridEXLayout : Component, IJanusLayout
	{
		private GridEX gridEX;
		internal GridEXLayoutCollection collection;
		private string key = "";
		private string layoutString = "";
		private object dataSource;
		private string dataMember = "";
		private PersistenceMode layoutProvider = PersistenceMode.All;
		private GridEXLayoutCollection childLayouts;
		private JanusLayoutReferenceCollection layoutReferences = new JanusLayoutReferenceCollection();
		internal bool czr;
		private bool disposed;

		public GridEXLayout()
		{
		}

		public string Key
		{
			get { return this.key; }
			set { this.key = value == null ? "" : value; }
		}

		[Browsable(false)]
		public string LayoutString
		{
			get { return this.layoutString; }
			set { this.layoutString = value == null ? "" : value; }
		}

		[Browsable(false)]
		public object DataSource
		{
			get { return this.dataSource; }
			set { this.dataSource = value; }
		}

		[Browsable(false)]
		public string DataMember
		{
			get { return this.dataMember; }
			set { this.dataMember = value == null ? "" : value; }
		}

		/// <summary>
		/// What the layout keeps of the grid.
		/// </summary>
		internal PersistenceMode LayoutProvider
		{
			get { return this.layoutProvider; }
			set { this.layoutProvider = value; }
		}

		public GridEXLayoutCollection ChildLayouts
		{
			get
			{
				if (this.childLayouts == null)
					this.childLayouts = new GridEXLayoutCollection(this.gridEX);
				return this.childLayouts;
			}
		}

		public JanusLayoutReferenceCollection LayoutReferences
		{
			get { return this.layoutReferences; }
		}

		IJanusControl IJanusLayout.Owner
		{
			get { return this.gridEX; }
		}

		/// <summary>
		/// The grid the layout belongs to: its collection's (a((GridEX)null) only ends its being
		/// current), or the grid it is current in.
		/// </summary>
		internal GridEX guf()
		{
			return this.collection != null ? this.collection.gridEX : this.gridEX;
		}

		internal void a(GridEX gridEX)
		{
			this.gridEX = gridEX;
		}

		/// <summary>
		/// Whether the layout can still be loaded (it was not disposed).
		/// </summary>
		internal bool a()
		{
			return !this.disposed;
		}

		/// <summary>
		/// The layout whose string holds the settings.
		/// </summary>
		internal GridEXLayout gug()
		{
			return this;
		}

		/// <summary>
		/// Takes the grid's present arrangement into the layout.
		/// </summary>
		public void Update()
		{
			if (this.gridEX == null)
				return;
			GridEXLayout current = this.gridEX.GetLayout();
			this.layoutString = current.LayoutString;
			this.dataSource = current.DataSource;
			this.dataMember = current.DataMember;
		}

		public void SetDataBinding(object dataSource, string dataMember)
		{
			this.DataSource = dataSource;
			this.DataMember = dataMember;
		}

		public GridEXLayout Clone()
		{
			GridEXLayout copy = new GridEXLayout();
			copy.key = this.key;
			copy.layoutString = this.layoutString;
			copy.dataSource = this.dataSource;
			copy.dataMember = this.dataMember;
			copy.layoutProvider = this.layoutProvider;
			return copy;
		}

		IJanusLayout IJanusLayout.Clone()
		{
			return this.Clone();
		}

		public static GridEXLayout FromStream(Stream stream)
		{
			using (StreamReader reader = new StreamReader(stream))
				return FromXMLString(reader.ReadToEnd());
		}

		public static GridEXLayout FromXMLReader(XmlReader xmlReader)
		{
			xmlReader.MoveToContent();
			return FromXMLString(xmlReader.ReadOuterXml());
		}

		public static GridEXLayout FromXMLString(string xmlString)
		{
			GridEXLayout layout = new GridEXLayout();
			layout.LayoutString = xmlString;
			return layout;
		}

		protected override void Dispose(bool disposing)
		{
			this.disposed = true;
			base.Dispose(disposing);
		}
	}
}
