using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// The host of an edit control inside the grid: an edit control placed in it leaves the
	/// selection and the navigation keys to the host.
	/// </summary>
	internal class JNSAE : Control
	{
	}
}
