/*
 * Drives a serial-port radio module from one background thread. The serial DataReceived handler
 * only appends raw bytes to the shared radioIncoming list under a lock. Loop later splits those
 * bytes into length-prefixed packets and dispatches them by their first byte to RadioModule
 * parsing or to the OnDataReceived and OnPongReceived events. Loop also polls status every 2
 * seconds, checks for connection expiry every 0.5 seconds and resends the configuration packet
 * whenever RadioInfo.NeedsConfigure is set and the radio is not busy. Callers must construct, then
 * call Start, and Dispose to stop the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Norvator.Common.Comm;
using Norvator.Common.Utils;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Errors;

namespace Norvator.BC1gui.Comm
{
	public class Radio : IDisposable
	{
		/// <summary>
		/// Guards Dispose so that a second call does nothing.
		/// </summary>
		private bool _disposed;
		private SerialPort commPort;
		private const int RADIO_BAUD = 57600;
		private readonly Thread sendThread;

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        internal event PongReceived OnPongReceived = (a,b) => { };
		internal event RadioConnected OnRadioConnected = (a,b) => { };
		internal event RadioConnectionFailed OnRadioConnectionFailed = (a,b) => { };
		internal event DataReceived OnDataReceived = (a,b) => { };
		internal event DataSent OnDataSent = (a,b) => { };
		#region Radio constants

		internal const byte RADIO_COMMAND_MAC = 0x11;
		internal const byte RADIO_COMMAND_SEARCH = 0x10;
		internal const byte RADIO_COMMAND_PING = 0x70;
        internal const byte RADIO_COMMAND_STOP = 0x01;
        internal const byte RADIO_COMMAND_IDLE = 0x02;

		#endregion

		/// <summary>
		/// Checked by Loop at the top of every pass; once Dispose sets it, the thread exits after
		/// finishing its current pass.
		/// </summary>
		private bool done = false;

		private const int DEFAULT_TRIES = 8;
		private const int DEFAULT_SESSION_COUNT_REFRESH = 8;
		private const int BUTTON_TRIES = 16;
		private const int BUTTON_SESSION_COUNT_REFRESH = 16;
		/// <summary>
		/// A length byte below this value makes GetIncomingRadioMessages discard the whole receive
		/// buffer.
		/// </summary>
		private const int MIN_RADIO_PACKET_LENGTH = 5;

		#region Data Packet constants

		internal const byte RADIO_RESPONSE = 0x63;
		internal const byte DATAPACKET_CONNECT = 0xC0;
		internal const byte DATAPACKET_DISCONNECT = 0xCC;
		internal const byte DATAPACKET_KEEPALIVE = 0xFF;
		internal const byte DATAPACKET_SCREEN = 0x05;
		internal const byte DATAPACKET_BUTTON = 0x0B;
		internal const byte DATAPACKET_CONNECTIONREFUSED = 0xCF;
        internal const byte DATAPACKET_HIGHPOWER = 0x61;
        internal const byte DATAPACKET_LOWPOWER = 0x60;
        internal const byte DATAPACKET_ROUTED = 0x62;
        internal const byte DATAPACKET_FLOOD = 0x64;

		#endregion

		~Radio()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The finalizer path only stops the loop, while the port is closed only when called
		/// through Dispose().
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			done = true;

			if (disposing && commPort != null) {
				commPort.Dispose();
			}

			_disposed = true;
		}

		/// <summary>
		/// The first status request goes out 2 seconds after construction, and later requests
		/// follow every 2 seconds from Loop.
		/// </summary>
		private DateTimeOffset timeToRequestRadioStatus = DateTimeOffset.UtcNow.AddSeconds(2);
		private DateTimeOffset timeToCheckRadioStatus = DateTimeOffset.UtcNow;
		/// <summary>
		/// MaxValue means no deadline. MessageSetupRadio arms it 5 seconds ahead, and a responsive
		/// radio or the failure event resets it.
		/// </summary>
		private DateTimeOffset connectionDeadline = DateTimeOffset.MaxValue;

		/// <summary>
		/// Shared between the serial event thread (writer) and Loop (reader), and every access
		/// locks on the list itself.
		/// </summary>
		private List<Byte> radioIncoming = new List<byte>();

		public Radio(string portName)
		{
			RadioInfo = new RadioModule();
			RadioInfo.OnBasicConnectedChanged += RadioInfo_OnBasicConnectedChanged;
			RadioInfo.PropertyChanged += RadioInfo_PropertyChanged;
            RadioInfo.OnRadioReset += RadioInfo_OnRadioReset;
			// Open throws if the port cannot be opened, so a failed constructor leaves no running
			// thread.
			commPort = new SerialPort() {
				PortName = portName,
				BaudRate = RADIO_BAUD
			};

			commPort.Open();
			commPort.DataReceived += DataReceived;
			MonoSerialAdapter.Attach(commPort, DataReceived);

			Program.Log("Connecting to radio on {0}...", commPort.PortName);

			// The thread is created here but only runs once Start is called.
			sendThread = new Thread(Loop);
			sendThread.IsBackground = true;
		}

        private void RadioInfo_OnRadioReset(object sender, Norvator.Common.Comm.EventArgs.RadioResetEventArgs e)
        {
            Program.Log("Radio has reset - re-sending configuration.");
            RadioInfo.NeedsConfigure = true;
        }

        /// <summary>
        /// Both properties are handled together, so a responsive radio raises OnRadioConnected and
        /// cancels the pending connection deadline.
        /// </summary>
        private void RadioInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsConfigured" || e.PropertyName == "IsRadioResponsive") {
                Program.Log("Radio configuration: {0}", RadioInfo.IsRadioResponsive ? "OK" : "FAIL");

                if (RadioInfo.IsRadioResponsive) {
                    byte systemID = Program.PumpCollection.Channel;
                    byte channel = BC_Interop.ChannelFromSystemID(systemID);
                    Program.Log("{0}", RadioInfo.Version);
                    Program.Log("MAC: {0}", RadioInfo.LocalMAC);
                    Program.Log("System ID: {0}", systemID);
                    Program.Log("Channel: {0}", channel);
                    Program.Log("Voltage: {0}V", RadioInfo.Voltage);
                    Program.Log("Temperature: {0}C", RadioInfo.Temperature);

                    connectionDeadline = DateTimeOffset.MaxValue;
                    OnRadioConnected(this, new EventArgs());
                }
            }
		}

		private void RadioInfo_OnBasicConnectedChanged(object sender, BasicConnectionChangedEventArgs e)
		{
			if (RadioInfo.BasicConnectionStatus != PhysicalConnectionQuality.Disconnected) {
				// The radio worked at least once, so it can't be dead on startup
				Program.Errors [ErrorCondition.R_RadioUnit_DeadOnStart].Active = false;

				Program.Errors [ErrorCondition.R_COMM_ConnectionLostDuringStartup].Active = false;
			}
			
			// When the connection is lost, activate "R_COMM_NoResponse"
			Program.Errors[ErrorCondition.R_COMM_NoResponse].Active = RadioInfo.BasicConnectionStatus == PhysicalConnectionQuality.Disconnected;

			Program.Log("Connection to radio: {0}", e.Status);
		}

		void DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			try {
				SerialPort comm = ((SerialPort) sender);

				if (!comm.IsOpen)
					return;

				// Reads until the driver reports nothing buffered. Chunks may end mid-packet, and
				// GetIncomingRadioMessages reassembles them later.
				while (comm.BytesToRead != 0) {
					int byteCount = comm.BytesToRead;
					byte[] buffer = new byte[byteCount];
					comm.Read(buffer, 0, byteCount);
					lock (radioIncoming) {
						radioIncoming.AddRange(buffer);
					}
				}
			} catch (Exception ex) {
				Program.Log("Error retrieving data from radio. {0}", ex.Message);
			}
		}
		
		/// <summary>
		/// Thread.Start throws ThreadStateException if Start is called a second time.
		/// </summary>
		public void Start()
		{
			sendThread.Start();

			RadioInfo.NeedsConfigure = true;
		}

		public void Setup()
		{
			RadioInfo.NeedsConfigure = true;
		}

		/// <summary>
		/// Gets information about the state and connection with our direct-connected radio peripheral.
		/// </summary>
		/// <value>The radio info.</value>
        public RadioModule RadioInfo
		{
			get; private set;
		}

		/// <summary>
		/// Main thread loop, which polls the radio on a timer and processes incoming data
		/// </summary>
		void Loop()
		{
			while (!done) {
                if (DateTimeOffset.UtcNow > connectionDeadline) {
                    connectionDeadline = DateTimeOffset.MaxValue;
                    OnRadioConnectionFailed(this, new EventArgs());
                }

				if (DateTimeOffset.UtcNow > timeToCheckRadioStatus) {
					timeToCheckRadioStatus = DateTimeOffset.UtcNow.AddSeconds(0.5);
					RadioInfo.CheckForConnectionExpiry();
				}

				if (DateTimeOffset.UtcNow > timeToRequestRadioStatus) {
					timeToRequestRadioStatus = DateTimeOffset.UtcNow.AddSeconds(2);
					RequestBasicRadioProperties();
				}

				// SafeWrite marks the radio busy after each write, and configuration is held off
				// until 2 seconds pass since TimeLastTalkedToRadio or a reply clears the flag.
				if (RadioInfo.IsBusy) {
					// Ignore the radio for two seconds after the last communication.
					if ((DateTimeOffset.UtcNow - RadioInfo.TimeLastTalkedToRadio).TotalSeconds > 2)
						RadioInfo.IsBusy = false;
				}

				// A radio is programmed as soon as we see it, if not initialized properly
				if (RadioInfo.IsRadioResponsive && !RadioInfo.IsConfigured && !RadioInfo.IsBusy) {
					RadioInfo.NeedsConfigure = true;
				}

				// SafeWrite catches its own errors, so MessageSetupRadio always clears
				// NeedsConfigure, and only the 5-second deadline reports a radio that never
				// answers.
				if (RadioInfo.NeedsConfigure && !RadioInfo.IsBusy) {
                    connectionDeadline = DateTimeOffset.UtcNow.AddSeconds(5);
					MessageSetupRadio();
				}

				Queue<byte[]> incomingMessages = GetIncomingRadioMessages();
				// A packet that fails to parse is logged and skipped, so later packets in the same
				// batch are still processed.
				while (incomingMessages.Count > 0) {
					try {
						ReadRadioIncoming(incomingMessages.Dequeue());
					} catch(Exception e) {
						Program.Log("Error parsing incoming radio packet: {0}", e.ToString() );
					}
				}
				
				// Yield enough so that the GUI is still responsive.
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Messages come from GetIncomingRadioMessages, so each holds at least
		/// MIN_RADIO_PACKET_LENGTH bytes. Bytes other than 0xCC and RADIO_RESPONSE go to
		/// subscribers as data, without marking the radio idle.
		/// </summary>
		private void ReadRadioIncoming(byte[] radioMessage)
		{
			byte firstByte = radioMessage[0];

			// 0xCC = read from radio
			// Seen on power on reset, or when a radio has reset itself under us
			if (firstByte == 0xCC) { // REST cc 08 05 00 0A F7 1F FF FF 01 21 10 C9 34 D4 (17=parameters, 10=search)
				RadioInfo.IsBusy = false;

                bool isRequestingAddresses = false;
                try {
                    RadioInfo.FromBytes(radioMessage, ref isRequestingAddresses);
                    if (isRequestingAddresses)
                        Program.Log("Uh oh: radio asked us for our list of addresses. This is unexpected.");
                } catch (Exception ex) {
                    Program.Log("Error parsing radio 0xCC packet: {0}", ex.ToString());
                    Program.Log("RAW: {0}", ByteHelper.ToHexString(radioMessage));
                }
			} else if (firstByte == RADIO_RESPONSE) { // Ping response
				RadioInfo.IsBusy = false;
				PongEventArgs pongData = RadioInfo.PingResponseFromBytes(radioMessage);
				if (pongData != null) {
					OnPongReceived(this, pongData);
				}
			} else {
				RadioInfo.DataReceived();
				OnDataReceived(this, new DataReceivedEventArgs(radioMessage));
			}
		}

		/// <summary>
		/// Uses only the first three bytes of MAC. Ping is the entry point that also records
		/// TimeLastPinged.
		/// </summary>
		private void MessagePing(byte[] MAC)
		{
			int l = 10;
			byte[] packet = new byte[l];
			packet[0] = RADIO_COMMAND_PING;
			packet[1] = (byte) l;
			packet[2] = 0x08;
			packet[3] = 0x08;
			packet[4] = MAC[0];
			packet[5] = MAC[1];
			packet[6] = MAC[2];
			packet[7] = DATAPACKET_KEEPALIVE;
			packet[8] = 0xFF;
			packet[9] = 0xFF;
			SafeWrite(packet, l, true);
		}

		private void NotifySent()
		{
			OnDataSent(this, new DataSentEventArgs());
		}

		private void MessageSearchRadios()
		{
			int l = 5;
			byte[] packet = new byte[l];
			packet[0] = 0xCC;
			packet[1] = (byte) l;
			packet[2] = RADIO_COMMAND_SEARCH;
			packet[3] = 0xFF;
			packet[4] = 0xFF;
			SafeWrite(packet, l, true);
		}

		/// <summary>
		/// Layout of the 69-byte packet: name at 3–10, key from 11, 0x01 at 18, converted channel
		/// at 19, inverted system ID at 20, timeout at 21, power flag at 25, and two 0xFF bytes at
		/// 67–68. Unset bytes stay zero.
		/// </summary>
		private void MessageSetupRadio()
		{
			// Radio setting command
			int l = 69;
			byte[] buffer = new byte[l];

			buffer[0] = 0xCC;
			buffer[1] = (byte) l;
			buffer[2] = 0x05;

			// Radio channel
			buffer[19] = BC_Interop.ChannelFromSystemID(Program.PumpCollection.Channel);

			// Radio channel^0xFF
			buffer[20] = (byte) ~Program.PumpCollection.Channel;

			buffer[21] = Program.PumpCollection.BC1Timeout; // Connection Timeout: second tick on radio power (1 = 1 second)
			buffer[25] = (byte) (Program.PumpCollection.BC1HighPower ? 1 : 0);
			byte[] deskey = FormatDESKeyForRadioSettings();
			Array.Copy(deskey, 0, buffer, 11, BC_Interop.DESKEY_DEFAULT.Length); // Radio DES key

			// Radio key
			buffer[18] = 0x01;

			byte[] unitName = BC_Interop.FormatRadioNameForRadioSettings(Program.PumpCollection.BC1Name, Program.PumpCollection.UnitID);
			Array.Copy(unitName, 0, buffer, 3, 8);
			buffer[67] = 0xFF;
			buffer[68] = 0xFF;

			// Configure the radio
			RadioInfo.IsConfigured = true;
            RadioInfo.IsRadioResponsive = false;
			Program.Log("Attempting to configure radio...");

            Program.Log("Setting radio name: 0x{0}", ByteHelper.ToHexString(unitName));
			Program.Log("Setting radio DES key.");

			SafeWrite(buffer, l, true);

			RadioInfo.NeedsConfigure = false;
		}
		
		/// <summary>
		/// Errors are logged and swallowed, so callers never see a failed write. When notify is
		/// false, the write still marks the radio busy but does not update TimeLastDataSent or
		/// raise OnDataSent.
		/// </summary>
		private void SafeWrite(byte[] buffer, int length, bool notify = true) {
			if (commPort != null && commPort.IsOpen) {
				try {
					commPort.Write(buffer, 0, length);
					RadioInfo.IsBusy = true;
					if (notify) {
						RadioInfo.TimeLastDataSent = DateTimeOffset.UtcNow;
						NotifySent();
					}
				} catch (IOException e) {
					Program.Log("Comm port write error: {0}", e.Message);
				} catch (System.Exception e) {
					Program.Log("Error: {0}", e.Message);
				}
			} else {
				Program.Log("Error: radio COM port not open");
			}
		}

		/// <summary>
		/// Takes the first 4 bytes from the default key and the next 3 from BC1DESKey, leaves any
		/// rest zero, then bitwise-inverts every byte.
		/// </summary>
		private byte[] FormatDESKeyForRadioSettings()
		{
			byte[] key = new byte[BC_Interop.DESKEY_DEFAULT.Length];
			Array.Copy(BC_Interop.DESKEY_DEFAULT, 0, key, 0, 4);
			Array.Copy((byte[]) Program.PumpCollection.BC1DESKey, 0, key, 4, 3);

			for (int i=0; i<BC_Interop.DESKEY_DEFAULT.Length; i++) {
				key[i] = (byte) ~key[i];
			}

			return key;
		}

		private void RequestBasicRadioProperties()
		{
			RequestRadioCommand(RADIO_COMMAND_MAC);
		}

		/// <summary>
		/// Builds CC, length, command, FF, FF. The index l ends at 5, so packet[1] is 5 and only 5
		/// of the 32 bytes are written. For example, RADIO_COMMAND_MAC gives CC 05 11 FF FF.
		/// </summary>
		private void RequestRadioCommand(byte command)
		{
			byte[] packet = new byte[32];
			int l = 0;

			packet[l] = 0xCC;
			l++;

			l++;
			packet[l] = command;
			l++;

			packet[l] = 0xFF;
			l++;
			packet[l] = 0xFF;
			l++;

			packet[1] = (byte) l;

			// The write is sent without notify, so the 2-second status poll does not count as sent
			// data.
			SafeWrite(packet, l, false);
		}

		/// <summary>
		/// Byte 1 of the buffer is the total packet length. For example, with 0x63 0x05 … followed
		/// by 0xCC 0x08 …, the first 5 bytes become one message and the loop then waits until 8
		/// bytes follow.
		/// </summary>
		private Queue<byte[]> GetIncomingRadioMessages()
		{
			Queue<byte[]> messages = new Queue<byte[]>();
			lock (radioIncoming) {
				int infiniteLoopDetector = 0;
				while (true) {
					infiniteLoopDetector++;
					// Bounds the pass at 1000 iterations and drops all buffered bytes if it is
					// reached.
					if (infiniteLoopDetector > 1000) {
						Program.Log("Warning: infinite loop detected while reassembling radio data.");
						radioIncoming.Clear();
						break;
					}

					int msgCount = radioIncoming.Count;
					// Need total and type
					if (radioIncoming.Count < 2) {
						break;
					}

					int expectedPacketLength = radioIncoming[1];
					
					// Invalid packet length
					if (expectedPacketLength < MIN_RADIO_PACKET_LENGTH) {
						// A too-short length cannot be resynchronised, so every buffered byte is
						// dropped, including any later valid packets.
						radioIncoming.Clear();
						break;
					}

					// Message still being transmitted
					if (msgCount < expectedPacketLength) {
						break;
					}

					// An FF FF CC run inside the first packet's length discards the bytes before
					// the CC. The remaining bytes are then parsed on the next loop pass, about
					// 10 ms later.
					if (CheckForTrunactedPacket(radioIncoming)) {
						break;
					}

					var msg = radioIncoming.GetRange(0, expectedPacketLength).ToArray();
					radioIncoming.RemoveRange(0, expectedPacketLength);

					messages.Enqueue(msg);
				}
			}

			return messages;
		}

		/// <summary>
		/// The button code is sent big-endian. For example, 0x1234 gives data[8] = 0x12 and data[9]
		/// = 0x34.
		/// </summary>
		internal void SendButton(MAC address, ushort buttonCode)
		{
			const int l = 12;
			byte[] data = new byte[l];

			data[0] = GetDataPacketType();
			data[1] = l;
			// Bytes 2 and 3 hold the value that Refuse takes as tries.
			data[2] = BUTTON_TRIES;
			data[3] = BUTTON_SESSION_COUNT_REFRESH;

			data[4] = address[0];
			data[5] = address[1];
			data[6] = address[2];

			data[7] = DATAPACKET_BUTTON;
			data[8] = (byte) ((buttonCode & 0xFF00) >> 8);
			data[9] = (byte) (buttonCode & 0xFF);

			data[10] = 0xFF;
			data[11] = 0xFF;

			SafeWrite(data, l, true);
		}

		/// <summary>
		/// Returns true whenever the run is found, because the cut index is i + 2 and so always at
		/// least 2. For example, 63 0A FF FF CC … matches at i = 2, and the first 4 bytes are
		/// removed, leaving CC at the front.
		/// </summary>
		private bool CheckForTrunactedPacket(List<byte> data) {
			int trunucatedAt = -1;
			// Lead-in is which means it's an unrequested CC type
			// Only a CC inside the first packet's length cuts that packet short; one at or past
			// its end starts the next packet.
			for (int i=0; i<data.Count-3 && i+2<data[1]; i++) {
				if (data[i] == 0xFF && data[i+1] == 0xFF && data[i+2] == 0xCC) {
					trunucatedAt = i+2;
					break;
				}
			}
			
			if (trunucatedAt > 0) {
				data.RemoveRange(0, trunucatedAt);
			}

			return trunucatedAt > 0;
		}

		internal void Search()
		{
			Program.Log("Beginning to find radios...");
			MessageSearchRadios();
		}

        public DateTimeOffset TimeLastPinged { get; set; }
		internal void Ping(byte[] address)
		{
            TimeLastPinged = DateTimeOffset.UtcNow;
			MessagePing(address);
		}

		internal void Connect(byte[] address)
		{
			byte l = 10;
			byte[] packet = new byte[l];

			packet[0] = GetDataPacketType();
			packet[1] = l;
			packet[2] = DEFAULT_TRIES;
			packet[3] = DEFAULT_SESSION_COUNT_REFRESH;

			packet[4] = address[0];
			packet[5] = address[1];
			packet[6] = address[2];

			packet[7] = DATAPACKET_CONNECT;
			packet[8] = 0xFF;
			packet[9] = 0xFF;

			SafeWrite(packet, l, true);
		}

		/// <summary>
		/// Unlike Connect and KeepAlive, this sends a fixed 0x10 in bytes 2 and 3 instead of the
		/// DEFAULT_ constants.
		/// </summary>
		internal void Disconnect(MAC address)
		{
			byte l = 10;
			byte[] packet = new byte[l];

			packet[0] = GetDataPacketType();
			packet[1] = l;
			packet[2] = 0x10;
			packet[3] = 0x10;

			packet[4] = address[0];
			packet[5] = address[1];
			packet[6] = address[2];

			packet[7] = DATAPACKET_DISCONNECT;
			packet[8] = 0xFF;
			packet[9] = 0xFF;

			SafeWrite(packet, l, true);
		}

		/// <summary>
		/// The caller supplies the first byte. Each text line is 20 ASCII characters, filling bytes
		/// 8–27 and 28–47, so the 0xFF bytes land at 48 and 49.
		/// </summary>
		internal void Refuse(byte connectionType, byte tries, byte[] MAC)
		{
			byte l = 50;
			byte[] packet = new byte[l];

			packet[0] = connectionType;
			packet[1] = l;
			packet[2] = tries;
			packet[3] = tries;

			packet[4] = MAC[0];
			packet[5] = MAC[1];
			packet[6] = MAC[2];

			packet[7] = DATAPACKET_CONNECTIONREFUSED;

            string line1 = "Cannot connect to   ";
            string line2 = "a tablet unit.      ";

            Array.Copy(Encoding.ASCII.GetBytes(line1), 0, packet, 8, line1.Length);
            Array.Copy(Encoding.ASCII.GetBytes(line2), 0, packet, 28, line2.Length);

			packet[l - 2] = 0xFF;
			packet[l - 1] = 0xFF;

			SafeWrite(packet, l, true);
		}

		internal void KeepAlive(byte[] address)
		{
			byte l = 10;
			byte[] packet = new byte[l];

			packet[0] = GetDataPacketType();
			packet[1] = l;
			packet[2] = DEFAULT_TRIES;
			packet[3] = DEFAULT_SESSION_COUNT_REFRESH;

			packet[4] = address[0];
			packet[5] = address[1];
			packet[6] = address[2];

			packet[7] = DATAPACKET_KEEPALIVE;
			packet[8] = 0xFF;
			packet[9] = 0xFF;

			SafeWrite(packet, l, true);
		}

        internal void BroadcastEngineStop()
        {
            BroadcastCommand(RADIO_COMMAND_STOP);
        }

        internal void BroadcastEngineIdle()
        {
            BroadcastCommand(RADIO_COMMAND_IDLE);
        }

        /// <summary>
        /// The flood packet carries no target address, only the command byte at position 4.
        /// </summary>
        private void BroadcastCommand(byte command)
        {
            const int l = 7;
            byte[] data = new byte[l];

            data[0] = DATAPACKET_FLOOD;
            data[1] = l;

            data[2] = 0x08;
            data[3] = 0x08;

            data[4] = command;

            data[5] = 0xFF;
            data[6] = 0xFF;

            SafeWrite(data, l, true);
        }

        /// <summary>
        /// Follows the same BC1HighPower setting that MessageSetupRadio writes into byte 25 of the
        /// configuration.
        /// </summary>
        private byte GetDataPacketType()
        {
            if (Program.PumpCollection.BC1HighPower)
                return DATAPACKET_HIGHPOWER;
            return DATAPACKET_LOWPOWER;
        }
	}
}
