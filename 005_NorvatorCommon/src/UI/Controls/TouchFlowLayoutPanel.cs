/*
 * Lets a flow panel be scrolled by dragging with the left button, and turns a short press into a
 * click on a child control. A MouseFilter passed to SubscribeToEvents supplies the down, move and
 * up events. A press records the pointer position and the scroll offset. A move switches into drag
 * mode once the pointer has travelled more than 10 pixels on either axis, and later moves then
 * scroll the panel. On left-button release the panel either marks the event handled after a drag
 * or forwards a click to the child under the pointer, and then clears its press state.
 */
using Norvator.Common.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    public class TouchFlowLayoutPanel : FlowLayoutPanel
    {
        /// <summary>
        /// True from the moment the drag threshold is crossed until the left button is released.
        /// </summary>
        private bool doTouchScroll;

        public bool DoTouchScroll
        {
            get { return doTouchScroll; }
        }

        /// <summary>
        /// Point.Empty means no press is recorded, and the move handler ignores events while
        /// mouseStartPoint holds that value.
        /// </summary>
        private Point mouseStartPoint = Point.Empty;
        private Point panelStartPoint = Point.Empty;

        public TouchFlowLayoutPanel()
        {
            InitializeComponent();
        }

        public TouchFlowLayoutPanel(IContainer container)
        {
            InitializeComponent();
            // Adding the panel to the container ties its disposal to the container's lifetime.
            container.Add(this);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScroll = true;
            ResumeLayout(false);
        }

        /// <summary>
        /// Must be called with a filter before the panel can drag or forward clicks, since it has
        /// no other input path for these.
        /// </summary>
        public void SubscribeToEvents(MouseFilter filter)
        {
            filter.MouseFilterDown += MouseFilter_MouseFilterDown;
            filter.MouseFilterMove += MouseFilter_MouseFilterMove;
            filter.MouseFilterUp += MouseFilter_MouseFilterUp;
        }

        private void MouseFilter_MouseFilterDown(object sender, MouseFilterEventArgs e)
        {
            if (!doTouchScroll && e.Button == MouseButtons.Left)
            {
                mouseStartPoint = new Point(e.X, e.Y);
                // Negated because AutoScrollPosition reads back negative offsets, while its setter
                // takes positive ones.
                panelStartPoint = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y);
            }
        }

        private void MouseFilter_MouseFilterMove(object sender, MouseFilterEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !mouseStartPoint.Equals(Point.Empty))
            {
                int deltaX = e.X - mouseStartPoint.X;
                int deltaY = e.Y - mouseStartPoint.Y;

                if (doTouchScroll)
                {
                    // Example: with a start offset of (0, 120), dragging the pointer up 30 pixels
                    // gives deltaY -30, so the offset becomes (0, 150) and the content follows the
                    // finger.
                    AutoScrollPosition = new Point(panelStartPoint.X - deltaX,
                                                   panelStartPoint.Y - deltaY);
                }
                else
                {
                    if (Math.Abs(deltaX) > 10 || Math.Abs(deltaY) > 10)
                        doTouchScroll = true;
                }
            }
        }

        private void MouseFilter_MouseFilterUp(object sender, MouseFilterEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (doTouchScroll)
                    e.Handled = true;
                else if (IsHandleCreated)
                {
                    // The filter's coordinates are treated as screen coordinates and converted to
                    // client coordinates before hit-testing.
                    var pointInParent = PointToClient(new Point(e.X, e.Y));
                    var child = GetChildAtPoint(pointInParent);
                    // Only direct children that implement IClickable receive the click.
                    if (child != null && Controls.Contains(child))
                    {
                        if (child is IClickable clickable)
                            clickable.ControlClicked();
                    }
                }
                doTouchScroll = false;
                mouseStartPoint = Point.Empty;
                panelStartPoint = Point.Empty;
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (Visible)
            {
                // Runs on every message while the panel is visible, before base handling.
                // AutoScroll stays on, so AutoScrollPosition can still be set by dragging.
                NativeMethods.ShowScrollBar(Handle, 3, false);
            }
            base.WndProc(ref m);
        }
    }

    /// <summary>
    /// Only Handled can change after construction. It starts false, and a handler sets it to report
    /// that the event was consumed.
    /// </summary>
    public class MouseFilterEventArgs : EventArgs
    {
        public MouseFilterEventArgs(MouseButtons mouseButton, int clicks, int x, int y, int delta)
        {
            Button = mouseButton;
            Clicks = clicks;
            X = x;
            Y = y;
            Delta = delta;
            Handled = false;
        }
        
        public MouseButtons Button { get; private set; }
        public bool Handled { get; set; }
        public int X { get; private set; }
        public int Y { get; private set; }
        public int Clicks { get; private set; }
        public int Delta { get; private set; }
    }

}
