namespace Janus.Windows.UI.Tab
{
    /// <summary>
    /// Left and Right give a vertical strip, with the tab text turned.
    /// </summary>
    public enum TabStripAlignment
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public enum TabVisualStyle
    {
        Standard,
        Office2003
    }
}
