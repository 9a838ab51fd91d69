using System;
using System.Collections;
using System.ComponentModel;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The layouts kept by a grid; the one marked current (czr) is the grid's CurrentLayout.
	/// </summary>
	public class GridEXLayoutCollection : CollectionBase, IJanusXmlLayoutsSupport
	{
		internal GridEX gridEX;

		internal GridEXLayoutCollection(GridEX gridEX)
		{
			this.gridEX = gridEX;
		}

		public GridEXLayout this[int index]
		{
			get { return (GridEXLayout)InnerList[index]; }
		}

		public GridEXLayout this[string key]
		{
			get
			{
				foreach (GridEXLayout layout in InnerList)
				{
					if (string.Compare(layout.Key, key, true) == 0)
						return layout;
				}
				return null;
			}
		}

		public int Add(GridEXLayout layout)
		{
			// The layout gets its collection and grid before it is stored.
			layout.collection = this;
			layout.a(this.gridEX);
			return InnerList.Add(layout);
		}

		public void Remove(GridEXLayout layout)
		{
			InnerList.Remove(layout);
			layout.collection = null;
		}

		/// <summary>
		/// The layout marked current, or null.
		/// </summary>
		public GridEXLayout GetCurrentLayout()
		{
			foreach (GridEXLayout layout in InnerList)
			{
				// When several layouts are marked, the first one in the list wins.
				if (layout.czr)
					return layout;
			}
			return null;
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return true; }
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// Loading replaces every layout. Entries are read as Layout0, Layout1 and so on, and
			// reading stops at the first missing number. A missing Key or LayoutString reads as
			// empty, and a missing IsCurrent reads as false.
			this.Clear();
			int i = 0;
			PropertyValue value = reader["Layout" + i];
			while (value != null)
			{
				JanusLayoutReader item = value.GetLayoutReader();
				GridEXLayout layout = new GridEXLayout();
				layout.Key = (string)JanusLayoutReader.GetPropertyValue(item, "Key", typeof(string), "");
				layout.LayoutString = (string)JanusLayoutReader.GetPropertyValue(item, "LayoutString", typeof(string), "");
				layout.czr = (bool)JanusLayoutReader.GetPropertyValue(item, "IsCurrent", typeof(bool), false);
				this.Add(layout);
				i++;
				value = reader["Layout" + i];
			}
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			// This writes the same names Deserialize reads, numbered from 0 with no gaps in list
			// order. It also keeps the current mark, so GetCurrentLayout finds the same layout
			// after loading.
			int i = 0;
			foreach (GridEXLayout layout in InnerList)
			{
				JanusLayoutWriter item = new JanusLayoutWriter();
				item.AddValue("Key", layout.Key);
				item.AddValue("LayoutString", layout.LayoutString);
				item.AddValue("IsCurrent", layout.czr);
				writer.AddValue("Layout" + i, new RawXML(item.ToString()));
				i++;
			}
		}
	}
}
