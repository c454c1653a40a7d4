/*
 * Two callback signatures sharing MouseFilterEventArgs: one for mouse events and one for mouse
 * moves.
 */
namespace Norvator.Common.UI.Controls
{
    public delegate void MouseFilterEventHandler(object sender, MouseFilterEventArgs e);
	public delegate void MouseFilterMoveEventHandler(object sender, MouseFilterEventArgs e);
}
