using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Implemented by the objects that own a UICommandCollection (the manager, bars, commands and context menus);
	/// the collection hands the events of its commands on to its owner.
	/// </summary>
	internal interface ICommandCollectionOwner
	{
		UICommandManager GetCommandManager();

		bool IsInitializing { get; }

		ISite OwnerSite { get; }

		ImageList GetImageList(bool smallIcons, UICommand cmd);

		void OnInvalidateCommand();

		void OnCommandAdded(CommandCollectionChangedEventArgs e);

		void OnCommandRemoved(CommandCollectionChangedEventArgs e);

		void OnCommandClicked(CommandEventArgs e);

		void OnCommandHover(CommandEventArgs e);

		void OnCommandMouseLeave(CommandEventArgs e);

		void OnCommandPopUp(CommandEventArgs e);

		void OnCommandCloseUp(CommandEventArgs e);

		void OnCommandExpanded(CommandEventArgs e);

		void OnCommandCollapsed(CommandEventArgs e);

		void OnCommandControlValueChanged(CommandEventArgs e);
	}

	/// <summary>
	/// Implemented by the owners of a UICommandBarCollection (the manager and the rows of a rebar).
	/// </summary>
	internal interface ICommandBarOwner
	{
		UICommandManager GetCommandManagerOwner();

		bool IsInitializing { get; }

		void OnBarAdded(UICommandBar commandBar);

		void OnBarRemoved(UICommandBar commandBar);

		void Invalidate();
	}

	/// <summary>
	/// Implemented by the objects a popup menu opens from (bars, context menus and other popups).
	/// </summary>
	internal interface IContextMenuEditor
	{
		Form FindForm { get; }

		Font Font { get; }

		Point MousePoint { get; set; }

		bool ShowToolTips { get; }

		bool CanUseThemes { get; }

		UICommandManager CommandManagerOwner { get; }

		bool UseSmallImages { get; }

		UICommandCollection Commands { get; }

		Size LargeImageSize { get; }

		Size SmallImageSize { get; }

		VisualStyle RealStyle { get; }

		DropDownAnimation RealAnimation { get; }

		ImageList ImageList(UICommand cmd);

		UICommand SelectedCommand { get; set; }

		UIContextMenuPopup ChildMenu { get; set; }

		bool ShowInfrequentItems { get; set; }
	}

	/// <summary>
	/// Implemented by the controls that lay out command items (bars and popups).
	/// </summary>
	internal interface ICommandItemsOwner
	{
		Control Control { get; }

		ItemCollection LayoutItems { get; }

		UICommand SelectedCommand { get; set; }
	}
}
