using System;

namespace Janus.Windows.UI.Design
{
	/// <summary>The editor pane of the built-in texts of a command manager or a panel manager.</summary>
	internal class BuiltInTextsPane : ObjectEditorPane
	{
		private object texts;

		internal BuiltInTextsPane(Janus.Windows.UI.CommandBars.BuiltInTextList texts)
		{
			this.texts = texts;
		}

		internal BuiltInTextsPane(Janus.Windows.UI.Dock.BuiltInTextList texts)
		{
			this.texts = texts;
		}

		internal override void ShowObject(object value)
		{
			base.ShowObject(this.texts);
		}
	}
}
