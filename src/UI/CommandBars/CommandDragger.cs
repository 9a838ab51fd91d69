using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// A drag of a command out of a menu or bar while the commands are being customized.
	/// </summary>
	internal class CommandDragger
	{
		private UICommandManager manager;
		private UICommand command;
		private UICommandCollection source;
		private Rectangle bounds;

		internal CommandDragger(UICommandManager manager, UICommand command, UICommandCollection source, Rectangle bounds)
		{
			this.manager = manager;
			this.command = command;
			this.source = source;
			this.bounds = bounds;
		}

		/// <summary>
		/// Starts the drag: the command moves to where it is dropped, or leaves its collection when dropped elsewhere.
		/// </summary>
		internal void StartDrag()
		{
			Form form = manager == null ? null : manager.GetParentForm();
			if (form == null)
				return;
			DragDropEffects effect = form.DoDragDrop(command, DragDropEffects.Move | DragDropEffects.Copy);
			if (effect == DragDropEffects.None && !bounds.Contains(Cursor.Position) && source.Contains(command))
				source.Remove(command);
		}
	}
}
