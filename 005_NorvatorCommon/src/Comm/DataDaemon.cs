using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Comm.Extended;
using Norvator.Common.Comm.Packets;
using Norvator.Common.Data;
using Norvator.Common.Utils;
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Text;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Norvator.Common.Comm
{
    /// <summary>
    /// Owns the two serial ports, the TCP and CLI modules, the outgoing assembly line and every
    /// receive buffer. In the shown code the assembly line is touched only from the loop thread,
    /// while Queue and the receive callbacks hand work across threads through a ConcurrentQueue or
    /// locked lists.
    /// </summary>
    public class DataDaemon : IDisposable
    {

        #region Fields

        /// <summary>
        /// Backing field for Channel. ReadRadioIncoming passes this own-channel value as the
        /// channel of every radio frame, because it reads no channel byte from radio data.
        /// </summary>
        private byte channel;
        /// <summary>
        /// Backing field for UnitID, the sender byte written into every outgoing frame and compared
        /// against incoming senders in ForwardMessage.
        /// </summary>
        private byte screenID;

        /// <summary>
        /// Command byte sent by RequestBasicRadioProperties, which CheckTiming issues every two
        /// seconds while the radio is idle; radio frames that start with 0xCC are parsed by
        /// RadioInfo.FromBytes.
        /// </summary>
        internal const byte RADIO_COMMAND_MAC = 17;
        /// <summary>
        /// Command byte for RequestRadioReset, carried in the same five-byte 0xCC frame as the
        /// status request.
        /// </summary>
        internal const byte RADIO_COMMAND_RESET = 255;


        /// <summary>
        /// Set at the end of Dispose so a second call, or the finalizer after an explicit Dispose,
        /// returns at once.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Created by the constructor and never reassigned in the shown code, so it is non-null
        /// until disposal; its DataReceived handler only buffers bytes for the loop.
        /// </summary>
        public SerialPort Radio;
        public SerialPort CellSat;
        /// <summary>
        /// Null unless the constructor got serialEnabled together with a non-empty port name. The
        /// CLI branches of the Message builders are reached only through SendCLI, which runs only
        /// when cliReady, and cliReady already requires CLI to be non-null with its port open.
        /// </summary>
        public CLIModule CLI;
        /// <summary>
        /// Seconds a completed packet stays on the assembly line before DoCleanupActions removes
        /// it; IsPendingOutgoingPackets applies the same rule, so a packet completed two seconds
        /// ago still counts as pending.
        /// </summary>
        internal const int TIME_RETAIN_COMPLETED_PACKETS = 5;
        /// <summary>
        /// Applied to Radio and CellSat in the constructor, before any TryOpen call sets a port
        /// name and opens them.
        /// </summary>
        private const int RADIO_BAUD = 57600;
        private const int CELLSAT_BAUD = 57600;
        private const int CLI_BAUD = 57600;
        private const byte DEVICE_TYPE_TABLET = 2;
        /// <summary>
        /// Runs Loop. It is created as a background thread, so it does not hold the process open,
        /// and it begins only when Start is called.
        /// </summary>
        private readonly Thread sendThread;
        /// <summary>
        /// Set by Subscribe. The loop's pump actions return early while it is null;
        /// DoClientDataSending is gated indirectly, because the DDP flags broadcast that unlocks it
        /// is queued only by DoTransportChangeDetection, which also needs the collection.
        /// </summary>
        private PumpCollection pumpCollection;
        /// <summary>
        /// Written by Dispose and read by Loop at the top of each pass, so the loop finishes its
        /// current pass before it exits.
        /// </summary>
        private bool done;
        /// <summary>
        /// Latched true the first time a transport is seen present. CellSat and TCP share one
        /// latch, so only whichever of them appears first triggers a DDP flags broadcast.
        /// </summary>
        private bool everSeenRadio;
        private bool everSeenCellSatOrTcp;
        private bool everSeenCLI;
        /// <summary>
        /// Becomes true once the first DDP flags broadcast has been queued; DoClientDataSending
        /// returns immediately until then.
        /// </summary>
        private bool emittedDDPFlagsOnce;
        /// <summary>
        /// Seconds, checked twice by FlowSumFetchRequired: both the slot's last request and the
        /// flow-sum value's timestamp must be older than this, i.e. five minutes.
        /// </summary>
        private const int FLOW_SUM_REQUEST_PERIOD = 300;
        /// <summary>
        /// Smallest frame length GetIncomingRadioMessages accepts; a smaller length byte clears the
        /// whole radio buffer. The 0xCC command frame built by RequestRadioCommand is exactly this
        /// long.
        /// </summary>
        private const int MIN_RADIO_PACKET_LENGTH = 5;
        /// <summary>
        /// ParseDynamicFormat needs at least 26 bytes: the pump ID at index 9 and sixteen format
        /// bytes at 10 through 25.
        /// </summary>
        private const int DYNAMIC_DATA_PACKET_LENGTH = 26;
        /// <summary>
        /// ParseFormatSupport needs 11 bytes to read the two support-flag bytes at indexes 9 and
        /// 10.
        /// </summary>
        private const int FORMAT_SUPPORT_PACKET_LENGTH = 11;
        /// <summary>
        /// Worked: 11 + 16 = 27. The per-slot CRCs are read from index 11 onward, and a protocol
        /// version byte, when present, sits at index 27.
        /// </summary>
        private const int MINIMUM_PROTOCOL_VERSION_LENGTH = FORMAT_SUPPORT_PACKET_LENGTH + 16;  //Past the 16 CRC bytes
        /// <summary>
        /// 27 + 12 = 39. ParseFormatSupport reads the twelve UID bytes at indexes 28 through 39
        /// only when the message is longer than 39 bytes.
        /// </summary>
        private const int MINIMUM_UID_LENGTH = MINIMUM_PROTOCOL_VERSION_LENGTH + 12;  //Past the protcol version number
        /// <summary>
        /// Inclusive bounds used by ParseExtendedOutputResponse, which rejects shorter or longer
        /// messages before it decodes the bytes from index 9.
        /// </summary>
        private const int MINIMUM_EXTENDED_OUTPUT_LENGTH = 17;
        private const int MAXIMUM_EXTENDED_OUTPUT_LENGTH = 81;

        /// <summary>
        /// Destination byte for broadcasts: DDP flags, client-data replies, format replies and
        /// forwarded traffic. It also has its own counter in targetSequenceNumbers.
        /// </summary>
        public const byte BROADCAST_ALL = 255;
        public const int MAX_MESSAGE_LENGTH = 128;

        /// <summary>
        /// Copied into the radio setup frame from index 22 by MessageSetupRadio; it starts as
        /// BC_Interop.REDIAL_MAC_DEFAULT.
        /// </summary>
        private byte[] REDIAL_MAC_CURRENT = BC_Interop.REDIAL_MAC_DEFAULT;

        /// <summary>
        /// One rolling sequence counter per destination byte. The constructor fills all 256 keys,
        /// so lookups in GetNextSequenceNumber always find an entry.
        /// </summary>
        private Dictionary<byte, byte> targetSequenceNumbers;
        #endregion

        #region Instance Properties

        /// <summary>
        /// The setter pushes the new value to TCP only when it differs, so setting the same channel
        /// again leaves the TCP module untouched. The Message builders read Channel on every frame,
        /// so a change applies to the next frame built.
        /// </summary>
        public byte Channel
        {
            get
            {
                return channel;
            }

            set
            {
                if (channel != value)
                {
                    channel = value;
                    if (TCP != null) TCP.Channel = channel;
                }
            }
        }

        /// <summary>
        /// Like Channel, a change is copied to TCP only when the value actually differs. Every
        /// builder reads UnitID when it builds a frame, so a new ID applies from the next frame on.
        /// </summary>
        public byte UnitID
        {
            get
            {
                return screenID;
            }

            set
            {
                if (screenID != value)
                {
                    screenID = value;
                    if (TCP != null) TCP.UnitID = screenID;
                }
            }
        }

        /// <summary>
        /// Combined with UnitID by BC_Interop.FormatRadioNameForRadioSettings; the first eight
        /// bytes of the result become the name field of the radio setup frame.
        /// </summary>
        public string RadioName { get; set; }
        /// <summary>
        /// Read only by FormatDESKeyForRadioSettings, which converts it to byte[] and copies its
        /// first three bytes into key positions 4 to 6.
        /// </summary>
        public MAC BC1DESKey { get; set; }

        /// <summary>
        /// Builds a new 12-byte array on every get from the first 12 bytes of
        /// DeviceInfo.FingerPrint(); DDPFlagsPayload appends it to the flags broadcast.
        /// </summary>
        public byte[] UID
        {
            get
            {
                byte[] ret = new byte[12];
                Buffer.BlockCopy(DeviceInfo.FingerPrint(), 0, ret, 0, 12);
                return ret;
            }
        }


        /// <summary>
        /// Assigned only in the constructor, so it is non-null afterwards; ComputeTransportPresence
        /// and ComputeCommStatus read TCP.State without a null check.
        /// </summary>
        public TCPModule TCP { get; private set; }
        public RadioModule RadioInfo { get; private set; }
        public CellSatModule CellSatInfo { get; private set; }

        /// <summary>
        /// Stores the name only. It takes effect the next time TryOpenSerial opens a closed port or
        /// ResetTransport cycles it; an already open port keeps its current name.
        /// </summary>
        public string RadioCommPort
        {
            get { return _radioPort; }
            set { _radioPort = value; }
        }

        public string CellSatCommPort
        {
            get { return _cellPort; }
            set { _cellPort = value; }
        }

        public string CLIPort
        {
            get { return _cliPort; }
            set { _cliPort = value; }
        }

        /// <summary>
        /// Values this unit publishes about itself: device type, comm modes, comm status and
        /// position. DoClientDataSending broadcasts any slot that holds a dirty value.
        /// </summary>
        public ClientData ClientData { get; } = new ClientData();

        /// <summary>
        /// Checked by DoFormatRetrievalActions. While false, the loop issues no format-support
        /// requests, no format requests and no initial-data refreshes.
        /// </summary>
        public bool AutoFormatRetrieval { get; set; }
        /// <summary>
        /// Enables ForwardMessage, which rebroadcasts received radio and CLI traffic over TCP.
        /// </summary>
        public bool ForwardRadioTraffic { get; set; }

        /// <summary>
        /// Returns a snapshot copy of the receive history, newest first, because AddHistory inserts
        /// at the front.
        /// </summary>
        public HistoryItem[] History
        {
            get
            {
                return history.ToArray();
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Has no default handler, hence the null-conditional calls. It is raised after a format
        /// change parses cleanly, or when a pump's protocol version or hardware UID changes.
        /// </summary>
        public event PumpDataSaveRequested OnPumpDataSaveRequested;
        /// <summary>
        /// These events start with an empty delegate, so Invoke never meets a null delegate even
        /// when nobody has subscribed.
        /// </summary>
        public event DataChanged OnDataChanged = delegate { };
        public event PumpChanged OnPumpChanged = delegate { };
        public event LogItem OnLogItem = delegate { };
        public event PongReceived OnRadioSentConfirm = delegate { };
        /// <summary>
        /// LookupPump returns whatever a handler places in the args' Pump property, so resolving
        /// pump IDs for all incoming traffic depends on a handler being attached.
        /// </summary>
        public event PumpIDRequested OnPumpIDRequested = delegate { };
        public event CommandedSpeedChanged OnCommandedSpeedChanged = delegate { };
        public event CommandedCruiseChanged OnCommandedCruiseChanged = delegate { };
        /// <summary>
        /// Raised at the end of a loop pass whenever pruning, enqueueing, sending or cleanup
        /// changed the assembly line; it carries the text from QueueToDebugText.
        /// </summary>
        public event QueueDebugInfoChanged OnQueueDataChanged = delegate { };
        public event ExtendedCommandReceived OnReceivedExtendedCommand = delegate { };
        /// <summary>
        /// Raised after every AddHistory call; it has no default handler.
        /// </summary>
        public event HistoryChanged OnHistoryChanged;
        #endregion

        #region Constructors

        /// <summary>
        /// The enable flags and ClientData are set before the modules exist, so ComputeCommModes
        /// sees TCP and RadioInfo as null and yields 0x80. All handlers are wired before
        /// TCP.TryConnect, so the first connection change is observed. The send thread is created
        /// here but not started.
        /// </summary>
        public DataDaemon(string radioPortName, string cellPortName, string serialPortName, string tcpServerName, ushort tcpServerPort, bool radioEnabled, bool cellSatEnabled, bool tcpEnabled, bool serialEnabled, bool bc1Compatible)
        {
            BC1Compatible = bc1Compatible;
            RadioEnabled = radioEnabled;
            CellSatEnabled = cellSatEnabled;
            InternetEnabled = tcpEnabled;
            CLIEnabled = serialEnabled;

            // Every destination starts at 0, so the first packet to each one carries sequence 0,
            // which IsInSequence always accepts.
            targetSequenceNumbers = new Dictionary<byte, byte>();
            for (int i = 0; i <= 255; i++)
            {
                targetSequenceNumbers.Add((byte)i, 0);
            }

            // DeviceCommModes is recomputed later by the radio and TCP handlers; at this point it
            // comes out as 0x80 because TCP and RadioInfo are still null.
            ClientData.Set(DataTypes.DeviceType, DEVICE_TYPE_TABLET);
            ClientData.Set(DataTypes.DeviceCommModes, ComputeCommModes());

            RadioInfo = new RadioModule();
            CellSatInfo = new CellSatModule();
            TCP = new TCPModule(tcpServerName, tcpServerPort);
            Radio = new SerialPort();
            CellSat = new SerialPort();
            // If this is skipped, CLI stays null: TryOpenCLI then reports a configuration message
            // and cliReady stays false for the whole run.
            if (serialEnabled && !string.IsNullOrEmpty(serialPortName))
            {
                CLI = new CLIModule(serialPortName);
            }

            RadioCommPort = radioPortName;
            CellSatCommPort = cellPortName;
            CLIPort = serialPortName;

            RadioInfo.OnRadioReset += RadioInfo_OnRadioReset;
            RadioInfo.OnBasicConnectedChanged += RadioInfo_OnBasicConnectedChanged;
            RadioInfo.PropertyChanged += RadioInfo_PropertyChanged;

            Radio.BaudRate = RADIO_BAUD;
            Radio.DataReceived += Radio_DataReceived;
            // The handler is registered both directly and through MonoSerialAdapter.Attach; either
            // way, it only copies bytes into radioIncoming under that list's lock.
            MonoSerialAdapter.Attach(Radio, Radio_DataReceived);

            CellSat.BaudRate = CELLSAT_BAUD;
            CellSat.DataReceived += CellSat_DataReceived;
            MonoSerialAdapter.Attach(CellSat, CellSat_DataReceived);

            CellSatInfo.OnPropertyChanged += CellSatInfo_OnPropertyChanged;
            CellSatInfo.OnSpaceTimeChange += CellSatInfo_OnSpaceTimeChange;

            // Two connection-change handlers are attached: this one refreshes CommStatus and
            // DeviceCommModes in ClientData, and the one two lines down logs the new state.
            TCP.OnConnectionChanged += TCP_OnConnectionChanged1;
            TCP.OnDataReceived += TCPOnDataReceived;
            TCP.OnConnectionChanged += TCP_OnConnectionChanged;
            TCP.OnError += TCP_OnError;
            TCP.OnLog += TCP_OnLog;

            if (CLI != null)
            {
                CLI.OnDataReceived += CLI_OnDataReceived;
                CLI.OnError += CLI_OnError;
            }

            // Thread.Start may be called only once, so calling Start a second time throws
            // ThreadStateException.
            sendThread = new Thread(Loop) { IsBackground = true };

            // The connection is attempted here only when TCP is enabled; afterwards the loop reads
            // TCP.State on every pass to judge presence and readiness.
            if (InternetEnabled) TCP.TryConnect();
        }

        #endregion

        #region Instance Methods


        /// <summary>
        /// Polled from CheckTiming every two seconds while RadioInfo.IsBusy is false.
        /// </summary>
        private void RequestBasicRadioProperties()
        {
            RequestRadioCommand(RADIO_COMMAND_MAC);
        }

        private void RequestRadioReset()
        {
            RequestRadioCommand(RADIO_COMMAND_RESET);
        }

        /// <summary>
        /// Builds the five-byte radio command frame: 0xCC, length, command, FF FF. Tracing ptr: it
        /// ends at 5, so buf[1] = 5, which equals MIN_RADIO_PACKET_LENGTH. isRealData is false, so
        /// the write leaves RadioInfo.TimeLastDataSent alone, but it still marks the radio busy.
        /// </summary>
        private void RequestRadioCommand(byte command)
        {
            byte[] buf = new byte[32];
            int ptr = 0;
            buf[ptr++] = 0xCC;
            ptr++; //length
            buf[ptr++] = command;
            buf[ptr++] = 0xff;
            buf[ptr++] = 0xff;
            buf[1] = (byte)ptr;

            SafeWrite(Radio, TransportType.Radio, buf, ptr, false, false);
        }

        /// <summary>
        /// Asks the cell/sat device for its status with a six-byte frame whose size byte is 6 and
        /// last byte 0xff. Because flush is false, SafeWrite appends the bytes to cellOutputBuffer;
        /// Loop writes them right after this call within the same ClearToSend branch.
        /// </summary>
        private void GetCellSatStatus()
        {
            byte[] buf = new byte[6];
            buf[0] = 0x06;
            buf[5] = 0xff;
            SafeWrite(CellSat, TransportType.CellSat, buf, buf.Length, false, false);
            // Kept so ReadCellIncoming can pass the round trip to CellSatInfo.UpdateResponseTime
            // when the status reply arrives.
            timeRequestedCellSatStatus = DateTimeOffset.UtcNow;
            // WaitOnACK stops further cell/sat flushes; Loop returns the state to ClearToSend once
            // 1500 ms have passed since CellSatInfo.LastAck.
            CellSatInfo.CommState = CellSatCommState.WaitOnACK;

        }

        /// <summary>
        /// Builds the 31-byte DDP flags payload: the bytes of dd.Flags in BitConverter order, then
        /// dd.CRCs, one zero byte, then the 12-byte UID. The parts must not exceed 31 bytes. For
        /// example, 2 flag bytes + 16 CRCs + 1 + 12 fill it exactly and match what
        /// ParseFormatSupport reads after the 9-byte header: flags at 9, CRCs from 11, version at
        /// 27, UID from 28.
        /// </summary>
        private byte[] DDPFlagsPayload(DynamicData dd)
        {
            byte[] ret = new byte[31];
            byte[] flag_bytes = BitConverter.GetBytes(dd.Flags);
            byte[] crcs = dd.CRCs;
            byte zero = 0x00;
            byte[] uid = UID;
            Buffer.BlockCopy(flag_bytes, 0, ret, 0, flag_bytes.Length);
            Buffer.BlockCopy(crcs, 0, ret, flag_bytes.Length, crcs.Length);
            ret[flag_bytes.Length + crcs.Length] = zero;
            Buffer.BlockCopy(uid, 0, ret, flag_bytes.Length + crcs.Length + 1, uid.Length); 
            return ret;
        }


        /// <summary>
        /// Renders a stop command for one transport. Radio frame: 0x64, total length, 8, 22,
        /// command, UnitID, destination, sequence, payload, FF FF. Its length byte counts the whole
        /// frame, so a stop is 10 bytes and buf[1] = 10. Cell/sat and TCP frames drop the radio
        /// prefix and footer and add the channel: size, UnitID, destination, Channel, sequence,
        /// command, payload, so this one is 6 bytes. For CLI, CLIModule builds its own frame from
        /// the fields. The other Message builders follow the same pattern and differ only in
        /// command byte and payload.
        /// </summary>
        private void MessageStop(TransportType transport, byte destinationID, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            // Radio frames are written straight to the port, cell/sat frames are buffered by
            // SafeWrite until the loop flushes, and TCP frames go through TCP.Send with the packet
            // passed as state.
            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_STOP;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                // The length byte is filled in only after the footer, so it counts all ten bytes
                // including FF FF.
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_STOP;
                ptr++;

                // The size byte equals the full frame length, 6 here; GetIncomingTCPMessages and
                // GetIncomingCellSatMessages read the same first byte and reject anything under 6.
                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state);
                    return;
                }
            }

            // The CLI branch is reached only from SendCLI, whose caller has already checked that
            // CLI is non-null and its port open.
            if(transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_STOP, null);

        }

        /// <summary>
        /// Asks a pump which dynamic-data slots it has configured. Incoming
        /// COMMAND_DDP_FLAG_RESPONSE frames are parsed by ParseFormatSupport, which records support
        /// flags, CRCs, protocol version and UID.
        /// </summary>
        private void MessageRequestFormatSupport(TransportType transport, byte destinationID, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_DDP_FLAG_REQUEST;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_DDP_FLAG_REQUEST;
                ptr++;


                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state);
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_DDP_FLAG_REQUEST, null);


        }

        /// <summary>
        /// Same framing as MessageStop, but with COMMAND_IDLE. Send uses it for both single-pump
        /// and all-pump idle packets; the only difference between them is packet.Destination.
        /// </summary>
        private void MessageIdle(TransportType transport, byte destinationID, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_IDLE;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_IDLE;
                ptr++;

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state);
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_IDLE, null);


        }

        /// <summary>
        /// Same framing as MessageStop, with COMMAND_START and no payload.
        /// </summary>
        private void MessageStart(TransportType transport, byte destinationID, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_START;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_START;
                ptr++;

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state);
                    return;
                }
            }

            if(transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_START, null);

        }

        /// <summary>
        /// Opens Radio on RadioCommPort. message is written only on failure, so callers pass an
        /// initialised string, as CheckTiming does with string.Empty.
        /// </summary>
        public bool TryOpenRadio(ref string message)
        {
            return TryOpenSerial(Radio, RadioCommPort, ref message);
        }

        public bool TryOpenCellSat(ref string message)
        {
            return TryOpenSerial(CellSat, CellSatCommPort, ref message);
        }

        /// <summary>
        /// Fails with a fixed message when CLI was never created; otherwise CLIModule opens the
        /// port and fills message itself.
        /// </summary>
        public bool TryOpenCLI(ref string message)
        {
            if (CLI == null)
            {
                message = "Port is not properly configured.";
                return false;
            }
            else
            {
               return CLI.TryOpen(CLIPort, ref message);
            }
        }

        /// <summary>
        /// Returns false for a null port without touching message. Returns true for a port that is
        /// already open, without renaming it. Otherwise it sets the name and opens the port, and
        /// any exception becomes false with the exception's text in message.
        /// </summary>
        private bool TryOpenSerial(SerialPort port, string portName, ref string message)
        {
            bool success = false;
            if (port == null)
            {
                success = false;
            }
            else if (!port.IsOpen)
            {
                try
                {
                    port.PortName = portName;
                    port.Open();
                    success = true;
                }
                catch(Exception e)
                {
                    message = e.Message;
                }
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// The command byte is the command type's byte plus the slot number: type byte B with slot
        /// 3 sends B + 3. Receivers match it with IsDynamicDataCommand, and the ParseDynamic
        /// methods recover the slot as the command modulo 16. An optional payload follows the
        /// sequence byte. The 256-byte buffer leaves room for 246 payload bytes on radio (8 header
        /// and 2 footer bytes) and 250 on cell/sat and TCP.
        /// </summary>
        private void MessageDDCommand(TransportType transport, byte destinationID, DynamicDataCommandType command, DynamicDataPackageType slot, byte sqID, BaseOutgoingPacket state, byte[] payload)
        {
            byte[] buf = new byte[256];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = (byte)((byte)command + (byte)slot);
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;

                // A null payload gives a frame with a header only; RequestDDCommand passes null,
                // while RespondDDCommand and client-data replies pass data.
                if (payload != null)
                {
                    Buffer.BlockCopy(payload, 0, buf, ptr, payload.Length);
                    ptr += payload.Length;
                }

                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;

                buf[ptr] = (byte)((byte)command + (byte)slot);
                ptr++;

                if (payload != null)
                {
                    Buffer.BlockCopy(payload, 0, buf, ptr, payload.Length);
                    ptr += payload.Length;
                }

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state);
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, (byte)((byte)command + (byte)slot), payload);


        }

        /// <summary>
        /// Sends a DDPFlagsPayload under COMMAND_DDP_FLAG_RESPONSE, the command ParseFormatSupport
        /// handles on receipt. Other units therefore get this tablet's slot support, CRCs and UID
        /// in the layout that parser reads.
        /// </summary>
        private void MessageDDPFlags(TransportType transport, byte destinationID, byte sqID, BaseOutgoingPacket state, byte[] payload)
        {
            byte[] buf = new byte[256];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_DDP_FLAG_RESPONSE;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;

                if (payload != null)
                {
                    Buffer.BlockCopy(payload, 0, buf, ptr, payload.Length);
                    ptr += payload.Length;
                }

                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_DDP_FLAG_RESPONSE;
                ptr++;

                if (payload != null)
                {
                    Buffer.BlockCopy(payload, 0, buf, ptr, payload.Length);
                    ptr += payload.Length;
                }

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_DDP_FLAG_RESPONSE, payload);


        }

        /// <summary>
        /// BC_Interop.ParseExtendedCommand returns a chunk whose first byte counts the chunk
        /// including itself; bytes 1 through chunk[0] - 1 form the extended payload. For chunk[0] =
        /// 5, the payload is the four bytes chunk[1] to chunk[4]. chunk[0] must be at least 1 for
        /// the array size to be valid.
        /// </summary>
        private void MessageExtCommand(TransportType transport, byte destinationID, string command, byte sqID, BaseOutgoingPacket state)
        {
            byte[] chunk = BC_Interop.ParseExtendedCommand(command);
            byte[] extended = new byte[chunk[0] - 1];
            Buffer.BlockCopy(chunk, 1, extended, 0, extended.Length);

            byte[] buf = new byte[256];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_EXTENDED;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                Buffer.BlockCopy(extended, 0, buf, ptr, extended.Length);
                ptr += (byte)extended.Length;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_EXTENDED;
                ptr++;
                Buffer.BlockCopy(extended, 0, buf, ptr, extended.Length);
                ptr += (byte)extended.Length;
                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }
            
            if(transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_EXTENDED, extended);

        }

        /// <summary>
        /// ASCII encoding turns any character outside 7-bit ASCII into '?'. The 255-byte buffer
        /// holds up to 245 text bytes on radio (8 header, 2 footer) and 249 on cell/sat and TCP.
        /// </summary>
        private void MessageSendText(TransportType transport, byte destinationID, string message, byte sqID, BaseOutgoingPacket state)
        {
            byte[] array = Encoding.ASCII.GetBytes(message);

            byte[] buf = new byte[255];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_SENDTEXT;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                Buffer.BlockCopy(array, 0, buf, ptr, array.Length);
                ptr += (byte)array.Length;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_SENDTEXT;
                ptr++;
                Buffer.BlockCopy(array, 0, buf, ptr, array.Length);
                ptr += (byte)array.Length;
                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_SENDTEXT, array);

        }

        /// <summary>
        /// RequestRefresh falls back to this general refresh when a pump has neither multi-slot
        /// support nor values in slot DD_0.
        /// </summary>
        private void MessageRefresh(TransportType transport, byte destinationID, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_REFRESHDATA;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_REFRESHDATA;
                ptr++;

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_REFRESHDATA, null);
                
        }

        /// <summary>
        /// Carries a 16-bit slot bitmask, low byte first. RequestRefresh builds the mask: slots 0
        /// and 3 with values give 0x0009, sent as 09 00. The radio frame is 12 bytes and the
        /// cell/sat and TCP frame 8.
        /// </summary>
        private void MessageMultiPacket(TransportType transport, byte destinationID, ushort requestFlags, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_REQUEST_MULTI_PACKETS; 
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = (byte)(requestFlags & 0xff);
                ptr++;
                buf[ptr] = (byte)(requestFlags >> 8);
                
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_REQUEST_MULTI_PACKETS;
                ptr++;
                buf[ptr] = (byte)(requestFlags & 0xff);
                ptr++;
                buf[ptr] = (byte)(requestFlags >> 8);
                ptr++;
                

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {

                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_REQUEST_MULTI_PACKETS, new byte[] { (byte)(requestFlags & 0xff), (byte)(requestFlags >> 8) });

        }

        /// <summary>
        /// Same bitmask layout as MessageMultiPacket, but with COMMAND_REQUEST_MULTI_FORMATS;
        /// DoFormatRetrievalActions sets one bit for each slot whose format is still needed.
        /// </summary>
        private void MessageMultiFormats(TransportType transport, byte destinationID, ushort requestFlags, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_REQUEST_MULTI_FORMATS;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = (byte)(requestFlags & 0xff);
                ptr++;
                buf[ptr] = (byte)(requestFlags >> 8);

                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_REQUEST_MULTI_FORMATS;
                ptr++;
                buf[ptr] = (byte)(requestFlags & 0xff);
                ptr++;
                buf[ptr] = (byte)(requestFlags >> 8);
                ptr++;



                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_REQUEST_MULTI_FORMATS, new byte[] { (byte)(requestFlags & 0xff), (byte)(requestFlags >> 8) });

        }

        /// <summary>
        /// Writes the current port names and TCP state through OnLogItem; a null PortName is logged
        /// as &lt;null&gt;.
        /// </summary>
        public void LogCurrentConnections()
        {
            if (Radio != null) Log("Radio serial port: {0}", Radio.PortName ?? "<null>");
            if (CellSat != null) Log("Cell/Sat serial port: {0}", CellSat.PortName ?? "<null>");
            if (TCP != null) Log("TCP Connection state: {0}", TCP.State);
        }

        /// <summary>
        /// Cell/sat bytes accumulate here between flushes. SafeWrite appends to it, and Loop writes
        /// the whole list in one call and clears it when the modem is ClearToSend.
        /// </summary>
        List<byte> cellOutputBuffer = new List<byte>();
        /// <summary>
        /// Radio frames are written to the port at once. Cell/sat frames are appended to
        /// cellOutputBuffer unless flush is set, so everything queued in a pass leaves in one
        /// write. TCP and CLI never come here. A null or closed port logs and drops the frame.
        /// Real-data writes stamp TimeLastDataSent, and any radio write sets IsBusy, which blocks
        /// further radio sends until a 0xCC or 0x63 reply clears it or CheckTiming releases it
        /// after two seconds.
        /// </summary>
        private void SafeWrite(SerialPort port, TransportType transport, byte[] buffer, int length, bool flush = false, bool isRealData = true)
        {
            if (port == null || !port.IsOpen)
            {
                if (transport == TransportType.CellSat)
                {
                    Log("Error: cellsat COM port not open");

                }
                else if (transport == TransportType.Radio)
                {
                    Log("Error: radio COM port not open");
                }
                return;
            }

            try
            {

                // Only the first length bytes are copied, since callers pass buffers larger than
                // the frame they built.
                if (transport == TransportType.CellSat && !flush)
                {
                    byte[] temp = new byte[length];
                    Buffer.BlockCopy(buffer, 0, temp, 0, length);
                    cellOutputBuffer.AddRange(temp);
                }
                else if ((transport == TransportType.Radio) || (transport == TransportType.CellSat && flush))
                {
                    port.Write(buffer, 0, length);
                }

                if (transport == TransportType.CellSat)
                {
                    if (isRealData)
                    {
                        CellSatInfo.TimeLastDataSent = DateTimeOffset.UtcNow;
                    }
                }
                else if (transport == TransportType.Radio)
                {
                    if (isRealData)
                    {
                        RadioInfo.TimeLastDataSent = DateTimeOffset.UtcNow;
                    }
                    // IsBusy is set only after a successful write; an exception skips it, so a
                    // failed write does not block the radio.
                    RadioInfo.IsBusy = true;
                }

            }
            catch (System.IO.IOException exc)
            {
                Log("Comm port write error: {0}", exc.Message);
            }
            catch (Exception exc)
            {
                Log("Error: {0}", exc.Message);
            }

        }

        private void MessageSetSpeed(TransportType transport, byte destinationID, int speed, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;


            // The speed is sent as one byte in steps of 25: 1800 / 25 = 72, and 1810 also
            // truncates to 72. Speeds of 6400 or more overflow the byte cast; for example 6400 /
            // 25 = 256 becomes 0.
            byte newRange = (byte)(speed / 25);

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_SETRPM;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = newRange;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_SETRPM;
                ptr++;
                buf[ptr] = newRange;
                ptr++;

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_SETRPM, new byte[] { newRange });

        }

        /// <summary>
        /// Sends a one-byte period argument after the sequence byte, on every transport including
        /// CLI.
        /// </summary>
        private void MessageKillPower(TransportType transport, byte destinationID, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            byte exPeriod = 30; //hardcoded

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_KILLPOWER;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = exPeriod;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_KILLPOWER;
                ptr++;
                buf[ptr] = exPeriod;
                ptr++;

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {

                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_KILLPOWER, new byte[] { exPeriod });

        }


        /// <summary>
        /// valveData is copied byte by byte after the sequence byte. With the 32-byte buffer it may
        /// hold at most 22 bytes on radio (8 header, 2 footer) and 26 on cell/sat and TCP; the data
        /// comes from Pump.EncodedValveData.
        /// </summary>
        private void MessageSetValves(TransportType transport, byte destinationID, byte[] valveData, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_SETVALVES;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;

                for (int i = 0; i < valveData.Length; i++)
                {
                    buf[ptr] = valveData[i];
                    ptr++;
                }

                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_SETVALVES;
                ptr++;

                for (int i = 0; i < valveData.Length; i++)
                {
                    buf[ptr] = valveData[i];
                    ptr++;
                }

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_SETVALVES, valveData);


        }

        /// <summary>
        /// Same layout as MessageSetValves, but with a 128-byte buffer, so the payload may be up to
        /// 118 bytes on radio and 122 on cell/sat and TCP.
        /// </summary>
        private void MessageSetExtendedOutput(TransportType transport, byte destinationID, byte[] payload, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[128];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_SET_EXTENDED_OUTPUT;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;

                for (int i = 0; i < payload.Length; i++)
                {
                    buf[ptr] = payload[i];
                    ptr++;
                }

                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_SET_EXTENDED_OUTPUT;
                ptr++;

                for (int i = 0; i < payload.Length; i++)
                {
                    buf[ptr] = payload[i];
                    ptr++;
                }

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_SET_EXTENDED_OUTPUT, payload);


        }
        /// <summary>
        /// The wire carries max before min, while RequestCruiseUpdate takes min first;
        /// OutgoingCruisePacket keeps both values by name, so the order in this method sets the
        /// wire layout.
        /// </summary>
        private void MessageSetCruise(TransportType transport, byte destinationID, byte max, byte min, byte sqID, BaseOutgoingPacket state)
        {
            byte[] buf = new byte[32];
            int ptr = 0;

            if (transport == TransportType.Radio)
            {

                buf[ptr] = 0x64;
                ptr++; //Radio only
                ptr++; //Size - we'll populate this later
                buf[ptr] = 8;
                ptr++;
                buf[ptr] = 22;
                ptr++;
                buf[ptr] = COMMAND_SETCRUISE;
                ptr++;
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = max;
                ptr++;
                buf[ptr] = min;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[ptr] = 255;
                ptr++;
                buf[1] = (byte)ptr;

                SafeWrite(Radio, TransportType.Radio, buf, ptr, false, true);
                return;
            }

            else if (transport == TransportType.CellSat || transport == TransportType.TCP)
            {
                ptr = 0;
                ptr++; // Size - we'll populate this later
                buf[ptr] = UnitID;
                ptr++;
                buf[ptr] = destinationID;
                ptr++;
                buf[ptr] = Channel;
                ptr++;
                buf[ptr] = sqID;
                ptr++;
                buf[ptr] = COMMAND_SETCRUISE;
                ptr++;
                buf[ptr] = max;
                ptr++;
                buf[ptr] = min;
                ptr++;

                buf[0] = (byte)ptr;

                if (transport == TransportType.CellSat)
                {
                    SafeWrite(CellSat, TransportType.CellSat, buf, ptr, false, true);
                    return;
                }

                if (transport == TransportType.TCP)
                {
                    TCP.Send(buf, ptr, state); 
                    return;
                }
            }

            if (transport == TransportType.CLI) CLI.Send(UnitID, destinationID, Channel, sqID, COMMAND_SETCRUISE, new byte[] { max, min });

        }

        /// <summary>
        /// Writes a 69-byte configuration frame to the radio: the name at 3 to 10, the DES key from
        /// 11, the channel mapping at 19 with the channel's bitwise complement at 20 (channel 5
        /// gives 0xFA), the redial MAC from 22 and FF FF at 67 and 68. It marks the radio
        /// configured and not yet responsive before writing, and clears NeedsConfigure afterwards,
        /// so CheckTiming does not repeat it until RadioInfo_OnRadioReset sets NeedsConfigure
        /// again.
        /// </summary>
        public void MessageSetupRadio()
        {
            byte[] buf = new byte[128];

            buf[0] = 0xCC;
            buf[1] = 0x45;
            buf[2] = 0x05;
            buf[19] = BC_Interop.ChannelFromSystemID(Channel);
            buf[20] = (byte)(~Channel);
            buf[21] = 0x00;



            buf[25] = 0x01;




            byte[] deskeyFormatted = FormatDESKeyForRadioSettings();
            // DESKEY_DEFAULT.Length bytes are copied starting at index 11; byte 18 is written
            // after this copy, so its value holds even if the key reaches that far.
            Array.Copy(deskeyFormatted, 0, buf, 11, BC_Interop.DESKEY_DEFAULT.Length);

            Array.Copy(REDIAL_MAC_CURRENT, 0, buf, 22, REDIAL_MAC_CURRENT.Length);

            //make sure always using BC2 packets
            buf[18] = 0x01;

            byte[] nameFormatted = BC_Interop.FormatRadioNameForRadioSettings(RadioName, UnitID);
            // Only the first eight bytes of the formatted name are used, filling indexes 3 through
            // 10.
            Array.Copy(nameFormatted, 0, buf, 3, 8);

            buf[67] = 0xff;
            buf[68] = 0xff;

            // These flags and the later NeedsConfigure = false are set whether or not SafeWrite
            // actually reaches an open port.
            RadioInfo.IsConfigured = true;
            RadioInfo.IsRadioResponsive = false;

            Log("Attempting to configure radio...");
            Log("Setting radio name: 0x{0}", ByteHelper.ToHexString(nameFormatted));
            Log("Setting radio DES key: 0x{0}", ByteHelper.ToHexString(deskeyFormatted));
            Log("DES key in BC1 compatible mode: {0}", BC1Compatible);

            // Only the first 69 of the 128 buffer bytes are sent, ending with the FF FF at 67 and
            // 68.
            SafeWrite(Radio, TransportType.Radio, buf, 69, false, true); 

            RadioInfo.NeedsConfigure = false;
        }

        /// <summary>
        /// Starts from a zeroed array as long as DESKEY_DEFAULT, copies the first four default
        /// bytes, then three bytes of BC1DESKey into positions 4 to 6; any later positions stay
        /// zero. In BC1-compatible mode every byte is bitwise inverted, so 0x00 becomes 0xFF and
        /// 0x0F becomes 0xF0.
        /// </summary>
        private byte[] FormatDESKeyForRadioSettings()
        {
            byte[] deskey = new byte[BC_Interop.DESKEY_DEFAULT.Length];
            Array.Copy(BC_Interop.DESKEY_DEFAULT, 0, deskey, 0, 4);
            Array.Copy((byte[])BC1DESKey, 0, deskey, 4, 3);
            if (BC1Compatible)
            {
                for (int i = 0; i < deskey.Length; i++)
                {
                    deskey[i] = (byte)~deskey[i];
                }
            }

            return deskey;
        }

        #region Event Handlers

        /// <summary>
        /// Copies the modem's raw position into ClientData, where DoClientDataSending can pick it
        /// up for broadcast.
        /// </summary>
        private void CellSatInfo_OnSpaceTimeChange(object sender, SpaceTimeChangedEventArgs e)
        {
            ClientData.Set(DataTypes.Latitude, CellSatInfo.RawLatitude());
            ClientData.Set(DataTypes.Longitude, CellSatInfo.RawLongitude());
        }

        /// <summary>
        /// Any change in the radio's basic connection recomputes both published status bytes, since
        /// each includes radio bits.
        /// </summary>
        private void RadioInfo_OnBasicConnectedChanged(object sender, BasicConnectionChangedEventArgs e)
        {
            ClientData.Set(DataTypes.CommStatus, ComputeCommStatus());
            ClientData.Set(DataTypes.DeviceCommModes, ComputeCommModes());
        }

        private void RadioInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ClientData.Set(DataTypes.CommStatus, ComputeCommStatus());
            ClientData.Set(DataTypes.DeviceCommModes, ComputeCommModes());
        }

        private void TCP_OnConnectionChanged1(object sender, TCPConnectionChangeEventArgs e)
        {
            ClientData.Set(DataTypes.CommStatus, ComputeCommStatus());
            ClientData.Set(DataTypes.DeviceCommModes, ComputeCommModes());
        }

        /// <summary>
        /// Bit 0x80 is always set; 0x40 is added only when TCP is connected and the radio link is
        /// OK, giving 0xC0. The null checks matter during construction, when this runs before TCP
        /// and RadioInfo exist.
        /// </summary>
        private byte ComputeCommModes()
        {
            byte modes = 0;
            modes |= 0x80;
            if (TCP != null && RadioInfo != null && TCP.State == TCPConnectionState.Connected && RadioInfo.BasicConnectionStatus == PhysicalConnectionQuality.OK)
            {
                modes |= 0x40;
            }
            return modes;
        }

        /// <summary>
        /// Packs link health into one byte: 0x01 cell/sat OK, 0x02 cell/sat with GPS fix, 0x04
        /// radio OK, 0x10 radio with recent data, 0x20 active satellite with signal 39 to 41, 0x40
        /// home or roaming cell with signal at most 31 and both server and APN connected, 0x80 TCP
        /// connected. 0x08 is never set. Example: cell/sat OK with a fix, radio OK without recent
        /// data and TCP connected give 0x01 | 0x02 | 0x04 | 0x80 = 0x87.
        /// </summary>
        private byte ComputeCommStatus()
        {
            byte status = 0;
            bool cellSatOK = CellSatInfo.BasicConnectionStatus == PhysicalConnectionQuality.OK;
            bool radioOK = RadioInfo.BasicConnectionStatus == PhysicalConnectionQuality.OK;

            if (cellSatOK) status |= 0x01;
            if (cellSatOK && CellSatInfo.HasGPSFix) status |= 0x02;
            if (radioOK) status |= 0x04;
            if (radioOK && RadioInfo.SeenRecentData) status |= 0x10;
            // Both signal bounds are inclusive, so only the values 39, 40 and 41 set 0x20.
            if (cellSatOK && CellSatInfo.SatelliteStatus == Satellite_State.Active && CellSatInfo.SatelliteSignalStrength >= 39 && CellSatInfo.SatelliteSignalStrength <= 41)
            {
                status |= 0x20;
            }
            if (cellSatOK && (CellSatInfo.CellStatus == Cell_State.Home || CellSatInfo.CellStatus == Cell_State.Roaming)
                && CellSatInfo.CellSignalStrength <= 31 && CellSatInfo.IsCellServerConnected && CellSatInfo.IsAPNConnected)
            {
                status |= 0x40;
            }
            if (TCP.State == TCPConnectionState.Connected) status |= 0x80;

            return status;
        }

        private void CLI_OnError(object sender, CLIErrorEventArgs e)
        {
            Log("CLI Error: {0}", e.Exception);
        }

        private void TCP_OnLog(object sender, TCPLogEventArgs e)
        {
            Log("TCP: {0}", e.Message);
        }

        private void TCP_OnError(object sender, TCPErrorEventArgs e)
        {
            Log("TCP Error: {0}", e.Exception);
        }

        private void TCP_OnConnectionChanged(object sender, TCPConnectionChangeEventArgs e)
        {
            Log("TCP: {0}", e.State);
        }

        /// <summary>
        /// Only flags reconfiguration; CheckTiming runs MessageSetupRadio on a later pass once the
        /// radio is no longer busy.
        /// </summary>
        private void RadioInfo_OnRadioReset(object sender, RadioResetEventArgs e)
        {
            RadioInfo.NeedsConfigure = true;
        }

        /// <summary>
        /// Pushes the SkyWave ID to TCP and refreshes CommStatus. DeviceCommModes is left alone,
        /// because it depends only on TCP and radio state.
        /// </summary>
        private void CellSatInfo_OnPropertyChanged(object sender, CellSatPropertyChangedEventArgs e)
        {
            if (TCP != null) TCP.SetSkyWaveID(e.SkywaveID);
            ClientData.Set(DataTypes.CommStatus, ComputeCommStatus());
        }

        /// <summary>
        /// Re-parses the last raw reply stored for the slot with the new format, so values appear
        /// without waiting for another reply. A parse with no format problem raises
        /// OnPumpDataSaveRequested.
        /// </summary>
        private void DynamicDataFormatChanged(object sender, DynamicDataFormatChangedEventArgs e)
        {
            bool possibleFormatProblem = false;
            ParseDynamicReplyValues(e.Info.Pump, e.Info.ID, ref possibleFormatProblem);
            if (!possibleFormatProblem)
            {
                OnPumpDataSaveRequested?.Invoke(this, new System.EventArgs());
            }
        }

        #endregion

        #region Public Requests

        /// <summary>
        /// Wires the Pump back-reference and format-change notifications for every dynamic-data
        /// slot of enabled pumps only, then stores the collection, which turns on the loop's pump
        /// work. Pumps that are disabled at this moment are not hooked; DoFormatRetrievalActions
        /// fills a missing back-reference itself and logs it.
        /// </summary>
        public void Subscribe(PumpCollection pumpCollection)
        {
            foreach (Pump pump in pumpCollection.Pumps)
            {
                if (!pump.Enabled) continue;
                foreach (KeyValuePair<DynamicDataPackageType, DynamicDataInfo> entry in pump.DynamicData)
                {
                    entry.Value.Pump = pump;
                    entry.Value.OnFormatChanged += DynamicDataFormatChanged;
                }
            }
            this.pumpCollection = pumpCollection;
        }

        /// <summary>
        /// The only way packets enter the system; the ConcurrentQueue lets any thread enqueue while
        /// the loop drains it at its next pass.
        /// </summary>
        private void Queue(BaseOutgoingPacket packet)
        {
            outgoing.Enqueue(packet);
        }

        /// <summary>
        /// Starts the loop thread. Packets queued before this stay in the ConcurrentQueue and are
        /// picked up on the first pass.
        /// </summary>
        public void Start()
        {
            sendThread.Start();
        }

        /// <summary>
        /// Each Request method only builds a packet object and queues it. Sequence numbers, framing
        /// and transport choice happen later in DoSendingActions, and onSent travels with the
        /// packet.
        /// </summary>
        public void RequestEngineStop(byte pumpID, Action onSent)
        {
            Queue(new OutgoingStopPacket(pumpID, onSent));
        }

        public void RequestEngineAllStop(Action onSent)
        {
            Queue(new OutgoingAllStopPacket(onSent));
        }

        public void RequestEngineIdle(Pump pump, Action onSent)
        {
            Queue(new OutgoingIdlePacket(pump, onSent));
        }

        public void RequestFormatSupport(Pump pump)
        {
            Queue(new OutgoingFormatSupportRequestPacket(pump.ID));
        }

        public void RequestEngineAllIdle(Action onSent)
        {
            Queue(new OutgoingAllIdlePacket(onSent));
        }

        public void RequestSpeedUpdate(Pump pump, int commandedRPM, Action onSent)
        {
            Queue(new OutgoingSpeedPacket(pump, commandedRPM, onSent));
        }

        public void RequestCruiseUpdate(Pump pump, byte pressureMin, byte pressureMax, Action onSent)
        {
            Queue(new OutgoingCruisePacket(pump, pressureMin, pressureMax, onSent));
        }

        /// <summary>
        /// Chooses the narrowest request the pump understands. With multi-data support and known
        /// formats, it requests every slot holding any value in one bitmask and stamps each slot's
        /// request time. Without that, it sends a single DD_0 request if that slot has values, and
        /// otherwise the general refresh command. A mask that ends up 0 queues nothing, so onSent
        /// is then never called.
        /// </summary>
        public void RequestRefresh(Pump pump, Action onSent)
        {
            DynamicDataPackageType basicSlot = DynamicDataPackageType.DD_0;
            // Stamped before any branch, so it changes even when the multi-slot branch finds no
            // slot to request.
            pump.TimeLastRequestedData = DateTimeOffset.Now;

            if (pump.DynamicData != null && pump.Supports(Pump.Features.MultiDataRequest) && pump.DynamicData.FormatCount > 0)
            {
                ushort requestFlags = 0;
                foreach (DynamicDataPackageType slot in Enum.GetValues(typeof(DynamicDataPackageType)))
                {
                    if (pump.DynamicData[slot].AnyValue)
                    {
                        pump.TimeLastRequested[slot] = DateTimeOffset.Now;
                        // Bit n stands for slot n; slot 3 sets 0x0008.
                        requestFlags |= (ushort)(1 << (int)slot);
                    }
                }
                if (requestFlags != 0)
                {
                    Queue(new OutgoingRequestMultiPacket(pump.ID, requestFlags, onSent));
                }
            }
            else if (pump.DynamicData != null && pump.DynamicData.ContainsKey(basicSlot) && pump.DynamicData[basicSlot].AnyValue)
            {
                pump.TimeLastRequested[basicSlot] = DateTimeOffset.Now;
                Queue(new OutgoingDDCommandPacket(pump.ID, DynamicDataCommandType.Request, basicSlot, onSent, null));
            }
            else
            {
                Queue(new OutgoingRequestUpdatePacket(pump.ID, onSent));
            }
        }

        /// <summary>
        /// Requests the slot containing dp. It returns false when the pump, the point or the
        /// dynamic data is missing, when no slot supports the type, or when every point in the slot
        /// is already flagged for update. The callback flags the collected points as
        /// UpdateRequested when the packet is first sent, and ParseDynamicReplyValues clears the
        /// flag when a reply arrives.
        /// </summary>
        public bool RequestPacket(Pump pump, DataPoint dp)
        {
            if (pump == null || dp == null || pump.DynamicData == null) return false;

            DynamicDataPackageType slot;
            if (pump.DynamicData.HasSupportFor(dp.ID, out slot))
            {
                List<DataPoint> dataPoints = new List<DataPoint>();
                foreach (DataTypes type in pump.DynamicData[slot].Format)
                {
                    if (type != DataTypes.None && pump.Data.ContainsKey(type))
                    {
                        DataPoint point = pump.Data[type];
                        // A point that is the same object as dp is included even if it is already
                        // flagged, so an explicit request is never swallowed by an earlier pending
                        // one.
                        if (!point.UpdateRequested || ReferenceEquals(point, dp))
                        {
                            dataPoints.Add(point);
                        }
                    }
                }

                if (dataPoints.Count > 0)
                {
                    pump.TimeLastRequestedData = DateTimeOffset.Now;
                    pump.TimeLastRequested[slot] = DateTimeOffset.Now;
                    Queue(new OutgoingDDCommandPacket(pump.ID, DynamicDataCommandType.Request, slot, () => dataPoints.ForEach(x => x.UpdateRequested = true), null));
                    return true;
                }
            }
            return false;
        }

        public void RequestStart(byte pumpID, Action onSent)
        {
            Queue(new OutgoingStartPacket(pumpID, onSent));
        }

        public void RequestKillPower(byte pumpID)
        {
            Queue(new OutgoingKillPowerPacket(pumpID));
        }

        /// <summary>
        /// The valve data is encoded when the request is made, so a later valve change needs a new
        /// request. Send calls Pump.SyncValves when the packet is first submitted.
        /// </summary>
        public void RequestSetValves(byte pumpID, Pump pump, Valve immediateSendValve)
        {
            Queue(new OutgoingValvePacket(pumpID, pump.EncodedValveData(immediateSendValve), pump, immediateSendValve));
        }

        public void RequestExtendedOutput(byte pumpID, Pump pump, Valve immediateSendValve)
        {
            Queue(new OutgoingExtendedOutputPacket(pumpID, pump.EncodedExtendedOutputData(immediateSendValve), pump, immediateSendValve));
        }

        public void RequestText(byte pumpID, string message)
        {
            Queue(new OutgoingTextPacket(pumpID, message));
        }

        public void RequestExtCommand(byte pumpID, string command)
        {
            Queue(new OutgoingExtendedCommandPacket(pumpID, command));
        }

        public void RequestDDCommand(byte pumpID, DynamicDataCommandType command, DynamicDataPackageType slot, Action callback = null)
        {
            Queue(new OutgoingDDCommandPacket(pumpID, command, slot, callback, null));
        }

        public void RespondDDCommand(byte pumpID, DynamicDataCommandType command, DynamicDataPackageType slot, byte[] payload, Action callback = null)
        {
            Queue(new OutgoingDDCommandPacket(pumpID, command, slot, callback, payload));
        }

        public void RequestMultiFormatCommand(byte pumpID, ushort requestFlags, Action callback = null)
        {
            Queue(new OutgoingRequestMultiFormats(pumpID, requestFlags, callback));
        }

        #endregion

        #region Logging

        /// <summary>
        /// The LogIf overloads skip building the message when the condition is false; Send uses
        /// them so a packet is logged only while it is uncommitted.
        /// </summary>
        private void LogIf(bool condition, string value)
        {
            if (!condition) return;
            OnLogItem.Invoke(this, new LogItemEventArgs(value));
        }

        private void Log(string value)
        {
            OnLogItem.Invoke(this, new LogItemEventArgs(value));
        }

        private void LogIf(bool condition, string value, params object[] args)
        {
            if (!condition) return;
            OnLogItem.Invoke(this, new LogItemEventArgs(string.Format(value, args)));
        }

        private void Log(string value, params object[] args)
        {
            OnLogItem.Invoke(this, new LogItemEventArgs(string.Format(value, args)));
        }

        #endregion

        #region Main Loop

        /// <summary>
        /// Each pass runs in a fixed order: timers and port checks, draining and parsing received
        /// frames, cell/sat wait timeouts, transport detection, pruning, moving new packets onto
        /// the assembly line, sending, the cell/sat flush, valve resets, format retrieval every 2
        /// s, data fetching every 1 s, estimation, client data, cleanup and debug reporting.
        /// Receiving comes before sending, so replies that clear RadioInfo.IsBusy can free the
        /// radio for the same pass.
        /// </summary>
        private void Loop()
        {
            Stopwatch stopwatch = new Stopwatch();
            while (!done)
            {
                stopwatch.Reset();
                stopwatch.Start();

                bool requestCellSatStatus;
                // CheckTiming only reports that a cell/sat status request is due; the request
                // itself is made later in the pass, and only while the modem is ClearToSend.
                CheckTiming(out requestCellSatStatus);

                // All four buffers are drained under their locks first and parsed afterwards, in
                // the order TCP, radio, cell/sat, CLI, so the receive callbacks never wait on
                // parsing.
                Queue<byte[]> radioMessages = GetIncomingRadioMessages();
                Queue<byte[]> cellSatMessages = GetIncomingCellSatMessages();
                Queue<byte[]> tcpMessages = GetIncomingTCPMessages();
                Queue<byte[]> serialMessages = GetIncomingSerialMessages();

                while (tcpMessages.Count > 0) ReadTCPIncoming(tcpMessages.Dequeue());
                while (radioMessages.Count > 0) ReadRadioIncoming(radioMessages.Dequeue());
                while (cellSatMessages.Count > 0) ReadCellIncoming(cellSatMessages.Dequeue());
                while (serialMessages.Count > 0) ReadSerialIncoming(serialMessages.Dequeue());

                // Neither wait state is left until enough time has passed since
                // CellSatInfo.LastAck: 1500 ms in WaitOnACK, 500 ms in WaitOnSend.
                if (CellSatInfo.CommState == CellSatCommState.WaitOnACK && (DateTimeOffset.UtcNow - CellSatInfo.LastAck).TotalMilliseconds > 1500)
                {
                    CellSatInfo.CommState = CellSatCommState.ClearToSend;
                }
                if (CellSatInfo.CommState == CellSatCommState.WaitOnSend && (DateTimeOffset.UtcNow - CellSatInfo.LastAck).TotalMilliseconds > 500)
                {
                    CellSatInfo.CommState = CellSatCommState.ClearToSend;
                }

                // Runs after parsing, so presence reflects this pass's replies. A DDP flags
                // broadcast queued here is moved onto the line by the dequeue loop a few lines
                // down, in the same pass.
                DoTransportChangeDetection();

                bool queueChanged = false;
                // Pruning runs before new packets join the line, so it compares only packets left
                // over from earlier passes.
                if (DoPruningActions()) queueChanged = true;

                BaseOutgoingPacket packet;
                while (outgoing.TryDequeue(out packet))
                {
                    // AddFirst keeps the newest packet at First and the oldest at Last. Sending,
                    // pruning and cleanup all walk from Last, so older packets are handled first.
                    sendAssemblyLine.AddFirst(packet);
                    queueChanged = true;
                }

                if (DoSendingActions()) queueChanged = true;

                if (CellSatEnabled)
                {
                    // Read before GetCellSatStatus can append its status frame, so a flush that
                    // carries only that status request does not count as real data.
                    bool hasRealData = cellOutputBuffer.Count > 0;
                    if (CellSatInfo.CommState == CellSatCommState.ClearToSend)
                    {
                        if (requestCellSatStatus) GetCellSatStatus();
                        if (cellOutputBuffer.Count > 0)
                        {
                            // Flushed in one write and then cleared; while the modem is not
                            // ClearToSend the bytes keep accumulating across passes.
                            SafeWrite(CellSat, TransportType.CellSat, cellOutputBuffer.ToArray(), cellOutputBuffer.Count, true, hasRealData);
                            cellOutputBuffer.Clear();
                        }
                    }
                }

                DoValveResetActions();

                // Runs at most every two seconds; DoFormatRetrievalActions may push the next run
                // to four seconds out while a pump is preparing its initial data request.
                if (timeToDoFormatRetrieval < DateTimeOffset.UtcNow)
                {
                    timeToDoFormatRetrieval = DateTimeOffset.UtcNow.AddSeconds(2);
                    DoFormatRetrievalActions();
                }

                // Automatic data fetching runs at most once per second, and each run queues at
                // most one request per pump.
                if (timeToDoAutomaticDataFetching < DateTimeOffset.UtcNow)
                {
                    timeToDoAutomaticDataFetching = DateTimeOffset.UtcNow.AddSeconds(1);
                    DoDataFetchActions();
                }

                DoEstimationActions();
                DoClientDataSending();

                if (DoCleanupActions()) queueChanged = true;

                if (pumpCollection != null)
                {
                    foreach (Pump pump in pumpCollection.Pumps)
                    {
                        // A pump counts as recently heard on radio for 500 ms after ProcessMessage
                        // last stamped its radio receive time.
                        pump.RecentlySentViaRadio = (DateTimeOffset.UtcNow - pump.TimeLastReceivedRadioData).TotalMilliseconds < 500;
                    }
                }

                if (queueChanged)
                {
                    OnQueueDataChanged.Invoke(this, new QueueChangedEventArgs(QueueToDebugText(sendAssemblyLine)));
                }

                stopwatch.Stop();
                // Passes slower than 50 ms are reported on the console rather than through
                // OnLogItem.
                if (stopwatch.ElapsedMilliseconds > 50)
                {
                    Console.WriteLine("DataDaemon.Loop() duration: {0}ms", stopwatch.ElapsedMilliseconds);
                }

                // The 5 ms sleep sets the loop's pace; no timer above can fire more often than
                // once per pass.
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// On its first call it only arms a 500 ms delay, so presence is first judged at least half
        /// a second after the loop reaches this point with a pump collection. After that, each
        /// transport's first appearance latches its everSeen flag and queues one broadcast of this
        /// unit's DDP flags payload to all units; later appearances of that transport do nothing.
        /// </summary>
        private void DoTransportChangeDetection()
        {
            if (pumpCollection == null) return;

            bool ddpFlagsTriggered = false;
            if (initialTransportDetectionDelay == DateTimeOffset.MinValue)
            {
                initialTransportDetectionDelay = DateTimeOffset.UtcNow.AddMilliseconds(500);
                return;
            }
            if (DateTimeOffset.UtcNow < initialTransportDetectionDelay) return;

            bool radioPresent, cellSatPresent, tcpPresent, cliPresent;
            ComputeTransportPresence(out radioPresent, out cellSatPresent, out tcpPresent, out cliPresent);

            CheckForDDPTrigger(ref everSeenRadio, ref radioPresent, ref ddpFlagsTriggered);
            CheckForDDPTrigger(ref everSeenCellSatOrTcp, ref cellSatPresent, ref ddpFlagsTriggered);
            // Shares everSeenCellSatOrTcp with the call above, so if cell/sat appeared first, a
            // later TCP connection triggers nothing.
            CheckForDDPTrigger(ref everSeenCellSatOrTcp, ref tcpPresent, ref ddpFlagsTriggered);
            CheckForDDPTrigger(ref everSeenCLI, ref cliPresent, ref ddpFlagsTriggered);

            if (ddpFlagsTriggered)
            {
                Queue(new OutgoingDDPFlagsPacket(BROADCAST_ALL, DDPFlagsPayload(pumpCollection.ClientData), null));
                if (!emittedDDPFlagsOnce) emittedDDPFlagsOnce = true;
            }
        }

        /// <summary>
        /// The ref parameters let one helper set whichever latch it is given and the shared
        /// trigger; transportIsPresent is only read.
        /// </summary>
        private void CheckForDDPTrigger(ref bool everSeenTransport, ref bool transportIsPresent, ref bool ddpFlagsTriggered)
        {
            if (!everSeenTransport && transportIsPresent)
            {
                everSeenTransport = true;
                ddpFlagsTriggered = true;
            }
        }

        private void DoEstimationActions()
        {
            if (pumpCollection == null) return;
            foreach (Pump pump in pumpCollection.Pumps)
            {
                pump.DoEstimation();
            }
        }

        /// <summary>
        /// Each array CLIModule delivers is treated as one whole frame, so this only moves them out
        /// under the lock without any reassembly.
        /// </summary>
        private Queue<byte[]> GetIncomingSerialMessages()
        {
            Queue<byte[]> ret = new Queue<byte[]>();
            lock (serialIncoming)
            {
                while (serialIncoming.Count > 0)
                {
                    ret.Enqueue(serialIncoming.Dequeue());
                }
            }
            return ret;
        }

        /// <summary>
        /// Queues at most one automatic request per pump per call. The first choice is a cruise
        /// pressure request: auto-cruise is on, min and max pressure share a slot, the engine
        /// controller has reported neither, and the slot was last requested over 4 s ago. Otherwise
        /// it requests the first flow sum whose value is overdue. The cruise case skips the flow
        /// sums for that pump.
        /// </summary>
        private void DoDataFetchActions()
        {
            if (pumpCollection == null) return;

            int cruiseRequestInterval = 4;
            foreach (Pump pump in pumpCollection.Pumps)
            {
                DynamicDataPackageType maxSlot, minSlot;
                if (pump.AutoCruise
                    && pump.DynamicData.HasSupportFor(DataTypes.HosePressureInMax, out maxSlot)
                    && pump.DynamicData.HasSupportFor(DataTypes.HosePressureInMin, out minSlot)
                    && maxSlot == minSlot
                    && !pump.PressureMaxReportedByEC.HasValue
                    && !pump.PressureMinReportedByEC.HasValue
                    && (DateTimeOffset.Now - pump.TimeLastRequested[maxSlot]).TotalSeconds > cruiseRequestInterval)
                {
                    pump.TimeLastRequested[maxSlot] = DateTimeOffset.Now;
                    Queue(new OutgoingDDCommandPacket(pump.ID, DynamicDataCommandType.Request, maxSlot, null, null));
                    continue;
                }

                DynamicDataPackageType slot;
                // The first flow sum that needs fetching wins, and its slot comes back through the
                // shared out variable.
                if (FlowSumFetchRequired(pump, DataTypes.FlowSum, out slot)
                    || FlowSumFetchRequired(pump, DataTypes.FlowSumAux1, out slot)
                    || FlowSumFetchRequired(pump, DataTypes.FlowSumAux2, out slot)
                    || FlowSumFetchRequired(pump, DataTypes.FlowSumAux3, out slot)
                    || FlowSumFetchRequired(pump, DataTypes.FlowSumAux4, out slot))
                {
                    pump.TimeLastRequested[slot] = DateTimeOffset.Now;
                    Queue(new OutgoingDDCommandPacket(pump.ID, DynamicDataCommandType.Request, slot, null, null));
                }
            }
        }

        /// <summary>
        /// True only when the pump tracks the value, extrapolation is active, a slot supports it,
        /// and both the slot's last request and the value's timestamp are more than 300 s old. A
        /// value never received, with ValueTime at MinValue, is not fetched here. slot is DD_0
        /// whenever the check fails before HasSupportFor assigns it.
        /// </summary>
        private bool FlowSumFetchRequired(Pump p, DataTypes flowSum, out DynamicDataPackageType slot)
        {
            slot = DynamicDataPackageType.DD_0;
            if (p.Data.ContainsKey(flowSum) && p.Data[flowSum].ExtrapolationActive && p.DynamicData.HasSupportFor(flowSum, out slot))
            {
                if ((DateTimeOffset.Now - p.TimeLastRequested[slot]).TotalSeconds > FLOW_SUM_REQUEST_PERIOD && p.Data[flowSum].ValueTime != DateTimeOffset.MinValue)
                {
                    return (DateTimeOffset.Now - p.Data[flowSum].ValueTime).TotalSeconds > FLOW_SUM_REQUEST_PERIOD;
                }
            }
            return false;
        }

        private void DoValveResetActions()
        {
            if (pumpCollection == null) return;
            pumpCollection.Pumps.ForEach(x => x.TryResetValves());
        }

        /// <summary>
        /// Drives dynamic-data format discovery for each enabled pump and derives a UI progress
        /// state. It re-asks for format support every 300 s while the device reports DDP support
        /// but formats are unknown. Slots stale against the reported CRC are re-requested, and
        /// slots holding a format the device calls unconfigured are reset. Needed formats are then
        /// requested, as one bitmask packet when the pump supports multi-format requests or one
        /// GetFormat per slot otherwise. Finally it starts the initial data refresh and passes the
        /// resulting state to UpdateProgress.
        /// </summary>
        private void DoFormatRetrievalActions()
        {
            if (pumpCollection == null) return;
            if (!AutoFormatRetrieval) return;

            for (int index = 0; index < pumpCollection.Pumps.Count; index++)
            {
                // Declared inside the loop body, so each pump's callback below captures its own
                // requestFlags and pump rather than values from a later iteration.
                ushort requestFlags;
                DynamicData.UserInterfaceState uiState = DynamicData.UserInterfaceState.Inactive;
                Pump pump = pumpCollection.Pumps[index];
                if (!pump.Enabled) continue;

                if (pump.DynamicData.DeviceReportsDDPSupport && pump.DynamicData.FormatsAreUnknown)
                {
                    uiState = DynamicData.UserInterfaceState.RequestingFormatSupport;
                    if ((DateTimeOffset.UtcNow - pump.DynamicData.TimeLastRequestedFormatSupport).TotalSeconds > 300)
                    {
                        pump.DynamicData.TimeLastRequestedFormatSupport = DateTimeOffset.UtcNow;
                        RequestFormatSupport(pump);
                    }
                }

                bool multiFormat = pump.Supports(Pump.Features.MultiFormatRequest);
                requestFlags = 0;
                for (int slotIndex = 0; slotIndex < DynamicData.NUM_DYNAMIC_DATA_PACKET_TYPES; slotIndex++)
                {
                    DynamicDataPackageType slot = (DynamicDataPackageType)slotIndex;
                    DynamicDataInfo info = pump.DynamicData[slot];
                    if (info.Pump == null)
                    {
                        info.Pump = pump;
                        Console.WriteLine("Pump {0} had a null DynamicDataInfo in slot {1}.", pump.NameAndID, slot);
                    }

                    // Stale means the device reports the slot as configured but no format is held
                    // or CRCMatch fails; unexpected means a format is held for a slot the device
                    // reports as not configured.
                    bool formatStale = info.SupportLevel == DynamicDataInfo.Support.Configured && (!info.HasFormat || !info.CRCMatch());
                    bool formatUnexpected = info.SupportLevel == DynamicDataInfo.Support.NotConfigured && info.HasFormat;
                    if (formatStale)
                    {
                        info.RequestFormat();
                    }
                    else if (formatUnexpected)
                    {
                        pump.DynamicData.Reset(slot);
                    }

                    // A slot is requested only while no slot of this pump awaits a response, so
                    // formats are fetched one round at a time.
                    if (info.State == DynamicDataInfo.RequestState.FormatNeeded && !pump.DynamicData.AnyAwaitingResponse)
                    {
                        uiState = DynamicData.UserInterfaceState.RequestingFormats;
                        if (multiFormat)
                        {
                            requestFlags |= (ushort)(1 << slotIndex);
                        }
                        else
                        {
                            // Without multi-format support, each needed slot gets its own
                            // GetFormat packet and is marked as sent immediately, before the
                            // packet leaves the assembly line.
                            RequestDDCommand(pump.ID, DynamicDataCommandType.GetFormat, slot, null);
                            info.NotifyFormatSent();
                        }
                    }
                    else if (info.State == DynamicDataInfo.RequestState.AwaitingResponse)
                    {
                        uiState = DynamicData.UserInterfaceState.RequestingFormats;
                    }
                }

                if (multiFormat && requestFlags != 0)
                {
                    // For the bitmask packet, NotifyFormatSent for each set bit is deferred to the
                    // callback handed to the packet.
                    RequestMultiFormatCommand(pump.ID, requestFlags, () =>
                    {
                        for (int s = 0; s < DynamicData.NUM_DYNAMIC_DATA_PACKET_TYPES; s++)
                        {
                            if ((requestFlags & (1 << s)) != 0)
                            {
                                pump.DynamicData[(DynamicDataPackageType)s].NotifyFormatSent();
                            }
                        }
                    });
                }

                if (pump.DynamicData.UIState == DynamicData.UserInterfaceState.PreparingToRequestInitialData)
                {
                    // The refresh's onSent callback moves progress to AwaitingInitialDataResponse;
                    // ParseDynamicReplyValues later moves it to ReceivedInitialDataResponse when a
                    // slot carrying engine status and RPM arrives.
                    RequestRefresh(pump, () => pump.DynamicData.UpdateProgress(DynamicData.UserInterfaceState.AwaitingInitialDataResponse, pump));
                    uiState = DynamicData.UserInterfaceState.RequestingInitialData;
                }

                if (pump.DynamicData.UIState == DynamicData.UserInterfaceState.RequestingInitialData || pump.DynamicData.UIState == DynamicData.UserInterfaceState.AwaitingInitialDataResponse)
                {
                    uiState = pump.DynamicData.UIState;
                }

                if (pump.DynamicData.UIState == DynamicData.UserInterfaceState.ReceivedInitialDataResponse)
                {
                    // Once the initial reply has been seen, the progress state falls back to
                    // Inactive.
                    uiState = DynamicData.UserInterfaceState.Inactive;
                }

                pump.DynamicData.UpdateProgress(uiState, pump);

                if (pump.DynamicData.UIState == DynamicData.UserInterfaceState.PreparingToRequestInitialData)
                {
                    // Pushes the next retrieval pass four seconds out while the pump is still
                    // preparing, overriding the two-second spacing set in Loop.
                    timeToDoFormatRetrieval = DateTimeOffset.UtcNow.AddSeconds(4);
                }
            }
        }

        /// <summary>
        /// Each check has its own due time and reschedules itself when it fires. Port reopen
        /// attempts run every 2 s, radio expiry checks every 0.5 s, radio status polling every 2 s
        /// while the radio is not busy, cell/sat expiry checks every CellSatCheckStatusInterval
        /// seconds, and a cell/sat status request is flagged every 1.5 s. It also releases a radio
        /// busy flag held for more than 2 s and runs radio setup when needed.
        /// </summary>
        private void CheckTiming(out bool requestCellSatStatus)
        {
            requestCellSatStatus = false;

            // A reopen is tried only while the port is closed, and the next attempt is scheduled
            // before trying, so a failing port is retried every two seconds rather than every
            // pass.
            if (CellSatEnabled && DateTimeOffset.UtcNow > timeToCheckCellSatCommPort && CellSat != null && !CellSat.IsOpen)
            {
                string message = string.Empty;
                timeToCheckCellSatCommPort = DateTimeOffset.UtcNow.AddSeconds(2);
                if (!TryOpenCellSat(ref message))
                {
                    Log("Unable to reconnect cell-sat comm port: " + message);
                }
                else
                {
                    Log("Cell-sat comm port re-established.");
                }
            }

            if (RadioEnabled && DateTimeOffset.UtcNow > timeToCheckRadioCommPort && Radio != null && !Radio.IsOpen)
            {
                string message = string.Empty;
                timeToCheckRadioCommPort = DateTimeOffset.UtcNow.AddSeconds(2);
                if (!TryOpenRadio(ref message))
                {
                    Log("Unable to reconnect radio comm port: " + message);
                }
                else
                {
                    Log("Radio comm port re-established.");
                }
            }

            if (RadioEnabled && DateTimeOffset.UtcNow > timeToCheckRadioStatus)
            {
                timeToCheckRadioStatus = DateTimeOffset.UtcNow.AddSeconds(0.5);
                RadioInfo.CheckForConnectionExpiry();
            }

            // Polling waits for an idle radio, and the write itself sets IsBusy, so a new poll
            // cannot go out until the radio replies or the busy flag times out.
            if (RadioEnabled && DateTimeOffset.UtcNow > timeToRequestRadioStatus && !RadioInfo.IsBusy)
            {
                timeToRequestRadioStatus = DateTimeOffset.UtcNow.AddSeconds(2);
                RequestBasicRadioProperties();
            }

            if (CellSatEnabled && DateTimeOffset.UtcNow > timeToCheckCellSatStatus)
            {
                timeToCheckCellSatStatus = DateTimeOffset.UtcNow.AddSeconds(CellSatCheckStatusInterval);
                CellSatInfo.CheckForConnectionExpiry();
            }

            if (CellSatEnabled && DateTimeOffset.UtcNow > timeToRequestCellSatStatus)
            {
                timeToRequestCellSatStatus = DateTimeOffset.UtcNow.AddSeconds(1.5);
                requestCellSatStatus = true;
            }

            // The busy flag is released 2 s after TimeLastTalkedToRadio even without a reply, so a
            // lost reply cannot block radio sending for good.
            if (RadioEnabled && RadioInfo.IsBusy && (DateTimeOffset.UtcNow - RadioInfo.TimeLastTalkedToRadio).TotalSeconds > 2)
            {
                RadioInfo.IsBusy = false;
            }

            // A responsive radio that has not been configured is flagged here, and the next check
            // runs the setup within the same call.
            if (RadioEnabled && RadioInfo.IsRadioResponsive && !RadioInfo.IsConfigured && !RadioInfo.IsBusy)
            {
                RadioInfo.NeedsConfigure = true;
            }

            if (RadioEnabled && RadioInfo.NeedsConfigure && !RadioInfo.IsBusy)
            {
                MessageSetupRadio();
            }
        }

        /// <summary>
        /// Removes newer, uncommitted packets that report themselves Equivalent to an older one.
        /// The outer walk starts at the oldest packet (Last) and compares it with the packets in
        /// front of it toward First; matches are removed and the older packet is kept, so a
        /// repeated request is not sent twice. With fewer than two packets there is nothing to
        /// compare.
        /// </summary>
        private bool DoPruningActions()
        {
            bool changed = false;
            if (sendAssemblyLine.Count < 2) return changed;

            LinkedListNode<BaseOutgoingPacket> node = sendAssemblyLine.Last;
            while (node != null)
            {
                LinkedListNode<BaseOutgoingPacket> candidate = node.Previous;
                while (candidate != null)
                {
                    if (!candidate.Value.Committed && candidate.Value.Equivalent(node.Value))
                    {
                        // The neighbour is saved before Remove, because LinkedList.Remove detaches
                        // the node and clears its links.
                        LinkedListNode<BaseOutgoingPacket> previous = candidate.Previous;
                        sendAssemblyLine.Remove(candidate);
                        Console.WriteLine(string.Format("Removed staged packet {0}: duplicate.", candidate.Value));
                        changed = true;
                        candidate = previous;
                    }
                    else
                    {
                        candidate = candidate.Previous;
                    }
                }

                if (node.Previous != sendAssemblyLine.First && node != sendAssemblyLine.First)
                {
                    node = node.Previous;
                }
                else
                {
                    node = null;
                }
            }
            return changed;
        }

        /// <summary>
        /// Cycles the radio port and then the cell/sat port, each in its own try, so a failure on
        /// one does not stop the other. timeToSetupRadio is stamped only after the radio reopens.
        /// </summary>
        private void ResetTransport()
        {
            try
            {
                Radio.Close();
                Radio.PortName = RadioCommPort;
                Radio.Open();
                timeToSetupRadio = DateTimeOffset.UtcNow;
            }
            catch (UnauthorizedAccessException exc)
            {
                Log("Unable to cycle radio serial port: {0}", exc.Message);
            }
            catch (System.IO.IOException exc)
            {
                Log("Unable to cycle radio serial port: {0}", exc.Message);
            }
            catch (Exception exc)
            {
                Log("Unable to cycle radio serial port: {0}", exc.Message);
            }

            try
            {
                CellSat.Close();
                CellSat.PortName = CellSatCommPort;
                CellSat.Open();
            }
            catch (UnauthorizedAccessException exc)
            {
                Log("Unable to cycle cell/sat serial port: {0}", exc.Message);
            }
            catch (System.IO.IOException exc)
            {
                Log("Unable to close cell/sat serial port: {0}", exc.Message);
            }
            catch (Exception exc)
            {
                Log("Unable to close cell/sat serial port: {0}", exc.Message);
            }
        }

        /// <summary>
        /// Drops packets that are Completed for the currently enabled transports and finished more
        /// than 5 s ago, and any packet that reports TimedOut. For example, a packet completed 3 s
        /// ago stays on the line; at 6 s it goes.
        /// </summary>
        private bool DoCleanupActions()
        {
            bool changed = false;
            if (sendAssemblyLine.Count == 0) return changed;

            LinkedListNode<BaseOutgoingPacket> node = sendAssemblyLine.Last;
            while (node != null)
            {
                BaseOutgoingPacket packet = node.Value;
                double secondsSinceCompleted = (DateTimeOffset.UtcNow - packet.TimeCompleted).TotalSeconds;
                if ((packet.Completed(RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled) && secondsSinceCompleted > TIME_RETAIN_COMPLETED_PACKETS) || packet.TimedOut)
                {
                    LinkedListNode<BaseOutgoingPacket> previous = node.Previous;
                    sendAssemblyLine.Remove(node);
                    node = previous;
                    changed = true;
                }
                else
                {
                    node = node.Previous;
                }
            }
            return changed;
        }

        /// <summary>
        /// Renders one line per packet: sequence number (only once committed), this unit's ID,
        /// destination, R/S/T submission marks and the type name. Example: "  7   1-&gt;12  R-T
        /// OutgoingStopPacket" is a committed packet with sequence 7 from unit 1 to 12, sent on
        /// radio and TCP.
        /// </summary>
        private string QueueToDebugText(LinkedList<BaseOutgoingPacket> queue)
        {
            StringBuilder sb = new StringBuilder();
            foreach (BaseOutgoingPacket packet in queue)
            {
                sb.AppendFormat("{3,3} {5,3}->{4,-3} {0}{1}{6} {2}\r\n",
                    packet.SubmittedOnRadio ? "R" : "-",
                    packet.SubmittedOnCellSat ? "S" : "-",
                    packet.GetType().Name,
                    packet.Committed ? packet.GetSequenceNumber().ToString() : "",
                    packet.Destination,
                    UnitID,
                    packet.SubmittedOnTCP ? "T" : "-");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Broadcasts this unit's client data only after the first DDP flags broadcast, only when
        /// nothing on the assembly line is pending, and only if some transport is ready. It scans
        /// slots in order, and at the first slot whose format holds a dirty value it renders and
        /// queues that whole slot as a Reply to all units, then returns, so at most one slot is
        /// queued per pass.
        /// </summary>
        private void DoClientDataSending()
        {
            // pumpCollection is non-null past this point, because emittedDDPFlagsOnce is set only
            // by DoTransportChangeDetection, which returns early without a collection.
            if (!emittedDDPFlagsOnce) return;
            if (IsPendingOutgoingPackets()) return;

            bool radioCableOK, radioReady, cellSatReady, tcpReady, cliReady;
            ComputeTransportReadiness(out radioCableOK, out radioReady, out cellSatReady, out tcpReady, out cliReady);
            if (!radioReady && !cellSatReady && !tcpReady && !cliReady) return;

            for (int slotIndex = 0; slotIndex < DynamicData.NUM_DYNAMIC_DATA_PACKET_TYPES; slotIndex++)
            {
                DynamicDataPackageType slot = (DynamicDataPackageType)slotIndex;
                DynamicDataInfo info = pumpCollection.ClientData[slot];
                if (!info.AnyValue) continue;

                for (int i = 0; i < DynamicData.MAX_DYNAMIC_DATA_PER_PACKET; i++)
                {
                    DataTypes type = info.Format[i];
                    if (type != DataTypes.None && ClientData.IsDirty(type))
                    {
                        byte[] payload = pumpCollection.ClientData.RenderSlot(slot, ClientData);
                        RespondDDCommand(BROADCAST_ALL, DynamicDataCommandType.Reply, slot, payload, null);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// True when any packet on the line would survive DoCleanupActions, that is, it has not
        /// timed out and has not been completed for more than 5 s. So a packet completed two
        /// seconds ago still counts as pending.
        /// </summary>
        private bool IsPendingOutgoingPackets()
        {
            if (sendAssemblyLine.Count == 0) return false;

            for (LinkedListNode<BaseOutgoingPacket> node = sendAssemblyLine.Last; node != null; node = node.Previous)
            {
                BaseOutgoingPacket packet = node.Value;
                double secondsSinceCompleted = (DateTimeOffset.UtcNow - packet.TimeCompleted).TotalSeconds;
                bool retained = packet.Completed(RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled) && secondsSinceCompleted > TIME_RETAIN_COMPLETED_PACKETS;
                if (!retained && !packet.TimedOut) return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the line from oldest to newest and submits each packet on every ready transport it
        /// has not used yet. Radio readiness is checked again for each packet, because a radio
        /// write sets IsBusy and later packets then wait for a later pass. An uncommitted packet
        /// draws a sequence number from its destination's counter before being sent. Radio-init
        /// packets go out on radio only and never draw a number here. Packets still incomplete
        /// after 60 s are marked for deletion.
        /// </summary>
        private bool DoSendingActions()
        {
            bool changed = false;
            if (sendAssemblyLine.Count == 0) return changed;

            bool radioCableOK, radioReady, cellSatReady, tcpReady, cliReady;
            // The radioReady computed here is overwritten for each packet below; the other
            // readiness values stay fixed for the whole walk.
            ComputeTransportReadiness(out radioCableOK, out radioReady, out cellSatReady, out tcpReady, out cliReady);

            for (LinkedListNode<BaseOutgoingPacket> node = sendAssemblyLine.Last; node != null; node = node.Previous)
            {
                BaseOutgoingPacket packet = node.Value;

                radioReady = radioCableOK && RadioIntervalOK();
                if (radioReady && !packet.SubmittedOnRadio)
                {
                    if (!packet.Committed && !packet.RadioInit)
                    {
                        packet.SetSequenceNumber(GetNextSequenceNumber(packet.Destination));
                    }
                    SendRadio(packet);
                    changed = true;
                }

                if (tcpReady && !packet.SubmittedOnTCP && !packet.RadioInit)
                {
                    if (!packet.Committed)
                    {
                        packet.SetSequenceNumber(GetNextSequenceNumber(packet.Destination));
                    }
                    SendTCP(packet);
                    changed = true;
                }

                // Cell/sat is used only for packets not already submitted on TCP, so a packet does
                // not go out on both paid links.
                if (!packet.SubmittedOnTCP && cellSatReady && !packet.SubmittedOnCellSat && !packet.RadioInit)
                {
                    if (!packet.Committed)
                    {
                        packet.SetSequenceNumber(GetNextSequenceNumber(packet.Destination));
                    }
                    SendCellSat(packet);
                    changed = true;
                }

                if (cliReady && !packet.SubmittedOnCLI && !packet.RadioInit)
                {
                    if (!packet.Committed)
                    {
                        packet.SetSequenceNumber(GetNextSequenceNumber(packet.Destination));
                    }
                    SendCLI(packet);
                    changed = true;
                }

                // A packet neither timed out nor complete after 60 s on the line is marked for
                // deletion.
                if (!packet.TimedOut && !packet.Completed(RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled) && packet.Age.TotalSeconds > 60)
                {
                    packet.MarkForDeletion();
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Presence ignores modem busyness and queued messages; it is used only to detect a
        /// transport's first appearance. Cell/sat counts as present when the cable is OK and either
        /// the cell link (home or roaming with server and APN connected) or an active satellite is
        /// available.
        /// </summary>
        private void ComputeTransportPresence(out bool isRadioPresent, out bool isCellSatPresent, out bool isTcpPresent, out bool isCliPresent)
        {
            bool cellSatCableOK = CellSatInfo.BasicConnectionStatus == PhysicalConnectionQuality.OK;
            bool cellPresent = cellSatCableOK && ComputeCellPresence();
            bool satPresent = cellSatCableOK && ComputeSatPresence();

            isRadioPresent = RadioInfo.BasicConnectionStatus == PhysicalConnectionQuality.OK;
            isCellSatPresent = satPresent || cellPresent;
            isTcpPresent = TCP.State == TCPConnectionState.Connected;
            isCliPresent = CLI != null && CLI.State == CLIModule.CLIConnectionState.PortOpen;
        }

        /// <summary>
        /// Stricter than presence. Cell/sat also needs ClearToSend and an empty modem message
        /// queue, and radio needs to be not busy. radioCableOK is returned separately so
        /// DoSendingActions can recheck busyness for each packet.
        /// </summary>
        private void ComputeTransportReadiness(out bool radioCableOK, out bool radioReady, out bool cellSatReady, out bool tcpReady, out bool cliReady)
        {
            bool cellSatCableOK = CellSatInfo.BasicConnectionStatus == PhysicalConnectionQuality.OK && CellSatInfo.CommState == CellSatCommState.ClearToSend;
            bool cellReady = ComputeCellReadiness(cellSatCableOK);
            bool satReady = ComputeSatReadiness(cellSatCableOK);

            radioCableOK = RadioInfo.BasicConnectionStatus == PhysicalConnectionQuality.OK;
            radioReady = radioCableOK && RadioIntervalOK();
            cellSatReady = satReady || cellReady;
            tcpReady = TCP.State == TCPConnectionState.Connected;
            cliReady = CLI != null && CLI.State == CLIModule.CLIConnectionState.PortOpen;
        }

        private bool ComputeSatReadiness(bool cellSatCableOK)
        {
            return cellSatCableOK && ComputeSatPresence() && CellSatInfo.MessageQueueCount == 0;
        }

        private bool ComputeCellReadiness(bool cellSatCableOK)
        {
            return cellSatCableOK && ComputeCellPresence() && CellSatInfo.MessageQueueCount == 0;
        }

        private bool ComputeCellPresence()
        {
            return (CellSatInfo.CellStatus == Cell_State.Home || CellSatInfo.CellStatus == Cell_State.Roaming)
                && CellSatInfo.IsCellServerConnected
                && CellSatInfo.IsAPNConnected;
        }

        private bool ComputeSatPresence()
        {
            return CellSatInfo.SatelliteStatus == Satellite_State.Active;
        }

        /// <summary>
        /// Radio sending is gated only on the busy flag, which radio writes set and radio replies
        /// or the two-second timeout clear.
        /// </summary>
        private bool RadioIntervalOK()
        {
            return !RadioInfo.IsBusy;
        }

        private void SendTCP(BaseOutgoingPacket packet)
        {
            Send(packet, TransportType.TCP);
        }

        private void SendCellSat(BaseOutgoingPacket packet)
        {
            Send(packet, TransportType.CellSat);
        }

        private void SendRadio(BaseOutgoingPacket packet)
        {
            Send(packet, TransportType.Radio);
        }

        private void SendCLI(BaseOutgoingPacket packet)
        {
            Send(packet, TransportType.CLI);
        }

        /// <summary>
        /// Dispatches on the packet's runtime type to the matching builder, then calls UpdateState
        /// with this transport's flag. Speed and cruise events, valve sync, logging and DD
        /// callbacks run only while the packet is not yet Committed. A packet of any other type is
        /// neither sent nor updated.
        /// </summary>
        private void Send(BaseOutgoingPacket packet, TransportType transport)
        {
            SendFlags flags = SendFlags.None;
            if (transport == TransportType.Radio) flags = SendFlags.SubmittedOnRadio;
            else if (transport == TransportType.CellSat) flags = SendFlags.SubmittedOnCellSat;
            else if (transport == TransportType.TCP) flags = SendFlags.SubmittedOnTCP;
            else if (transport == TransportType.CLI) flags = SendFlags.SubmittedOnCLI;

            if (packet is OutgoingSpeedPacket)
            {
                OutgoingSpeedPacket speedPacket = (OutgoingSpeedPacket)packet;
                MessageSetSpeed(transport, packet.Destination, speedPacket.CommandedRPM, packet.GetSequenceNumber(), packet);
                if (!packet.Committed) OnCommandedSpeedChanged.Invoke(speedPacket.Pump, Convert.ToString(speedPacket.CommandedRPM));
                LogIf(!packet.Committed, "Commanded speed on pump {0} changed to {1}", speedPacket.Pump.Name, speedPacket.CommandedRPM);
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingCruisePacket)
            {
                OutgoingCruisePacket cruisePacket = (OutgoingCruisePacket)packet;
                MessageSetCruise(transport, packet.Destination, cruisePacket.PressureMax, cruisePacket.PressureMin, packet.GetSequenceNumber(), packet);
                if (!packet.Committed)
                {
                    OnCommandedCruiseChanged.Invoke(cruisePacket.Pump, cruisePacket.PressureMax, cruisePacket.PressureMin);
                    // Cruise also reports the commanded speed as the text CRUISE, so speed
                    // listeners see the mode change.
                    OnCommandedSpeedChanged.Invoke(cruisePacket.Pump, "CRUISE");
                }
                LogIf(!packet.Committed, "Cruising pump {0} from Min:{1} to Max:{2}", cruisePacket.Pump.Name, cruisePacket.PressureMin, cruisePacket.PressureMax);
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingIdlePacket)
            {
                OutgoingIdlePacket idlePacket = (OutgoingIdlePacket)packet;
                MessageIdle(transport, packet.Destination, packet.GetSequenceNumber(), packet);
                if (!packet.Committed) OnCommandedSpeedChanged.Invoke(idlePacket.Pump, "Idle");
                LogIf(!packet.Committed, "Idling pump {0}", packet.Destination);
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingFormatSupportRequestPacket)
            {
                MessageRequestFormatSupport(transport, packet.Destination, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Requesting format support for pump {0}", packet.Destination);
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingAllIdlePacket)
            {
                MessageIdle(transport, packet.Destination, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Idle All");
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingStopPacket)
            {
                MessageStop(transport, packet.Destination, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Stopping pump {0}", packet.Destination);
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingAllStopPacket)
            {
                MessageStop(transport, packet.Destination, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Stopping All");
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingKillPowerPacket)
            {
                MessageKillPower(transport, packet.Destination, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Killing power to pump {0}", packet.Destination);
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingStartPacket)
            {
                MessageStart(transport, packet.Destination, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Starting pump {0}", packet.Destination);
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingRequestUpdatePacket)
            {
                MessageRefresh(transport, packet.Destination, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Requesting refresh from pump {0} SEQ {1}", packet.Destination, packet.GetSequenceNumber());
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingRequestMultiPacket)
            {
                OutgoingRequestMultiPacket multiPacket = (OutgoingRequestMultiPacket)packet;
                MessageMultiPacket(transport, packet.Destination, multiPacket.RequestFlags, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Requesting {0} from pump {1} SEQ {2}", packet.ToString(), packet.Destination, packet.GetSequenceNumber());
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingRequestMultiFormats)
            {
                OutgoingRequestMultiFormats multiFormats = (OutgoingRequestMultiFormats)packet;
                MessageMultiFormats(transport, packet.Destination, multiFormats.RequestFlags, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Requesting {0} from pump {1} SEQ {2}", packet.ToString(), packet.Destination, packet.GetSequenceNumber());
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingValvePacket)
            {
                OutgoingValvePacket valvePacket = (OutgoingValvePacket)packet;
                MessageSetValves(transport, packet.Destination, valvePacket.Data, packet.GetSequenceNumber(), packet);
                // Valves are synced on the pump only on the uncommitted submission, so listeners
                // see the requested state as soon as it first leaves.
                if (!packet.Committed) valvePacket.Pump.SyncValves(valvePacket.ImmediateActionValve);
                LogIf(!packet.Committed, "Setting valves on pump '{0}': {1}", valvePacket.Pump.Name, valvePacket.ToString());
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingExtendedOutputPacket)
            {
                OutgoingExtendedOutputPacket outputPacket = (OutgoingExtendedOutputPacket)packet;
                MessageSetExtendedOutput(transport, packet.Destination, outputPacket.Data, packet.GetSequenceNumber(), packet);
                if (!packet.Committed) outputPacket.Pump.SyncValves(outputPacket.ImmediateActionValve);
                LogIf(!packet.Committed, "Setting extended output on pump '{0}': {1}", outputPacket.Pump.Name, outputPacket.ToString());
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingTextPacket)
            {
                OutgoingTextPacket textPacket = (OutgoingTextPacket)packet;
                MessageSendText(transport, packet.Destination, textPacket.Message, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Sending text message '{1}' to '{0}'", packet.Destination, textPacket.Message);
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                return;
            }

            if (packet is OutgoingDDCommandPacket)
            {
                OutgoingDDCommandPacket ddPacket = (OutgoingDDCommandPacket)packet;
                MessageDDCommand(transport, packet.Destination, ddPacket.CommandType, ddPacket.Slot, packet.GetSequenceNumber(), packet, ddPacket.Payload);
                // Committed is read before UpdateState, so the callback fires on each submission
                // that found the packet uncommitted, not after it.
                bool wasCommitted = packet.Committed;
                LogIf(!packet.Committed, "Sending Data Packet '{1}' to '{0}'", packet.Destination, ddPacket.ToString());
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                if (!wasCommitted) ddPacket.Callback?.Invoke();
            }
            else if (packet is OutgoingDDPFlagsPacket)
            {
                OutgoingDDPFlagsPacket flagsPacket = (OutgoingDDPFlagsPacket)packet;
                MessageDDPFlags(transport, packet.Destination, packet.GetSequenceNumber(), packet, flagsPacket.Payload);
                bool wasCommitted = packet.Committed;
                LogIf(!packet.Committed, "Sending '{1}' to '{0}'", packet.Destination, flagsPacket.ToString());
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
                if (!wasCommitted) flagsPacket.Callback?.Invoke();
            }
            else if (packet is OutgoingExtendedCommandPacket)
            {
                OutgoingExtendedCommandPacket extPacket = (OutgoingExtendedCommandPacket)packet;
                MessageExtCommand(transport, packet.Destination, extPacket.Command, packet.GetSequenceNumber(), packet);
                LogIf(!packet.Committed, "Sending '{1}' to '{0}'", packet.Destination, extPacket.ToString());
                packet.UpdateState(flags, RadioEnabled, CellSatEnabled, InternetEnabled, CLIEnabled);
            }
        }

        #endregion

        #region Incoming Data

        /// <summary>
        /// Runs on the serial port's event thread. It drains every available byte into
        /// radioIncoming under its lock and leaves framing to the loop; errors are logged, and any
        /// unread bytes stay in the port.
        /// </summary>
        private void Radio_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort port = (SerialPort)sender;
                if (!port.IsOpen) return;

                while (port.BytesToRead != 0)
                {
                    int count = port.BytesToRead;
                    byte[] data = new byte[count];
                    port.Read(data, 0, count);
                    lock (radioIncoming)
                    {
                        radioIncoming.AddRange(data);
                    }
                }
            }
            catch (Exception exc)
            {
                Log("Error retrieving data from radio. {0}", exc.Message);
            }
        }

        /// <summary>
        /// Cuts whole frames off the front of radioIncoming using the length byte at index 1, which
        /// counts the whole frame. It stops when fewer than 2 bytes, or fewer than length bytes,
        /// remain; it clears everything if the length is below 5, and gives up after 1000
        /// iterations. Example: 64 0A followed by eight more bytes gives one 10-byte message; with
        /// only seven more, it waits for the next pass.
        /// </summary>
        private Queue<byte[]> GetIncomingRadioMessages()
        {
            Queue<byte[]> ret = new Queue<byte[]>();
            lock (radioIncoming)
            {
                int iterations = 0;
                while (true)
                {
                    iterations++;
                    if (iterations > 1000)
                    {
                        Log("Warning: infinite loop detected while reassembling radio data.");
                        radioIncoming.Clear();
                        break;
                    }

                    int available = radioIncoming.Count;
                    if (available < 2) break;

                    int length = radioIncoming[1];
                    if (length < MIN_RADIO_PACKET_LENGTH)
                    {
                        Log("Cleared radio queue: reported length less than min packet length");
                        radioIncoming.Clear();
                        break;
                    }

                    if (available < length) break;
                    // A buffer that does not start with 0xCC is first checked for an FF FF CC run
                    // inside the first frame's span. If one is found, the leading bytes are
                    // dropped and reassembly resumes on the next pass from the 0xCC.
                    if (CheckForTrunactedPacket(radioIncoming)) break;

                    byte[] message = radioIncoming.GetRange(0, length).ToArray();
                    radioIncoming.RemoveRange(0, length);
                    ret.Enqueue(message);
                }
            }
            return ret;
        }

        /// <summary>
        /// Resyncs when a 0xCC frame begins inside what the length byte claims is the current
        /// frame. Example: 64 0C xx FF FF CC … finds FF at index 3, sets start to 5, removes the
        /// first five bytes and returns true. A buffer that starts with 0xCC is never scanned.
        /// </summary>
        private bool CheckForTrunactedPacket(List<byte> data)
        {
            int start = -1;
            if (data[0] != 0xCC)
            {
                // Only a CC inside the first packet's length cuts that packet short.
                for (int i = 0; i < data.Count - 3 && i + 2 < data[1]; i++)
                {
                    // Requiring the FF FF footer right before the 0xCC keeps a stray 0xCC inside
                    // the payload from being taken as a frame start.
                    if (data[i] == 0xFF && data[i + 1] == 0xFF && data[i + 2] == 0xCC)
                    {
                        start = i + 2;
                        break;
                    }
                }

                // start is i + 2 whenever a match is found, so it is at least 2, and this test
                // simply means a match was found.
                if (start > 0)
                {
                    Log("Truncated packet.");
                    data.RemoveRange(0, start);
                }
            }
            return start > 0;
        }

        /// <summary>
        /// TCP frames carry their total length in byte 0 and are cut off whole. A length under 6,
        /// the size of a frame with only a header, discards the entire buffer. Example: a buffer
        /// starting 06 followed by five more bytes yields one 6-byte message.
        /// </summary>
        private Queue<byte[]> GetIncomingTCPMessages()
        {
            Queue<byte[]> ret = new Queue<byte[]>();
            lock (tcpIncoming)
            {
                bool finished = false;
                while (!finished)
                {
                    if (tcpIncoming.Count > 0)
                    {
                        int length = tcpIncoming[0];
                        if (length < 6)
                        {
                            tcpIncoming.Clear();
                            finished = true;
                        }

                        if (tcpIncoming.Count >= length && length >= 6)
                        {
                            byte[] message = tcpIncoming.GetRange(0, length).ToArray();
                            ret.Enqueue(message);
                            tcpIncoming.RemoveRange(0, length);
                        }
                        else
                        {
                            finished = true;
                        }
                    }
                    else
                    {
                        finished = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same framing as TCP, except for text messages (command at index 5) longer than 50 bytes:
        /// these are cut to their first 50 bytes with the length byte rewritten to 50, and
        /// everything else in the buffer after them is discarded.
        /// </summary>
        private Queue<byte[]> GetIncomingCellSatMessages()
        {
            Queue<byte[]> ret = new Queue<byte[]>();
            lock (cellSatIncoming)
            {
                bool finished = false;
                while (!finished)
                {
                    if (cellSatIncoming.Count > 0)
                    {
                        int length = cellSatIncoming[0];
                        if (length < 6)
                        {
                            cellSatIncoming.Clear();
                            finished = true;
                        }

                        if (cellSatIncoming.Count >= length && length >= 6)
                        {
                            bool truncatedText = false;
                            if (cellSatIncoming[5] == COMMAND_SENDTEXT && length > 50)
                            {
                                truncatedText = true;
                                length = 50;
                                cellSatIncoming[0] = 50;
                            }

                            byte[] message = cellSatIncoming.GetRange(0, length).ToArray();
                            ret.Enqueue(message);
                            cellSatIncoming.RemoveRange(0, length);

                            if (truncatedText)
                            {
                                cellSatIncoming.Clear();
                                finished = true;
                            }
                        }
                        else
                        {
                            finished = true;
                        }
                    }
                    else
                    {
                        finished = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Dispatches on the first byte: 0xCC frames go to RadioInfo.FromBytes, 0x63 frames are
        /// send confirmations, and 0x64 frames carry data. Both radio replies clear IsBusy, which
        /// lets the next radio write go out. A data frame gives command, sender, receiver and
        /// sequence at indexes 5 to 8 (sequence 0 for an 8-byte frame), loses its FF FF footer, and
        /// is processed with this unit's own channel before optional forwarding to TCP.
        /// </summary>
        private void ReadRadioIncoming(byte[] radioMessage)
        {
            if (radioMessage[0] == 0xCC)
            {
                RadioInfo.IsBusy = false;
                bool emptyResults = false;
                try
                {
                    RadioInfo.FromBytes(radioMessage, ref emptyResults);
                }
                catch (Exception exc)
                {
                    Log("Error parsing radio 0xCC packet: {0}", exc.ToString());
                }
            }
            else if (radioMessage[0] == 0x63)
            {
                RadioInfo.IsBusy = false;
                PongEventArgs pong = RadioInfo.PingResponseFromBytes(radioMessage);
                // A null result from PingResponseFromBytes raises no event but is still logged.
                if (pong != null) OnRadioSentConfirm.Invoke(this, pong);
                Log("CONFIRM {0}", pong);
            }
            else if (radioMessage[0] == 0x64)
            {
                if (radioMessage.Length < 8)
                {
                    Log("Rejected malformed radio data packet. Raw: {0}", ByteHelper.ToHexString(radioMessage));
                    return;
                }

                byte command = radioMessage[5];
                byte from = radioMessage[6];
                byte to = radioMessage[7];
                byte sequence = 0;
                if (radioMessage.Length > 8) sequence = radioMessage[8];

                // Only recognised commands count as radio activity for RadioInfo.DataReceived;
                // unknown data frames do not refresh the link.
                if (IsKnownCommand(command)) RadioInfo.DataReceived();

                radioMessage = StripRadioFooter(radioMessage);
                ProcessMessage(command, channel, from, to, sequence, radioMessage, TransportType.Radio);
                ForwardMessage(command, channel, from, to, sequence, radioMessage);
            }
            else
            {
                Log("Received unexpected radio data: ");
                Log(BitConverter.ToString(radioMessage).Replace("-", ""));
            }
        }

        /// <summary>
        /// Re-wraps a received message as an extended command broadcast over TCP: size, UnitID,
        /// 255, Channel, a fresh broadcast sequence, COMMAND_EXTENDED, 46, 255, the original sender
        /// and receiver, this unit's channel, the original sequence and command, then the original
        /// payload from index 9. The header is 13 bytes; a 12-byte message has 3 payload bytes, so
        /// the frame is 16 bytes and buf[0] = 16. It does nothing unless forwarding is on and TCP
        /// is connected.
        /// </summary>
        private void ForwardMessage(byte command, byte channel, byte from, byte to, byte sequence, byte[] message)
        {
            if (!ForwardRadioTraffic) return;
            if (TCP.State != TCPConnectionState.Connected) return;
            // This unit's own traffic on its own channel is never echoed back.
            if (from == UnitID && channel == Channel) return;
            if (message.Length < 9) return;

            int ptr = 0;
            byte[] buf = new byte[256];
            // Payloads over 243 bytes, which is 256 minus the 13-byte header, are dropped rather
            // than copied.
            if (message.Length - 9 > buf.Length - 13) return;
            ptr++; // Size - we'll populate this later
            buf[ptr] = UnitID;
            ptr++;
            buf[ptr] = BROADCAST_ALL;
            ptr++;
            buf[ptr] = Channel;
            ptr++;
            // Forwarded frames draw from the broadcast destination's counter, sharing it with DDP
            // flags and client-data replies.
            buf[ptr] = GetNextSequenceNumber(BROADCAST_ALL);
            ptr++;
            buf[ptr] = COMMAND_EXTENDED;
            ptr++;
            buf[ptr] = 46;
            ptr++;
            buf[ptr] = 255;
            ptr++;
            buf[ptr] = message[6];
            ptr++;
            buf[ptr] = message[7];
            ptr++;
            buf[ptr] = Channel;
            ptr++;
            buf[ptr] = message[8];
            ptr++;
            buf[ptr] = message[5];
            ptr++;
            Buffer.BlockCopy(message, 9, buf, ptr, message.Length - 9);
            ptr += (byte)message.Length - 9;
            buf[0] = (byte)ptr;

            TCP.Send(buf, ptr);
        }

        /// <summary>
        /// Removes a trailing FF FF only when the length byte agrees with the array length, then
        /// rewrites the length. Example: 12 bytes ending in FF FF with byte 1 = 12 become 10 bytes
        /// with byte 1 = 10; any mismatch returns the array unchanged.
        /// </summary>
        private byte[] StripRadioFooter(byte[] raw)
        {
            if (raw.Length <= 2) return raw;
            if (raw[raw.Length - 1] != 0xFF || raw[raw.Length - 2] != 0xFF) return raw;
            if (raw[1] != raw.Length) return raw;

            byte[] stripped = ArrayExtensions.Slice(raw, 0, raw.Length - 2);
            stripped[1] = (byte)stripped.Length;
            return stripped;
        }

        /// <summary>
        /// Recognises the fixed commands below plus the four dynamic-data ranges; ProcessMessage
        /// ignores everything else after logging it.
        /// </summary>
        private bool IsKnownCommand(byte command)
        {
            switch (command)
            {
                case COMMAND_ENGINEDATA:
                case COMMAND_SENDTEXT:
                case COMMAND_EXTENDED:
                case COMMAND_DDP_FLAG_RESPONSE:
                case COMMAND_RESPONSE_EXTENDED_OUTPUT:
                    return true;
            }

            return IsDynamicDataCommand(DynamicDataCommandType.Reply, command)
                || IsDynamicDataCommand(DynamicDataCommandType.Format, command)
                || IsDynamicDataCommand(DynamicDataCommandType.GetFormat, command)
                || IsDynamicDataCommand(DynamicDataCommandType.Request, command);
        }

        /// <summary>
        /// Stores the payload after the 9-byte header as the slot's raw data before parsing, so
        /// DynamicDataFormatChanged can re-parse it once a format arrives. A slot outside the enum
        /// is rejected. A missing or suspect format triggers RequestFormat and leaves the raw data
        /// for that later re-parse.
        /// </summary>
        private void ParseDynamicReply(Pump pump, byte[] message)
        {
            if (message.Length < 9)
            {
                Log("Error: unexpected dynamic data reply length for pump {0}. Raw: {1}", pump.NameAndID, ByteHelper.ToHexString(message));
                return;
            }

            // Modulo 16 keeps the low four bits of the command: 0x35 gives slot 5.
            int slotIndex = message[5] % 16;
            pump.DynamicData.DeviceReportsDDPSupport = true;

            if (!Enum.IsDefined(typeof(DynamicDataPackageType), slotIndex))
            {
                Log("Error: unknown dynamic data package type '{0}' for pump {1}.", slotIndex, pump.NameAndID);
                return;
            }

            DynamicDataPackageType slot = (DynamicDataPackageType)slotIndex;
            pump.DynamicData[slot].Raw = ArrayExtensions.Slice(message, 9, message.Length);

            if (!pump.DynamicData[slot].HasFormat)
            {
                Log("Error: missing dynamic data package type format '{0}' for pump {1}. Requesting up-to-date format.", slotIndex, pump.NameAndID);
                pump.DynamicData[slot].RequestFormat();
                return;
            }

            bool possibleFormatProblem = false;
            ParseDynamicReplyValues(pump, slot, ref possibleFormatProblem);
            if (possibleFormatProblem)
            {
                Log("Error: possibly faulty dynamic data package type format '{0}' for pump {1}. Requesting up-to-date format.", slotIndex, pump.NameAndID);
                pump.DynamicData[slot].RequestFormat();
                return;
            }

            if (!pump.EverSeenDynamicData) pump.EverSeenDynamicData = true;
        }

        /// <summary>
        /// Walks the slot format and reads each value from raw at a running offset: byte takes 1
        /// byte, ushort 2, int, uint and float 4, ulong 8, all in BitConverter byte order. A byte
        /// left after the last value is an invalid mask, where bit n marks value n as not
        /// meaningful. Example: two byte-sized values with raw 64 0A 02 give 100 and 10, then mask
        /// 0x02 marks the second value invalid.
        /// </summary>
        private void ParseDynamicReplyValues(Pump pump, DynamicDataPackageType slot, ref bool possibleFormatProblem)
        {
            byte[] raw = pump.DynamicData[slot].Raw;
            if (raw == null) return;

            bool wasStarting = pump.Starting;
            int offset = 0;

            List<IntermediateValue> values = new List<IntermediateValue>(DynamicData.MAX_DYNAMIC_DATA_PER_PACKET);
            for (int i = 0; i < DynamicData.MAX_DYNAMIC_DATA_PER_PACKET; i++)
            {
                values.Add(new IntermediateValue(pump.DynamicData[slot].Format[i], null, null, false));
            }

            for (int i = 0; i < DynamicData.MAX_DYNAMIC_DATA_PER_PACKET; i++)
            {
                DataTypes type = pump.DynamicData[slot].Format[i];
                Type bclType = type.GetDataType();
                // A format entry with no known data type aborts the whole parse before anything is
                // applied and flags a possible format problem, so the caller requests the format
                // again.
                if (type != DataTypes.None && bclType == null)
                {
                    Log("Error: unable to parse value #{0} in dynamic data packet {1} for pump {2}. Data type {3} unknown or meta information.", i + 1, slot, pump.NameAndID, type);
                    possibleFormatProblem = true;
                    return;
                }

                int size = 0;
                if (bclType == typeof(byte)) size = 1;
                else if (bclType == typeof(ushort)) size = 2;
                else if (bclType == typeof(uint) || bclType == typeof(int) || bclType == typeof(float)) size = 4;
                else if (bclType == typeof(ulong)) size = 8;

                object value = null;
                if (size > 0)
                {
                    // Running out of data stops the walk; later entries keep the state they were
                    // given when the list was built.
                    if (offset + size > raw.Length)
                    {
                        Log("Error: truncated data while parsing value #{0} in dynamic data packet {1} for pump {2}. Data type {3} seems to be missing.", i + 1, slot, pump.NameAndID, type);
                        break;
                    }

                    if (bclType == typeof(byte)) value = raw[offset];
                    else if (bclType == typeof(ushort)) value = BitConverter.ToUInt16(raw, offset);
                    else if (bclType == typeof(uint)) value = BitConverter.ToUInt32(raw, offset);
                    else if (bclType == typeof(int)) value = BitConverter.ToInt32(raw, offset);
                    else if (bclType == typeof(ulong)) value = BitConverter.ToUInt64(raw, offset);
                    else if (bclType == typeof(float)) value = BitConverter.ToSingle(raw, offset);
                    offset += size;
                }

                values[i].BCLType = bclType;
                values[i].Value = value;
                values[i].Valid = true;
            }

            // Anything left after the values is read as the invalid mask; when raw ends exactly at
            // the last value, every walked value stays valid.
            if (offset < raw.Length)
            {
                byte invalidFlags = raw[offset];
                for (int bit = 0; bit < 8; bit++)
                {
                    values[bit].Valid = (invalidFlags & (1 << bit)) == 0;
                }
            }

            foreach (IntermediateValue iv in values)
            {
                // Types the pump tracks update their DataPoint and clear UpdateRequested. Other
                // byte-sized values go to Pump.HandleData, and latitude and longitude are only
                // printed, divided by 60000; for example 2880000 prints 48.
                if (pump.Data.ContainsKey(iv.Type))
                {
                    pump.Data[iv.Type].UpdateRequested = false;
                    pump.Data[iv.Type].ValueIsMeaningful = iv.Valid;
                    if (iv.BCLType == typeof(byte)) pump.Data[iv.Type].Raw = (byte)iv.Value;
                    else if (iv.BCLType == typeof(ushort)) pump.Data[iv.Type].Raw = (ushort)iv.Value;
                    else if (iv.BCLType == typeof(uint)) pump.Data[iv.Type].Raw = (uint)iv.Value;
                    else if (iv.BCLType == typeof(ulong)) pump.Data[iv.Type].Raw = (ulong)iv.Value;
                    else if (iv.BCLType == typeof(float)) pump.Data[iv.Type].Raw = (decimal)(float)iv.Value;
                }
                else
                {
                    if (iv.BCLType == typeof(byte)) pump.HandleData(iv.Type, (byte)iv.Value, iv.Valid);

                    if (iv.Type == DataTypes.Latitude)
                    {
                        Console.WriteLine("Pump {0} Latitude : {1}", pump.NameAndID, iv.Valid ? ((int)iv.Value / 60000f).ToString() : "---");
                    }
                    if (iv.Type == DataTypes.Longitude)
                    {
                        Console.WriteLine("Pump {0} Longitude : {1}", pump.NameAndID, iv.Valid ? ((int)iv.Value / 60000f).ToString() : "---");
                    }
                }
            }

            // A slot that carries both EngineStatus and RPM is treated as the engine state report,
            // which also completes the initial-data exchange.
            if (IsBasicEngineState(pump, slot))
            {
                pump.UpdateRequested = false;
                if (pump.DynamicData.UIState == DynamicData.UserInterfaceState.AwaitingInitialDataResponse)
                {
                    pump.DynamicData.UIState = DynamicData.UserInterfaceState.ReceivedInitialDataResponse;
                }
                ProcessBasicEngineState(pump, wasStarting);
                Log("{6} Idle: {0} Stop: {1} Start: {2}  BC2Fault: {3}  EngFault:{4} RAW: {5}", pump.Idle, pump.Stop, pump.Start, pump.FaultBC2, pump.FaultEngine, ByteHelper.ToHexString(pump.DynamicData[slot].Raw), pump.NameAndID);
            }

            if (IsSkyWaveCommState(pump, slot))
            {
                Log("{6} Cell APN: {0} Cell Server: {1} Cell Status: {2} Cell Signal: {3} Sat State: {4} Sat Signal: {5}", pump.CellAPN, pump.CellServer, pump.CellStatus, pump.CellSignalStrength, pump.SatelliteStatus, pump.SatelliteSignalStrength, pump.NameAndID);
            }
        }

        /// <summary>
        /// True when at least six format entries fall in the enum range from CellAPNConnected to
        /// SatelliteSignal; it only decides whether the comm-state summary is logged.
        /// </summary>
        private bool IsSkyWaveCommState(Pump pump, DynamicDataPackageType slot)
        {
            int found = 0;
            int required = 6;
            for (int i = 0; i < DynamicData.MAX_DYNAMIC_DATA_PER_PACKET; i++)
            {
                DataTypes type = pump.DynamicData[slot].Format[i];
                if (type >= DataTypes.CellAPNConnected && type <= DataTypes.SatelliteSignal) found++;
            }
            return found >= required;
        }

        /// <summary>
        /// Both EngineStatus and RPM must appear somewhere in the slot's format; position does not
        /// matter.
        /// </summary>
        private bool IsBasicEngineState(Pump pump, DynamicDataPackageType slot)
        {
            bool hasEngineStatus = false;
            bool hasRPM = false;
            for (int i = 0; i < DynamicData.MAX_DYNAMIC_DATA_PER_PACKET; i++)
            {
                DataTypes type = pump.DynamicData[slot].Format[i];
                if (type == DataTypes.EngineStatus) hasEngineStatus = true;
                else if (type == DataTypes.RPM) hasRPM = true;
            }
            return hasEngineStatus && hasRPM;
        }

        /// <summary>
        /// The pump is named by the sender byte at index 6. Messages of 17 to 81 bytes have their
        /// payload from index 9 decoded by the pump and logged; nothing else is changed.
        /// </summary>
        private void ParseExtendedOutputResponse(byte[] message)
        {
            Pump pump = LookupPump(message[6]);
            if (pump == null)
            {
                Log("Error: unable to process incoming engine data - pump {0} is unknown.", message[6]);
                return;
            }

            if (message.Length < MINIMUM_EXTENDED_OUTPUT_LENGTH || message.Length > MAXIMUM_EXTENDED_OUTPUT_LENGTH)
            {
                Log("Error: unexpected Extended Output packet length for pump {0}. Raw: {1}", pump.NameAndID, ByteHelper.ToHexString(message));
                return;
            }

            string decoded = pump.DecodeFromPumpExtendedOutput(ArrayExtensions.Slice(message, 9, message.Length));
            Log("RX: {0} {1}", pump.NameAndID, decoded);
        }

        /// <summary>
        /// Reads a pump's support report in stages and returns when the message runs out. The two
        /// flag bytes at 9, read with BitConverter, set each slot to Configured or NotConfigured;
        /// on a little-endian host, 05 00 configures slots 0 and 2. After that come per-slot CRCs
        /// from 11, the protocol version at 27 and the hardware UID from 28 to 39. A change in
        /// version or UID requests a save.
        /// </summary>
        private void ParseFormatSupport(byte[] message)
        {
            Pump pump = LookupPump(message[6]);
            if (pump == null)
            {
                Log("Error: unable to process incoming engine data - pump {0} is unknown.", message[6]);
                return;
            }

            // DDP support is recorded even if the packet then proves too short to read.
            pump.DynamicData.DeviceReportsDDPSupport = true;
            if (message.Length < FORMAT_SUPPORT_PACKET_LENGTH)
            {
                Log("Error: unexpected format support packet length for pump {0}. Raw: {1}", pump.NameAndID, ByteHelper.ToHexString(message));
                return;
            }

            ushort supportFlags = BitConverter.ToUInt16(message, 9);
            for (int i = 0; i < DynamicData.NUM_DYNAMIC_DATA_PACKET_TYPES; i++)
            {
                int mask = 1 << i;
                pump.DynamicData[(DynamicDataPackageType)i].SupportLevel = (supportFlags & mask) == mask ? DynamicDataInfo.Support.Configured : DynamicDataInfo.Support.NotConfigured;
            }

            if (message.Length < MINIMUM_PROTOCOL_VERSION_LENGTH)
            {
                Log("Error: unexpected format support packet length for pump {0}. Raw: {1}", pump.NameAndID, ByteHelper.ToHexString(message));
                return;
            }

            for (int i = 0; i < DynamicData.NUM_DYNAMIC_DATA_PACKET_TYPES; i++)
            {
                byte crc = message[FORMAT_SUPPORT_PACKET_LENGTH + i];
                pump.DynamicData[(DynamicDataPackageType)i].ReportedCRC = crc;
                Log("Pump {0} reports CRC for slot {1} reports 0x{2}", pump.NameAndID, (DynamicDataPackageType)i, ByteHelper.ToHexString(new byte[] { crc }));
            }

            // A version byte that differs from the stored one updates the pump and asks for a
            // save; an equal version raises nothing.
            if (message.Length > MINIMUM_PROTOCOL_VERSION_LENGTH)
            {
                int protocolVersion = message[MINIMUM_PROTOCOL_VERSION_LENGTH];
                if (protocolVersion != pump.ProtocolVersion)
                {
                    pump.ProtocolVersion = protocolVersion;
                    OnPumpDataSaveRequested?.Invoke(this, new System.EventArgs());
                }
            }

            if (message.Length > MINIMUM_UID_LENGTH)
            {
                // 28 is the byte after the version. Each four-byte group is read big-endian,
                // rendered through BitConverter.GetBytes, and the three groups are joined with
                // hyphens in lower case.
                int uidOffset = 28;
                uint part1 = ByteHelper.ToBigEndianUint32(message, uidOffset);
                uint part2 = ByteHelper.ToBigEndianUint32(message, uidOffset + 4);
                uint part3 = ByteHelper.ToBigEndianUint32(message, uidOffset + 8);
                string uniqueID = string.Format("{0}-{1}-{2}",
                    ByteHelper.ToHexString(BitConverter.GetBytes(part1), ""),
                    ByteHelper.ToHexString(BitConverter.GetBytes(part2), ""),
                    ByteHelper.ToHexString(BitConverter.GetBytes(part3), "")).ToLowerInvariant();
                if (uniqueID != pump.HardwareUniqueID)
                {
                    pump.HardwareUniqueID = uniqueID;
                    OnPumpDataSaveRequested?.Invoke(this, new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// Format packets name the pump at byte 9 rather than in the sender field. The sixteen
        /// bytes at 10 to 25 are stored as that pump's format for slot command % 16.
        /// </summary>
        private void ParseDynamicFormat(byte[] message)
        {
            Pump pump = LookupPump(message[9]);
            if (pump == null)
            {
                Log("Error: unable to process incoming engine data - pump {0} is unknown.", message[9]);
                return;
            }

            if (message.Length < DYNAMIC_DATA_PACKET_LENGTH)
            {
                Log("Error: unexpected dynamic data packet length for pump {0}. Raw: {1}", pump.NameAndID, ByteHelper.ToHexString(message));
                return;
            }

            pump.DynamicData.DeviceReportsDDPSupport = true;
            pump.DynamicData.Set((DynamicDataPackageType)(message[5] % 16), ArrayExtensions.Slice(message, 10, DYNAMIC_DATA_PACKET_LENGTH));
        }

        /// <summary>
        /// Answers another unit's format request with this unit's own client-data format for the
        /// slot, prefixed with UnitID and broadcast to all. ProcessMessage calls it before any pump
        /// lookup or sequence check.
        /// </summary>
        private void ParseDynamicGetFormat(byte[] message)
        {
            DynamicDataPackageType slot = (DynamicDataPackageType)(message[5] % 16);
            if ((int)slot < 0 || (int)slot > 15)
            {
                Log("Error: requested dynamic data packet format type is out of range. Got: {0}", slot);
                return;
            }

            byte[] format = pumpCollection.ClientData[slot].ComputeRaw();
            byte[] payload = new byte[format.Length + 1];
            payload[0] = UnitID;
            Buffer.BlockCopy(format, 0, payload, 1, format.Length);
            RespondDDCommand(BROADCAST_ALL, DynamicDataCommandType.Format, slot, payload, null);
        }

        /// <summary>
        /// Answers any value request with a fixed 10-byte Reply broadcast: 255 in the first byte, 1
        /// in the last and zeros between.
        /// </summary>
        private void ParseDynamicRequest(byte[] message)
        {
            DynamicDataPackageType slot = (DynamicDataPackageType)(message[5] % 16);
            if ((int)slot < 0 || (int)slot > 15)
            {
                Log("Error: requested dynamic data packet value type is out of range. Got: {0}", slot);
                return;
            }

            byte[] payload = new byte[10];
            payload[0] = 255;
            payload[9] = 1;
            RespondDDCommand(BROADCAST_ALL, DynamicDataCommandType.Reply, slot, payload, null);
        }

        /// <summary>
        /// Needs a known sender pump and at least 9 bytes. If ExtCommands.TryParse recognises the
        /// payload, the result is built from the payload after its first two bytes and raised
        /// through OnReceivedExtendedCommand; otherwise the raw bytes are logged.
        /// </summary>
        private void ParseExtendedData(byte[] raw)
        {
            Pump pump = LookupPump(raw[6]);
            if (pump == null)
            {
                Log("Error: unable to process incoming extended data - pump {0} is unknown.", raw[6]);
                return;
            }

            if (raw.Length < 9)
            {
                Log("Error: unexpected extended data packet length for pump {0}. Raw: {1}", pump.NameAndID, ByteHelper.ToHexString(raw));
                return;
            }

            byte[] payload = ArrayExtensions.Slice(raw, 9, raw.Length);
            bc2_cmd_type commandType;
            bool isResponse;
            if (ExtCommands.TryParse(payload, out commandType, out isResponse))
            {
                pump.DynamicData.DeviceReportsDDPSupport = true;
                ExtCommandResult result = ExtCommandResultFactory.Make(commandType, ArrayExtensions.Slice(payload, 2, payload.Length));
                OnReceivedExtendedCommand.Invoke(this, new ExtendedCommandReceivedEventArgs(pump, payload, result));
                Log("RX {0}", result);
                return;
            }

            Log("Received unknown extended command: {0}", BitConverter.ToString(raw).Replace("-", ""));
        }

        /// <summary>
        /// Each array is queued whole under the lock shared with GetIncomingSerialMessages.
        /// </summary>
        private void CLI_OnDataReceived(object sender, byte[] data)
        {
            lock (serialIncoming)
            {
                serialIncoming.Enqueue(data);
            }
        }

        /// <summary>
        /// Raw bytes go into tcpIncoming under its lock; GetIncomingTCPMessages splits them into
        /// frames on the loop thread.
        /// </summary>
        private void TCPOnDataReceived(object sender, TCPDataEventArgs e)
        {
            lock (tcpIncoming)
            {
                tcpIncoming.AddRange(e.Data);
            }
        }

        /// <summary>
        /// Feeds raw bytes into the TCP receive buffer exactly as TCPOnDataReceived does, so they
        /// pass through the same reassembly and parsing.
        /// </summary>
        public void DebugInjectTCPIncoming(byte[] data)
        {
            lock (tcpIncoming)
            {
                tcpIncoming.AddRange(data);
            }
        }

        /// <summary>
        /// Same pattern as Radio_DataReceived: it drains the port into cellSatIncoming under its
        /// lock and logs any error.
        /// </summary>
        private void CellSat_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort port = (SerialPort)sender;
                while (port.BytesToRead != 0)
                {
                    int count = port.BytesToRead;
                    byte[] data = new byte[count];
                    port.Read(data, 0, count);
                    lock (cellSatIncoming)
                    {
                        cellSatIncoming.AddRange(data);
                    }
                }
            }
            catch (Exception exc)
            {
                Log("Error retrieving data from cell/sat. {0}", exc.Message);
            }
        }

        /// <summary>
        /// Closes the port, clears the receive buffer and reopens, so bytes received before the
        /// cycle are never joined with bytes received after it.
        /// </summary>
        internal void ResetCell()
        {
            try
            {
                CellSat.Close();
                ClearCellBuffer();
                CellSat.Open();
                Log("Cell/sat serial port {0} cycled.", CellSat.PortName);
            }
            catch (UnauthorizedAccessException exc)
            {
                Log("Unable to cycle cell/sat serial port: {0}", exc.Message);
            }
            catch (System.IO.IOException exc)
            {
                Log("Unable to close cell/sat serial port: {0}", exc.Message);
            }
            catch (Exception exc)
            {
                Log("Unable to close cell/sat serial port: {0}", exc.Message);
            }
        }

        private void ClearCellBuffer()
        {
            lock (cellSatIncoming)
            {
                cellSatIncoming.Clear();
            }
        }

        /// <summary>
        /// CLI frames need at least the six header bytes. The channel comes from byte 3 of the
        /// original frame, and after conversion the message is processed and may be forwarded to
        /// TCP.
        /// </summary>
        private void ReadSerialIncoming(byte[] serialMessage)
        {
            if (serialMessage == null || serialMessage.Length < 6)
            {
                Log("Rejected malformed CLI data packet.");
                return;
            }

            byte[] message = ConvertToRadioMessage(serialMessage);
            byte messageChannel = serialMessage[3];
            byte command = message[5];
            byte from = message[6];
            byte to = message[7];
            byte sequence = message[8];
            ProcessMessage(command, messageChannel, from, to, sequence, message, TransportType.CLI);
            ForwardMessage(command, messageChannel, from, to, sequence, message);
        }

        /// <summary>
        /// TCP frames take their channel from byte 3 and, unlike radio and CLI traffic, are not
        /// forwarded.
        /// </summary>
        private void ReadTCPIncoming(byte[] tcpMessage)
        {
            byte[] message = ConvertToRadioMessage(tcpMessage);
            byte messageChannel = tcpMessage[3];
            byte command = message[5];
            byte from = message[6];
            byte to = message[7];
            byte sequence = message[8];
            ProcessMessage(command, messageChannel, from, to, sequence, message, TransportType.TCP);
        }

        /// <summary>
        /// Logs every message, then ignores unknown commands. Format packets resolve the pump from
        /// byte 9, GetFormat requests are answered at once, and everything else resolves the pump
        /// from the sender. Repeats are recorded in history but not parsed again. Accepted messages
        /// update the radio range flag, history and the pump's last sequence, then go to the parser
        /// for their command.
        /// </summary>
        private void ProcessMessage(byte command, byte channel, byte from, byte to, byte sequence, byte[] message, TransportType transportType)
        {
            Log("{5} RX {0}->{1} CMD {2} (Seq {3})  RAW {4}", from, to, command, sequence, ByteHelper.ToHexString(message), transportType);
            if (!IsKnownCommand(command)) return;

            Pump pump;
            if (IsDynamicDataCommand(DynamicDataCommandType.Format, command))
            {
                if (message.Length < 10)
                {
                    Log("Rejected {1} malformed dynamic data format packet from {0}. Raw: {2}", from, transportType, ByteHelper.ToHexString(message));
                    return;
                }
                // The pump ID for a format packet is in the payload, so a format addressed about
                // one pump is accepted whatever unit sent it.
                pump = LookupPump(message[9]);
                if (pump == null)
                {
                    Log("Rejected {1} dynamic data format packet with unknown pump ID {0}", message[9], transportType);
                    return;
                }
            }
            else
            {
                if (IsDynamicDataCommand(DynamicDataCommandType.GetFormat, command))
                {
                    ParseDynamicGetFormat(message);
                    return;
                }
                pump = LookupPump(from);
                if (pump == null)
                {
                    Log("Rejected {1} packet with unknown pump ID {0}", from, transportType);
                    return;
                }
            }

            if (transportType == TransportType.Radio)
            {
                pump.TimeLastReceivedRadioData = DateTimeOffset.UtcNow;
            }

            HistoryItem existing;
            // A repeat has the same sender, receiver, sequence and command as a recent history
            // entry; sequence 0 always passes. A repeat heard on radio still clears
            // CommRadioOutOfRange, and its transport is added to the existing entry.
            if (!IsInSequence(from, to, channel, sequence, command, transportType, out existing))
            {
                if (transportType == TransportType.Radio) pump.CommRadioOutOfRange = false;
                AddHistory(from, to, channel, sequence, command, transportType);
                Log("Rejected {2} data packet: out-of-date sequence ID for {0}. [{1}]", pump.Name, sequence, transportType);
                return;
            }

            if (transportType == TransportType.Radio)
            {
                pump.CommRadioOutOfRange = false;
            }
            else if (transportType == TransportType.CellSat || transportType == TransportType.TCP || transportType == TransportType.CLI)
            {
                pump.CommRadioOutOfRange = true;
            }

            AddHistory(from, to, channel, sequence, command, transportType);
            // The pump keeps the last accepted sequence, not the highest seen.
            pump.SQID = sequence;

            if (command == COMMAND_ENGINEDATA)
            {
                pump.TimeLastReceivedData = DateTimeOffset.Now;
                ParseEngineData(message);
            }
            else if (IsDynamicDataCommand(DynamicDataCommandType.Reply, command))
            {
                pump.TimeLastReceivedData = DateTimeOffset.Now;
                ParseDynamicReply(pump, message);
            }
            else if (IsDynamicDataCommand(DynamicDataCommandType.Format, command))
            {
                ParseDynamicFormat(message);
            }
            else if (IsDynamicDataCommand(DynamicDataCommandType.Request, command))
            {
                ParseDynamicRequest(message);
            }
            else if (command == COMMAND_EXTENDED)
            {
                ParseExtendedData(message);
            }
            else if (command == COMMAND_SENDTEXT)
            {
                ParseTextMessage(message);
            }
            else if (command == COMMAND_DDP_FLAG_RESPONSE)
            {
                ParseFormatSupport(message);
            }
            else if (command == COMMAND_RESPONSE_EXTENDED_OUTPUT)
            {
                ParseExtendedOutputResponse(message);
            }
        }

        /// <summary>
        /// Maps a size-first frame (size, from, to, channel, sequence, command, payload) onto the
        /// layout the parsers read: command at 5, from at 6, to at 7, sequence at 8 and payload
        /// from 9, three bytes longer overall. Byte 0 becomes 0x2A, byte 1 the original size plus
        /// 3, and bytes 2 to 4 hold the original size. Example: a 10-byte frame becomes 13 bytes
        /// with byte 1 = 13 and its payload at 9 to 12.
        /// </summary>
        private static byte[] ConvertToRadioMessage(byte[] tcpMessage)
        {
            byte[] ret = new byte[tcpMessage.Length + 3];
            int length = tcpMessage[0] + 3;
            ret[0] = 0x2A;
            ret[1] = (byte)length;
            ret[2] = tcpMessage[0];
            ret[3] = tcpMessage[0];
            ret[4] = tcpMessage[0];
            ret[5] = tcpMessage[5];
            ret[6] = tcpMessage[1];
            ret[7] = tcpMessage[2];
            ret[8] = tcpMessage[4];
            Array.Copy(tcpMessage, 6, ret, 9, tcpMessage.Length - 6);
            return ret;
        }

        /// <summary>
        /// Status replies from the modem itself (COMMAND_CELLSATSTATUS after conversion) update
        /// CellSatInfo and pull the next status request to 50 ms away; everything else goes through
        /// ProcessMessage. A parse failure is logged, and the request is rescheduled anyway.
        /// </summary>
        public void ReadCellIncoming(byte[] cellMessage)
        {
            byte[] message = ConvertToRadioMessage(cellMessage);
            byte messageChannel = cellMessage[3];
            byte command = message[5];
            byte from = message[6];
            byte to = message[7];
            byte sequence = message[8];

            if (command == COMMAND_CELLSATSTATUS)
            {
                try
                {
                    CellSatInfo.Read(cellMessage);
                    timeReceivedCellSatStatus = DateTimeOffset.UtcNow;
                    CellSatInfo.UpdateResponseTime(timeReceivedCellSatStatus - timeRequestedCellSatStatus);
                }
                catch (Exception exc)
                {
                    Log("Error parsing cell/sat status package: {0}", exc.Message);
                }
                timeToRequestCellSatStatus = DateTimeOffset.UtcNow.AddSeconds(0.05);
                return;
            }

            ProcessMessage(command, messageChannel, from, to, sequence, message, TransportType.CellSat);
        }

        /// <summary>
        /// Trusts byte 1 as the length unless it is under 9 or beyond the array, in which case the
        /// array length is used. The text is ASCII from byte 9, with one trailing NUL removed
        /// before logging.
        /// </summary>
        private void ParseTextMessage(byte[] message)
        {
            int length = message[1];
            if (length < 9 || length > message.Length)
            {
                length = message.Length;
            }
            if (length < 9)
            {
                Log("Error: unexpected text message packet length. Raw: {0}", ByteHelper.ToHexString(message));
                return;
            }
            string text = Encoding.ASCII.GetString(message, 9, length - 9) ?? "";
            if (text.EndsWith("\0"))
            {
                text = text.Substring(0, text.Length - 1);
            }
            Log("Received text message:{0}", text.Trim());
        }

        /// <summary>
        /// Fixed-layout engine report of at least 15 bytes: status at 9, then RPM, inlet pressure,
        /// outlet pressure, oil pressure and temperature at 10 to 14. When bit 5 of the status byte
        /// is clear, the temperature is raised by 40 and capped: 180 becomes 220, 215 becomes 255
        /// and 230 becomes 255.
        /// </summary>
        private void ParseEngineData(byte[] raw)
        {
            Pump pump = LookupPump(raw[6]);
            if (pump == null)
            {
                Log("Error: unable to process incoming engine data - pump {0} is unknown.", raw[6]);
                return;
            }

            if (raw.Length < 15)
            {
                Log("Error: unexpected engine data packet length for pump {0}. Raw: {1}", pump.NameAndID, ByteHelper.ToHexString(raw));
                return;
            }

            bool reportsDDPSupport = ByteHelper.IsBitSet(raw[9], 5);
            bool wasStarting = pump.Starting;
            pump.UpdateRequested = false;

            byte temperature = raw[14];
            if (!reportsDDPSupport)
            {
                if (temperature <= 215)
                {
                    temperature += 40;
                }
                else
                {
                    temperature = 255;
                }
            }

            pump[DataTypes.RPM].ValueIsMeaningful = true;
            pump[DataTypes.RPM].Raw = raw[10];
            pump[DataTypes.PressureIn].ValueIsMeaningful = true;
            pump[DataTypes.PressureIn].Raw = raw[11];
            pump[DataTypes.PressureOut].ValueIsMeaningful = true;
            pump[DataTypes.PressureOut].Raw = raw[12];
            pump[DataTypes.OilPressure].ValueIsMeaningful = true;
            pump[DataTypes.OilPressure].Raw = raw[13];
            pump[DataTypes.EngineTemperature].ValueIsMeaningful = true;
            pump[DataTypes.EngineTemperature].Raw = temperature;

            pump.EngineStatus = raw[9];
            ProcessBasicEngineState(pump, wasStarting);
        }

        /// <summary>
        /// Decodes the EngineStatus bits: 7 BC2 fault, 6 engine fault, 5 DDP support, 4
        /// auto-cruise, 3 power down, 2 start, 1 stop, 0 idle. For example, 0x25 sets DDP support,
        /// start and idle. Pending command flags are cleared once the reported state shows they
        /// took effect, and then OnPumpChanged fires.
        /// </summary>
        private void ProcessBasicEngineState(Pump pump, bool wasStarting)
        {
            if (pump.GoingToIdle) pump.GoingToIdle = false;
            if (pump.StopInitiated) pump.StopInitiated = false;

            pump.FaultBC2 = ByteHelper.IsBitSet(pump.EngineStatus, 7);
            pump.FaultEngine = ByteHelper.IsBitSet(pump.EngineStatus, 6);
            pump.DynamicData.DeviceReportsDDPSupport = ByteHelper.IsBitSet(pump.EngineStatus, 5);
            pump.PowerDown = ByteHelper.IsBitSet(pump.EngineStatus, 3);
            pump.Starting = pump.Start = ByteHelper.IsBitSet(pump.EngineStatus, 2);
            pump.Stop = ByteHelper.IsBitSet(pump.EngineStatus, 1);
            pump.AutoCruise = ByteHelper.IsBitSet(pump.EngineStatus, 4);
            pump.Idle = ByteHelper.IsBitSet(pump.EngineStatus, 0);

            if (wasStarting && pump.Idle) pump.GoingToIdle = false;
            if (pump.CommandedToIdle && pump.Idle) pump.CommandedToIdle = false;
            if (pump.CommandedToStart && (pump.EngineHasNonZeroSpeed || pump.Idle)) pump.CommandedToStart = false;
            if (pump.CommandedToCruise && pump.AutoCruise) pump.CommandedToCruise = false;
            if (pump.CommandedToStop && pump.Stop) pump.CommandedToStop = false;

            OnPumpChanged.Invoke(pump);
        }

        /// <summary>
        /// Asks the OnPumpIDRequested handlers to resolve the ID; a null result means the pump is
        /// unknown, and every caller rejects the message then.
        /// </summary>
        private Pump LookupPump(byte id)
        {
            PumpIDRequestEventArgs args = new PumpIDRequestEventArgs(id);
            OnPumpIDRequested.Invoke(this, args);
            return args.Pump;
        }

        #endregion

        #region Sequence History

        /// <summary>
        /// Returns the destination's current number and then advances it, skipping 0 on wrap: a
        /// fresh destination yields 0 first, then 1 to 255, then 1 again.
        /// </summary>
        private byte GetNextSequenceNumber(byte to)
        {
            lock (targetSequenceNumbers)
            {
                byte current = targetSequenceNumbers[to];
                targetSequenceNumbers[to]++;
                if (targetSequenceNumbers[to] == 0)
                {
                    targetSequenceNumbers[to] = 1;
                }
                return current;
            }
        }

        /// <summary>
        /// Accepts sequence 0 unconditionally, and otherwise anything not found in recent history;
        /// existing is filled only when the history search actually ran and matched.
        /// </summary>
        private bool IsInSequence(byte from, byte to, byte channel, byte sequence, byte command, TransportType transport, out HistoryItem existing)
        {
            existing = null;
            return sequence == 0 || !TryFindExistingHistory(from, to, channel, sequence, command, out existing);
        }

        /// <summary>
        /// Merges a repeat into its existing entry by OR-ing in the transport, or else inserts a
        /// new entry at the front; the list is then trimmed to 1024 entries from the oldest end.
        /// </summary>
        private void AddHistory(byte from, byte to, byte channel, byte sequence, byte command, TransportType transport)
        {
            HistoryItem existing;
            if (TryFindExistingHistory(from, to, channel, sequence, command, out existing))
            {
                existing.Transport |= transport;
            }
            else
            {
                history.AddFirst(new HistoryItem(from, to, channel, sequence, command, transport));
            }

            while (history.Count > MAX_HISTORY)
            {
                history.RemoveLast();
            }

            OnHistoryChanged?.Invoke(this, new System.EventArgs());
        }

        /// <summary>
        /// Searches newest first and stops at the first match, after more than 128 entries, at an
        /// entry older than 240 s, or at a sequence-0 entry for the same sender, receiver and
        /// channel. A sequence-0 packet therefore acts as a restart marker that hides older history
        /// for that pair.
        /// </summary>
        private bool TryFindExistingHistory(byte from, byte to, byte channel, byte sequence, byte command, out HistoryItem existing)
        {
            existing = null;
            int searched = 0;
            foreach (HistoryItem item in history)
            {
                if (searched > MAX_HISTORY_SEARCH) break;
                if (item.Age.TotalSeconds > MAX_HISTORY_SEARCH_SECONDS) break;
                if (item.Equals(from, to, channel, sequence, command))
                {
                    existing = item;
                    break;
                }
                if (item.From == from && item.To == to && item.Channel == channel && item.Sequence == 0) break;
                searched++;
            }
            return existing != null;
        }

        /// <summary>
        /// A command matches when it lies in the range starting at the type's byte value and
        /// spanning NUM_DYNAMIC_DATA_PACKET_TYPES values; with a base of B, the commands B through
        /// B + NUM - 1 match.
        /// </summary>
        private bool IsDynamicDataCommand(DynamicDataCommandType type, byte command)
        {
            return command >= (byte)type && command < (byte)((byte)type + DynamicData.NUM_DYNAMIC_DATA_PACKET_TYPES);
        }

        #endregion

        #region IDisposable Support
        /// <summary>
        /// Clean up and release resources, implements IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor to clean up resources (finalizer).
        /// </summary>
        ~DataDaemon()
        {
            Dispose(false);
        }

        /// <summary>
        /// Clean up and release resources.
        /// </summary>
        /// <param name="disposing">Flag to indicate whether we are disposing from within the object (true) or from the garbage collector (false).</param>
        protected virtual void Dispose(bool disposing)
        {

            // done is set even on the finalizer path, so the loop stops at its next check; ports
            // and modules are disposed only on an explicit Dispose.
            if (_disposed) return;
            done = true;
            // Managed resources can only be cleaned up if this method is called from within the object
            if (disposing)
            {
                if (Radio != null) Radio.Dispose();
                if (CellSat != null) CellSat.Dispose();
                if (TCP != null) TCP.Dispose();
                if (CLI != null) CLI.Dispose();

            }
            _disposed = true;
        }
        #endregion


        #endregion

        #region Static Methods

        /// <summary>
        /// Command bytes written by the Message builders and matched by ProcessMessage and
        /// IsKnownCommand.
        /// </summary>
        private const byte COMMAND_STOP = 0x01;
        private const byte COMMAND_IDLE = 0x02;
        private const byte COMMAND_START = 0x03;
        private const byte COMMAND_KILLPOWER = 0x04;
        private const byte COMMAND_SETVALVES = 0x05;
        private const byte COMMAND_SETRPM = 0x10;
        private const byte COMMAND_SETCRUISE = 0x11;
        private const byte COMMAND_REFRESHDATA = 0x14;
        private const byte COMMAND_ENGINEDATA = 0x15;
        private const byte COMMAND_EXTENDED = 0x20;
        private const byte COMMAND_SENDTEXT = 0x22;
        private const byte COMMAND_REQUEST_MULTI_PACKETS = 0x2C;
        private const byte COMMAND_REQUEST_MULTI_FORMATS = 0x2D;
        private const byte COMMAND_DDP_FLAG_REQUEST = 0x2E;
        private const byte COMMAND_DDP_FLAG_RESPONSE = 0x2F;
        private const byte COMMAND_SET_EXTENDED_OUTPUT = 0x70;
        private const byte COMMAND_RESPONSE_EXTENDED_OUTPUT = 0x71;
        private const byte COMMAND_SETCHANNEL = 0x80;
        private const byte COMMAND_REQACK = 0x81;
        private const byte COMMAND_RCVACK = 0x82;
        private const byte COMMAND_CELLSATSTATUS = 0xFE;
        /// <summary>
        /// The dynamic-data bases are 16 apart, and the ParseDynamic methods recover the slot as
        /// the command modulo 16.
        /// </summary>
        private const byte COMMAND_DD_BASE_REPLY = 0x30;
        private const byte COMMAND_DD_BASE_REQUEST = 0x40;
        private const byte COMMAND_DD_BASE_FORMAT = 0x50;
        private const byte COMMAND_DD_BASE_GETFORMAT = 0x60;



        #endregion

        #region Instance Fields

        private string _radioPort = "";
        private string _cellPort = "";
        private string _cliPort = "";
        /// <summary>
        /// Bounds for the repeat search: at most about 128 entries and 240 seconds are examined,
        /// while up to 1024 entries are kept for the History property.
        /// </summary>
        private const int MAX_HISTORY_SEARCH = 128;
        private const int MAX_HISTORY = 1024;
        private const int MAX_HISTORY_SEARCH_SECONDS = 240;

        /// <summary>
        /// Packets being sent, newest at First and oldest at Last; it is read and changed only by
        /// the loop's pruning, sending, cleanup and debug methods.
        /// </summary>
        private readonly LinkedList<BaseOutgoingPacket> sendAssemblyLine = new LinkedList<BaseOutgoingPacket>();
        /// <summary>
        /// Raw receive buffers, filled by the port and module callbacks and drained by the loop;
        /// every access locks the list itself.
        /// </summary>
        private List<byte> radioIncoming = new List<byte>();
        private List<byte> cellSatIncoming = new List<byte>();
        private List<byte> tcpIncoming = new List<byte>();
        private Queue<byte[]> serialIncoming = new Queue<byte[]>();
        /// <summary>
        /// Hand-off from Queue on any thread to the loop, which moves everything onto
        /// sendAssemblyLine at the start of sending.
        /// </summary>
        private ConcurrentQueue<BaseOutgoingPacket> outgoing = new ConcurrentQueue<BaseOutgoingPacket>();

        /// <summary>
        /// Set by GetCellSatStatus and read when the status reply arrives to compute the round
        /// trip.
        /// </summary>
        private DateTimeOffset timeRequestedCellSatStatus = DateTimeOffset.MinValue;
        private DateTimeOffset timeReceivedCellSatStatus = DateTimeOffset.MaxValue;
        private DateTimeOffset timeToRequestCellSatStatus = DateTimeOffset.UtcNow;
        private DateTimeOffset timeToCheckCellSatStatus = DateTimeOffset.UtcNow;
        /// <summary>
        /// The first radio status poll waits two seconds after construction; the other due times
        /// start at construction, so they fire on the first pass.
        /// </summary>
        private DateTimeOffset timeToRequestRadioStatus = DateTimeOffset.UtcNow.AddSeconds(2);
        private DateTimeOffset timeToCheckRadioStatus = DateTimeOffset.UtcNow;
        private DateTimeOffset timeToSetupRadio = DateTimeOffset.UtcNow;
        private DateTimeOffset timeToCheckCellSatCommPort = DateTimeOffset.UtcNow;
        private DateTimeOffset timeToCheckRadioCommPort = DateTimeOffset.UtcNow;
        private DateTimeOffset timeToDoFormatRetrieval = DateTimeOffset.UtcNow;
        private DateTimeOffset timeToDoAutomaticDataFetching = DateTimeOffset.UtcNow;
        /// <summary>
        /// MinValue marks that the 500 ms detection delay has not been armed yet.
        /// </summary>
        private DateTimeOffset initialTransportDetectionDelay = DateTimeOffset.MinValue;

        private LinkedList<HistoryItem> history = new LinkedList<HistoryItem>();
        #endregion

        #region CLI State
        /// <summary>
        /// Seconds between CellSatInfo.CheckForConnectionExpiry calls in CheckTiming; it defaults
        /// to 0.5.
        /// </summary>
        internal float CellSatCheckStatusInterval { get; set; } = 0.5f;
        /// <summary>
        /// Set in the constructor and read every pass by CheckTiming, the Loop flush, and the
        /// Completed checks in sending and cleanup, so a change takes effect on the next pass.
        /// </summary>
        internal bool CellSatEnabled { get; set; } = true;
        internal bool InternetEnabled { get; set; } = true;
        internal bool RadioEnabled { get; set; } = true;
        internal bool CLIEnabled { get; set; } = true;
        /// <summary>
        /// Makes FormatDESKeyForRadioSettings invert every key byte, and is logged during radio
        /// setup.
        /// </summary>
        internal bool BC1Compatible { get; set; }
        #endregion

        #region Nested Types

        /// <summary>
        /// One received packet, kept so ProcessMessage can spot the same packet arriving again over
        /// another transport or as a retransmission.
        /// </summary>
        public class HistoryItem
        {
            #region Instance Fields

            private byte from;
            private byte to;
            private byte sequence;
            private byte command;
            private byte channel;
            private TransportType transport;
            private DateTimeOffset received;

            #endregion

            #region Instance Properties

            public byte From
            {
                get
                {
                    return from;
                }
            }

            public byte To
            {
                get
                {
                    return to;
                }
            }

            public byte Sequence
            {
                get
                {
                    return sequence;
                }
            }

            public byte Command
            {
                get
                {
                    return command;
                }
            }

            public byte Channel
            {
                get
                {
                    return channel;
                }
            }

            /// <summary>
            /// Widened by AddHistory with |= when the same packet arrives over another transport,
            /// so one entry can record several transports.
            /// </summary>
            public TransportType Transport
            {
                get { return transport; }
                internal set
                {
                    if (transport != value)
                    {
                        transport = value;
                    }
                }
            }

            public DateTimeOffset Received
            {
                get { return received; }
            }

            /// <summary>
            /// Measured from construction in UTC; TryFindExistingHistory stops searching at the
            /// first entry older than 240 seconds.
            /// </summary>
            public TimeSpan Age
            {
                get
                {
                    return DateTimeOffset.UtcNow - received;
                }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// The receive time is taken at construction, so entries are in time order as
            /// AddHistory inserts them at the front.
            /// </summary>
            public HistoryItem(byte from, byte to, byte channel, byte sequence, byte command, TransportType transport)
            {
                received = DateTimeOffset.UtcNow;
                this.from = from;
                this.to = to;
                this.sequence = sequence;
                this.command = command;
                this.channel = channel;
                this.transport = transport;
            }

            #endregion

            #region Instance Methods

            /// <summary>
            /// Used by the repeat search; it compares sequence, command, sender and receiver.
            /// </summary>
            internal bool Equals(byte from, byte to, byte channel, byte sequence, byte command)
            {
                return
                    this.sequence == sequence &&
                    this.command == command &&
                    this.from == from &&
                    this.to == to;
            }

            #endregion
        }
        #endregion
    }


}
