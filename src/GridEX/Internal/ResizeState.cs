namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The state of a resize drag (the grid's column and card resize, the column-set layout surface):
	/// ItemIndex the item under the mouse, MinX and MaxX the lowest and highest x of the resize line, LineX the x of the line
	/// drawn (-1 while none is drawn).
	/// </summary>
	internal struct ResizeState
	{
		internal int ItemIndex;
		internal int MinX;
		internal int MaxX;
		internal int LineX;
	}
}
