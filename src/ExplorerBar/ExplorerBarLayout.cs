using System;
using System.Collections;
using System.ComponentModel;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// A saved arrangement of the ExplorerBar: its settings, groups and items as layout XML.
	/// </summary>
	public class ExplorerBarLayout : IJanusXmlLayoutsSupport
	{
		internal ExplorerBar owner;
		private string key = "";
		private string layoutString = "";
		internal bool isCurrent;

		public ExplorerBarLayout()
		{
		}

		[DefaultValue("")]
		public string Key
		{
			get { return this.key; }
			set { this.key = value; }
		}

		[Browsable(false)]
		public string LayoutString
		{
			get { return this.layoutString; }
			set { this.layoutString = value; }
		}

		/// <summary>Stores the owner's present arrangement in this layout.</summary>
		public void Update()
		{
			if (this.owner != null)
			{
				JanusLayoutWriter writer = new JanusLayoutWriter();
				this.owner.saveLayout(writer);
				this.layoutString = writer.ToString();
			}
		}

		/// <summary>Gives the owner the arrangement stored in this layout.</summary>
		internal void Apply()
		{
			// An empty LayoutString applies nothing, and the control keeps its present
			// arrangement.
			if (this.owner != null && this.layoutString.Length > 0)
			{
				// The stored string is wrapped in one root element so it parses as a single
				// document. Reading "L" then gives the reader over the saved content.
				JanusLayoutReader reader = JanusLayoutReader.FromString("<L>" + this.layoutString + "</L>");
				this.owner.loadLayout(reader["L"].GetLayoutReader());
			}
		}

		string IJanusXmlLayoutsSupport.Identifier { get { return this.key; } }

		bool IJanusXmlLayoutsSupport.IsCollection { get { return false; } }

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			writer.AddValue("Key", this.key);
			writer.AddValue("LayoutString", this.layoutString);
			// IsCurrent is written only when true. Deserialize defaults it to false, so a missing
			// value means "not current".
			if (this.owner != null && this.owner.CurrentLayout == this)
				writer.AddValue("IsCurrent", true);
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			this.key = (string)JanusLayoutReader.GetPropertyValue(reader, "Key", typeof(string), "");
			this.layoutString = (string)JanusLayoutReader.GetPropertyValue(reader, "LayoutString", typeof(string), "");
			// isCurrent is read back here so that getLayout can find the layout that was current
			// when saved.
			this.isCurrent = (bool)JanusLayoutReader.GetPropertyValue(reader, "IsCurrent", typeof(bool), false);
		}
	}

	/// <summary>
	/// The layouts of an ExplorerBar.
	/// </summary>
	public class ExplorerBarLayoutCollection : CollectionBase, IJanusXmlLayoutsSupport
	{
		private ExplorerBar owner;

		internal ExplorerBarLayoutCollection(ExplorerBar owner)
		{
			this.owner = owner;
		}

		public ExplorerBarLayout this[int index]
		{
			get { return (ExplorerBarLayout)InnerList[index]; }
		}

		public int Add(ExplorerBarLayout layout)
		{
			return List.Add(layout);
		}

		public void Remove(ExplorerBarLayout layout)
		{
			List.Remove(layout);
		}

		/// <summary>
		/// This gives the layout the owner it needs for Update and Apply.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			((ExplorerBarLayout)value).owner = this.owner;
		}

		/// <summary>The layout that was current when the collection was saved, or null.</summary>
		internal ExplorerBarLayout getLayout()
		{
			// If several layouts were saved as current, the first in list order wins.
			foreach (ExplorerBarLayout layout in InnerList)
			{
				if (layout.isCurrent)
					return layout;
			}
			return null;
		}

		string IJanusXmlLayoutsSupport.Identifier { get { return null; } }

		bool IJanusXmlLayoutsSupport.IsCollection { get { return true; } }

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			writer.AddList(this, "Layout");
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			reader.ReadList(this, typeof(ExplorerBarLayout));
		}
	}
}
