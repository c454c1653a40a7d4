/*
 * Checks the pump model with no UI: a full configuration round trip through a zipped config.xml,
 * the decoding of engine status frames fed to a DataDaemon, and the clearing of pending commands.
 * The round trip writes through PumpCollection.Write into a zip entry and reads the bytes back
 * through PumpCollection.Read, then compares the copy field by field, including the back
 * references from data points and dynamic data to their pump. The engine tests resolve the frame's
 * sender to the test pump through the daemon's pump lookup event.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Norvator.Common.Comm;
using Norvator.Common.Data;
using Xunit;

namespace Norvator.Tests
{
    public class PumpTests
    {
        [Fact]
        public void PumpCollection_SurvivesBconfigExportAndImport()
        {
            var pumps = new PumpCollection { BC1PairedWith = new MAC(0x4E, 0x5A, 0x01) };
            Pump pump = pumps.CreateNew();
            pumps.Add(pump);
            pump.Enabled = false;
            pump.ResumeRecircEnabled = true;
            pump.ResumeHydraulicDelay = 7;
            // Protocol version 1 is what makes the copy report support for multi-data requests
            // below.
            pump.ProtocolVersion = 1;
            pump.Valves.Add(new Valve { Name = "Main", Index = 2 });
            pump[DataTypes.PressureOut].ShowInSidebar = true;
            // Format of slot DD_1: RPM (0x1033, little-endian) and nothing else.
            pump.DynamicData.Set(DynamicDataPackageType.DD_1, new byte[] { 0x33, 0x10, 0, 0 });
            int pointCount = pump.AllDataPoints.Count;

            // Exported as the configurator does: a zip holding one config.xml entry.
            byte[] bconfig;
            using (var file = new MemoryStream())
            {
                // The archive is opened with leaveOpen so the stream can still be read after the
                // archive is disposed, which is when the zip's directory is written.
                using (var archive = new ZipArchive(file, ZipArchiveMode.Create, true))
                {
                    pumps.Write(archive.CreateEntry("config.xml").Open());
                }
                bconfig = file.ToArray();
            }

            PumpCollection read;
            using (var archive = new ZipArchive(new MemoryStream(bconfig), ZipArchiveMode.Read))
            {
                // The entry is found by name, so other entries in a configuration file would not
                // get in the way.
                read = PumpCollection.Read(archive.Entries.First(x => x.Name == "config.xml").Open());
            }

            // Paired with a BC1 unit while no DES key is set.
            Assert.Equal(pumps.BC1PairedWith, read.BC1PairedWith);
            Pump copy = Assert.Single(read.Pumps);
            // The name was never set, so this is the name CreateNew gave the first pump, kept
            // through the round trip.
            Assert.Equal("LEAD", copy.Name);
            Assert.Equal(pump.ID, copy.ID);
            Assert.Equal(pump.UniqueID, copy.UniqueID);
            Assert.False(copy.Enabled);
            Assert.True(copy.ResumeRecircEnabled);
            Assert.Equal(7, copy.ResumeHydraulicDelay);
            Assert.True(copy.Supports(Pump.Features.MultiDataRequest));
            Assert.Equal("Main", Assert.Single(copy.Valves).Name);
            // Stored points replace the constructor's defaults instead of adding to them.
            Assert.Equal(pointCount, copy.AllDataPoints.Count);
            Assert.True(copy[DataTypes.PressureOut].ShowInSidebar);
            Assert.Equal(DataTypes.PressureOut, Assert.Single(copy.SidebarDataPoints).ID);
            // Read links each data point and dynamic data slot back to the pump it belongs to.
            Assert.Same(copy, copy[DataTypes.PressureOut].Pump);
            Assert.Equal(DataTypes.RPM, copy.DynamicData[DynamicDataPackageType.DD_1].Format[0]);
            Assert.Same(copy, copy.DynamicData[DynamicDataPackageType.DD_1].Pump);
        }

        [Fact]
        public void EngineData_DecodesStatusAndClearsOnlyFulfilledCommands()
        {
            Pump pump = new PumpCollection().CreateNew();
            pump.CommandedToIdle = true;
            pump.CommandedToStart = true;
            pump.CommandedToCruise = true;
            pump.CommandedToStop = true;
            pump.GoingToIdle = true;
            pump.StopInitiated = true;

            using (var daemon = new DataDaemon("", "", "", "localhost", 0, false, false, false, false, false))
            {
                // The daemon resolves the frame's sender ID through this event; any other ID
                // resolves to null.
                daemon.OnPumpIDRequested += (s, e) => e.Pump = e.ID == pump.ID ? pump : null;

                // Cell/sat frame: length, from, to, channel, sequence 0 (always accepted), engine
                // data 0x15, then status, RPM/25, pressure in, pressure out, oil, temperature.
                // Status 0x81: BC2 fault and idle.
                daemon.ReadCellIncoming(new byte[] { 11, pump.ID, 9, 0, 0, 0x15, 0x81, 0, 0, 0, 0, 0 });

                Assert.True(pump.FaultBC2);
                Assert.True(pump.Idle);
                Assert.False(pump.Stop);
                Assert.False(pump.AutoCruise);
                // Only the commands the status fulfils are cleared: idle and start go, cruise and
                // stop stay pending, and GoingToIdle and StopInitiated are reset as well.
                Assert.False(pump.CommandedToIdle);
                Assert.False(pump.CommandedToStart);
                Assert.True(pump.CommandedToCruise);
                Assert.True(pump.CommandedToStop);
                Assert.False(pump.GoingToIdle);
                Assert.False(pump.StopInitiated);

                // Status 0x12: auto cruise and stop.
                daemon.ReadCellIncoming(new byte[] { 11, pump.ID, 9, 0, 0, 0x15, 0x12, 0, 0, 0, 0, 0 });

                Assert.False(pump.FaultBC2);
                Assert.False(pump.Idle);
                Assert.True(pump.Stop);
                Assert.True(pump.AutoCruise);
                // Reporting auto cruise and stop clears the cruise and stop commands still pending
                // from the first frame.
                Assert.False(pump.CommandedToCruise);
                Assert.False(pump.CommandedToStop);

                // Status 0x04: the pump reports its start, which the tiles show as the countdown.
                daemon.ReadCellIncoming(new byte[] { 11, pump.ID, 9, 0, 0, 0x15, 0x04, 0, 0, 0, 0, 0 });

                Assert.True(pump.Starting);
            }
        }

        [Fact]
        public void ResetCommands_DropsPendingCommandsAndCommandedSpeed()
        {
            var pump = new Pump { CommandedRPM = 1500, CommandedToStart = true, CommandedToCruise = true, GoingToStop = true, Starting = true };

            // ResetCommands clears the commanded speed and every pending or in-progress command
            // flag set above, Starting included.
            pump.ResetCommands();

            Assert.Equal(0, pump.CommandedRPM);
            Assert.False(pump.CommandedToStart);
            Assert.False(pump.CommandedToCruise);
            Assert.False(pump.GoingToStop);
            Assert.False(pump.Starting);
        }
    }
}
