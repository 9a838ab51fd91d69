namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// Window styles (WS_*) a popup window is made with.
    /// </summary>
    internal enum WindowStyle : uint
    {
        WS_POPUP = 0x80000000,
        WS_VISIBLE = 0x10000000,
        WS_CLIPSIBLINGS = 0x04000000,
        WS_CLIPCHILDREN = 0x02000000
    }

    /// <summary>
    /// Extended window styles (WS_EX_*) a popup window is made with.
    /// </summary>
    internal enum WindowExStyle
    {
        WS_EX_TOPMOST = 0x00000008,
        WS_EX_TOOLWINDOW = 0x00000080
    }
}
