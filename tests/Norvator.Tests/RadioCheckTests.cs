using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Norvator.Common.Comm;
using Norvator.Common.Data;
using Norvator.RadioCheck;
using Norvator.RadioCheck.Comm;
using Norvator.RadioCheck.UI;
using Norvator.RadioCheck.UI.Controls;
using Xunit;

namespace Norvator.Tests
{
    /// <summary>
    /// RadioCheck's Radio and main form against the radio stand-in stubs/radio.py. Mono opens its
    /// pseudo-terminal only with stubs/ptyshim.c preloaded (LD_PRELOAD); the forms need a display.
    /// </summary>
    public class RadioCheckTests
    {
        /// <summary>
        /// Upper bound for every WaitFor loop; past it the test fails with "timed out".
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

        private static MainForm ShowForm()
        {
            // Program.Pumps and Program.Settings are static, so these two lines reset what an
            // earlier test left behind before MainForm reads them.
            Program.Pumps = new PumpCollection();
            Program.Settings.Channel = 3;
            var form = new MainForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// Pumps the form's messages, where the radio's events arrive, until the condition holds.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            // Without Application.DoEvents the radio's events would stay queued and the condition
            // could never become true on this thread; the 20 ms sleep keeps the loop from
            // spinning.
            DateTime deadline = DateTime.UtcNow + Timeout;
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static bool Logged(MainForm form, string text)
        {
            // Matches a substring anywhere in any log line, so callers pass only the fixed part of
            // a message.
            return form.logList.Items.Cast<string>().Any(line => line.Contains(text));
        }

        /// <summary>
        /// Height in pixels of the bar drawn at column x (ForeColor pixels).
        /// </summary>
        private static int BarHeight(SignalStrengthChart chart, int x)
        {
            // The chart is rendered off-screen at its own size, so x must lie in 0..Width-1.
            using (var bitmap = new Bitmap(chart.Width, chart.Height))
            {
                chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));
                // Only exact ForeColor pixels count; background, borders or blended edge pixels
                // add nothing. For example, a 255-pixel-high chart whose newest TX value is 55
                // yields 200.
                return Enumerable.Range(0, chart.Height).Count(y => bitmap.GetPixel(x, y).ToArgb() == chart.ForeColor.ToArgb());
            }
        }

        [Fact]
        public void Search_ListsTheStandInsRadios()
        {
            using (var standIn = new StandIn("radio.py"))
            {
                MainForm form = ShowForm();
                try
                {
                    form.OpenRadio(standIn.Address);
                    WaitFor(() => form.radioList.Items.Count == 2);
                    Assert.Equal(new[] { "NTPUMP01", "NTPUMP02" }, form.radioList.Items.Cast<RadioItem>().Select(r => r.Name));
                    // The second item's Address must equal a MAC built from the same three bytes,
                    // so MAC equality compares contents, not references.
                    Assert.Equal(new MAC(new byte[] { 0x4E, 0x5A, 0x02 }), ((RadioItem)form.radioList.Items[1]).Address);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void Ping_ChartsFillAndBarsDropWhenTheSignalWeakens()
        {
            using (var standIn = new StandIn("radio.py", "--signal 40 35"))
            {
                MainForm form = ShowForm();
                try
                {
                    form.OpenRadio(standIn.Address);
                    WaitFor(() => form.radioList.Items.Count == 2);
                    // Pinging needs a selected radio; without one the form logs a message and
                    // unchecks the button (see the third test).
                    form.radioList.SelectedIndex = 1;
                    var item = (RadioItem)form.radioList.SelectedItem;

                    // Checking the button starts the pings; each pong becomes a RadioItemHistory
                    // entry whose newest entry is History.First.
                    form.pingButton.Checked = true;
                    WaitFor(() => item.History.Count > 0);
                    Assert.Equal(40, item.History.First.Value.TX);
                    Assert.Equal(35, item.History.First.Value.RX);
                    // The newest sample is drawn in the rightmost column.
                    int newest = form.txChart.Width - 1;
                    int strongTx = BarHeight(form.txChart, newest);
                    int strongRx = BarHeight(form.rxChart, newest);
                    // RX 35 gives a taller bar than TX 40 because a higher value draws a shorter
                    // bar; both must be nonzero.
                    Assert.True(strongTx > 0 && strongRx > strongTx);

                    standIn.Type("signal 200 210");
                    // The wait is on TX alone; RX comes in the same pong, so it is checked right
                    // after without waiting.
                    WaitFor(() => item.History.First.Value.TX == 200);
                    Assert.Equal(210, item.History.First.Value.RX);
                    // Larger values mean a weaker signal, so both newest bars must now be shorter
                    // than before.
                    Assert.True(BarHeight(form.txChart, newest) < strongTx);
                    Assert.True(BarHeight(form.rxChart, newest) < strongRx);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void PingWithNothingSelectedAndAMissingPort_AreToldAndTheFormGoesOn()
        {
            using (var standIn = new StandIn("radio.py"))
            {
                MainForm form = ShowForm();
                try
                {
                    // A port that doesn't exist must only be logged; OpenRadio must not throw,
                    // because the test goes on with the same form.
                    form.OpenRadio("/dev/ttyNoSuchRadio");
                    Assert.True(Logged(form, "Cannot open the radio on /dev/ttyNoSuchRadio"));

                    // With no radio listed, checking the button is refused right away, so the log
                    // and the unchecked state are asserted without waiting.
                    form.pingButton.Checked = true;
                    Assert.True(Logged(form, "No radio selected to ping."));
                    Assert.False(form.pingButton.Checked);

                    form.OpenRadio(standIn.Address);
                    WaitFor(() => form.radioList.Items.Count == 2);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void PongIsParsedIntoTheItemsHistory()
        {
            using (var standIn = new StandIn("radio.py"))
            using (var radio = new Radio(standIn.Address))
            {
                MainForm form = ShowForm();
                try
                {
                    // This item is built by hand and is never added to the form's list; only the
                    // handler below links it to the pongs.
                    var item = new RadioItem(new byte[] { 0x4E, 0x5A, 0x01 }, "NTPUMP01");
                    radio.OnPongReceived += (s, e) => form.ShowPong(item, e);

                    // The test expects ReadRadioIncoming to raise OnPongReceived before it
                    // returns, since History is checked without any wait.
                    radio.ReadRadioIncoming(new byte[] { 0x63, 0x0A, 0x01, 0x00, 40, 35, 90, 10, 0xFF, 0xFF });
                    // The values 40, 35, 90 and 10 in the first frame come back as TX, RX, Score
                    // and Power; the second frame yields a failed entry reading 254 for TX and RX.
                    radio.ReadRadioIncoming(new byte[] { 0x63, 0x0A, 0x00, 0x00, 0xFE, 0xFE, 0, 0, 0xFF, 0xFF });

                    Assert.Equal(2, item.History.Count);
                    // History.Last is the older entry and History.First the newest.
                    RadioItemHistory older = item.History.Last.Value;
                    Assert.True(older.Pass);
                    Assert.Equal(new[] { 40, 35, 90, 10 }, new[] { older.TX, older.RX, older.Score, older.Power });
                    Assert.False(older.CableIssue);
                    RadioItemHistory newest = item.History.First.Value;
                    Assert.False(newest.Pass);
                    Assert.Equal(new[] { 254, 254 }, new[] { newest.TX, newest.RX });
                    // A nine-byte frame is rejected with ArgumentException and adds no entry,
                    // which the count check on the next line confirms.
                    Assert.Throws<ArgumentException>(() => radio.ReadRadioIncoming(new byte[] { 0x63, 0x09, 0x01, 0x00, 40, 35, 90, 0xFF, 0xFF }));
                    Assert.Equal(2, item.History.Count);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void Chart_DrawsTheChosenValueNewestAtTheRight()
        {
            var item = new RadioItem(new byte[] { 0x4E, 0x5A, 0x01 }, "NTPUMP01");
            // Each SetStats plus Record adds one entry, so TX 55 / RX 155 becomes the newest and
            // TX 200 / RX 100 the older.
            item.SetStats(true, false, 200, 100, 0, 0);
            item.Record();
            item.SetStats(true, false, 55, 155, 0, 0);
            item.Record();

            // A height of 255 makes one pixel per value step: bar height = 255 minus the value.
            using (var chart = new SignalStrengthChart { Size = new Size(100, 255), BackColor = Color.White, ForeColor = Color.Black })
            {
                chart.Attach(item);

                chart.ShowValue = SignalStrengthChart.DisplayValue.TX;
                // The newest value is in column 99: 255 − 55 = 200; the older one is in column 98:
                // 255 − 200 = 55.
                Assert.Equal(255 - 55, BarHeight(chart, 99));
                Assert.Equal(255 - 200, BarHeight(chart, 98));

                chart.ShowValue = SignalStrengthChart.DisplayValue.RX;
                // Switching to RX redraws the same two entries from their RX values: 255 − 155 =
                // 100 and 255 − 100 = 155.
                Assert.Equal(255 - 155, BarHeight(chart, 99));
                Assert.Equal(255 - 100, BarHeight(chart, 98));

                chart.ShowValue = SignalStrengthChart.DisplayValue.None;
                // With None, column 99 is entirely ForeColor (255 pixels), while column 97, which
                // has no entry, stays empty.
                Assert.Equal(255, BarHeight(chart, 99));
                Assert.Equal(0, BarHeight(chart, 97));
            }
        }
    }
}
