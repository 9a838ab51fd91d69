using System;
using System.ComponentModel;
using System.Drawing;

namespace Janus.Windows.UI.Design
{
	/// <summary>
	/// A pane of the managers' editor (JNSAO): shows the objects of a command manager or a panel manager.
	/// </summary>
	internal interface IManagerObjectsPane
	{
		Janus.Windows.UI.Dock.UIPanelManager PanelManager { get; set; }

		Janus.Windows.UI.CommandBars.UICommandManager CommandManager { get; set; }

		void Unload();

		bool CommitChanges();

		event EventHandler SelectTab;
	}

	/// <summary>
	/// An editor control that JNSAO shows for the object selected in its tree.
	/// </summary>
	internal interface IObjectEditorPane
	{
		bool CommitChanges();

		void SetSite(ISite site);

		object SelectedObject { get; set; }

		Image ItemImage { set; }

		event EventHandler DisableCancel;

		event EventHandler SelectedObjectChanged;

		event EventHandler RefreshTree;

		event EventHandler DataChanged;
	}
}
