/*
 * Hosts the main window. The constructor builds the designer controls and the actions flyout, sets
 * the window title, and routes error-state changes from the shared Program.Errors collection to
 * the message label. When the form is first shown, SetupRadio asks for a COM port, creates and
 * starts the single Program.radio, passes it to the BC1 control and saves the port. Resizing keeps
 * that control at a 2:1 aspect ratio below the actions button, and a close started by the user
 * must be confirmed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Norvator.BC1gui.Diagnostics;
using Norvator.BC1gui.UI.Controls;
using Norvator.BC1gui.UI.Dialogs;
using Norvator.Common.Errors;
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Forms;

namespace Norvator.BC1gui.UI
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Created on first use by ShowDebug and then reused, so at most one debug window exists
        /// per form.
        /// </summary>
        DebugWindow debugWindow = null;

        ProgramActionsMenu actionsMenu;

        // To show a docked container as a context menu, the container and its
        // contents are exposed, wrapping the docked controls into a ContextMenuStrip
        // item.
        CustomContextContainer actionsContext;

        public MainForm()
        {
            InitializeComponent();
            InitActionsMenu();

            // Load custom resources.
            Icon = Properties.Resources.app;

            Text = String.Format("{0} {1}", Application.ProductName, Application.ProductVersion);

            Program.Errors.OnErrorChanged += Errors_OnErrorChanged;
        }

        private void Errors_OnErrorChanged(object sender, ErrorEventArgs e)
        {
            // The cast gives null if the sender is not an ErrorCollection.
            messageLabel1.SetError(sender as ErrorCollection, e.ErrorState);
        }

        private void InitActionsMenu()
        {
            actionsMenu = new ProgramActionsMenu();
            actionsContext = new CustomContextContainer(actionsMenu);

            // Attach actions to the only buttons that perform them. Otherwise
            // the menu has no behaviors of its own.
            actionsMenu.exitButton.Click += exitButton_Click;
            actionsMenu.aboutButton.Click += AboutButton_Click;
        }

        private void AboutButton_Click(object sender, EventArgs e)
        {
            // Close the flyout first.
            actionsContext.Close();

            using (AboutForm form = new AboutForm())
            {
                form.ShowDialog();

                // Read after ShowDialog returns, so the debug window opens only once the About
                // dialog is closed.
                if (form.DiagnosticsRequested)
                {
                    ShowDebug();
                }
            }
        }

        private void ShowDebug()
        {
            if (null == debugWindow)
            {
                debugWindow = new DebugWindow();
            }
            debugWindow.Show();
            debugWindow.BringToFront();
        }

        private void SetupRadio()
        {
            // Once a radio exists, later calls return without showing the port dialog again.
            if (Program.radio != null)
            {
                return;
            }

            string commPortName;
            using (CommPortDialog portSelector = new CommPortDialog())
            {
                if (portSelector.ShowDialog() == DialogResult.OK)
                {
                    commPortName = portSelector.SelectedPortName;
                }
                else
                {
                    // Cancelling port selection ends the session by closing the main form.
                    Close();
                    return;
                }
            }

            if (String.IsNullOrWhiteSpace(commPortName))
            {
                // The BC1 control stays hidden and no port is saved.
                Program.Log("Error connecting to radio: no valid COM port.");
                return;
            }

            try
            {
                Program.radio = new Comm.Radio(commPortName);
            }
            catch (Exception ex)
            {
                // Program.radio stays null, so the control is never initialised or shown.
                Program.Log("Error connecting to radio: {0}", ex.Message);
                return;
            }
            Program.radio.Start();
            bC1Control1.Init(Program.radio);
            bC1Control1.Visible = true;

            // Successful connection; save the selected port.
            Properties.Settings.Default.RadioPort = commPortName;
            // The port is saved only after the Radio constructor succeeded and Start was called.
            Properties.Settings.Default.Save();
        }


        private void MainForm_Shown(object sender, EventArgs e)
        {
            SetupRadio();
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            // Only the area below the actions button is used for layout.
            int minMarginHeight = actions.Bottom;
            Size marginInsetSize = new Size(
                ClientSize.Width, ClientSize.Height - minMarginHeight);

            // If container is narrower than 2:1, fit to its width.
            if ((float)marginInsetSize.Width / (float)marginInsetSize.Height < 2.0f)
            {
                // Narrow case, with the width as the limit. Example: a 1081x693 client with the
                // button bottom at 79 gives an inset of 1081x614, a ratio of 1.76, a width of 1081
                // and a height of 540 (Math.Round takes 540.5 to the even value).
                bC1Control1.Width = (int)Math.Round((float)marginInsetSize.Width * 1.0f, 0);
                bC1Control1.Height = (int)Math.Round((float)bC1Control1.Width / 2f, 0);
            }
            else
            {
                // Wide case, with the height as the limit. Example: a 1600x600 inset gives a
                // height of 600 and a width of 1200.
                bC1Control1.Height = (int)Math.Round((float)marginInsetSize.Height * 1.0f, 0);
                bC1Control1.Width = (int)Math.Round((float)bC1Control1.Height * 1.0f * 2f, 0);
            }
            // Centres the control in the inset. In the 1081x614 example this gives Top = 37 + 79 =
            // 116 and Left = 0.
            bC1Control1.Top = (int)Math.Round((marginInsetSize.Height - bC1Control1.Height) / 2f) + minMarginHeight;
            bC1Control1.Left = (int)Math.Round((marginInsetSize.Width - bC1Control1.Width) / 2f);
        }

        private void exitButton_Click(object sender, EventArgs e)
        {
            actionsContext.Close();
            Close();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only closes with CloseReason.UserClosing ask for confirmation; closes for any other
            // reason go ahead.
            if (e.CloseReason == CloseReason.UserClosing && !ConfirmClose())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns true only when the dialog returns OK; any other result cancels the close.
        /// </summary>
        private bool ConfirmClose()
        {
            bool result = false;
            string title = "Confirm Exit";
            string prompt = "Are you sure you want to close " + Application.ProductName + "?";
            using (SecureConfirmForm form = new SecureConfirmForm(
                title, prompt, SecureConfirmForm.Type.Inline, SecureConfirmForm.Severity.Warning))
            {
                form.StartPosition = FormStartPosition.CenterScreen;

                if ((form.ShowDialog() == DialogResult.OK))
                {
                    result = true;
                }
            }
            return result;
        }

        private void actions_Click(object sender, EventArgs e)
        {
            // Opens the flyout anchored to the actions button.
            actionsContext.Show(actions);
        }
    }
}
