extern alias BC1;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BC1::Norvator.BC1gui;
using BC1::Norvator.BC1gui.Comm;
using BC1::Norvator.BC1gui.Diagnostics;
using BC1::Norvator.BC1gui.UI.Controls;
using BC1::Norvator.BC1gui.UI.Dialogs;
using Norvator.Common.Comm;
using Norvator.Common.Data;
using Norvator.Common.Errors;
using Xunit;

using Settings = BC1::Norvator.BC1gui.Properties.Settings;

namespace Norvator.Tests
{
    /// <summary>
    /// BC1gui's Radio and BC1Control, joined as MainForm joins them, against the radio stand-in
    /// stubs/radio.py and its BC1 units NTPUMP01 (4E-5A-01) and NTPUMP02 (4E-5A-02). Mono opens
    /// pseudo-terminals only with stubs/ptyshim.c preloaded (LD_PRELOAD); the forms need a display.
    /// BC1gui.exe is referenced under the alias BC1: it also holds BC2gui's MessageLabel and
    /// _20x4Display.
    /// </summary>
    public class BC1guiTests
    {
        /// <summary>
        /// Bound on every WaitFor: a condition still false after 15 seconds fails the test.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);
        /// <summary>
        /// Same address bytes that Frame writes into every frame, and the unit UseConfig marks as
        /// paired.
        /// </summary>
        private static readonly MAC Unit1 = new MAC(0x4E, 0x5A, 0x01);

        /// <summary>
        /// The radio started and handed to a shown BC1Control, as MainForm.SetupRadio does.
        /// </summary>
        private sealed class Panel : IDisposable
        {
            /// <summary>
            /// Hosting form; Panel shows it before the radio starts, so the control exists on
            /// screen when the first events arrive.
            /// </summary>
            private readonly Form form = new Form();

            public Radio Radio { get; private set; }
            public BC1Control Control { get; private set; }

            /// <summary>
            /// Order matters: control shown, radio created and started, and only then Init hands
            /// the running radio to the control.
            /// </summary>
            public Panel(string port)
            {
                Control = new BC1Control();
                form.Controls.Add(Control);
                form.Show();
                Radio = new Radio(port);
                Radio.Start();
                Control.Init(Radio);
            }

            /// <summary>
            /// Waits for the search the configured radio starts, then connects to the unit chosen.
            /// </summary>
            public void Connect(int index)
            {
                WaitFor(() => Control.unitList.Items.Count == 2);
                Control.unitList.SelectedIndex = index;
                Control.connectButton.PerformClick();
            }

            /// <summary>
            /// The radio is disposed before the form that hosts the control handling its events.
            /// </summary>
            public void Dispose()
            {
                Radio.Dispose();
                form.Dispose();
            }
        }

        /// <summary>
        /// Replaces the global collection, so each test starts with its own timeout and with Unit1
        /// paired, which is why the search selects Unit1 again.
        /// </summary>
        private static void UseConfig(byte timeout = PumpCollection.DEFAULT_BC1_TIMEOUT)
        {
            Program.PumpCollection = new PumpCollection { BC1Timeout = timeout, BC1PairedWith = Unit1 };
        }

        /// <summary>
        /// Pumps this thread's messages, where BC1Control handles the radio's events, until the
        /// condition holds.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            // The condition is checked before each pump, so one already true returns without
            // DoEvents. Each round sleeps 20 ms instead of spinning, and the assert fails once the
            // deadline has passed.
            DateTime deadline = DateTime.UtcNow + Timeout;
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Builds one frame: an 8-byte header ending in Unit1's address and the kind, then the
        /// text, then two 0xFF bytes. The length byte counts the whole frame, so four 20-character
        /// lines give 80 + 10 = 90, and a frame with no text gives 10. The byte cast only fits text
        /// up to 245 characters.
        /// </summary>
        private static byte[] Frame(byte kind, params string[] lines)
        {
            byte[] text = Encoding.ASCII.GetBytes(string.Concat(lines));
            byte[] frame = new byte[] { 0x60, (byte)(text.Length + 10), 0x08, 0x08, 0x4E, 0x5A, 0x01, kind }
                .Concat(text).Concat(new byte[] { 0xFF, 0xFF }).ToArray();
            return frame;
        }

        [Fact]
        public void PortDialog_OffersTheRememberedPort_AndTheRadioIsConfiguredAndSearches()
        {
            UseConfig();
            using (var standIn = new StandIn("radio.py"))
            {
                // The remembered port is set before the dialog is built, and SelectedPortName must
                // offer it.
                Settings.Default.RadioPort = standIn.Address;
                string port;
                using (var dialog = new CommPortDialog())
                {
                    port = dialog.SelectedPortName;
                }
                Assert.Equal(standIn.Address, port);

                // Raised first, so that the assertion below shows the radio's answer clearing it.
                Program.Errors[ErrorCondition.R_COMM_ConnectionLostDuringStartup].Active = true;
                using (var panel = new Panel(port))
                {
                    WaitFor(() => panel.Control.unitList.Items.Count == 2);
                    // The radio answered, so a startup loss no longer stands.
                    Assert.False(Program.Errors[ErrorCondition.R_COMM_ConnectionLostDuringStartup].Active);
                    WaitFor(() => standIn.Logged("configured: name"));
                    Assert.True(panel.Radio.RadioInfo.IsConfigured && panel.Radio.RadioInfo.IsRadioResponsive);
                    // The paired unit is chosen again.
                    Assert.Equal(Unit1, ((RadioItem)panel.Control.unitList.SelectedItem).Address);
                }
            }
        }

        [Fact]
        public void Connect_ShowsTheUnitsScreen_KeysReachItAndChangeIt_Disconnect()
        {
            UseConfig();
            using (var standIn = new StandIn("radio.py"))
            using (var panel = new Panel(standIn.Address))
            {
                BC1Control control = panel.Control;
                panel.Connect(0);
                WaitFor(() => control.State == BC1Control.LinkState.Connected);
                WaitFor(() => standIn.Logged("BC1 NTPUMP01: connected (low power)"));
                Assert.Equal(new[] { "NTPUMP01 BC1 UNIT   ", ">Engine      RUNNING", " Speed      1450 RPM", " Pressure     85 PSI" }, control.Lines);

                control.downButton.PerformClick();
                WaitFor(() => control.Lines[2].StartsWith(">Speed"));
                control.enterButton.PerformClick();
                WaitFor(() => control.Lines[0].StartsWith("SPEED"));
                WaitFor(() => standIn.Logged("BC1 NTPUMP01: key DOWN"));
                WaitFor(() => standIn.Logged("BC1 NTPUMP01: key ENTER"));
                Assert.Equal("            1450 RPM", control.Lines[1]);

                control.disconnectButton.PerformClick();
                Assert.Equal(BC1Control.LinkState.Disconnected, control.State);
                WaitFor(() => standIn.Logged("BC1 NTPUMP01: disconnected"));
            }
        }

        [Fact]
        public void EngineStopAndIdleBroadcasts_ReachTheStandIn()
        {
            UseConfig();
            using (var standIn = new StandIn("radio.py"))
            using (var panel = new Panel(standIn.Address))
            {
                WaitFor(() => panel.Control.unitList.Items.Count == 2);
                panel.Control.stopButton.PerformClick();
                WaitFor(() => standIn.Logged("BC1 broadcast: engine stop"));
                panel.Control.idleButton.PerformClick();
                WaitFor(() => standIn.Logged("BC1 broadcast: engine idle"));
            }
        }

        [Fact]
        public void StandInStopsAnswering_TheBannerShowsNoResponse()
        {
            UseConfig();
            // Starts cleared, so any message on the banner comes from this test's radio.
            Program.Errors[ErrorCondition.R_COMM_NoResponse].Active = false;
            using (var label = new MessageLabel())
            {
                // Forwards each change in the shared error collection to the banner; it is removed
                // in finally.
                ErrorChanged show = (s, e) => label.SetError(s as ErrorCollection, e.ErrorState);
                Program.Errors.OnErrorChanged += show;
                try
                {
                    // Gives the label its handle before errors start arriving.
                    label.CreateControl();
                    using (var standIn = new StandIn("radio.py"))
                    using (var panel = new Panel(standIn.Address))
                    {
                        WaitFor(() => panel.Control.unitList.Items.Count == 2);
                        // While the radio answers, the banner stays empty.
                        Assert.Equal("", label.Controls[0].Text);

                        standIn.Type("mute");
                        WaitFor(() => label.Controls[0].Text == "No Response From Radio: Check Cable");
                        Assert.True(Program.Errors[ErrorCondition.R_COMM_NoResponse].Active);
                    }
                }
                finally
                {
                    // Unsubscribing and clearing in finally keeps a failed assertion from leaving
                    // the handler or the raised error behind for later tests.
                    Program.Errors.OnErrorChanged -= show;
                    Program.Errors[ErrorCondition.R_COMM_NoResponse].Active = false;
                }
            }
        }

        [Fact]
        public void DebugWindow_ShowsTheLog_AndOnlyHidesOnClose()
        {
            using (var window = new DebugWindow())
            {
                // Written before the window is shown, yet it must still appear in the list.
                Program.ListBoxLogger.WriteLine("before the window");
                window.Show();
                Program.ListBoxLogger.WriteLine("while it is shown");
                WaitFor(() => window.logList.Items.Contains("while it is shown"));
                Assert.Contains("before the window", window.logList.Items.Cast<string>());

                // Close only hides the window: it stays undisposed and can be shown again.
                window.Close();
                Assert.False(window.Visible);
                Assert.False(window.IsDisposed);
                window.Show();
                Assert.True(window.Visible);
            }
        }

        #region Frames

        /// <summary>
        /// libc pseudo-terminal calls. The test writes to the master end, and Radio opens the slave
        /// path that ptsname returns as its port.
        /// </summary>
        [DllImport("libc", SetLastError = true)]
        internal static extern int posix_openpt(int flags);

        [DllImport("libc")]
        internal static extern int grantpt(int fd);

        [DllImport("libc")]
        internal static extern int unlockpt(int fd);

        [DllImport("libc")]
        internal static extern IntPtr ptsname(int fd);

        /// <summary>
        /// write returns a signed size, hence IntPtr; the count is passed the same way.
        /// </summary>
        [DllImport("libc")]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        internal static extern int close(int fd);

        /// <summary>
        /// Requires the whole buffer to go out in one call. The 100 ms pause after it gives the
        /// radio time to read each chunk on its own, which produces the splits the test needs.
        /// </summary>
        private static void Write(int fd, byte[] data)
        {
            Assert.Equal(data.Length, (int)write(fd, data, (IntPtr)data.Length));
            Thread.Sleep(100);
        }

        [Fact]
        public void FramesSplitOrJoinedOnTheLine_AreReassembledWhole()
        {
            UseConfig();
            int master = posix_openpt(0x102); // O_RDWR | O_NOCTTY
            // The slave end can only be opened once grantpt and unlockpt have succeeded on the
            // master.
            Assert.True(master >= 0 && grantpt(master) == 0 && unlockpt(master) == 0);
            try
            {
                using (var radio = new Radio(Marshal.PtrToStringAnsi(ptsname(master))))
                {
                    var frames = new List<byte[]>();
                    // frames is locked both here and where the test reads it, since the handler
                    // may run on another thread.
                    radio.OnDataReceived += (s, e) => { lock (frames) { frames.Add(e.Data); } };
                    radio.Start();

                    byte[] screen = Frame(Radio.DATAPACKET_SCREEN, "NTPUMP01 BC1 UNIT   ", ">Engine      RUNNING", " Speed      1450 RPM", " Pressure     85 PSI");
                    byte[] keepAlive = Frame(Radio.DATAPACKET_KEEPALIVE);
                    byte[] refused = Frame(Radio.DATAPACKET_CONNECTIONREFUSED, "Unit busy: another  ", "remote is connected ");

                    // The 90-byte screen arrives as bytes 0–29, then 30–79. The third write
                    // carries its last 10 bytes, a whole 10-byte keep-alive and the first 4 bytes
                    // of the 50-byte refusal, and the fourth write carries the remaining 46.
                    Write(master, screen.Take(30).ToArray());
                    Write(master, screen.Skip(30).Take(50).ToArray());
                    Write(master, screen.Skip(80).Concat(keepAlive).Concat(refused.Take(4)).ToArray());
                    Write(master, refused.Skip(4).ToArray());
                    // A whole frame with a radio CC reply right behind it is kept.
                    Write(master, keepAlive.Concat(new byte[] { 0xCC, 0x05, 0xE1, 0xFF, 0xFF }).ToArray());

                    // The four frames must come out whole, in the order they were written.
                    WaitFor(() => { lock (frames) { return frames.Count == 4; } });
                    Assert.Equal(screen, frames[0]);
                    Assert.Equal(keepAlive, frames[1]);
                    Assert.Equal(refused, frames[2]);
                    Assert.Equal(keepAlive, frames[3]);
                }
            }
            finally
            {
                // Closed in finally, so the master is released even if Radio fails.
                close(master);
            }
        }

        [Fact]
        public void ScreenAndRefusalFrames_DecodeIntoTwentyCharacterLines()
        {
            byte[] screen = Frame(Radio.DATAPACKET_SCREEN, "SPEED               ", "            1450 RPM", "LEFT/RIGHT: change  ", "ESC: back           ");
            // 80 characters of text plus 10 bytes of framing; the refusal's two lines below give
            // 40 + 10 = 50.
            Assert.Equal(90, screen.Length);
            Assert.Equal(new[] { "SPEED               ", "            1450 RPM", "LEFT/RIGHT: change  ", "ESC: back           " },
                BC1Control.DecodeLines(screen, BC1Control.SCREEN_LINES));

            byte[] refused = Frame(Radio.DATAPACKET_CONNECTIONREFUSED, "Cannot connect to   ", "a tablet unit.      ");
            Assert.Equal(50, refused.Length);
            Assert.Equal(new[] { "Cannot connect to   ", "a tablet unit.      " }, BC1Control.DecodeLines(refused, BC1Control.REFUSE_LINES));

            // A screen cut short is not shown.
            Assert.Null(BC1Control.DecodeLines(screen.Take(89).ToArray(), BC1Control.SCREEN_LINES));
        }

        #endregion Frames

        [Fact]
        public void Refusals_TheUnitsIsShown_AndAUnitAskingToConnectIsRefused()
        {
            UseConfig();
            using (var standIn = new StandIn("radio.py"))
            using (var panel = new Panel(standIn.Address))
            {
                BC1Control control = panel.Control;
                standIn.Type("bc1 refuse");
                WaitFor(() => standIn.Logged("bc1: refuse"));
                panel.Connect(0);
                // The refusal's two lines replace the display, and the link falls back to
                // Disconnected.
                WaitFor(() => control.Lines[0] == "Unit busy: another  ");
                Assert.Equal("remote is connected ", control.Lines[1]);
                Assert.Equal(BC1Control.LinkState.Disconnected, control.State);

                standIn.Type("bc1 call 4E5A02");
                WaitFor(() => standIn.Logged("BC1 NTPUMP02: the host refused: 'Cannot connect to   ' 'a tablet unit.      '"));
            }
        }

        [Fact]
        public void Timeouts_ASilentUnitIsGivenUp_AndASilentRadioIsReported()
        {
            // A short BC1 timeout of 2 keeps the wait for the silent unit brief.
            UseConfig(2);
            using (var standIn = new StandIn("radio.py"))
            using (var panel = new Panel(standIn.Address))
            {
                BC1Control control = panel.Control;
                standIn.Type("bc1 silent");
                panel.Connect(1);
                Assert.Equal(BC1Control.LinkState.Connecting, control.State);
                WaitFor(() => control.State == BC1Control.LinkState.Disconnected);
                Assert.Equal(new[] { "", "No response from", "NTPUMP02" }, control.Lines);
                WaitFor(() => standIn.Logged("BC1 NTPUMP02: connect not answered (silent)"));
            }

            Program.Errors[ErrorCondition.R_RadioUnit_DeadOnStart].Active = false;
            using (var standIn = new StandIn("radio.py", "--mute-after 0"))
            using (var panel = new Panel(standIn.Address))
            {
                WaitFor(() => Program.Errors[ErrorCondition.R_RadioUnit_DeadOnStart].Active);
                Assert.Equal("The radio does not answer.", panel.Control.statusLabel.Text);
                Assert.Empty(panel.Control.unitList.Items);
            }
            // Cleared again, since the shared error would otherwise carry into other tests.
            Program.Errors[ErrorCondition.R_RadioUnit_DeadOnStart].Active = false;
        }
    }
}
