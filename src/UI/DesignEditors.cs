namespace Janus.Windows.UI.Design
{
    /// <summary>
    /// The PropertyGrid editor of the image properties of the UI controls: the image file picker.
    /// </summary>
    public class ImageEditor : System.Drawing.Design.ImageEditor
    {
    }
}
