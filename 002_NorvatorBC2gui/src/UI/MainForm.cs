/*
 * Runs the main tablet window: a pump list, a detail or summary pane, and a status bar with link
 * icons, a command-all button, a theme toggle and the ☰ menu. The constructor wires the events,
 * fills the controls from Program.Pumps and shows only the icons for enabled transports.
 * MainForm_Shown opens the serial ports, asking through CommPortDialog when needed, before
 * starting Program.Data. The alarm is recomputed on every error or data-point change and drives a
 * looping sound. Closing is confirmed unless allowUserToInterruptClose is false, and it may start
 * a verified updater.
 */
using Norvator.BC2gui.Diagnostics;
using Norvator.BC2gui.UI.Controls;
using Norvator.BC2gui.UI.Dialogs;
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Data;
using Norvator.Common.Errors;
using Norvator.Common.UI;
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Forms;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Media;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI
{
    public class MainForm : BaseForm, IThemeable
    {
        private DebugWindow debugWindow;
        private ProgramActionsMenu actionsMenu;
        private CustomContextContainer actionsContext;
        /// <summary>
        /// Plays the alarm resource in a loop while Alarm is true. It is stopped when Alarm turns
        /// false and again when the form closes.
        /// </summary>
        private SoundPlayer soundPlayer = new SoundPlayer(Norvator.Common.Properties.Resources.alarm);

        // High-level
        private bool allowUserToInterruptClose = true;
        /// <summary>
        /// Both timers are WinForms timers, so their ticks run on the UI thread and may touch
        /// controls directly.
        /// </summary>
        private System.Windows.Forms.Timer blinkTimer;
        private System.Windows.Forms.Timer animationTimer;
        /// <summary>
        /// Set once the unprovisioned notice has been shown, so later provision events don't show
        /// it again. Tapping the internet icon clears it so the notice can be shown on demand.
        /// </summary>
        private bool warnedOnceAboutUnprovisionedInternet;

        #region update
        private const string UPDATES_FOLDER = "updates";
        private const string UPDATE_NAME = "Update.exe";

        /// <summary>
        /// Backing field of NewVersionAvailable. Change it through the property so the menu and the
        /// ☰ accent follow.
        /// </summary>
        private bool newVersionAvailable;
        /// <summary>
        /// Set only after the user confirms an update. MainForm_FormClosing then starts the updater
        /// on the way out.
        /// </summary>
        private bool doUpdate;

        /// <summary>
        /// Backing field of Alarm. Assign it only through the property, whose setter starts and
        /// stops the sound.
        /// </summary>
        private bool _alarm;

        #endregion
        #region designer stuff

        private System.ComponentModel.IContainer components = null;
        private PumpControlList pumpControlList;
        private PumpDetailControl pumpDetailControl1;
        private Button pumpActions;
        private FlowLayoutPanel topPanel;
        private MessageLabel messageLabel;
        private RadioIcon radioIcon1;
        private CellIcon cellIcon;
        private SatIcon satIcon;
        private Button commandAllButton;
        private Button themeButton;
        private Label idLabel;
        private Label channelLabel;
        private Panel statusPanel;
        private SendIcon sendIcon;
        private TCPIcon tcpIcon;
        private Panel radioIconPanel;
        private Label radioTextLabel;
        private Panel tcpIconPanel;
        private Label tcpLabel;
        private Panel cellIconPanel;
        private Label cellLabel;
        private Panel satIconPanel;
        private Label satLabel;
        private Panel sendIconPanel;
        private Label sendLabel;
        private SummaryDetailControl summaryControl;
        private Panel serialIconPanel;
        private Label label1;
        private SerialIcon serialIcon;

        #endregion
        public MainForm()
        {
            InitializeComponent();

            // Icon
            Icon = Properties.Resources.main;

            pumpControlList.SubscribeToEvents(Program.MouseFilter);
            // Every change in the error collection updates the message label and may start or stop
            // the alarm.
            Program.Errors.OnErrorChanged += Errors_OnErrorChanged;

            // Theme change events
            this.themeButton.Click += ThemeButton_Click;

            // Program actions menu
            InitActionsMenu();

            // Populate controls
            Populate();

            // Theme
            DoTheme();

            // Sending and link budget icons
            sendIconPanel.Visible = false;

            // Hide serial if it isn't enabled
            if (!Program.Pumps.SerialEnabled)
                serialIconPanel.Visible = false;

            // Hide cell/sat icons if we don't have anything enabled related to them
            if (!Program.Pumps.CellSatEnabled)
            {
                // Cell and sat are served by one module, so a single flag hides both panels.
                cellIconPanel.Visible = satIconPanel.Visible = false;
            }

            // Hide radio icon if we don't have any radios in the ini
            if (!Program.Pumps.RadioEnabled)
            {
                radioIconPanel.Visible = false;
            }

            // Hide TCP/IP if TCP/IP didn't have enough toggles enabled
            if (!Program.Pumps.InternetEnabled)
            {
                tcpIconPanel.Visible = false;
            }

            //NOTE: intentionally checks cellsat and not internet (CS+TCP+IP are 1 device)
            if (Program.Pumps.CellSatEnabled)
            {
                // Init data daemon
                cellIcon.Data = Program.Data;
                // Icons whose transport is off never get Data or a click handler; their panels are
                // hidden above.
                satIcon.Data = Program.Data;
                sendIcon.Data = Program.Data;

                // Icon mouse downs
                cellIcon.MouseDown += IconMouseDown;
                satIcon.MouseDown += IconMouseDown;
            }

            //NOTE: intentionally checks internet and not cellsat (CS+TCP+IP are 1 device)
            if (Program.Pumps.InternetEnabled)
            {
                // Init data daemon
                tcpIcon.Data = Program.Data;

                // Icon mouse downs
                tcpIcon.MouseDown += IconMouseDown;
            }

            // The radio icon gets the shared DataDaemon and opens its summary when pressed, the
            // same as the other link icons.
            if (Program.Pumps.RadioEnabled)
            {
                // Init data daemon
                radioIcon1.Data = Program.Data;

                // Icon mouse downs
                radioIcon1.MouseDown += IconMouseDown;
            }

            if (Program.Pumps.SerialEnabled)
            {
                // Init data daemon
                serialIcon.Data = Program.Data;

                // Icon mouse downs
                serialIcon.MouseDown += IconMouseDown;
            }
            
            // Radio grid label in mixed mode
            if (Program.Pumps.BC1Compatible)
            {
                // The longer "RADIO BC1/2" text uses 9.75 pt instead of the designer's 12 pt so it
                // fits the 89 px label.
                this.radioTextLabel.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                this.radioTextLabel.Text = "RADIO BC1/2";
            }

            // Timers 
            animationTimer = new System.Windows.Forms.Timer()
            {
                Interval = 200
            };
            // Every 200 ms this advances Program.Tick and the sending icon's animation.
            animationTimer.Tick += AnimationTimer_Tick;
            animationTimer.Start();

            blinkTimer = new System.Windows.Forms.Timer()
            {
                Interval = 250
            };
            // Every 250 ms Program.Blink flips, so blinking icons change state twice a second.
            blinkTimer.Tick += OnBlink;
            blinkTimer.Start();


            // Config
            if (Program.IsDebug || Program.WindowedMode)
                ConfigForDebug();
        }

        /// <summary>
        /// Pressing any link icon lands here and opens its state summary under the mouse.
        /// </summary>
        private void IconMouseDown(object sender, MouseEventArgs e)
        {
            // While the internet link is unprovisioned, tapping its icon reopens the provisioning
            // notice instead of the summary. Clearing the flag first is what lets
            // CheckForUnprovisionedInternet show it again.
            if(sender == tcpIcon && Program.Data != null && Program.Data.TCP != null && Program.Data.TCP.IsNotYetProvisioned)
            {
                warnedOnceAboutUnprovisionedInternet = false;
                CheckForUnprovisionedInternet();
                return;
            }

            // The sender is cast with as and passed to the dialog. The dialog is modal and is
            // disposed when it closes.
            using(var dlg = new IconSummaryDialog(sender as IIconSummarizable))
            {
                // Show the dialog. This will appear underneath the mouse.
                dlg.ShowDialog();
            }
        }

        protected override void WndProc(ref Message m)
        {
            // http://stackoverflow.com/questions/14898089/show-already-open-forms-instance-when-running-a-2nd-process-of-the-app
            if (m.Msg == NativeMethods.WM_SHOWME)
            {
                ShowMe();
            }
            base.WndProc(ref m);
        }

        private void ShowMe()
        {
            // A minimized window comes back maximized, the state this full-screen form normally
            // keeps.
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Maximized;
            }

            // get our current "TopMost" value (ours will always be false though)
            bool top = TopMost;

            // make our form jump to the top of everything
            TopMost = true;

            // set it back to whatever it was
            TopMost = top;
        }

        private void Errors_OnErrorChanged(object sender, Norvator.Common.Errors.ErrorEventArgs e)
        {
            // The label reads its state from the collection that raised the event.
            messageLabel.SetError(sender as ErrorCollection, e.ErrorState);

            // Errors can raise the alarm too (SHOW_MESSAGE), so the alarm is recomputed here as
            // well as on data-point changes.
            Alarm = IsAnyAlarmActive();
        }

        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            Program.Tick();
            sendIcon.AnimationTick();
        }

        private void OnBlink(object sender, EventArgs e)
        {
            // The shared phase flips, then it is pushed only to the cell, sat and internet icons
            // whose transports are enabled.
            Program.Blink = !Program.Blink;
            if (Program.Pumps.CellSatEnabled)
            {
                cellIcon.Blink(Program.Blink);
                satIcon.Blink(Program.Blink);
            }

            if(Program.Pumps.InternetEnabled)
            {
                tcpIcon.Blink(Program.Blink);
            }
        }

        private void InitActionsMenu()
        {
            // The menu lives in a CustomContextContainer rather than among the form's controls.
            // For that reason DoTheme themes it separately and OnFormClosed disposes it.
            actionsMenu = new ProgramActionsMenu();
            actionsContext = new CustomContextContainer(actionsMenu);
            actionsContext.Opening += ActionsContext_Opening;
            actionsMenu.exitAndConfigButton.Click += ExitAndConfigButton_Click;
            actionsMenu.exitButton.Click += ExitButton_Click;
            actionsMenu.connectionButton.Click += ConnectionButton_Click;
            actionsMenu.aboutButton.Click += AboutButton_Click;
            actionsMenu.updateButton.Click += UpdateButton_Click;
        }

        private void UpdateButton_Click(object sender, EventArgs e)
        {
            actionsContext.Close(); // Close menu container before showing dialog

            string caption = "Warning";
            string message = "It is strongly advised that you only run updates when you are not currently on a pumping job.\r\n\r\nDo you want to run the update NOW?";

            using (SecureConfirmForm confirm = new SecureConfirmForm(caption, message, SecureConfirmForm.Type.YESNO, SecureConfirmForm.Severity.WARN))
            {
                confirm.StartPosition = FormStartPosition.CenterScreen;
                // Confirming sets doUpdate and turns off the close prompt before Close.
                // MainForm_FormClosing then skips the question and goes straight to
                // BeginUpdateProcedure.
                if (confirm.ShowDialog() == DialogResult.OK)
                {
                    doUpdate = true;
                    allowUserToInterruptClose = false;
                    Close();
                }
            }
        }

        private void AboutButton_Click(object sender, EventArgs e)
        {
            actionsContext.Close(); // Close menu container before showing dialog

            using (var aboutForm = new AboutForm())
            {
                aboutForm.ShowDialog();
                // The about form may ask for the diagnostics window. This is checked only after it
                // has closed.
                if (aboutForm.DiagnosticsRequested)
                {
                    ShowDebug();
                }
            }
        }

        private void ShowDebug()
        {
            // One DebugWindow is created on first use and reused. Show followed by BringToFront
            // raises it if it is already open.
            if (debugWindow == null)
            {
                debugWindow = new DebugWindow();
            }
            debugWindow.Show();
            debugWindow.BringToFront();
        }

        private void ActionsContext_Opening(object sender, CancelEventArgs e)
        {
        }

        private void CheckForUnprovisionedInternet()
        {
            // Shows the notice at most once per reset of the flag, and only when internet is
            // enabled and TCP reports not yet provisioned. Any missing object makes it return
            // silently.
            if(warnedOnceAboutUnprovisionedInternet) return;
            if(Program.Pumps == null) return;
            if (!Program.Pumps.InternetEnabled) return;

            if (Program.Data == null) return;
            if(Program.Data.TCP == null) return;
            if(!Program.Data.TCP.IsNotYetProvisioned) return;

            using(UnprovisionedInternetNoticeForm dlg = new UnprovisionedInternetNoticeForm(Program.Data))
            {
                // The flag is set before ShowDialog, so a provision event that arrives while the
                // notice is open returns early instead of stacking a second notice.
                warnedOnceAboutUnprovisionedInternet = true;
                if(dlg.ShowDialog() == DialogResult.Abort)
                {
                    // Abort is the configure button: the config launch is flagged and Close is
                    // called. The close still passes through ConfirmClose, which words its prompt
                    // as a switch.
                    Program.LaunchConfigOnExit = true;
                    Close();
                }
            }
        }
        
        private void TCP_OnProvisionChanged(object sender, TCPProvisionStateChangedEventArgs e)
        {
            // The event can arrive on another thread. It is posted back with BeginInvoke so the
            // dialog is created on the UI thread.
            if(InvokeRequired)
            {
                BeginInvoke((MethodInvoker)delegate
                {
                    TCP_OnProvisionChanged(sender, e);
                });
                return;
            }

            CheckForUnprovisionedInternet();
        }

        private void CellSatInfo_OnBasicConnectedChanged(object sender, BasicConnectionChangedEventArgs e)
        {
            Program.Log("Basic connection to Skywave module: {0}", e.Status);
        }

        private void DoTheme()
        {
            // Drawing is suspended while every control is recoloured, so the window repaints once
            // instead of control by control.
            NativeMethods.SuspendDrawing(this);
            ApplyThemeRecursive(this, ThemeCollection.CurrentTheme);
            // The actions menu is not a child of the form, so the recursive pass above misses it.
            ApplyTheme(actionsMenu);
            NativeMethods.ResumeDrawing(this);

            // The button names the theme it would switch to, not the one in use.
            themeButton.Text = GetOppositeTheme(ThemeCollection.CurrentTheme).Name;
        }

        private void ApplyTheme(Control c)
        {
            // A themeable control styles itself and is not recursed into here. Any other control
            // recurses when it has children, or is simply recoloured when it has none.
            if(c is IThemeable)
            {
                (c as IThemeable).ApplyTheme(ThemeCollection.CurrentTheme);
            }
            else
            {
                if(c.HasChildren)
                {
                    ApplyThemeRecursive(c, ThemeCollection.CurrentTheme);
                }
                else
                {
                    c.ForeColor = ThemeCollection.CurrentTheme.ForeColor;
                    c.BackColor = ThemeCollection.CurrentTheme.BackColor;
                }
            }
        }

        private void ApplyThemeRecursive(Control root, Theme currentTheme)
        {
            // Special case for status bar
            if (root == statusPanel)
            {
                statusPanel.BackColor = currentTheme.StatusBackColor;
                statusPanel.ForeColor = currentTheme.StatusForeColor;

                radioIcon1.BackColor = currentTheme.StatusBackColor;
                cellIcon.BackColor = currentTheme.StatusBackColor;
                satIcon.BackColor = currentTheme.StatusBackColor;
                sendIcon.BackColor = currentTheme.StatusBackColor;
                tcpIcon.BackColor = currentTheme.StatusBackColor;
                serialIcon.BackColor = currentTheme.StatusBackColor;

                if (NewVersionAvailable)
                {
                    pumpActions.BackColor = currentTheme.ProgramUpdateButtonBackColor;
                    pumpActions.ForeColor = currentTheme.ProgramUpdateButtonForeColor;
                }
                else
                {
                    pumpActions.BackColor = currentTheme.StatusBackColor;
                    pumpActions.ForeColor = currentTheme.StatusForeColor;
                }
                return;
            }

            // Default handling
            foreach (Control c in root.Controls)
            {
                ApplyTheme(c);
            }

            // Children are themed before their parent, so a parent that is IThemeable gets the
            // last word on its own colours.
            if (root is IThemeable)
            {
                (root as IThemeable).ApplyTheme(currentTheme);
            }
            else
            {
                root.ForeColor = currentTheme.ForeColor;
                root.BackColor = currentTheme.BackColor;
            }
        }

        /// <summary>
        /// Maps each theme to its pair: Dark→Light, DarkHC→LightHC, LightHC→DarkHC. Every other
        /// theme, Light included, maps to Dark, so the toggle alternates within a pair.
        /// </summary>
        private Theme GetOppositeTheme(Theme theme)
        {
            // Since there aren't that many themes yet, this can be hard-coded rather than generic
            if (theme == ThemeCollection.ThemeDark)
                return ThemeCollection.ThemeLight;
            else if (theme == ThemeCollection.ThemeDarkHC)
                return ThemeCollection.ThemeLightHC;
            else if (theme == ThemeCollection.ThemeLightHC)
                return ThemeCollection.ThemeDarkHC;
            else
                return ThemeCollection.ThemeDark;
        }

        private void SetupMaximized()
        {
            // The form is placed at (0,0) and sized to the working area of its screen, which
            // leaves the taskbar visible.
            Location = new Point(0, 0);
            var wa = Screen.GetWorkingArea(this);
            Size = new Size(wa.Width, wa.Height);
        }
        
        #region form events

        private void MainForm_Load(object sender, EventArgs e)
        {
            SetupMaximized();
        }

        private void ExitAndConfigButton_Click(object sender, EventArgs e)
        {
            // Set before Close so ConfirmClose words its prompt as a switch to config.
            Program.LaunchConfigOnExit = true;

            actionsContext.Close();

            Close();
        }

        private void ExitButton_Click(object sender, EventArgs e)
        {
            actionsContext.Close();

            Close();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // In WinForms, a Close() call from code also arrives as UserClosing. Menu and program
            // exits are therefore confirmed unless allowUserToInterruptClose is false.
            if (e.CloseReason == CloseReason.UserClosing && !ConfirmClose())
            {
                e.Cancel = true;
            }

            // The updater is started only once closing goes ahead. If it cannot start and the
            // error dialog returns OK, the close is cancelled and the program keeps running.
            if (doUpdate)
            {
                if (!BeginUpdateProcedure())
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// The looping alarm and the ☰ drop-down are not among the form's controls, so they end
        /// with it; a looping alarm kept the process running after the window closed.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            soundPlayer.Stop();
            actionsContext.Dispose();
            base.OnFormClosed(e);
        }

        private bool BeginUpdateProcedure()
        {
            try
            {
                Program.Log("Preparing to initiate update procedure.");

                // Copy update.exe to a non-app directory to prevent it from being locked
                string pathInfo = "";
                // If the copy fails, pathInfo stays empty and path is the app folder, so the
                // updater runs from there without a path argument.
                string path = CopyUpdateToLocal(ref pathInfo);

                // Does not verify "File exists in path", but checks digital signatures
                if (!Authenticode.IsTrusted(Path.Combine(path, UPDATE_NAME)))
                {
                    // Throwing here sends a failed signature check into the same catch block as a
                    // failed start.
                    throw new Exception("Update.exe failed verification - it may be corrupt or otherwise modified.");
                }

                // After a successful copy, the arguments read: resume auto path="<app folder>".
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = UPDATE_NAME,
                    WorkingDirectory = path,
                    Arguments = "resume auto" + pathInfo // Since we may not be in the app dir
                };

                Program.Log("Working Directory: " + psi.WorkingDirectory);

                Process.Start(psi);
            }
            catch (Exception ex)
            {
                Program.Log($"Error starting update: {ex}");

                // Clearing these flags returns the form to normal use. Setting NewVersionAvailable
                // to false also removes the ☰ accent and hides the update entry in the menu.
                doUpdate = false;
                allowUserToInterruptClose = true; // the program stays open, so a later exit asks again
                NewVersionAvailable = false;

                string caption = "Error Updating";
                string message = "There was a problem starting the update procedure, so it has been aborted.\r\n\r\nPlease contact the " + Application.CompanyName + " support team.";

                using (SecureConfirmForm confirm = new SecureConfirmForm(caption, message, SecureConfirmForm.Type.OKONLY, SecureConfirmForm.Severity.ERROR))
                {
                    confirm.StartPosition = FormStartPosition.CenterScreen;
                    if (confirm.ShowDialog() == DialogResult.OK)
                    {
                        // Returning false makes MainForm_FormClosing cancel the close.
                        return false; // To avoid closing the app
                    }
                }

            }
            // Reached when the updater has started, and also when the error dialog returns
            // anything other than OK.
            return true;
        }

        private string CopyUpdateToLocal(ref string pathInfo)
        {
            // Starts as the folder of the running assembly. If any step below fails, this folder
            // is returned.
            string updateDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string path = updateDir;

            try
            {
                // Copy update.exe to a non-app directory to prevent it from being locked
                string localUpdates = Path.Combine(AppHelper.GetProgramDataDirectory(Application.ProductName), UPDATES_FOLDER);
                DirectoryInfo di = Directory.CreateDirectory(localUpdates); // Creates it if it is not there
                // Overwrite is on so the updater in the app folder replaces any older copy left in
                // the updates folder.
                File.Copy(Path.Combine(updateDir, UPDATE_NAME), Path.Combine(localUpdates, UPDATE_NAME), true); // True = overwrite
                // Only after a successful copy does path switch to the local folder. pathInfo then
                // tells the updater where the app itself lives.
                path = di.FullName;
                pathInfo = $" path=\"{updateDir}\""; // Since we may not be in the app dir
            }
            catch (Exception e)
            {
                Program.Log($"Error copying Update.exe to temporary location: {e.Message}");
                Program.Log($"Using default program directory instead; Update.exe will not be updated.");
            }

            return path;
        }
        #endregion

        private bool ConfirmClose()
        {
            bool exit = false;
            // False means the program itself chose to close (update or failed port setup), so no
            // prompt is shown.
            if (!allowUserToInterruptClose)
            {
                exit = true;
            }
            else
            {
                string caption = "";
                string message = "";
                if (Program.LaunchConfigOnExit)
                {
                    message = "Are you sure you want to switch to BC2 Config?";
                    caption = "Switch to Config?";
                }
                else
                {
                    message = "Are you sure you want to close BC2 Tablet Interface?";
                    caption = "Confirm Exit";
                }

                using (SecureConfirmForm confirm = new SecureConfirmForm(caption, message, SecureConfirmForm.Type.YESNO, SecureConfirmForm.Severity.ERROR))
                {
                    confirm.StartPosition = FormStartPosition.CenterScreen;
                    if (confirm.ShowDialog() == DialogResult.OK)
                    {
                        exit = true;
                    }
                    else
                    {
                        // Declining clears the switch-to-config request, so a later plain exit is
                        // not turned into a switch.
                        Program.LaunchConfigOnExit = false;
                    }
                }
            }
            return exit;
        }

        #region themes

        private void ThemeButton_Click(object sender, EventArgs e)
        {
            actionsContext.Close();

            // CurrentTheme is switched before DoTheme, which reads it. The new name is then saved
            // so the next start uses it.
            ThemeCollection.CurrentTheme = GetOppositeTheme(ThemeCollection.CurrentTheme);
            themeButton.Text = GetOppositeTheme(ThemeCollection.CurrentTheme).Name;

            // Apply
            DoTheme();

            // Save
            Properties.Settings.Default.CurrentTheme = ThemeCollection.CurrentTheme.Name;
            Properties.Settings.Default.Save();
        }

        #endregion

        private void Populate()
        {
            Program.LoadingStatus = "Populating user interface controls";

            // The ID and channel labels come from the pump configuration. They replace the
            // designer's placeholder "255" text.
            idLabel.Text = string.Format("ID {0}", Program.Pumps.UnitID);
            channelLabel.Text = string.Format("CH {0}", Program.Pumps.Channel);

            // Events
            pumpControlList.OnSelected += PumpControlList_OnSelected;

            // The summary entry is added before any pump, so it heads the list.
            if (Program.Pumps.HasSummaryItems)
            {
                pumpControlList.AddSummary(Program.Pumps);
            }

            // Pumps
            for (int i = 0; i < Program.Pumps.NumberOfPumps; i++)
            {
                // Disabled pumps get no list entry, no event handlers and no stir initialisation.
                if (Program.Pumps[i].Enabled)
                {
                    pumpControlList.AddPump(Program.Pumps[i]);

                    List<DataPoint> dataPoints = Program.Pumps[i].AllDataPoints;
                    for (int j = 0; j < dataPoints.Count; j++)
                    {
                        // Each data point gets a back-reference to its pump before anything
                        // subscribes to it.
                        dataPoints[j].Pump = Program.Pumps[i];

                        // If we get data back, use it
                        if (dataPoints[j].ShowInMain || dataPoints[j].ShowInSidebar)
                        {
                            // Only points shown in the main view or the sidebar are watched.
                            // IsAnyAlarmActive scans the same set.
                            dataPoints[j].OnDataPointValueChanged += OnDataPointValueChanged;
                            dataPoints[j].OnDataPointEstimatedValueChanged += OnDataPointEstimatedValueChanged;
                            dataPoints[j].OnDataPointAlarmSilenced += OnDataPointAlarmSilenced;
                            dataPoints[j].OnDataPointConditionsChanged += OnDataPointConditionsChanged;
                        }
                    }

                    Program.Pumps[i].InitPumpStir();
                }
            }

            pumpControlList.FixWidths();

            // Init computations
            foreach (var cdp in Program.Pumps.Computations)
            {
                // ToArray copies the IDs so a missing one can be removed from PumpUniqueIDs while
                // this loop runs.
                string[] ids = cdp.PumpUniqueIDs.ToArray();
                foreach (string id in ids)
                {
                    Pump p = Program.Pumps.GetPumpByUniqueID(id);
                    // A missing pump shows an error. Its ID is dropped from the computation only
                    // if that dialog returns OK.
                    if (p != null)
                    {
                        cdp.Pumps.Add(p);
                        cdp.Subscribe(p);
                    }
                    else
                    {
                        string caption = "Data loading error"; // no need to localize since it should never happen
                        string message = "There was a problem loading a computation: a referenced pump was not found.\r\n\r\n";
                        using (SecureConfirmForm confirm = new SecureConfirmForm(caption, message, SecureConfirmForm.Type.OKONLY, SecureConfirmForm.Severity.ERROR))
                        {
                            if (confirm.ShowDialog() == DialogResult.OK)
                            {
                                cdp.PumpUniqueIDs.Remove(id);
                            }
                        }
                    }
                }
            }

            // Setup composite rules
            for (int i = 0; i < Program.Pumps.NumberOfPumps; i++)
            {
                // Runs over every pump, enabled or not. Each display rule that names a composite
                // source is linked to the computation with that UniqueID.
                Pump p = Program.Pumps[i];
                foreach (DataPoint dp in p.AllDataPoints)
                {
                    foreach (DisplayRule dr in dp.Rules)
                    {
                        if (!string.IsNullOrWhiteSpace(dr.CompositeSource))
                        {
                            CompositeDataPoint cdp = Program.Pumps.Computations.Find(x => x.UniqueID == dr.CompositeSource);
                            if (cdp == null)
                            {
                                string caption = "Data loading error"; // no need to localize since it should never happen
                                string message = $"There was a problem loading {dp.ID} for {p.Name}: a display rule with a non-existent composite data source was found.";
                                using (SecureConfirmForm confirm = new SecureConfirmForm(caption, message, SecureConfirmForm.Type.OKONLY, SecureConfirmForm.Severity.ERROR))
                                {
                                    confirm.ShowDialog();
                                    // continue moves to the next rule, leaving this one without
                                    // CompositeData or a subscription.
                                    continue;
                                }
                            }
                            dr.CompositeData = cdp;
                            dp.SubscribeToCompositeDataChanges(cdp);
                        }
                    }
                }
            }

            // Misc
            SetupPumpControlSizes();
            // The summary control is filled after the sizes are set up, from the same pump
            // collection.
            summaryControl.Populate(Program.Pumps);

            // With no pumps, the detail pane and command button are hidden, the status bar spans
            // the whole client width, and the NO_PUMP error is raised.
            if (Program.Pumps.NumberOfPumps == 0)
            {
                pumpDetailControl1.Visible = false;
                commandAllButton.Visible = false;
                pumpControlList.Width = 0;
                statusPanel.Left = 0;
                statusPanel.Width = ClientSize.Width;

                // handle no_pump error
                Program.Errors[ErrorCondition.NO_PUMP].Active = true;
            }
        }

        /// <summary>
        /// Each data-point event recomputes the alarm from scratch. Alarm ignores unchanged values,
        /// so the sound starts only on a change from false to true.
        /// </summary>
        private void OnDataPointConditionsChanged(object sender, EventArgs e)
        {
            Alarm = IsAnyAlarmActive();
        }
        private void OnDataPointAlarmSilenced(object sender, DataPointSilencedEventArgs e)
        {
            Alarm = IsAnyAlarmActive();
        }

        private void OnDataPointValueChanged(object sender, DataPointValueChangedEventArgs e)
        {
            Alarm = IsAnyAlarmActive();
        }
        private void OnDataPointEstimatedValueChanged(object sender, DataPointEstimatedValueChangedEventArgs e)
        {
            Alarm = IsAnyAlarmActive();
        }

        public bool Alarm
        {
            get
            {
                return _alarm;
            }
            private set
            {
                // Only a real change acts. False to true starts the loop, true to false stops it,
                // and a repeated true keeps the sound going without restarting it.
                if (_alarm != value)
                {
                    // Update alarms
                    bool wasAlarm = _alarm;
                    _alarm = value;
                    if (!wasAlarm)
                    {
                        // Turn on
                        soundPlayer.PlayLooping();
                    }
                    else
                    {
                        // Turn off
                        soundPlayer.Stop();
                    }
                }
            }
        }
        private void PumpPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private bool IsAnyAlarmActive()
        {
            // An active SHOW_MESSAGE error counts as an alarm on its own.
            if (Program.Errors[ErrorCondition.SHOW_MESSAGE].Active)
                return true;

            for (int i = 0; i < Program.Pumps.NumberOfPumps; i++)
            {
                if (Program.Pumps[i].Enabled)
                {
                    List<DataPoint> dataPoints = Program.Pumps[i].AllDataPoints;
                    for (int j = 0; j < dataPoints.Count; j++)
                    {
                        if (dataPoints[j].ShowInMain || dataPoints[j].ShowInSidebar)
                        {
                            DisplayRule dr;
                            // A point alarms when it is not silenced and its rule evaluation
                            // returns true with a rule whose Alarm is set. The first hit ends the
                            // scan.
                            if (!dataPoints[j].Silenced && dataPoints[j].EvaluateRules(out dr) && dr.Alarm)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private void SetupPumpControlSizes()
        {
            // The width to the right of the status bar is kept free; for example, Width 1920 with
            // statusPanel.Right 1900 leaves 20. The detail pane, summary and status bar then run
            // from the pump list's right edge to Width minus that amount.
            int actionsMenuWidth = Width - statusPanel.Right;

            pumpDetailControl1.Left = pumpControlList.Right;
            pumpDetailControl1.Width = Width - actionsMenuWidth - pumpDetailControl1.Left;

            summaryControl.Left = pumpDetailControl1.Left;
            summaryControl.Top = pumpDetailControl1.Top;
            summaryControl.Width = pumpDetailControl1.Width;

            statusPanel.Left = pumpDetailControl1.Left;
            statusPanel.Width = Width - actionsMenuWidth - statusPanel.Left;
        }

        private void PumpControlList_OnSelected(object sender, PumpSelectedEventArgs e)
        {
            // The summary entry swaps the detail pane for the summary control. A pump entry does
            // the reverse and fills the detail pane with that pump.
            if (e.Summary)
            {
                pumpDetailControl1.Visible = false;
                summaryControl.Visible = true;
            }
            else
            {
                if (!pumpDetailControl1.Visible)
                {
                    pumpDetailControl1.Visible = true;
                }

                summaryControl.Visible = false;
                pumpDetailControl1.Populate(e.Pump);
            }
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Comms start only when every enabled port opened or the user accepted the port
            // dialog. Otherwise the app closes without a prompt.
            if(CheckSerialConnections())
            {
                if(Program.Pumps.RadioEnabled)
                { 
                    // Start the errors with a 'no connection' error
                    Program.Errors[ErrorCondition.DISCONNECT_RADIO].Active = true;
                    // The radio starts flagged as disconnected. The handlers are attached before
                    // Data.Start, so they are in place when comms begin.
                    Program.Data.RadioInfo.OnBasicConnectedChanged += RadioInfo_OnBasicConnectedChanged;
                    Program.Data.RadioInfo.OnHardwareProblem += RadioInfo_OnHardwareProblem;
                }

                if(Program.Pumps.CellSatEnabled)
                {
                    Program.Data.CellSatInfo.OnBasicConnectedChanged += CellSatInfo_OnBasicConnectedChanged;
                }

                if(Program.Pumps.InternetEnabled)
                {
                    Program.Data.TCP.OnProvisionChanged += TCP_OnProvisionChanged;
                }

                // All set - start comms/tick
                Program.Data.Start();

                #region New version check
                // This is async void and not awaited, so the battery reminder and provisioning
                // notice may appear before the version check finishes.
                CheckForNewVersionAsync();
                #endregion

                #region Battery drain check
                CheckForBatteryReminder();
                #endregion

                #region Unprovisioned Internet
                CheckForUnprovisionedInternet();
                #endregion
            }
            else
            {
                // CloseHard turns off the close prompt first, so the app exits without asking.
                CloseHard();
            }
        }

        private void CheckForBatteryReminder()
        {
            // Only display if we have a battery (laptop)
            if (!HasBattery()) return;

            // Only display once per month
            var d = DateTime.Now - Properties.Settings.Default.LastMaintenanceWarningTime;
            // For example, a reminder last shown 29.9 days ago returns here; one shown 30 or more
            // days ago is shown again.
            if (d.TotalDays < 30) return; // approximation

            using (var form = new MaintenanceReminderForm())
            {
                form.ShowDialog(); // shows only once
                // The time is saved only after the form is dismissed. If the program ends while it
                // is open, the reminder shows again on the next start.
                Properties.Settings.Default.LastMaintenanceWarningTime = DateTime.Now;
                Properties.Settings.Default.Save();
            }
        }

        private bool HasBattery()
        {
            // Any status other than NoSystemBattery counts as having a battery.
            return (PowerHelper.BatteryChargeStatus != BatteryChargeStatus.NoSystemBattery);
        }

        private void RadioInfo_OnHardwareProblem(object sender, RadioHardwareProblemEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)delegate
                {
                    RadioInfo_OnHardwareProblem(sender, e);
                });
                return;
            }

            // Only the two known hardware codes raise errors; other codes are ignored.
            // RadioInfo_OnBasicConnectedChanged clears both errors when the radio is reported not
            // detected.
            switch (e.ErrorCode)
            {
                case RadioHardwareErrorCode.HardwareIncompatible:
                    Program.Errors[ErrorCondition.RADIO_HARDWARE_4400].Active = true;
                    break;
                case RadioHardwareErrorCode.HardwareNonSignalEmitting:
                    Program.Errors[ErrorCondition.RADIO_HARDWARE_4401].Active = true;
                    break;
            }
        }

        private void RadioInfo_OnBasicConnectedChanged(object sender, BasicConnectionChangedEventArgs e)
        {
            // Losing the radio clears both hardware errors. DISCONNECT_RADIO follows the detected
            // state on every report.
            if(e.Status == PhysicalConnectionQuality.NotDetected)
            {
                Program.Errors[ErrorCondition.RADIO_HARDWARE_4400].Active = false;
                Program.Errors[ErrorCondition.RADIO_HARDWARE_4401].Active = false;
            }
            
            Program.Errors[ErrorCondition.DISCONNECT_RADIO].Active = (e.Status == PhysicalConnectionQuality.NotDetected);
        }
        
        #region CheckForNewUpdate

        private bool NewVersionAvailable
        {
            get
            {
                return newVersionAvailable;
            }
            set
            {
                // Handle logic and display differences here to simplify the threadsafe-ing
                if (newVersionAvailable != value)
                {
                    newVersionAvailable = value;
                    // DoTheme recolours the ☰ button. ShowUpdate shows or hides the update entry
                    // in the menu. Set this property on the UI thread; the async version check
                    // resumes on the UI thread after its await.
                    DoTheme(); // To highlight update button with accent color
                    actionsMenu.ShowUpdate(newVersionAvailable);
                }
            }
        }


        private async void CheckForNewVersionAsync()
        {
            #region Find raw version
            // Updater does verify signature prior to updating fortunately
            string program = Application.ProductName;
            string updateURL = Properties.Settings.Default.UpdateURL;
            // Asks the configured update server, over HTTPS and without authentication, for the
            // latest version of this product.
            var result = await VersionRetriever.GetAsync("https://" + updateURL + "/file.php?app=" + program + "&cmd=version&auth=none");

            if (result.Exception != null)
            {
                // A 404 on the configured stream triggers the attempt to return to the default
                // stream. Any other error is only logged.
                if (result.Exception is VersionException && (result.Exception as VersionException).Status == System.Net.HttpStatusCode.NotFound)
                {
                    Program.Log("Update server reports stream is 404: Not Found");
                    TrySwitchToStableUpdateStream();
                }
                else
                {
                    Program.Log("Unable to determine if a new version is available: {0}", result.Exception.Message);
                }
            }
            else
            {
                // Do check version here
                if (IsNewerVersion(result.Version, Application.ProductVersion))
                {
                    Program.Log("Version {0} available.", result.Version);
                    NewVersionAvailable = true;
                }
            }
            #endregion
        }

        /// <summary>
        /// For example, offered 2.1.0 against product "2.0.5" gives true. A null offer or an
        /// unparsable product version gives false, so no update is flagged.
        /// </summary>
        internal static bool IsNewerVersion(Version offered, string productVersion)
        {
            Version current;
            return offered != null && Version.TryParse(productVersion, out current) && offered > current;
        }

        private async void TrySwitchToStableUpdateStream()
        {
            if (Properties.Settings.Default.UpdateURL == Properties.Settings.Default.DefaultUpdateURL)
            {
                return; // Don't attempt to update if we're already on stable branch
            }

            Program.Log("Checking if we can switch back to stable update stream...");

            // The developer server must answer status.txt with exactly "OK" before any switch, so
            // a failing server leaves the settings unchanged.
            var result = await TextRetriever.GetAsync("https://" + Properties.Settings.Default.DeveloperUpdateURL + "/status.txt");

            if (result.Exception != null)
            {
                Program.Log($"Health of {Properties.Settings.Default.DeveloperUpdateURL} is suspect, due to error: {result.Exception.Message}");
                Program.Log("Aborting attempt to switch back to stable update stream.");
                return;
            }

            if (string.IsNullOrWhiteSpace(result.Text) || result.Text != "OK")
            {
                Program.Log($"Health of {Properties.Settings.Default.DeveloperUpdateURL} is suspect: status check failed. Is status.txt present, containing text 'OK'?");
                Program.Log("Aborting attempt to switch back to stable update stream.");
                return;
            }

            // The log below says dev.txt can set the dev stream again on start, so it is deleted
            // first, and a failed delete aborts the switch.
            string path = Path.Combine(AppHelper.GetProgramDataDirectory(Application.ProductName), "dev.txt");

            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception e)
                {
                    Program.Log($"Unable to delete dev.txt: this may result in dev update stream being set again on program start. Details: {e.ToString()}");
                    Program.Log("Aborting attempt to switch back to stable update stream.");
                    return;
                }
            }

            // Reached once the file is gone. The URL is reset to the default, saved, and the
            // version check runs again against it.
            if (!File.Exists(path))
            {
                Properties.Settings.Default.UpdateURL = Properties.Settings.Default.DefaultUpdateURL;
                Program.Log("Update URL reset to {0}", Properties.Settings.Default.UpdateURL);
                Properties.Settings.Default.Save();
                CheckForNewVersionAsync();
            }
        }

        #endregion

        private void CloseHard()
        {
            // With the prompt off, ConfirmClose returns true and the window closes without asking.
            allowUserToInterruptClose = false;
            Close();
        }

        private bool CheckSerialConnections()
        {
            bool status = false; // Not done
            string cellSatMessage = "";
            string radioMessage = "";
            string cliMessage = "";

            // A disabled transport counts as open and is not touched. All three attempts run even
            // when an earlier one fails.
            var radioOpenStatus = !Program.Pumps.RadioEnabled || Program.Data.TryOpenRadio(ref radioMessage);
            var cellSatOpenStatus = !Program.Pumps.CellSatEnabled || Program.Data.TryOpenCellSat(ref cellSatMessage);
            var cliOpenStatus = !Program.Pumps.SerialEnabled || Program.Data.TryOpenCLI(ref cliMessage);
            if (!radioOpenStatus || !cellSatOpenStatus || !cliOpenStatus)
            {
                if (!radioOpenStatus)
                {
                    Program.Log("Radio serial port not open on {0}", Program.Data.Radio.PortName ?? "<null>");
                }

                if (!cellSatOpenStatus)
                {
                    Program.Log("Cell serial port not open on {0}", Program.Data.CellSat.PortName ?? "<null>");
                }

                if (!cliOpenStatus)
                {
                    Program.Log("CLI serial port not open on {0}", Program.Data.CLIPort ?? "<null>");
                }

                using (var dlg = new CommPortDialog(Program.Data, Program.Pumps, ThemeCollection.CurrentTheme.DialogBorderColor, ThemeCollection.CurrentTheme.DialogBackColor, ThemeCollection.CurrentTheme.DialogForeColor))
                {
                    DialogResult result = dlg.ShowDialog();
                    // In debug runs the program continues even after Cancel. Only OK saves the
                    // chosen ports.
                    if (result == DialogResult.OK || Program.IsDebug)
                    {
                        if (result == DialogResult.OK)
                        {
                            UpdatePortSettings(); // Save for next time
                        }

                        status = true; // Done
                    }
                }
            }
            else
            {
                // With every port open at once, the connections are only logged and nothing is
                // saved.
                Program.Data.LogCurrentConnections();
                status = true; // Done
            }
            return status;
        }

        private void ConnectionButton_Click(object sender, EventArgs e)
        {
            actionsContext.Close(); // Close menu container before showing dialog

            // Show 'choose ports' dialog so the user can modify serial ports in runtime
            using (CommPortDialog dlg = new CommPortDialog(Program.Data, Program.Pumps, ThemeCollection.CurrentTheme.DialogBorderColor, ThemeCollection.CurrentTheme.DialogBackColor, ThemeCollection.CurrentTheme.DialogForeColor))
            {
                // The dialog has already reopened the ports; OK only decides whether the names are
                // saved.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // User clicked OK/exit, so save
                    UpdatePortSettings();
                }
            }
        }

        private void UpdatePortSettings()
        {
            // All three names are saved together when any one differs, so the settings match what
            // the DataDaemon now holds.
            if (Properties.Settings.Default.CellPortName != Program.Data.CellSatCommPort
                || Properties.Settings.Default.RadioPortName != Program.Data.RadioCommPort
                || Properties.Settings.Default.SerialPortName != Program.Data.CLIPort)
            {
                Properties.Settings.Default.CellPortName = Program.Data.CellSatCommPort;
                Properties.Settings.Default.RadioPortName = Program.Data.RadioCommPort;
                Properties.Settings.Default.SerialPortName = Program.Data.CLIPort;
                Properties.Settings.Default.Save();
                Program.Log("User changing serial ports.");
                Program.Data.LogCurrentConnections();
            }
        }

        private void PumpActions_Click(object sender, EventArgs e)
        {
            Button b = sender as Button;
            // Opens the actions menu container, anchored to the ☰ button that was pressed.
            actionsContext.Show(b);
        }

        private void CommandAllButton_Click(object sender, EventArgs e)
        {
            using (var dlg = new CommandAllDialog())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (dlg.Result == CommandAllDialog.CommandAllResult.Idle)
                    {
                        // The callback resets each pump's commands and marks it commanded to idle;
                        // when it runs is up to RequestEngineAllIdle. The beep sounds straight
                        // away.
                        Program.Data.RequestEngineAllIdle(() =>
                        {
                            Program.Pumps.Pumps.ForEach(x => x.ResetCommands());
                            Program.Pumps.Pumps.ForEach(x => x.CommandedToIdle = true);
                            Console.WriteLine("Command All to IDLE");
                        });
                        Program.Beep();
                    }
                    else if (dlg.Result == CommandAllDialog.CommandAllResult.Stop)
                    {
                        // Works the same way as idle, but marks every pump commanded to stop.
                        Program.Data.RequestEngineAllStop(() =>
                        {
                            Program.Pumps.Pumps.ForEach(x => x.ResetCommands());
                            Program.Pumps.Pumps.ForEach(x => x.CommandedToStop = true);
                            Console.WriteLine("Command All to STOP");
                        });
                        Program.Beep();
                    }
                }
            }
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            if (Program.IsDebug || Program.WindowedMode)
                return;

            // The handler is detached while resizing and maximizing, so those changes do not
            // re-enter it. Debug and windowed modes return early and may be resized freely.
            SizeChanged -= MainForm_SizeChanged;
            SetupPumpControlSizes();
            WindowState = FormWindowState.Maximized;
            SizeChanged += MainForm_SizeChanged;
        }

        #region Disposal

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes only what was added to components. The sound player and menu container are
            // released in OnFormClosed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pumpControlList = new Norvator.BC2gui.UI.Controls.PumpControlList();
            this.pumpDetailControl1 = new Norvator.BC2gui.UI.Controls.PumpDetailControl();
            this.pumpActions = new System.Windows.Forms.Button();
            this.topPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.commandAllButton = new System.Windows.Forms.Button();
            this.messageLabel = new Norvator.BC2gui.UI.Controls.MessageLabel();
            this.radioIconPanel = new System.Windows.Forms.Panel();
            this.radioTextLabel = new System.Windows.Forms.Label();
            this.radioIcon1 = new Norvator.Common.UI.Controls.RadioIcon();
            this.tcpIconPanel = new System.Windows.Forms.Panel();
            this.tcpLabel = new System.Windows.Forms.Label();
            this.tcpIcon = new Norvator.Common.UI.Controls.TCPIcon();
            this.cellIconPanel = new System.Windows.Forms.Panel();
            this.cellLabel = new System.Windows.Forms.Label();
            this.cellIcon = new Norvator.Common.UI.Controls.CellIcon();
            this.satIconPanel = new System.Windows.Forms.Panel();
            this.satLabel = new System.Windows.Forms.Label();
            this.satIcon = new Norvator.Common.UI.Controls.SatIcon();
            this.sendIconPanel = new System.Windows.Forms.Panel();
            this.sendLabel = new System.Windows.Forms.Label();
            this.sendIcon = new Norvator.Common.UI.Controls.SendIcon();
            this.themeButton = new System.Windows.Forms.Button();
            this.idLabel = new System.Windows.Forms.Label();
            this.channelLabel = new System.Windows.Forms.Label();
            this.statusPanel = new System.Windows.Forms.Panel();
            this.summaryControl = new Norvator.BC2gui.UI.Controls.SummaryDetailControl();
            this.serialIconPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.serialIcon = new Norvator.Common.UI.Controls.SerialIcon();
            this.topPanel.SuspendLayout();
            this.radioIconPanel.SuspendLayout();
            this.tcpIconPanel.SuspendLayout();
            this.cellIconPanel.SuspendLayout();
            this.satIconPanel.SuspendLayout();
            this.sendIconPanel.SuspendLayout();
            this.statusPanel.SuspendLayout();
            this.serialIconPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pumpControlList
            // 
            this.pumpControlList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pumpControlList.BackColor = System.Drawing.Color.Maroon;
            this.pumpControlList.Location = new System.Drawing.Point(0, 0);
            this.pumpControlList.Margin = new System.Windows.Forms.Padding(0);
            this.pumpControlList.Name = "pumpControlList";
            this.pumpControlList.Size = new System.Drawing.Size(177, 747);
            this.pumpControlList.TabIndex = 2;
            this.pumpControlList.ThemeExempt = false;
            // 
            // pumpDetailControl1
            // 
            this.pumpDetailControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pumpDetailControl1.Enabled = false;
            this.pumpDetailControl1.Location = new System.Drawing.Point(323, 104);
            this.pumpDetailControl1.Name = "pumpDetailControl1";
            this.pumpDetailControl1.Size = new System.Drawing.Size(1303, 631);
            this.pumpDetailControl1.TabIndex = 4;
            this.pumpDetailControl1.ThemeExempt = false;
            // 
            // pumpActions
            // 
            this.pumpActions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pumpActions.Font = new System.Drawing.Font("Segoe UI Symbol", 26.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pumpActions.Location = new System.Drawing.Point(1227, 11);
            this.pumpActions.Margin = new System.Windows.Forms.Padding(0);
            this.pumpActions.Name = "pumpActions";
            this.pumpActions.Size = new System.Drawing.Size(76, 70);
            this.pumpActions.TabIndex = 11;
            this.pumpActions.Text = "☰";
            this.pumpActions.UseVisualStyleBackColor = true;
            this.pumpActions.Click += new System.EventHandler(this.PumpActions_Click);
            // 
            // topPanel
            // 
            this.topPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.topPanel.BackColor = System.Drawing.Color.Transparent;
            this.topPanel.Controls.Add(this.commandAllButton);
            this.topPanel.Controls.Add(this.messageLabel);
            this.topPanel.Controls.Add(this.radioIconPanel);
            this.topPanel.Controls.Add(this.tcpIconPanel);
            this.topPanel.Controls.Add(this.serialIconPanel);
            this.topPanel.Controls.Add(this.cellIconPanel);
            this.topPanel.Controls.Add(this.satIconPanel);
            this.topPanel.Controls.Add(this.sendIconPanel);
            this.topPanel.Location = new System.Drawing.Point(12, 0);
            this.topPanel.Margin = new System.Windows.Forms.Padding(0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(926, 100);
            this.topPanel.TabIndex = 12;
            // 
            // commandAllButton
            // 
            this.commandAllButton.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commandAllButton.Location = new System.Drawing.Point(0, 11);
            this.commandAllButton.Margin = new System.Windows.Forms.Padding(0, 11, 0, 0);
            this.commandAllButton.Name = "commandAllButton";
            this.commandAllButton.Size = new System.Drawing.Size(224, 70);
            this.commandAllButton.TabIndex = 4;
            this.commandAllButton.Text = "COMMAND ALL";
            this.commandAllButton.UseVisualStyleBackColor = true;
            this.commandAllButton.Click += new System.EventHandler(this.CommandAllButton_Click);
            // 
            // messageLabel
            // 
            this.messageLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.messageLabel.Location = new System.Drawing.Point(229, 11);
            this.messageLabel.Margin = new System.Windows.Forms.Padding(5, 11, 0, 0);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(277, 70);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.ThemeExempt = true;
            // 
            // radioIconPanel
            // 
            this.radioIconPanel.Controls.Add(this.radioTextLabel);
            this.radioIconPanel.Controls.Add(this.radioIcon1);
            this.radioIconPanel.Location = new System.Drawing.Point(511, 0);
            this.radioIconPanel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.radioIconPanel.Name = "radioIconPanel";
            this.radioIconPanel.Size = new System.Drawing.Size(79, 100);
            this.radioIconPanel.TabIndex = 6;
            // 
            // radioTextLabel
            // 
            this.radioTextLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioTextLabel.Location = new System.Drawing.Point(-5, 70);
            this.radioTextLabel.Margin = new System.Windows.Forms.Padding(0);
            this.radioTextLabel.Name = "radioTextLabel";
            this.radioTextLabel.Size = new System.Drawing.Size(89, 30);
            this.radioTextLabel.TabIndex = 2;
            this.radioTextLabel.Text = "RADIO";
            this.radioTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // radioIcon1
            // 
            this.radioIcon1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.radioIcon1.Data = null;
            this.radioIcon1.Location = new System.Drawing.Point(0, 0);
            this.radioIcon1.Margin = new System.Windows.Forms.Padding(0);
            this.radioIcon1.Name = "radioIcon1";
            this.radioIcon1.Size = new System.Drawing.Size(79, 70);
            this.radioIcon1.TabIndex = 1;
            this.radioIcon1.Text = "radioIcon";
            // 
            // tcpIconPanel
            // 
            this.tcpIconPanel.Controls.Add(this.tcpLabel);
            this.tcpIconPanel.Controls.Add(this.tcpIcon);
            this.tcpIconPanel.Location = new System.Drawing.Point(595, 0);
            this.tcpIconPanel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.tcpIconPanel.Name = "tcpIconPanel";
            this.tcpIconPanel.Size = new System.Drawing.Size(79, 100);
            this.tcpIconPanel.TabIndex = 9;
            // 
            // tcpLabel
            // 
            this.tcpLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            this.tcpLabel.Location = new System.Drawing.Point(-5, 70);
            this.tcpLabel.Margin = new System.Windows.Forms.Padding(0);
            this.tcpLabel.Name = "tcpLabel";
            this.tcpLabel.Size = new System.Drawing.Size(89, 30);
            this.tcpLabel.TabIndex = 2;
            this.tcpLabel.Text = "INTERNET";
            this.tcpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tcpIcon
            // 
            this.tcpIcon.BackColor = System.Drawing.SystemColors.ControlDark;
            this.tcpIcon.Data = null;
            this.tcpIcon.Location = new System.Drawing.Point(0, 0);
            this.tcpIcon.Margin = new System.Windows.Forms.Padding(0);
            this.tcpIcon.Name = "tcpIcon";
            this.tcpIcon.Size = new System.Drawing.Size(79, 70);
            this.tcpIcon.TabIndex = 5;
            this.tcpIcon.Text = "tcpIcon1";
            // 
            // cellIconPanel
            // 
            this.cellIconPanel.Controls.Add(this.cellLabel);
            this.cellIconPanel.Controls.Add(this.cellIcon);
            this.cellIconPanel.Location = new System.Drawing.Point(763, 0);
            this.cellIconPanel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.cellIconPanel.Name = "cellIconPanel";
            this.cellIconPanel.Size = new System.Drawing.Size(79, 100);
            this.cellIconPanel.TabIndex = 7;
            // 
            // cellLabel
            // 
            this.cellLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cellLabel.Location = new System.Drawing.Point(0, 70);
            this.cellLabel.Margin = new System.Windows.Forms.Padding(0);
            this.cellLabel.Name = "cellLabel";
            this.cellLabel.Size = new System.Drawing.Size(79, 30);
            this.cellLabel.TabIndex = 2;
            this.cellLabel.Text = "CELL";
            this.cellLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cellIcon
            // 
            this.cellIcon.Data = null;
            this.cellIcon.Location = new System.Drawing.Point(0, 0);
            this.cellIcon.Margin = new System.Windows.Forms.Padding(0);
            this.cellIcon.Name = "cellIcon";
            this.cellIcon.Size = new System.Drawing.Size(79, 70);
            this.cellIcon.TabIndex = 2;
            this.cellIcon.Text = "cellIcon1";
            // 
            // satIconPanel
            // 
            this.satIconPanel.Controls.Add(this.satLabel);
            this.satIconPanel.Controls.Add(this.satIcon);
            this.satIconPanel.Location = new System.Drawing.Point(847, 0);
            this.satIconPanel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.satIconPanel.Name = "satIconPanel";
            this.satIconPanel.Size = new System.Drawing.Size(79, 100);
            this.satIconPanel.TabIndex = 8;
            // 
            // satLabel
            // 
            this.satLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.satLabel.Location = new System.Drawing.Point(0, 70);
            this.satLabel.Margin = new System.Windows.Forms.Padding(0);
            this.satLabel.Name = "satLabel";
            this.satLabel.Size = new System.Drawing.Size(79, 30);
            this.satLabel.TabIndex = 2;
            this.satLabel.Text = "SAT";
            this.satLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // satIcon
            // 
            this.satIcon.Data = null;
            this.satIcon.Location = new System.Drawing.Point(0, 0);
            this.satIcon.Margin = new System.Windows.Forms.Padding(0);
            this.satIcon.Name = "satIcon";
            this.satIcon.Size = new System.Drawing.Size(79, 70);
            this.satIcon.TabIndex = 3;
            this.satIcon.Text = "satIcon1";
            // 
            // sendIconPanel
            // 
            this.sendIconPanel.Controls.Add(this.sendLabel);
            this.sendIconPanel.Controls.Add(this.sendIcon);
            this.sendIconPanel.Location = new System.Drawing.Point(5, 100);
            this.sendIconPanel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.sendIconPanel.Name = "sendIconPanel";
            this.sendIconPanel.Size = new System.Drawing.Size(70, 100);
            this.sendIconPanel.TabIndex = 7;
            // 
            // sendLabel
            // 
            this.sendLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            this.sendLabel.Location = new System.Drawing.Point(-5, 70);
            this.sendLabel.Margin = new System.Windows.Forms.Padding(0);
            this.sendLabel.Name = "sendLabel";
            this.sendLabel.Size = new System.Drawing.Size(80, 30);
            this.sendLabel.TabIndex = 2;
            this.sendLabel.Text = "CELL/SAT";
            this.sendLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // sendIcon
            // 
            this.sendIcon.BackColor = System.Drawing.SystemColors.ControlDark;
            this.sendIcon.Data = null;
            this.sendIcon.Location = new System.Drawing.Point(0, 0);
            this.sendIcon.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.sendIcon.Name = "sendIcon";
            this.sendIcon.Size = new System.Drawing.Size(70, 70);
            this.sendIcon.TabIndex = 5;
            this.sendIcon.Text = "sendIcon1";
            // 
            // themeButton
            // 
            this.themeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.themeButton.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Bold);
            this.themeButton.Location = new System.Drawing.Point(1026, 11);
            this.themeButton.Margin = new System.Windows.Forms.Padding(0, 0, 12, 0);
            this.themeButton.Name = "themeButton";
            this.themeButton.Size = new System.Drawing.Size(183, 70);
            this.themeButton.TabIndex = 14;
            this.themeButton.Text = "<theme>";
            this.themeButton.UseVisualStyleBackColor = true;
            // 
            // idLabel
            // 
            this.idLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.idLabel.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idLabel.Location = new System.Drawing.Point(943, 11);
            this.idLabel.Margin = new System.Windows.Forms.Padding(0);
            this.idLabel.Name = "idLabel";
            this.idLabel.Size = new System.Drawing.Size(83, 36);
            this.idLabel.TabIndex = 15;
            this.idLabel.Text = "ID 255";
            this.idLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // channelLabel
            // 
            this.channelLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.channelLabel.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Bold);
            this.channelLabel.Location = new System.Drawing.Point(943, 45);
            this.channelLabel.Margin = new System.Windows.Forms.Padding(0);
            this.channelLabel.Name = "channelLabel";
            this.channelLabel.Size = new System.Drawing.Size(96, 36);
            this.channelLabel.TabIndex = 16;
            this.channelLabel.Text = "CH 255";
            this.channelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusPanel
            // 
            this.statusPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusPanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.statusPanel.Controls.Add(this.themeButton);
            this.statusPanel.Controls.Add(this.topPanel);
            this.statusPanel.Controls.Add(this.channelLabel);
            this.statusPanel.Controls.Add(this.idLabel);
            this.statusPanel.Controls.Add(this.pumpActions);
            this.statusPanel.Location = new System.Drawing.Point(323, 0);
            this.statusPanel.Name = "statusPanel";
            this.statusPanel.Size = new System.Drawing.Size(1315, 100);
            this.statusPanel.TabIndex = 17;
            // 
            // summaryControl
            // 
            this.summaryControl.BackColor = System.Drawing.SystemColors.Control;
            this.summaryControl.Enabled = false;
            this.summaryControl.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.summaryControl.Location = new System.Drawing.Point(261, 182);
            this.summaryControl.Name = "summaryControl";
            this.summaryControl.Size = new System.Drawing.Size(313, 370);
            this.summaryControl.TabIndex = 18;
            this.summaryControl.ThemeExempt = false;
            this.summaryControl.Visible = false;
            // 
            // serialIconPanel
            // 
            this.serialIconPanel.Controls.Add(this.label1);
            this.serialIconPanel.Controls.Add(this.serialIcon);
            this.serialIconPanel.Location = new System.Drawing.Point(679, 0);
            this.serialIconPanel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.serialIconPanel.Name = "serialIconPanel";
            this.serialIconPanel.Size = new System.Drawing.Size(79, 100);
            this.serialIconPanel.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 70);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 30);
            this.label1.TabIndex = 2;
            this.label1.Text = "SERIAL";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // serialIcon
            // 
            this.serialIcon.Data = null;
            this.serialIcon.Location = new System.Drawing.Point(0, 0);
            this.serialIcon.Margin = new System.Windows.Forms.Padding(0);
            this.serialIcon.Name = "serialIcon";
            this.serialIcon.Size = new System.Drawing.Size(79, 70);
            this.serialIcon.TabIndex = 3;
            this.serialIcon.Text = "serialIcon";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1638, 747);
            this.Controls.Add(this.summaryControl);
            this.Controls.Add(this.statusPanel);
            this.Controls.Add(this.pumpDetailControl1);
            this.Controls.Add(this.pumpControlList);
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.topPanel.ResumeLayout(false);
            this.radioIconPanel.ResumeLayout(false);
            this.tcpIconPanel.ResumeLayout(false);
            this.cellIconPanel.ResumeLayout(false);
            this.satIconPanel.ResumeLayout(false);
            this.sendIconPanel.ResumeLayout(false);
            this.statusPanel.ResumeLayout(false);
            this.serialIconPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
