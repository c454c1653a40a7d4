using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Norvator.Common;
using Norvator.Common.Data;
using Norvator.Common.Utils;
using Norvator.Common.UI.Controls;
using Norvator.BC2configurator.UI;

namespace Norvator.BC2configurator {
    /// <summary>
    /// Holds process-wide state for the configurator: the loaded pump collection, the startup
    /// import result and the flags parsed from the command line.
    /// </summary>
    static class Program {
        public static MouseFilter MouseFilter { get; private set; }
        public static PumpCollection PumpCollection;
        public static List<string> DataType = new List<string>();
        public static bool ResumeBC2Gui { get; internal set; }
        static string importPath = string.Empty;
        /// <summary>
        /// Gets a value indicating whether a configuration file was imported at startup.
        /// </summary>
        public static bool ImportSuccess { get; private set; }

        /// <summary>
        /// The filter is created here so it exists before Main registers it with the message loop.
        /// </summary>
        static Program() {
            MouseFilter = new MouseFilter();
        }

        [STAThread]
        static void Main(string[] args) {
            // only allow a single instance
            if(!StaticProperties.CONFIG_MUTEX.WaitOne(TimeSpan.Zero, true)) {
                // try to bring the main form of the existing instance to focus if one exists
                NativeMethods.PostMessage((IntPtr)NativeMethods.HWND_BROADCAST, NativeMethods.WM_SHOWME, IntPtr.Zero, IntPtr.Zero);
            }
            else {
                // The mutex is held for the whole run of the main window, so a second launch
                // during that time only signals this instance.
                RunSingleInstance(args);

                // release the lock on the mutex
                StaticProperties.CONFIG_MUTEX.ReleaseMutex();

                // The tablet interface is restarted only after the mutex is released, so it never
                // overlaps with this instance holding the lock.
                if(ResumeBC2Gui) {
                    TryResumeBC2Gui();
                }
            }
        }

        private static void TryResumeBC2Gui() {
            try {
                var psi = new System.Diagnostics.ProcessStartInfo(Path.Combine(AppHelper.ProgramAssemblyDirectory,"BC2gui.exe"));
                // Windowed mode is passed on to the restarted interface, so it keeps the mode this
                // instance was started with.
                if(WindowedMode) {
                    psi.Arguments = "-window";
                }
                System.Diagnostics.Process.Start(psi);
            } catch(Exception ex) {
                MessageBox.Show("Unable to resume BC2 Tablet Interface: " + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private static void RunSingleInstance(string[] args) {
            Application.AddMessageFilter(MouseFilter);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Arguments are parsed before any config is touched, because the import path decides
            // whether the stored config is loaded at all.
            ParseArgs(args);

            // check whether we have a config to import before attempting to load config from app directory
            if(HasImportFile()) {
                if(!TryImportConfig()) {
                    return; // exit without loading main window
                }
                // After a successful import PumpCollection is already set, so InitConfig below
                // returns early and keeps the imported data.
                ImportSuccess = true;
            }

            // otherwise, try to init config from data folder
            if(false==InitConfig()) {
                // With no stored config the window still opens, on an empty collection.
                PumpCollection = new PumpCollection();
            }

            Application.Run(new MainForm());
        }

        private static bool HasImportFile() {
            return !String.IsNullOrEmpty(importPath);
        }

        public static bool WindowedMode { get; private set; }

        private static void ParseArgs(string[] args) {
            // Arguments are checked in order and the last one ending in ".bconfig" wins; an
            // argument can set more than one flag.
            for(int i = 0; i < args.Length; i++) {
                // A null argument counts as empty and matches nothing.
                string arg = (args[i] ?? string.Empty).Trim();
                if(String.CompareOrdinal("-resume", arg) == 0) {
                    ResumeBC2Gui = true;
                }
                if(String.CompareOrdinal("-window", arg) == 0) {
                    WindowedMode = true;
                }
                if(arg.ToLowerInvariant().EndsWith(".bconfig")) {
                    importPath = arg;
                }
            }
        }

        /// <summary>
        /// Attempts to init this instance with config data
        /// from the app directory. Loads config files if they
        /// exist. If files don't exist, use current defaults.
        /// </summary>
        static bool InitConfig() {
            bool success = false;

            // An already loaded collection, such as one from an import, is never replaced by the
            // stored copy.
            if(PumpCollection != null) {
                return true;
            }

            try {
                PumpCollection = PumpCollection.ReadFromAppData();
                // A null result from the read counts as failure, the same as an exception.
                success = PumpCollection != null;
            }
            catch(System.IO.FileNotFoundException ex) {
                Console.WriteLine("InitConfig: File not found. " + ex.Message);
            }
            catch(Exception ex) {
                Console.WriteLine("InitConfig: " + ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Attempts to import a configuration file. If import fails,
        /// user is notified and app exits.
        /// </summary>
        private static bool TryImportConfig() {
            bool success = false;
            try {
                // A relative import path is resolved against the current directory.
                ImportConfig(Path.GetFullPath(importPath));
                // ImportConfig can catch a load error itself and return normally, leaving the
                // collection null, so success depends on it being set.
                success = PumpCollection != null;
            }
            catch(FileNotFoundException ex) {
                MessageBox.Show("Error importing configuration - file corruption is suspected:\r\n\r\n" + ex.Message, "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            catch(InvalidDataException ex) {
                MessageBox.Show("Error importing configuration - file corruption is suspected:\r\n\r\n" + ex.Message, "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            catch(Exception ex) {
                MessageBox.Show("Error importing configuration:\r\n\r\n" + ex.ToString(), "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            return success;
        }

        /// <summary>
        /// Loads config data from stream into this instance.
        /// </summary>
        static void LoadConfig(Stream stream) {
            PumpCollection = PumpCollection.Read(stream);
        }

        /// <summary>
        /// Persists config data to the app directory.
        /// </summary>
        internal static void SaveConfig() {
            try {
                PumpCollection.SafeWriteToAppData();
            }
            catch(Exception ex) {
                MessageBox.Show("Error saving configuration: \r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Imports config from a file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        internal static void ImportConfig(string fileName) {
            using(var zipFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                using(var archive = new ZipArchive(zipFileStream, ZipArchiveMode.Read)) {
                    // Only the entry name is compared, so a "config.xml" inside any folder of the
                    // archive matches; the first one found is used.
                    ZipArchiveEntry foundEntry = null;

                    foreach(var entry in archive.Entries) {
                        if(entry.Name == "config.xml") {
                            foundEntry = entry;
                            break;
                        }
                    }
                    if(foundEntry == null) {
                        throw new FileNotFoundException("Configuration data not found.");
                    }

                    try {
                        // The collection is cleared first, so a failed load leaves it null instead
                        // of holding the previous config.
                        PumpCollection = null;
                        using(var entryStream = foundEntry.Open()) {
                            LoadConfig(entryStream);
                        }
                    }
                    catch(InvalidDataException ex) {
                        MessageBox.Show("Error importing configuration - file corruption is suspected:\r\n\r\n" + ex.Message, "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        // Called before Application.Run, Exit has no message loop to end; the
                        // caller's null check is what stops the main window from opening.
                        Application.Exit();
                    }
                    catch(Exception ex) {
                        MessageBox.Show("Error importing configuration: \r\n" + ex.ToString());
                        Application.Exit();
                    }
                }
            }
        }

        /// <summary>
        /// Exports control data as a config file to the specified path.
        /// </summary>
        /// <param name="fileName">The path to write to.</param>
        internal static void ExportConfig(string fileName) {
            // An existing file at the path is overwritten.
            using(var zipFileStream = new FileStream(fileName, FileMode.Create)) {
                using(var archive = new ZipArchive(zipFileStream, ZipArchiveMode.Create)) {
                    var entry = archive.CreateEntry("config.xml");
                    // The entry stream is written through before the archive is disposed, and the
                    // archive is disposed before the file stream.
                    PumpCollection.Write(entry.Open());
                }
            }
        }

        /// <summary>
        /// Determines if any composite computations reference a pump.
        /// </summary>
        /// <param name="pump">The pump to check for.</param>
        /// <returns>True if referenced, false otherwise.</returns>
        internal static bool ParticipatesInCompositeData(Pump pump) {
            // Throws if the collection has not been loaded.
            return PumpCollection.Computations.Exists(x => x.PumpUniqueIDs.Contains(pump.UniqueID));
        }
    }
}
