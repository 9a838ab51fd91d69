namespace Janus.Windows.ButtonBar
{
    // What a format style asks of the control that owns it.
    internal interface IButtonBarOwner
    {
        ButtonBar ButtonBar { get; }
    }
}
