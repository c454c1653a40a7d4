/*
 * Checks BC2gui's menu and dialogs: the version comparison behind the update offer, which
 * action-menu buttons appear, and the results that CommandAllDialog, CommPortDialog and AboutForm
 * report. Find returns the one control with a given name anywhere under a root, and fails the test
 * if there is none or more than one.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Norvator.BC2gui.UI;
using Norvator.BC2gui.UI.Dialogs;
using Norvator.Common.Comm;
using Norvator.Common.Data;
using Norvator.Common.UI.Forms;
using Xunit;

namespace Norvator.Tests
{
    public class BC2guiMenuTests
    {
        private static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        [Fact]
        public void UpdateCheck_OffersOnlyANewerVersionThanTheProduct()
        {
            // Only a strictly greater version counts; an equal version or a null is not newer.
            Assert.True(MainForm.IsNewerVersion(new Version(1, 0, 0, 1), "1.0.0.0"));
            Assert.False(MainForm.IsNewerVersion(new Version(1, 0, 0, 0), "1.0.0.0"));
            Assert.False(MainForm.IsNewerVersion(null, "1.0.0.0"));
        }

        [Fact]
        public void ActionsMenu_ShowsOnlyWiredButtons_AndUpdateOnlyWhenOffered()
        {
            var menu = new ProgramActionsMenu();
            using (var form = new Form())
            {
                form.Controls.Add(menu);
                form.Show();
                // Exit and about get Click handlers here and then show; the buttons given none
                // stay hidden.
                menu.exitButton.Click += (s, e) => { };
                menu.aboutButton.Click += (s, e) => { };

                Assert.True(menu.exitButton.Visible && menu.aboutButton.Visible);
                Assert.False(menu.connectionButton.Visible || menu.exitAndConfigButton.Visible || menu.updateButton.Visible);

                // A handler alone does not show update; it appears only after ShowUpdate(true).
                menu.updateButton.Click += (s, e) => { };
                Assert.False(menu.updateButton.Visible);
                menu.ShowUpdate(true);
                Assert.True(menu.updateButton.Visible);
            }
        }

        [Fact]
        public void CommandAllDialog_ResultIsTheChosenCommand()
        {
            // Each pair is a button name and the result that clicking it must set, alongside
            // DialogResult.OK.
            foreach (var choice in new[] { ("idleButton", CommandAllDialog.CommandAllResult.Idle), ("stopButton", CommandAllDialog.CommandAllResult.Stop) })
            {
                using (var dlg = new CommandAllDialog())
                {
                    dlg.Show();
                    Find<Button>(dlg, choice.Item1).PerformClick();

                    Assert.Equal(DialogResult.OK, dlg.DialogResult);
                    Assert.Equal(choice.Item2, dlg.Result);
                }
            }
        }

        [Fact]
        public void CommPortDialog_ReopensTheRadioOnTheChosenPort_AndStaysOpenWhenItFails()
        {
            // Both paths point at no device, so opening the radio fails.
            var data = new DataDaemon("/nonexistent/radioA", null, null, "127.0.0.1", 1, true, false, false, false, false);
            var pumps = new PumpCollection { RadioEnabled = true, CellSatEnabled = false, SerialEnabled = false };
            using (var dlg = new CommPortDialog(data, pumps, Color.Black, Color.White, Color.Black))
            {
                dlg.Show();
                Assert.Equal("/nonexistent/radioA", Find<ComboBox>(dlg, "radioBox").Text);
                Assert.False(Find<ComboBox>(dlg, "cellSatBox").Visible);

                Find<ComboBox>(dlg, "radioBox").Text = "/nonexistent/radioB";
                Find<Button>(dlg, "connectButton").PerformClick();

                // The chosen port is stored on the daemon and the radio even though opening fails.
                // The dialog then stays unconfirmed and shows a status.
                Assert.Equal("/nonexistent/radioB", data.RadioCommPort);
                Assert.Equal("/nonexistent/radioB", data.Radio.PortName); // set by TryOpenRadio before it opens
                Assert.NotEqual(DialogResult.OK, dlg.DialogResult);
                Assert.NotEqual("", Find<Label>(dlg, "radioStatus").Text);
            }
            // The daemon outlives the dialog and is disposed after it.
            data.Dispose();
        }

        [Fact]
        public void AboutForm_RequestsDiagnosticsOnlyFromItsButton()
        {
            using (var about = new AboutForm())
            {
                about.Show();
                Find<Button>(about, "closeButton").PerformClick();
                // Close leaves DiagnosticsRequested unset; only the diagnostics button sets it and
                // closes with OK.
                Assert.False(about.DiagnosticsRequested);

                Find<Button>(about, "diagnosticsButton").PerformClick();
                Assert.True(about.DiagnosticsRequested);
                Assert.Equal(DialogResult.OK, about.DialogResult);
            }
        }
    }
}
