using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Utils;

namespace Norvator.RadioCheck.Comm
{
    public delegate void RadioConnected(object sender, EventArgs e);
    
    /// <summary>
    /// Owns the serial link to the site radio. The constructor opens the port; Start runs a
    /// background loop that polls status, sends configuration when pending and hands reassembled
    /// frames to ReadRadioIncoming. Received bytes pass from the port's event thread to the loop
    /// through radioIncoming, always under its lock.
    /// </summary>
    public class Radio : IDisposable
    {
        private bool _disposed;

        private SerialPort commPort;
        private const int RADIO_BAUD = 57600;

        private readonly Thread sendThread;

        /// <summary>
        /// Both events start with an empty handler so they can be raised without a null check when
        /// nobody subscribed.
        /// </summary>
        internal event PongReceived OnPongReceived = delegate { };
        internal event RadioConnected OnRadioConnected = delegate { };

        internal const byte RADIO_COMMAND_MAC = 0x11;
        internal const byte RADIO_COMMAND_SEARCH = 0x10;
        internal const byte RADIO_COMMAND_PING = 0x70;

        private byte[] DESKEY_CURRENT = BC_Interop.DESKEY_DEFAULT;
        private byte[] REDIAL_MAC_CURRENT = BC_Interop.REDIAL_MAC_DEFAULT;

        private bool done;

        /// <summary>
        /// The first status request goes out two seconds after construction; the expiry check is
        /// due on the loop's first pass.
        /// </summary>
        private DateTimeOffset timeToRequestRadioStatus = DateTimeOffset.UtcNow.AddSeconds(2.0);
        private DateTimeOffset timeToCheckRadioStatus = DateTimeOffset.UtcNow;
        
        /// <summary>
        /// Smallest frame: start byte, length byte, command and the two 0xFF trailer bytes, e.g. CC
        /// 05 11 FF FF from RequestRadioCommand.
        /// </summary>
        private const int MIN_RADIO_PACKET_LENGTH = 5;
        private DateTimeOffset connectionDeadline = DateTimeOffset.MaxValue;
        private List<byte> radioIncoming = new List<byte>();

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Radio()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Setting done ends Loop on its next pass, within about one 100 ms sleep. The port is
        /// disposed only on the explicit path, since from the finalizer it may already be
        /// collected. Repeated calls return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            done = true;

            if (disposing && commPort != null)
            {
                commPort.Dispose();
            }

            _disposed = true;
        }

        public Radio(string portName)
        {
            this.RadioInfo = new RadioModule();

            this.RadioInfo.OnBasicConnectedChanged += new BasicConnectionChanged(RadioInfo_OnBasicConnectedChanged);
            this.RadioInfo.PropertyChanged += RadioInfo_PropertyChanged;
            this.RadioInfo.OnRadioReset += RadioInfo_OnRadioReset;
            
            // Open throws if the port can't be opened, so a failed constructor leaves no thread
            // behind.
            commPort = new SerialPort()
            {
                PortName = portName,
                BaudRate = RADIO_BAUD,
            };
            commPort.Open();

            commPort.DataReceived += DataReceived;
            MonoSerialAdapter.Attach(commPort, DataReceived);

            Program.Log("Connecting to radio on {0}...", commPort.PortName);
            // Created but not started; Start launches it. As a background thread it won't keep the
            // process alive on exit.
            sendThread = new Thread(Loop) { IsBackground = true };
        }

        private void RadioInfo_OnRadioReset(object sender, Common.Comm.EventArgs.RadioResetEventArgs e)
        {
            Program.Log("Radio has reset - re-sending configuration.");
            // Only flags the work; Loop sends the configuration once the radio is no longer busy.
            this.RadioInfo.NeedsConfigure = true;
        }

        private void RadioInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names are matched as strings and must equal the names RadioModule raises.
            if (e.PropertyName == "IsRadioConfigured" || e.PropertyName == "IsRadioResponsive")
            {
                Program.Log("Radio configuration: {0}", this.RadioInfo.IsRadioResponsive ? "OK" : "FAIL");
                if (this.RadioInfo.IsRadioResponsive)
                {
                    Program.Log("{0}", this.RadioInfo.Version);
                    Program.Log("MAC: {0}", this.RadioInfo.LocalMAC);
                    Program.Log("Channel: {0}", Program.Settings.Channel.Value);
                    Program.Log("Voltage: {0}V", this.RadioInfo.Voltage);
                    Program.Log("Temperature: {0}C", this.RadioInfo.Temperature);
                    this.OnRadioConnected(this, new System.EventArgs());
                }
            }
        }

        private void RadioInfo_OnBasicConnectedChanged(object sender, BasicConnectionChangedEventArgs e)
        {
            Program.Log("Connection to radio: {0}", e.Status);
        }

        /// <summary>
        /// Called when there is incoming data on the serial port.
        /// </summary>
        /// <param name="sender">Object that sent the event (eg. the serial port that's sending data</param>
        /// <param name="e">Details about the incoming data</param>
        private void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Because this runs in another thread, we should catch all errors here or the
            // whole application will be terminated if a problem occurs in this function.
            // In addition calling Program.Log() from a separate thread will cause an
            // InvalidOperationException to occur if we don't use Invoke in Program.Log().
            try
            {
                SerialPort ourCommPort = (SerialPort)sender;  // Get the serial port that contains received data
                if (!ourCommPort.IsOpen)
                {
                    // No need to do anything if the COM port is closed
                    return;
                }

                // Bytes can keep arriving while this runs, so it drains until the driver buffer is
                // empty.
                while (ourCommPort.BytesToRead > 0)
                {
                    // There is data waiting to be read on the serial port.  Get it
                    // and store it in the Queue of all data received.
                    int bytesReceived = ourCommPort.BytesToRead; // Get the number of bytes received.
                    byte[] dataBuffer = new byte[bytesReceived]; // Create buffer to store the data
                    ourCommPort.Read(dataBuffer, 0, bytesReceived); // Copy the data received to the buffer

                    // Copy received data to Queue holding all data received.  We have to lock the Queue
                    // here to ensure we don't access it when the main application is also accessing it.
                    lock (this.radioIncoming)
                    {
                        this.radioIncoming.AddRange(dataBuffer);
                    }  // Lock of Queue released after this point
                }
            }
            // Catch any errors that occur, so that the fuel application doesn't completely crash
            catch (Exception ex)
            {
                Program.Log("Error retrieving data from radio. {0}", ex.Message);
            }
        }

        /// <summary>
        /// A thread can be started only once, so a second call throws.
        /// </summary>
        public void Start()
        {
            sendThread.Start();
            this.RadioInfo.NeedsConfigure = true;
        }

        public void Setup()
        {
            this.RadioInfo.NeedsConfigure = true;
        }

        public RadioModule RadioInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// One pass every 100 ms plus work: timers, busy timeout, pending configuration, then
        /// parsing received frames. Timer resolution is therefore about one pass.
        /// </summary>
        private void Loop()
        {
            while (!done)
            {
                //if busy for longer than the connection deadline, pretend we heard back
                if (DateTimeOffset.UtcNow > connectionDeadline)
                {
                    connectionDeadline = DateTimeOffset.MaxValue;
                }

                //generally after each time through a loop, check for timeouts
                if (DateTimeOffset.UtcNow > timeToCheckRadioStatus)
                {
                    timeToCheckRadioStatus = DateTimeOffset.UtcNow.AddSeconds(0.5);
                    this.RadioInfo.CheckForConnectionExpiry();
                }

                //refresh the radio's status on a regular basis
                if (DateTimeOffset.UtcNow > timeToRequestRadioStatus)
                {
                    // Scheduled from now, so status requests are at least two seconds apart. Each
                    // request marks the radio busy, which holds back configuration until a reply
                    // arrives or the timeout below clears it.
                    timeToRequestRadioStatus = DateTimeOffset.UtcNow.AddSeconds(2.0);
                    RequestBasicRadioProperties();
                }

                if (this.RadioInfo.IsBusy)
                {
                    // Clears a busy state no reply ended, so a lost answer can't block
                    // configuration for more than about two seconds after the radio last talked.
                    if ((DateTimeOffset.UtcNow - this.RadioInfo.TimeLastTalkedToRadio).TotalSeconds > 2.0)
                    {
                        this.RadioInfo.IsBusy = false;
                    }
                }

                // MessageSetupRadio sets IsConfigured straight away, so this re-queues
                // configuration only after something else clears it while the radio still
                // responds.
                if (this.RadioInfo.IsRadioResponsive && !this.RadioInfo.IsConfigured && !this.RadioInfo.IsBusy)
                {
                    this.RadioInfo.NeedsConfigure = true;
                }

                //configure the radio if that's pending
                if (this.RadioInfo.NeedsConfigure && !this.RadioInfo.IsBusy)
                {
                    connectionDeadline = DateTimeOffset.UtcNow.AddSeconds(5.0); //give 5 seconds for the setup delay

                    MessageSetupRadio();
                }
                
                //take care of incoming traffic
                Queue<byte[]> incomingPackets = this.GetIncomingRadioMessages();
                // Each frame gets its own try, so one bad frame doesn't lose the rest of the
                // batch.
                while (incomingPackets.Count > 0)
                {
                    try
                    {
                        ReadRadioIncoming(incomingPackets.Dequeue());
                    }
                    catch (Exception ex)
                    {
                        Program.Log("Error parsing incoming radio packet: {0}", ex.ToString());
                    }
                }

                Thread.Sleep(100); //sleeping is boring
            }
        }

        /// <summary>
        /// Dispatches on the first byte: 0xCC radio reply, 0x63 ping response, 0x64 data notice.
        /// Only the first two end the busy state. Expects a non-empty array; frames from
        /// GetIncomingRadioMessages always hold at least five bytes.
        /// </summary>
        public void ReadRadioIncoming(byte[] radioMessage)
        {
            if (radioMessage[0] == 0xCC)
            {
                this.RadioInfo.IsBusy = false;
                //this is a message from the radio itself, intended for this app. parse it.
                bool emptyResults = false;
                // FromBytes errors are logged here, so they never reach Loop's per-frame handler.
                try
                {
                    //this function will tell us if the search list was empty, and if it's good it'll populate the RadioInfo object
                    this.RadioInfo.FromBytes(radioMessage, ref emptyResults);
                }
                catch (Exception ex)
                {
                    Program.Log("Error parsing radio 0xCC packet: {0}", ex.ToString());
                }
            }
            else if (radioMessage[0] == 0x63)
            {
                this.RadioInfo.IsBusy = false;
                //this is a ping response message, deal with it
                var pongInfo = PingResponseFromBytes(radioMessage);
                if (pongInfo != null)
                {
                    this.OnPongReceived(this, pongInfo);
                }
            }
            else if (radioMessage[0] == 0x64)
            {
                //data transfer!
                this.RadioInfo.DataReceived();
            }
            else
            {
                Program.Log("Received unexpected radio data: ");
                Program.Log(ByteHelper.ToHexString(radioMessage));
            }
        }

        /// <summary>
        /// Throws for frames under ten bytes, which Loop logs after IsBusy was already cleared.
        /// Never returns null.
        /// </summary>
        private PongEventArgs PingResponseFromBytes(byte[] message)
        {
            if (message.Length < 10)
            {
                throw new ArgumentException("Ping response shorter than expected.");
            }

            // Byte 2 nonzero means success; bytes 4 to 7 carry tx, rx and the two RSSI values.
            // Bytes 3, 8 and 9 are not read.
            bool ok = (message[2] != 0);
            byte tx = message[4];
            byte rx = message[5];
            int rssiTX = message[6];
            int rssiRX = message[7];

            return new PongEventArgs(ok, tx, rx, rssiTX, rssiRX);
        }

        /// <summary>
        /// Fixed 10-byte frame, matching the 0x0A length byte, that starts with the command rather
        /// than 0xCC. Only the first three bytes of MAC are used, so it must hold at least three.
        /// </summary>
        private void MessagePing(byte[] MAC)
        {
            Byte[] ping = new byte[10];

            ping[0] = RADIO_COMMAND_PING;
            ping[1] = 0x0A; //length
            ping[2] = 0x08;
            ping[3] = 0x08; //addr size
            ping[4] = MAC[0];
            ping[5] = MAC[1];
            ping[6] = MAC[2];
            ping[7] = 0xFF; //own MAC
            ping[8] = 0xFF;
            ping[9] = 0xFF;

            this.SafeWrite(ping, ping.Length);
        }

        /// <summary>
        /// Writes straight to the port instead of through SafeWrite: a closed port throws to the
        /// caller, and IsBusy and TimeLastDataSent stay unchanged.
        /// </summary>
        private void MessageSearchRadios()
        {
            Byte[] search = new byte[5];
            search[0] = 0xCC;
            search[1] = 0x05; //length
            search[2] = RADIO_COMMAND_SEARCH;
            search[3] = 0xFF;
            search[4] = 0xFF;

            commPort.Write(search, 0, search.Length);
        }
        
        /// <summary>
        /// Of the 128-byte buffer only the first 0x45 = 69 bytes are sent, ending with the 0xFF
        /// pair at 67 and 68. Layout: name 3 to 10, DES key from 11, DES flag 18, channel 19 and
        /// its complement 20, redial MAC from 22, flag 25. Unset bytes are zero.
        /// </summary>
        private void MessageSetupRadio()
        {
            Byte[] configMessage = new byte[128];
            configMessage[0] = 0xCC; //packet start
            configMessage[1] = 0x45; //packet length
            configMessage[2] = 0x05; //set params command
            configMessage[19] = BC_Interop.ChannelFromSystemID(Program.Settings.Channel.Value);
            // Complement of the setting value kept to one byte, e.g. 3 gives 0xFC.
            configMessage[20] = (byte)~Program.Settings.Channel.Value;
            configMessage[21] = 0x00; //disable power change
            configMessage[25] = 0x01; //enable indicated packet
            
            byte[] deskey = FormatDESKeyForRadioSettings();
            // DESKEY_CURRENT is never reassigned here, so this length matches the key from
            // FormatDESKeyForRadioSettings.
            Array.Copy(deskey, 0, configMessage, 11, this.DESKEY_CURRENT.Length);
            Array.Copy(this.REDIAL_MAC_CURRENT, 0, configMessage, 22, this.REDIAL_MAC_CURRENT.Length);

            // Set after the key copy so the flag stands even if the key runs past byte 17.
            configMessage[18] = 0x01; //enable DES transmit

            //DO NOT WRITE the global PassCode...
            byte[] unitName = BC_Interop.FormatRadioNameForRadioSettings(
                Program.Pumps.BC1Name, 
                Program.Pumps.UnitID);
            // Takes exactly eight name bytes; the formatted name must hold at least eight.
            Array.Copy(unitName, 0, configMessage, 3, 8);

            configMessage[67] = 0xFF;
            configMessage[68] = 0xFF;

            // Set before sending: IsConfigured true keeps Loop from re-queuing configuration, and
            // responsiveness stays false until the radio confirms.
            this.RadioInfo.IsConfigured = true; //will be set false when radio fails to config
            this.RadioInfo.IsRadioResponsive = false; //radio hasn't talked with us yet
            this.RadioInfo.IsRadioResponsive = false; //will be set true when we get a good config

            Program.Log("Attempting to configure radio...");
            Program.Log("Setting radio name: 0x{0}", ByteHelper.ToHexString(unitName));
            Program.Log("Setting radio DES key.");

            SafeWrite(configMessage, configMessage[1]);
            // Cleared whether or not the write succeeded; SafeWrite reports failure only in the
            // log.
            this.RadioInfo.NeedsConfigure = false;
        }

        /// <summary>
        /// Writes only to an open port and logs failures instead of throwing. A successful write
        /// marks the radio busy; notify false leaves TimeLastDataSent alone, as for the periodic
        /// status requests.
        /// </summary>
        private void SafeWrite(byte[] buffer, int length, bool notify = true)
        {
            //make sure the port is currently open
            if (commPort != null && commPort.IsOpen)
            {
                try
                {
                    commPort.Write(buffer, 0, length);
                    this.RadioInfo.IsBusy = true;
                    if (notify)
                    {
                        this.RadioInfo.TimeLastDataSent = DateTimeOffset.UtcNow;
                    }
                }
                catch (System.IO.IOException ex)
                {
                    Program.Log("Comm port write error: {0}", ex.Message);
                }
                catch (Exception ex)
                {
                    Program.Log("Error: {0}", ex.Message);
                }
            }
            else
            {
                Program.Log("Error: radio COM port not open");
            }
        }

        /// <summary>
        /// Key length follows DESKEY_DEFAULT: bytes 0 to 3 from the default key, 4 to 6 from
        /// BC1DESKey, which needs three bytes, any further bytes zero. In compatible mode every
        /// byte is inverted, zero tail included, e.g. 0x12 becomes 0xED and 0x00 becomes 0xFF.
        /// </summary>
        private byte[] FormatDESKeyForRadioSettings()
        {
            byte[] key = new byte[BC_Interop.DESKEY_DEFAULT.Length];
            Array.Copy(BC_Interop.DESKEY_DEFAULT, 0, key, 0, 4);
            Array.Copy((byte[])Program.Pumps.BC1DESKey, 0, key, 4, 3);
            if (Program.Pumps.BC1Compatible)
            {
                //for compatibility, everything has to be bitwise-not'd
                for (int i = 0; i < BC_Interop.DESKEY_DEFAULT.Length; i++)
                {
                    key[i] = (byte)~key[i];
                }
            }
            return key;
        }

        private void RequestBasicRadioProperties()
        {
            this.RequestRadioCommand(RADIO_COMMAND_MAC); //mac only
        }

        /// <summary>
        /// Frame is CC, length, command, FF FF; the length byte is filled from pos once built, so a
        /// MAC request is CC 05 11 FF FF. Only those five bytes of the 32-byte buffer are sent.
        /// </summary>
        private void RequestRadioCommand(byte command)
        {
            byte[] macRequestMessage = new byte[32];
            int pos = 0;

            macRequestMessage[pos++] = 0xCC;//start
            pos++;//length (replaced at end of function)
            macRequestMessage[pos++] = command;//command
            macRequestMessage[pos++] = 0xFF;
            macRequestMessage[pos++] = 0xFF;

            macRequestMessage[1] = (byte)pos;
            this.SafeWrite(macRequestMessage, pos, false);
        }
        
        /// <summary>
        /// Splits buffered bytes into whole frames, using byte 1 as the total length including
        /// start and length bytes. Under two bytes or a partial frame waits for more data; a length
        /// under five discards the whole buffer. E.g. CC 05 11 FF FF followed by more data yields
        /// one frame and leaves the rest for the next round.
        /// </summary>
        private Queue<byte[]> GetIncomingRadioMessages()
        {
            Queue<byte[]> results = new Queue<byte[]>();

            lock (this.radioIncoming)
            {
                int infiniteLoopDetector = 0;

                while (true)
                {
                    //sanity check to detect infinite loops
                    //(something bad happening in this loop constantly, which could cause a serious issue)
                    infiniteLoopDetector++;
                    // Caps the rounds per call at 1000; hitting it drops all buffered bytes.
                    if (infiniteLoopDetector > 1000)
                    {
                        Program.Log("Warning: infinite loop detected while reassembling radio data.");
                        this.radioIncoming.Clear(); //nuke the arrays
                        break;
                    }
                    
                    int totalByteCount = this.radioIncoming.Count;
                    if (this.radioIncoming.Count < 2)
                    {
                        break; //no data
                    }

                    int lenIncludingFirstTwoBytes = this.radioIncoming[1];
                    if (lenIncludingFirstTwoBytes < MIN_RADIO_PACKET_LENGTH)
                    {
                        this.radioIncoming.Clear(); //nuke the arrays
                        break; //sanity length check
                    }
                    else if (totalByteCount < lenIncludingFirstTwoBytes)
                    {
                        break; //incomplete data
                    }
                    else if (CheckForTrunactedPacket(this.radioIncoming))
                    {
                        //we're missing something up front
                        break;
                    }

                    // Reached only when no leading bytes were dropped; after a resync the
                    // realigned frame waits for the next Loop pass.
                    byte[] next = this.radioIncoming.GetRange(
                        0, lenIncludingFirstTwoBytes).ToArray();

                    this.radioIncoming.RemoveRange(
                        0, lenIncludingFirstTwoBytes);

                    results.Enqueue(next);
                }
            }

            return results;
        }

        /// <summary>
        /// It's tricky to determine whether the incoming serial packets are complete, because they could
        /// actually be combined with the tail end of a previous packet.
        /// 
        /// This function tries to detect that one condition (the most common) and it removes the leading
        /// stuff (before the 0xFFFFCC part. If it returns true, the packet is guaranteed not to be good.
        /// </summary>
        private bool CheckForTrunactedPacket(List<byte> data)
        {
            // Scans only when the buffer doesn't start with 0xCC. Finds FF FF CC and drops
            // everything before the CC, e.g. 12 FF FF CC 05 loses three bytes. The scan never
            // treats the last byte as the CC. False when nothing was found, and the frame is then
            // taken as it stands.
            int position = -1;
            if (data[0] != 0xCC)
            {
                for (int i = 0; i < data.Count - 3; i++)
                {
                    if (data[i] == 0xFF && data[i + 1] == 0xFF && data[i + 2] == 0xCC)
                    {
                        position = i + 2; //terminates the loop
                        break;
                    }
                }

                if (position > 0)
                {
                    data.RemoveRange(0, position); //remove the portions before the start bytes so the next rounds will catch it
                }
            }

            return (position > 0);
        }

        internal void Search()
        {
            Program.Log("Beginning to find radios...");
            this.MessageSearchRadios();
        }

        internal void Ping(RadioItem item)
        {
            Program.Log("Pinging {0}", item);
            this.MessagePing((byte[])item.Address);
        }
    }
}
