namespace Janus.Windows.ButtonBar {
public interface IButtonBarOwner { ButtonBar ButtonBar { get; } }
public class ButtonBarLayout {}
public class ButtonBarLayoutCollection {}
public class ButtonBarVisualStyleAreas {}
public class ButtonBarLicenseProvider : System.ComponentModel.LicenseProvider { public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext c, System.Type t, object i, bool a) { return null; } internal class bn : System.ComponentModel.License { public override string LicenseKey => ""; public override void Dispose(){} } internal class bo {} }
internal class JNSP : System.Windows.Forms.Control {}
internal class JNSM {}
internal class JNSN {}
internal class JNSL : System.ComponentModel.LicenseContext {}
internal class DrawingHelper {}
internal class ButtonBarServices {}
}
namespace Janus.Windows.ButtonBar.Design { public class ButtonBarDesigner : System.Windows.Forms.Design.ControlDesigner {} public class ContainerDesigner : System.Windows.Forms.Design.ParentControlDesigner {} internal class JNSB : System.Drawing.Design.UITypeEditor {} internal class SmallImageIndexEditor : System.Drawing.Design.UITypeEditor {} internal class LargeImageIndexEditor : System.Drawing.Design.UITypeEditor {} internal class ImageIndexConverter : System.ComponentModel.Int32Converter {} }
namespace Janus.Windows.ButtonBar.Internal { internal class JNSI {} internal class ThemedItemPainter {} }
