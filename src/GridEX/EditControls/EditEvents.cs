using System;
using System.ComponentModel;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// Tells that a drop-down of an editor closed, and whether it was cancelled.
	/// </summary>
	internal class EditorDropDownHideEventArgs : EventArgs
	{
		private readonly bool cancelled;

		internal EditorDropDownHideEventArgs(bool cancelled)
		{
			this.cancelled = cancelled;
		}

		internal bool IsCancelled()
		{
			return this.cancelled;
		}
	}

	/// <summary>
	/// The text of an editor that is about to be validated; Cancel keeps the editor on it.
	/// </summary>
	internal class ValidateStringEventArgs : CancelEventArgs
	{
		private readonly string text;

		internal ValidateStringEventArgs(string text)
		{
			this.text = text;
		}

		internal string Text
		{
			get
			{
				return this.text;
			}
		}
	}

	internal delegate void ValidateStringEventHandler(object sender, ValidateStringEventArgs e);
}
