using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.Common
{
    /// <summary>
    /// The layout's content is the XML in LayoutString. JanusLayoutMerger reads and rewrites it,
    /// and JanusLayoutReader.FromLayout parses it. The merger copies LayoutReferences into the
    /// target only for ids the target does not already hold.
    /// </summary>
    public interface IJanusLayout
    {
        void SetDataBinding(object datasource, string datamember);

        IJanusLayout Clone();

        IJanusControl Owner { get; }

        object DataSource { get; set; }

        string DataMember { get; set; }

        string LayoutString { get; set; }

        JanusLayoutReferenceCollection LayoutReferences { get; }
    }

    /// <summary>
    /// Supports reports which ControlSupportedFeature values this control takes part in.
    /// </summary>
    public interface IJanusControl
    {
        Control Control { get; }

        object DataSource { get; }

        string DataMember { get; }

        object CreateObject(Type type);

        bool CanHaveRootFieldOwner { get; }

        IJanusFieldOwner RootFieldOwner { get; set; }

        int FieldOwnersCount { get; }

        IJanusFieldOwner GetFieldOwner(int index);

        IList FormatStyles { get; }

        IList Layouts { get; }

        ImageList ImageList { get; }

        ImageList LargeImageList { get; }

        IJanusLayout GetLayout();

        string GetVersionString();

        void LoadItems(Stream stream);

        void LoadItems(Stream stream, bool overWriteFields);

        void SaveItems(Stream stream);

        void LoadJanusLayout(IJanusLayout layout);

        void LoadLayout(Stream stream);

        void SaveLayout(Stream stream);

        IJanusWatermarkImage WatermarkImage { get; }

        bool Supports(ControlSupportedFeature feature);

        Type PredefinedFormatStyles { get; }

        /// <summary>
        /// Three routes to the same result: building a layout from a stream, from an XmlReader or
        /// from XML text.
        /// </summary>
        IJanusLayout CreateLayoutFromStream(Stream stream);

        IJanusLayout CreateLayoutFromXMLReader(XmlReader xmlReader);

        IJanusLayout CreateLayoutFromXMLString(string xmlString);
    }

    public interface IJanusFormatStyle
    {
        JanusAppearance Appearance { get; set; }

        JanusAlphaMode BackColorAlphaMode { get; set; }

        JanusAlphaMode ForeColorAlphaMode { get; set; }

        JanusGradientMode BackgroundGradientMode { get; set; }

        JanusTriState FontBold { get; set; }

        JanusTriState FontItalic { get; set; }

        JanusTriState FontUnderline { get; set; }

        JanusTriState FontStrikeout { get; set; }

        JanusBackgroundImageDrawMode BackgroundImageDrawMode { get; set; }

        JanusImageHorizontalAlignment ImageHorizontalAlign { get; set; }

        JanusImageVerticalAlignment ImageVerticalAlign { get; set; }

        JanusTextAlignment LineAlignment { get; set; }

        JanusTextAlignment TexAlignment { get; set; }

        int Alpha { get; }

        string Name { get; }

        IJanusControl Owner { get; }

        object PredefinedStyle { get; }

        bool Supports(FormatStyleSupportedFeature feature);
    }

    /// <summary>
    /// CanHaveTargetField and HaveFormatStyle2 are read-only flags that sit beside the settable
    /// TargetField and FormatStyle2.
    /// </summary>
    public interface IJanusFormatCondition
    {
        IJanusFieldOwner Owner { get; }

        bool CanHaveTargetField { get; }

        bool HaveFormatStyle2 { get; }

        JanusConditionOperator ConditionOperator { get; set; }

        IJanusField Field { get; set; }

        IJanusField TargetField { get; set; }

        IJanusFormatStyle FormatStyle { get; set; }

        IJanusFormatStyle FormatStyle2 { get; set; }

        IJanusFilterCondition FilterCondition { get; set; }
    }

    /// <summary>
    /// FormatMode, a JanusFormatMode, decides how FormatString is applied to the aggregate. Prefix
    /// and Suffix are separate strings.
    /// </summary>
    public interface IJanusGroupHeaderTotal
    {
        IJanusFieldOwner Owner { get; }

        IJanusField Field { get; set; }

        JanusAggregateFunction AggregateFunction { get; set; }

        string FormatString { get; set; }

        JanusFormatMode FormatMode { get; set; }

        string Prefix { get; set; }

        string Suffix { get; set; }
    }

    public interface IJanusSortKey
    {
        IJanusField Field { get; set; }

        JanusSortOrder SortOrder { get; set; }

        IJanusFieldOwner Owner { get; }
    }

    public interface IJanusStoredFilter
    {
        IJanusFilterCondition FilterCondition { get; set; }

        IJanusFieldOwner Owner { get; }
    }

    /// <summary>
    /// Declares no members, so code can only test whether a type implements it.
    /// </summary>
    public interface IJanusField
    {
    }

    public interface IJanusFieldOwner
    {
    }

    public interface IJanusFilterCondition
    {
    }

    public interface IJanusGroup
    {
    }

    public interface IJanusWatermarkImage
    {
    }

    public interface ITextBoxOwner
    {
    }

    public interface IStyleManagerSupport
    {
    }
}
