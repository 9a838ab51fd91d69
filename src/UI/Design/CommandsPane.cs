using System;

namespace Janus.Windows.UI.Design
{
	/// <summary>
	/// The editor pane of the commands of a bar, a context menu or a command: their list and properties; disabled
	/// when the owner's commands may not be changed (Enabled).
	/// </summary>
	internal class CommandsPane : ObjectEditorPane
	{
		internal CommandsPane(Janus.Windows.UI.CommandBars.UICommandManager manager)
		{
		}
	}
}
