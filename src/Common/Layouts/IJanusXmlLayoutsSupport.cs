namespace Janus.Windows.Common.Layouts
{
    /// <summary>
    /// Implemented by objects that read and write themselves at one level of layout XML.
    /// </summary>
    public interface IJanusXmlLayoutsSupport
    {
        void Deserialize(JanusLayoutReader reader);

        void Serialize(JanusLayoutWriter writer);

        string Identifier { get; }

        bool IsCollection { get; }
    }
}
