namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The grid's localizable texts. The name stands for its text, as the hidden-string
	/// stand-ins do.
	/// </summary>
	internal static class GridEXLocalize
	{
		internal static string Text(string name)
		{
			return name;
		}
	}
}
