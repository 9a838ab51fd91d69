namespace Janus.Windows.UI
{
    // A control that paints with a theme of its own (ExplorerBar); no member is called through it.
    public interface ICustomThemeProvider
    {
    }
}
