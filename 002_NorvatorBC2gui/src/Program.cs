/*
 * Starts the single-instance desktop application and holds the process-wide state the rest of the
 * UI reads: the pump configuration, the data daemon, error flags, blink and animation events, and
 * the log sinks. Main tries to take a named mutex. The process that gets it runs
 * RunSingleInstance, while a later launch only broadcasts a window message and ends.
 * RunSingleInstance sends console output to both the console and a timestamped log file, and
 * applies settings overrides from marker files in the program-data directory. It then loads the
 * pump configuration or hands off to the separate configurator executable, builds and subscribes
 * the DataDaemon, and runs the splash-then-main-form loop.
 */
using System.Linq;
using System.Timers;
using Microsoft.Win32;
using Norvator.BC2gui.Properties;
using Norvator.BC2gui.UI;
using Norvator.Common;
using Norvator.Common.Comm;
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
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic.ApplicationServices;
using Brush = System.Drawing.Brush;
using Pen = System.Drawing.Pen;

namespace Norvator.BC2gui
{
    static class Program
    {
        /// <summary>
        /// Set only by CheckForDiagnosticParameters during startup, and later read to decide
        /// whether the DataDaemon forwards radio traffic.
        /// </summary>
        public static bool IsDiagnostic { get; private set; }
        /// <summary>
        /// Hard-wired to false, so the IsDebug branches in diagnostic detection and traffic
        /// forwarding never switch on through this property.
        /// </summary>
        public static bool IsDebug { get { return false; } }
        /// <summary>
        /// Turned on by a "-window" command-line argument and passed on to the configurator when it
        /// is launched.
        /// </summary>
        public static bool WindowedMode { get; private set; }

        /// <summary>
        /// Created by InitPowerCheck. Being a System.Timers.Timer, its Elapsed handler runs on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        private static System.Timers.Timer systemCheckTimer;

        /// <summary>
        /// Null until RunSingleInstance has loaded a usable configuration and builds the daemon
        /// from it.
        /// </summary>
        public static DataDaemon Data;
        /// <summary>
        /// Filled by InitConfig; it stays null when reading the stored configuration fails.
        /// </summary>
        public static PumpCollection Pumps;
        public static List<string> DataType = new List<string>();

        private static bool blink = false;
        /// <summary>
        /// The events start with empty handlers so they can be raised without a null check even
        /// when nothing has subscribed.
        /// </summary>
        public static event LoadingStatusTextChanged OnLoadingStatusTextChanged = (a) => { };
        public static event GlobalBlink OnBlink = (a, b) => { };
        public static event GlobalAnimationTick OnAnimationTick = (a, b) => { };

        /// <summary>
        /// Built from the embedded Beep resource and disposed at the end of RunSingleInstance.
        /// </summary>
        private static SoundPlayer audio = new SoundPlayer(Resources.Beep);

        /// <summary>
        /// RunSingleInstance adds the console and the file logger to this fan-out writer and
        /// installs it as Console.Out, so each Log line reaches both.
        /// </summary>
        public static MultiTextWriter LogOutputStreams = new MultiTextWriter();
        private static TextWriter fileLogger;

        /// <summary>
        /// The setter raises OnBlink only when the value actually changes, so repeated sets with
        /// the same value raise no extra events.
        /// </summary>
        public static bool Blink
        {
            get { return blink; }
            internal set
            {
                if (blink != value)
                {
                    blink = value;
                    OnBlink(null, new EventArgs());
                }
            }
        }

        /// <summary>
        /// OnAnimationTick is raised with both arguments null, so handlers must not dereference
        /// them.
        /// </summary>
        public static void Tick()
        {
            OnAnimationTick(null, null);
        }

        static string loadingStatus = "Loading:";

        /// <summary>
        /// The setter raises OnLoadingStatusTextChanged only on a real change; the Splash form
        /// listens to it to update its status label.
        /// </summary>
        public static string LoadingStatus
        {
            get
            {
                return loadingStatus;
            }

            set
            {
                if (loadingStatus != value)
                {
                    loadingStatus = value;
                    OnLoadingStatusTextChanged(loadingStatus);
                }
            }
        }

        internal static string ApplicationDirectory { get { return Path.GetDirectoryName(Application.ExecutablePath); } }

        /// <summary>
        /// Writes through Console, which after startup is the multi-writer, with a UTC timestamp in
        /// year-month-day hour:minute:second form.
        /// </summary>
        public static void Log(string msg)
        {
            Console.WriteLine(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg);
        }

        /// <summary>
        /// The text is formatted with String.Format, so a message containing stray braces that are
        /// not placeholders throws FormatException.
        /// </summary>
        public static void Log(string msg, params object[] args)
        {
            Console.WriteLine(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + " " + String.Format(msg, args));
        }

        /// <summary>
        /// Sound failures are logged and not rethrown, so a missing or broken audio device never
        /// interrupts the caller.
        /// </summary>
        public static void Beep()
        {
            if (audio == null)
            {
                return;
            }

            try
            {
                audio.Play();
            }
            catch (Exception ex)
            {
                Log("Error playing sound: {0}", ex.Message);
            }
        }


        /// <summary>
        /// Locks on the Pumps object so concurrent saves are serialised, which means Pumps must
        /// already be loaded. Write errors are logged, not thrown.
        /// </summary>
        internal static void SaveConfig()
        {
            lock (Pumps)
            {
                try
                {
                    Pumps.SafeWriteToAppData();
                }
                catch (Exception ex)
                {
                    Program.Log("Error saving configuration: \r\n" + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Turns UpdateURL into a label. An exact match with the default gives "stable". A URL that
        /// starts with the developer URL gives "dev" plus the rest; for example, developer URL D
        /// and UpdateURL D + "/beta" yield "dev/beta". Anything else gives "&lt;unknown&gt;".
        /// </summary>
        internal static string UpdateStreamName()
        {
            if (Settings.Default.UpdateURL == Settings.Default.DefaultUpdateURL)
            {
                return "stable";
            }

            if (Settings.Default.UpdateURL.StartsWith(Settings.Default.DeveloperUpdateURL))
            {
                return "dev" + Settings.Default.UpdateURL.Substring(Settings.Default.DeveloperUpdateURL.Length);
            }

            return "<unknown>";

        }

        /// <summary>
        /// Registered as an application-wide message filter at the start of RunSingleInstance.
        /// </summary>
        public static MouseFilter MouseFilter { get; private set; } = new MouseFilter();

        [STAThread]
        static void Main(string[] args)
        {
            // A zero timeout makes this a non-blocking attempt: true means this process now owns
            // the mutex, and false means another instance holds it. In that case WM_SHOWME is
            // posted to all top-level windows and this process ends.
            if (StaticProperties.BC2GUI_MUTEX.WaitOne(TimeSpan.Zero, true))
            {
                // Nothing else is running
                RunSingleInstance(args);
                // Release the mutex
                TryRelease(StaticProperties.BC2GUI_MUTEX);
                // Checked only after the UI loop has returned and the mutex has been released.
                if (LaunchConfigOnExit)
                {
                    LaunchConfig();
                }
            }
            else
            {
                // Instance already running
                NativeMethods.PostMessage(
                    (IntPtr)NativeMethods.HWND_BROADCAST,
                    NativeMethods.WM_SHOWME,
                    IntPtr.Zero,
                    IntPtr.Zero);
            }
        }

        /// <summary>
        /// ReleaseMutex throws when the calling thread does not own the mutex. Swallowing that
        /// makes a second release harmless, such as the one in Main after HandleCorruptUserSettings
        /// has already released before restarting.
        /// </summary>
        private static void TryRelease(Mutex mutex)
        {
            if (mutex == null)
            {
                return;
            }
            try
            {
                mutex.ReleaseMutex();
            }
            catch
            {
                // pass
            }
        }

        /// <summary>
        /// Flags indexed by ErrorCondition; the power timer keeps PoweredOff up to date.
        /// </summary>
        public static Common.Errors.ErrorCollection Errors { get; private set; } = new ErrorCollection();
        static bool highContrast = false;

        /// <summary>
        /// Copied from the pump configuration once during startup and not refreshed afterwards.
        /// </summary>
        public static bool HighContrast
        {
            get { return highContrast; }
        }

        public static string LogFilePath { get; private set; }
        /// <summary>
        /// Lazily opens a new file per process under the program-data "logs" folder, named "log_"
        /// plus a UTC yyyyMMdd-HHmmss stamp. AutoFlush pushes each write straight to the file. If
        /// creation fails, a message box is shown and null is returned, and the next read tries
        /// again.
        /// </summary>
        public static TextWriter FileLogger
        {
            get
            {
                if (fileLogger == null)
                {
                    try
                    {
                        string logDir =
                            Path.Combine(
                                AppHelper.GetProgramDataDirectory(Application.ProductName), "logs");
                        Directory.CreateDirectory(logDir);
                        LogFilePath =
                            Path.Combine(
                                logDir, "log_" +
                                DateTimeOffset.UtcNow.ToString(
                                    "yyyyMMdd-HHmmss") + ".txt");
                        StreamWriter writer = File.CreateText(LogFilePath);
                        writer.AutoFlush = true;
                        fileLogger = writer;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Unable to create log file: " + ex.Message, "Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);                        
                    }
                }

                return fileLogger;
            }
        }

        private static void RunSingleInstance(string[] args)
        {
            Application.AddMessageFilter(MouseFilter);
            Application.SetCompatibleTextRenderingDefault(false);

            LogOutputStreams.Add(Console.Out);
            LogOutputStreams.Add(FileLogger);
            Console.SetOut(LogOutputStreams);

            // When the process name ends in vshost.exe, the global exception handlers are not
            // installed and unhandled exceptions follow the default path.
            if (!AppDomain.CurrentDomain.FriendlyName.EndsWith("vshost.exe"))
            {
                Application.ThreadException += Application_ThreadException;
                // CatchException sends UI-thread exceptions to Application_ThreadException instead
                // of the default exception dialog.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            }

            Log("{0} {1}", Application.ProductName, Application.ProductVersion);
            // Settings are upgraded first because every check that follows reads or saves
            // Settings.Default.
            UpgradeSettings();
            CheckForUpdateStreamParameters();
            CheckForTestParameters();
            CheckForSWMACOverride();
            CheckForDiagnosticParameters();
            CheckForWindowModeParameters(args);

            // A result of ES_NONE is treated as failure; it is only logged, and startup continues.
            if (NativeMethods.KeepSystemAwake() == NativeMethods.EXECUTION_STATE.ES_NONE)
            {
                Log("Power Management: Unable to signal to OS that system should not enter sleep mode.");
            }

            // When no readable configuration exists, the user is told, the configurator is
            // started, and this instance returns without showing its UI; Main then releases the
            // mutex.
            if (!InitConfig())
            {
                NotifyUserAutoConfig();
                LaunchConfig();
                return;
            }

            // A configuration with no pumps hands off to the configurator only if the user
            // confirms. Declining continues startup with the empty configuration.
            if (!HasSomePumpData())
            {
                if (AskIfUserWantsToEnterPumpData())
                {
                    LaunchConfig();
                    return;
                }
            }

            highContrast = Pumps.HighContrast;

            ThemeCollection.InitTheme(Settings.Default.CurrentTheme, Pumps.HighContrast);
            // Port names and gateway come from user settings, while the enabled links and radio
            // identity come from the pump configuration.
            Data = new DataDaemon(Settings.Default.RadioPortName, Settings.Default.CellPortName,
                Settings.Default.SerialPortName, Settings.Default.Gateway, Settings.Default.GatewayPort,
                Pumps.RadioEnabled, Pumps.CellSatEnabled, Pumps.InternetEnabled, Pumps.SerialEnabled, Pumps.BC1Compatible)
            {
                Channel = Pumps.Channel,
                UnitID = Pumps.UnitID,
                RadioName = Pumps.BC1Name,
                BC1DESKey = Pumps.BC1DESKey
            };

            // Each pump marked ClearFormatOnStart forgets its stored format and has its protocol
            // version reset to 0. The flag is then cleared and the configuration saved, so the
            // reset happens on one launch only.
            bool dirty = false;
            foreach (Pump pump in Pumps.Pumps)
            {
                if (pump.ClearFormatOnStart)
                {
                    dirty = true;
                    pump.ClearFormatOnStart = false;
                    pump.ForgetFormat();
                    pump.ProtocolVersion = 0;
                }
            }

            if (dirty)
            {
                SaveConfig();
            }

            Data.AutoFormatRetrieval = true;
            // Radio traffic is forwarded only in diagnostic mode, since IsDebug is false.
            Data.ForwardRadioTraffic = IsDebug || IsDiagnostic;
            Data.OnLogItem += Data_OnLogItem;
            // Handlers are attached before Subscribe, so log items, pump lookups and save requests
            // raised from then on are served.
            Data.OnPumpIDRequested += Data_OnPumpIDRequested;
            Data.OnPumpDataSaveRequested += (s, e) => { SaveConfig(); };
            Data.Subscribe(Pumps);

            // Run blocks until the main form closes. SplashHelper shows the Splash form while it
            // builds MainForm.
            SplashHelper sh = new SplashHelper();
            sh.Run(args);

            // User settings are saved only after the UI loop ends, and the sound player is
            // released then too.
            Settings.Default.Save();
            audio.Dispose();
        }

        /// <summary>
        /// If a swmac.txt marker exists, a fresh random GUID is written to the registry value
        /// "swmac-source". On success the resulting fingerprint is logged as hex without dashes and
        /// the marker is deleted, so the override applies once. If the write does not happen, the
        /// marker stays.
        /// </summary>
        private static void CheckForSWMACOverride()
        {
            string appData =
                AppHelper.GetProgramDataDirectory(Application.ProductName);
            string swmacTxtPath = Path.Combine(appData, "swmac.txt");

            if (File.Exists(swmacTxtPath))
            {
                string uuid = Guid.NewGuid().ToString();
                if (TryWriteSWMACRegistryKey(uuid))
                {
                    Log("Overridden swmac: {0}", BitConverter.ToString(DeviceInfo.FingerPrint()).Replace("-", ""));
                    try
                    {
                        File.Delete(swmacTxtPath);
                    }
                    catch (Exception ex)
                    {
                        Log("Unable to delete swmac.txt: {0}", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Writes only when the HKCU subkey does not exist yet. An existing key is closed untouched
        /// and false is returned, so a value already present is never replaced here.
        /// </summary>
        private static bool TryWriteSWMACRegistryKey(string unique)
        {
            bool success = false;
            RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\NorvaTor\\Common");
            if (key == null)
            {
                using (key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\NorvaTor\\Common"))
                {
                    key.SetValue("swmac-source", unique);
                    success = true;
                }
            }
            else
            {
                key.Close();
            }

            return success;

        }


        private static void CheckForWindowModeParameters(string[] args)
        {
            List<string> parameters = new List<string>(args);
            // The match is exact and case-sensitive: "-Window" or "/window" leave windowed mode
            // off.
            if (parameters.Contains("-window"))
            {
                WindowedMode = true;
            }
        }

        private static void CheckForDiagnosticParameters()
        {
            string appDataPath =
                AppHelper.GetProgramDataDirectory(
                    Application.ProductName);
            string diagPath =
                Path.Combine(appDataPath, "diag.txt");

            Log("Checking for diagnostic params in {0}", appDataPath);

            // Only the presence of diag.txt matters; its contents are not read.
            if (File.Exists(diagPath))
            {
                IsDiagnostic = true;
            }
            else if (IsDebug)
            {
                IsDiagnostic = true;
            }
        }


        static bool hasTestParams = false;
        public static bool HasTestParams { get { return hasTestParams; } private set { hasTestParams = value; } }

        /// <summary>
        /// With test.txt present, the user's Gateway setting is kept and logged. Without it,
        /// Gateway is forced back to the built-in host and saved only if it actually changed.
        /// </summary>
        private static void CheckForTestParameters()
        {
            string appDataPath =
                AppHelper.GetProgramDataDirectory(
                    Application.ProductName);
            string testPath =
                Path.Combine(appDataPath, "test.txt");

            Log("Checking for test params in {0}", appDataPath);

            bool dirty = false;

            if (File.Exists(testPath))
            {
                HasTestParams = true;
                Log("Using server {0}", Settings.Default.Gateway);
            }
            else
            {
                HasTestParams = false;
                if (Settings.Default.Gateway != "gs1.norvator.example")
                {
                    Settings.Default.Gateway = "gs1.norvator.example";
                    dirty = true;
                }
            }

            if (dirty)
            {
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// With dev.txt holding non-blank text, UpdateURL becomes the developer URL + "/" + the
        /// trimmed text; for example, " beta" plus a newline gives D/beta. An empty, unreadable or
        /// absent file resets UpdateURL to the default, but only when it differs.
        /// </summary>
        private static void CheckForUpdateStreamParameters()
        {
            string appDataPath =
                AppHelper.GetProgramDataDirectory(
                    Application.ProductName);
            string devTxtPath =
                Path.Combine(appDataPath, "dev.txt");

            Log("Checking for update stream params in {0}", appDataPath);

            bool dirty = false;

            if (File.Exists(devTxtPath))
            {
                string parameters = string.Empty;

                try
                {
                    // Read errors are swallowed, so an unreadable dev.txt behaves like an empty
                    // one and leads to the reset branch.
                    parameters = File.ReadAllText(devTxtPath) ?? string.Empty;
                }
                catch
                {
                    // pass
                }

                if (!string.IsNullOrWhiteSpace(parameters))
                {
                    // Dirty is set here on every start, so settings are saved at each launch while
                    // dev.txt has content.
                    Settings.Default.UpdateURL = Settings.Default.DeveloperUpdateURL + "/" + parameters.Trim();
                    dirty = true;
                    Log("Update URL set to {0}", Settings.Default.UpdateURL);
                }
                else
                {
                    if (Settings.Default.UpdateURL != Settings.Default.DefaultUpdateURL)
                    {
                        Settings.Default.UpdateURL = Settings.Default.DefaultUpdateURL;
                        dirty = true;
                        Log("Update URL reset to {0}", Settings.Default.UpdateURL);
                    }
                }
            }
            else
            {
                if (Settings.Default.UpdateURL != Settings.Default.DefaultUpdateURL)
                {
                    Settings.Default.UpdateURL = Settings.Default.DefaultUpdateURL;
                    dirty = true;
                    Log("Update URL reset to {0}", Settings.Default.UpdateURL);
                }
            }

            if (dirty)
            {
                Settings.Default.Save();
            }
        }

        private static bool AskIfUserWantsToEnterPumpData()
        {
            string title = "No pump data detected";
            string message = "It looks like there isn't " +
                "any pump data set up yet." +
                Environment.NewLine +
                Environment.NewLine +
                "Would you like to enter some data now?";

            using (SecureConfirmForm scf = new SecureConfirmForm(
                title, message, SecureConfirmForm.Type.Confirm, SecureConfirmForm.Severity.High))
            {
                scf.StartPosition = FormStartPosition.CenterScreen;
                // Only OK counts as yes; closing the dialog any other way is treated as declining.
                if (scf.ShowDialog() == DialogResult.OK)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false both when the configuration is missing and when it lists zero pumps.
        /// </summary>
        private static bool HasSomePumpData()
        {
            // Try to ensure that the configuration
            // was at least partially filled out prior
            // to user input.

            return
                null != Pumps &&
                Pumps.NumberOfPumps > 0;
        }

        private static void Data_OnPumpIDRequested(object sender, Common.Comm.EventArgs.PumpIDRequestEventArgs e)
        {
            // Answers the daemon's lookup by ID. Whatever GetPumpByID returns for an unknown ID is
            // handed back unchanged.
            e.Pump = Pumps.GetPumpByID(e.ID);
        }

        private static void Data_OnLogItem(object sender, Common.Comm.EventArgs.LogItemEventArgs e)
        {
            Log(e.Message);
        }

        private static void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            // The exception is logged before any dialog appears. A corrupt-settings error gets its
            // own recovery; anything else is shown and ends the application.
            Log(e.ExceptionObject.ToString());
            if (HandleCorruptUserSettings(e.ExceptionObject))
            {
                return;
            }
            MessageBox.Show(e.ExceptionObject.ToString(), "Unhandled exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            Application.Exit();
        }

        /// <summary>
        /// Handles only ConfigurationErrorsException. Yes deletes the file, reloads settings,
        /// releases the mutex so the restarted process can take it rather than just broadcasting,
        /// and restarts. No exits. Either way it returns true.
        /// </summary>
        private static bool HandleCorruptUserSettings(object e)
        {
            if (e is ConfigurationErrorsException cee)
            {
                // The file name comes from the inner exception when it is a
                // ConfigurationErrorsException, else from the exception itself.
                string configPath = (cee.InnerException as ConfigurationErrorsException)?.Filename ?? cee.Filename;
                DialogResult dr =
                    MessageBox.Show(
                        string.Format(
                            "{0} has detected a corrupt user settings file. This may have " +
                            "happened due to a program crash or improperly exiting the program. " +
                            "The user settings must be reset in order to continue." +
                            "\n\nClick Yes to reset user settings." +
                            "\n\nClick No if you wish to manually reset the file.",
                            Application.ProductName),
                        "",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.Yes)
                {
                    Log("User opted to reset user.config file.");
                    File.Delete(configPath);
                    Settings.Default.Reload();
                    Log("user.config restored and reloaded.");
                    TryRelease(StaticProperties.BC2GUI_MUTEX);
                    Application.Restart();
                }
                else
                {
                    Log("User opted to not reset user.config file. Exiting.");
                    Application.Exit();
                }

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Every UI-thread exception is logged, shown and ends the application; corrupt-settings
        /// recovery is not attempted here.
        /// </summary>
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Log(e.Exception.ToString());
            MessageBox.Show(e.Exception.ToString(), "Thread exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            Application.Exit();
        }

        internal static void InitPowerCheck()
        {
            // Polls once a second. It is started from SplashHelper.OnCreateMainForm, before
            // MainForm is constructed.
            systemCheckTimer = new System.Timers.Timer(1000);
            systemCheckTimer.Elapsed += SystemCheckTimer_Elapsed;
            systemCheckTimer.Start();
        }

        private static void SystemCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Active whenever the power line is not Online, so both Offline and Unknown raise the
            // condition.
            Errors[ErrorCondition.PoweredOff].Active = PowerHelper.PowerLineStatus != PowerLineStatus.Online;
        }

        /// <summary>
        /// Returns true only when ReadFromAppData returns a non-null collection without throwing.
        /// Any exception is logged and treated as a missing configuration.
        /// </summary>
        private static bool InitConfig()
        {
            bool init = false;
            try
            {
                Pumps = PumpCollection.ReadFromAppData();
                init = Pumps != null;
            }
            catch (FileNotFoundException ex)
            {
                Log("Error loading config: {0}", ex.Message);
            }
            catch (Exception ex)
            {
                Log("Error loading config: {0}", ex.Message);
            }
            return init;
        }

        public static bool LaunchConfigOnExit { get; internal set; }

        private static string CONFIG_EXE_NAME = "BC2config.exe";

        /// <summary>
        /// Starts the configurator next to this executable with "-resume", plus "-window" in
        /// windowed mode. Disposing the Process object only releases the handle and leaves the
        /// child running. Launch failures are logged only.
        /// </summary>
        private static void LaunchConfig()
        {
            Log("Beginning to launch configurator.");
            using (Process configProcess = new Process())
            {
                string configExe = Path.Combine(ApplicationDirectory, CONFIG_EXE_NAME);
                configProcess.StartInfo.FileName = configExe;
                string sWmode = "";
                if (WindowedMode)
                {
                    sWmode = " -window";
                }
                configProcess.StartInfo.Arguments = "-resume" + sWmode;
                try
                {
                    configProcess.Start();
                }
                catch (InvalidOperationException ex)
                {
                    Log("Configurator launch failed: {0}", ex.Message);
                }
                catch (Win32Exception ex)
                {
                    Log("Configurator launch failed with error {0}: {1}", ex.NativeErrorCode, ex.Message);
                }
                // Don't wait for the process to exit.
            }
        }


        private static void NotifyUserAutoConfig()
        {
            string title = "Configuration Not Found";
            string message = "No configuration file found." +
                Environment.NewLine +
                Environment.NewLine +
                "The configuration tool will now open for you.";

            using (SecureConfirmForm scf = new SecureConfirmForm(
                title, message, SecureConfirmForm.Type.Notify, SecureConfirmForm.Severity.High))
            {
                scf.StartPosition = FormStartPosition.CenterScreen;
                scf.ShowDialog();
            }
        }

        /// <summary>
        /// Upgrade runs only when UpgradeRequired is set. A successful upgrade or a failed one both
        /// clear the flag and save. When no upgrade is needed and nothing fails, no settings file
        /// is written.
        /// </summary>
        private static void UpgradeSettings()
        {
            bool doSettingsResetOrUpgradeSave = false;
            bool hadSettingsIssue = false;
            try
            {
                if (Settings.Default.UpgradeRequired)
                {
                    Settings.Default.Upgrade();
                    doSettingsResetOrUpgradeSave = true;
                }
            }
            catch (Exception ex)
            {
                doSettingsResetOrUpgradeSave = true;
                hadSettingsIssue = true;
                Log("Error upgrading program settings. Attempting to recover. Details:\r\n{0}", ex.ToString());
            }

            if(doSettingsResetOrUpgradeSave)
            {
                try
                {
                    // Save settings if and only if we found an issue with user settings
                    // or successfully upgraded them, because this save invokes a file
                    // resource constraint on the disk and can cause
                    // problems for power failures, bad disks, etc.
                    Settings.Default.UpgradeRequired = false;
                    Settings.Default.Save();
                    if (hadSettingsIssue)
                    {
                        Log("Attempt at recovering program settings appears to be successful, however, it's possible some settings were lost and need to be re-entered.");
                    }
                }
                catch (Exception ex)
                {
                    Log("Unable to save program settings following settings upgrade. This could indicate a corrupt program settings file that could not be automatically recovered. Details:\r\n{0}", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Uses the application base's splash support: the Splash form is created first and kept up
        /// while OnCreateMainForm builds MainForm.
        /// </summary>
        private class SplashHelper : WindowsFormsApplicationBase
        {
            protected override void OnCreateSplashScreen()
            {
                this.SplashScreen = new Splash();
            }

            protected override void OnCreateMainForm()
            {
                // Power polling starts before the main form exists, so Errors may already carry
                // PoweredOff when MainForm is constructed.
                Program.InitPowerCheck();
                Thread.Sleep(750);
                this.MainForm = new MainForm();
            }
        }

    }
}
