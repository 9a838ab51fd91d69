using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// The texts the panels show of their own (button tooltips); each can be replaced, and the
	/// replaced ones round-trip through BuiltInTextsData.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class BuiltInTextList : IJanusXmlLayoutsSupport
	{
		private UIPanelManager manager;

		private Hashtable texts;

		internal BuiltInTextList(UIPanelManager manager)
		{
			this.manager = manager;
			this.texts = new Hashtable();
		}

		private static string GetDefault(PanelsBuiltInText key)
		{
			switch (key)
			{
			case PanelsBuiltInText.ClosePanelToolTip:
				return "Close";
			case PanelsBuiltInText.AutoHidePanelToolTip:
				return "Auto Hide";
			case PanelsBuiltInText.TaskPaneSelectorToolTip:
				return "Other Panels";
			}
			return string.Empty;
		}

		public string this[PanelsBuiltInText key]
		{
			get
			{
				string text = (string)this.texts[key];
				if (text == null)
				{
					return GetDefault(key);
				}
				return text;
			}
			set
			{
				if (value == null || value == GetDefault(key))
				{
					this.texts.Remove(key);
				}
				else
				{
					this.texts[key] = value;
				}
			}
		}

		/// <summary>
		/// True when some text was replaced.
		/// </summary>
		internal bool gyv()
		{
			return this.texts.Count > 0;
		}

		public void Reset()
		{
			this.texts.Clear();
		}

		/// <summary>
		/// The replaced texts as "Key=Text" lines.
		/// </summary>
		internal string b()
		{
			StringBuilder builder = new StringBuilder();
			foreach (PanelsBuiltInText key in Enum.GetValues(typeof(PanelsBuiltInText)))
			{
				string text = (string)this.texts[key];
				if (text != null)
				{
					builder.Append(key.ToString()).Append('=').Append(text.Replace("\n", " ")).Append('\n');
				}
			}
			return builder.ToString();
		}

		internal void a(string data)
		{
			this.texts.Clear();
			if (data == null)
			{
				return;
			}
			foreach (string line in data.Split('\n'))
			{
				int i = line.IndexOf('=');
				if (i <= 0)
				{
					continue;
				}
				try
				{
					PanelsBuiltInText key = (PanelsBuiltInText)Enum.Parse(typeof(PanelsBuiltInText), line.Substring(0, i));
					this.texts[key] = line.Substring(i + 1);
				}
				catch (ArgumentException)
				{
				}
			}
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			get
			{
				return null;
			}
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get
			{
				return false;
			}
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			this.a((string)JanusLayoutReader.GetPropertyValue(reader, "Data", typeof(string), string.Empty));
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			writer.AddValue("Data", this.b());
		}
	}
}
