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
	/// The instance state of the grid (the field map of the other GridEX files), its constructor and
	/// the layout entry points of IJanusXmlLayoutsSupport.
	/// </summary>
	public partial class GridEX
	{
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
			LoadSetting(reader, PersistenceMode.All);
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			storeSetting(writer);
			writer.AddValue("layouts", cgm);
		}
	}
}
