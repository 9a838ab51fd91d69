namespace Janus.Windows.EditControls
{
    /// <summary>
    /// Names of the window classes whose theme the edit controls draw with.
    /// </summary>
    internal static class StringConstants
    {
        internal const string VisualStyleRadio = "Button";
    }
}
