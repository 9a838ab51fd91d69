// ExplorerBar.2.cs imports Janus.Windows.UI.Tab; until the tab control is in the build this
// declaration gives that namespace (it declares no type).
namespace Janus.Windows.UI.Tab
{
}
