/*
 * A message filter that runs an action when the left mouse button is released over any window in a
 * given handle list. It always returns false, so the message still reaches its control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI
{
    internal class MessageHandler : IMessageFilter
    {
        private const int WM_LBUTTONUP = 0x0202;

        private Control parent;
        private Action action;
        private List<IntPtr> handles = new List<IntPtr>();

        public MessageHandler(List<IntPtr> handles, Control parent, Action action)
        {
            // The list is kept by reference, so handles the owner adds later are matched too.
            this.handles = handles;
            this.action = action;
            this.parent = parent;
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (handles.Contains(m.HWnd))
            {
                if (m.Msg == WM_LBUTTONUP)
                {
                    this.action(); // Perform the action
                }      
            }
            return false;
        }
    }
}
