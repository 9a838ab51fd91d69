using System;
using System.Collections;
using System.Globalization;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// The context menus of a UICommandManager.
	/// </summary>
	public class UIContextMenuCollection : CollectionBase
	{
		private UICommandManager commandManager;

		internal UIContextMenuCollection(UICommandManager commandManager)
		{
			this.commandManager = commandManager;
		}

		public UIContextMenu this[int index]
		{
			get { return (UIContextMenu)List[index]; }
		}

		public void Add(UIContextMenu contextMenu)
		{
			if (List.Contains(contextMenu))
				return;
			// The menu's CommandManager setter calls Add, so the field is set here.
			contextMenu.commandManager = commandManager;
			List.Add(contextMenu);
		}

		public void Remove(UIContextMenu contextMenu)
		{
			List.Remove(contextMenu);
		}

		public bool Contains(UIContextMenu contextMenu)
		{
			return List.Contains(contextMenu);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			UpdateIndexes();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((UIContextMenu)value).currentItemIndex = -1;
			UpdateIndexes();
		}

		private void UpdateIndexes()
		{
			for (int i = 0; i < Count; i++)
				this[i].currentItemIndex = i;
		}
	}

	/// <summary>
	/// The command categories of a UICommandManager.
	/// </summary>
	public class UICommandCategoryCollection : CollectionBase
	{
		public UICommandCategory this[int index]
		{
			get { return (UICommandCategory)List[index]; }
		}

		public void Add(UICommandCategory category)
		{
			List.Add(category);
		}

		public void Remove(UICommandCategory category)
		{
			List.Remove(category);
		}
	}

	/// <summary>
	/// The texts the command bars show for their built-in elements.
	/// </summary>
	public class BuiltInTextList
	{
		private string[] texts = new string[Enum.GetValues(typeof(CommandsBuiltInText)).Length];

		public BuiltInTextList()
		{
			texts[(int)CommandsBuiltInText.ExpandToolTipText] = "Expand";
		}

		public string this[CommandsBuiltInText text]
		{
			get { return texts[(int)text]; }
			set { texts[(int)text] = value; }
		}
	}
}
