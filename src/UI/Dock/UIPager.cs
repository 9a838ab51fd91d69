using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Janus.Windows.UI.Design;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// A control that holds one child control, picked at design time through ControlEditor.
	/// </summary>
	public class UIPager : Control
	{
		private Control childControl;

		[Editor(typeof(ControlEditor), typeof(UITypeEditor)), DefaultValue(null)]
		public Control ChildControl
		{
			get
			{
				return this.childControl;
			}
			set
			{
				if (this.childControl == value)
				{
					return;
				}
				this.childControl = value;
				if (value != null)
				{
					value.Parent = this;
					value.Location = Point.Empty;
				}
			}
		}
	}
}
