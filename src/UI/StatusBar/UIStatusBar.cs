using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Janus.Windows.UI.Design;

namespace Janus.Windows.UI.StatusBar
{
	/// <summary>
	/// A status bar whose panels may each show a control of the form, picked at design time through
	/// StatusControlEditor.
	/// </summary>
	public class UIStatusBar : Control
	{
		private UIStatusBarPanelCollection panels;

		public UIStatusBar()
		{
			this.panels = new UIStatusBarPanelCollection(this);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIStatusBarPanelCollection Panels
		{
			get
			{
				return this.panels;
			}
		}
	}

	public class UIStatusBarPanelCollection : CollectionBase
	{
		/// <summary>
		/// The status bar that owns the panels.
		/// </summary>
		internal UIStatusBar fzo;

		internal UIStatusBarPanelCollection(UIStatusBar owner)
		{
			this.fzo = owner;
		}

		public int Add(UIStatusBarPanel panel)
		{
			panel.fzn = this;
			return this.List.Add(panel);
		}
	}

	[TypeConverter(typeof(UIStatusBarPanelConverter))]
	public class UIStatusBarPanel
	{
		/// <summary>
		/// The collection the panel is in; null until it is added.
		/// </summary>
		internal UIStatusBarPanelCollection fzn;

		private Control control;

		[Editor(typeof(StatusControlEditor), typeof(UITypeEditor)), DefaultValue(null)]
		public Control Control
		{
			get
			{
				return this.control;
			}
			set
			{
				this.control = value;
			}
		}
	}
}
