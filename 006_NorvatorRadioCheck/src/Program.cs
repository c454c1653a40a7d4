using System;
using System.Windows.Forms;

using Norvator.Common.Data;
using Norvator.RadioCheck.UI;

namespace Norvator.RadioCheck
{
    static class Program
    {
        /// <summary>
        /// The tablet's configuration: the radio name, unit ID and DES key come from here.
        /// </summary>
        internal static PumpCollection Pumps;

        internal static class Settings
        {
            /// <summary>
            /// The channel the radio is configured on; Main takes it from the configuration.
            /// </summary>
            internal static byte? Channel;
        }

        /// <summary>
        /// Raised with each logged line, on the thread that logged it.
        /// </summary>
        internal static event Action<string> Logged = delegate { };

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                Pumps = PumpCollection.ReadFromAppData();
            }
            catch (Exception ex)
            {
                Log("InitConfig: {0}", ex.Message);
            }

            if (Pumps == null)
            {
                Pumps = new PumpCollection();
            }

            Settings.Channel = Pumps.Channel;

            Application.Run(new MainForm());
        }

        /// <summary>
        /// Writes a timestamped line to the console and to whoever listens, e.g. the main form,
        /// which Invokes onto its own thread. Called from the serial and radio threads too.
        /// </summary>
        internal static void Log(string msg, params object[] args)
        {
            string line = string.Format("{0} {1}", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), string.Format(msg, args));
            Console.WriteLine(line);
            Logged(line);
        }
    }
}
