using System;

namespace Janus.Windows.CalendarCombo
{
	public delegate void ParseEventHandler(object sender, ParseEventArgs e);

	/// <summary>
	/// Carries the text being committed with the date and null state read from it. A handler may
	/// change Value and IsNullDate; the control applies what they hold afterwards.
	/// </summary>
	public class ParseEventArgs : EventArgs
	{
		private string text;
		private DateTime value;
		private bool isNullDate;

		public ParseEventArgs(string text, DateTime value, bool isNullDate)
		{
			this.text = text;
			this.value = value;
			this.isNullDate = isNullDate;
		}

		public string Text
		{
			get { return this.text; }
		}

		public DateTime Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public bool IsNullDate
		{
			get { return this.isNullDate; }
			set { this.isNullDate = value; }
		}
	}
}
