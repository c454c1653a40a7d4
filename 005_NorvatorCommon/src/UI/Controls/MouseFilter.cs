using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    /// <summary>
    /// Application-wide message filter that reports left-button presses, moves and releases in
    /// screen coordinates, whatever control is under the mouse. Touch-scroll panels use it to
    /// tell a drag from a tap.
    /// </summary>
    public class MouseFilter : IMessageFilter
    {
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int MK_LBUTTON = 0x0001;

        public event MouseFilterEventHandler MouseFilterDown;
        public event MouseFilterMoveEventHandler MouseFilterMove;
        public event MouseFilterEventHandler MouseFilterUp;

        /// <summary>
        /// Returns true, so the message is not delivered, only for a release that a handler marked
        /// Handled; that is the click ending a drag-scroll.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_LBUTTONDOWN:
                    MouseFilterDown?.Invoke(this, ArgsFromMessage(ref m, MouseButtons.Left, 1));
                    break;
                case WM_MOUSEMOVE:
                    // wParam carries the buttons held during the move.
                    var button = ((long)m.WParam & MK_LBUTTON) != 0 ? MouseButtons.Left : MouseButtons.None;
                    MouseFilterMove?.Invoke(this, ArgsFromMessage(ref m, button, 0));
                    break;
                case WM_LBUTTONUP:
                    var e = ArgsFromMessage(ref m, MouseButtons.Left, 1);
                    MouseFilterUp?.Invoke(this, e);
                    return e.Handled;
            }
            return false;
        }

        /// <summary>
        /// lParam holds the position as two signed 16-bit values in the client coordinates of the
        /// target window. They are turned into screen coordinates when the window is a control.
        /// </summary>
        private static MouseFilterEventArgs ArgsFromMessage(ref Message m, MouseButtons button, int clicks)
        {
            long lParam = (long)m.LParam;
            var point = new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF));
            var control = Control.FromHandle(m.HWnd);
            if (control != null)
            {
                point = control.PointToScreen(point);
            }
            return new MouseFilterEventArgs(button, clicks, point.X, point.Y, 0);
        }
    }
}
