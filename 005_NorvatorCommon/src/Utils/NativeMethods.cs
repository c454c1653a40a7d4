using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Norvator.Common.Utils
{
    /// <summary>
    /// The Windows calls the programs make. Where user32 or kernel32 is missing, as under Mono,
    /// each call does nothing and answers its failure value instead of throwing.
    /// </summary>
    public static class NativeMethods
    {
        public const int HWND_BROADCAST = 0xFFFF;

        private const int WM_SETREDRAW = 0x000B;

        /// <summary>
        /// The message one copy of a program broadcasts to bring the running copy to the front;
        /// every program registering the name gets the same id. -1, which no message has, when
        /// it cannot be registered.
        /// </summary>
        public static readonly int WM_SHOWME = RegisterShowMe();

        [Flags]
        public enum EXECUTION_STATE : uint
        {
            ES_NONE = 0,
            ES_SYSTEM_REQUIRED = 0x00000001,
            ES_CONTINUOUS = 0x80000000
        }

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PostMessageNative(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "ShowScrollBar")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ShowScrollBarNative(IntPtr hWnd, int wBar, [MarshalAs(UnmanagedType.Bool)] bool bShow);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(string message);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE flags);

        /// <summary>
        /// False when the message was not posted.
        /// </summary>
        public static bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                return PostMessageNative(hWnd, msg, wParam, lParam);
            }
            catch (Exception e) when (IsUnavailable(e))
            {
                return false;
            }
        }

        /// <summary>
        /// wBar 0 horizontal, 1 vertical, 3 both.
        /// </summary>
        public static bool ShowScrollBar(IntPtr hWnd, int wBar, bool bShow)
        {
            try
            {
                return ShowScrollBarNative(hWnd, wBar, bShow);
            }
            catch (Exception e) when (IsUnavailable(e))
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps the system out of sleep for as long as the calling thread runs. Answers the
        /// previous state, or ES_NONE when the request failed.
        /// </summary>
        public static EXECUTION_STATE KeepSystemAwake()
        {
            try
            {
                return SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS | EXECUTION_STATE.ES_SYSTEM_REQUIRED);
            }
            catch (Exception e) when (IsUnavailable(e))
            {
                return EXECUTION_STATE.ES_NONE;
            }
        }

        /// <summary>
        /// Stops the control repainting until ResumeDrawing.
        /// </summary>
        public static void SuspendDrawing(Control control)
        {
            SetRedraw(control, false);
        }

        /// <summary>
        /// Lets the control repaint again and repaints it at once.
        /// </summary>
        public static void ResumeDrawing(Control control)
        {
            SetRedraw(control, true);
            control.Refresh();
        }

        private static void SetRedraw(Control control, bool redraw)
        {
            try
            {
                SendMessage(control.Handle, WM_SETREDRAW, redraw ? (IntPtr)1 : IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception e) when (IsUnavailable(e))
            {
                // No redraw control here; the control just paints as it goes.
            }
        }

        private static int RegisterShowMe()
        {
            try
            {
                return RegisterWindowMessage("WM_SHOWME");
            }
            catch (Exception e) when (IsUnavailable(e))
            {
                return -1;
            }
        }

        private static bool IsUnavailable(Exception e)
        {
            return e is EntryPointNotFoundException || e is DllNotFoundException;
        }
    }
}
