using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The instance state of the grid (the field map of the other GridEX files), its constructor and
	/// the layout entry points of IJanusXmlLayoutsSupport.
	/// </summary>
	[LicenseProvider(typeof(GridEXLicenseProvider))]
	public partial class GridEX
	{
		/// <summary>
		/// Passed to LicenseManager.LockContext and UnlockContext; the same object must unlock what
		/// it locked, so it is static and shared by every instance.
		/// </summary>
		private static readonly object licenseContextLock = new object();
		private GridEXLicenseProvider.ci license;

		/// <summary>
		/// Checks the licence, then builds the grid's state (k, which makes the predefined format
		/// styles through aW, InitPredefinedStyles) and its size (f).
		/// </summary>
		public GridEX()
		{
			// Validation runs before any state is built, so a failed check throws before k or f
			// runs.
			this.ValidateLicense();
			this.paintArgs = new GridPaintArgs(this);
			this.k();
			this.f();
		}

		/// <summary>
		/// At run time, validation runs under a lock with a temporary LicenseContext. The original
		/// context is always restored in the finally block, even if Validate throws.
		/// </summary>
		private void ValidateLicense()
		{
			if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
			{
				// The lock covers the whole swap and restore of the process-wide CurrentContext,
				// so two grids built on different threads cannot interleave and restore each
				// other's context.
				lock (typeof(LicenseManager))
				{
					LicenseContext currentContext = LicenseManager.CurrentContext;
					try
					{
						// Validate runs under this context instead of the current run-time one,
						// and LockContext keeps other code from replacing it meanwhile.
						LicenseManager.CurrentContext = new Janus.Windows.UI.JNSDD();
						LicenseManager.LockContext(GridEX.licenseContextLock);
						// The cast expects the provider to return its own licence type; any other
						// licence object throws InvalidCastException.
						this.license = (GridEXLicenseProvider.ci)LicenseManager.Validate(typeof(GridEX), this);
					}
					finally
					{
						// Unlocking must come before the restore, because LicenseManager rejects a
						// change of CurrentContext while the context is locked.
						LicenseManager.UnlockContext(GridEX.licenseContextLock);
						LicenseManager.CurrentContext = currentContext;
					}
				}
			}
			else
			{
				// Outside run time, validation uses whatever context is current, with no lock.
				this.license = (GridEXLicenseProvider.ci)LicenseManager.Validate(typeof(GridEX), this);
			}
		}

		private bool cfz;
		private bool cgd;
		internal CurrencyManager currencyManager;
		private object cgf;
		private string cgb;
		private bool cgc;
		internal DataManager dataManager;
		private int rowCount;
		private GridEXTable rootTable;
		private GridEXTableCollection tables;
		private GridEXFormatStyleCollection formatStyles;
		private GridEXDropDownCollection dropDowns;
		private GridEXLayoutCollection layouts;
		private GridEXLayout currentLayout;
		private GridEXLayout cgl;
		private GridEXWatermarkImage watermarkImage;
		internal GridEXBuiltInTextList builtInTexts;
		private ControlStyle editorsControlStyle;
		private ArrayList cfy;
		private IDisposable cfx;
		private bool ignorePositionChanged;
		private bool confirmSelection = true;
		private bool cih;
		private bool cpp;
		private GridEXRow currentRow;
		private GridEXRow filterRow;
		private GridEXColumn currentColumn;
		private GridEXSelectedItemCollection selectedItems;
		private bool cix;
		private bool ciu;
		private int anchorRow;
		private int chp = -1;
		private int chq;
		private EditControls.EditControlHost currentEditControl;
		private EditControls.EditControlHost cachedEditControl;
		private Timer ciz;
		private bool cjb;
		private bool cjf;
		private bool cjh;
		private bool cjx;
		private bool cjy;
		private EventHandler cjw;
		private View view = View.TableView;
		private bool layoutValid;
		private Rectangle clipRectangle;
		private int firstRow;
		private int currentDocumentX;
		private int currentDocumentY;
		private int rowsTop;
		private int groupByBoxHeight;
		private LayoutRowList visibleRows;
		private LayoutRowList headerRows;
		private CardList cards;
		private Rectangle[] cjp;
		private RowCache rowCache;
		/// <summary>
		/// The document printing the grid, while it prints.
		/// </summary>
		internal GridEXPrintDocument printDocument;
		private Pen cim;
		private Pen cin;
		private bool chh;
		private bool chg;
		private LayoutItem mouseDownElement;
		private LayoutItem pressedHeader;
		private LayoutItem sizingHeader;
		private LayoutItem chw;
		private LayoutItem chs;
		private LayoutItem chm;
		private LayoutItem cib;
		private LayoutItem hotItem;
		private bool chv;
		private bool chk;
		private bool cia;
		private bool chd;
		private Rectangle che;
		private int chz;
		private Rectangle cht;
		private MouseButtons cho;
		private int chr;
		private DragHeader dragHeader;
		private ResizeState resizeState;
		private Timer chn;
		private GridToolTip toolTip;
		private string cpf;
		private Timer cpg;
		private bool cie = true;
		private int cif = 18;
		private int cig = 16;
		private SelectionMode selectionMode = SelectionMode.Default;
		private CellSelectionMode cellSelectionMode = CellSelectionMode.HighlightOnlyCell;
		private bool cik = true;
		private Color cil;
		private bool cio = false;
		private ImageList cip;
		private bool cjc = true;
		private bool cjg;
		private int cji = 250;
		private string cjj = "";
		private int cardSpacing = 12;
		private bool cjl = true;
		private bool cjm = true;
		private bool cjn = true;
		private bool cjo = true;
		private bool cjq = true;
		private bool cjr = true;
		private HideSelection cjs = HideSelection.Highlight;
		private BackgroundImageDrawMode cjt = BackgroundImageDrawMode.TiledCenter;
		private bool cju = false;
		private int cjv = 4;
		private FilterMode filterMode = FilterMode.None;
		private GridEXFieldChooser fieldChooser;
		private bool ckb = false;
		private InheritableBoolean ckc = InheritableBoolean.False;
		private InheritableBoolean ckd = InheritableBoolean.False;
		private InheritableBoolean cke = InheritableBoolean.False;
		private InheritableBoolean ckf = InheritableBoolean.False;
		private InheritableBoolean ckg = InheritableBoolean.False;
		private InheritableBoolean ckh = InheritableBoolean.True;
		private InheritableBoolean cki = InheritableBoolean.True;
		private InheritableBoolean ckj = InheritableBoolean.True;
		private InheritableBoolean ckq = InheritableBoolean.True;
		private InheritableBoolean ckr = InheritableBoolean.False;
		private InheritableBoolean ckw = InheritableBoolean.True;
		private InheritableBoolean cll = InheritableBoolean.Default;
		private ColumnSetNavigation columnSetNavigation;
		private Color ckl;
		private GridLines ckm = Janus.Windows.GridEX.GridLines.Both;
		private GridLineStyle ckn = Janus.Windows.GridEX.GridLineStyle.SmallDots;
		private GroupTotals cko = Janus.Windows.GridEX.GroupTotals.UseTableSettings;
		private NewRowPosition ckp = Janus.Windows.GridEX.NewRowPosition.TopRow;
		private GroupMode cks = Janus.Windows.GridEX.GroupMode.Expanded;
		private bool ckt = true;
		private bool cku = false;
		private bool ckv = true;
		private float ckx = 0.0f;
		private Color cky;
		private FocusStyle ckz = FocusStyle.Solid;
		private bool cla = true;
		private bool clc = false;
		private TabKeyBehavior cle = TabKeyBehavior.ControlNavigation;
		private EnterKeyBehavior clf = EnterKeyBehavior.None;
		private bool clg = true;
		private ImageSource clh = ImageSource.Internal;
		private ImageList internalImageList;
		private bool clj = true;
		private string clk = "";
		private GridEXOwnerDrawnArea clm = GridEXOwnerDrawnArea.None;
		private int defaultAlphaLevel;
		private AlphaMode defaultAlphaMode;
		private AlphaMode defaultBackColorAlphaMode;
		private AlphaMode defaultForeColorAlphaMode;
		private bool coz = true;
		private bool cpa;
		private string cpb = "";
		private CellToolTip cellToolTip;
		private IncrementalSearchMode cpd = IncrementalSearchMode.None;
		private GridEXColumn searchColumn;
		private UpdateMode updateMode = UpdateMode.RowUpdate;
		private bool cpi = true;
		/// <summary>
		/// -2 makes GetErrorImage load the embedded bitmap, -1 means no image, and 0 or more is an
		/// image list index.
		/// </summary>
		private int cpj = -2;
		/// <summary>
		/// Must stay a non-Continue value while UpdateMode is CellUpdate; both setters keep that
		/// rule.
		/// </summary>
		private InvalidValueAction cpk = InvalidValueAction.DiscardChanges;
		/// <summary>
		/// 0 freezes nothing; -1 freezes only the row header.
		/// </summary>
		private int cpl = 0;
		private GroupRowVisualStyle cpn;
		private GridEXFormatStyle rowWithErrorsFormatStyle;
		private GridEXFormatStyle linkFormatStyle;
		private GridEXFormatStyle focusCellFormatStyle;
		private GridEXFormatStyle rowFormatStyle;
		private GridEXFormatStyle headerFormatStyle;
		private GridEXFormatStyle groupByBoxInfoFormatStyle;
		private GridEXFormatStyle totalRowFormatStyle;
		private GridEXFormatStyle groupTotalRowFormatStyle;
		private GridEXFormatStyle groupRowFormatStyle;
		private GridEXFormatStyle cardCaptionFormatStyle;
		private GridEXFormatStyle cardColumnHeaderFormatStyle;
		private GridEXFormatStyle filterRowFormatStyle;
		private GridEXFormatStyle newRowFormatStyle;
		private GridEXFormatStyle previewRowFormatStyle;
		private GridEXFormatStyle selectedFormatStyle;
		private GridEXFormatStyle selectedInactiveFormatStyle;
		private GridEXFormatStyle groupByBoxFormatStyle;
		private GridEXFormatStyle alternatingRowFormatStyle;
		private GridEXFormatStyle tableHeaderFormatStyle;

		// State that only the readable parts name.
		private GridPaintArgs paintArgs;
		private object renderer;
		private bool useRenderer;
		private DropIndicator dropIndicator;
		private GridEXColumn dropTargetColumn;
		private GridEXGroup dropTargetGroup;
		private ItemGroupCollection sortManager;
		private ItemGroupCollection clipboardManager;
		private GridEXLayout layoutReferenceProvider;
		private Hashtable nullValues;
		private ArrayList lastFindRecords;
		private ArrayList rowsWithFilter;
		private ArrayList images = new ArrayList();
		private bool resettingRows;
		private bool painting;
		private bool disposed;
		private bool supportsCustomContextMenus;
		private int cardsHeight;
		private int horizontalDocumentWidth;
		private int scrollableWidth;
		private object groupByBoxState;
		private GridEXFormatStyle headerStyle;
		private GridEXFormatStyle cascadedRowFormatStyle;
		private const int alphaEmpty = -1;

		/// <summary>
		/// Each key is told apart by reference identity alone, so each must stay a separate
		/// instance.
		/// </summary>
		private static readonly object cmx = new object();
		private static readonly object cmy = new object();
		private static readonly object cmz = new object();
		private static readonly object cna = new object();
		private static readonly object cnb = new object();
		private static readonly object cnc = new object();
		private static readonly object cnd = new object();
		private static readonly object cne = new object();
		private static readonly object cnf = new object();
		private static readonly object cng = new object();
		private static readonly object cnh = new object();
		private static readonly object cni = new object();
		private static readonly object cnj = new object();
		private static readonly object cnk = new object();
		private static readonly object cnl = new object();
		private static readonly object cnm = new object();
		private static readonly object cnn = new object();
		private static readonly object cno = new object();
		private static readonly object cnp = new object();
		private static readonly object cnq = new object();
		private static readonly object cnr = new object();
		private static readonly object cns = new object();
		private static readonly object cnt = new object();
		private static readonly object cnu = new object();
		private static readonly object cnv = new object();
		private static readonly object cnw = new object();
		private static readonly object cnx = new object();
		private static readonly object cny = new object();
		private static readonly object coa = new object();
		private static readonly object cob = new object();
		private static readonly object coc = new object();
		private static readonly object cod = new object();
		private static readonly object coe = new object();
		private static readonly object cof = new object();
		private static readonly object coo = new object();

		/// <summary>
		/// Negative row positions, kept distinct from each other: -3 no current row, -2 the filter
		/// row, -1 the new row at the top.
		/// </summary>
		internal const int emptyCurrentRow = -3;
		internal const int filterRowPosition = -2;
		internal const int newTopRowPosition = -1;

		/// <summary>
		/// Null identifier and IsCollection false: the grid is written as one unnamed object.
		/// </summary>
		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// Reading always applies every setting group (PersistenceMode.All).
			LoadSetting(reader, PersistenceMode.All);
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			// Settings are written first, then the layouts collection under the "layouts" key.
			storeSetting(writer);
			writer.AddValue("layouts", layouts);
		}
	}
}
