namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// Theme checks. The visual-styles library (uxtheme) does not exist under Mono, so every check
    /// answers "no theme", as Windows does with themes off, and the classic drawing paths run.
    /// </summary>
    internal static class ThemeHelper
    {
        /// <summary>
        /// Whether themes are active for the application.
        /// </summary>
        internal static bool a()
        {
            return false;
        }

        /// <summary>
        /// Whether the system can draw the drop shadow window under popups.
        /// </summary>
        internal static bool b()
        {
            return false;
        }

        /// <summary>
        /// Whether themed drawing applies: the native theme, or its Office 2003 colour scheme
        /// when office2003 is true. Both come from the theme, so neither applies without one.
        /// </summary>
        internal static bool b(bool office2003)
        {
            return a();
        }

        /// <summary>
        /// Whether themed tooltips are available.
        /// </summary>
        internal static bool c()
        {
            return false;
        }
    }
}
