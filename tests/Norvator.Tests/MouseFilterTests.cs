/*
 * Drives MouseFilter directly with hand-built Win32 mouse messages to check that it swallows the
 * button release ending a drag-scroll over a TouchFlowLayoutPanel but lets a plain tap's release
 * through. The panel has to subscribe to the filter first, and a message counts as swallowed when
 * PreFilterMessage returns true.
 */
using System;
using System.Windows.Forms;
using Norvator.Common.UI.Controls;
using Xunit;

namespace Norvator.Tests
{
    public class MouseFilterTests
    {
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;

        private static bool Send(MouseFilter filter, int msg, int wParam, int x, int y)
        {
            // lParam packs y into the high word and x into the low word as Win32 mouse messages
            // do, so (60, 60) becomes 0x003C003C; a wParam of 1 marks the left button as held.
            var m = Message.Create(IntPtr.Zero, msg, (IntPtr)wParam, (IntPtr)((y << 16) | x));
            return filter.PreFilterMessage(ref m);
        }

        [Fact]
        public void ReleaseAfterDragScrollIsSwallowedButTapIsNot()
        {
            var filter = new MouseFilter();
            using (var panel = new TouchFlowLayoutPanel())
            {
                panel.SubscribeToEvents(filter);

                Send(filter, WM_LBUTTONDOWN, 1, 5, 5);
                // A move of 55 pixels on each axis while the button is down turns the press into a
                // drag.
                Send(filter, WM_MOUSEMOVE, 1, 60, 60);
                Assert.True(Send(filter, WM_LBUTTONUP, 0, 60, 60));

                Send(filter, WM_LBUTTONDOWN, 1, 5, 5);
                // A press and release at the same point is a tap, so the release goes on to the
                // control.
                Assert.False(Send(filter, WM_LBUTTONUP, 0, 5, 5));
            }
        }
    }
}
