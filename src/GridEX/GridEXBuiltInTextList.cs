using System;
using System.Collections;
using System.ComponentModel;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The texts the grid shows of its own (empty grid, group-by box, record navigator...), which a
	/// program may replace.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GridEXBuiltInTextList : IJanusXmlLayoutsSupport
	{
		private GridEX gridEX;
		private Hashtable texts = new Hashtable();

		internal GridEXBuiltInTextList(GridEX gridEX)
		{
			this.gridEX = gridEX;
		}

		public string this[GridEXBuiltInText text]
		{
			get
			{
				string value = (string)this.texts[text];
				return value == null ? "" : value;
			}
			set
			{
				this.texts[text] = value;
				if (this.gridEX != null)
					this.gridEX.Invalidate();
			}
		}

		public void Reset()
		{
			this.texts.Clear();
		}

		/// <summary>
		/// Whether any text was changed (and so is kept in layouts).
		/// </summary>
		internal bool gsw()
		{
			return this.texts.Count > 0;
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			this.texts.Clear();
			foreach (GridEXBuiltInText text in Enum.GetValues(typeof(GridEXBuiltInText)))
			{
				object value = JanusLayoutReader.GetPropertyValue(reader, text.ToString(), typeof(string), null);
				if (value != null)
					this.texts[text] = value;
			}
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			foreach (DictionaryEntry entry in this.texts)
				writer.AddValue(entry.Key.ToString(), entry.Value);
		}
	}
}
