/*
 * Implements a Windows Forms control's licensing, its layout persistence and its host-facing
 * IJanusControl contract. The constructor validates the license before any other setup and then
 * sets control styles for custom, buffered painting. Layouts move in two directions: SaveLayout
 * writes only non-default property values into a JanusLayoutWriter, while LoadLayout,
 * ApplyCurrentLayout and the Deserialize method read a root entry back and deserialize it into the
 * control. The initializing flag, set by BeginInit and cleared by EndInit, decides whether a newly
 * assigned CurrentLayout is applied at once or only attached. The currentLayout, appliedLayout and
 * layouts fields are the state these paths share.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Janus.Windows.ButtonBar.Design;
using Janus.Windows.Common.Layouts;
using Janus.Windows.Common;
using Janus.Windows.ButtonBar.Internal;

namespace Janus.Windows.ButtonBar {
    [Designer(typeof(ButtonBarDesigner))]
    [DefaultProperty("Groups")]
    [DefaultEvent("ItemClick")]
    [LicenseProvider(typeof(ButtonBarLicenseProvider))]
    public partial class ButtonBar : Control, IButtonBarOwner, ISupportInitialize, IJanusXmlLayoutsSupport, IJanusControl {
        public const int AlphaEmpty = -1;

        private IContainer components;
        private System.Windows.Forms.Timer dragTimer;
        internal ScrollButton scrollBackButton;
        private ImageList themeImages;
        private System.Windows.Forms.TextBox editBox;
        internal ScrollButton scrollForwardButton;
        /// <summary>
        /// Holds the License returned by LicenseManager.Validate in ValidateLicense, cast to the
        /// provider's bn type; GetLicenseKind reads it.
        /// </summary>
        private ButtonBarLicenseProvider.bn license;
        /// <summary>
        /// True between BeginInit and the end of EndInit; while it is set, the CurrentLayout setter
        /// attaches a layout without applying it, and ApplyCurrentLayout skips Update and the
        /// LayoutLoad event.
        /// </summary>
        private bool initializing;
        /// <summary>
        /// Serialized by the Serialize method only when it holds entries; EndInit takes the initial
        /// current layout from it.
        /// </summary>
        private ButtonBarLayoutCollection layouts;
        /// <summary>
        /// Set to currentLayout each time ApplyCurrentLayout runs, whichever branch that method
        /// then takes.
        /// </summary>
        private ButtonBarLayout appliedLayout;
        private ButtonBarGroup dragOverGroup;
        private ImageList smallImageList;
        private ScrollLocation scrollLocation;
        private ImageList largeImageList;
        private SolidBrush highlightBrush;
        private Rectangle clientArea;
        private Cursor iv;
        private ButtonBarItem focusedItem;
        private ButtonBarGroupCollection buttonBarGroups;
        private bool mouseDown;
        private bool mouseInside;
        private ButtonBarItem hotItem;
        internal ButtonBarItem pressedItem;
        private ButtonBarItem lastHotItem;
        private ButtonBarGroup jm;
        private ButtonBarGroup jn;
        internal ButtonBarItem ji;
        internal ButtonBarGroup dropGroup;
        private BorderStyle borderStyle;
        private Office2003Painter officePainter;
        private Point dragStartPoint;
        private ButtonBarFormatStyle groupsFormatStyle;
        private ButtonBarFormatStyle itemsFormatStyle;
        private ButtonBarFormatStyle selectedItemFormatStyle;
        private ButtonBarFormatStyle hoverItemFormatStyle;
        private ButtonBarFormatStyle le;

        private ButtonBarStyle buttonBarStyle = ButtonBarStyle.Office2000;
        private bool paintEnabled = true;
        private UnfoldEffect unfoldEffect = UnfoldEffect.Slide;
        private ButtonBarLayout currentLayout = null;
        private bool layoutDirty = false;
        private bool openGroupPending = false;
        private bool capturing = false;
        private bool autoScrolling = false;
        private DragStyle dragStyle = Janus.Windows.ButtonBar.DragStyle.DropLine;
        private bool keepSelection = true;
        internal Rectangle dropLineBounds = Rectangle.Empty;
        private bool groupHeadersVisible = true;
        private bool dragging = false;
        /// <summary>
        /// An image index of -1 means no default index; SaveLayout writes this field and the two
        /// below it only when they differ from -1.
        /// </summary>
        private int defaultGroupImageIndex = -1;
        private int defaultItemSmallImageIndex = -1;
        private int ia = -1;
        private Color dropLineColor = Color.Red;
        private int dropLinePosition = -1;
        private int scrollOffset = 0;
        private int scrollMax = 0;
        private int hotIndex = -1;
        private int pressedIndex = -1;
        private Brush backgroundBrush = null;
        private bool autoScrollUp = false;
        private bool autoScrollDown = false;
        private ToolTip im = null;
        private bool editing = false;
        private bool focusPending = false;
        private bool closingEdit = false;
        private bool showToolTips = true;
        private int editGroupIndex = -1;
        private int editItemIndex = -1;
        private bool allowGroupDrag = true;
        private Point mouseDownPoint = Point.Empty;
        private OwnerDrawnArea ownerDrawnArea = Janus.Windows.ButtonBar.OwnerDrawnArea.None;
        private ThemedArea themedArea = ThemedArea.All;
        private Bitmap backBuffer = null;
        private Bitmap dragImage = null;
        private Rectangle dragRectangle = Rectangle.Empty;
        private Color flatBorderColor = SystemColors.ControlDark;
        private DragMode dragMode = Janus.Windows.ButtonBar.DragMode.Automatic;
        private bool dragCanceled = false;
        private GroupAppearance groupAppearance = Janus.Windows.ButtonBar.GroupAppearance.Light3D;
        private bool animate = true;
        private float defaultBlend = 0;
        /// <summary>
        /// Holds a ButtonBarOrientation that starts as Vertical; SaveLayout writes it only when it
        /// has another value.
        /// </summary>
        private ButtonBarOrientation jw = ButtonBarOrientation.Vertical;
        private Brush jx = null;
        private Brush jy = null;
        private Color jz = Color.Empty;
        private Size ka = Size.Empty;
        private Size largeImageSize = Size.Empty;
        private FramePainter framePainter = new FramePainter();
        private bool ke = false;
        private bool themesInitialized = false;
        private ImageDrawMode backgroundImageDrawMode = Janus.Windows.ButtonBar.ImageDrawMode.Stretched;
        /// <summary>
        /// Starts as Image, while SaveLayout writes selectionArea whenever it is not FullItem, so
        /// this initial value is included in a saved layout.
        /// </summary>
        private SelectionArea selectionArea = Janus.Windows.ButtonBar.SelectionArea.Image;
        private ButtonBarVisualStyleAreas visualStyleAreas = null;
        private VisualStyle kv = Janus.Windows.ButtonBar.VisualStyle.Standard;
        private ItemAppearance itemAppearance = Janus.Windows.ButtonBar.ItemAppearance.PopUp;
        private Color blendColor = SystemColors.Window;
        private ButtonBarFormatStyle groupsBackgroundFormatStyle = null;
        /// <summary>
        /// SaveLayout writes lf whenever it is not 255, so the initial -1 is included in a saved
        /// layout.
        /// </summary>
        private int lf = -1;
        private AlphaMode alphaMode = Janus.Windows.ButtonBar.AlphaMode.Opaque;
        private AlphaMode backColorAlphaMode = Janus.Windows.ButtonBar.AlphaMode.Empty;
        private AlphaMode foreColorAlphaMode = Janus.Windows.ButtonBar.AlphaMode.Empty;

        /// <summary>
        /// ValidateLicense runs first so that a failed validation throws before any component or
        /// painting state is created.
        /// </summary>
        public ButtonBar() {
            this.ValidateLicense();
            this.InitializeComponent();
            this.InitializeButtonBar();
            // Not selectable, so the control itself does not take focus when clicked.
            base.SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
            base.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
            // UserPaint, AllPaintingInWmPaint and DoubleBuffer together make the control paint
            // itself, skip the separate background erase and draw through an off-screen buffer,
            // which avoids flicker; ResizeRedraw above repaints the whole surface on every resize.
            base.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
            base.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            base.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// Delegates to the license object stored by ValidateLicense; because
        /// LicenseManager.Validate throws when no license is granted, a constructed instance has
        /// already been through validation.
        /// </summary>
        internal ButtonBarLicenseProvider.bo GetLicenseKind() {
            return this.license.a();
        }

        internal bool IsInitializing() {
            return this.initializing;
        }

        #region IJanusXmlLayoutsSupport Members

        /// <summary>
        /// A null identifier and IsCollection false describe the control as a single root object to
        /// the layout framework.
        /// </summary>
        string Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.Identifier {
            get { return null; }
        }

        bool Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.IsCollection {
            get { return false; }
        }

        /// <summary>
        /// Update forces any region invalidated by ReadLayout to repaint synchronously, so the
        /// loaded layout is visible at once.
        /// </summary>
        void Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.Deserialize(Janus.Windows.Common.Layouts.JanusLayoutReader info) {
            this.ReadLayout(info);
            base.Update();
        }

        /// <summary>
        /// The layouts collection is written after the control's own properties and only when it is
        /// non-empty, so an empty collection adds no entry.
        /// </summary>
        void Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport.Serialize(Janus.Windows.Common.Layouts.JanusLayoutWriter info) {
            this.SaveLayout(info);
            if (layouts.Count > 0) {
                info.AddValue(global::b.a("\u0016;#5/.)"), layouts);
            }
        }

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Only raises the flag; work that depends on it is deferred until EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit() {
            initializing = true;
        }

        /// <summary>
        /// The guard makes a call without a matching BeginInit do nothing. EndInit takes a layout
        /// from the collection through gkw and attaches it with a(this) without calling
        /// ApplyCurrentLayout. OnLayoutLoad fires before the flag is cleared, so IsInitializing
        /// still returns true inside its handlers.
        /// </summary>
        void ISupportInitialize.EndInit() {
            if (initializing) {
                currentLayout = layouts.gkw();
                if (currentLayout != null) {
                    currentLayout.a(this);
                }

                OnLayoutLoad(EventArgs.Empty);
                initializing = false;
            }
        }

        #endregion

        [Description("Specifies which effect is used when groups are expanded/collapsed.")]
        [DefaultValue(UnfoldEffect.Slide)]
        public UnfoldEffect UnfoldEffect {
            get {
                return this.unfoldEffect;
            }
            // Stores the value without validating it or repainting.
            set {
                this.unfoldEffect = value;
            }
        }

        #region IJanusControl Members

        Control Janus.Windows.Common.IJanusControl.Control {
            get {
                return this;
            }
        }

        /// <summary>
        /// The empty data member and null data source report that the control has no data binding.
        /// </summary>
        string Janus.Windows.Common.IJanusControl.DataMember {
            get {
                return "";
            }
        }

        object Janus.Windows.Common.IJanusControl.DataSource {
            get {
                return null;
            }
        }

        /// <summary>
        /// Matching uses exact type equality, so only these two interface types are accepted; any
        /// other type, including a derived interface, throws NotSupportedException.
        /// </summary>
        object Janus.Windows.Common.IJanusControl.CreateObject(System.Type type) {
            if (type == typeof(IJanusControl)) {
                return new ButtonBar();
            }
            else if (type == typeof(Janus.Windows.Common.IJanusFormatStyle)) {
                return new ButtonBarFormatStyle();
            }
            throw new NotSupportedException();
        }

        bool Janus.Windows.Common.IJanusControl.CanHaveRootFieldOwner {
            get {
                return false;
            }
        }

        /// <summary>
        /// The control has no field owners: the getter returns null, the setter always throws,
        /// FieldOwnersCount is 0, and GetFieldOwner returns null for any index.
        /// </summary>
        Janus.Windows.Common.IJanusFieldOwner Janus.Windows.Common.IJanusControl.RootFieldOwner {
            get {
                return null;
            }
            set {
                throw new NotSupportedException();
            }
        }

        int Janus.Windows.Common.IJanusControl.FieldOwnersCount {
            get {
                return 0;
            }
        }

        Janus.Windows.Common.IJanusFieldOwner Janus.Windows.Common.IJanusControl.GetFieldOwner(int index) {
            return null;
        }

        /// <summary>
        /// Builds a new list on every read, always holding the same five styles in this order;
        /// adding to or removing from the returned list does not change the control.
        /// </summary>
        IList Janus.Windows.Common.IJanusControl.FormatStyles {
            get {
                ArrayList aa = new ArrayList();
                aa.Add(this.GroupsFormatStyle);
                aa.Add(this.HoverGroupFormatStyle);
                aa.Add(this.HoverItemFormatStyle);
                aa.Add(this.ItemsFormatStyle);
                aa.Add(this.SelectedItemFormatStyle);
                return aa;
            }
        }

        Janus.Windows.Common.IJanusLayout Janus.Windows.Common.IJanusControl.GetLayout() {
            return this.GetLayout();
        }

        string Janus.Windows.Common.IJanusControl.GetVersionString() {
            return GetButtonBarVersion();
        }

        /// <summary>
        /// Exposes the small image list as the host's ImageList and the large one as
        /// LargeImageList.
        /// </summary>
        ImageList Janus.Windows.Common.IJanusControl.ImageList {
            get {
                return this.smallImageList;
            }
        }

        ImageList Janus.Windows.Common.IJanusControl.LargeImageList {
            get {
                return this.largeImageList;
            }
        }

        IList Janus.Windows.Common.IJanusControl.Layouts {
            get {
                return this.layouts;
            }
        }

        /// <summary>
        /// Loading and saving items from a stream is not supported; every overload throws
        /// NotSupportedException.
        /// </summary>
        void Janus.Windows.Common.IJanusControl.LoadItems(Stream stream) {
            throw new NotSupportedException();
        }

        void Janus.Windows.Common.IJanusControl.SaveItems(Stream stream) {
            throw new NotSupportedException();
        }

        void Janus.Windows.Common.IJanusControl.LoadItems(Stream stream, bool overWriteFields) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The type test is also false for null, so a null layout throws InvalidOperationException
        /// rather than ArgumentNullException.
        /// </summary>
        void Janus.Windows.Common.IJanusControl.LoadJanusLayout(Janus.Windows.Common.IJanusLayout layout) {
            if (!(layout is ButtonBarLayout))
                throw new InvalidOperationException();

            this.LoadLayout((ButtonBarLayout)layout);
        }

        void Janus.Windows.Common.IJanusControl.LoadLayout(Stream stream) {
            this.LoadLayoutFile(stream);
        }

        void Janus.Windows.Common.IJanusControl.SaveLayout(Stream stream) {
            this.SaveLayoutFile(stream);
        }

        IJanusWatermarkImage Janus.Windows.Common.IJanusControl.WatermarkImage {
            get {
                return null;
            }
        }

        /// <summary>
        /// Exactly these five features are reported as supported; every other feature value returns
        /// false.
        /// </summary>
        bool Janus.Windows.Common.IJanusControl.Supports(Janus.Windows.Common.ControlSupportedFeature feature) {
            switch (feature) {
                case ControlSupportedFeature.Layouts:
                case ControlSupportedFeature.FormatStyles:
                case ControlSupportedFeature.LayoutPersistence:
                case ControlSupportedFeature.ImageList:
                case ControlSupportedFeature.LargeImageList:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// These factories parse a layout through static ButtonBarLayout methods and do not touch
        /// this control's state.
        /// </summary>
        IJanusLayout IJanusControl.CreateLayoutFromStream(Stream stream) {
            return ButtonBarLayout.FromStream(stream);
        }

        IJanusLayout IJanusControl.CreateLayoutFromXMLReader(XmlReader xmlReader) {
            return ButtonBarLayout.FromXMLReader(xmlReader);
        }

        IJanusLayout IJanusControl.CreateLayoutFromXMLString(string xmlString) {
            return ButtonBarLayout.FromXMLString(xmlString);
        }

        Type IJanusControl.PredefinedFormatStyles {
            get {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Gets the version number of the control.
        /// </summary>
        public static string GetButtonBarVersion() {
            // Reads the assembly's version through reflection and formats it with
            // Version.ToString, giving a dotted string of its components.
            return typeof(ButtonBar).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// At runtime, a dedicated LicenseContext is installed under a lock on the LicenseManager
        /// type, and LockContext prevents other code from replacing the context while Validate
        /// runs. The finally block unlocks the context and restores the previous one even when
        /// Validate throws. At design time, the current context is used unchanged. In both paths,
        /// Validate throws when no license is granted, which aborts construction.
        /// </summary>
        private void ValidateLicense() {
            if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
				lock (typeof(LicenseManager)) {
					LicenseContext oldContext = LicenseManager.CurrentContext;
					try {
						LicenseManager.CurrentContext = new Janus.Windows.UI.JNSDD();
						LicenseManager.LockContext(hf);
						license = (ButtonBarLicenseProvider.bn)LicenseManager.Validate(typeof(ButtonBar), this);
					}
					finally {
						LicenseManager.UnlockContext(hf);
						LicenseManager.CurrentContext = oldContext;
					}
				}
			}
			else {
				    license = (ButtonBarLicenseProvider.bn)LicenseManager.Validate(typeof(ButtonBar), this);
			}
        }

        /// <summary>
        /// Returns the live collection; the designer serializes its contents rather than the
        /// reference.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonBarLayoutCollection Layouts {
            get {
                return layouts;
            }
        }

        [Browsable(false), DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ButtonBarLayout CurrentLayout {
            get {
                return currentLayout;
            }

            // The value is rejected when it belongs to another control (gkr) or when its a()
            // returns false. Assigning the same layout again does nothing and raises no events. A
            // handler can cancel the change through CurrentLayoutChanging, which leaves the old
            // layout in place. The old layout is detached and its ph flag cleared before the new
            // one is attached. During initialization the setter returns after attaching, so
            // neither ApplyCurrentLayout nor CurrentLayoutChanged runs.
            set {
                if (value != null && value.gkr() != this) {
                    throw new InvalidOperationException("The current ButtonBarLayout is assigned to another ButtonBar instance.");
                }

                if (value != null && !value.a()) {
                    throw new InvalidOperationException("The value of ButtonBarLayout.AllowEdit property must be true.");
                }

                if (currentLayout != value) {
                    System.ComponentModel.CancelEventArgs ce = new System.ComponentModel.CancelEventArgs(false);
                    OnCurrentLayoutChanging(ce);
                    if (ce.Cancel) {
                        return;
                    }

                    if (currentLayout != null) {
                        currentLayout.a((ButtonBar) null);
                        currentLayout.ph = false;
                    }

                    currentLayout = value;
                    if (currentLayout != null) {
                        currentLayout.a(this);
                    }

                    if (initializing) {
                        return;
                    }

                    ApplyCurrentLayout();
                }
            }
        }

        /// <summary>
        /// Uses the layout returned by gks. When there is none, or its layout string is empty, the
        /// control reads an empty JanusLayoutReader. Otherwise it deserializes the root entry into
        /// the control and, outside initialization, repaints and raises LayoutLoad.
        /// CurrentLayoutChanged fires in both branches, but LayoutLoad fires only in the second.
        /// </summary>
        private void ApplyCurrentLayout() {
            appliedLayout = currentLayout;
            ButtonBarLayout l = null;
            if (currentLayout != null) {
                l = currentLayout.gks();
            }

            if (l == null || l.LayoutString == "") {
                this.ReadLayout(new JanusLayoutReader());
            }
            else {
                JanusLayoutReader info = JanusLayoutReader.FromLayout(l);
                PropertyValue c = info[global::b.a("\u0018/..54\u0018;(")];
                if (c != null) {
                    c.DeserializeObject(this);
                }

                if (!initializing) {
                    base.Update();
                    OnLayoutLoad(EventArgs.Empty);
                }
            }

            OnCurrentLayoutChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Uploads the layout specified by the <paramref name="layout"/> parameter on the control.
        /// </summary>
        /// <param name="layout">The layout to load.</param>
        public void LoadLayout(ButtonBarLayout layout) {
            // An empty LayoutString is treated like null and throws ArgumentNullException. Unlike
            // the CurrentLayout setter, this method leaves currentLayout unchanged, raises no
            // events and does not force a repaint. When the root entry is absent, it silently
            // changes nothing.
            if (layout == null || layout.LayoutString == "") {
                throw new ArgumentNullException();
            }

            if (!layout.a()) {
                throw new InvalidOperationException("The value of ButtonBarLayout.AllowEdit property is false and this value cannot be changed.");
            }

            layout = layout.gks();

            JanusLayoutReader info = JanusLayoutReader.FromLayout(layout);
            PropertyValue pv = info[global::b.a("\u0018/..54\u0018;(")];
            if (pv != null) {
                pv.DeserializeObject(this);
            }
        }

        /// <summary>
        /// Gets the layout of ButtonBar in a <see cref="ButtonBarLayout"/> instance.
        /// </summary>
        /// <returns>The <see cref="ButtonBarLayout"/> instance containing the control layout.</returns>
        public ButtonBarLayout GetLayout() {
            // Creates a new, detached layout on every call and stores the writer's values under
            // the same key literal that LoadLayout and ApplyCurrentLayout read.
            ButtonBarLayout layout = new ButtonBarLayout();
            JanusLayoutWriter info = new JanusLayoutWriter();
            this.SaveLayout(info);
            JanusLayoutWriter.StoreInLayout(global::b.a("\u0018/..54\u0018;("), info, layout);

            return layout;
        }

        /// <summary>
        /// Writes only values that differ from a default, checked through a ShouldSerialize helper
        /// or an inline comparison, so a control with all defaults produces only the entries whose
        /// checks pass. Entries are written in the order of the statements below.
        /// </summary>
        private void SaveLayout(JanusLayoutWriter info) {
            #region Style properties

            // The style areas are written only when their a() returns true.
            if (this.VisualStyleAreas.a()) {
                info.AddValue(global::b.a("\u000C3)/;6\t.#6?\u001B(?;)"), this.VisualStyleAreas);
            }

            // BackColor counts as default only when it equals SystemColors.Control.
            if (this.BackColor != SystemColors.Control) {
                info.AddValue(global::b.a("\u0018;91\u0019565("), BackColor);
            }

            if (ShouldSerializeBlendColor()) {
                info.AddValue(global::b.a("\u00186?4>\u0019565("), blendColor);
            }

            if (ShouldSerializeDropLineColor()) {
                info.AddValue(global::b.a("\u001E(5*\u001634?\u0019565("), dropLineColor);
            }

            if (ShouldSerializeFlatBorderColor()) {
                info.AddValue(global::b.a("\u001C6;.\u00185(>?(\u0019565("), flatBorderColor);
            }

            if (ShouldSerializeGroupsFormatStyle()) {
                info.AddValue(global::b.a("\u001D(5/*)\u001C5(7;.\t.#6?"), groupsFormatStyle);
            }

            if (ShouldSerializeHoverItemFormatStyle()) {
                info.AddValue(global::b.a("\u00125,?(\u0013.?7\u001C5(7;.\t.#6?"), hoverItemFormatStyle);
            }

            if (ShouldSerializeItemsFormatStyle()) {
                info.AddValue(global::b.a("\u0013.?7)\u001C5(7;.\t.#6?"), itemsFormatStyle);
            }

            if (ShouldSerializeGroupsBackgroundFormatStyle()) {
                info.AddValue(global::b.a("\u001D(5/*)\u0018;91=(5/4>\u001C5(7;.\t.#6?"), groupsBackgroundFormatStyle);
            }

            if (ShouldSerializeLargeImageSize()) {
                info.AddValue(global::b.a("\u0016;(=?\u00137;=?\t3 ?"), largeImageSize);
            }

            if (ShouldSerializeSelectedItemFormatStyle()) {
                info.AddValue(global::b.a("\t?6?9.?>\u0013.?7\u001C5(7;.\t.#6?"), selectedItemFormatStyle);
            }

            if (ShouldSerializeSmallImageSize()) {
                info.AddValue(global::b.a("\t7;66\u00137;=?\t3 ?"), ka);
            }

            // allowGroupDrag defaults to true, so only false is written; keepSelection and
            // showToolTips below follow the same rule.
            if (!this.allowGroupDrag) {
                info.AddValue(global::b.a("\u001B665-\u001E(;=\u001D(5/*)"), allowGroupDrag);
            }

            if (this.lf != 255) {
                info.AddValue(global::b.a("\u001B6*2;"), lf);
            }

            if (this.alphaMode != Janus.Windows.ButtonBar.AlphaMode.Opaque) {
                info.AddValue(global::b.a("\u001B6*2;\u00175>?"), alphaMode);
            }

            if (backColorAlphaMode != Janus.Windows.ButtonBar.AlphaMode.Empty) {
                info.AddValue(global::b.a("\u0018;91\u0019565(\u001B6*2;\u00175>?"), backColorAlphaMode);
            }

            if (this.BackgroundImage != null) {
                info.AddValue(global::b.a("\u0018;91=(5/4>\u00137;=?"), BackgroundImage);
            }

            if (this.backgroundImageDrawMode != Janus.Windows.ButtonBar.ImageDrawMode.Stretched) {
                info.AddValue(global::b.a("\u0018;91=(5/4>\u00137;=?\u001E(;-\u00175>?"), backgroundImageDrawMode);
            }

            // default(BorderStyle) is the zero value, BorderStyle.None, so any border style other
            // than None is written; the ScrollLocation check below likewise compares against that
            // enum's zero value.
            if (this.borderStyle != default(BorderStyle)) {
                info.AddValue(global::b.a("\u00185(>?(\t.#6?"), borderStyle);
            }

            if (this.defaultBlend != 0) {
                info.AddValue(global::b.a("\u001E?<;/6.\u00186?4>"), defaultBlend);
            }

            if (this.defaultGroupImageIndex != -1) {
                info.AddValue(global::b.a("\u001E?<;/6.\u001D(5/*\u00137;=?\u00134>?\""), defaultGroupImageIndex);
            }

            if (this.ia != -1) {
                info.AddValue(global::b.a("\u001E?<;/6.\u0013.?7\u0016;(=?\u00137;=?\u00134>?\""), ia);
            }

            if (this.defaultItemSmallImageIndex != -1) {
                info.AddValue(global::b.a("\u001E?<;/6.\u0013.?7\t7;66\u00137;=?\u00134>?\""), defaultItemSmallImageIndex);
            }

            if (this.DragMode != Janus.Windows.ButtonBar.DragMode.Automatic) {
                info.AddValue(global::b.a("\u001E(;=\u00175>?"), dragMode);
            }

            if (dragStyle != Janus.Windows.ButtonBar.DragStyle.DropLine) {
                info.AddValue(global::b.a("\u001E(;=\t.#6?"), dragStyle);
            }

            // Font does not overload the != operator, so this compares references; any Font
            // instance other than Control.DefaultFont is written, even one with identical
            // settings.
            if (this.Font != Control.DefaultFont) {
                info.AddValue(global::b.a("\u001C54."), Font);
            }

            if (this.foreColorAlphaMode != Janus.Windows.ButtonBar.AlphaMode.Empty) {
                info.AddValue(global::b.a("\u001C5(?\u0019565(\u001B6*2;\u00175>?"), foreColorAlphaMode);
            }

            if (this.groupAppearance != Janus.Windows.ButtonBar.GroupAppearance.Light3D) {
                info.AddValue(global::b.a("\u001D(5/*\u001B**?;(;49?"), groupAppearance);
            }

            // The groups collection is written only when it holds at least one group.
            if (this.buttonBarGroups.Count > 0) {
                info.AddValue(global::b.a("\u001D(5/*)"), buttonBarGroups);
            }

            if (!this.groupHeadersVisible) {
                info.AddValue(global::b.a("\u0012?;>?(\u001D(5/*\u000C3)386?"), groupHeadersVisible);
            }

            if (this.itemAppearance != Janus.Windows.ButtonBar.ItemAppearance.PopUp) {
                info.AddValue(global::b.a("\u0013.?7\u001B**?;(;49?"), itemAppearance);
            }

            if (!this.keepSelection) {
                info.AddValue(global::b.a("\u0011??*\t?6?9.354"), keepSelection);
            }

            if (this.jw != ButtonBarOrientation.Vertical) {
                info.AddValue(global::b.a("\u0015(3?4.;.354"), jw);
            }

            if (this.ownerDrawnArea != Janus.Windows.ButtonBar.OwnerDrawnArea.None) {
                info.AddValue(global::b.a("\u0015-4?(\u001E(;-4\u001B(?;"), ownerDrawnArea);
            }

            if (this.scrollLocation != default(ScrollLocation)) {
                info.AddValue(global::b.a("\t9(566\u001659;.354"), scrollLocation);
            }

            if (this.selectionArea != Janus.Windows.ButtonBar.SelectionArea.FullItem) {
                info.AddValue(global::b.a("\t?6?9.354\u001B(?;"), selectionArea);
            }

            // ke is written only when true.
            if (this.ke) {
                info.AddValue(global::b.a("\t2;>5-\u00154\u00125,?("), ke);
            }

            if (!this.showToolTips) {
                info.AddValue(global::b.a("\t25-\u000E556\u000E3*)"), showToolTips);
            }

            if (themedArea != ThemedArea.All) {
                info.AddValue(global::b.a("\u000E2?7?>\u001B(?;)"), themedArea);
            }

            // The VisualStyle property is compared with Standard, while the value written is the
            // field kv.
            if (this.VisualStyle != Janus.Windows.ButtonBar.VisualStyle.Standard) {
                info.AddValue(global::b.a("\u000C3)/;6\t.#6?"), kv);
            }

            #endregion
        }

        /// <summary>
        /// Reset runs first so that properties missing from the stored entry return to their
        /// defaults instead of keeping values from an earlier layout.
        /// </summary>
        private void LoadLayout(JanusLayoutReader info, string key, ButtonBarFormatStyle style) {
            style.Reset();
            info.DeserializeObject(key, style);
        }
    }
}
