/*
 * Checks BC2gui's main-screen controls on their own: the sidebar tile list's selection, widths and
 * themes, the error banner's order, a value label outliving its form, and the radio and serial
 * icons following a DataDaemon's modules. TwoPumps builds the fixture of two enabled pumps with
 * RPM shown in the sidebar. Tiles reaches the tiles inside the list's single TouchFlowLayoutPanel,
 * in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Norvator.BC2gui;
using Norvator.BC2gui.UI.Controls;
using Norvator.Common.Comm;
using Norvator.Common.Data;
using Norvator.Common.Errors;
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;
using Xunit;

namespace Norvator.Tests
{
    public class BC2guiMainScreenTests
    {
        private static PumpCollection TwoPumps()
        {
            var pumps = new PumpCollection();
            for (int i = 0; i < 2; i++)
            {
                Pump pump = pumps.CreateNew();
                pump.Enabled = true;
                pump[DataTypes.RPM].ShowInSidebar = true;
                pumps.Add(pump);
            }
            return pumps;
        }

        private static List<Control> Tiles(PumpControlList list)
        {
            // Single fails the test if the list holds any other number of TouchFlowLayoutPanels.
            return list.Controls.OfType<TouchFlowLayoutPanel>().Single().Controls.Cast<Control>().ToList();
        }

        private static string Banner(MessageLabel label)
        {
            // The banner text lives on the label's only child control.
            return label.Controls.Cast<Control>().Single().Text;
        }

        [Fact]
        public void PumpControlList_FirstTileStartsSelectedAndATapSelectsOnlyThatPump()
        {
            PumpCollection pumps = TwoPumps();
            var selections = new List<PumpSelectedEventArgs>();
            using (var list = new PumpControlList())
            {
                list.OnSelected += (s, e) => selections.Add(e);
                list.AddSummary(pumps);
                list.AddPump(pumps[0]);
                list.AddPump(pumps[1]);

                // Adding the summary selects it, and that is the only selection so far.
                Assert.True(selections.Single().Summary);

                // Tiles are summary, pumps[0], pumps[1], so tiles[2] is the second pump.
                var tiles = Tiles(list);
                ((PumpControl)tiles[2]).ControlClicked();

                Assert.Equal(2, selections.Count);
                Assert.False(selections[1].Summary);
                Assert.Same(pumps[1], selections[1].Pump);
                // Selecting one pump deselects both the summary and the other pump.
                Assert.False(((SummaryControl)tiles[0]).Selected);
                Assert.False(((PumpControl)tiles[1]).Selected);
            }
        }

        [Fact]
        public void PumpControlList_FixWidthsGivesEveryTileTheWidestWidth()
        {
            PumpCollection pumps = TwoPumps();
            using (var list = new PumpControlList())
            {
                list.AddSummary(pumps);
                list.AddPump(pumps[0]);
                list.FixWidths();

                var tiles = Tiles(list);
                Assert.Equal(tiles[0].Width, tiles[1].Width);
                // Every tile shares the widest width, and that width equals the list's own width.
                Assert.Equal(list.Width, tiles.Max(x => x.Width));
            }
        }

        [Fact]
        public void MessageLabel_ShowsTheMostSevereActiveErrorFirst()
        {
            using (var label = new MessageLabel())
            {
                try
                {
                    Program.Errors[ErrorCondition.PoweredOff].Active = true;
                    // SetError is handed the changed error, but the banner is chosen from the
                    // whole collection.
                    label.SetError(Program.Errors, Program.Errors[ErrorCondition.PoweredOff]);
                    Assert.Equal(ErrorCondition.PoweredOff.GetDescription(), Banner(label));

                    Program.Errors[ErrorCondition.DISCONNECT_RADIO].Active = true;
                    Program.Errors[ErrorCondition.NO_PUMP].Active = true;
                    label.SetError(Program.Errors, Program.Errors[ErrorCondition.DISCONNECT_RADIO]);
                    // Error outranks Warning; between equal severities the lower condition wins.
                    Assert.Equal(ErrorCondition.NO_PUMP.GetDescription(), Banner(label));

                    Program.Errors[ErrorCondition.NO_PUMP].Active = false;
                    Program.Errors[ErrorCondition.DISCONNECT_RADIO].Active = false;
                    Program.Errors[ErrorCondition.PoweredOff].Active = false;
                    // With nothing active the banner is empty, not the last error shown.
                    label.SetError(Program.Errors, Program.Errors[ErrorCondition.PoweredOff]);
                    Assert.Equal(string.Empty, Banner(label));
                }
                finally
                {
                    // Every error is cleared, whatever the outcome, because Program.Errors is
                    // shared.
                    foreach (Error error in Program.Errors)
                    {
                        error.Active = false;
                    }
                }
            }
        }

        [Fact]
        public void PumpControlList_ThemeSwitchReachesEveryTile()
        {
            PumpCollection pumps = TwoPumps();
            using (var list = new PumpControlList())
            {
                list.AddSummary(pumps);
                list.AddPump(pumps[0]);
                var tiles = Tiles(list);

                // Both themes are applied in turn, so the second pass shows the colours actually
                // change back.
                foreach (Theme theme in new[] { ThemeCollection.ThemeDark, ThemeCollection.ThemeLight })
                {
                    list.ApplyTheme(theme);

                    Assert.Equal(theme.BackColor, list.BackColor);
                    // The summary tile starts selected, hence the selected header colour; the pump
                    // tile takes the status colour.
                    Assert.Equal(theme.SidebarHeaderSelectedBackColor, tiles[0].BackColor);
                    Assert.Equal(theme.StatusBackColor, tiles[1].BackColor);
                }
            }
        }

        [Fact]
        public void PumpControl_BannerShowsAPumpStartingOrUpdating()
        {
            PumpCollection pumps = TwoPumps();
            using (var list = new PumpControlList())
            {
                list.AddPump(pumps[0]);
                var tile = (PumpControl)Tiles(list).Single();
                // Find with true searches nested controls for the name banner.
                Control banner = tile.Controls.Find("pumpLabelName", true).Single();
                Theme theme = ThemeCollection.CurrentTheme;

                pumps[0].CommandedToStart = true;
                tile.ApplyTheme(theme);
                // Program.Blink indexes the colour pair, so the check holds in either blink phase.
                Assert.Equal(theme.StartingBackColor[Program.Blink], banner.BackColor);

                pumps[0].CommandedToStart = false;
                // Start is cleared first, since the updating colour is expected only once the pump
                // is no longer commanded to start.
                pumps[0].UpdateRequested = true;
                tile.ApplyTheme(theme);
                Assert.Equal(theme.UpdatingBackColor[Program.Blink], banner.BackColor);
            }
        }

        [Fact]
        public void ValueLabel_ValuesArrivingAfterItsWindowClosedAreIgnored()
        {
            Pump pump = TwoPumps().Pumps[0];
            var form = new Form();
            form.Controls.Add(new ValueLabel(pump[DataTypes.RPM], pump));
            form.Show();
            // Closing a shown, non-modal form also disposes it and the label inside.
            form.Close();

            // The communication thread keeps delivering while the program ends.
            Exception error = null;
            // Setting Raw from another thread after the label's form is gone must not throw;
            // Record.Exception captures any exception to assert on.
            var comm = new Thread(() => error = Record.Exception(() => pump[DataTypes.RPM].Raw = 40));
            comm.Start();
            comm.Join();
            Assert.Null(error);
        }

        [Fact]
        public void RadioIcon_FollowsTheRadioModule()
        {
            var data = new DataDaemon("", "", "", "", 0, false, false, false, false, false);
            using (var icon = new RadioIcon())
            {
                icon.Data = data;
                // IconSummaries: OK, no traffic, hardware error, failing, not detected.
                var states = icon.IconSummaries.Select(x => x.Description).ToList();
                // Before any radio activity the icon shows the last summary.
                Assert.Equal(states[4], icon.CurrentIconSummary.Description);

                // An acknowledged connection with no data yet moves the icon to the second
                // summary.
                data.RadioInfo.ConnectionAcknowledged();
                Assert.Equal(states[1], icon.CurrentIconSummary.Description);

                data.RadioInfo.DataReceived();
                Assert.Equal(states[0], icon.CurrentIconSummary.Description);

                bool empty = false;
                // The three-byte reply given to FromBytes moves the icon to the third summary.
                data.RadioInfo.FromBytes(new byte[] { 0xCC, 0x05, 0xE1 }, ref empty);
                Assert.Equal(states[2], icon.CurrentIconSummary.Description);
            }
        }

        [Fact]
        public void SerialIcon_FollowsTheCLIPortState()
        {
            // The port is set, yet the icon still starts on the last summary until the CLI state
            // changes.
            var data = new DataDaemon("", "", "COM9", "", 0, false, false, false, true, false);
            using (var icon = new SerialIcon())
            {
                icon.Data = data;
                // IconSummaries: open, closed, no port.
                var states = icon.IconSummaries.Select(x => x.Description).ToList();
                Assert.Equal(states[2], icon.CurrentIconSummary.Description);

                data.CLI.State = CLIModule.CLIConnectionState.PortOpen;
                Assert.Equal(states[0], icon.CurrentIconSummary.Description);

                data.CLI.State = CLIModule.CLIConnectionState.PortClosed;
                Assert.Equal(states[1], icon.CurrentIconSummary.Description);
            }
        }
    }
}
