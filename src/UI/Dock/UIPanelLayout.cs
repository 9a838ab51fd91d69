/*
 * Stores one saved arrangement of dock panels as a layout string plus key, description, tag,
 * custom properties and layout references, and reads and writes it through the Janus layout reader
 * and writer. Layouts form a tree: a layout placed in another layout's ChildLayouts gets that
 * layout as ParentLayout and is kept as an incremental delta. GetMergedLayout resolves such a
 * delta by merging up the parent chain. When a manager is reachable it decides which layout is
 * current; otherwise the stored flag does. Update and IsDirty compare the manager's live layout
 * with the merged layout.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Drawing.Design;
using System.Xml;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Design;
using Janus.Windows.Common.Design;
namespace Janus.Windows.UI.Dock {
	[TypeConverter(typeof(UIPanelLayoutConverter))]
	public class UIPanelLayout : ICloneable, IJanusLayout, IJanusXmlLayoutsSupport {

		private UIPanelManager panelManager;
		private string key = "";
		private object tag = null;
		private JanusCustomPropertyCollection customProperties;
		private string layoutString = "";
		private UIPanelLayoutCollection collection;
		private JanusLayoutReferenceCollection layoutReferences;
		internal bool isCurrentLayout = false;
		private bool dirty = false;
		private string description = "";
		private UIPanelLayoutCollection childLayouts;

		/// <summary>
		/// Builds an empty layout and fills it from the stream. LoadFromStream throws
		/// ArgumentException when the expected root entry is absent.
		/// </summary>
		public static UIPanelLayout FromStream(Stream stream) {
			UIPanelLayout panelLayout = new UIPanelLayout();
			panelLayout.LoadFromStream(stream);
			return panelLayout;
		}

		/// <summary>
		/// Looks up the layout entry by the same fixed name that the Save methods write and
		/// deserializes it into a new instance. A document without that entry raises
		/// ArgumentException.
		/// </summary>
		public static UIPanelLayout FromXMLString(string xmlString) {
			UIPanelLayout panelLayout = new UIPanelLayout();
			JanusLayoutReader janusLayoutReader = JanusLayoutReader.FromString(xmlString);
			PropertyValue propertyValue = janusLayoutReader[bm.a("\u000F\u0013\n;4?6\u0016;#5/.")];
			if (propertyValue == null) {
				throw new ArgumentException( bm.a("下ｿ・円率ｸ・・そ・震・・れ・奄ｰ・・・ど・都・・ぬ・ｧ・・・に飼䔵ビ察ｼ・・ば・音・・に・伏・ｺ・・最・・さ・・・少飼琴びんｼ・・"));
			}
			propertyValue.DeserializeObject(panelLayout);
			return panelLayout;
		}

		/// <summary>
		/// The reader is loaded into an XmlDocument first because JanusLayoutReader is built from a
		/// parent node here; the rest matches FromXMLString.
		/// </summary>
		public static UIPanelLayout FromXMLReader(XmlReader xmlReader) {
			UIPanelLayout panelLayout = new UIPanelLayout();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(xmlReader);
			JanusLayoutReader janusLayoutReader = JanusLayoutReader.FromParentNode(xmlDocument);
			PropertyValue propertyValue = janusLayoutReader[bm.a("\u000F\u0013\n;4?6\u0016;#5/.")];
			if (propertyValue == null) {
				throw new ArgumentException( bm.a("怒怏恿怯恽恻恿恾怗怯怴恾悁怯怯急怱恿怯怴怆恿怯怯急怪悀怌恿怮怯怞怱恿怞怯怴怞怯怯急怪怴怯怯怌恿怮悀怌怸怽怾怷怽怾怆恻恽悀怸怽怾怷怽怾怑怏怏恻恾悀怸怽怾怷怽怾悂恻怯怯怮怯怏恾"));
			}
			propertyValue.DeserializeObject(panelLayout);
			return panelLayout;
		}

		/// <summary>
		/// The child collection gets this instance as its owner, which is how each child later
		/// finds its ParentLayout.
		/// </summary>
		public UIPanelLayout() {
			childLayouts = new UIPanelLayoutCollection(this);
			layoutReferences = new JanusLayoutReferenceCollection();
			customProperties = new JanusCustomPropertyCollection();
		}

		/// <summary>
		/// The owning collection's manager takes precedence over the directly assigned one. Setting
		/// a different non-null manager raises isCurrentLayout, setting null clears it, and
		/// assigning the same value changes nothing.
		/// </summary>
		internal UIPanelManager Manager {
			get {
				if (collection != null) {
					return collection.PanelManager;
				}

				return panelManager;
			}
			set {
				if (panelManager != value) {
					if (value == null) {
						isCurrentLayout = false;
					}
					panelManager = value;
					if (panelManager != null) {
						isCurrentLayout = true;
					}
				}
			}
		}

		[Description("Represents the key used to identify the layout in a collection"), DefaultValue("")]
		public string Key {
			get {
				return key;
			}
			set {
				if (key != value) {
					// Renaming fails only when another layout in the same collection already has
					// the new key. Because the comparison ignores case, changing "Main" to "MAIN"
					// is allowed even though Contains would match this layout itself.
					if (collection != null && string.Compare(key, value, true, CultureInfo.InvariantCulture) != 0 && collection.Contains(value)) {
						throw new InvalidOperationException( bm.a("そ・に・に・伏ｺ・・裡も・べ・れ・伏ｷ・・・・に誰ひん・は・・さ・よ・犬・裡も・べ・れ・飛奄ｰ・・・ど・心ｾ・・裸か・ろ・い侵ｧ・・ぽ・・し・べ・の・ゞ"));
					}
					key = value;
				}
			}
		}

		[Editor(typeof(ObjectTypeEditor), typeof(UITypeEditor)), DefaultValue((string)null)]
		public object Tag {
			get {
				return tag;
			}
			set {
				tag = value;
			}
		}

		public JanusCustomPropertyCollection CustomProperties {
			get {
				return customProperties;
			}
		}

		[Localizable(true), Browsable(false), DefaultValue("")]
		public string LayoutString {
			get {
				return layoutString;
			}
			set {
				layoutString = value;
			}
		}

		/// <summary>
		/// When a manager is reachable, the stored flag is ignored and the answer is reference
		/// equality with CurrentLayout.
		/// </summary>
		[DefaultValue(false)]
		public bool IsCurrentLayout {
			get {
				if (this.Manager != null) {
					if (this.Manager.CurrentLayout == this) {
						return true;
					}

					return false;
				}

				return this.isCurrentLayout;
			}
			set {
				// Inside a collection the value goes straight to the manager: true makes this
				// layout current, and false sets CurrentLayout to null.
				if (collection != null) {
					if (value) {
						collection.PanelManager.CurrentLayout = this;
					} else {
						collection.PanelManager.CurrentLayout = null;
					}
				} else {
					isCurrentLayout = value;
				}
			}
		}

		/// <summary>
		/// A root layout returns itself, not a copy. For a child, the parent's merged layout is
		/// computed recursively, and the child's delta is merged onto it into a fresh layout. For
		/// root A with child B and grandchild C, C's result is merge(merge(A, B), C).
		/// </summary>
		internal UIPanelLayout GetMergedLayout() {
			if (ParentLayout == null) {
				return this;
			}

			JanusLayoutMerger merger = new JanusLayoutMerger();
			UIPanelLayout parent = ParentLayout.GetMergedLayout();
			UIPanelLayout target = new UIPanelLayout();
			merger.MergeLayouts(target, parent, this);
			return target;
		}

		/// <summary>
		/// Only layouts held in another layout's ChildLayouts have a parent. The manager's
		/// top-level collection has no OwnerLayout, so its members return null.
		/// </summary>
		[Browsable(false)]
		public UIPanelLayout ParentLayout {
			get {
				if (collection != null) {
					return collection.OwnerLayout;
				}

				return null;
			}
		}

		internal UIPanelLayoutCollection Collection {
			get {
				return collection;
			}
			set {
				collection = value;
			}
		}

		/// <summary>
		/// Does nothing unless this is the current layout. A root copies the manager's live layout
		/// string and references. A child instead stores only the difference between the live
		/// layout and its parent's merged layout, so it stays incremental.
		/// </summary>
		public void Update() {
			if (IsCurrentLayout) {
				if (ParentLayout == null) {
					UIPanelLayout currentLayout = Manager.GetLayout();
					layoutString = currentLayout.layoutString;
					layoutReferences = currentLayout.layoutReferences;
					dirty = false;
				} else {
					JanusLayoutMerger merger = new JanusLayoutMerger();
					UIPanelLayout layout = Manager.GetLayout();
					merger.CreateIncrementalLayout(this, ParentLayout.GetMergedLayout(), layout);
					this.dirty = false;
				}
			}
		}

		public void Save(Stream stream) {
			// The root entry name used here is the one every load path looks up, so a stream
			// written here can be read back with FromStream.
			PropertyValue propertyValue = new PropertyValue( bm.a("\u000F\u0013\n;4?6\u0016;#5/."), this);
			propertyValue.LayoutType = bm.a("嗅路・・よ・に・新・ゅ・・・・・・ま・に・・・犬俳が道・に・・・・そ・心ｾ・・・に・竜・・も奏も誰も決川崎・・女・び嗅路金あ川崎・・女・ん嗅路誰・宵が兼・に・淡が嗅路誰・誰・誰・哲・虎・裡も今裡が川崎ｫ・・玉い嗅路誰は兼・弘が嗅路誰青兼・に川崎ｫ・・好・ぇ犬縞も兼・弘もわ川崎・・女・び嗅路誰は道・に川崎・・女・び嗅路誰・宵が道・に川崎・・女・び嗅路誰・宵が科・ゞ川崎・・女・び嗅路誰は川崎ｪ・・好・む誰は嗅路誰・誰・誰・哲・虎・裡も今裡川崎・・女・び嗅路誰は官・桜・宵が川崎ｫ・・好・ぇ犬縞も誠裡女・び嗅路誰・裡も今裡川崎・・女・び嗅路誰・淡・裡も色・智「タ誰・裡も川崎・・女・び嗅路誰・宵が川崎ｫ・・好・ぇ犬縞も誰も価・よ川崎・・女・び嗅路誰・宵が科・ゞ川崎・・女・び嗅路誰・宵が川崎ｪ・・好・む誰は横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細法欧横細稲度表矛芯中田横細矛乙中田横細稲印孔兄港東敏淡大敏淡日色智「タ横細納法欧横細稲度表矛芯中田横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細法欧横細稲度表矛芯中田横細矛乙中田横細稲印孔兄港東敏淡大敏淡日色智「タ横細納校納稲法憎悩度表槌納中理猪稲印孔兄港修中床中中田横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細法欧横細稲度表矛芯中田横細矛乙中田横細稲印孔兄港東敏淡大敏淡日色智「タ横細納法欧横細稲度表矛芯中田横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細法欧横細稲度表矛芯中田横細矛乙中田横細稲印孔兄港東敏淡大敏淡日色智「タ横細納校納稲法憎悩度表槌納中理猪稲印孔兄港修中床中贈銭稲度表法憎悩大敏淡日淡大敏淡度表校納稲弘兄大弘印枠弘興色間淡異色色間淡度表校納稲金応緩開地横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細猪稲納法欧横細稲度表矛芯中田横細納法欧納度表矛芯中田横細納法欧納度表槌納中理校納稲印孔兄港修中床中贈銭稲度表横細猪稲納法憎悩矛芯中田法欧横細稲度表槌納中で中理校納稲印孔兄港修中床中贈銭稲度表法憎悩大敏淡日淡大敏淡度表校納稲孔兄港修中床中贈銭稲度表横細猪稲納法憎悩矛芯中田法欧横細稲度表槌納中で中理校納稲印孔兄港修中床中贈銭稲度表法憎悩大敏淡日淡大敏淡度表校納稲弘兄大弘印枠弘興色間淡異色色間淡度表校納稲金応緩開地横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細猪稲納法欧横細稲度表矛芯中田横細納法欧納度表矛芯中田横細納法欧納度表槌納中理校納稲印孔兄港修中床中贈銭稲度表横細猪稲納法憎悩矛芯中田法欧横細稲度表槌納中で中理校納稲印孔兄港修中床中贈銭稲度表法憎悩大敏淡日淡大敏淡度表校納稲孔兄港修中床中贈銭稲度表横細猪稲納法憎悩矛芯中田法欧横細稲度表槌納中で中理校納稲印孔兄港修中床中贈銭稲度表法憎悩大敏淡日淡大敏淡度表校納稲色智「タ横細納法欧横細稲度表矛芯中田横細矛子横細猪稲納法欧横細矛子横細稲度表矛芯中田横細法欧横細稲度表矛芯中田横細矛乙中田横細稲印孔兄港東敏淡大敏淡日");
			JanusLayoutWriter janusLayoutWriter = new JanusLayoutWriter(propertyValue, true);
			janusLayoutWriter.FillStream(stream);
		}

		public void Save(XmlWriter xmlWriter) {
			PropertyValue propertyValue = new PropertyValue( bm.a("\u000F\u0013\n;4?6\u0016;#5/."), this);
			propertyValue.LayoutType =  bm.a("怖悀間怖鑕擱因悒悊悛間箍瑏瑏臥瑖佚因悒悎悊悎悘瑏瑏臥還鵑瑙悀姛日悊悛因虐悇悊悊悜悕因伀怆悅悏箍瑏瑏日佚因悒悊悎悘瑏瑏日國愡因国悅悏箍瑏瑏日佚因悒悎悊悎悘瑏瑏日⿝瑏瑏日佚因悒悎悊悎悘瑏瑏日⿞瑏瑏臥瑖佚因悒悎悊悎悘瑏瑏日墅悆悀因收圳唎納因收圳唎收称瑏瑏瑏瑏楢号納竸瑏瑏因収因収称因収称悆悀因虐悇悊悊悜悕因伀怆悅悏箍瑏瑏日佚因悒悊悎悘瑏瑏日國愡因国悅悏箍瑏瑏日佚因悒悎悊悎悘瑏瑏日⿝瑏瑏日佚因悒悎悊悎悘瑏瑏日⿞瑏瑏臥瑖佚因悒悎悊悎悘瑏瑏日墅悆悀因收圳唎納因收圳唎收称瑏瑏瑏瑏楢号納竸瑏瑏因収因収称因収称悆悀因虐圳唎収称瑏瑏瑏瑏楢号納竸瑏瑏因収因収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠收弽弩吴弫収称悆悀因虐朠帠佚因悒悊悎悘瑏瑏因箍瑏瑏臥瑖五収称悆悀因虐朠帠因収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠收弽弩吴弫収称悆悀因虐朠帠佚因悒悊悎悘瑏瑏因箍瑏瑏臥瑖五収称悆悀因虐朠帠因収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠收弽弩吴弫収称悆悀因虐朠帠佚因悒悊悎悘瑏瑏因箍瑏瑏臥瑖五収称悆悀因虐朠帠因収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠收弽弩吴弫収称悆悀因虐朠帠佚因悒悊悎悘瑏瑏因箍瑏瑏臥瑖五収称悆悀因虐朠帠因収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠收弽弩吴弫収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠因収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠収弰弨弜収弰称嬦唎収称悆悀因虐朠帠收称瑏瑏瑏瑏楢号納竸瑏瑏收收称悆悀因虐朠帠收弽弩吴弫収称悆悀因虐朠帠佚因悒悊悎悘瑏瑏因箍瑏瑏臥瑖五臥査六");
			JanusLayoutWriter janusLayoutWriter = new JanusLayoutWriter(propertyValue, false);
			// The writer's text is written raw, so the XmlWriter does not escape it.
			xmlWriter.WriteRaw(janusLayoutWriter.ToString());
		}

		/// <summary>
		/// Builds the same kind of root entry as the Save methods, with a different LayoutType, and
		/// the result can be read back with FromXMLString.
		/// </summary>
		public string GetXmlString() {
			PropertyValue propertyValue = new PropertyValue( bm.a("\u000F\u0013\n;4?6\u0016;#5/."), this);
			propertyValue.LayoutType =  bm.a("");
			JanusLayoutWriter janusLayoutWriter = new JanusLayoutWriter(propertyValue, false);
			return janusLayoutWriter.ToString();
		}

		private void LoadFromStream(Stream stream) {
			JanusLayoutReader janusLayoutReader = JanusLayoutReader.FromStream(stream);
			PropertyValue propertyValue = janusLayoutReader[bm.a("\u000F\u0013\n;4?6\u0016;#5/.")];
			if (propertyValue == null) {
				throw new ArgumentException( bm.a("ｿｽｷｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｷｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽﾗ｡ｿｽｷｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽｿｽ"));
			}
			janusLayoutReader.DeserializeObject(bm.a("\u000F\u0013\n;4?6\u0016;#5/."), this);
		}

		/// <summary>
		/// Copies the key, layout string, tag, description and each layout reference, and creates a
		/// new JanusCustomProperty for each custom property. The tag object and the reference
		/// objects are shared with the original. Children, the collection, the manager and the
		/// current flag are not carried over, so the clone has no parent.
		/// </summary>
		public object Clone() {
			UIPanelLayout panelLayout = new UIPanelLayout();
			panelLayout.key = this.key;
			panelLayout.layoutString = this.layoutString;
			foreach (JanusLayoutReference janusLayoutReference in layoutReferences) {
				panelLayout.LayoutReferences.Add(janusLayoutReference);
			}
			panelLayout.tag = tag;
			panelLayout.description = description;
			foreach (JanusCustomProperty property in customProperties) {
				panelLayout.customProperties.Add(new JanusCustomProperty(property.Name, property.Value));
			}
			return panelLayout;
		}

		/// <summary>
		/// With includeChildren the whole subtree is cloned depth-first. Each Add runs the child
		/// collection's insert hooks, which may rewrite a full child into incremental form.
		/// </summary>
		public UIPanelLayout CloneLayout(bool includeChildren) {
			UIPanelLayout panelLayout = (UIPanelLayout)Clone();
			if (includeChildren) {
				foreach (UIPanelLayout panelLayout2 in childLayouts) {
					panelLayout.childLayouts.Add(panelLayout2.CloneLayout(true));
				}
			}
			return panelLayout;
		}

		/// <summary>
		/// A layout that is not current is never dirty. Otherwise the manager's live layout is
		/// compared with the merged layout, so a child counts as clean when the live layout equals
		/// its parent plus its delta.
		/// </summary>
		public bool IsDirty() {
			if (IsCurrentLayout) {
				if (dirty) {
					return true;
				}

				UIPanelLayout layout = Manager.GetLayout();
				bool flag = !layout.LayoutEquals(GetMergedLayout());
				return flag;
			}

			return false;
		}

		/// <summary>
		/// Layouts compare by layout string only, and only when neither side has layout references;
		/// if either side has any, the result is false and IsDirty reports true.
		/// </summary>
		private bool LayoutEquals(UIPanelLayout other) {
			if (other.layoutString != layoutString) {
				return false;
			}

			if (other.LayoutReferences.Count > 0 || LayoutReferences.Count > 0) {
				return false;
			}

			return true;
		}

		string IJanusXmlLayoutsSupport.Identifier {
			get {
				return key;
			}
		}

		bool IJanusXmlLayoutsSupport.IsCollection {
			get {
				return false;
			}
		}

		void IJanusLayout.SetDataBinding(object datasource, string datamember) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Reads each field back by its entry name and falls back to a default value when an entry
		/// is missing. Layout references are cleared before reading, and custom properties are
		/// cleared only when their entry is absent.
		/// </summary>
		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader) {
			this.key = (string)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0011?#"), typeof(string), (object)bm.a("下ｿ・円率ｸ・・そ・震・・れ・奄ｰ・・・ど・都・・ぬ・ｧ・・・に飼䔵ビ察ｼ・・ば・音・・に・伏・ｺ・・最・・さ・・・少飼琴びんｼ・・"));
			this.layoutReferences.Clear();
			reader.DeserializeObject( bm.a("\u0016;#5/.\u0008?<?(?49?)"), layoutReferences);
			this.isCurrentLayout = (bool)JanusLayoutReader.GetPropertyValue(reader,  bm.a("\u0013)\u0019/((?4.\u0016;#5/."), typeof(bool), false);
			this.description = (string)JanusLayoutReader.GetPropertyValue(reader,  bm.a("\u001E?)9(3*.354"), typeof(string), (object)bm.a("下ｿ・円率ｸ・・そ・震・・れ・奄ｰ・・・ど・都・・ぬ・ｧ・・・に飼䔵ビ察ｼ・・ば・音・・に・伏・ｺ・・最・・さ・・・少飼琴びんｼ・・"));
			reader.DeserializeObject( bm.a("\u0019236>\u0016;#5/.)"), childLayouts);
            PropertyValue propertyValue = reader[bm.a("\u0019/).57\n(5*?(.3?)")];
			if (propertyValue != null) {
				propertyValue.DeserializeObject(customProperties);
			} else {
				customProperties.Clear();
			}
			// A tag is restored only when its text entry exists. If a type name was also saved,
			// the text is converted to that type, and the raw text is kept when the conversion
			// throws.
			string tagText = (string)JanusLayoutReader.GetPropertyValue(reader,  bm.a("\u000E;="), typeof(string), null);
			if (tagText != null) {
				string typeName = (string)JanusLayoutReader.GetPropertyValue(reader,  bm.a(""), typeof(string), null);
				if (typeName == null) {
					tag = tagText;
				} else {
					try {
						tag = PropertyValue.ConvertValue(tagText, Type.GetType(typeName));
					}
					catch {
						tag = tagText;
					}
				}
			}
			// The layout string was written as RawXML, so it is read back as RawXML and unwrapped
			// through its XML property.
			layoutString = ((RawXML)JanusLayoutReader.GetPropertyValue(reader,  bm.a("\u0016;#5/.\t.(34="), typeof(RawXML), (object)new RawXML(bm.a("下ｿ・円率ｸ・・そ・震・・れ・奄ｰ・・・ど・都・・ぬ・ｧ・・・に飼䔵ビ察ｼ・・ば・音・・に・伏・ｺ・・最・・さ・・・少飼琴びんｼ・・")))).XML;
		}

		/// <summary>
		/// Only non-default values are written. An empty key, description or layout string, an
		/// empty collection, a false current flag and a null tag are all left out, and Deserialize
		/// falls back for them.
		/// </summary>
		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer) {
			if (key != "") {
				writer.AddValue( bm.a("\u0011?#"), (object)(key));
			}
			if (layoutReferences.Count > 0) {
				writer.AddValue( bm.a("\u0016;#5/.\u0008?<?(?49?)"), (object)(layoutReferences));
			}
			if (description != "") {
                writer.AddValue(bm.a("\u001E?)9(3*.354"), (object)(description));
			}
			if (childLayouts.Count > 0) {
				writer.AddValue( bm.a("\u0019236>\u0016;#5/.)"), (object)(childLayouts));
			}
			if (layoutString != "") {
                writer.AddValue(bm.a("\u0016;#5/.\t.(34="), (object)(new RawXML(layoutString)));
			}
			if (isCurrentLayout) {
				writer.AddValue( bm.a("\u0013)\u0019/((?4.\u0016;#5/."), (object)(isCurrentLayout));
			}
			if (customProperties.Count > 0) {
				writer.AddValue( bm.a("\u0019/).57\n(5*?(.3?)"), (object)(customProperties));
			}
			if (tag != null) {
				// A non-string tag also stores its full type name, which Deserialize uses to
				// convert the text back. String tags store only the text.
				if (!(tag is string)) {
					writer.AddValue( bm.a(""), (object)(tag.GetType().FullName));
				}
				writer.AddValue( bm.a("\u000E;="), tag);
			}
		}

		[Description("Represents a string that can be used to store an informational description in the layout."), DefaultValue("")]
		public string Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}

		[Browsable(false), EditorBrowsableAttribute(EditorBrowsableState.Advanced), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public JanusLayoutReferenceCollection LayoutReferences {
			get {
				return layoutReferences;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIPanelLayoutCollection ChildLayouts {
			get {
				return childLayouts;
			}
		}

		/// <summary>
		/// Runs when the layout joins a collection. A child whose layout string is empty or still a
		/// full layout is rewritten as the difference from its parent's merged layout. Roots and
		/// layouts that are already incremental are left unchanged.
		/// </summary>
		internal void MakeIncremental() {
			if (this.ParentLayout != null &&
				(this.layoutString == "" || !JanusLayoutMerger.IsIncrementalLayout(this.layoutString))) {
				JanusLayoutMerger panelLayoutMerger = new JanusLayoutMerger();
				panelLayoutMerger.CreateIncrementalLayout(this, ParentLayout.GetMergedLayout(), this);
			}
		}

		/// <summary>
		/// Depth-first search by the stored flag rather than by asking the manager. It returns this
		/// layout if it is flagged, otherwise the first flagged layout in the subtree, or null.
		/// </summary>
		internal UIPanelLayout FindCurrentLayout() {
			if (this.isCurrentLayout) {
				return this;
			}

			foreach (UIPanelLayout uilayout in childLayouts) {
				UIPanelLayout result = uilayout.FindCurrentLayout();
				if (result != null) {
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// A full layout resolves on its own. An incremental layout needs a chain of parents that
		/// reaches a full layout, so an incremental layout without a parent returns false.
		/// </summary>
		internal bool IsResolvable {
			get {
				if (JanusLayoutMerger.IsIncrementalLayout(layoutString)) {
					if (ParentLayout == null) {
						return false;
					} else {
						return ParentLayout.IsResolvable;
					}
				} else {
					return true;
				}
			}
		}

		/// <summary>
		/// An empty layout string counts as stand-alone; only a non-empty incremental string makes
		/// this false. Top-level collections accept only stand-alone layouts.
		/// </summary>
		[Browsable(false)]
		public bool StandAlone {
			get {
				if (layoutString != "" && JanusLayoutMerger.IsIncrementalLayout(layoutString)) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// A stand-alone layout is cloned without its children. Otherwise the merged result takes
		/// this layout's key, tag and description, and its current flag is cleared.
		/// </summary>
		public UIPanelLayout ConvertToStandAlone() {
			if (StandAlone) {
				return CloneLayout(false);
			}
			UIPanelLayout tempLayout = GetMergedLayout();
			tempLayout.isCurrentLayout = false;
			tempLayout.key = key;
			tempLayout.tag = tag;
			tempLayout.description = description;
			return tempLayout;
		}

		IJanusLayout IJanusLayout.Clone() {
			return (IJanusLayout)this.Clone();
		}

		IJanusControl IJanusLayout.Owner {
			get {
				return Manager;
			}
		}

		/// <summary>
		/// Data binding is not supported: DataSource reads as null, DataMember reads as empty, and
		/// setting either throws NotSupportedException.
		/// </summary>
		object IJanusLayout.DataSource {
			get {
				return null;
			}
			set {
				throw new NotSupportedException();
			}
		}

		string IJanusLayout.DataMember {
			get {
				return ("");
			}
			set {
				throw new NotSupportedException();
			}
		}
	}
}
