namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Names of the elements a UICommandBarsLayout is saved under.
	/// </summary>
	internal static class LayoutKey
	{
		internal const string JanusLayout = "JanusLayout";
		internal const string Key = "Key";
		internal const string Description = "Description";
		internal const string Tag = "Tag";
		internal const string TagType = "TagType";
		internal const string CustomProperties = "CustomProperties";
		internal const string LayoutReferences = "LayoutReferences";
		internal const string ChildLayouts = "ChildLayouts";
		internal const string IsCurrentLayout = "IsCurrentLayout";
		internal const string CommandBarsLayout = "CommandBarsLayout";
	}
}

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Names of the elements the categories and layout collections are saved under.
	/// </summary>
	internal static class Key
	{
		internal const string Layout = "Layout";
		internal const string Name = "Name";
		internal const string Tag = "Tag";
		internal const string TagType = "TagType";
	}
}
