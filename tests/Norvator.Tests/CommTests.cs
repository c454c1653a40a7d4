/*
 * Tests the communication layer over real loopback sockets. A TcpListener plays the gateway, and
 * the frame helpers below let each test script its exchange with a TCPModule one frame at a time.
 * Other tests check portal login against an HttpListener on a free local port, and the completion
 * and equivalence rules of outgoing packets. The rest cover the parsing of extended command codes
 * and command strings. Every blocking wait is bounded by the shared Timeout, so a silent peer
 * fails the test instead of hanging it.
 */
using Norvator.Common.Auth;
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Comm.Packets;
using Norvator.Common.Comm.TCP;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Norvator.Tests
{
    public class CommTests
    {
        /// <summary>
        /// This bounds every wait and every socket read in the class. A wait that runs out fails
        /// its assertion, and a read that runs out throws an IOException from the NetworkStream.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        // Gateway framing: [length high][length low][NetCommandType][body], length = 1 + body.
        private static void WriteFrame(NetworkStream stream, NetCommandType command, params byte[] body)
        {
            // The length counts the command byte plus the body and is sent big-endian. A 3-byte
            // body gives 4, sent as 0x00 0x04. A 300-byte body gives 301, sent as 0x01 0x2D,
            // because the byte cast keeps only the low eight bits. An empty body, as for
            // ConnectionAllowed, gives 0x00 0x01 followed by the command.
            byte[] frame = new byte[] { (byte)((body.Length + 1) >> 8), (byte)(body.Length + 1), (byte)command }.Concat(body).ToArray();
            stream.Write(frame, 0, frame.Length);
        }

        /// <summary>
        /// This is the reverse of WriteFrame. It reads the two-byte big-endian length, then exactly
        /// that many bytes, and returns everything after the command byte, so a frame with no body
        /// yields an empty array.
        /// </summary>
        private static byte[] ReadFrame(NetworkStream stream, out NetCommandType command)
        {
            byte[] header = ReadExactly(stream, 2);
            byte[] frame = ReadExactly(stream, (header[0] << 8) | header[1]);
            command = (NetCommandType)frame[0];
            return frame.Skip(1).ToArray();
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked for, so the loop keeps reading until count
        /// bytes are in. A return of 0 means the peer closed the connection; it becomes an
        /// EndOfStreamException so the loop cannot spin forever.
        /// </summary>
        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n == 0) throw new EndOfStreamException();
                read += n;
            }
            return data;
        }

        /// <summary>
        /// The accepted stream gets a read timeout, so the ReadFrame calls that follow fail after
        /// Timeout instead of blocking.
        /// </summary>
        private static TcpClient Accept(TcpListener listener)
        {
            var accept = listener.AcceptTcpClientAsync();
            Assert.True(accept.Wait(Timeout), "TCPModule did not connect");
            accept.Result.GetStream().ReadTimeout = (int)Timeout.TotalMilliseconds;
            return accept.Result;
        }

        /// <summary>
        /// Port 0 lets the OS pick a free port, which is read back from LocalEndpoint and handed to
        /// the module. The handlers are attached before TryConnect so the Connected event cannot be
        /// missed. The reset events let the test wait, bounded by Timeout, for events the module
        /// raises on its own.
        /// </summary>
        [Fact]
        public void TCPModule_IdentifiesAndExchangesData()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var tcp = new TCPModule("127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port);
            try
            {
                var connected = new ManualResetEventSlim();
                var received = new ManualResetEventSlim();
                byte[] receivedData = null;
                tcp.OnConnectionChanged += (s, e) => { if (e.State == TCPConnectionState.Connected) connected.Set(); };
                tcp.OnDataReceived += (s, e) => { receivedData = e.Data; received.Set(); };
                tcp.UnitID = 1;
                tcp.Channel = 7;
                tcp.SetSkyWaveID("SKYWAVE00000042");
                tcp.TryConnect();

                using (TcpClient gateway = Accept(listener))
                {
                    NetworkStream stream = gateway.GetStream();
                    NetCommandType command;
                    // The module speaks first. Its ConnectionRequest carries the unit ID at byte
                    // 0, the channel at byte 1, and the SkyWave ID as ASCII from byte 14 to the
                    // end.
                    byte[] request = ReadFrame(stream, out command);
                    Assert.Equal(NetCommandType.ConnectionRequest, command);
                    Assert.Equal(1, request[0]);
                    Assert.Equal(7, request[1]);
                    Assert.Equal("SKYWAVE00000042", Encoding.ASCII.GetString(request, 14, request.Length - 14));

                    // An empty ConnectionAllowed frame answers the request. The module must then
                    // raise Connected and count itself as provisioned.
                    WriteFrame(stream, NetCommandType.ConnectionAllowed);
                    Assert.True(connected.Wait(Timeout));
                    Assert.False(tcp.IsNotYetProvisioned);

                    // Engine data from pump 5 to unit 1 on channel 7.
                    byte[] inbound = { 0x0C, 0x05, 0x01, 0x07, 0x09, 0x15, 0x04, 0x28, 0x10, 0x20, 0x30, 0x40 };
                    WriteFrame(stream, NetCommandType.Data, inbound);
                    Assert.True(received.Wait(Timeout));
                    Assert.Equal(inbound, receivedData);

                    // Start pump 5 from unit 1 on channel 7, sequence 3.
                    byte[] outbound = { 0x06, 0x01, 0x05, 0x07, 0x03, 0x03, 0xEE };
                    // The length argument 6 limits the frame to the first six bytes, so the
                    // trailing 0xEE must not appear in the Data frame the gateway reads.
                    tcp.Send(outbound, 6, new OutgoingStartPacket(5, null));
                    Assert.Equal(outbound.Take(6).ToArray(), ReadFrame(stream, out command));
                    Assert.Equal(NetCommandType.Data, command);
                }
            }
            finally
            {
                tcp.Dispose();
                listener.Stop();
            }
        }

        /// <summary>
        /// A ConnectionRefused frame whose single body byte is NotProvisioned must change the
        /// provisioning state instead of connecting. OnProvisionChanged reports false,
        /// IsNotYetProvisioned becomes true, and State stays short of Connected. The request frame
        /// is read first so the refusal answers it.
        /// </summary>
        [Fact]
        public void TCPModule_RefusedAsNotProvisioned()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var tcp = new TCPModule("127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port);
            try
            {
                var provisionChanged = new ManualResetEventSlim();
                bool? provisioned = null;
                tcp.OnProvisionChanged += (s, e) => { provisioned = e.IsProvisioned; provisionChanged.Set(); };
                tcp.TryConnect();

                using (TcpClient gateway = Accept(listener))
                {
                    NetCommandType command;
                    ReadFrame(gateway.GetStream(), out command);
                    Assert.Equal(NetCommandType.ConnectionRequest, command);
                    WriteFrame(gateway.GetStream(), NetCommandType.ConnectionRefused, (byte)NetRefusalType.NotProvisioned);

                    Assert.True(provisionChanged.Wait(Timeout));
                    Assert.False(provisioned);
                    Assert.True(tcp.IsNotYetProvisioned);
                    Assert.NotEqual(TCPConnectionState.Connected, tcp.State);
                }
            }
            finally
            {
                tcp.Dispose();
                listener.Stop();
            }
        }

        /// <summary>
        /// Runs one PortalAuth.Check against a local HttpListener that replies with the given JSON,
        /// and returns the resulting IsValidUser. A free port is found by opening and closing a
        /// TcpListener on port 0. GetContextAsync starts before Check so the request is caught. The
        /// request must be a POST with the user name in header u and the password in header p.
        /// Closing the response ends the reply so Check can finish.
        /// </summary>
        private static bool PortalCheck(string json)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            try
            {
                var context = listener.GetContextAsync();
                var check = PortalAuth.Check(string.Format("http://127.0.0.1:{0}/login", port), "alice", "secret");
                Assert.True(context.Wait(Timeout));
                HttpListenerContext request = context.Result;
                Assert.Equal("POST", request.Request.HttpMethod);
                Assert.Equal("alice", request.Request.Headers["u"]);
                Assert.Equal("secret", request.Request.Headers["p"]);

                byte[] body = Encoding.UTF8.GetBytes(json);
                request.Response.ContentType = "application/json";
                request.Response.OutputStream.Write(body, 0, body.Length);
                request.Response.Close();

                Assert.True(check.Wait(Timeout));
                Assert.Null(check.Result.Exception);
                return check.Result.IsValidUser;
            }
            finally
            {
                listener.Close();
            }
        }

        /// <summary>
        /// Both replies report success, so the role alone decides: firmware is accepted and viewer
        /// is refused.
        /// </summary>
        [Fact]
        public void PortalAuth_AcceptsOnlyTheFirmwareRole()
        {
            Assert.True(PortalCheck("{\"Status\":\"success\",\"Role\":\"firmware\"}"));
            Assert.False(PortalCheck("{\"Status\":\"success\",\"Role\":\"viewer\"}"));
        }

        /// <summary>
        /// The four flags passed to UpdateState and Completed say which transports are enabled. A
        /// packet is Committed after its first submission, but Completed only once every enabled
        /// transport has it. At that point TimeCompleted moves from MaxValue to the current time
        /// and the callback runs once, so sent reaches 1.
        /// </summary>
        [Fact]
        public void OutgoingPacket_CompletedOnEveryEnabledTransport()
        {
            int sent = 0;
            var packet = new OutgoingStopPacket(5, () => sent++);
            Assert.False(packet.Committed);

            // Radio and internet enabled.
            packet.UpdateState(SendFlags.SubmittedOnRadio, true, false, true, false);
            Assert.True(packet.Committed);
            Assert.False(packet.Completed(true, false, true, false));
            Assert.Equal(DateTimeOffset.MaxValue, packet.TimeCompleted);

            packet.UpdateState(SendFlags.SubmittedOnTCP, true, false, true, false);
            Assert.True(packet.Completed(true, false, true, false));
            Assert.True(packet.TimeCompleted <= DateTimeOffset.UtcNow);
            Assert.Equal(1, sent);

            // The send loop never puts a packet sent over TCP on cell/sat, so TCP covers it.
            Assert.True(packet.Completed(true, true, true, false));
            // With the last flag set, the same two submissions no longer cover every enabled
            // transport.
            Assert.False(packet.Completed(true, false, true, true));

            Assert.False(packet.TimedOut);
            packet.MarkForDeletion();
            Assert.True(packet.TimedOut);
        }

        /// <summary>
        /// Two packets are equivalent when they are the same kind and name the same pump. The
        /// all-stop and all-idle kinds take no pump number, so only their kind is compared, and
        /// all-idle is addressed to DataDaemon.BROADCAST_ALL.
        /// </summary>
        [Fact]
        public void OutgoingPacket_Equivalent()
        {
            Assert.True(new OutgoingStopPacket(5, null).Equivalent(new OutgoingStopPacket(5, null)));
            Assert.False(new OutgoingStopPacket(5, null).Equivalent(new OutgoingStopPacket(6, null)));
            Assert.False(new OutgoingStopPacket(5, null).Equivalent(new OutgoingStartPacket(5, null)));
            Assert.True(new OutgoingAllStopPacket(null).Equivalent(new OutgoingAllStopPacket(null)));
            Assert.False(new OutgoingAllStopPacket(null).Equivalent(new OutgoingAllIdlePacket(null)));
            Assert.Equal(DataDaemon.BROADCAST_ALL, new OutgoingAllIdlePacket(null).Destination);
        }

        /// <summary>
        /// unchecked((ushort)-0x2022) is 0x10000 - 0x2022 = 0xDFDE, and BitConverter lays it out in
        /// machine byte order. TryParse reads that negated code as the reply to bc2cmd_send_text
        /// and sets isResponse. 0x3FFF matches no command, so TryParse returns false.
        /// </summary>
        [Fact]
        public void ExtCommands_TryParse_TakesRepliesAsNegatedCodes_AndRefusesUnknownCodes()
        {
            Assert.True(Norvator.Common.Comm.Extended.ExtCommands.TryParse(BitConverter.GetBytes(unchecked((ushort)-0x2022)), out var cmd, out bool isResponse));
            Assert.Equal(Norvator.Common.Comm.Extended.bc2_cmd_type.bc2cmd_send_text, cmd);
            Assert.True(isResponse);
            Assert.False(Norvator.Common.Comm.Extended.ExtCommands.TryParse(BitConverter.GetBytes((ushort)0x3FFF), out cmd, out isResponse));
        }

        /// <summary>
        /// The expected bytes show the layout. A leading byte holds the total length (5, then 4).
        /// Next comes the command as a 16-bit little-endian value: 208 = 0xD0 gives D0 00, and the
        /// hex text 0x0007 gives 07 00. The arguments follow, where 1260 = 0x04EC takes two bytes,
        /// EC 04, and 1 takes one.
        /// </summary>
        [Fact]
        public void BC_Interop_ParseExtendedCommand()
        {
            Assert.Equal(new byte[] { 0x05, 0xD0, 0x00, 0xEC, 0x04 }, BC_Interop.ParseExtendedCommand("208 1260"));
            Assert.Equal(new byte[] { 0x04, 0x07, 0x00, 0x01 }, BC_Interop.ParseExtendedCommand("0x0007 1"));
        }
    }
}
