/*
 * Keeps two PanelLayoutInfo objects, one for docked and one for floating panels, and turns them
 * into a stream or reads them back through the Janus layout reader and writer. The LayoutStream
 * getter hands this object to a JanusLayoutWriter under one root entry and returns a new
 * MemoryStream rewound to the start. It returns null when both panel lists are empty. The setter
 * resets both layouts on null, and otherwise gives this object to the reader's DeserializeObject.
 * Deserialize and Serialize move each layout's Panels list under its own entry.
 */
using System;
using System.IO;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Dock.Internal;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock.Internal {
    internal class PanelLayoutStore : IJanusXmlLayoutsSupport {
        private UIPanelManager manager;

        private PanelLayoutInfo dockedLayout;
        private PanelLayoutInfo floatingLayout;

        internal PanelLayoutStore(UIPanelManager manager) {
            this.manager = manager;
            this.dockedLayout = new PanelLayoutInfo(Guid.Empty);
            this.dockedLayout.dockState = PanelDockState.Docked;
            this.floatingLayout = new PanelLayoutInfo(Guid.Empty);
            this.floatingLayout.dockState = PanelDockState.Floating;
        }

        /// <summary>
        /// Any state other than Docked returns the floating layout.
        /// </summary>
        internal PanelLayoutInfo this[PanelDockState state] {
            get {
                if (state == PanelDockState.Docked) {
                    return dockedLayout;
                }
                return floatingLayout;
            }
        }

        internal PanelLayoutInfo DockedLayout {
            get {
                return this.dockedLayout;
            }
        }

        internal PanelLayoutInfo FloatingLayout {
            get {
                return this.floatingLayout;
            }
        }

        /// <summary>
        /// Each get builds a new stream that the caller owns and should dispose.
        /// </summary>
        internal Stream LayoutStream {
            get {
                if (dockedLayout.Panels.Count == 0 && floatingLayout.Panels.Count == 0) {
                    return null;
                }

                PropertyValue propertyValue = new PropertyValue(bm.a("\u001E591\t.;.?"), this);
                JanusLayoutWriter janusLayoutWriter = new JanusLayoutWriter(propertyValue, false);
                MemoryStream result = new MemoryStream();
                janusLayoutWriter.FillStream(result);
                result.Position = 0L;

                return result;
            }
            set {
                // Null restores the same empty pair the constructor creates.
                if (value == null) {
                    this.dockedLayout = new PanelLayoutInfo(Guid.Empty);
                    this.dockedLayout.dockState = PanelDockState.Docked;
                    this.floatingLayout = new PanelLayoutInfo(Guid.Empty);
                    this.floatingLayout.dockState = PanelDockState.Floating;
                } else {
                    JanusLayoutReader janusLayoutReader = JanusLayoutReader.FromStream(value);
                    janusLayoutReader[bm.a("\u001E591\t.;.?")].DeserializeObject(this);
                }
            }
        }

        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection {
            get { return false; }
        }

        /// <summary>
        /// Both layouts are replaced before reading, so an entry missing from the reader leaves an
        /// empty list rather than the previous panels.
        /// </summary>
        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader) {
            this.dockedLayout = new PanelLayoutInfo(Guid.Empty);
            this.dockedLayout.dockState = PanelDockState.Docked;
            this.floatingLayout = new PanelLayoutInfo(Guid.Empty);
            this.floatingLayout.dockState = PanelDockState.Floating;

            PropertyValue dockPanelsValue = reader[bm.a("\u001E591?>\n;4?6)")];
            if (dockPanelsValue != null) {
                dockPanelsValue.DeserializeObject(dockedLayout.Panels);
            }

            dockPanelsValue = reader[bm.a("\u001C65;.34=\n;4?6)")];
            if (dockPanelsValue != null) {
                dockPanelsValue.DeserializeObject(floatingLayout.Panels);
            }
        }

        /// <summary>
        /// Empty lists are not written. When read back, their entries are absent and Deserialize
        /// leaves them empty.
        /// </summary>
        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info) {
            if (dockedLayout.Panels.Count > 0) {
                info.AddValue(bm.a("\u001E591?>\n;4?6)"), dockedLayout.Panels);
            }

            if (floatingLayout.Panels.Count > 0) {
                info.AddValue(bm.a("\u001C65;.34=\n;4?6)"), floatingLayout.Panels);
            }
        }

        #endregion
    }
}
