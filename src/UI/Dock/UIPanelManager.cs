/*
 * Coordinates dockable panels, panel groups, auto-hide strips and tabbed MDI for one container
 * control, and keeps them in line with a stored layout. Panels form a tree in Panels, and
 * PanelLayoutStore (panelInfo) holds a docked and a floating PanelLayoutInfo tree. K(),
 * EndPanelInfo and ReadPanels rebuild the live panels from those trees through RestorePanels,
 * BuildPanel and RemoveRedundantGroups, then reorder the container's children with
 * ArrangeControls. Colors come from a painter picked by visual style and theming, combined with
 * the user's format styles. Drag and drop runs through a PanelDrag, GetDropInfo and ApplyDrop, and
 * persistence goes through layout readers and writers. Container layout is held off by a nesting
 * counter (y / a(bool)) and by the foz flag, and BeginInit/EndInit defers most work until D().
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Design;
using Janus.Windows.UI.Dock.Internal;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Dock
{
	[DesignerSerializer("Janus.Windows.UI.Design.PanelManagerSerializer", typeof(CodeDomSerializer)), Designer(typeof(UIPanelManagerDesigner)), LicenseProvider(typeof(UIBarsLicenseProvider)), ToolboxItem(true)]
	public partial class UIPanelManager : Component, ISupportInitialize, IFormatStyleOwner, IJanusControl, IJanusXmlLayoutsSupport, IPanelOwner
	{
		/// <summary>
		/// Key passed to both LicenseManager.LockContext and UnlockContext in ValidateLicense;
		/// unlocking needs the identical object, so both calls must use this one static instance.
		/// </summary>
		private static readonly object LicenseContextKey = new object();

		/// <summary>
		/// Keys into Component.Events. Each event's add, remove and On... raiser must use the same
		/// static instance, because handlers are looked up by reference and not by value.
		/// </summary>
		private static readonly object EventMdiTabGroupDestroyed = new object();

		private static readonly object EventMdiTabGroupCreated = new object();

		private static readonly object EventMdiTabCreated = new object();

		private static readonly object EventRestoreMdiChildForm = new object();

		private static readonly object EventMdiTabInitialize = new object();
		private static readonly object EventMdiTabMouseDown = new object();
		private static readonly object EventMdiTabClosing = new object();
		private static readonly object EventMdiTabClosed = new object();
		private static readonly object EventMdiTabMouseUp = new object();
		private static readonly object EventMdiTabClick = new object();
		private static readonly object EventMdiTabDoubleClick = new object();
		private static readonly object EventLayoutLoad = new object();
		private static readonly object EventCurrentLayoutChanged = new object();
		private static readonly object EventCurrentLayoutChanging = new object();
		private static readonly object EventContainerControlChanged = new object();
		private static readonly object EventSystemColorsChanged = new object();
		private static readonly object EventVisualStyleChanged = new object();
		private static readonly object EventUseThemesChanged = new object();
		private static readonly object EventGroupSelectedPanelChanging = new object();
		private static readonly object EventGroupSelectedPanelChanged = new object();
		private static readonly object EventPanelDrop = new object();
		private static readonly object EventDraggingPanel = new object();
		private static readonly object EventPanelStartDrag = new object();
		private static readonly object EventPanelClosedChanging = new object();
		private static readonly object EventPanelDockStyleChanged = new object();
		private static readonly object EventPanelDockStateChanged = new object();
		private static readonly object EventPanelClosedChanged = new object();
		private static readonly object EventPanelActivated = new object();
		private static readonly object EventPanelDeactivate = new object();
		private static readonly object EventPanelAutoHideChanging = new object();
		private static readonly object EventPanelAutoHideChanged = new object();

		private static readonly object EventPanelAutoHideActiveChanged = new object();

		/// <summary>
		/// Layout chosen through CurrentLayout. While it is current its Manager points at this
		/// manager, and that link is cleared when another layout or null replaces it.
		/// </summary>
		private UIPanelLayout currentLayout = null;

		private UIBarsLicenseProvider.db license;

		/// <summary>
		/// Live layout store with separate docked and floating PanelLayoutInfo trees, indexed by
		/// PanelDockState. RestorePanels rebuilds the panel hierarchy from it, and ReadPanels and
		/// EndPanelInfo replace it as a whole.
		/// </summary>
		private PanelLayoutStore panelInfo;

		private bool allowPanelDrop;

		private bool allowPanelDrag;

		private bool allowPanelResize;

		private UIPanelCollection panels;

		private bool useThemes;

		private UIFormatStyle tabStripFormatStyle;

		private PanelPadding panelPadding;

		private UIAutoHideStrip autoHideLeftStrip;

		private UIAutoHideStrip autoHideRightStrip;

		private UIAutoHideStrip autoHideTopStrip;

		private UIAutoHideStrip autoHideBottomStrip;

		private PanelVisualStyle visualStyle;

		private PanelPainter colorScheme;

		private TabGroupStyle defaultTabGroupStyle;

		private ImageList imageList;

		private ImageList largeImageList;

		private TabbedMdiSettings tabbedMdiSettings;

		private PanelDrag panelDrag;

		/// <summary>
		/// Container display area minus every visible docked child that is not a panel, such as the
		/// auto-hide strips. UpdateDockAreas recomputes it, and outer-edge drops and auto-hide
		/// pop-up bounds measure against it.
		/// </summary>
		private Rectangle panelArea;

		/// <summary>
		/// Same as panelArea but also minus visible docked panels, so it is the space left inside
		/// them; inner-edge drops and half-size drop extents measure against it.
		/// </summary>
		private Rectangle dockArea;

		private int splitterSize;

		private Control containerControl;

		private DefaultPanelSettings defaultPanelSettings;

		private Color backColorAutoHideStrip;

		private Color backColorGradientAutoHideStrip;

		private Color backColorSplitter;

		private PanelPainter mdiColorScheme;

		/// <summary>
		/// Depth of nested y() / a(bool) pairs. Only the step from 0 to 1 suspends the container's
		/// layout and only the return to 0 resumes it, so every y() must be matched by exactly one
		/// a(bool).
		/// </summary>
		private int layoutSuspendCount;

		/// <summary>
		/// Read by the IJanusXmlLayoutsSupport.Serialize implementation to decide which sections to
		/// write. SaveLayoutFile sets it for one save and puts PanelLayout back in its finally
		/// block.
		/// </summary>
		private PersistMode persistMode = PersistMode.PanelLayout;

		/// <summary>
		/// Set by SuspendPanelLayout and briefly inside ArrangeControls. While it is true,
		/// ArrangeControls and K() return at once and UpdatePanelIndexes skips its work.
		/// </summary>
		internal bool foz;

		/// <summary>
		/// True from BeginInit until D(). While it is set, CurrentLayout stores layouts without
		/// applying them, container layout events are ignored, EndPanelInfo returns early and
		/// TabbedMdi changes are not applied.
		/// </summary>
		private bool initializing;

		/// <summary>
		/// When non-null, E() returns this list instead of walking the panel tree. ReadPanels and
		/// EndPanelInfo set it while the tree is rebuilt, so lookups see a fixed set of panels, and
		/// then clear it.
		/// </summary>
		private ArrayList panelListCache;

		private UIPanelManagerDesigner designer;

		/// <summary>
		/// Set to currentLayout each time ApplyCurrentLayout runs.
		/// </summary>
		private UIPanelLayout loadedLayout;

		private UIPanelLayoutCollection layouts;

		/// <summary>
		/// Stream given to LayoutStream's setter. It is not read at once; D() loads it after
		/// initialization and then drops the reference.
		/// </summary>
		private Stream pendingLayoutStream;

		private bool tabbedMdi;

		private MdiManager mdiManager;

		private BuiltInTextList builtInTexts;

		/// <summary>
		/// Between BeginPanelInfo and EndPanelInfo the Add...PanelInfo methods fill newPanelInfo,
		/// and they throw InvalidOperationException while this flag is false.
		/// </summary>
		private bool buildingPanelInfo;

		private PanelLayoutStore newPanelInfo;

		/// <summary>
		/// Opened by R() and committed by S(); null while no designer transaction is pending.
		/// </summary>
		private DesignerTransaction designerTransaction;

		/// <summary>
		/// Both constructors validate the license before creating any member, so a failed check
		/// throws before the component has any state. This overload also adds the new component to
		/// the given container, if there is one.
		/// </summary>
		public UIPanelManager(IContainer container)
		{
			this.ValidateLicense();
			this.InitializeMembers();
			if (container != null)
			{
				container.Add(this);
			}
		}

		public UIPanelManager()
		{
			this.ValidateLicense();
			this.InitializeMembers();
		}

		internal UIBarsLicenseProvider.dc a()
		{
			return this.license.a();
		}

		/// <summary>
		/// LicenseManager.CurrentContext is process-wide. At run time the context is swapped only
		/// under a lock on the LicenseManager type and held with LockContext while Validate runs,
		/// so other threads never see the swapped context. In design mode the current context is
		/// used as it is. LicenseManager.Validate throws when no valid license is granted, and the
		/// result is kept in license.
		/// </summary>
		private void ValidateLicense()
		{
			if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
			{
				lock (typeof(LicenseManager))
				{
					LicenseContext savedContext = LicenseManager.CurrentContext;
					try
					{
						LicenseManager.CurrentContext = new JNSDD();
						LicenseManager.LockContext(LicenseContextKey);
						this.license = (UIBarsLicenseProvider.db)LicenseManager.Validate(typeof(UIPanelManager), this);
					}
					finally
					{
						// Unlocking and restoring run in finally, so a failed validation still
						// leaves the global license context as it was before.
						LicenseManager.UnlockContext(LicenseContextKey);
						LicenseManager.CurrentContext = savedContext;
					}
				}
			}
			else
			{
				this.license = (UIBarsLicenseProvider.db)LicenseManager.Validate(typeof(UIPanelManager), this);
			}
		}

		/// <summary>
		/// Sets the defaults that a(JanusLayoutWriter) leaves out of saved layouts and that the
		/// layout reader falls back to: themes on, Office2003 style, Tab groups, splitter width 4,
		/// and drag, drop and resize allowed. Changing one of them here without changing the writer
		/// and reader defaults would make saved layouts restore differently.
		/// </summary>
		private void InitializeMembers()
		{
			this.panelInfo = new PanelLayoutStore(this);
			this.panels = new UIPanelCollection(this, true);
			this.useThemes = true;
			this.tabbedMdiSettings = new TabbedMdiSettings(this);
			this.layouts = new UIPanelLayoutCollection(this);
			this.tabStripFormatStyle = new UIFormatStyle((IFormatStyleOwner)this);
			this.backColorAutoHideStrip = Color.Empty;
			this.backColorGradientAutoHideStrip = Color.Empty;
			this.defaultTabGroupStyle = TabGroupStyle.Tab;
			this.visualStyle = PanelVisualStyle.Office2003;
			// CreateColorSchemes reads useThemes and visualStyle, and through e() also
			// tabbedMdiSettings, so all three must already be set at this point.
			this.CreateColorSchemes();
			this.panelPadding = new PanelPadding(this, 3, 3, 3, 3);
			this.defaultPanelSettings = new DefaultPanelSettings(this);
			// The four strips are created once, with this manager as owner; AttachContainer later
			// parents them to whatever container is assigned.
			this.autoHideBottomStrip = new UIAutoHideStrip(this, AutoHideStripDock.Bottom);
			this.autoHideLeftStrip = new UIAutoHideStrip(this, AutoHideStripDock.Left);
			this.autoHideRightStrip = new UIAutoHideStrip(this, AutoHideStripDock.Right);
			this.autoHideTopStrip = new UIAutoHideStrip(this, AutoHideStripDock.Top);
			this.splitterSize = 4;
			this.allowPanelDrag = true;
			this.allowPanelDrop = true;
			this.allowPanelResize = true;
		}

		/// <summary>
		/// Themed drawing needs both the UseThemes setting and ThemeHelper.a(); if either is false,
		/// the unthemed painter is chosen.
		/// </summary>
		private bool IsThemed()
		{
			return this.useThemes && ThemeHelper.a();
		}

		/// <summary>
		/// Picks one of four painters. Office2003 with theming gives Office2003ThemedPainter and
		/// without it Office2003Painter; any other style gives StandardThemedPainter or the base
		/// PanelPainter. e() then rebuilds the separate MDI painter, because its choice depends on
		/// the result.
		/// </summary>
		private void CreateColorSchemes()
		{
			if (this.visualStyle == PanelVisualStyle.Office2003)
			{
				if (this.IsThemed())
				{
					this.colorScheme = new Office2003ThemedPainter(this);
				}
				else
				{
					this.colorScheme = new Office2003Painter(this);
				}
			}
			else
			{
				if (this.IsThemed())
				{
					this.colorScheme = new StandardThemedPainter(this);
				}
				else
				{
					this.colorScheme = new PanelPainter(this);
				}
			}
			this.e();
		}

		[LocalizableAttribute(false), DefaultValueAttribute(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), BrowsableAttribute(false)]
		public UIPanelLayout CurrentLayout
		{
			get
			{
				return this.currentLayout;
			}
			set
			{
				// Accepts only null or a layout whose Manager is already this manager and that is
				// resolvable. CurrentLayoutChanging can cancel the switch, leaving the old layout
				// current. The outgoing layout is detached (Manager null, isCurrentLayout false)
				// before the new one is attached. During initialization the new layout is stored
				// but not applied.
				if (value != null && value.Manager != this)
				{
					throw new InvalidOperationException("Layout created for this object");
				}
				if (value != null && !value.IsResolvable)
				{
					throw new InvalidOperationException("Layout is invalid");
				}
				try
				{
					if (this.currentLayout != value)
					{
						CancelEventArgs cancelEventArgs = new CancelEventArgs(false);
						this.OnCurrentLayoutChanging(cancelEventArgs);
						if (!cancelEventArgs.Cancel)
						{
							if (this.currentLayout != null)
							{
								this.currentLayout.Manager = null;
								this.currentLayout.isCurrentLayout = false;
							}
							this.currentLayout = value;
							if (this.currentLayout != null)
							{
								this.currentLayout.Manager = this;
							}
							if (!this.initializing)
							{
								this.ApplyCurrentLayout();
							}
						}
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// With no current layout, or a merged layout whose LayoutString is empty, it reads
		/// settings and panels from a newly built reader instead of a stored layout. Otherwise it
		/// deserializes the stored manager entry onto this object and raises LayoutLoad unless
		/// initializing. CurrentLayoutChanged is raised in both cases.
		/// </summary>
		private void ApplyCurrentLayout()
		{
			this.loadedLayout = this.currentLayout;
			UIPanelLayout uIPanelLayout = null;
			if (this.currentLayout != null)
			{
				uIPanelLayout = this.currentLayout.GetMergedLayout();
			}
			if (uIPanelLayout == null || uIPanelLayout.LayoutString == string.Empty)
			{
				this.a(new JanusLayoutReader(), PersistMode.PanelLayout, true);
			}
			else
			{
				JanusLayoutReader janusLayoutReader = JanusLayoutReader.FromLayout(uIPanelLayout);
				PropertyValue propertyValue = janusLayoutReader[bm.a("\u000F\u0013\n;4?6\u0017;4;=?(")];
				// When the merged layout has no manager entry nothing is deserialized, but
				// LayoutLoad and CurrentLayoutChanged still fire.
				if (propertyValue != null)
				{
					propertyValue.DeserializeObject(this);
				}
				if (!this.initializing)
				{
					this.OnLayoutLoad(EventArgs.Empty);
				}
			}
			this.OnCurrentLayoutChanged(EventArgs.Empty);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIPanelLayoutCollection Layouts
		{
			get
			{
				return this.layouts;
			}
		}

		[DefaultValueAttribute(null), LocalizableAttribute(true), Browsable(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public Stream LayoutStream
		{
			// Returns null when Layouts is empty. Otherwise it serializes the full state with
			// SaveLayoutFile into a new MemoryStream, rewound to position 0, and the caller owns
			// that stream. The setter only stores the stream; D() loads it after EndInit.
			get
			{
				if (this.layouts != null && this.layouts.Count == 0)
				{
					return null;
				}
				MemoryStream memoryStream = new MemoryStream();
				this.SaveLayoutFile(memoryStream);
				memoryStream.Flush();
				memoryStream.Position = 0L;
				return memoryStream;
			}
			set
			{
				this.pendingLayoutStream = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIPanelBase ActivePanel
		{
			// Walks every panel at every nesting level through E() and returns the first with
			// IsActive set, in depth-first order; null when none is active.
			get
			{
				ArrayList arrayList = this.E();
				foreach (UIPanelBase uIPanelBase in arrayList)
				{
					if (uIPanelBase.IsActive)
					{
						return uIPanelBase;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Case-insensitive name match over all nested panels. When two panels share a name, the
		/// first in depth-first order is returned; null when nothing matches.
		/// </summary>
		public UIPanelBase FindPanel(string name)
		{
			ArrayList arrayList = this.E();
			foreach (UIPanelBase uIPanelBase in arrayList)
			{
				if (string.Compare(uIPanelBase.Name, name, true) == 0)
				{
					return uIPanelBase;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches groups in order and returns the first tab whose Form is the given form by
		/// reference. MdiTabGroups is empty without an MDI manager, so the result is then null.
		/// </summary>
		public UIMdiChildTab FindMdiTab(Form childForm)
		{
			UIMdiTabGroup[] array = this.MdiTabGroups;
			foreach (UIMdiTabGroup uIMdiTabGroup in array)
			{
				UIMdiChildTab[] mdiTabs = uIMdiTabGroup.MdiTabs;
				for (int j = 0; j < mdiTabs.Length; j++)
				{
					UIMdiChildTab uIMdiChildTab = mdiTabs[j];
					if (uIMdiChildTab.Form == childForm)
					{
						return uIMdiChildTab;
					}
				}
			}
			return null;
		}

		public UIMdiTabGroup FindMdiTabGroup(string key)
		{
			// A null or empty key returns null without searching. Otherwise keys are compared
			// case-insensitively, so "Docs" finds a group keyed "DOCS".
			if (key == null || key.Length == 0)
			{
				return null;
			}
			UIMdiTabGroup[] mdiTabGroups = this.MdiTabGroups;
			for (int i = 0; i < mdiTabGroups.Length; i++)
			{
				UIMdiTabGroup uIMdiTabGroup = mdiTabGroups[i];
				if (string.Compare(uIMdiTabGroup.Key, key, true) == 0)
				{
					return uIMdiTabGroup;
				}
			}
			return null;
		}

		[DefaultValueAttribute(null), LocalizableAttribute(true), Description("Represents the ImageList that contains the images used in the 'OutlookNavigator' buttons.")]
		public ImageList LargeImageList
		{
			get
			{
				return this.largeImageList;
			}
			set
			{
				// Repaints only on a real change; assigning the same ImageList instance again does
				// nothing. The ImageList property below follows the same rule.
				if (this.largeImageList != value)
				{
					this.largeImageList = value;
					this.RefreshPanels(this.panels);
				}
			}
		}

		[DefaultValueAttribute(null), LocalizableAttribute(true), Description("Represents the ImageList that contains the images used in the panels managed by the component.")]
		public ImageList ImageList
		{
			get
			{
				return this.imageList;
			}
			set
			{
				if (this.imageList != value)
				{
					this.imageList = value;
					this.RefreshPanels(this.panels);
				}
			}
		}

		/// <summary>
		/// Bounds-checked lookup in ImageList. A null list, a negative index or an index at or
		/// beyond Images.Count all give null, so an index of -1 simply means no image.
		/// </summary>
		internal Image a(int index)
		{
			if (this.imageList != null)
			{
				if (index >= 0 && index < this.imageList.Images.Count)
				{
					return this.imageList.Images[index];
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Same rule as the lookup above, but against LargeImageList.
		/// </summary>
		internal Image b(int index)
		{
			if (this.largeImageList != null)
			{
				if (index >= 0 && index < this.largeImageList.Images.Count)
				{
					return this.largeImageList.Images[index];
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Size precedence: a non-empty DefaultPanelSettings.ImageSize wins, then the image's own
		/// size, and 16x16 when the image is empty. For example, with ImageSize empty and a 32x32
		/// image the result is 32x32, and with ImageSize set to 20x20 it is 20x20 whatever the
		/// image.
		/// </summary>
		internal Size a(ImageInfo image)
		{
			if (this.defaultPanelSettings.ImageSize.IsEmpty)
			{
				if (image.IsEmpty)
				{
					return new Size(16, 16);
				}
				return image.Size;
			}
			return this.defaultPanelSettings.ImageSize;
		}

		/// <summary>
		/// Small image size from ImageList, or 16x16 when no list is set.
		/// </summary>
		internal Size G()
		{
			if (this.imageList != null)
			{
				return this.imageList.ImageSize;
			}
			return new Size(16, 16);
		}

		/// <summary>
		/// Same precedence for large images: a non-empty LargeImageSize wins, then the size of an
		/// Image or Icon. Anything else, null included, falls back to H().
		/// </summary>
		internal Size a(object image)
		{
			if (this.defaultPanelSettings.LargeImageSize.IsEmpty)
			{
				if (image is Image)
				{
					return ((Image)image).Size;
				}
				if (image is Icon)
				{
					return ((Icon)image).Size;
				}
				return this.H();
			}
			return this.defaultPanelSettings.LargeImageSize;
		}

		/// <summary>
		/// 24x24 when no LargeImageList is set.
		/// </summary>
		internal Size H()
		{
			if (this.largeImageList != null)
			{
				return this.largeImageList.ImageSize;
			}
			return new Size(24, 24);
		}

		Control Janus.Windows.UI.Internal.IFormatStyleOwner.Owner
		{
			get
			{
				return this.containerControl;
			}
		}

		/// <summary>
		/// Any change to a format style owned by this manager repaints every panel, nested ones
		/// included.
		/// </summary>
		void Janus.Windows.UI.Internal.IFormatStyleOwner.PropertyChange()
		{
			this.RefreshPanels(this.panels);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public UIPanelBase[] DockedPanels
		{
			// Looks only at top-level entries of Panels, not at panels nested in groups. The
			// result is a new array, so changing it does not change the collection; FloatingPanels
			// works the same way.
			get
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < this.panels.Count; i++)
				{
					if (this.panels[i].DockState == PanelDockState.Docked)
					{
						arrayList.Add(this.panels[i]);
					}
				}
				UIPanelBase[] array = new UIPanelBase[arrayList.Count];
				arrayList.CopyTo(array);
				return array;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIPanelBase[] FloatingPanels
		{
			get
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < this.panels.Count; i++)
				{
					if (this.panels[i].DockState == PanelDockState.Floating)
					{
						arrayList.Add(this.panels[i]);
					}
				}
				UIPanelBase[] array = new UIPanelBase[arrayList.Count];
				arrayList.CopyTo(array);
				return array;
			}
		}

		private void RemoveFromContainer(Control control)
		{
			// Does nothing without a container. When the control to remove is the form's
			// ActiveControl, or contains it, UIHelper.gzu is called on the form before the
			// removal.
			if (this.containerControl != null)
			{
				Form form = UIHelper.a(this.containerControl);
				if (form != null && form.ActiveControl != null && (form.ActiveControl == control || control.Contains(form.ActiveControl)))
				{
					UIHelper.gzu(form);
				}
				this.containerControl.Controls.Remove(control);
			}
		}

		/// <summary>
		/// Maps a caption-button index to an image. Indexes 0, 1 and 2 use the close, pin and unpin
		/// images from the settings, and 3 and 4 repeat the pin and unpin cases. A custom image
		/// that is not exactly 16x16 is scaled into a new 16x16 Bitmap on every call. A null
		/// setting, and index 5, take an image from UIHelper.a; any other index returns null.
		/// </summary>
		internal static Image a(int imageIndex, DefaultPanelSettings settings)
		{
			switch (imageIndex)
			{
			case 0:
				if (settings.CloseButtonImage == null)
				{
					return UIHelper.a(bm.a(""));
				}
				if (settings.CloseButtonImage.Width != 16 || settings.CloseButtonImage.Height != 16)
				{
					return new Bitmap(settings.CloseButtonImage, new Size(16, 16));
				}
				return settings.CloseButtonImage;
			case 1:
				if (settings.PinButtonImage == null)
				{
					return UIHelper.a(bm.a(""));
				}
				if (settings.PinButtonImage.Width != 16 || settings.PinButtonImage.Height != 16)
				{
					return new Bitmap(settings.PinButtonImage, new Size(16, 16));
				}
				return settings.PinButtonImage;
			case 2:
				if (settings.UnpinButtonImage == null)
				{
					return UIHelper.a(bm.a(""));
				}
				if (settings.UnpinButtonImage.Width != 16 || settings.UnpinButtonImage.Height != 16)
				{
					return new Bitmap(settings.UnpinButtonImage, new Size(16, 16));
				}
				return settings.UnpinButtonImage;
			case 3:
				if (settings.PinButtonImage == null)
				{
					return UIHelper.a(bm.a(""));
				}
				if (settings.PinButtonImage.Width != 16 || settings.PinButtonImage.Height != 16)
				{
					return new Bitmap(settings.PinButtonImage, new Size(16, 16));
				}
				return settings.PinButtonImage;
			case 4:
				if (settings.UnpinButtonImage == null)
				{
					return UIHelper.a(bm.a(""));
				}
				if (settings.UnpinButtonImage.Width != 16 || settings.UnpinButtonImage.Height != 16)
				{
					return new Bitmap(settings.UnpinButtonImage, new Size(16, 16));
				}
				return settings.UnpinButtonImage;
			case 5:
				return UIHelper.a(bm.a(""));
			default:
				return null;
			}
		}

		[Description("Dock padding settings for all edges of the container control."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PanelPadding PanelPadding
		{
			get
			{
				return this.panelPadding;
			}
		}

		[DefaultValue(null), Description("Represents the Control that will be the parent for panel controls managed by the component.")]
		public Control ContainerControl
		{
			get
			{
				return this.containerControl;
			}
			set
			{
				// Refuses a container that is one of this manager's own panels, or the inner
				// container of one, because panels would then be parented inside a panel the
				// manager controls. On a real change the old container is detached, which removes
				// its handlers and strips, before the new one is attached, and
				// ContainerControlChanged fires last.
				if (value != null && value is UIPanelBase && ((UIPanelBase)value).PanelManager == this)
				{
					throw new InvalidOperationException();
				}
				if (value != null && value is UIPanelInnerContainer)
				{
					UIPanelInnerContainer uIPanelInnerContainer = (UIPanelInnerContainer)value;
					if (uIPanelInnerContainer.Panel != null && uIPanelInnerContainer.Panel.PanelManager == this)
					{
						throw new InvalidOperationException();
					}
				}
				if (this.containerControl != value)
				{
					this.DetachContainer();
					this.containerControl = value;
					this.AttachContainer();
					this.OnContainerControlChanged(EventArgs.Empty);
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIAutoHideStrip AutoHideLeftStrip
		{
			get
			{
				return this.autoHideLeftStrip;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIAutoHideStrip AutoHideTopStrip
		{
			get
			{
				return this.autoHideTopStrip;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIAutoHideStrip AutoHideRightStrip
		{
			get
			{
				return this.autoHideRightStrip;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIAutoHideStrip AutoHideBottomStrip
		{
			get
			{
				return this.autoHideBottomStrip;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIPanelCollection Panels
		{
			get
			{
				return this.panels;
			}
		}

		[LocalizableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Contains default settings for panels managed by the component.")]
		public DefaultPanelSettings DefaultPanelSettings
		{
			get
			{
				return this.defaultPanelSettings;
			}
		}

		[LocalizableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("The settings that determines how TabbedMdi forms are managed.")]
		public TabbedMdiSettings TabbedMdiSettings
		{
			get
			{
				return this.tabbedMdiSettings;
			}
		}

		[DefaultValueAttribute(true), Description("Determines whether panels can be dragged.")]
		public bool AllowPanelDrag
		{
			get
			{
				return this.allowPanelDrag;
			}
			set
			{
				// Only a real change repaints the panels.
				if (this.allowPanelDrag != value)
				{
					this.allowPanelDrag = value;
					this.RefreshPanels(this.panels);
				}
			}
		}

		[DefaultValueAttribute(true), LocalizableAttribute(true), Description("Determines whether panels should be drawn using Theme colors and appearance.")]
		public bool UseThemes
		{
			get
			{
				return this.useThemes;
			}
			set
			{
				// A theming change rebuilds both painters, repaints panels, recalculates the four
				// strips through z() and calls the MDI manager's d() when one exists, all before
				// UseThemesChanged fires.
				if (this.useThemes != value)
				{
					this.useThemes = value;
					this.CreateColorSchemes();
					this.RefreshPanels(this.panels);
					this.z();
					if (this.mdiManager != null)
					{
						this.mdiManager.d();
					}
					this.OnUseThemesChanged(EventArgs.Empty);
				}
			}
		}

		[DefaultValue(PanelVisualStyle.Office2003), Description("Specifies the the appearance for controls managed by the component."), LocalizableAttribute(false)]
		public PanelVisualStyle VisualStyle
		{
			get
			{
				return this.visualStyle;
			}
			set
			{
				// Undefined enum values throw. Default is stored as Standard, so VisualStyle never
				// reads back as Default. The change check runs after that mapping, so assigning
				// Default while the style is already Standard does nothing.
				if (!Enum.IsDefined(typeof(PanelVisualStyle), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value == PanelVisualStyle.Default)
				{
					value = PanelVisualStyle.Standard;
				}
				if (this.visualStyle != value)
				{
					this.visualStyle = value;
					this.CreateColorSchemes();
					this.RefreshPanels(this.panels);
					this.z();
					this.r();
					this.OnVisualStyleChanged(EventArgs.Empty);
				}
			}
		}

		[Description("Determines whether users can drop panels over other panels to create groups."), DefaultValue(true)]
		public bool AllowPanelDrop
		{
			get
			{
				return this.allowPanelDrop;
			}
			set
			{
				// Unlike AllowPanelDrag, changing this flag does not repaint.
				if (this.allowPanelDrop != value)
				{
					this.allowPanelDrop = value;
				}
			}
		}

		[DefaultValueAttribute(true), Description("Determines whether panels can be resized.")]
		public bool AllowPanelResize
		{
			get
			{
				return this.allowPanelResize;
			}
			set
			{
				this.allowPanelResize = value;
			}
		}

		[DefaultValue(4), Description("Specifies the width in pixels of splitter bars.")]
		public int SplitterSize
		{
			get
			{
				return this.splitterSize;
			}
			set
			{
				// Negative widths throw ArgumentOutOfRangeException; zero is accepted. Only a
				// changed value repaints the panels.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(bm.a(""));
				}
				if (this.splitterSize != value)
				{
					this.splitterSize = value;
					this.RefreshPanels(this.panels);
				}
			}
		}

		[DefaultValue(TabGroupStyle.Tab), Description("Determines which GroupStyle is used by default when a tab-like panel group is created."), LocalizableAttribute(false)]
		public TabGroupStyle DefaultTabGroupStyle
		{
			get
			{
				return this.defaultTabGroupStyle;
			}
			set
			{
				// Validated like VisualStyle, but with no remapping of Default and no repaint.
				if (!Enum.IsDefined(typeof(TabGroupStyle), value))
				{
					throw new InvalidEnumArgumentException();
				}
				this.defaultTabGroupStyle = value;
			}
		}

		/// <summary>
		/// Builds a separate MDI painter only when the style from tabbedMdiSettings.a() or the flag
		/// from gzn() differs from the manager's own style or theming. When both match,
		/// mdiColorScheme stays null and h() falls back to the panel painter. The four-way choice
		/// mirrors CreateColorSchemes. For example, a themed Office2003 manager with MDI settings
		/// giving Standard and no theming gets a plain PanelPainter for MDI.
		/// </summary>
		internal void e()
		{
			this.mdiColorScheme = null;
			if (this.tabbedMdiSettings.a() != this.VisualStyle || this.IsThemed() != this.tabbedMdiSettings.gzn())
			{
				if (this.tabbedMdiSettings.a() == PanelVisualStyle.Office2003)
				{
					if (this.tabbedMdiSettings.gzn())
					{
						this.mdiColorScheme = new Office2003ThemedPainter(this);
						return;
					}
					this.mdiColorScheme = new Office2003Painter(this);
					return;
				}
				else
				{
					if (this.tabbedMdiSettings.gzn())
					{
						this.mdiColorScheme = new StandardThemedPainter(this);
						return;
					}
					this.mdiColorScheme = new PanelPainter(this);
				}
			}
		}

		internal PanelPainter g()
		{
			return this.colorScheme;
		}

		/// <summary>
		/// MDI painter: the separate one when e() built it, otherwise the shared panel painter.
		/// </summary>
		internal PanelPainter h()
		{
			if (this.mdiColorScheme == null)
			{
				return this.colorScheme;
			}
			return this.mdiColorScheme;
		}

		[Description("The background color of the splitter bars.")]
		public Color BackColorSplitter
		{
			// An empty stored color means "follow the painter", so the getter returns the scheme's
			// Splitter color and follows style and theme changes. ShouldSerializeBackColorSplitter
			// and ResetBackColorSplitter use the same empty value to tell default from set.
			get
			{
				if (this.backColorSplitter.IsEmpty)
				{
					return this.GetColors().a(PanelColors.Splitter);
				}
				return this.backColorSplitter;
			}
			set
			{
				if (this.backColorSplitter != value)
				{
					this.backColorSplitter = value;
					this.RefreshPanels(this.panels);
					this.z();
				}
			}
		}

		public bool ShouldSerializeBackColorSplitter()
		{
			return !this.backColorSplitter.IsEmpty;
		}

		public void ResetBackColorSplitter()
		{
			this.BackColorSplitter = Color.Empty;
		}

		/// <summary>
		/// Tab-strip style for panel groups: starts from the painter's TabStrip and
		/// TabStripGradient colors and combines them with tabStripFormatStyle through
		/// UIFormatStyle.a.
		/// </summary>
		internal UIFormatStyle i()
		{
			VisualStyleColors colors = this.GetColors();
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			uIFormatStyle.BackColor = colors.a(PanelColors.TabStrip);
			uIFormatStyle.BackColorGradient = colors.a(PanelColors.TabStripGradient);
			return uIFormatStyle.a(this.tabStripFormatStyle);
		}

		/// <summary>
		/// Same construction for MDI tab strips, but from the MDI painter's colors and
		/// TabbedMdiSettings.TabStripFormatStyle.
		/// </summary>
		internal UIFormatStyle j()
		{
			VisualStyleColors colors = this.GetMdiColors();
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			uIFormatStyle.BackColor = colors.a(PanelColors.TabStrip);
			uIFormatStyle.BackColorGradient = colors.a(PanelColors.TabStripGradient);
			return uIFormatStyle.a(this.TabbedMdiSettings.TabStripFormatStyle);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle TabStripFormatStyle
		{
			get
			{
				return this.tabStripFormatStyle;
			}
		}

		[Description("The background color of the AutoHide strips.")]
		public Color BackColorAutoHideStrip
		{
			// Same empty-means-painter rule as BackColorSplitter, using the AutoHideStrip color.
			// The setter only recalculates the strips, because panels do not use this color.
			get
			{
				if (this.backColorAutoHideStrip.IsEmpty)
				{
					return this.GetColors().a(PanelColors.AutoHideStrip);
				}
				return this.backColorAutoHideStrip;
			}
			set
			{
				if (this.backColorAutoHideStrip != value)
				{
					this.backColorAutoHideStrip = value;
					this.z();
				}
			}
		}

		[Description("Represents the gradient background color of the AutoHide strips.")]
		public Color BackColorGradientAutoHideStrip
		{
			// Same rule for the gradient color, falling back to the painter's
			// AutoHideStripGradient.
			get
			{
				if (this.backColorGradientAutoHideStrip.IsEmpty)
				{
					return this.GetColors().a(PanelColors.AutoHideStripGradient);
				}
				return this.backColorGradientAutoHideStrip;
			}
			set
			{
				if (this.backColorGradientAutoHideStrip != value)
				{
					this.backColorGradientAutoHideStrip = value;
					this.z();
				}
			}
		}

		public bool ShouldSerializeBackColorAutoHideStrip()
		{
			return !this.backColorAutoHideStrip.Equals(Color.Empty);
		}

		public void ResetBackColorAutoHideStrip()
		{
			this.BackColorAutoHideStrip = Color.Empty;
		}

		/// <summary>
		/// Builds the plain, unpressed Outlook-button style and combines it with the style for the
		/// given state. Hot, Selected and Pressed each set one flag; any other state, Disabled
		/// included, passes all flags false and so yields the plain style again.
		/// </summary>
		internal UIFormatStyle a(ButtonState state)
		{
			UIFormatStyle uIFormatStyle = this.a(false, false, false, false);
			bool pressed = state == ButtonState.Pressed;
			bool hot = state == ButtonState.Hot;
			bool selected = state == ButtonState.Selected;
			return uIFormatStyle.a(this.a(hot, selected, pressed, false));
		}

		/// <summary>
		/// Priority is disabled, then pressed, then selected, then hot, then normal. The first flag
		/// that is true picks the painter colors and the matching TabStateStyles entry, so hot
		/// together with pressed is drawn as pressed. Disabled keeps the normal Outlook-button
		/// background and changes only the text color.
		/// </summary>
		internal UIFormatStyle a(bool hot, bool selected, bool pressed, bool disabled)
		{
			VisualStyleColors colors = this.GetColors();
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			if (disabled)
			{
				uIFormatStyle.ForeColor = colors.a(PanelColors.DisabledText);
				uIFormatStyle.BackColor = colors.a(PanelColors.OutlookButton);
				uIFormatStyle.BackColorGradient = colors.a(PanelColors.OutlookButtonGradient);
				uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.DisabledFormatStyle);
			}
			else
			{
				if (pressed)
				{
					uIFormatStyle.BackColor = colors.a(PanelColors.PressedElement);
					uIFormatStyle.BackColorGradient = colors.a(PanelColors.PressedElementGradient);
					uIFormatStyle.ForeColor = colors.a(PanelColors.PressedElementText);
					uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.PressedFormatStyle);
				}
				else
				{
					if (selected)
					{
						uIFormatStyle.BackColor = colors.a(PanelColors.SelectedElement);
						uIFormatStyle.BackColorGradient = colors.a(PanelColors.SelectedElementGradient);
						uIFormatStyle.ForeColor = colors.a(PanelColors.SelectedElementText);
						uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.SelectedFormatStyle);
					}
					else
					{
						if (hot)
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.HotElement);
							uIFormatStyle.BackColorGradient = colors.a(PanelColors.HotElementGradient);
							uIFormatStyle.ForeColor = colors.a(PanelColors.HotElementText);
							uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.HotFormatStyle);
						}
						else
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.OutlookButton);
							uIFormatStyle.BackColorGradient = colors.a(PanelColors.OutlookButtonGradient);
							uIFormatStyle.ForeColor = colors.a(PanelColors.OutlookButtonText);
							uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.FormatStyle);
						}
					}
				}
			}
			return uIFormatStyle;
		}

		/// <summary>
		/// Same priority as the Outlook-button style, but the resting state uses the caption
		/// background with AutoHideTabText. Disabled returns an empty style with no TabStateStyles
		/// combined.
		/// </summary>
		internal UIFormatStyle b(bool hot, bool selected, bool pressed, bool disabled)
		{
			VisualStyleColors colors = this.GetColors();
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			if (!disabled)
			{
				if (pressed)
				{
					uIFormatStyle.BackColor = colors.a(PanelColors.PressedElement);
					uIFormatStyle.BackColorGradient = colors.a(PanelColors.PressedElementGradient);
					uIFormatStyle.ForeColor = colors.a(PanelColors.PressedElementText);
					uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.PressedFormatStyle);
				}
				else
				{
					if (selected)
					{
						uIFormatStyle.BackColor = colors.a(PanelColors.SelectedElement);
						uIFormatStyle.BackColorGradient = colors.a(PanelColors.SelectedElementGradient);
						uIFormatStyle.ForeColor = colors.a(PanelColors.SelectedElementText);
						uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.SelectedFormatStyle);
					}
					else
					{
						if (hot)
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.HotElement);
							uIFormatStyle.BackColorGradient = colors.a(PanelColors.HotElementGradient);
							uIFormatStyle.ForeColor = colors.a(PanelColors.HotElementText);
							uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.HotFormatStyle);
						}
						else
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.Caption);
							uIFormatStyle.BackColorGradient = colors.a(PanelColors.CaptionGradient);
							uIFormatStyle.ForeColor = colors.a(PanelColors.AutoHideTabText);
							uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.FormatStyle);
						}
					}
				}
			}
			return uIFormatStyle;
		}

		/// <summary>
		/// Tab style. Pressed and selected share the SelectedTab colors but combine with different
		/// TabStateStyles entries. The hot case returns the settings' own HotFormatStyle instance,
		/// with no painter colors beneath it.
		/// </summary>
		internal UIFormatStyle c(bool hot, bool selected, bool pressed, bool disabled)
		{
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			VisualStyleColors colors = this.GetColors();
			if (disabled)
			{
				uIFormatStyle.ForeColor = colors.a(PanelColors.DisabledText);
				uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.DisabledFormatStyle);
			}
			else
			{
				if (pressed)
				{
					uIFormatStyle.BackColor = colors.a(PanelColors.SelectedTab);
					uIFormatStyle.ForeColor = colors.a(PanelColors.SelectedTabText);
					uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.PressedFormatStyle);
				}
				else
				{
					if (selected)
					{
						uIFormatStyle.BackColor = colors.a(PanelColors.SelectedTab);
						uIFormatStyle.ForeColor = colors.a(PanelColors.SelectedTabText);
						uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.SelectedFormatStyle);
					}
					else
					{
						if (hot)
						{
							uIFormatStyle = this.defaultPanelSettings.TabStateStyles.HotFormatStyle;
						}
						else
						{
							uIFormatStyle.ForeColor = colors.a(PanelColors.TabText);
							uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.TabStateStyles.FormatStyle);
						}
					}
				}
			}
			return uIFormatStyle;
		}

		public void NewMdiTabGroup()
		{
			// Acts only when an MDI manager exists and its current group holds more than one tab;
			// the MDI form's active child is then handed to the manager's a().
			if (this.mdiManager != null && this.mdiManager.CurrentGroup != null && this.mdiManager.CurrentGroup.MdiTabs.Length > 1)
			{
				this.mdiManager.a(this.mdiManager.MdiForm.ActiveMdiChild);
			}
		}

		public void NewMdiTabGroup(MdiGroupOrientation groupOrientation)
		{
			// The orientation is stored in TabbedMdiSettings before delegating, so it stays
			// changed even when the overload above does nothing.
			this.tabbedMdiSettings.GroupOrientation = groupOrientation;
			this.NewMdiTabGroup();
		}

		public void NewMdiTabGroup(UIMdiChildTab tab)
		{
			// Unlike the overload without arguments, this does not check the group's tab count.
			// tab must be non-null, because its Form is read.
			if (this.mdiManager != null)
			{
				this.mdiManager.a(tab.Form);
			}
		}

		private VisualStyleColors GetMdiColors()
		{
			return this.h().a();
		}

		private VisualStyleColors GetColors()
		{
			// Panel colors always come from colorScheme and never from the MDI painter.
			return this.colorScheme.a();
		}

		/// <summary>
		/// MDI tab or button style. The base is the standard caption style from the MDI colors when
		/// the MDI style is Office2003, with both backgrounds passed through UIHelper.a with
		/// Color.White and 0.5f; otherwise only TabText is set. Then Disabled changes only the text
		/// color. Pressed uses PressedElement colors for Outlook buttons, HotElement under
		/// Office2003 and bold SelectedTab otherwise. Selected uses SelectedElement colors, the
		/// caption style again, or bold SelectedTab. Hot overrides only for Outlook buttons or
		/// Office2003.
		/// </summary>
		internal UIFormatStyle a(ButtonState state, bool outlookStyle)
		{
			VisualStyleColors colors = this.GetMdiColors();
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			PanelVisualStyle panelVisualStyle = this.TabbedMdiSettings.a();
			if (panelVisualStyle == PanelVisualStyle.Office2003)
			{
				uIFormatStyle = uIFormatStyle.a(this.a(PanelCaptionStyle.Standard, true));
				if (!uIFormatStyle.BackColor.IsEmpty)
				{
					uIFormatStyle.BackColor = UIHelper.a(uIFormatStyle.BackColor, Color.White, 0.5f);
				}
				if (!uIFormatStyle.BackColorGradient.IsEmpty)
				{
					uIFormatStyle.BackColorGradient = UIHelper.a(uIFormatStyle.BackColorGradient, Color.White, 0.5f);
				}
			}
			else
			{
				uIFormatStyle.ForeColor = colors.a(PanelColors.TabText);
			}
			if (state == ButtonState.Disabled)
			{
				uIFormatStyle.ForeColor = colors.a(PanelColors.DisabledText);
			}
			else
			{
				if (state == ButtonState.Pressed)
				{
					if (outlookStyle)
					{
						uIFormatStyle.BackColor = colors.a(PanelColors.PressedElement);
						uIFormatStyle.BackColorGradient = colors.a(PanelColors.PressedElementGradient);
						uIFormatStyle.ForeColor = colors.a(PanelColors.PressedElementText);
					}
					else
					{
						if (panelVisualStyle == PanelVisualStyle.Office2003)
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.HotElement);
							uIFormatStyle.BackColorGradient = colors.a(PanelColors.HotElementGradient);
							uIFormatStyle.ForeColor = colors.a(PanelColors.HotElementText);
						}
						else
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.SelectedTab);
							uIFormatStyle.ForeColor = colors.a(PanelColors.SelectedTabText);
							uIFormatStyle.FontBold = TriState.True;
						}
					}
				}
				else
				{
					if (state == ButtonState.Selected)
					{
						if (outlookStyle)
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.SelectedElement);
							uIFormatStyle.BackColorGradient = colors.a(PanelColors.SelectedElementGradient);
							uIFormatStyle.ForeColor = colors.a(PanelColors.SelectedElementText);
						}
						else
						{
							if (panelVisualStyle == PanelVisualStyle.Office2003)
							{
								uIFormatStyle = uIFormatStyle.a(this.a(PanelCaptionStyle.Standard, true));
							}
							else
							{
								uIFormatStyle.BackColor = colors.a(PanelColors.SelectedTab);
								uIFormatStyle.ForeColor = colors.a(PanelColors.SelectedTabText);
								uIFormatStyle.FontBold = TriState.True;
							}
						}
					}
					else
					{
						if (state == ButtonState.Hot && (outlookStyle || panelVisualStyle == PanelVisualStyle.Office2003))
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.HotElement);
							uIFormatStyle.BackColorGradient = colors.a(PanelColors.HotElementGradient);
							uIFormatStyle.ForeColor = colors.a(PanelColors.HotElementText);
						}
					}
				}
			}
			return uIFormatStyle;
		}

		/// <summary>
		/// MDI tab state styles from TabbedMdiSettings. Disabled, Selected, Normal, and Hot outside
		/// Office2003 return the settings' own style objects unchanged. Pressed always builds a new
		/// style, which under Office2003 starts from HotElement colors with Blend and BlendGradient
		/// at 0; Office2003 Hot starts the same way before HotFormatStyle is combined on top.
		/// </summary>
		internal UIFormatStyle b(ButtonState state)
		{
			VisualStyleColors colors = this.GetMdiColors();
			PanelVisualStyle panelVisualStyle = this.TabbedMdiSettings.a();
			if (state == ButtonState.Disabled)
			{
				return this.tabbedMdiSettings.TabStateStyles.DisabledFormatStyle;
			}
			if (state == ButtonState.Pressed)
			{
				UIFormatStyle uIFormatStyle = new UIFormatStyle();
				if (panelVisualStyle == PanelVisualStyle.Office2003)
				{
					uIFormatStyle.BackColor = colors.a(PanelColors.HotElement);
					uIFormatStyle.BackColorGradient = colors.a(PanelColors.HotElementGradient);
					uIFormatStyle.ForeColor = colors.a(PanelColors.HotElementText);
					uIFormatStyle.Blend = 0f;
					uIFormatStyle.BlendGradient = 0f;
				}
				return uIFormatStyle.a(this.tabbedMdiSettings.TabStateStyles.PressedFormatStyle);
			}
			if (state == ButtonState.Selected)
			{
				return this.tabbedMdiSettings.TabStateStyles.SelectedFormatStyle;
			}
			if (state != ButtonState.Hot)
			{
				return this.tabbedMdiSettings.TabStateStyles.FormatStyle;
			}
			if (panelVisualStyle != PanelVisualStyle.Office2003)
			{
				return this.tabbedMdiSettings.TabStateStyles.HotFormatStyle;
			}
			UIFormatStyle uIFormatStyle2 = new UIFormatStyle();
			uIFormatStyle2.BackColor = colors.a(PanelColors.HotElement);
			uIFormatStyle2.BackColorGradient = colors.a(PanelColors.HotElementGradient);
			uIFormatStyle2.ForeColor = colors.a(PanelColors.HotElementText);
			uIFormatStyle2.Blend = 0f;
			uIFormatStyle2.BlendGradient = 0f;
			return uIFormatStyle2.a(this.tabbedMdiSettings.TabStateStyles.HotFormatStyle);
		}

		/// <summary>
		/// Same state priority as the Outlook-button style, but from painter colors only: no
		/// TabStateStyles are combined, and disabled sets only the text color.
		/// </summary>
		internal UIFormatStyle d(bool hot, bool selected, bool pressed, bool disabled)
		{
			VisualStyleColors colors = this.GetColors();
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			if (disabled)
			{
				uIFormatStyle.ForeColor = colors.a(PanelColors.DisabledText);
			}
			else
			{
				if (pressed)
				{
					uIFormatStyle.BackColor = colors.a(PanelColors.PressedElement);
					uIFormatStyle.BackColorGradient = colors.a(PanelColors.PressedElementGradient);
					uIFormatStyle.ForeColor = colors.a(PanelColors.PressedElementText);
				}
				else
				{
					if (selected)
					{
						uIFormatStyle.BackColor = colors.a(PanelColors.SelectedElement);
						uIFormatStyle.BackColorGradient = colors.a(PanelColors.SelectedElementGradient);
						uIFormatStyle.ForeColor = colors.a(PanelColors.SelectedElementText);
					}
					else
					{
						if (hot)
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.HotElement);
							uIFormatStyle.BackColorGradient = colors.a(PanelColors.HotElementGradient);
							uIFormatStyle.ForeColor = colors.a(PanelColors.HotElementText);
						}
						else
						{
							uIFormatStyle.BackColor = colors.a(PanelColors.OutlookButton);
							uIFormatStyle.BackColorGradient = colors.a(PanelColors.OutlookButtonGradient);
							uIFormatStyle.ForeColor = colors.a(PanelColors.OutlookButtonText);
						}
					}
				}
			}
			return uIFormatStyle;
		}

		/// <summary>
		/// Active caption colors from the painter, combined with ActiveCaptionFormatStyle.
		/// </summary>
		internal UIFormatStyle m()
		{
			VisualStyleColors colors = this.GetColors();
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			uIFormatStyle.BackColor = colors.a(PanelColors.ActiveCaption);
			uIFormatStyle.BackColorGradient = colors.a(PanelColors.ActiveCaptionGradient);
			uIFormatStyle.ForeColor = colors.a(PanelColors.ActiveCaptionText);
			return uIFormatStyle.a(this.defaultPanelSettings.ActiveCaptionFormatStyle);
		}

		internal UIFormatStyle n()
		{
			VisualStyleColors colors = this.GetColors();
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			uIFormatStyle.ForeColor = colors.a(PanelColors.DisabledText);
			return uIFormatStyle;
		}

		/// <summary>
		/// Dark and Light use their own three colors and format style. Every other value, Standard
		/// included, falls to the plain caption colors with CaptionFormatStyle. mdiColors chooses
		/// the MDI painter, which is the panel painter when e() built no separate one.
		/// </summary>
		internal UIFormatStyle a(PanelCaptionStyle captionStyle, bool mdiColors)
		{
			VisualStyleColors colors;
			if (mdiColors)
			{
				colors = this.GetMdiColors();
			}
			else
			{
				colors = this.GetColors();
			}
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			switch (captionStyle)
			{
			case PanelCaptionStyle.Dark:
				uIFormatStyle.BackColor = colors.a(PanelColors.DarkCaption);
				uIFormatStyle.BackColorGradient = colors.a(PanelColors.DarkCaptionGradient);
				uIFormatStyle.ForeColor = colors.a(PanelColors.DarkCaptionText);
				uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.DarkCaptionFormatStyle);
				break;
			case PanelCaptionStyle.Light:
				uIFormatStyle.BackColor = colors.a(PanelColors.LightCaption);
				uIFormatStyle.BackColorGradient = colors.a(PanelColors.LightCaptionGradient);
				uIFormatStyle.ForeColor = colors.a(PanelColors.LightCaptionText);
				uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.LightCaptionFormatStyle);
				break;
			default:
				uIFormatStyle.BackColor = colors.a(PanelColors.Caption);
				uIFormatStyle.BackColorGradient = colors.a(PanelColors.CaptionGradient);
				uIFormatStyle.ForeColor = colors.a(PanelColors.CaptionText);
				uIFormatStyle = uIFormatStyle.a(this.defaultPanelSettings.CaptionFormatStyle);
				break;
			}
			return uIFormatStyle;
		}

		/// <summary>
		/// The inner container's base is SystemColors.Control and not a painter color, so it does
		/// not follow visual style changes unless InnerContainerFormatStyle sets one.
		/// </summary>
		internal UIFormatStyle o()
		{
			UIFormatStyle uIFormatStyle = new UIFormatStyle();
			uIFormatStyle.BackColor = SystemColors.Control;
			return uIFormatStyle.a(this.defaultPanelSettings.InnerContainerFormatStyle);
		}

		public Color GetDefaultColor(PanelColors panelColor)
		{
			return this.GetColors().a(panelColor);
		}

		/// <summary>
		/// Works without an instance by building VisualStyleColors directly from the arguments;
		/// Default is mapped to Standard, as in the VisualStyle setter.
		/// </summary>
		public static Color GetDefaultColor(PanelColors panelColor, PanelVisualStyle visualStyle, bool useThemes)
		{
			if (visualStyle == PanelVisualStyle.Default)
			{
				visualStyle = PanelVisualStyle.Standard;
			}
			return new VisualStyleColors(visualStyle, useThemes).a(panelColor);
		}

		private void DetachContainer()
		{
			// Undoes AttachContainer: unhooks the four container handlers and removes the four
			// strips. The panels themselves stay in the container.
			if (this.containerControl != null)
			{
				this.containerControl.VisibleChanged -= new EventHandler(this.OnContainerVisibleChanged);
				this.containerControl.Layout -= new LayoutEventHandler(this.OnContainerLayout);
				this.containerControl.Resize -= new EventHandler(this.OnContainerResize);
				this.containerControl.SystemColorsChanged -= new EventHandler(this.OnContainerSystemColorsChanged);
				this.RemoveFromContainer(this.autoHideLeftStrip);
				this.RemoveFromContainer(this.autoHideTopStrip);
				this.RemoveFromContainer(this.autoHideRightStrip);
				this.RemoveFromContainer(this.autoHideBottomStrip);
			}
		}

		private void AttachContainer()
		{
			// Runs even when the new container is null, so designer.b() and each panel's H() are
			// called on every container change. With a container, the strips are parented under an
			// assert of UIPermission for all windows, reverted in finally; then the strips are
			// recalculated, the handlers hooked, and the children ordered and measured once. The
			// Layout and Resize handlers keep the order and areas current from then on.
			if (this.designer != null)
			{
				this.designer.b();
			}
			foreach (UIPanelBase uIPanelBase in this.panels)
			{
				uIPanelBase.H();
			}
			if (this.containerControl != null)
			{
				try
				{
					new UIPermission(UIPermissionWindow.AllWindows).Assert();
					this.autoHideLeftStrip.Parent = this.containerControl;
					this.autoHideTopStrip.Parent = this.containerControl;
					this.autoHideRightStrip.Parent = this.containerControl;
					this.autoHideBottomStrip.Parent = this.ContainerControl;
				}
				finally
				{
					CodeAccessPermission.RevertAssert();
				}
				this.z();
				this.containerControl.VisibleChanged += new EventHandler(this.OnContainerVisibleChanged);
				this.containerControl.Layout += new LayoutEventHandler(this.OnContainerLayout);
				this.containerControl.Resize += new EventHandler(this.OnContainerResize);
				this.containerControl.SystemColorsChanged += new EventHandler(this.OnContainerSystemColorsChanged);
				this.ArrangeControls(true);
				this.UpdateDockAreas();
			}
		}

		private void OnContainerSystemColorsChanged(object sender, EventArgs e)
		{
			// Rebuilds the painters so they are created again after a system color change, then
			// forwards the event to this manager's SystemColorsChanged subscribers.
			if (this.colorScheme != null)
			{
				this.CreateColorSchemes();
			}
			this.OnSystemColorsChanged(e);
		}

		internal void r()
		{
			if (this.mdiManager != null)
			{
				this.mdiManager.d();
			}
		}

		internal void a(string propertyName)
		{
			// Two specific property names, compared against strings returned by bm.a, also call
			// S() on each top-level panel. Every change then invalidates all top-level panels with
			// their children, repaints panels and recalculates the strips.
			if (propertyName == bm.a("\u00173437/7\t3 ?") || propertyName == bm.a("\u0017;\"37/7\t3 ?"))
			{
				foreach (UIPanelBase uIPanelBase in this.panels)
				{
					uIPanelBase.S();
				}
			}
			foreach (UIPanelBase uIPanelBase2 in this.panels)
			{
				uIPanelBase2.Invalidate(true);
			}
			this.RefreshPanels(this.panels);
			this.z();
		}

		internal Rectangle s()
		{
			return this.panelArea;
		}

		internal Rectangle t()
		{
			return this.dockArea;
		}

		internal void a(UIPanelBase panel, int x, int y)
		{
			// Starts a drag when CanStartDrag allows it. It closes the first auto-hide pop-up
			// found among the container's children, replaces an (x, y) of (-1, -1) with a point 4
			// pixels below the top center of the panel's display rectangle, then creates the
			// PanelDrag and calls its gzh(). Example: a display rectangle at (0,0), 200 wide,
			// gives a start point of (100, 4). A container must be set.
			if (this.CanStartDrag(panel))
			{
				foreach (Control control in this.containerControl.Controls)
				{
					if (control is UIAutoHidePanel)
					{
						((UIAutoHidePanel)control).InvokeDeactivate(false);
						break;
					}
				}
				if (x == -1 && y == -1)
				{
					x = panel.DisplayRectangle.X + panel.DisplayRectangle.Width / 2;
					y = panel.DisplayRectangle.Y + 4;
				}
				Point startPoint = new Point(x, y);
				this.panelDrag = new PanelDrag(this, panel, startPoint);
				this.panelDrag.gzh();
			}
		}

		/// <summary>
		/// The drag in progress; v() sets it back to null when the drag ends.
		/// </summary>
		internal PanelDrag u()
		{
			return this.panelDrag;
		}

		private bool CanStartDrag(UIPanelBase panel)
		{
			// Auto-hide panels are never dragged and raise no event; for any other panel,
			// PanelStartDrag handlers can cancel.
			if (panel.AutoHide)
			{
				return false;
			}
			PanelActionCancelEventArgs panelActionCancelEventArgs = new PanelActionCancelEventArgs(panel, false);
			this.OnPanelStartDrag(panelActionCancelEventArgs);
			return !panelActionCancelEventArgs.Cancel;
		}

		internal void a(UIPanelBase panel, bool autoHide)
		{
			// With autoHide true, the panel is taken off the three strips that do not match its
			// DockStyle and added to the matching one; a DockStyle such as Fill adds it to no
			// strip. With autoHide false it is removed from all four.
			if (autoHide)
			{
				switch (panel.DockStyle)
				{
				case PanelDockStyle.Top:
					this.autoHideLeftStrip.RemovePanel(panel);
					this.autoHideRightStrip.RemovePanel(panel);
					this.autoHideBottomStrip.RemovePanel(panel);
					this.autoHideTopStrip.AddPanel(panel);
					return;
				case PanelDockStyle.Bottom:
					this.autoHideLeftStrip.RemovePanel(panel);
					this.autoHideTopStrip.RemovePanel(panel);
					this.autoHideRightStrip.RemovePanel(panel);
					this.autoHideBottomStrip.AddPanel(panel);
					return;
				case PanelDockStyle.Left:
					this.autoHideTopStrip.RemovePanel(panel);
					this.autoHideRightStrip.RemovePanel(panel);
					this.autoHideBottomStrip.RemovePanel(panel);
					this.autoHideLeftStrip.AddPanel(panel);
					return;
				case PanelDockStyle.Right:
					this.autoHideLeftStrip.RemovePanel(panel);
					this.autoHideTopStrip.RemovePanel(panel);
					this.autoHideBottomStrip.RemovePanel(panel);
					this.autoHideRightStrip.AddPanel(panel);
					return;
				default:
					return;
				}
			}
			else
			{
				this.autoHideLeftStrip.RemovePanel(panel);
				this.autoHideTopStrip.RemovePanel(panel);
				this.autoHideRightStrip.RemovePanel(panel);
				this.autoHideBottomStrip.RemovePanel(panel);
			}
		}

		internal void a(UIAutoHideStrip strip)
		{
			if (this.containerControl == null)
			{
				return;
			}
		}

		/// <summary>
		/// Derives the drop action. dropInGroup means CreateGroup, a UIPanelGroup target means
		/// InsertInGroup, and otherwise the target dock state picks FloatingReposition or
		/// DockedReposition. Only the size of dropInfo.bounds is passed on, not its location.
		/// </summary>
		internal PanelDragDropEventArgs CreateDragDropArgs(UIPanelBase panel, Janus.Windows.UI.Dock.Internal.PanelDropInfo dropInfo)
		{
			PanelDropAction dropAction;
			if (dropInfo.dropInGroup)
			{
				dropAction = PanelDropAction.CreateGroup;
			}
			else
			{
				if (dropInfo.targetPanel is UIPanelGroup)
				{
					dropAction = PanelDropAction.InsertInGroup;
				}
				else
				{
					if (dropInfo.dockState == PanelDockState.Floating)
					{
						dropAction = PanelDropAction.FloatingReposition;
					}
					else
					{
						dropAction = PanelDropAction.DockedReposition;
					}
				}
			}
			PanelDragDropEventArgs panelDragDropEventArgs = new PanelDragDropEventArgs(panel, dropInfo.dockState, dropInfo.dockStyle, dropInfo.targetPanel, dropInfo.groupStyle, dropAction, dropInfo.bounds.Size);
			return panelDragDropEventArgs;
		}

		/// <summary>
		/// Resolves the drop for a screen point in a fixed order, and the first rule that applies
		/// wins. Holding Ctrl forces a floating drop. Next, an open floating panel under the point
		/// may claim it; then a point within 12 pixels of an edge of dockArea docks inside the
		/// current docked panels; then an open docked panel under the point may claim it; then a
		/// point near the outer border of the panel area docks along that edge. Anything else
		/// floats.
		/// </summary>
		internal Janus.Windows.UI.Dock.Internal.PanelDropInfo GetDropInfo(UIPanelBase panel, Point screenPoint)
		{
			if ((Control.ModifierKeys & Keys.Control) != Keys.None)
			{
				return this.GetFloatingDropInfo(panel, screenPoint);
			}
			UIPanelBase[] floatingPanels = this.FloatingPanels;
			for (int i = 0; i < floatingPanels.Length; i++)
			{
				UIPanelBase uIPanelBase = floatingPanels[i];
				if (!uIPanelBase.Closed)
				{
					Rectangle rectangle = uIPanelBase.ClientRectangle;
					// ClientRectangle is in client coordinates, so its location is converted to
					// screen coordinates before it is compared with the screen point.
					rectangle.Location = uIPanelBase.PointToScreen(rectangle.Location);
					if (rectangle.Contains(screenPoint))
					{
						Janus.Windows.UI.Dock.Internal.PanelDropInfo dropInfo = ((IPanelDropTarget)uIPanelBase).GetDropInfo(panel, screenPoint);
						if (dropInfo != null)
						{
							return dropInfo;
						}
					}
				}
			}
			Rectangle rectangle2 = this.dockArea;
			rectangle2.Location = this.containerControl.PointToScreen(rectangle2.Location);
			PanelDockStyle panelDockStyle = this.GetEdge(rectangle2, screenPoint, 12);
			if (panelDockStyle != PanelDockStyle.Fill)
			{
				return this.GetInnerDockDropInfo(panel, panelDockStyle);
			}
			UIPanelBase[] dockedPanels = this.DockedPanels;
			for (int j = 0; j < dockedPanels.Length; j++)
			{
				UIPanelBase uIPanelBase2 = dockedPanels[j];
				if (!uIPanelBase2.Closed)
				{
					Rectangle rectangle3 = uIPanelBase2.ClientRectangle;
					rectangle3.Location = uIPanelBase2.PointToScreen(rectangle3.Location);
					if (rectangle3.Contains(screenPoint))
					{
						Janus.Windows.UI.Dock.Internal.PanelDropInfo dropInfo2 = ((IPanelDropTarget)uIPanelBase2).GetDropInfo(panel, screenPoint);
						if (dropInfo2 != null)
						{
							return dropInfo2;
						}
					}
				}
			}
			Rectangle rectangle4 = this.panelArea;
			rectangle4.Location = this.containerControl.PointToScreen(rectangle4.Location);
			// Growing the area by 12 before testing a 12-pixel edge band puts the band just
			// outside the area: with the panel area's left edge at screen x = 100, Left is chosen
			// for x from 88 to 99.
			rectangle4.Inflate(12, 12);
			panelDockStyle = this.GetEdge(rectangle4, screenPoint, 12);
			if (panelDockStyle != PanelDockStyle.Fill)
			{
				return this.GetOuterDockDropInfo(panel, panelDockStyle);
			}
			return this.GetFloatingDropInfo(panel, screenPoint);
		}

		internal void v()
		{
			this.panelDrag = null;
		}

		internal void w()
		{
			this.autoHideBottomStrip.HideActiveWindow();
			this.autoHideLeftStrip.HideActiveWindow();
			this.autoHideTopStrip.HideActiveWindow();
			this.autoHideRightStrip.HideActiveWindow();
		}

		/// <summary>
		/// Applies a resolved drop with the container's layout suspended. dropInGroup hands the
		/// panel to the target's a() with group style and index. With no target, the panel is
		/// docked again at top level and gets location and size for a floating drop, or a
		/// collection index for a docked one. Otherwise the panel is inserted into the target group
		/// at dropInfo.index, so a non-null target is expected to be a UIPanelGroup. Redundant
		/// groups are then collapsed and layout resumes.
		/// </summary>
		internal void ApplyDrop(UIPanelBase panel, Janus.Windows.UI.Dock.Internal.PanelDropInfo dropInfo)
		{
			this.y();
			if (dropInfo.dropInGroup)
			{
				dropInfo.targetPanel.a(dropInfo.groupStyle, panel, dropInfo.index);
			}
			else
			{
				if (dropInfo.targetPanel == null)
				{
					panel.a((UIPanelGroup)null, dropInfo.dockState, dropInfo.dockStyle);
					if (dropInfo.dockState == PanelDockState.Floating)
					{
						panel.FloatingLocation = dropInfo.bounds.Location;
						panel.FloatingSize = dropInfo.bounds.Size;
					}
					else
					{
						int num = dropInfo.index;
						// Index -1 maps to the last position, Count - 1: with 5 top-level panels
						// the panel is moved to index 4.
						if (num == -1)
						{
							num = this.panels.Count - 1;
						}
						this.panels.SetPanelIndex(panel, num);
					}
					// Size is applied for docked and floating drops alike, after FloatingSize in
					// the floating case.
					panel.Size = dropInfo.bounds.Size;
				}
				else
				{
					UIPanelGroup targetGroup = (UIPanelGroup)dropInfo.targetPanel;
					targetGroup.Panels.Insert(dropInfo.index, panel);
				}
			}
			this.RemoveRedundantGroups();
			this.a(true);
		}

		/// <summary>
		/// Places the floating rectangle so the grab point stays under the cursor. The horizontal
		/// grab offset from PanelDrag.a() is scaled by floating width over current panel width, and
		/// the vertical one is kept. Example: a panel 400 wide grabbed 100 pixels from its left,
		/// with a floating width of 200, starts 50 pixels left of the cursor. An unset FloatingSize
		/// of (-1,-1) becomes 200x200. Needs an active drag and a panel width other than zero.
		/// </summary>
		private Janus.Windows.UI.Dock.Internal.PanelDropInfo GetFloatingDropInfo(UIPanelBase panel, Point screenPoint)
		{
			Rectangle bounds = new Rectangle(0, 0, -1, -1);
			bounds.Size = panel.FloatingSize;
			if (bounds.Size == new Size(-1, -1))
			{
				bounds.Size = new Size(200, 200);
			}
			Point dragOffset = this.panelDrag.a();
			int width = dragOffset.X * bounds.Width / panel.Width;
			int offsetX = -width;
			dragOffset = this.panelDrag.a();
			screenPoint.Offset(offsetX, -dragOffset.Y);
			bounds.Location = screenPoint;
			Janus.Windows.UI.Dock.Internal.PanelDropInfo panelDropInfo = new Janus.Windows.UI.Dock.Internal.PanelDropInfo();
			panelDropInfo.dropInGroup = false;
			panelDropInfo.dockState = PanelDockState.Floating;
			panelDropInfo.bounds = bounds;
			panelDropInfo.index = -1;
			panelDropInfo.targetPanel = null;
			return panelDropInfo;
		}

		/// <summary>
		/// The panel's index among the container's children, or -1 when there is no container or
		/// panel.v() is false.
		/// </summary>
		internal int b(UIPanelBase panel)
		{
			if (panel.v() && this.containerControl != null)
			{
				return this.containerControl.Controls.IndexOf(panel);
			}
			return -1;
		}

		/// <summary>
		/// Sets only the extent along the docking axis: the width for Left or Right, the height for
		/// Top or Bottom, and Fill leaves the size untouched. A panel already on that axis keeps
		/// its current extent when panel.v() is true and panel.E() is false; otherwise it gets half
		/// of dockArea. Example: with dockArea 800 wide, a Top panel dropped Left gets a width of
		/// 400.
		/// </summary>
		internal Size a(UIPanelBase panel, PanelDockStyle dockStyle, Size size)
		{
			PanelDockStyle panelDockStyle = dockStyle;
			if (panelDockStyle != PanelDockStyle.Left && panelDockStyle != PanelDockStyle.Right)
			{
				if (panelDockStyle == PanelDockStyle.Top || panelDockStyle == PanelDockStyle.Bottom)
				{
					if (panel.v() && !panel.E() && (panel.DockStyle == PanelDockStyle.Top || panel.DockStyle == PanelDockStyle.Bottom))
					{
						size.Height = panel.Height;
					}
					else
					{
						size.Height = this.dockArea.Height / 2;
					}
				}
			}
			else
			{
				if (panel.v() && !panel.E() && (panel.DockStyle == PanelDockStyle.Left || panel.DockStyle == PanelDockStyle.Right))
				{
					size.Width = panel.Width;
				}
				else
				{
					size.Width = this.dockArea.Width / 2;
				}
			}
			return size;
		}

		/// <summary>
		/// An outer drop spans the panel area along its edge. Right and Bottom shift the rectangle
		/// so its far edge meets the area's far edge, and the result is converted to screen
		/// coordinates. Index 0 puts the panel first among top-level panels, which ArrangeControls
		/// docks before the others, so it ends up outermost.
		/// </summary>
		private Janus.Windows.UI.Dock.Internal.PanelDropInfo GetOuterDockDropInfo(UIPanelBase panel, PanelDockStyle dockStyle)
		{
			Rectangle bounds = this.panelArea;
			bounds.Size = this.a(panel, dockStyle, bounds.Size);
			if (dockStyle == PanelDockStyle.Right)
			{
				bounds.X = this.panelArea.Right - bounds.Width;
			}
			else
			{
				if (dockStyle == PanelDockStyle.Bottom)
				{
					bounds.Y = this.panelArea.Bottom - bounds.Height;
				}
			}
			bounds.Location = this.containerControl.PointToScreen(bounds.Location);
			Janus.Windows.UI.Dock.Internal.PanelDropInfo panelDropInfo = new Janus.Windows.UI.Dock.Internal.PanelDropInfo();
			panelDropInfo.dropInGroup = false;
			panelDropInfo.dockStyle = dockStyle;
			panelDropInfo.bounds = bounds;
			panelDropInfo.index = 0;
			panelDropInfo.targetPanel = null;
			return panelDropInfo;
		}

		/// <summary>
		/// Same as the outer case but measured against dockArea, the space inside the docked
		/// panels, and appended with index -1 so it docks after the existing panels.
		/// </summary>
		private Janus.Windows.UI.Dock.Internal.PanelDropInfo GetInnerDockDropInfo(UIPanelBase panel, PanelDockStyle dockStyle)
		{
			Rectangle bounds = this.dockArea;
			bounds.Size = this.a(panel, dockStyle, bounds.Size);
			if (dockStyle == PanelDockStyle.Right)
			{
				bounds.X = this.dockArea.Right - bounds.Width;
			}
			else
			{
				if (dockStyle == PanelDockStyle.Bottom)
				{
					bounds.Y = this.dockArea.Bottom - bounds.Height;
				}
			}
			bounds.Location = this.containerControl.PointToScreen(bounds.Location);
			Janus.Windows.UI.Dock.Internal.PanelDropInfo panelDropInfo = new Janus.Windows.UI.Dock.Internal.PanelDropInfo();
			panelDropInfo.dropInGroup = false;
			panelDropInfo.dockStyle = dockStyle;
			panelDropInfo.bounds = bounds;
			panelDropInfo.index = -1;
			panelDropInfo.targetPanel = null;
			return panelDropInfo;
		}

		/// <summary>
		/// Edges are tested in the order Left, Top, Right, Bottom, so a corner point counts as Left
		/// or Top. Fill means the point is outside the bounds or not within edgeSize of any edge.
		/// Example: bounds (0,0,100,100) and edge 12 give Left for (5,5), Bottom for (50,95) and
		/// Fill for (50,50).
		/// </summary>
		private PanelDockStyle GetEdge(Rectangle bounds, Point point, int edgeSize)
		{
			if (bounds.Contains(point))
			{
				if (point.X < bounds.X + edgeSize)
				{
					return PanelDockStyle.Left;
				}
				if (point.Y < bounds.Y + edgeSize)
				{
					return PanelDockStyle.Top;
				}
				if (point.X > bounds.Right - edgeSize)
				{
					return PanelDockStyle.Right;
				}
				if (point.Y > bounds.Bottom - edgeSize)
				{
					return PanelDockStyle.Bottom;
				}
			}
			return PanelDockStyle.Fill;
		}

		/// <summary>
		/// Recurses into groups so nested panels are repainted too, along with their floating
		/// windows and inner containers.
		/// </summary>
		private void RefreshPanels(UIPanelCollection panelCollection)
		{
			foreach (UIPanelBase uIPanelBase in panelCollection)
			{
				uIPanelBase.S();
				uIPanelBase.Invalidate();
				if (uIPanelBase.FloatingWindow != null)
				{
					uIPanelBase.floatingWindow.Invalidate();
				}
				if (uIPanelBase is UIPanelGroup)
				{
					this.RefreshPanels(((UIPanelGroup)uIPanelBase).Panels);
				}
				else
				{
					if (uIPanelBase is UIPanel)
					{
						UIPanel uIPanel = (UIPanel)uIPanelBase;
						if (uIPanel.InnerContainer != null)
						{
							uIPanel.InnerContainer.Invalidate();
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the first of nested calls suspends the container. The count is raised even without
		/// a container, so the matching a(bool) stays balanced.
		/// </summary>
		internal void y()
		{
			if (this.layoutSuspendCount == 0 && this.containerControl != null)
			{
				this.containerControl.SuspendLayout();
			}
			this.layoutSuspendCount++;
		}

		/// <summary>
		/// Resumes only when the count returns to 0, so only the outermost call's performLayout
		/// reaches ResumeLayout.
		/// </summary>
		internal void a(bool performLayout)
		{
			this.layoutSuspendCount--;
			if (this.layoutSuspendCount == 0 && this.containerControl != null)
			{
				this.containerControl.ResumeLayout(performLayout);
			}
		}

		/// <summary>
		/// Returns at once while foz is set. It first moves each non-floating Fill panel to the end
		/// of Panels with foz held, so any call back into this method during the moves returns at
		/// once. It then rebuilds the container's child order from back to front: other edge-docked
		/// controls, the strips that are present, docked panels in collection order, then fill and
		/// undocked controls. WinForms docks higher-indexed children first, so foreign docked
		/// controls end up outermost, then strips, then panels, with fill content innermost.
		/// </summary>
		private void ArrangeControls(bool suspendLayout)
		{
			if (this.foz)
			{
				return;
			}
			this.foz = true;
			for (int i = this.panels.Count - 1; i >= 0; i--)
			{
				UIPanelBase uIPanelBase = this.panels[i];
				if (uIPanelBase.DockState != PanelDockState.Floating && uIPanelBase.DockStyle == PanelDockStyle.Fill)
				{
					this.panels.SetPanelIndex(uIPanelBase, this.panels.Count - 1);
				}
			}
			this.foz = false;
			if (this.containerControl != null)
			{
				if (suspendLayout)
				{
					this.y();
				}
				UIPanelBase[] dockedPanels = this.DockedPanels;
				Control[] array = new Control[this.containerControl.Controls.Count];
				// num counts down from the last slot. Children that match no category are never
				// placed, and slots up to num are skipped when the order is applied.
				int num = array.Length - 1;
				for (int j = this.containerControl.Controls.Count - 1; j >= 0; j--)
				{
					Control control = this.containerControl.Controls[j];
					if (control.Dock != DockStyle.Fill && control.Dock != DockStyle.None && !(control is UIPanelBase) && !(control is UIAutoHideStrip))
					{
						array[num] = control;
						num--;
					}
				}
				if (this.containerControl.Contains(this.autoHideLeftStrip))
				{
					array[num] = this.autoHideLeftStrip;
					num--;
				}
				if (this.containerControl.Contains(this.autoHideTopStrip))
				{
					array[num] = this.autoHideTopStrip;
					num--;
				}
				if (this.containerControl.Contains(this.autoHideRightStrip))
				{
					array[num] = this.autoHideRightStrip;
					num--;
				}
				if (this.containerControl.Contains(this.autoHideBottomStrip))
				{
					array[num] = this.autoHideBottomStrip;
					num--;
				}
				for (int k = 0; k < dockedPanels.Length; k++)
				{
					UIPanelBase uIPanelBase2 = dockedPanels[k];
					if (this.containerControl.Controls.Contains(uIPanelBase2))
					{
						array[num] = uIPanelBase2;
						num--;
					}
				}
				for (int l = this.containerControl.Controls.Count - 1; l >= 0; l--)
				{
					Control control2 = this.containerControl.Controls[l];
					if (!(control2 is UIAutoHideStrip) && !(control2 is UIPanelBase) && (control2.Dock == DockStyle.Fill || control2.Dock == DockStyle.None))
					{
						array[num] = control2;
						num--;
					}
				}
				// Any exception from SetChildIndex is caught and ignored, and the remaining moves
				// in the loop are skipped.
				try
				{
					for (int m = num + 1; m < array.Length; m++)
					{
						this.containerControl.Controls.SetChildIndex(array[m], m);
					}
				}
				catch
				{
				}
				if (suspendLayout)
				{
					this.a(true);
				}
			}
		}

		/// <summary>
		/// Recalculates the layout of all four strips; called after color, style, activation and
		/// panel changes.
		/// </summary>
		internal void z()
		{
			this.autoHideBottomStrip.CalculatePotionLayout();
			this.autoHideLeftStrip.CalculatePotionLayout();
			this.autoHideRightStrip.CalculatePotionLayout();
			this.autoHideTopStrip.CalculatePotionLayout();
		}

		/// <summary>
		/// Pop-up rectangle for an auto-hide panel: the panel area cut down to the panel's extent
		/// plus one pixel on the strip side. Example: a panel area of (0,0,800,600), the Right
		/// strip and a panel 200 wide give (599,0,201,600).
		/// </summary>
		internal Rectangle a(AutoHideStripDock stripDock, UIPanelBase panel)
		{
			Rectangle rectangle = this.panelArea;
			AutoHideStripDock autoHideStripDock = stripDock;
			if (autoHideStripDock != AutoHideStripDock.Left)
			{
				if (autoHideStripDock != AutoHideStripDock.Right)
				{
					if (autoHideStripDock != AutoHideStripDock.Top)
					{
						if (autoHideStripDock == AutoHideStripDock.Bottom)
						{
							rectangle.Y = rectangle.Bottom - (panel.Height + 1);
							rectangle.Height = panel.Height + 1;
						}
					}
					else
					{
						rectangle.Height = panel.Height + 1;
					}
				}
				else
				{
					rectangle.X = rectangle.Right - (panel.Width + 1);
					rectangle.Width = panel.Width + 1;
				}
			}
			else
			{
				rectangle.Width = panel.Width + 1;
			}
			return rectangle;
		}

		/// <summary>
		/// Starts both areas at the container's DisplayRectangle and subtracts every visible docked
		/// child: docked panels shrink only dockArea, while any other docked control, such as a
		/// strip, shrinks both. Example: at 800x600, a visible Left panel 200 wide and a Bottom
		/// strip 24 high give panelArea (0,0,800,576) and dockArea (200,0,600,576). With no
		/// container or an empty client area both become Rectangle.Empty.
		/// </summary>
		private void UpdateDockAreas()
		{
			if (this.containerControl == null || this.containerControl.ClientRectangle.IsEmpty)
			{
				this.panelArea = Rectangle.Empty;
				this.dockArea = Rectangle.Empty;
				return;
			}
			this.panelArea = this.containerControl.DisplayRectangle;
			this.dockArea = this.panelArea;
			for (int i = this.containerControl.Controls.Count - 1; i >= 0; i--)
			{
				Control control = this.containerControl.Controls[i];
				if (control.Visible)
				{
					bool flag = !(control is UIPanelBase);
					switch (control.Dock)
					{
					case DockStyle.Bottom:
						this.dockArea.Height -= control.Height;
						if (flag)
						{
							this.panelArea.Height -= control.Height;
						}
						break;
					case DockStyle.Right:
						this.dockArea.Width -= control.Width;
						if (flag)
						{
							this.panelArea.Width -= control.Width;
						}
						break;
					case DockStyle.Top:
						this.dockArea.Y += control.Height;
						this.dockArea.Height -= control.Height;
						if (flag)
						{
							this.panelArea.Y += control.Height;
							this.panelArea.Height -= control.Height;
						}
						break;
					case DockStyle.Left:
						this.dockArea.X += control.Width;
						this.dockArea.Width -= control.Width;
						if (flag)
						{
							this.panelArea.X += control.Width;
							this.panelArea.Width -= control.Width;
						}
						break;
					}
				}
			}
		}

		private void OnContainerVisibleChanged(object sender, EventArgs e)
		{
			// Rebuilds the panels through K() each time the container becomes visible; K() itself
			// does nothing while initializing or suspended.
			if (this.containerControl != null && this.containerControl.Visible)
			{
				this.K();
			}
		}

		private void OnContainerLayout(object sender, LayoutEventArgs e)
		{
			// Ignored during initialization; otherwise every layout pass of the container reorders
			// its children and measures the areas again.
			if (this.initializing)
			{
				return;
			}
			try
			{
				this.ArrangeControls(true);
				this.UpdateDockAreas();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private void OnContainerResize(object sender, EventArgs e)
		{
			// A resize changes only the areas, not the child order, so no reordering is needed
			// here.
			this.UpdateDockAreas();
		}

		/// <summary>
		/// Picks PanelActivated or PanelDeactivate from the panel's current IsActive, so it must be
		/// called after the panel's state has changed.
		/// </summary>
		internal void c(UIPanelBase panel)
		{
			if (panel.IsActive)
			{
				this.OnPanelActivated(new PanelActionEventArgs(panel));
			}
			else
			{
				this.OnPanelDeactivate(new PanelActionEventArgs(panel));
			}
			this.z();
		}

		internal void a(UIMdiChildTab tab)
		{
			// Exceptions thrown by MdiTabInitialize handlers are caught and discarded, so they
			// never reach the code that is setting up the tab.
			MdiTabInitializeEventArgs mdiTabInitializeEventArgs = new MdiTabInitializeEventArgs(tab);
			try
			{
				this.OnMdiTabInitialize(mdiTabInitializeEventArgs);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns true unless a MdiTabClosing handler sets Cancel.
		/// </summary>
		internal bool b(UIMdiChildTab tab)
		{
			MdiTabClosingEventArgs mdiTabClosingEventArgs = new MdiTabClosingEventArgs(tab);
			this.OnMdiTabClosing(mdiTabClosingEventArgs);
			return !mdiTabClosingEventArgs.Cancel;
		}

		internal void c(UIMdiChildTab tab)
		{
			MdiTabClosedEventArgs e = new MdiTabClosedEventArgs(tab);
			this.OnMdiTabClosed(e);
		}

		/// <summary>
		/// Copies button, clicks, position and wheel delta from the original mouse arguments and
		/// adds the tab; the mouse-up variant below does the same.
		/// </summary>
		internal void a(UIMdiChildTab tab, MouseEventArgs mouseArgs)
		{
			MdiTabMouseEventArgs e = new MdiTabMouseEventArgs(mouseArgs.Button, mouseArgs.Clicks, mouseArgs.X, mouseArgs.Y, mouseArgs.Delta, tab);
			this.OnMdiTabMouseDown(e);
		}

		internal void b(UIMdiChildTab tab, MouseEventArgs mouseArgs)
		{
			MdiTabMouseEventArgs e = new MdiTabMouseEventArgs(mouseArgs.Button, mouseArgs.Clicks, mouseArgs.X, mouseArgs.Y, mouseArgs.Delta, tab);
			this.OnMdiTabMouseUp(e);
		}

		internal void d(UIMdiChildTab tab)
		{
			MdiTabEventArgs e = new MdiTabEventArgs(tab);
			this.OnMdiTabClick(e);
		}

		internal void e(UIMdiChildTab tab)
		{
			MdiTabEventArgs e = new MdiTabEventArgs(tab);
			this.OnMdiTabDoubleClick(e);
		}

		/// <summary>
		/// Every event in this section keeps its handlers in Component.Events under its static key
		/// and is raised by a matching protected virtual On... method, which does nothing when no
		/// handler is attached. Derived classes can override those methods to act before the
		/// handlers run or in place of them.
		/// </summary>
		public event MdiTabGroupEventHandler MdiTabGroupDestroyed
		{
			add
			{
				base.Events.AddHandler(EventMdiTabGroupDestroyed, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabGroupDestroyed, value);
			}
		}

		protected virtual void OnMdiTabGroupDestroyed(MdiTabGroupEventArgs e)
		{
			MdiTabGroupEventHandler mdiTabGroupEventHandler = (MdiTabGroupEventHandler)base.Events[UIPanelManager.EventMdiTabGroupDestroyed];
			if (mdiTabGroupEventHandler != null)
			{
				mdiTabGroupEventHandler(this, e);
			}
		}

		public event MdiTabGroupCreatedEventHandler MdiTabGroupCreated
		{
			add
			{
				base.Events.AddHandler(EventMdiTabGroupCreated, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabGroupCreated, value);
			}
		}

		protected virtual void OnMdiTabGroupCreated(MdiTabGroupCreatedEventArgs e)
		{
			MdiTabGroupCreatedEventHandler mdiTabGroupCreatedEventHandler = (MdiTabGroupCreatedEventHandler)base.Events[UIPanelManager.EventMdiTabGroupCreated];
			if (mdiTabGroupCreatedEventHandler != null)
			{
				mdiTabGroupCreatedEventHandler(this, e);
			}
		}

		public event MdiTabEventHandler MdiTabCreated
		{
			add
			{
				base.Events.AddHandler(EventMdiTabCreated, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabCreated, value);
			}
		}

		protected virtual void OnMdiTabCreated(MdiTabEventArgs e)
		{
			MdiTabEventHandler mdiTabEventHandler = (MdiTabEventHandler)base.Events[UIPanelManager.EventMdiTabCreated];
			if (mdiTabEventHandler != null)
			{
				mdiTabEventHandler(this, e);
			}
		}

		[Description("Occurs when an Mdi tab is restored from a layout file.")]
		public event RestoreMdiChildFormEventHandler RestoreMdiChildForm
		{
			add
			{
				base.Events.AddHandler(EventRestoreMdiChildForm, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventRestoreMdiChildForm, value);
			}
		}

		/// <summary>
		/// Raised by f() when a tab is restored from a layout; a handler supplies the child form
		/// through the event arguments.
		/// </summary>
		protected virtual void OnRestoreMdiChildForm(RestoreMdiChildFormEventArgs e)
		{
			RestoreMdiChildFormEventHandler restoreMdiChildFormEventHandler = (RestoreMdiChildFormEventHandler)base.Events[UIPanelManager.EventRestoreMdiChildForm];
			if (restoreMdiChildFormEventHandler != null)
			{
				restoreMdiChildFormEventHandler(this, e);
			}
		}

		[Description("Occurs when a tab representing an Mdi child form in a tab group is being initialized. ")]
		public event MdiTabInitializeEventHandler MdiTabInitialize
		{
			add
			{
				base.Events.AddHandler(EventMdiTabInitialize, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabInitialize, value);
			}
		}

		protected virtual void OnMdiTabInitialize(MdiTabInitializeEventArgs e)
		{
			MdiTabInitializeEventHandler mdiTabInitializeEventHandler = (MdiTabInitializeEventHandler)base.Events[UIPanelManager.EventMdiTabInitialize];
			if (mdiTabInitializeEventHandler != null)
			{
				mdiTabInitializeEventHandler(this, e);
			}
		}

		[Description("Occurs when the mouse pointer is over a tab representing an Mdi child form and a mouse button is pressed.")]
		public event MdiTabMouseEventHandler MdiTabMouseDown
		{
			add
			{
				base.Events.AddHandler(EventMdiTabMouseDown, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabMouseDown, value);
			}
		}

		protected virtual void OnMdiTabMouseDown(MdiTabMouseEventArgs e)
		{
			MdiTabMouseEventHandler mdiTabMouseEventHandler = (MdiTabMouseEventHandler)base.Events[UIPanelManager.EventMdiTabMouseDown];
			if (mdiTabMouseEventHandler != null)
			{
				mdiTabMouseEventHandler(this, e);
			}
		}

		[Description("Occurs when an mdi tab is about to be closed by the user.")]
		public event MdiTabClosingEventHandler MdiTabClosing
		{
			add
			{
				base.Events.AddHandler(EventMdiTabClosing, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabClosing, value);
			}
		}

		protected virtual void OnMdiTabClosing(MdiTabClosingEventArgs e)
		{
			MdiTabClosingEventHandler mdiTabClosingEventHandler = (MdiTabClosingEventHandler)base.Events[UIPanelManager.EventMdiTabClosing];
			if (mdiTabClosingEventHandler != null)
			{
				mdiTabClosingEventHandler(this, e);
			}
		}

		[Description("Occurs when an mdi tab was closed by the user.")]
		public event MdiTabClosedEventHandler MdiTabClosed
		{
			add
			{
				base.Events.AddHandler(EventMdiTabClosed, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabClosed, value);
			}
		}

		protected virtual void OnMdiTabClosed(MdiTabClosedEventArgs e)
		{
			MdiTabClosedEventHandler mdiTabClosedEventHandler = (MdiTabClosedEventHandler)base.Events[UIPanelManager.EventMdiTabClosed];
			if (mdiTabClosedEventHandler != null)
			{
				mdiTabClosedEventHandler(this, e);
			}
		}

		[Description("Occurs when the mouse pointer is over a tab representing an Mdi child form and a mouse button is released.")]
		public event MdiTabMouseEventHandler MdiTabMouseUp
		{
			add
			{
				base.Events.AddHandler(EventMdiTabMouseUp, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabMouseUp, value);
			}
		}

		protected virtual void OnMdiTabMouseUp(MdiTabMouseEventArgs e)
		{
			MdiTabMouseEventHandler mdiTabMouseEventHandler = (MdiTabMouseEventHandler)base.Events[UIPanelManager.EventMdiTabMouseUp];
			if (mdiTabMouseEventHandler != null)
			{
				mdiTabMouseEventHandler(this, e);
			}
		}

		[Description("Occurs when a tab representing an Mdi child form is clicked.")]
		public event MdiTabEventHandler MdiTabClick
		{
			add
			{
				base.Events.AddHandler(EventMdiTabClick, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabClick, value);
			}
		}

		protected virtual void OnMdiTabClick(MdiTabEventArgs e)
		{
			MdiTabEventHandler mdiTabEventHandler = (MdiTabEventHandler)base.Events[UIPanelManager.EventMdiTabClick];
			if (mdiTabEventHandler != null)
			{
				mdiTabEventHandler(this, e);
			}
		}

		[Description("Occurs when a tab representing an Mdi child form is double-clicked.")]
		public event MdiTabEventHandler MdiTabDoubleClick
		{
			add
			{
				base.Events.AddHandler(EventMdiTabDoubleClick, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventMdiTabDoubleClick, value);
			}
		}

		protected virtual void OnMdiTabDoubleClick(MdiTabEventArgs e)
		{
			MdiTabEventHandler mdiTabEventHandler = (MdiTabEventHandler)base.Events[UIPanelManager.EventMdiTabDoubleClick];
			if (mdiTabEventHandler != null)
			{
				mdiTabEventHandler(this, e);
			}
		}

		[Description("Occurs after a layout is loaded.")]
		public event EventHandler LayoutLoad
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventLayoutLoad, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventLayoutLoad, value);
			}
		}

		protected virtual void OnLayoutLoad(EventArgs e)
		{
			EventHandler eventHandler = (EventHandler)base.Events[UIPanelManager.EventLayoutLoad];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		[Description("Occurs after the CurrentLayout property has changed.")]
		public event EventHandler CurrentLayoutChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventCurrentLayoutChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventCurrentLayoutChanged, value);
			}
		}

		protected virtual void OnCurrentLayoutChanged(EventArgs e)
		{
			EventHandler eventHandler = (EventHandler)base.Events[UIPanelManager.EventCurrentLayoutChanged];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		[Description("Event fired when the ContainerControl property changes.")]
		public event EventHandler ContainerControlChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventContainerControlChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventContainerControlChanged, value);
			}
		}

		protected virtual void OnContainerControlChanged(EventArgs e)
		{
			EventHandler eventHandler = (EventHandler)base.Events[UIPanelManager.EventContainerControlChanged];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		[Description("Event fired when the system colors change.")]
		public event EventHandler SystemColorsChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventSystemColorsChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventSystemColorsChanged, value);
			}
		}

		protected virtual void OnSystemColorsChanged(EventArgs e)
		{
			EventHandler eventHandler = (EventHandler)base.Events[UIPanelManager.EventSystemColorsChanged];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		[Description("Event fired when the VisualStyle property changes.")]
		public event EventHandler VisualStyleChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventVisualStyleChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventVisualStyleChanged, value);
			}
		}

		protected virtual void OnVisualStyleChanged(EventArgs e)
		{
			EventHandler eventHandler = (EventHandler)base.Events[UIPanelManager.EventVisualStyleChanged];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		[Description("Event fired when the UseThemes property changes.")]
		public event EventHandler UseThemesChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventUseThemesChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventUseThemesChanged, value);
			}
		}

		protected virtual void OnUseThemesChanged(EventArgs e)
		{
			EventHandler eventHandler = (EventHandler)base.Events[UIPanelManager.EventUseThemesChanged];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		[Description("Occurs before the CurrentLayout property changes")]
		public event CancelEventHandler CurrentLayoutChanging
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventCurrentLayoutChanging, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventCurrentLayoutChanging, value);
			}
		}

		/// <summary>
		/// Handlers can set Cancel; the CurrentLayout setter then keeps the old layout.
		/// </summary>
		protected virtual void OnCurrentLayoutChanging(CancelEventArgs e)
		{
			CancelEventHandler cancelEventHandler = (CancelEventHandler)base.Events[UIPanelManager.EventCurrentLayoutChanging];
			if (cancelEventHandler != null)
			{
				cancelEventHandler(this, e);
			}
		}

		[Description("Occurs when the SelectedPanel property is about to change in a tab-like panel group.")]
		public event GroupSelectedPanelChangingEventHandler GroupSelectedPanelChanging
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventGroupSelectedPanelChanging, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventGroupSelectedPanelChanging, value);
			}
		}

		protected virtual void OnGroupSelectedPanelChanging(GroupSelectedPanelChangingEventArgs e)
		{
			GroupSelectedPanelChangingEventHandler groupSelectedPanelChangingEventHandler = (GroupSelectedPanelChangingEventHandler)base.Events[UIPanelManager.EventGroupSelectedPanelChanging];
			if (groupSelectedPanelChangingEventHandler != null)
			{
				groupSelectedPanelChangingEventHandler(this, e);
			}
		}

		/// <summary>
		/// Suppressed while no container is set, so group selection changes made before that raise
		/// nothing.
		/// </summary>
		internal void a(GroupSelectedPanelChangingEventArgs e)
		{
			if (this.containerControl == null)
			{
				return;
			}
			this.OnGroupSelectedPanelChanging(e);
		}

		[Description("Occurs when the SelectedPanel property changes in a tab-like panel group.")]
		public event GroupSelectedPanelChangedEventHandler GroupSelectedPanelChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventGroupSelectedPanelChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventGroupSelectedPanelChanged, value);
			}
		}

		protected virtual void OnGroupSelectedPanelChanged(GroupSelectedPanelChangedEventArgs e)
		{
			GroupSelectedPanelChangedEventHandler groupSelectedPanelChangedEventHandler = (GroupSelectedPanelChangedEventHandler)base.Events[UIPanelManager.EventGroupSelectedPanelChanged];
			if (groupSelectedPanelChangedEventHandler != null)
			{
				groupSelectedPanelChangedEventHandler(this, e);
			}
		}

		/// <summary>
		/// Also suppressed without a container; with one, the strips are recalculated before
		/// handlers run, so they see up-to-date strips.
		/// </summary>
		internal void a(GroupSelectedPanelChangedEventArgs e)
		{
			if (this.containerControl == null)
			{
				return;
			}
			this.z();
			this.OnGroupSelectedPanelChanged(e);
		}

		[Description("Occurs when a panel drag operation ends.")]
		public event PanelDragDropEventHandler PanelDrop
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelDrop, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelDrop, value);
			}
		}

		protected virtual void OnPanelDrop(PanelDragDropEventArgs e)
		{
			PanelDragDropEventHandler panelDragDropEventHandler = (PanelDragDropEventHandler)base.Events[UIPanelManager.EventPanelDrop];
			if (panelDragDropEventHandler != null)
			{
				panelDragDropEventHandler(this, e);
			}
		}

		[Description("Occurs when the user is dragging a panel.")]
		public event PanelDragDropEventHandler DraggingPanel
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventDraggingPanel, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventDraggingPanel, value);
			}
		}

		protected virtual void OnDraggingPanel(PanelDragDropEventArgs e)
		{
			PanelDragDropEventHandler panelDragDropEventHandler = (PanelDragDropEventHandler)base.Events[UIPanelManager.EventDraggingPanel];
			if (panelDragDropEventHandler != null)
			{
				panelDragDropEventHandler(this, e);
			}
		}

		[Description("Occurs when the user is about to drag a panel or a panel group.")]
		public event PanelActionCancelEventHandler PanelStartDrag
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelStartDrag, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelStartDrag, value);
			}
		}

		protected virtual void OnPanelStartDrag(PanelActionCancelEventArgs e)
		{
			PanelActionCancelEventHandler panelActionCancelEventHandler = (PanelActionCancelEventHandler)base.Events[UIPanelManager.EventPanelStartDrag];
			if (panelActionCancelEventHandler != null)
			{
				panelActionCancelEventHandler(this, e);
			}
		}

		[Description("Occurs when the Closed property is about to change in a panel or a panel group.")]
		public event PanelActionCancelEventHandler PanelClosedChanging
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelClosedChanging, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelClosedChanging, value);
			}
		}

		protected virtual void OnPanelClosedChanging(PanelActionCancelEventArgs e)
		{
			PanelActionCancelEventHandler panelActionCancelEventHandler = (PanelActionCancelEventHandler)base.Events[UIPanelManager.EventPanelClosedChanging];
			if (panelActionCancelEventHandler != null)
			{
				panelActionCancelEventHandler(this, e);
			}
		}

		[Description("Occurs when the DockStyle property in a panel or a panel group changes.")]
		public event PanelActionEventHandler PanelDockStyleChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelDockStyleChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelDockStyleChanged, value);
			}
		}

		protected virtual void OnPanelDockStyleChanged(PanelActionEventArgs e)
		{
			PanelActionEventHandler panelActionEventHandler = (PanelActionEventHandler)base.Events[UIPanelManager.EventPanelDockStyleChanged];
			if (panelActionEventHandler != null)
			{
				panelActionEventHandler(this, e);
			}
		}

		[Description("Occurs when the DockState property in a panel or a panel group changes.")]
		public event PanelActionEventHandler PanelDockStateChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelDockStateChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelDockStateChanged, value);
			}
		}

		protected virtual void OnPanelDockStateChanged(PanelActionEventArgs e)
		{
			PanelActionEventHandler panelActionEventHandler = (PanelActionEventHandler)base.Events[UIPanelManager.EventPanelDockStateChanged];
			if (panelActionEventHandler != null)
			{
				panelActionEventHandler(this, e);
			}
		}

		[Description("Occurs when the Closed property in a panel or a panel group changes.")]
		public event PanelActionEventHandler PanelClosedChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelClosedChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelClosedChanged, value);
			}
		}

		protected virtual void OnPanelClosedChanged(PanelActionEventArgs e)
		{
			PanelActionEventHandler panelActionEventHandler = (PanelActionEventHandler)base.Events[UIPanelManager.EventPanelClosedChanged];
			if (panelActionEventHandler != null)
			{
				panelActionEventHandler(this, e);
			}
		}

		[Description("Occurs when the user is has closed a panel or a panel group.")]
		public event PanelActionEventHandler PanelActivated
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelActivated, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelActivated, value);
			}
		}

		protected virtual void OnPanelActivated(PanelActionEventArgs e)
		{
			PanelActionEventHandler panelActionEventHandler = (PanelActionEventHandler)base.Events[UIPanelManager.EventPanelActivated];
			if (panelActionEventHandler != null)
			{
				panelActionEventHandler(this, e);
			}
		}

		[Description("Occurs when the user has closed a panel or a panel group.")]
		public event PanelActionEventHandler PanelDeactivate
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelDeactivate, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelDeactivate, value);
			}
		}

		protected virtual void OnPanelDeactivate(PanelActionEventArgs e)
		{
			PanelActionEventHandler panelActionEventHandler = (PanelActionEventHandler)base.Events[UIPanelManager.EventPanelDeactivate];
			if (panelActionEventHandler != null)
			{
				panelActionEventHandler(this, e);
			}
		}

		[Description("Occurs when the user is about to set a panel or a panel group as an autohide panel.")]
		public event PanelActionCancelEventHandler PanelAutoHideChanging
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelAutoHideChanging, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelAutoHideChanging, value);
			}
		}

		protected virtual void OnPanelAutoHideChanging(PanelActionCancelEventArgs e)
		{
			PanelActionCancelEventHandler panelActionCancelEventHandler = base.Events[UIPanelManager.EventPanelAutoHideChanging] as PanelActionCancelEventHandler;
			if (panelActionCancelEventHandler != null)
			{
				panelActionCancelEventHandler(this, e);
			}
		}

		[Description("Occurs when the user set a panel or a panel group as AutoHide.")]
		public event PanelActionEventHandler PanelAutoHideChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelAutoHideChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelAutoHideChanged, value);
			}
		}

		protected virtual void OnPanelAutoHideChanged(PanelActionEventArgs e)
		{
			PanelActionEventHandler panelActionEventHandler = (PanelActionEventHandler)base.Events[UIPanelManager.EventPanelAutoHideChanged];
			if (panelActionEventHandler != null)
			{
				panelActionEventHandler(this, e);
			}
		}

		[Description("Occurs when the user shows or hides an auto hide panel.")]
		public event PanelActionEventHandler PanelAutoHideActiveChanged
		{
			add
			{
				base.Events.AddHandler(UIPanelManager.EventPanelAutoHideActiveChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(UIPanelManager.EventPanelAutoHideActiveChanged, value);
			}
		}

		protected virtual void OnPanelAutoHideActiveChanged(PanelActionEventArgs e)
		{
			PanelActionEventHandler panelActionEventHandler = (PanelActionEventHandler)base.Events[UIPanelManager.EventPanelAutoHideActiveChanged];
			if (panelActionEventHandler != null)
			{
				panelActionEventHandler(this, e);
			}
		}

		/// <summary>
		/// Sets foz and raises the suspend count. Until the matching ResumePanelLayout,
		/// ArrangeControls, K() and UpdatePanelIndexes do nothing, so each call must be paired with
		/// exactly one resume.
		/// </summary>
		public void SuspendPanelLayout()
		{
			this.foz = true;
			this.y();
		}

		/// <summary>
		/// Returns at once when no suspend is active. It clears foz first, because
		/// UpdatePanelIndexes and ArrangeControls skip their work while it is set. Then it calls
		/// S() on each top-level panel, records the docked order in panelInfo, reorders children
		/// without another suspend, resumes container layout and recalculates the strips.
		/// </summary>
		public void ResumePanelLayout()
		{
			if (!this.foz)
			{
				return;
			}
			this.foz = false;
			foreach (UIPanelBase uIPanelBase in this.panels)
			{
				uIPanelBase.S();
			}
			this.UpdatePanelIndexes();
			this.ArrangeControls(false);
			this.a(true);
			this.z();
		}

		/// <summary>
		/// Each of these helpers wraps one panel event for the panel code; the cancelable ones
		/// return true unless a handler sets Cancel.
		/// </summary>
		internal bool d(UIPanelBase panel)
		{
			PanelActionCancelEventArgs panelActionCancelEventArgs = new PanelActionCancelEventArgs(panel, false);
			this.OnPanelAutoHideChanging(panelActionCancelEventArgs);
			return !panelActionCancelEventArgs.Cancel;
		}

		internal bool e(UIPanelBase panel)
		{
			PanelActionCancelEventArgs panelActionCancelEventArgs = new PanelActionCancelEventArgs(panel, false);
			this.OnPanelClosedChanging(panelActionCancelEventArgs);
			return !panelActionCancelEventArgs.Cancel;
		}

		internal void f(UIPanelBase panel)
		{
			this.OnPanelClosedChanged(new PanelActionEventArgs(panel));
		}

		internal void g(UIPanelBase panel)
		{
			this.OnPanelAutoHideChanged(new PanelActionEventArgs(panel));
		}

		internal void h(UIPanelBase panel)
		{
			this.OnPanelAutoHideActiveChanged(new PanelActionEventArgs(panel));
		}

		internal void i(UIPanelBase panel)
		{
			this.OnPanelDockStyleChanged(new PanelActionEventArgs(panel));
		}

		internal void j(UIPanelBase panel)
		{
			this.OnPanelDockStateChanged(new PanelActionEventArgs(panel));
		}

		internal bool B()
		{
			return this.initializing;
		}

		void ISupportInitialize.BeginInit()
		{
			this.initializing = true;
		}

		/// <summary>
		/// At run time this finishes initialization through D(). In design mode it does so only
		/// when a designer is attached and its a() returns true; otherwise initializing stays set.
		/// Without a preceding BeginInit, initializing is false and nothing happens.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			if (this.initializing && (!base.DesignMode || (this.designer != null && this.designer.a())))
			{
				this.D();
			}
		}

		/// <summary>
		/// Trims newPanelInfo, filled by the Add...PanelInfo calls, to entries for panels that
		/// exist, then normalizes both trees.
		/// </summary>
		private void PrunePanelInfo()
		{
			ArrayList arrayList = this.E();
			this.PrunePanelInfo(arrayList, this.newPanelInfo.DockedLayout.Panels);
			this.PrunePanelInfo(arrayList, this.newPanelInfo.FloatingLayout.Panels);
			this.newPanelInfo.DockedLayout.NormalizeChildren();
			this.newPanelInfo.FloatingLayout.NormalizeChildren();
		}

		/// <summary>
		/// Walks backwards so a removal does not shift entries still to be visited. A visible entry
		/// survives only when a panel with its Id exists, and an invisible entry always survives.
		/// Entries that are kept have their children pruned by the same rule; the children of a
		/// removed entry are not visited.
		/// </summary>
		private void PrunePanelInfo(ArrayList panelList, PanelLayoutInfoCollection infoCollection)
		{
			for (int i = infoCollection.Count - 1; i >= 0; i--)
			{
				PanelLayoutInfo jNSBI = infoCollection[i];
				bool flag = false;
				if (jNSBI.Visible)
				{
					foreach (UIPanelBase uIPanelBase in panelList)
					{
						if (uIPanelBase.Id == jNSBI.Id)
						{
							flag = true;
							break;
						}
					}
				}
				else
				{
					flag = true;
				}
				if (!flag)
				{
					infoCollection.Remove(jNSBI);
				}
				else
				{
					this.PrunePanelInfo(panelList, jNSBI.Panels);
				}
			}
		}

		/// <summary>
		/// A group's children are ended before the group itself, so the group's EndInit runs with
		/// its panels already initialized.
		/// </summary>
		private void EndInitPanels(UIPanelCollection panelCollection)
		{
			foreach (UIPanelBase uIPanelBase in panelCollection)
			{
				if (uIPanelBase is UIPanelGroup)
				{
					UIPanelGroup uIPanelGroup = (UIPanelGroup)uIPanelBase;
					this.EndInitPanels(uIPanelGroup.Panels);
				}
				((ISupportInitialize)uIPanelBase).EndInit();
			}
		}

		/// <summary>
		/// Completes deferred initialization in order. It clears initializing, applies panel info
		/// built during initialization (pruned first; EndPanelInfo returns early while
		/// initializing, so it must follow the reset), ends each panel's initialization, calls S()
		/// on top-level panels, then rebuilds strips and panels and starts tabbed MDI if requested.
		/// A stream set through LayoutStream is loaded last with initializing set again, so that
		/// load neither applies CurrentLayout nor reacts to container layout.
		/// </summary>
		internal void D()
		{
			this.initializing = false;
			if (this.newPanelInfo != null)
			{
				this.PrunePanelInfo();
				this.EndPanelInfo();
			}
			this.EndInitPanels(this.panels);
			foreach (UIPanelBase uIPanelBase in this.panels)
			{
				uIPanelBase.S();
			}
			this.UpdateAutoHideStrips();
			this.K();
			if (this.tabbedMdi)
			{
				this.UpdateTabbedMdi();
			}
			if (this.pendingLayoutStream != null)
			{
				this.initializing = true;
				this.LoadLayoutFile(this.pendingLayoutStream);
				this.pendingLayoutStream = null;
				this.initializing = false;
			}
		}

		/// <summary>
		/// Returns the cached list when one is set; otherwise a new depth-first list of every panel
		/// and group, each group before its children. A new list is a snapshot and does not follow
		/// later changes.
		/// </summary>
		internal ArrayList E()
		{
			if (this.panelListCache != null)
			{
				return this.panelListCache;
			}
			ArrayList arrayList = new ArrayList();
			this.CollectPanels(arrayList, this.panels);
			return arrayList;
		}

		private void CollectPanels(ArrayList panelList, UIPanelCollection panelCollection)
		{
			foreach (UIPanelBase uIPanelBase in panelCollection)
			{
				panelList.Add(uIPanelBase);
				if (uIPanelBase is UIPanelGroup)
				{
					this.CollectPanels(panelList, ((UIPanelGroup)uIPanelBase).Panels);
				}
			}
		}

		/// <summary>
		/// Puts each plain panel and each static group on or off a strip according to its AutoHide,
		/// then recalculates the strips; non-static groups are skipped.
		/// </summary>
		private void UpdateAutoHideStrips()
		{
			ArrayList arrayList = this.E();
			foreach (UIPanelBase uIPanelBase in arrayList)
			{
				if (UIPanelManager.k(uIPanelBase))
				{
					this.a(uIPanelBase, uIPanelBase.AutoHide);
				}
			}
			this.z();
		}

		/// <summary>
		/// True for a UIPanel or a static group. Any other argument is cast to UIPanelGroup, so it
		/// must be one of the two.
		/// </summary>
		internal static bool k(UIPanelBase panel)
		{
			return panel is UIPanel || ((UIPanelGroup)panel).StaticGroup;
		}

		/// <summary>
		/// Children take the new state before their group does; SetFloatingRecursive below follows
		/// the same order.
		/// </summary>
		private void SetDockedRecursive(UIPanelBase panel)
		{
			if (panel is UIPanelGroup)
			{
				foreach (UIPanelBase uIPanelBase in ((UIPanelGroup)panel).Panels)
				{
					this.SetDockedRecursive(uIPanelBase);
				}
			}
			panel.a(PanelDockState.Docked);
		}

		private void SetFloatingRecursive(UIPanelBase panel)
		{
			if (panel is UIPanelGroup)
			{
				foreach (UIPanelBase uIPanelBase in ((UIPanelGroup)panel).Panels)
				{
					this.SetFloatingRecursive(uIPanelBase);
				}
			}
			panel.a(PanelDockState.Floating);
		}

		internal void I()
		{
			// Activates the container's form under an assert of UIPermission for all windows,
			// reverted in finally; does nothing when there is no container or no form.
			if (this.containerControl != null)
			{
				Form form = UIHelper.a(this.containerControl);
				if (form != null)
				{
					new UIPermission(UIPermissionWindow.AllWindows).Assert();
					try
					{
						form.Activate();
					}
					finally
					{
						CodeAccessPermission.RevertAssert();
					}
				}
			}
		}

		internal UIPanelManagerDesigner J()
		{
			return this.designer;
		}

		internal void a(UIPanelManagerDesigner panelManagerDesigner)
		{
			this.designer = panelManagerDesigner;
		}

		/// <summary>
		/// Rebuilds the panel hierarchy from panelInfo inside SuspendPanelLayout so the changes lay
		/// out together. Floating entries are restored first and docked ones second, each inserted
		/// from index 0, so docked panels end up ahead of floating ones in Panels. Then groups are
		/// collapsed, strips updated and children reordered. Skipped while initializing or
		/// suspended.
		/// </summary>
		internal void K()
		{
			if (!this.initializing && !this.foz)
			{
				try
				{
					if (this.designer != null)
					{
						this.designer.b();
					}
					this.SuspendPanelLayout();
					this.RestorePanels(this.panelInfo.FloatingLayout, PanelDockState.Floating);
					this.RestorePanels(this.panelInfo.DockedLayout, PanelDockState.Docked);
					this.RemoveRedundantGroups();
					this.UpdateAutoHideStrips();
					this.ArrangeControls(false);
					this.ResumePanelLayout();
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// For each top-level entry, BuildPanel returns the panel or group to show. It is docked
		/// again at top level with the entry's dock style, sized from the root of its an() info,
		/// shown unless Closed, and inserted at the next index. flc is set around these steps and
		/// panelManager is set back to null afterwards.
		/// </summary>
		private void RestorePanels(PanelLayoutInfo rootInfo, PanelDockState dockState)
		{
			int index = 0;
			foreach (PanelLayoutInfo info in rootInfo.Panels)
			{
				UIPanelBase uIPanelBase = this.BuildPanel(info, dockState);
				if (uIPanelBase != null)
				{
					uIPanelBase.flc = true;
					uIPanelBase.a((UIPanelGroup)null, dockState, info.DockStyle);
					uIPanelBase.Size = uIPanelBase.an().Root.Size;
					uIPanelBase.Visible = !uIPanelBase.Closed;
					this.panels.Insert(index, uIPanelBase);
					uIPanelBase.panelManager = null;
					uIPanelBase.flc = false;
					index++;
				}
			}
		}

		/// <summary>
		/// Remembers the form's active control and calls UIHelper.gzu on the container when it
		/// holds focus, since collapsing groups can remove the parent of the focused control. It
		/// then normalizes both layout trees and collapses groups from the last top-level panel
		/// backwards. Focus goes back to the remembered control if it still belongs to the same
		/// top-level form and has a handle; otherwise L() chooses a target.
		/// </summary>
		public void RemoveRedundantGroups()
		{
			Control activeControl = null;
			if (this.containerControl != null && this.containerControl.TopLevelControl is Form)
			{
				activeControl = ((Form)this.containerControl.TopLevelControl).ActiveControl;
			}
			if (this.containerControl != null && this.containerControl.ContainsFocus)
			{
				UIHelper.gzu(this.containerControl);
			}
			this.panelInfo.DockedLayout.NormalizeChildren();
			this.panelInfo.FloatingLayout.NormalizeChildren();
			for (int i = this.panels.Count - 1; i >= 0; i--)
			{
				UIPanelBase uIPanelBase = this.panels[i];
				if (uIPanelBase is UIPanelGroup)
				{
					this.RemoveRedundantGroup((UIPanelGroup)uIPanelBase);
				}
			}
			new UIPermission(UIPermissionWindow.AllWindows).Assert();
			try
			{
				if (activeControl != null && activeControl.TopLevelControl == this.containerControl.TopLevelControl && activeControl.IsHandleCreated)
				{
					activeControl.Focus();
				}
				else
				{
					this.L();
				}
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}
		}

		/// <summary>
		/// Works bottom-up: nested groups are handled first, so a parent that becomes empty only
		/// after a child group is removed is still handled in the same pass. Static groups are
		/// always kept. An empty group is removed from its owner's Panels; a group with one child
		/// is replaced in its owner by that child, which takes the group's size. A removed group
		/// also leaves its designer container when it has one.
		/// </summary>
		private void RemoveRedundantGroup(UIPanelGroup group)
		{
			for (int i = group.Panels.Count - 1; i >= 0; i--)
			{
				UIPanelBase uIPanelBase = group.Panels[i];
				if (uIPanelBase is UIPanelGroup)
				{
					this.RemoveRedundantGroup((UIPanelGroup)uIPanelBase);
				}
			}
			if (!group.StaticGroup)
			{
				if (group.Panels.Count == 0)
				{
					group.flc = true;
					group.al().Panels.Remove(group);
					group.flc = false;
					if (group.Container != null)
					{
						group.Container.Remove(group);
					}
				}
				else if (group.Panels.Count == 1)
				{
					UIPanelBase remainingPanel = group.Panels[0];
					remainingPanel.flc = true;
					group.flc = true;
					remainingPanel.b((IPanelOwner)this);
					group.al().Panels.a(group, remainingPanel);
					remainingPanel.Size = group.Size;
					if (group.Container != null)
					{
						group.Container.Remove(group);
					}
					group.flc = false;
					remainingPanel.flc = false;
				}
			}
		}

		/// <summary>
		/// Picks a focus target among the container's children. The first Fill-docked child of any
		/// type wins at once; before one is reached, the selectable tab stop with the lowest
		/// TabIndex that is not a panel, strip or auto-hide pop-up is kept. With no candidate,
		/// UIHelper.gzu is called on the left strip.
		/// </summary>
		internal void L()
		{
			if (this.containerControl != null)
			{
				Control focusTarget = null;
				foreach (Control control in this.containerControl.Controls)
				{
					if (control.Dock == DockStyle.Fill)
					{
						focusTarget = control;
						break;
					}
					if (!(control is UIPanelBase) && !(control is UIAutoHideStrip) && !(control is UIAutoHidePanel) && control.CanSelect && control.TabStop)
					{
						if (focusTarget == null || control.TabIndex < focusTarget.TabIndex)
						{
							focusTarget = control;
						}
					}
				}
				if (focusTarget == null)
				{
					UIHelper.gzu(this.autoHideLeftStrip);
					return;
				}
				UIHelper.gzu(focusTarget);
			}
		}

		/// <summary>
		/// Recursively turns a layout entry into a panel. A leaf entry gives the existing panel
		/// with that Id and dock state, or null. A group entry builds its children first. With two
		/// or more children, or when it is a visible static group, it reuses or creates the
		/// UIPanelGroup and inserts the children in order. A hidden static group returns the
		/// existing group as it is, a single child stands in for its group, and no children give
		/// null.
		/// </summary>
		private UIPanelBase BuildPanel(PanelLayoutInfo info, PanelDockState dockState)
		{
			UIPanelBase uIPanelBase = this.FindPanel(info.Id, dockState);
			if (info.IsGroup)
			{
				ArrayList childPanels = new ArrayList();
				foreach (PanelLayoutInfo childInfo in info.Panels)
				{
					UIPanelBase childPanel = this.BuildPanel(childInfo, dockState);
					if (childPanel != null)
					{
						childPanels.Add(childPanel);
					}
				}
				if (childPanels.Count > 1 || (info.StaticGroup && info.Visible))
				{
					UIPanelGroup uIPanelGroup;
					if (uIPanelBase == null)
					{
						// A new group is linked to this entry and to the entry with the same Id in
						// the other dock-state tree, when that tree has one.
						uIPanelGroup = new UIPanelGroup(info.Id);
						uIPanelGroup.panelManager = this;
						if (dockState == PanelDockState.Docked)
						{
							uIPanelGroup.dockedInfo = info;
							PanelLayoutInfo floatingInfo = this.panelInfo.FloatingLayout.Panels[info.Id];
							if (floatingInfo != null)
							{
								uIPanelGroup.floatingInfo = floatingInfo;
							}
						}
						else
						{
							uIPanelGroup.floatingInfo = info;
							PanelLayoutInfo dockedInfo = this.panelInfo.DockedLayout.Panels[info.Id];
							if (dockedInfo != null)
							{
								uIPanelGroup.dockedInfo = dockedInfo;
							}
						}
						if (uIPanelGroup.Panels.Count > 0 || uIPanelGroup.StaticGroup)
						{
							((UIPanelBase)uIPanelGroup).b(dockState);
						}
					}
					else
					{
						uIPanelGroup = (UIPanelGroup)uIPanelBase;
					}
					// Children are inserted in their stored order between SuspendGroupLayout and
					// ResumeGroupLayout, so the group is laid out after all insertions rather than
					// after each one.
					uIPanelGroup.SuspendGroupLayout();
					uIPanelGroup.GroupStyle = info.GroupStyle;
					for (int i = 0; i < childPanels.Count; i++)
					{
						UIPanelBase childPanel2 = (UIPanelBase)childPanels[i];
						childPanel2.flc = true;
						uIPanelGroup.Panels.Insert(i, childPanel2);
						childPanel2.flc = false;
					}
					uIPanelGroup.ResumeGroupLayout();
					return uIPanelGroup;
				}
				if (info.StaticGroup)
				{
					return uIPanelBase;
				}
				if (childPanels.Count == 1)
				{
					return (UIPanelBase)childPanels[0];
				}
				return null;
			}
			return uIPanelBase;
		}

		/// <summary>
		/// Matches the Id and requires the panel's g() to equal the requested dock state; E()
		/// supplies the panels, so a set cache limits the search.
		/// </summary>
		private UIPanelBase FindPanel(Guid id, PanelDockState dockState)
		{
			ArrayList arrayList = this.E();
			foreach (UIPanelBase uIPanelBase in arrayList)
			{
				if (uIPanelBase.Id == id && uIPanelBase.g() == dockState)
				{
					return uIPanelBase;
				}
			}
			return null;
		}

		private UIPanelBase FindPanel(Guid id)
		{
			ArrayList arrayList = this.E();
			foreach (UIPanelBase uIPanelBase in arrayList)
			{
				if (uIPanelBase.Id == id)
				{
					return uIPanelBase;
				}
			}
			return null;
		}

		/// <summary>
		/// Reads the settings section unless the mode is TabbedMdiLayout, and the MDI section
		/// unless it is PanelLayout, so All reads both. VisualStyle and UseThemes go through their
		/// setters, which rebuild painters and raise events. The Allow flags, colors and sizes are
		/// written straight to fields, without the refresh their setters would do. An absent value
		/// takes the same default InitializeMembers uses, and an absent nested object is Reset.
		/// </summary>
		internal void a(JanusLayoutReader reader, PersistMode mode, bool readPanels)
		{
			if (mode != PersistMode.TabbedMdiLayout)
			{
				this.SuspendPanelLayout();
				this.VisualStyle = (PanelVisualStyle)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u000C3)/;6\t.#6?"), typeof(PanelVisualStyle), PanelVisualStyle.Office2003);
				this.UseThemes = Convert.ToBoolean(JanusLayoutReader.GetPropertyValue(reader, bm.a("\u000F)?\u000E2?7?)"), typeof(bool), true));
				this.allowPanelDrag = Convert.ToBoolean(JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001B665-\n;4?6\u001E(;="), typeof(bool), true));
				this.allowPanelDrop = Convert.ToBoolean(JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001B665-\n;4?6\u001E(5*"), typeof(bool), true));
				this.allowPanelResize = Convert.ToBoolean(JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001B665-\n;4?6\u0008?)3 ?"), typeof(bool), true));
				this.backColorAutoHideStrip = (Color)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0018;91\u0019565(\u001B/.5\u00123>?\t.(3*"), typeof(Color), Color.Empty);
				this.backColorSplitter = (Color)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0018;91\u0019565(\t*63..?("), typeof(Color), Color.Empty);
				// defaultPanelSettings, panelPadding and tabStripFormatStyle are deserialized into
				// the existing objects rather than replaced, so references held elsewhere stay
				// valid.
				PropertyValue propertyValue = reader[bm.a("\u001E?<;/6.\n;4?6\t?..34=)")];
				if (propertyValue != null)
				{
					propertyValue.DeserializeObject(this.defaultPanelSettings);
				}
				else
				{
					this.defaultPanelSettings.Reset();
				}
				this.defaultTabGroupStyle = (TabGroupStyle)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001E?<;/6.\u000E;8\u001D(5/*\t.#6?"), typeof(TabGroupStyle), TabGroupStyle.Tab);
				propertyValue = reader[bm.a("\n;4?6\n;>>34=")];
				if (propertyValue != null)
				{
					propertyValue.DeserializeObject(this.panelPadding);
				}
				else
				{
					this.panelPadding.Reset();
				}
				this.splitterSize = Convert.ToInt32(JanusLayoutReader.GetPropertyValue(reader, bm.a("\t*63..?(\t3 ?"), typeof(int), 4));
				propertyValue = reader[bm.a("\u001C5(7;.\t.#6?\u000E;8\t.(3*")];
				if (propertyValue != null)
				{
					propertyValue.DeserializeObject(this.tabStripFormatStyle);
				}
				else
				{
					this.tabStripFormatStyle.Reset();
				}
				if (readPanels)
				{
					this.ReadPanels(reader);
				}
				this.ResumePanelLayout();
				this.UpdateAutoHideStrips();
			}
			if (mode != PersistMode.PanelLayout)
			{
				this.ReadMdiLayout(reader);
			}
		}

		/// <summary>
		/// Removes panels from the end of a copied Panels array, so the removals do not disturb the
		/// loop.
		/// </summary>
		private void ClearAutoHideStrip(UIAutoHideStrip strip)
		{
			UIPanelBase[] stripPanels = strip.Panels;
			for (int i = stripPanels.Length - 1; i >= 0; i--)
			{
				strip.RemovePanel(stripPanels[i]);
			}
		}

		/// <summary>
		/// Rebuilds the panel set from a reader. Each existing panel is first marked through a()
		/// with one marker string. Stored entries are read under numbered keys until one is
		/// missing; each is matched by Id to an existing panel, which gets a second marker, or
		/// creates a new UIPanel, or a UIPanelGroup when the entry has a group-style value, marked
		/// with a third. Panels left with the first marker are detached and disposed at the end,
		/// new ones are registered with the designer container, and the hierarchy is restored from
		/// the read panelInfo.
		/// </summary>
		private void ReadPanels(JanusLayoutReader reader)
		{
			this.ClearAutoHideStrip(this.autoHideBottomStrip);
			this.ClearAutoHideStrip(this.autoHideLeftStrip);
			this.ClearAutoHideStrip(this.autoHideTopStrip);
			this.ClearAutoHideStrip(this.autoHideRightStrip);
			if (this.containerControl != null && this.containerControl.ContainsFocus)
			{
				UIHelper.gzu(this.containerControl);
			}
			ArrayList arrayList = this.E();
			foreach (UIPanelBase uIPanelBase in arrayList)
			{
				uIPanelBase.a(bm.a("\u0008?75,?"));
				uIPanelBase.panelManager = this;
			}
			PropertyValue propertyValue = reader[bm.a("\u001E591\u00134<5")];
			// panelInfo is replaced before the entries are matched, so each panel's dockedInfo and
			// floatingInfo come from the new trees.
			this.panelInfo = new PanelLayoutStore(this);
			if (propertyValue != null)
			{
				propertyValue.DeserializeObject(this.panelInfo);
			}
			ArrayList arrayList2 = new ArrayList();
			int num = 0;
			PropertyValue panelValue = reader[bm.a("\n;4?6") + num];
			while (panelValue != null)
			{
				JanusLayoutReader layoutReader = panelValue.GetLayoutReader();
				Guid guid = (Guid)layoutReader[bm.a("\u0013>")].GetValue(typeof(Guid));
				UIPanelBase uIPanelBase2 = this.FindPanel(guid, arrayList);
				if (uIPanelBase2 != null)
				{
					uIPanelBase2.a(bm.a("\u001F\"3).34="));
				}
				else
				{
					propertyValue = layoutReader[bm.a("\u001D(5/*\t.#6?")];
					if (propertyValue == null)
					{
						uIPanelBase2 = new UIPanel(guid);
					}
					else
					{
						uIPanelBase2 = new UIPanelGroup(guid);
					}
					uIPanelBase2.a(bm.a("\u0019(?;.?>"));
				}
				panelValue.DeserializeObject(uIPanelBase2);
				arrayList2.Add(uIPanelBase2);
				// A group's deserialized StaticGroup flag is copied into its layout entries, so
				// the group's own value overrides the stored trees.
				PanelLayoutInfo jNSBI = this.panelInfo.DockedLayout.Find(uIPanelBase2.Id);
				if (jNSBI != null)
				{
					UIPanelGroup uIPanelGroup = uIPanelBase2 as UIPanelGroup;
					if (uIPanelGroup != null)
					{
						jNSBI.StaticGroup = uIPanelGroup.StaticGroup;
					}
					uIPanelBase2.dockedInfo = jNSBI;
				}
				jNSBI = this.panelInfo.FloatingLayout.Find(uIPanelBase2.Id);
				if (jNSBI != null)
				{
					UIPanelGroup uIPanelGroup2 = uIPanelBase2 as UIPanelGroup;
					if (uIPanelGroup2 != null)
					{
						jNSBI.StaticGroup = uIPanelGroup2.StaticGroup;
					}
					uIPanelBase2.floatingInfo = jNSBI;
				}
				uIPanelBase2.Visible = !uIPanelBase2.Closed;
				num++;
				panelValue = reader[bm.a("\n;4?6") + num];
			}
			ArrayList arrayList3 = new ArrayList();
			foreach (UIPanelBase uIPanelBase3 in arrayList)
			{
				// Panels whose ak() value equals the first marker had no entry in the reader. They
				// lose their manager and AutoHide, get b(null), leave the designer container
				// together with any inner container, and are queued for disposal; errors from the
				// container are ignored.
				if ((string)uIPanelBase3.ak() == bm.a("\u0008?75,?"))
				{
					uIPanelBase3.panelManager = null;
					uIPanelBase3.AutoHide = false;
					uIPanelBase3.b(null);
					arrayList3.Add(uIPanelBase3);
					try
					{
						if (base.Container != null)
						{
							base.Container.Remove(uIPanelBase3);
							if (uIPanelBase3 is UIPanel)
							{
								base.Container.Remove(((UIPanel)uIPanelBase3).InnerContainer);
							}
						}
					}
					catch
					{
					}
				}
			}
			arrayList = arrayList2;
			foreach (UIPanelBase uIPanelBase4 in arrayList)
			{
				if ((string)uIPanelBase4.ak() == bm.a("\u0019(?;.?>"))
				{
					// text is the designer name offered for a new panel's inner container. It
					// becomes the panel's name plus a fixed suffix only when adding the panel
					// under its own Name succeeds.
					string text = bm.a("Caarc");
					if (base.Container != null)
					{
						if (uIPanelBase4.Name.Length > 0)
						{
							// Adding under a name already in use throws, so the fallback adds the
							// panel without a name and copies the site's generated name back into
							// Name; the inner container follows the same pattern.
							try
							{
								base.Container.Add(uIPanelBase4, uIPanelBase4.Name);
								text = uIPanelBase4.Name + bm.a("\u001954.;34?(");
							}
							catch
							{
								base.Container.Add(uIPanelBase4);
								if (uIPanelBase4.Site != null)
								{
									uIPanelBase4.Name = uIPanelBase4.Site.Name;
								}
							}
						}
						else
						{
							base.Container.Add(uIPanelBase4);
						}
						if (uIPanelBase4 is UIPanel)
						{
							UIPanel uIPanel = (UIPanel)uIPanelBase4;
							try
							{
								base.Container.Add(uIPanel.InnerContainer, text);
							}
							catch
							{
								base.Container.Add(uIPanel.InnerContainer);
								if (uIPanel.InnerContainer.Site != null)
								{
									uIPanel.InnerContainer.Name = uIPanel.InnerContainer.Site.Name;
								}
							}
						}
					}
				}
			}
			// The read list serves as E()'s cache while the hierarchy is restored, so lookups see
			// exactly the panels from the reader. Docked entries are restored before floating ones
			// here, the opposite of K(). Afterwards every panel's panelManager is reset to null,
			// discarded panels are disposed, groups collapsed and strips updated.
			this.panelListCache = arrayList;
			this.RestorePanels(this.panelInfo.DockedLayout, PanelDockState.Docked);
			this.RestorePanels(this.panelInfo.FloatingLayout, PanelDockState.Floating);
			foreach (UIPanelBase uIPanelBase5 in this.panelListCache)
			{
				uIPanelBase5.S();
			}
			this.panelListCache = null;
			foreach (UIPanelBase uIPanelBase6 in this.E())
			{
				uIPanelBase6.panelManager = null;
			}
			foreach (UIPanelBase uIPanelBase7 in arrayList3)
			{
				uIPanelBase7.Dispose();
			}
			this.RemoveRedundantGroups();
			this.UpdateAutoHideStrips();
		}

		private UIPanelBase FindPanel(Guid id, ArrayList panelList)
		{
			foreach (UIPanelBase uIPanelBase in panelList)
			{
				if (uIPanelBase.Id == id)
				{
					return uIPanelBase;
				}
			}
			return null;
		}

		public static string GetUIVersionString()
		{
			return typeof(UIPanelManager).Assembly.GetName().Version.ToString();
		}

		/// <summary>
		/// Applies a layout once without making it current and raises no layout events itself. A
		/// null layout, or one with an empty LayoutString, throws ArgumentNullException; an
		/// unresolvable one throws InvalidOperationException.
		/// </summary>
		public void LoadLayout(UIPanelLayout layout)
		{
			if (layout == null || layout.LayoutString == string.Empty)
			{
				throw new ArgumentNullException();
			}
			if (!layout.IsResolvable)
			{
				throw new InvalidOperationException();
			}
			layout = layout.GetMergedLayout();
			JanusLayoutReader janusLayoutReader = JanusLayoutReader.FromLayout(layout);
			PropertyValue propertyValue = janusLayoutReader[bm.a("\u000F\u0013\n;4?6\u0017;4;=?(")];
			if (propertyValue != null)
			{
				propertyValue.DeserializeObject(this);
			}
		}

		public void LoadLayoutFile(Stream stream)
		{
			this.ReadLayoutFile(stream, PersistMode.All);
		}

		/// <summary>
		/// Does nothing when the stream lacks the root entry. Otherwise Layouts is cleared and
		/// refilled. When the layout from FindCurrentLayout exists, only the MDI section is read
		/// here, and making that layout current applies its panels. Otherwise settings, panels and
		/// MDI come from the stream, CurrentLayout is cleared and LayoutLoad fires.
		/// </summary>
		private void ReadLayoutFile(Stream stream, PersistMode mode)
		{
			JanusLayoutReader janusLayoutReader = JanusLayoutReader.FromStream(stream);
			PropertyValue propertyValue = janusLayoutReader[bm.a("\n;4?6\u0017;4;=?(\u0016;#5/.\u001C36?")];
			if (propertyValue != null)
			{
				JanusLayoutReader layoutReader = propertyValue.GetLayoutReader();
				this.layouts.Clear();
				propertyValue = layoutReader[bm.a("\u0016;#5/.)")];
				if (propertyValue != null)
				{
					propertyValue.DeserializeObject(this.layouts);
				}
				UIPanelLayout panelLayout = this.layouts.FindCurrentLayout();
				if (panelLayout != null)
				{
					mode = PersistMode.TabbedMdiLayout;
				}
				this.a(layoutReader, mode, panelLayout == null);
				if (panelLayout != null)
				{
					this.CurrentLayout = panelLayout;
				}
				else
				{
					this.CurrentLayout = null;
					this.OnLayoutLoad(EventArgs.Empty);
				}
			}
		}

		public void SaveLayoutFile(Stream stream)
		{
			this.SaveLayoutFile(stream, PersistMode.All);
		}

		/// <summary>
		/// Brings the current layout up to date with Update() first, then writes this manager as
		/// the root entry. persistMode holds the requested mode only while the writer runs, for
		/// Serialize below to read, and is set back to PanelLayout in finally even when writing
		/// fails.
		/// </summary>
		public void SaveLayoutFile(Stream stream, PersistMode persistMode)
		{
			if (this.currentLayout != null)
			{
				this.currentLayout.Update();
			}
			this.persistMode = persistMode;
			try
			{
				PropertyValue propertyValue = new PropertyValue(bm.a("\n;4?6\u0017;4;=?(\u0016;#5/.\u001C36?"), this);
				propertyValue.LayoutType = "ContainerReact";
				JanusLayoutWriter janusLayoutWriter = new JanusLayoutWriter(propertyValue, true);
				janusLayoutWriter.FillStream(stream);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				this.persistMode = PersistMode.PanelLayout;
			}
		}

		/// <summary>
		/// Captures current settings and panels into a new UIPanelLayout without touching Layouts
		/// or CurrentLayout; the MDI section is not included.
		/// </summary>
		public UIPanelLayout GetLayout()
		{
			UIPanelLayout layout = new UIPanelLayout();
			JanusLayoutWriter janusLayoutWriter = new JanusLayoutWriter();
			this.a(janusLayoutWriter);
			JanusLayoutWriter.StoreInLayout(bm.a("\u000F\u0013\n;4?6\u0017;4;=?("), janusLayoutWriter, layout);
			return layout;
		}

		/// <summary>
		/// Writes only values that differ from the InitializeMembers defaults, so a default setting
		/// is absent from the output and reads back as that default. Every panel from E(), nested
		/// ones included, is written under a numbered key from 0 in depth-first order, and
		/// panelInfo is added only when there is at least one panel.
		/// </summary>
		internal void a(JanusLayoutWriter writer)
		{
			if (!this.allowPanelDrag)
			{
				writer.AddValue(bm.a("\u001B665-\n;4?6\u001E(;="), this.allowPanelDrag);
			}
			if (!this.allowPanelDrop)
			{
				writer.AddValue(bm.a("\u001B665-\n;4?6\u001E(5*"), this.allowPanelDrop);
			}
			if (!this.allowPanelResize)
			{
				writer.AddValue(bm.a("\u001B665-\n;4?6\u0008?)3 ?"), this.allowPanelResize);
			}
			if (this.backColorAutoHideStrip != Color.Empty)
			{
				writer.AddValue(bm.a("\u0018;91\u0019565(\u001B/.5\u00123>?\t.(3*"), this.backColorAutoHideStrip);
			}
			if (this.backColorSplitter != Color.Empty)
			{
				writer.AddValue(bm.a("\u0018;91\u0019565(\t*63..?("), this.backColorSplitter);
			}
			if (this.defaultPanelSettings.ShouldSerialize())
			{
				writer.AddValue(bm.a("\u001E?<;/6.\n;4?6\t?..34=)"), this.defaultPanelSettings);
			}
			if (this.defaultTabGroupStyle != TabGroupStyle.Tab)
			{
				writer.AddValue(bm.a("\u001E?<;/6.\u000E;8\u001D(5/*\t.#6?"), this.defaultTabGroupStyle);
			}
			if (this.visualStyle != PanelVisualStyle.Office2003)
			{
				writer.AddValue(bm.a("\u000C3)/;6\t.#6?"), this.visualStyle);
			}
			if (this.panelPadding.ShouldSerialize())
			{
				writer.AddValue(bm.a("\n;4?6\n;>>34="), this.panelPadding);
			}
			if (this.splitterSize != 4)
			{
				writer.AddValue(bm.a("\t*63..?(\t3 ?"), this.splitterSize);
			}
			if (!this.tabStripFormatStyle.IsEmpty)
			{
				writer.AddValue(bm.a("\u001C5(7;.\t.#6?\u000E;8\t.(3*"), this.tabStripFormatStyle);
			}
			if (!this.useThemes)
			{
				writer.AddValue(bm.a("\u000F)?\u000E2?7?)"), this.useThemes);
			}
			if (this.BuiltInTexts.gyv())
			{
				writer.AddValue(bm.a("\u0018/36.\u00134.\u000E?\".)"), this.builtInTexts);
			}
			int num = 0;
			ArrayList arrayList = this.E();
			foreach (UIPanelBase value in arrayList)
			{
				writer.AddValue(bm.a("\n;4?6") + num, value);
				num++;
			}
			if (arrayList.Count > 0)
			{
				writer.AddValue(bm.a("\u001E591\u00134<5"), this.panelInfo);
			}
		}

		/// <summary>
		/// These IJanusControl members describe a component with no control, data source, field
		/// owners, watermark or item persistence: they return null, empty or false, or throw
		/// NotSupportedException.
		/// </summary>
		System.Windows.Forms.Control IJanusControl.Control
		{
			get
			{
				return null;
			}
		}

		string IJanusControl.DataMember
		{
			get
			{
				return string.Empty;
			}
		}

		object IJanusControl.DataSource
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Only the IJanusControl and IJanusFormatStyle types can be created; any other type throws
		/// NotSupportedException.
		/// </summary>
		object IJanusControl.CreateObject(Type type)
		{
			if (type == typeof(IJanusControl))
			{
				return new UIPanelManager();
			}
			if (type == typeof(IJanusFormatStyle))
			{
				return new UIFormatStyle();
			}
			throw new NotSupportedException();
		}

		bool IJanusControl.CanHaveRootFieldOwner
		{
			get
			{
				return false;
			}
		}

		IJanusFieldOwner IJanusControl.RootFieldOwner
		{
			get
			{
				return null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		int IJanusControl.FieldOwnersCount
		{
			get
			{
				return 0;
			}
		}

		IJanusFieldOwner IJanusControl.GetFieldOwner(int index)
		{
			return null;
		}

		System.Collections.IList IJanusControl.FormatStyles
		{
			get
			{
				ArrayList arrayList = new ArrayList();
				return arrayList;
			}
		}

		IJanusLayout IJanusControl.GetLayout()
		{
			return this.GetLayout();
		}

		string IJanusControl.GetVersionString()
		{
			return UIPanelManager.GetUIVersionString();
		}

		ImageList IJanusControl.ImageList
		{
			get
			{
				return this.imageList;
			}
		}

		ImageList IJanusControl.LargeImageList
		{
			get
			{
				return this.largeImageList;
			}
		}

		System.Collections.IList IJanusControl.Layouts
		{
			get
			{
				return this.layouts;
			}
		}

		void IJanusControl.LoadItems(Stream stream)
		{
			throw new NotSupportedException();
		}

		void IJanusControl.SaveItems(Stream stream)
		{
			throw new NotSupportedException();
		}

		void IJanusControl.LoadItems(Stream stream, bool overWriteFields)
		{
			throw new NotSupportedException();
		}

		void IJanusControl.LoadJanusLayout(IJanusLayout layout)
		{
			// Only a UIPanelLayout can be loaded; any other IJanusLayout throws
			// InvalidOperationException before anything changes.
			if (!(layout is UIPanelLayout))
			{
				throw new InvalidOperationException();
			}
			this.LoadLayout((UIPanelLayout)layout);
		}

		void IJanusControl.LoadLayout(Stream stream)
		{
			this.LoadLayoutFile(stream);
		}

		void IJanusControl.SaveLayout(Stream stream)
		{
			this.SaveLayoutFile(stream);
		}

		IJanusWatermarkImage IJanusControl.WatermarkImage
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The five listed features return true; every other feature returns false.
		/// </summary>
		bool IJanusControl.Supports(ControlSupportedFeature feature)
		{
			ControlSupportedFeature controlSupportedFeature = feature;
			switch (controlSupportedFeature)
			{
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

		IJanusLayout IJanusControl.CreateLayoutFromStream(Stream stream)
		{
			return UIPanelLayout.FromStream(stream);
		}

		IJanusLayout IJanusControl.CreateLayoutFromXMLReader(XmlReader xmlReader)
		{
			return UIPanelLayout.FromXMLReader(xmlReader);
		}

		IJanusLayout IJanusControl.CreateLayoutFromXMLString(string xmlString)
		{
			return UIPanelLayout.FromXMLString(xmlString);
		}

		Type IJanusControl.PredefinedFormatStyles
		{
			get
			{
				return null;
			}
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			get
			{
				return null;
			}
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Always reads settings and panels and never the MDI section, whatever persistMode holds.
		/// </summary>
		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			this.a(reader, PersistMode.PanelLayout, true);
		}

		/// <summary>
		/// With a current layout, that layout is updated and settings and panels are not written
		/// here; otherwise they are written unless only the MDI layout is requested. The MDI
		/// section follows unless the mode is PanelLayout, and the Layouts collection when the mode
		/// is not TabbedMdiLayout and it is non-empty. Outside a SaveLayoutFile call persistMode is
		/// PanelLayout, so no MDI section is written.
		/// </summary>
		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
		{
			if (this.currentLayout != null)
			{
				this.currentLayout.Update();
			}
			else
			{
				if (this.persistMode != PersistMode.TabbedMdiLayout)
				{
					this.a(info);
				}
			}
			if (this.persistMode != PersistMode.PanelLayout)
			{
				this.WriteMdiLayout(info);
			}
			if (this.persistMode != PersistMode.TabbedMdiLayout && this.layouts.Count > 0)
			{
				info.AddValue(bm.a("\u0016;#5/.)"), this.layouts);
			}
		}

		/// <summary>
		/// Writes TabbedMdi only when true, the settings only when ShouldSerialize says so, and the
		/// MDI manager only when it has groups. ReadMdiLayout treats each absent value as false,
		/// Reset and unchanged respectively.
		/// </summary>
		private void WriteMdiLayout(JanusLayoutWriter writer)
		{
			if (this.tabbedMdi)
			{
				writer.AddValue(bm.a("\u000E;88?>\u0017>3"), this.tabbedMdi);
			}
			if (this.tabbedMdiSettings.ShouldSerialize())
			{
				writer.AddValue(bm.a("\u000E;88?>\u0017>3\t?..34=)"), this.tabbedMdiSettings);
			}
			if (this.mdiManager != null && this.mdiManager.Groups.Count > 0)
			{
				writer.AddValue(bm.a("\u0004dmX(\u0005"), this.mdiManager);
			}
		}

		private void ReadMdiLayout(JanusLayoutReader reader)
		{
			// Goes through the TabbedMdi setter, so outside initialization the MDI manager can be
			// recreated before the stored groups are read into it. Without a manager the stored
			// groups are ignored.
			this.TabbedMdi = Convert.ToBoolean(JanusLayoutReader.GetPropertyValue(reader, bm.a("\u000E;88?>\u0017>3"), typeof(bool), false));
			PropertyValue propertyValue = reader[bm.a("\u000E;88?>\u0017>3\t?..34=)")];
			if (propertyValue != null)
			{
				propertyValue.DeserializeObject(this.tabbedMdiSettings);
			}
			else
			{
				this.tabbedMdiSettings.Reset();
			}
			if (this.mdiManager != null)
			{
				propertyValue = reader[bm.a("\u0004dmX(\u0005")];
				if (propertyValue != null)
				{
					propertyValue.DeserializeObject(this.mdiManager);
				}
			}
		}

		internal void a(string propertyName, UIPanelBase panel)
		{
			// Forwards to the designer when one is attached; without one the call does nothing.
			// The next method behaves the same way.
			if (this.designer != null)
			{
				this.designer.a(propertyName, panel);
			}
		}

		internal void b(string propertyName, UIPanelBase panel)
		{
			if (this.designer != null)
			{
				this.designer.b(propertyName, panel);
			}
		}

		/// <summary>
		/// Lets RestoreMdiChildForm handlers supply the form for a restored tab. The form is
		/// attached, and true returned, only when it is contained in the MDI form, so an MDI
		/// manager must exist whenever a handler supplies a form.
		/// </summary>
		internal bool f(UIMdiChildTab tab)
		{
			RestoreMdiChildFormEventArgs restoreArgs = new RestoreMdiChildFormEventArgs(tab);
			this.OnRestoreMdiChildForm(restoreArgs);
			if (restoreArgs.Form != null && ((Control)this.mdiManager.MdiForm).Contains(restoreArgs.Form))
			{
				tab.a(restoreArgs.Form);
				return true;
			}
			return false;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public UIMdiTabGroup[] MdiTabGroups
		{
			// A copy of the groups, empty without an MDI manager; changing the array does not
			// change the groups.
			get
			{
				int count = 0;
				if (this.mdiManager != null)
				{
					count = this.mdiManager.Groups.Count;
				}
				UIMdiTabGroup[] array = new UIMdiTabGroup[count];
				if (this.mdiManager != null)
				{
					this.mdiManager.Groups.CopyTo(array, 0);
				}
				return array;
			}
		}

		[LocalizableAttribute(true), Description("Determines whether Mdi child form should be presented as tabs in one or more groups."), DefaultValueAttribute(false)]
		public bool TabbedMdi
		{
			get
			{
				return this.tabbedMdi;
			}
			set
			{
				try
				{
					// Turning tabbed MDI on throws when a container is set and is not a Form; with
					// no container it is accepted and takes effect later. A change is applied at
					// once unless initializing, in which case D() applies it.
					bool flag = false;
					if (this.containerControl != null && !(this.containerControl is Form))
					{
						flag = true;
					}
					if (flag && value)
					{
						throw new InvalidOperationException(bm.a("h}m~\\~BPFO\u000ey{_`Qdg\t§©³Algo\u0011}WjJ\"uu\u0004{nuRkVb~KuMFQ"));
					}
					if (this.tabbedMdi != value)
					{
						this.tabbedMdi = value;
						if (!this.initializing)
						{
							this.UpdateTabbedMdi();
						}
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		[LocalizableAttribute(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BuiltInTextList BuiltInTexts
		{
			get
			{
				// Created on first use and kept; BuiltInTextsData and the layout writer read
				// through this property.
				if (this.builtInTexts == null)
				{
					this.builtInTexts = new BuiltInTextList(this);
				}
				return this.builtInTexts;
			}
		}

		[LocalizableAttribute(true), Browsable(false)]
		public string BuiltInTextsData
		{
			get
			{
				return this.BuiltInTexts.b();
			}
			set
			{
				this.BuiltInTexts.a(value);
			}
		}

		public bool ShouldSerializeBuiltInTextsData()
		{
			return this.BuiltInTexts.gyv();
		}

		public void ResetBuiltInTextsData()
		{
			this.BuiltInTexts.Reset();
		}

		private MdiManager GetMdiManager()
		{
			return this.mdiManager;
		}

		private void SetMdiManager(MdiManager manager)
		{
			// Calls gya() on the outgoing manager before replacing it; assigning the same instance
			// does nothing.
			if (this.mdiManager != manager)
			{
				if (this.mdiManager != null)
				{
					this.mdiManager.gya();
				}
				this.mdiManager = manager;
			}
		}

		private void UpdateTabbedMdi()
		{
			// Creates a new MdiManager only at run time with tabbed MDI on and a Form container,
			// releasing the old one first by setting null. Any other combination only releases the
			// manager.
			if (this.tabbedMdi && this.containerControl is Form && !base.DesignMode)
			{
				Form form = (Form)this.containerControl;
				this.SetMdiManager(null);
				this.SetMdiManager(new MdiManager(this, form));
				return;
			}
			this.SetMdiManager(null);
		}

		private void UpdatePanelIndexes()
		{
			// Records each top-level docked panel's position in DockedPanels as its visible index
			// in the docked tree. Skipped while foz is set, which is why ResumePanelLayout clears
			// foz first.
			if (!this.foz)
			{
				UIPanelBase[] dockedPanels = this.DockedPanels;
				for (int i = 0; i < dockedPanels.Length; i++)
				{
					UIPanelBase uIPanelBase = dockedPanels[i];
					this.panelInfo.DockedLayout.Panels.SetVisibleIndex(uIPanelBase.Id, i);
				}
			}
		}

		PanelLayoutInfo IPanelOwner.GetPanelInfo(PanelDockState dockState)
		{
			// Returns the docked or floating root of panelInfo for the given state.
			return this.panelInfo[dockState];
		}

		bool IPanelOwner.OnPanelAdd(UIPanelBase panel, int index)
		{
			// This owner never refuses an add, move or remove; the matching callbacks that follow
			// keep strips, stored indexes and child order in step.
			return true;
		}

		void IPanelOwner.OnPanelAdded(UIPanelBase panel)
		{
			// A newly added panel is put on the strip matching its AutoHide and DockStyle before
			// the indexes are recorded and the children reordered.
			this.a(panel, panel.AutoHide);
			this.UpdatePanelIndexes();
			this.ArrangeControls(true);
		}

		bool IPanelOwner.OnPanelMove(UIPanelBase panel, int index)
		{
			return true;
		}

		void IPanelOwner.OnPanelMoved(UIPanelBase panel)
		{
			this.UpdatePanelIndexes();
			this.ArrangeControls(true);
		}

		bool IPanelOwner.OnPanelRemove(UIPanelBase panel)
		{
			return true;
		}

		void IPanelOwner.OnPanelRemoved(UIPanelBase panel)
		{
			// Each strip refreshes its contents so a removed panel disappears from it, then the
			// container's children are reordered.
			this.autoHideBottomStrip.UpdatePanels();
			this.autoHideLeftStrip.UpdatePanels();
			this.autoHideRightStrip.UpdatePanels();
			this.autoHideTopStrip.UpdatePanels();
			this.ArrangeControls(true);
		}

		UIPanelManager IPanelOwner.PanelManager
		{
			get
			{
				return this;
			}
		}

		UIPanelCollection IPanelOwner.Panels
		{
			get
			{
				return this.Panels;
			}
		}

		Guid IPanelOwner.Id
		{
			get
			{
				return Guid.Empty;
			}
		}

		void IPanelOwner.InvalidateLayout()
		{
			this.ArrangeControls(true);
		}

		public override ISite Site
		{
			get
			{
				return base.Site;
			}
			set
			{
				// Once sited where an IComponentChangeService is available, it listens for removal
				// and rename, so deleting a panel in the designer detaches it and renaming one can
				// rename its inner container.
				base.Site = value;
				if (value != null)
				{
					IComponentChangeService componentChangeService = (IComponentChangeService)value.GetService(typeof(IComponentChangeService));
					if (componentChangeService != null)
					{
						componentChangeService.ComponentRemoving += new ComponentEventHandler(this.OnComponentRemoving);
						componentChangeService.ComponentRemoved += new ComponentEventHandler(this.OnComponentRemoved);
						componentChangeService.ComponentRename += new ComponentRenameEventHandler(this.OnComponentRename);
					}
				}
			}
		}

		private void OnComponentRemoving(object sender, ComponentEventArgs e)
		{
			// Reacts only to panels, and not when a designer is attached whose a() is false. For a
			// panel of this manager that has an al() owner, it calls designer.a(false) before the
			// removal happens.
			if (!(e.Component is UIPanelBase))
			{
				return;
			}
			if (this.designer != null && !this.designer.a())
			{
				return;
			}
			UIPanelBase uIPanelBase = (UIPanelBase)e.Component;
			if (uIPanelBase.PanelManager == this && uIPanelBase.al() != null && this.designer != null)
			{
				this.designer.a(false);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Drops all event handlers; when disposing it also unhooks the container and removes
			// the strips, then clears the container reference.
			base.Events.Dispose();
			if (disposing)
				this.DetachContainer();
			this.containerControl = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// A removed panel is detached from this manager without removing it from the designer
		/// container again. When this manager itself is removed, it returns early only if the
		/// designer's a() is false and the designer host's root is not a live Control. Otherwise it
		/// removes and disposes top-level panels until Panels is empty, then clears the container.
		/// </summary>
		private void OnComponentRemoved(object sender, ComponentEventArgs e)
		{
			if (e.Component is UIPanelBase)
			{
				if (this.designer != null && !this.designer.a())
				{
					return;
				}
				try
				{
					this.RemovePanel((UIPanelBase)e.Component, false);
				}
				catch (Exception ex)
				{
					throw ex;
				}
				return;
			}
			else
			{
				if (e.Component == this)
				{
					if (this.designer != null && !this.designer.a())
					{
						IDesignerHost designerHost = (IDesignerHost)this.Site.GetService(typeof(IDesignerHost));
						if (designerHost != null)
						{
							Control control = designerHost.RootComponent as Control;
							if (control == null || control.Disposing)
							{
								return;
							}
						}
					}
					while (this.panels.Count > 0)
					{
						UIPanelBase uIPanelBase = this.panels[0];
						this.RemovePanel(uIPanelBase, true);
						uIPanelBase.Dispose();
					}
					this.ContainerControl = null;
				}
				return;
			}
		}

		/// <summary>
		/// Optionally removes the panel from the designer container. Only for a panel owned by this
		/// manager with an al() owner does it go on to remove the inner container from the designer
		/// container, take the panel out of its owner's Panels, collapse redundant groups under a
		/// layout suspend and call S() on each top-level panel.
		/// </summary>
		private void RemovePanel(UIPanelBase panel, bool removeFromContainer)
		{
			if (removeFromContainer && base.Container != null)
			{
				base.Container.Remove(panel);
			}
			if (panel.PanelManager != this || panel.al() == null)
			{
				return;
			}
			if (panel is UIPanel)
			{
				base.Container.Remove(((UIPanel)panel).InnerContainer);
			}
			panel.al().Panels.Remove(panel);
			this.y();
			this.RemoveRedundantGroups();
			this.a(true);
			if (this.designer != null)
			{
				this.designer.a(true);
			}
			foreach (UIPanelBase uIPanelBase in this.panels)
			{
				uIPanelBase.S();
			}
		}

		/// <summary>
		/// Keeps the inner container's designer name in step with its panel. Only when its current
		/// name is the old panel name plus the fixed suffix is it renamed to the new name plus that
		/// suffix, so an inner container renamed by hand is left alone.
		/// </summary>
		private void OnComponentRename(object sender, ComponentRenameEventArgs e)
		{
			if (e.Component is UIPanel)
			{
				UIPanel uIPanel = (UIPanel)e.Component;
				if (uIPanel.PanelManager == this && uIPanel.InnerContainer.Name == e.OldName + bm.a("\u001954.;34?("))
				{
					uIPanel.InnerContainer.Site.Name = e.NewName + bm.a("\u001954.;34?(");
				}
			}
		}

		/// <summary>
		/// Mirrors a panel's entry and its subtree from one dock-state tree into the other; does
		/// nothing when the entry or the target root is missing.
		/// </summary>
		internal void a(Guid id, PanelDockState fromState, PanelDockState toState)
		{
			PanelLayoutInfo sourceInfo = this.panelInfo[fromState].Find(id);
			PanelLayoutInfo targetRoot = this.panelInfo[toState];
			if (sourceInfo == null || targetRoot == null)
			{
				return;
			}
			this.a(sourceInfo, targetRoot, toState, false);
		}

		/// <summary>
		/// Finds or creates the target entry with the same Id. The top call only makes sure that
		/// entry exists. Each descendant, with makeCurrent true, is copied onto its counterpart,
		/// hidden in the source, made visible in the target and put under the copied parent, so the
		/// hierarchy is rebuilt under the target entry.
		/// </summary>
		internal PanelLayoutInfo a(PanelLayoutInfo sourceInfo, PanelLayoutInfo targetRoot, PanelDockState dockState, bool makeCurrent)
		{
			PanelLayoutInfo jNSBI = targetRoot.Find(sourceInfo.Id);
			if (jNSBI == null)
			{
				jNSBI = new PanelLayoutInfo(sourceInfo.Id);
			}
			if (makeCurrent)
			{
				sourceInfo.CopyTo(jNSBI);
				sourceInfo.Visible = false;
				jNSBI.Visible = true;
			}
			foreach (PanelLayoutInfo childInfo in sourceInfo.Panels)
			{
				PanelLayoutInfo copiedInfo = this.a(childInfo, targetRoot, dockState, true);
				copiedInfo.Parent = jNSBI;
			}
			return jNSBI;
		}

		public void BeginPanelInfo()
		{
			// Starts an empty newPanelInfo; entries added afterwards describe the docked and
			// floating trees that EndPanelInfo switches to.
			this.buildingPanelInfo = true;
			this.newPanelInfo = new PanelLayoutStore(this);
		}

		public void AddDockPanelInfo(Guid id, PanelDockStyle dockStyle, Size size, bool isCurrent)
		{
			if (!this.buildingPanelInfo)
			{
				throw new InvalidOperationException();
			}
			// Top-level docked entry with an absolute DockStyle and Size; isCurrent makes it
			// visible in the docked tree. The entry joins the tree only through its Parent
			// assignment.
			PanelLayoutInfo info = new PanelLayoutInfo(id);
			info.DockStyle = dockStyle;
			info.Size = size;
			info.Visible = isCurrent;
			info.Parent = this.newPanelInfo.DockedLayout;
		}

		public void AddDockPanelInfo(Guid id, Guid parentId, int tileSize, bool isCurrent)
		{
			if (!this.buildingPanelInfo)
			{
				throw new InvalidOperationException();
			}
			// A child entry is sized by RelativeSize within its parent. An unknown parentId
			// attaches it at the root instead, so parents must be added before their children; the
			// other child overloads follow the same rule.
			PanelLayoutInfo parentInfo = this.newPanelInfo.DockedLayout.Find(parentId);
			if (parentInfo == null)
			{
				parentInfo = this.newPanelInfo.DockedLayout;
			}
			PanelLayoutInfo info = new PanelLayoutInfo(id);
			info.Visible = isCurrent;
			info.RelativeSize = tileSize;
			info.Parent = parentInfo;
		}

		public void AddDockPanelInfo(Guid id, PanelGroupStyle groupStyle, PanelDockStyle dockStyle, bool isStaticGroup, Size size, bool isCurrent)
		{
			if (!this.buildingPanelInfo)
			{
				throw new InvalidOperationException();
			}
			// Top-level docked group entry; isStaticGroup and groupStyle are kept for BuildPanel
			// and EndPanelInfo.
			PanelLayoutInfo info = new PanelLayoutInfo(id);
			info.DockStyle = dockStyle;
			info.Size = size;
			info.IsGroup = true;
			info.StaticGroup = isStaticGroup;
			info.GroupStyle = groupStyle;
			info.Visible = isCurrent;
			info.Parent = this.newPanelInfo.DockedLayout;
		}

		public void AddDockPanelInfo(Guid id, Guid parentId, PanelGroupStyle groupStyle, bool isStaticGroup, int tileSize, bool isCurrent)
		{
			if (!this.buildingPanelInfo)
			{
				throw new InvalidOperationException();
			}
			PanelLayoutInfo parentInfo = this.newPanelInfo.DockedLayout.Find(parentId);
			if (parentInfo == null)
			{
				parentInfo = this.newPanelInfo.DockedLayout;
			}
			PanelLayoutInfo info = new PanelLayoutInfo(id);
			info.IsGroup = true;
			info.Visible = isCurrent;
			info.GroupStyle = groupStyle;
			info.RelativeSize = tileSize;
			info.StaticGroup = isStaticGroup;
			info.Parent = parentInfo;
		}

		public void AddFloatingPanelInfo(Guid id, Point location, Size size, bool isCurrent)
		{
			if (!this.buildingPanelInfo)
			{
				throw new InvalidOperationException();
			}
			// Top-level floating entry with an absolute location and size.
			PanelLayoutInfo info = new PanelLayoutInfo(id);
			info.Size = size;
			info.Location = location;
			info.Visible = isCurrent;
			info.Parent = this.newPanelInfo.FloatingLayout;
		}

		public void AddFloatingPanelInfo(Guid id, Guid parentId, int tileSize, bool isCurrent)
		{
			if (!this.buildingPanelInfo)
			{
				throw new InvalidOperationException();
			}
			PanelLayoutInfo parentInfo = this.newPanelInfo.FloatingLayout.Find(parentId);
			if (parentInfo == null)
			{
				parentInfo = this.newPanelInfo.FloatingLayout;
			}
			PanelLayoutInfo info = new PanelLayoutInfo(id);
			info.RelativeSize = tileSize;
			info.Visible = isCurrent;
			info.Parent = parentInfo;
		}

		public void AddFloatingPanelInfo(Guid id, PanelGroupStyle groupStyle, bool isStaticGroup, Point location, Size size, bool isCurrent)
		{
			if (!this.buildingPanelInfo)
			{
				throw new InvalidOperationException();
			}
			PanelLayoutInfo info = new PanelLayoutInfo(id);
			info.Size = size;
			info.Location = location;
			info.IsGroup = true;
			info.StaticGroup = isStaticGroup;
			info.GroupStyle = groupStyle;
			info.Visible = isCurrent;
			info.Parent = this.newPanelInfo.FloatingLayout;
		}

		public void AddFloatingPanelInfo(Guid id, Guid parentId, PanelGroupStyle groupStyle, bool isStaticGroup, int tileSize, bool isCurrent)
		{
			if (!this.buildingPanelInfo)
			{
				throw new InvalidOperationException();
			}
			PanelLayoutInfo parentInfo = this.newPanelInfo.FloatingLayout.Find(parentId);
			if (parentInfo == null)
			{
				parentInfo = this.newPanelInfo.FloatingLayout;
			}
			PanelLayoutInfo info = new PanelLayoutInfo(id);
			info.IsGroup = true;
			info.StaticGroup = isStaticGroup;
			info.GroupStyle = groupStyle;
			info.RelativeSize = tileSize;
			info.Visible = isCurrent;
			info.Parent = parentInfo;
		}

		/// <summary>
		/// Does nothing during initialization; D() calls it again afterwards with buildingPanelInfo
		/// still set. Otherwise panelInfo switches to newPanelInfo, and each existing panel is
		/// linked to its new docked and floating entries, or has its old entry reattached to the
		/// new root, hidden in the docked case. The docked entry decides dock state and
		/// StaticGroup, and the hierarchy is then rebuilt as in K(), floating first, with the
		/// current panel list as cache.
		/// </summary>
		public void EndPanelInfo()
		{
			if (this.initializing)
			{
				return;
			}
			this.buildingPanelInfo = false;
			this.panelListCache = this.E();
			this.panelInfo = this.newPanelInfo;
			foreach (UIPanelBase uIPanelBase in this.panelListCache)
			{
				PanelLayoutInfo jNSBI = this.panelInfo.DockedLayout.Find(uIPanelBase.Id);
				if (jNSBI != null)
				{
					uIPanelBase.dockedInfo = jNSBI;
				}
				else
				{
					uIPanelBase.dockedInfo.Parent = this.panelInfo.DockedLayout;
					uIPanelBase.dockedInfo.Visible = false;
				}
				jNSBI = this.panelInfo.FloatingLayout.Find(uIPanelBase.Id);
				if (jNSBI != null)
				{
					uIPanelBase.floatingInfo = jNSBI;
				}
				else
				{
					uIPanelBase.floatingInfo.Parent = this.panelInfo.FloatingLayout;
				}
				// A panel that is visible in neither tree, for example one added with isCurrent
				// false both times, falls back to docked.
				if (!uIPanelBase.dockedInfo.Visible && !uIPanelBase.floatingInfo.Visible)
				{
					uIPanelBase.dockedInfo.Visible = true;
				}
				if (uIPanelBase.dockedInfo.Visible)
				{
					uIPanelBase.b(PanelDockState.Docked);
					UIPanelGroup uIPanelGroup = uIPanelBase as UIPanelGroup;
					if (uIPanelGroup != null)
					{
						uIPanelGroup.StaticGroup = uIPanelBase.dockedInfo.StaticGroup;
					}
				}
				else
				{
					uIPanelBase.b(PanelDockState.Floating);
					UIPanelGroup uIPanelGroup = uIPanelBase as UIPanelGroup;
					if (uIPanelGroup != null)
					{
						uIPanelGroup.StaticGroup = uIPanelBase.floatingInfo.StaticGroup;
					}
				}
			}
			if (this.designer != null)
			{
				this.designer.b();
			}
			this.SuspendPanelLayout();
			this.panelListCache = this.E();
			this.RestorePanels(this.panelInfo.FloatingLayout, PanelDockState.Floating);
			this.RestorePanels(this.panelInfo.DockedLayout, PanelDockState.Docked);
			this.RemoveRedundantGroups();
			this.panelListCache = null;
			this.UpdateAutoHideStrips();
			this.ArrangeControls(false);
			this.ResumePanelLayout();
			this.newPanelInfo = null;
		}

		internal PanelLayoutStore Q()
		{
			return this.panelInfo;
		}

		/// <summary>
		/// Opens a designer transaction and calls designer.a(false); S() calls designer.a(true) and
		/// commits. Each R() needs a following S(), and a second R() before that replaces the
		/// stored transaction.
		/// </summary>
		internal void R()
		{
			if (this.designer != null)
			{
				this.designerTransaction = this.designer.a(bm.a(""));
				this.designer.a(false);
			}
		}

		internal void S()
		{
			if (this.designer != null && this.designerTransaction != null)
			{
				this.designer.a(true);
				this.designerTransaction.Commit();
				this.designerTransaction = null;
			}
		}

		/// <summary>
		/// These helpers raise the MDI group and tab events for the MDI code, each wrapping its
		/// arguments in the matching event-args type.
		/// </summary>
		internal void a(UIMdiTabGroup group, UIMdiChildTab tab)
		{
			MdiTabGroupCreatedEventArgs e = new MdiTabGroupCreatedEventArgs(group, tab);
			this.OnMdiTabGroupCreated(e);
		}

		internal void a(UIMdiTabGroup group)
		{
			MdiTabGroupEventArgs e = new MdiTabGroupEventArgs(group);
			this.OnMdiTabGroupDestroyed(e);
		}

		internal void g(UIMdiChildTab tab)
		{
			MdiTabEventArgs e = new MdiTabEventArgs(tab);
			this.OnMdiTabCreated(e);
		}
	}
}
