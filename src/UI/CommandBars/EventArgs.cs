using System;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Provides data for the events of a UICommand.
	/// </summary>
	public class CommandEventArgs : EventArgs
	{
		private UICommand command;

		public CommandEventArgs(UICommand command)
		{
			this.command = command;
		}

		/// <summary>
		/// Gets the command that raised the event.
		/// </summary>
		public UICommand Command
		{
			get { return command; }
		}
	}

	/// <summary>
	/// Represents the method that handles the events of a UICommand.
	/// </summary>
	public delegate void CommandEventHandler(object sender, CommandEventArgs e);

	/// <summary>
	/// Provides data for a command added to or removed from a collection.
	/// </summary>
	internal class CommandCollectionChangedEventArgs : EventArgs
	{
		internal UICommand Command;
		internal UICommand ParentCommand;

		internal CommandCollectionChangedEventArgs(UICommand command, UICommand parentCommand)
		{
			Command = command;
			ParentCommand = parentCommand;
		}
	}

	internal delegate void CommandCollectionChangedEventHandler(object sender, CommandCollectionChangedEventArgs e);
}
