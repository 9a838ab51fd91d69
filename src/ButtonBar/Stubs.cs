namespace Janus.Windows.ButtonBar {
public interface IButtonBarOwner { ButtonBar ButtonBar { get; } }
}
namespace Janus.Windows.ButtonBar.Design { public class ButtonBarDesigner : System.Windows.Forms.Design.ControlDesigner {} public class ContainerDesigner : System.Windows.Forms.Design.ParentControlDesigner {} internal class JNSB : System.Drawing.Design.UITypeEditor {} internal class SmallImageIndexEditor : System.Drawing.Design.UITypeEditor {} internal class LargeImageIndexEditor : System.Drawing.Design.UITypeEditor {} internal class ImageIndexConverter : System.ComponentModel.Int32Converter {} }

