using System;
using System.IO;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;

using Norvator.BC1gui.UI;
using Norvator.Common.Data;
using Norvator.Common.Errors;
using Norvator.Common.Utils;

using Timer = System.Timers.Timer;

namespace Norvator.BC1gui
{
    static class Program
    {
        public static Comm.Radio radio;

        public static ErrorCollection Errors { get; private set; } = new ErrorCollection();

        private static Timer systemCheckTimer;

        public static PumpCollection PumpCollection;

        public static MultiTextWriter LogOutputStreams = new MultiTextWriter();

        private static TextWriter fileLogger;

        public static ListBoxLogger listBoxLog;

        #region Power

        /// <summary>
        /// Initializes a recurring background task that periodically
        /// checks the system's power state and raises an error if AC
        /// power becomes unavailable.
        /// </summary>
        internal static void InitPowerCheck()
        {
            systemCheckTimer = new Timer(1000);
            systemCheckTimer.Elapsed += SystemCheckTimer_Elapsed;
            systemCheckTimer.Start();
        }

        private static void SystemCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Errors[ErrorCondition.Other].Active = (PowerHelper.PowerLineStatus != PowerLineStatus.Online);
        }

        #endregion Power

        #region Program entry point

        [STAThread]
        static void Main()
        {
            Application.SetCompatibleTextRenderingDefault(false);

            // Handle exceptions only in a release build
            if (!AppDomain.CurrentDomain.FriendlyName.EndsWith("vshost.exe"))
            {
                Application.ThreadException += Application_ThreadException;
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            }

            LogOutputStreams.Add(Console.Out);
            LogOutputStreams.Add(FileLogger);
            LogOutputStreams.Add(ListBoxLogger);
            Console.SetOut(LogOutputStreams);
            Log("{0} {1}", Application.ProductName, Application.ProductVersion);

            // Load config or create a new config.
            if (!InitConfig())
            {
                PumpCollection = new PumpCollection();
            }

            CheckForDiagnosticParameters();

            InitPowerCheck();

            Application.Run(new MainForm());
        }

        #endregion Program entry point

        internal static string BuildDate
        {
            get
            {
                return AppHelper.GetBuildTime(Assembly.GetExecutingAssembly()).Replace("-", "").Substring(0, 8);
            }
        }

        internal static string SourceControlInfo
        {
            get
            {
                string value = AppHelper.GetSourceControlVersion(Assembly.GetExecutingAssembly());
                if (value.Length > 6)
                {
                    return value.Substring(0, 6);
                }
                else
                {
                    return value;
                }
            }
        }

        #region Exceptions

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log(e.ExceptionObject.ToString());
            MessageBox.Show(
                e.ExceptionObject.ToString(),
                "Unhandled exception",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0x40000  // MB_TOPMOST
            );
            Application.Exit();
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Log(e.Exception.ToString());
            MessageBox.Show(
                e.Exception.ToString(),
                "Thread exception",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0x40000  // MB_TOPMOST
            );
            Application.Exit();
        }

        #endregion Exceptions

        #region Logging

        public static void Log(string msg)
        {
            Console.WriteLine("{0} {1}", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), msg);
        }

        public static void Log(string msg, params object[] args)
        {
            Console.WriteLine("{0} {1}", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), String.Format(msg, args));
        }

        public static string LogFilePath { get; private set; }

        public static TextWriter FileLogger
        {
            get
            {
                if (null == fileLogger)
                {
                    try
                    {
                        // Maintain a list of log files, one per session.
                        string logDataDirPath = Path.Combine(AppHelper.GetProgramDataDirectory(Application.ProductName), "logs");
                        Directory.CreateDirectory(logDataDirPath);
                        LogFilePath = Path.Combine(logDataDirPath, "log_" + DateTimeOffset.UtcNow.ToString("yyyyMMdd-HHmmss") + ".txt");
                        StreamWriter sw = File.CreateText(LogFilePath);
                        sw.AutoFlush = true;    // Write to disk quickly; otherwise some messages might be lost.
                        fileLogger = sw;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                            "Unable to create log file: " + ex.Message,
                            "Error",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                    }
                }
                return fileLogger;
            }
        }

        public static ListBoxLogger ListBoxLogger
        {
            get
            {
                if (null == listBoxLog)
                {
                    listBoxLog = new ListBoxLogger();
                }
                return listBoxLog;
            }
        }

        #endregion Logging

        #region Diagnostics

        private static void CheckForDiagnosticParameters()
        {
            string deviceDataDir = AppHelper.GetProgramDataDirectory(Application.ProductName);
            string diagFilePath = Path.Combine(deviceDataDir, "diag.txt");

            Log("Checking for diagnostic params in {0}", deviceDataDir);

            if (File.Exists(diagFilePath) || IsDebug)
            {
                IsDiagnostic = true;
            }
        }

        public static bool IsDiagnostic { get; private set; }

        public static bool IsDebug
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        #endregion Diagnostics

        #region Configuration

        private static bool InitConfig()
        {
            bool success = false;

            try
            {
                PumpCollection = PumpCollection.ReadFromAppData();

                // If the root element can be read, consider the init successful.
                // Even if subsequent reads fail, the main app can partially
                // function. For that reason, we do not treat ALL exceptions as
                // being cause to abort the application.
                success = PumpCollection != null;
            }
            catch (FileNotFoundException ex0)
            {
                Console.WriteLine("InitConfig: File not found. " + ex0.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("InitConfig: " + ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Serializes the current configuration.
        /// </summary>
        internal static void SaveConfig()
        {
            try
            {
                PumpCollection.SafeWriteToAppData();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving configuration: \r\n" + ex.ToString());
            }
        }

        #endregion Configuration
    }
}
