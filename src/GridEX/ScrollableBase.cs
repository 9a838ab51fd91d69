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
	public class ScrollableBase : Control
	{
		protected internal virtual void OnScrollBarScroll(int scrollCode)
		{
		}

		protected virtual void OnClientResize()
		{
		}

		protected internal virtual void OnNavigatorButtonClick(int button)
		{
		}

		protected internal virtual void OnNavigatorMoveToRow(int row)
		{
		}

		protected virtual void OnThemedAreasChanged()
		{
		}

		protected virtual void OnVisualStyleAreaChanged()
		{
		}

		protected virtual ImageList GetControlImageList()
		{
			return null;
		}
	}
}
