using System;

namespace Janus.Windows.UI.Design
{
	/// <summary>The editor pane of the built-in texts of a command manager or a panel manager.</summary>
	internal class JNSAL : JNSAT
	{
		private object texts;

		internal JNSAL(Janus.Windows.UI.CommandBars.BuiltInTextList texts)
		{
			this.texts = texts;
		}

		internal JNSAL(Janus.Windows.UI.Dock.BuiltInTextList texts)
		{
			this.texts = texts;
		}

		internal override void ShowObject(object value)
		{
			base.ShowObject(this.texts);
		}
	}
}
