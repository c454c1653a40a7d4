using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Comm.Packets;
using Norvator.Common.Comm.TCP;
using Norvator.Common.Utils;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Norvator.Common.Comm
{
    /// <summary>
    /// Client for the internet gateway. A background thread connects, identifies the unit, reads,
    /// keeps the link alive and reconnects; Send writes on the caller's thread. Events are raised
    /// on the background thread.
    ///
    /// Every message, both ways, is one frame: [length high][length low][NetCommandType][body],
    /// where length counts the type byte and the body, so a Keepalive is 00 01 06.
    /// Unit to gateway:
    /// - ConnectionRequest, body [UnitID][Channel][UID, 12 bytes][SkyWave ID, ASCII, may be
    ///   empty]: first thing after connecting, and again whenever UnitID, Channel or the SkyWave
    ///   ID change. UID is the start of DeviceInfo.FingerPrint(), zeros if there is none.
    /// - Data, body one inner BC2 frame [len][from][to][channel][seq][cmd][payload].
    /// - Keepalive, empty, after KEEPALIVE_SECONDS of sending nothing while connected.
    /// - ConnectionTerminated, empty, on Dispose.
    /// Gateway to unit:
    /// - ConnectionAllowed, empty: State becomes Connected and the unit counts as provisioned.
    /// - ConnectionRefused, body [NetRefusalType]: the unit closes and retries after
    ///   RECONNECT_SECONDS. NotProvisioned sets IsNotYetProvisioned.
    /// - UnprovisionedAnnounce, empty: the unit is not (or no longer) provisioned; handled as a
    ///   NotProvisioned refusal.
    /// - Data, body one or more whole inner frames, raised as they are through OnDataReceived.
    /// - DataAcknowledged (empty) or DataRejected ([NetRefusalType]): one per Data frame of the
    ///   unit, in order.
    /// - Keepalive, empty: the answer to each Keepalive of the unit.
    /// - ConnectionTerminated: the unit closes and reconnects after RECONNECT_SECONDS.
    /// A gateway that sends nothing for SILENCE_SECONDS is taken as gone.
    /// </summary>
    public class TCPModule : IDisposable
    {
        private const int UID_LENGTH = 12;
        private const int RECONNECT_SECONDS = 5;
        private const int KEEPALIVE_SECONDS = 10;
        private const int SILENCE_SECONDS = 30;
        private const int POLL_MICROSECONDS = 100000;

        private readonly string server;
        private readonly ushort port;
        private readonly object sync = new object();
        private readonly object writeLock = new object();
        private readonly ManualResetEvent wake = new ManualResetEvent(false);
        private readonly Queue<BaseOutgoingPacket> awaitingAck = new Queue<BaseOutgoingPacket>();
        private readonly List<byte> incoming = new List<byte>();

        private Thread worker;
        private volatile bool disposed;
        private TcpClient client;
        private NetworkStream stream;
        private DateTimeOffset lastSent;
        private DateTimeOffset lastReceived;
        private byte[] uid;

        private byte unitID;
        private byte channel;
        private string skyWaveID = string.Empty;
        private volatile bool identityChanged;

        private TCPConnectionState state = TCPConnectionState.Disconnected;
        private bool isNotYetProvisioned;

        public event EventHandler<TCPConnectionChangeEventArgs> OnConnectionChanged;
        public event EventHandler<TCPDataEventArgs> OnDataReceived;
        public event EventHandler<TCPErrorEventArgs> OnError;
        public event EventHandler<TCPLogEventArgs> OnLog;
        public event EventHandler<TCPProvisionStateChangedEventArgs> OnProvisionChanged;


        public TCPModule(string server, ushort port)
        {
            this.server = server;
            this.port = port;
        }


        public byte UnitID
        {
            get { return unitID; }
            set
            {
                lock (sync)
                {
                    if (unitID == value) return;
                    unitID = value;
                    identityChanged = true;
                }
            }
        }

        public byte Channel
        {
            get { return channel; }
            set
            {
                lock (sync)
                {
                    if (channel == value) return;
                    channel = value;
                    identityChanged = true;
                }
            }
        }

        public TCPConnectionState State
        {
            get { return state; }
            private set
            {
                if (state == value) return;
                state = value;
                OnConnectionChanged?.Invoke(this, new TCPConnectionChangeEventArgs(value));
            }
        }

        /// <summary>
        /// True after the gateway refused the unit as not provisioned, until it allows it.
        /// </summary>
        public bool IsNotYetProvisioned
        {
            get { return isNotYetProvisioned; }
            private set
            {
                if (isNotYetProvisioned == value) return;
                isNotYetProvisioned = value;
                OnProvisionChanged?.Invoke(this, new TCPProvisionStateChangedEventArgs(!value));
            }
        }


        /// <summary>
        /// The cell/sat modem's ID, sent with the identity. An empty ID (modem gone) keeps the
        /// last one.
        /// </summary>
        public void SetSkyWaveID(string id)
        {
            if (string.IsNullOrWhiteSpace(id)) return;
            lock (sync)
            {
                if (skyWaveID == id) return;
                skyWaveID = id;
                identityChanged = true;
            }
        }


        /// <summary>
        /// Starts connecting in the background, retrying until Dispose. Later calls do nothing.
        /// </summary>
        public void TryConnect()
        {
            lock (sync)
            {
                if (worker != null || disposed) return;
                worker = new Thread(Run) { IsBackground = true, Name = "TCPModule" };
                worker.Start();
            }
        }


        public void Send(byte[] buffer, int length)
        {
            Send(buffer, length, null);
        }


        /// <summary>
        /// Sends one inner frame. packet is named in the log if the gateway rejects it. Dropped with a
        /// log line unless Connected; a write error closes the link, which then reconnects.
        /// </summary>
        public void Send(byte[] buffer, int length, BaseOutgoingPacket packet)
        {
            if (State != TCPConnectionState.Connected)
            {
                Log("Not connected; dropped {0}.", (object)packet ?? "data");
                return;
            }

            try
            {
                WriteFrame(NetCommandType.Data, buffer, length, packet);
            }
            catch (Exception exception)
            {
                Error(exception);
                lock (writeLock)
                {
                    client?.Close();
                }
            }
        }


        private void Run()
        {
            while (!disposed)
            {
                try
                {
                    Connect();
                    Receive();
                }
                catch (Exception exception)
                {
                    if (!disposed) Error(exception);
                }

                Close();
                wake.WaitOne(TimeSpan.FromSeconds(RECONNECT_SECONDS));
            }
        }


        private void Connect()
        {
            State = TCPConnectionState.Connecting;
            Log("Connecting to {0}:{1}.", server, port);

            TcpClient connecting = new TcpClient();
            connecting.Connect(server, port);
            lock (writeLock)
            {
                client = connecting;
                stream = connecting.GetStream();
            }

            lastReceived = DateTimeOffset.UtcNow;
            SendIdentity();
        }


        private void SendIdentity()
        {
            if (uid == null) uid = DeviceUID();

            byte[] body;
            lock (sync)
            {
                identityChanged = false;
                byte[] id = Encoding.ASCII.GetBytes(skyWaveID);
                body = new byte[2 + UID_LENGTH + id.Length];
                body[0] = unitID;
                body[1] = channel;
                Buffer.BlockCopy(uid, 0, body, 2, UID_LENGTH);
                Buffer.BlockCopy(id, 0, body, 2 + UID_LENGTH, id.Length);
                Log("Identifying as unit {0} on channel {1}, SkyWave ID '{2}'.", unitID, channel, skyWaveID);
            }

            WriteFrame(NetCommandType.ConnectionRequest, body, body.Length, null);
        }


        /// <summary>
        /// The first 12 bytes of the machine fingerprint. It is Windows-only, so elsewhere, or
        /// on a machine with no network adapter, the UID is zeros.
        /// </summary>
        private byte[] DeviceUID()
        {
            byte[] result = new byte[UID_LENGTH];
            try
            {
                byte[] fingerprint = DeviceInfo.FingerPrint();
                if (fingerprint != null)
                {
                    Buffer.BlockCopy(fingerprint, 0, result, 0, Math.Min(UID_LENGTH, fingerprint.Length));
                }
            }
            catch (Exception exception)
            {
                Error(exception);
            }
            return result;
        }


        /// <summary>
        /// Reads until the gateway closes, refuses or falls silent, or the module is disposed.
        /// </summary>
        private void Receive()
        {
            byte[] chunk = new byte[4096];
            while (!disposed)
            {
                if (identityChanged) SendIdentity();

                if (State == TCPConnectionState.Connected && (DateTimeOffset.UtcNow - lastSent).TotalSeconds > KEEPALIVE_SECONDS)
                {
                    WriteFrame(NetCommandType.Keepalive, new byte[0], 0, null);
                }

                if ((DateTimeOffset.UtcNow - lastReceived).TotalSeconds > SILENCE_SECONDS)
                {
                    Log("Gateway silent for {0} s.", SILENCE_SECONDS);
                    return;
                }

                if (!client.Client.Poll(POLL_MICROSECONDS, SelectMode.SelectRead)) continue;

                int count = stream.Read(chunk, 0, chunk.Length);
                if (count == 0)
                {
                    Log("Gateway closed the connection.");
                    return;
                }

                lastReceived = DateTimeOffset.UtcNow;
                byte[] data = new byte[count];
                Buffer.BlockCopy(chunk, 0, data, 0, count);
                incoming.AddRange(data);

                if (!ReadFrames()) return;
            }
        }


        /// <summary>
        /// Handles every whole frame in the buffer. False when the link must close.
        /// </summary>
        private bool ReadFrames()
        {
            while (incoming.Count >= 2)
            {
                int length = (incoming[0] << 8) | incoming[1];
                if (incoming.Count < 2 + length) break;

                byte[] frame = incoming.GetRange(2, length).ToArray();
                incoming.RemoveRange(0, 2 + length);
                if (length == 0) continue;

                byte[] body = new byte[length - 1];
                Buffer.BlockCopy(frame, 1, body, 0, body.Length);
                if (!Handle((NetCommandType)frame[0], body)) return false;
            }
            return true;
        }


        private bool Handle(NetCommandType command, byte[] body)
        {
            NetRefusalType reason = body.Length > 0 ? (NetRefusalType)body[0] : NetRefusalType.NoData;
            switch (command)
            {
                case NetCommandType.ConnectionAllowed:
                    Log("Connection allowed.");
                    IsNotYetProvisioned = false;
                    State = TCPConnectionState.Connected;
                    return true;

                case NetCommandType.ConnectionRefused:
                    Log("Connection refused: {0}.", reason);
                    if (reason == NetRefusalType.NotProvisioned) IsNotYetProvisioned = true;
                    return false;

                case NetCommandType.UnprovisionedAnnounce:
                    Log("Unit not provisioned.");
                    IsNotYetProvisioned = true;
                    return false;

                case NetCommandType.ConnectionTerminated:
                    Log("Connection terminated by the gateway.");
                    return false;

                case NetCommandType.Data:
                    OnDataReceived?.Invoke(this, new TCPDataEventArgs(body));
                    return true;

                case NetCommandType.DataAcknowledged:
                case NetCommandType.DataRejected:
                    BaseOutgoingPacket packet = null;
                    lock (writeLock)
                    {
                        if (awaitingAck.Count > 0) packet = awaitingAck.Dequeue();
                    }
                    if (command == NetCommandType.DataRejected)
                    {
                        Log("Gateway rejected {0}: {1}.", (object)packet ?? "data", reason);
                    }
                    return true;

                case NetCommandType.Keepalive:
                    return true;

                default:
                    Log("Ignored {0} from the gateway.", command);
                    return true;
            }
        }


        private void WriteFrame(NetCommandType command, byte[] body, int length, BaseOutgoingPacket packet)
        {
            byte[] frame = new byte[3 + length];
            frame[0] = (byte)((length + 1) >> 8);
            frame[1] = (byte)(length + 1);
            frame[2] = (byte)command;
            Buffer.BlockCopy(body, 0, frame, 3, length);

            lock (writeLock)
            {
                if (stream == null) return;
                stream.Write(frame, 0, frame.Length);
                lastSent = DateTimeOffset.UtcNow;
                if (command == NetCommandType.Data) awaitingAck.Enqueue(packet);
            }
        }


        private void Close()
        {
            lock (writeLock)
            {
                client?.Close();
                client = null;
                stream = null;
                awaitingAck.Clear();
            }
            incoming.Clear();
            State = TCPConnectionState.Disconnected;
        }


        private void Log(string format, params object[] args)
        {
            OnLog?.Invoke(this, new TCPLogEventArgs(string.Format(format, args)));
        }


        private void Error(Exception exception)
        {
            OnError?.Invoke(this, new TCPErrorEventArgs(exception));
        }


        /// <summary>
        /// Tells the gateway the unit is leaving and stops the background thread.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;
            disposed = true;

            try
            {
                WriteFrame(NetCommandType.ConnectionTerminated, new byte[0], 0, null);
            }
            catch (Exception)
            {
            }

            wake.Set();
            lock (writeLock)
            {
                client?.Close();
            }
        }
    }
}
