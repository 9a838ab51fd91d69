/*
 * Field bag for a panel drop: dock state and style, target panel, group style, bounds, index, an
 * in-group flag, a preview rectangle and a validity flag. A new instance starts valid and Docked,
 * with an empty preview.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock.Internal {
    public class PanelDropInfo {
        internal PanelDockState dockState;
        internal UIPanelBase targetPanel;
        internal Rectangle bounds;
        internal PanelDockStyle dockStyle;
        internal PanelGroupStyle groupStyle;
        internal int index;
        internal bool dropInGroup;

        internal Rectangle previewBounds;
        internal bool isValid;

        internal PanelDropInfo() {
            this.previewBounds = Rectangle.Empty;
            this.dockState = PanelDockState.Docked;
            this.isValid = true;
        }
    }
}
