namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The state of a resize drag (the grid's column and card resize, the column-set layout surface):
	/// a the item under the mouse, b and c the lowest and highest x of the resize line, d the x of the line
	/// drawn (-1 while none is drawn).
	/// </summary>
	internal struct ResizeState
	{
		internal int a;
		internal int b;
		internal int c;
		internal int d;
	}
}
