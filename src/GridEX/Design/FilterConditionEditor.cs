using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace Janus.Windows.GridEX.Design
{
	internal class FilterConditionEditor : UITypeEditor
	{
	}
}
