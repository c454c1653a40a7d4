using Microsoft.Win32;
using Norvator.Common.Comm;
using Norvator.Common.Comm.Extended;
using Norvator.Common.Data;
using Norvator.Common.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using Xunit;

namespace Norvator.Tests
{
    /// <summary>
    /// DataDaemon as BC2gui's Program and MainForm set it up, against the stand-ins in stubs/. The
    /// serial ones need the LD_PRELOAD shim (stubs/ptyshim.so) in the test process.
    /// </summary>
    public class TransportTests : IDisposable
    {
        /// <summary>
        /// Shared by every WaitFor here; the RadioCheck tests use their own longer one.
        /// </summary>
        internal static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        private const byte PumpID = 5;

        private readonly List<IDisposable> running = new List<IDisposable>();
        private readonly List<string> daemonLog = new List<string>();
        private DataDaemon data;

        public TransportTests()
        {
            // Runs once per test, since xUnit builds a new instance for each one; after the first
            // run it returns early.
            UseNewFingerprint();
        }

        /// <summary>
        /// BC2gui's swmac.txt marker gives the machine a new identity from a GUID. DeviceInfo reads
        /// WMI before that GUID, and Mono has no WMI, so the identity made from a GUID is stored
        /// as the swmac value DeviceInfo reads first. An existing value is kept.
        /// </summary>
        private static void UseNewFingerprint()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(DeviceInfo.REG_KEY_PARENT))
            {
                // A string value already stored is reused, so repeated runs keep one identity
                // instead of creating a new one each time.
                if (key != null && key.GetValue(DeviceInfo.REG_KEYVALUE_SWMAC) is string) return;
            }
            using (SHA1 sha = SHA1.Create())
            {
                // SHA-1 of a fresh GUID gives a 20-byte random fingerprint; the test fails if the
                // registry write is refused.
                Assert.True(DeviceInfo.StoreFingerprintInRegistry(sha.ComputeHash(Guid.NewGuid().ToByteArray())));
            }
        }

        private StandIn Run(string script, string arguments)
        {
            var standIn = new StandIn(script, arguments);
            running.Add(standIn);
            return standIn;
        }

        private static PumpCollection Pumps(bool radio = false, bool cellSat = false, bool internet = false, bool serial = false)
        {
            // Unit 1, channel 7 and one pump form the addressing the injected frames below use;
            // each flag enables one transport.
            var pumps = new PumpCollection
            {
                UnitID = 1,
                Channel = 7,
                BC1Name = "TABLET",
                RadioEnabled = radio,
                CellSatEnabled = cellSat,
                InternetEnabled = internet,
                SerialEnabled = serial
            };
            // CreateNew alone doesn't list the pump; the ID is set before Add so GetPumpByID(5)
            // finds it.
            Pump pump = pumps.CreateNew();
            pump.ID = PumpID;
            pumps.Add(pump);
            return pumps;
        }

        /// <summary>
        /// Program: construction, handlers and Subscribe; MainForm_Shown: its handlers (here
        /// attach), the enabled serial ports opened, then Start.
        /// </summary>
        private void Start(PumpCollection pumps, string radioPort = "", string cellPort = "", string serialPort = "", string gateway = "gs1.norvator.example", ushort gatewayPort = 0, Action attach = null)
        {
            // The ports and gateway must be passed at construction, together with every enable
            // flag; only the enabled transports are opened below.
            data = new DataDaemon(radioPort, cellPort, serialPort, gateway, gatewayPort,
                pumps.RadioEnabled, pumps.CellSatEnabled, pumps.InternetEnabled, pumps.SerialEnabled, pumps.BC1Compatible)
            {
                Channel = pumps.Channel,
                UnitID = pumps.UnitID,
                RadioName = pumps.BC1Name,
                BC1DESKey = pumps.BC1DESKey
            };
            data.AutoFormatRetrieval = true;
            data.ForwardRadioTraffic = false;
            data.OnLogItem += (s, e) => { lock (daemonLog) daemonLog.Add(e.Message); };
            // The daemon resolves a pump ID through this handler, so frames for unknown IDs get a
            // null pump.
            data.OnPumpIDRequested += (s, e) => { e.Pump = pumps.GetPumpByID(e.ID); };
            data.Subscribe(pumps);
            // Handlers attached here are in place before any port opens, so they see the first
            // events.
            attach?.Invoke();

            string message = "";
            // Each open is required only when its transport is enabled; on failure message holds
            // the reason and becomes the assertion text.
            Assert.True(!pumps.RadioEnabled || data.TryOpenRadio(ref message), message);
            Assert.True(!pumps.CellSatEnabled || data.TryOpenCellSat(ref message), message);
            Assert.True(!pumps.SerialEnabled || data.TryOpenCLI(ref message), message);
            data.Start();
        }

        private string DaemonLog
        {
            // Only the last 40 lines are kept, so failure messages stay readable on long runs.
            get { lock (daemonLog) return string.Join("\n", daemonLog.Skip(Math.Max(0, daemonLog.Count - 40))); }
        }

        private static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed < Timeout)
            {
                if (condition()) return true;
                Thread.Sleep(50);
            }
            // One last check after the deadline, so a condition that became true during the final
            // sleep still passes.
            return condition();
        }

        public void Dispose()
        {
            if (data != null)
            {
                // The CLI module is disposed on its own before the daemon.
                data.CLI?.Dispose();
                data.Dispose();
            }
            running.ForEach(x => x.Dispose());
        }

        [Fact]
        public void Radio_EngineDataShowsInRpm()
        {
            StandIn radio = Run("radio.py", "--pumps 5");
            PumpCollection pumps = Pumps(radio: true);
            DataPoint rpm = pumps.GetPumpByID(PumpID)[DataTypes.RPM];
            // The rpm data point is fetched before Start, and the same object is polled as the
            // daemon updates it.
            Start(pumps, radioPort: radio.Address);

            // A stopped pump first: its engine data says Stop at 0 rpm.
            Assert.True(WaitFor(() => rpm.Value == 0 && pumps.GetPumpByID(PumpID).Stop), radio.Log + "\n" + DaemonLog);

            data.RequestStart(PumpID, null);
            Assert.True(WaitFor(() => rpm.Value > 0), radio.Log + "\n" + DaemonLog);
            // Rpm comes in steps of 25, as in the frames below where raw 32 is 800 rpm; every
            // reading must be a whole step.
            Assert.Equal(0f, rpm.Value.Value % 25);
            Assert.True(WaitFor(() => radio.Logged("pump 5 <- START")), radio.Log);
        }

        [Fact]
        public void Internet_StartCommandReachesThePump()
        {
            StandIn gateway = Run("gateway.py", "--pumps 5");
            PumpCollection pumps = Pumps(internet: true);
            Start(pumps, gateway: "127.0.0.1", gatewayPort: ushort.Parse(gateway.Address));
            Assert.True(WaitFor(() => data.TCP.State == TCPConnectionState.Connected), gateway.Log + "\n" + DaemonLog);

            data.RequestStart(PumpID, null);

            Assert.True(WaitFor(() => gateway.Logged("pump 5 <- START")), gateway.Log + "\n" + DaemonLog);
            // The stand-in cranks for 3 s (Start), then idles.
            Assert.True(WaitFor(() => pumps.GetPumpByID(PumpID).Start || pumps.GetPumpByID(PumpID).Idle), DaemonLog);
            // A provisioned connection must not carry the flag that the last test here expects on
            // refusal.
            Assert.False(data.TCP.IsNotYetProvisioned);
        }

        [Fact]
        public void CellSat_StatusIsParsed()
        {
            // Each command-line value reappears as one of the properties asserted below.
            StandIn modem = Run("cellsat.py", "--pumps 5 --cell Roaming --csq 17 --sat Active --sat-signal 41 --lat 45.25 --lon -73.5 --skywave-id TESTSKYWAVE0042");
            Start(Pumps(cellSat: true), cellPort: modem.Address);
            CellSatModule cellSat = data.CellSatInfo;

            // All other properties are read only after the connection reports OK, by which point
            // status replies have been parsed.
            Assert.True(WaitFor(() => cellSat.BasicConnectionStatus == PhysicalConnectionQuality.OK), modem.Log + "\n" + DaemonLog);
            Assert.Equal(Cell_State.Roaming, cellSat.CellStatus);
            Assert.Equal(17, cellSat.CellSignalStrength);
            Assert.True(cellSat.IsAPNConnected);
            Assert.True(cellSat.IsCellServerConnected);
            Assert.Equal(Satellite_State.Active, cellSat.SatelliteStatus);
            Assert.Equal(41, cellSat.SatelliteSignalStrength);
            Assert.True(cellSat.HasGPSFix);
            // Doubles are compared to 4 decimal places and the voltage to 3, so parsing rounding
            // doesn't fail the test.
            Assert.Equal(45.25, cellSat.Latitude, 4);
            Assert.Equal(-73.5, cellSat.Longitude, 4);
            Assert.Equal(12.6f, cellSat.ExternalVoltage, 3);
            Assert.Equal("TESTSKYWAVE0042", cellSat.SkywaveID);
        }

        [Fact]
        public void Cli_LinkOpensAndReadsTheController()
        {
            StandIn cli = Run("cli.py", "--pumps 5 --unit-id 9 --channel 3");
            string settings = null;
            Start(Pumps(serial: true), serialPort: cli.Address,
                attach: () => data.CLI.OnDataReady += (s, command, text) => { if (command == bc2_cmd_type.bc2cmd_setting_list) settings = text; });

            // The state is checked with no wait: the port must already be open when Start returns.
            Assert.Equal(CLIModule.CLIConnectionState.PortOpen, data.CLI.State);
            Assert.True(WaitFor(() => data.CLI.ID == 9 && data.CLI.Channel == 3), cli.Log);
            Assert.True(WaitFor(() => settings != null), cli.Log);
            Assert.Contains("16 9", settings);
        }

        [Fact]
        public void Cli_PollsDoNotPileUpWhileNoPromptShows()
        {
            // A pseudo-terminal master with no program behind it, so the CLI never sees a prompt.
            int master = BC1guiTests.posix_openpt(0x102); // O_RDWR | O_NOCTTY, and nothing answers
            Assert.True(master >= 0 && BC1guiTests.grantpt(master) == 0 && BC1guiTests.unlockpt(master) == 0);
            try
            {
                // The slave device's name, which CLIModule opens as if it were a serial port.
                string path = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(BC1guiTests.ptsname(master));
                using (var cli = new CLIModule(path))
                {
                    string message = "";
                    Assert.True(cli.TryOpen(path, ref message), message);
                    // Reflection reads the private outgoing command queue, since its length can't
                    // be seen any other way.
                    var queued = (System.Collections.ICollection)typeof(CLIModule).GetField("outgoingECIOMCommands", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cli);
                    // The count right after opening is the baseline; it can already hold commands
                    // queued on open.
                    int defaults = queued.Count;
                    Thread.Sleep(3000);
                    // After 3 s of silence only one more command is allowed, so unanswered polls
                    // are not queued again on every tick; the count is read under a lock on the
                    // queue itself.
                    lock (queued) Assert.Equal(defaults + 1, queued.Count);
                }
            }
            finally
            {
                // The master is closed even when an assertion above fails, so the descriptor
                // doesn't leak.
                BC1guiTests.close(master);
            }
        }

        [Fact]
        public void Internet_RefusedAsNotProvisioned()
        {
            StandIn gateway = Run("gateway.py", "--pumps 5 --unprovisioned");
            Start(Pumps(internet: true), gateway: "127.0.0.1", gatewayPort: ushort.Parse(gateway.Address));

            // With "--unprovisioned" the gateway refuses the unit; the daemon must raise the flag
            // and never reach Connected.
            Assert.True(WaitFor(() => data.TCP.IsNotYetProvisioned), gateway.Log + "\n" + DaemonLog);
            Assert.NotEqual(TCPConnectionState.Connected, data.TCP.State);
        }

        [Fact]
        public void Radio_SilentModuleGoesFailingThenNone()
        {
            StandIn radio = Run("radio.py", "--pumps 5");
            var seen = new List<PhysicalConnectionQuality>();
            Start(Pumps(radio: true), radioPort: radio.Address,
                attach: () => data.RadioInfo.OnBasicConnectedChanged += (s, e) => { lock (seen) seen.Add(data.RadioInfo.BasicConnectionStatus); });

            Assert.True(WaitFor(() => data.RadioInfo.BasicConnectionStatus == PhysicalConnectionQuality.OK), radio.Log + "\n" + DaemonLog);
            radio.Type("mute");

            Assert.True(WaitFor(() => data.RadioInfo.BasicConnectionStatus == PhysicalConnectionQuality.Failing), radio.Log);
            Assert.True(WaitFor(() => data.RadioInfo.BasicConnectionStatus == PhysicalConnectionQuality.None), radio.Log);
            Assert.False(data.RadioInfo.IsRadioResponsive);
            // Leading OK entries are dropped, because how many appear while connecting varies;
            // after them exactly Failing then None must follow.
            lock (seen) Assert.Equal(new[] { PhysicalConnectionQuality.Failing, PhysicalConnectionQuality.None }, seen.SkipWhile(x => x == PhysicalConnectionQuality.OK).ToArray());
        }

        [Fact]
        public void DuplicateFrameIsDropped()
        {
            var rpms = new List<decimal>();
            // No transport is enabled; frames go straight into the TCP input, and each pump change
            // records the raw rpm value.
            Start(Pumps(), attach: () => data.OnPumpChanged += pump => { lock (rpms) rpms.Add(pump[DataTypes.RPM].Raw); });

            // Engine data from pump 5 to unit 1 on channel 7, sequence 9, at 800 rpm, delivered
            // twice; then sequence 10 at 1200 rpm.
            byte[] frame = { 12, PumpID, 1, 7, 9, 0x15, 0x01, 32, 10, 20, 30, 40 };
            data.DebugInjectTCPIncoming(frame);
            data.DebugInjectTCPIncoming(frame);
            // A repeat of sequence 9 must be dropped, while the next sequence number is accepted.
            data.DebugInjectTCPIncoming(new byte[] { 12, PumpID, 1, 7, 10, 0x15, 0x01, 48, 10, 20, 30, 40 });

            // Waiting for 48, the last frame's value, ensures all three frames have been handled
            // before the full list is compared.
            Assert.True(WaitFor(() => { lock (rpms) return rpms.Contains(48); }), DaemonLog);
            // Exactly 32 then 48: the duplicate added no entry.
            lock (rpms) Assert.Equal(new decimal[] { 32, 48 }, rpms);
        }

        [Fact]
        public void IncomingFrames_AWholePacketBeforeARadioReplyAndAShortFormatReplyLoseNothing()
        {
            var rpms = new List<decimal>();
            Start(Pumps(), attach: () => data.OnPumpChanged += pump => { lock (rpms) rpms.Add(pump[DataTypes.RPM].Raw); });

            // A format support reply with 15 of its 16 CRC bytes, then engine data at 800 rpm.
            data.DebugInjectTCPIncoming(new byte[] { 23, PumpID, 1, 7, 9, 0x2F, 0x02, 0 }.Concat(new byte[15]).ToArray());
            // The engine data follows the incomplete reply directly; it must still be parsed.
            data.DebugInjectTCPIncoming(new byte[] { 12, PumpID, 1, 7, 10, 0x15, 0x01, 32, 10, 20, 30, 40 });
            Assert.True(WaitFor(() => { lock (rpms) return rpms.Contains(32); }), DaemonLog);

            // A whole radio packet ending FF FF with a radio CC reply right behind it.
            using (var idle = new DataDaemon("", "", "", "localhost", 0, false, false, false, false, false))
            {
                byte[] packet = { 0x2A, 12, 0, 0, 0, 0x15, PumpID, 1, 11, 0x01, 0xFF, 0xFF };
                // Reflection fills the private radio receive buffer directly, bypassing any port.
                var buffer = (List<byte>)typeof(DataDaemon).GetField("radioIncoming", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(idle);
                buffer.AddRange(packet.Concat(new byte[] { 0xCC, 0x05, 0xE1, 0xFF, 0xFF }));
                // The split must yield the whole FF FF-terminated packet unchanged, then a
                // separate message starting with 0xCC for the reply behind it.
                var messages = (Queue<byte[]>)typeof(DataDaemon).GetMethod("GetIncomingRadioMessages", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(idle, null);
                Assert.Equal(packet, messages.Dequeue());
                Assert.Equal(0xCC, messages.Dequeue()[0]);
            }
        }
    }
}
