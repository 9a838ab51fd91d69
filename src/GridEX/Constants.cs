namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Texts the collections use as values and layout key prefixes.
	/// </summary>
	internal static class Objects
	{
		internal const string Empty = "";

		/// <summary>
		/// The prefix of a stored filter's tag keys in layouts (its tag's type is kept under
		/// Key + "Type").
		/// </summary>
		internal const string Key = "Tag";
	}

	internal static class Strings
	{
		/// <summary>
		/// The prefix of a format condition's key in layouts (numbered from 0).
		/// </summary>
		internal const string Format = "FormatCondition";
	}
}
