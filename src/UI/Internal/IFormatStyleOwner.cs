using System.Windows.Forms;

namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// The object that owns format styles: it is told when one of them changes.
    /// </summary>
    internal interface IFormatStyleOwner
    {
        Control Owner { get; }

        void PropertyChange();
    }
}
