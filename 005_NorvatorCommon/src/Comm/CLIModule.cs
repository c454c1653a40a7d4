/*
 * Drives a text command line over a serial port at 57600 baud with XOn/XOff flow control. The
 * constructor builds the port and a background loop thread, and TryOpen opens the port, queues the
 * startup commands and starts the loop. Serial events append raw bytes to a shared buffer. That
 * buffer is cut into CRLF lines, parsed as bracketed hex records and turned into events and ID,
 * channel or settings updates. The loop thread reopens a dropped port, sends one queued command
 * each time the buffer shows a bare prompt, and queues a poll every 600 ms. The byte buffer and
 * the command queue are shared between threads, and each is guarded by a lock on itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Comm.Extended;
using Norvator.Common.Utils;

namespace Norvator.Common.Comm {
	public class CLIModule : IDisposable {
		/// <summary>
		/// A queued command line; Delay is how many milliseconds the loop thread sleeps after
		/// writing it, and it is zero unless given.
		/// </summary>
		private class OutgoingCommand {
			public string Command { get; set; }
			public int Delay { get; set; }
			public OutgoingCommand(string command) { this.Command = command; }
			public OutgoingCommand(string command, int delay) {
				this.Command = command;
				this.Delay = delay;
			}
		} /* private */

		/// <summary>
		/// Shared between callers and the loop thread: the volatile flag asks the loop to stop, and
		/// the event is set once the loop has closed the port and left.
		/// </summary>
		private class LoopState {
			public volatile bool shutdownRequested = false;
			public ManualResetEventSlim loopShutdownResetEvent = new ManualResetEventSlim(false);
		} /* private */

		/// <summary>
		/// Text the device shows when ready for input; a line ending in it is a prompt line, and an
		/// unfinished buffer starting with it means the device is waiting.
		/// </summary>
		private const string PROMPT = "prompt>";
		#region Common
		private bool _disposed = false;
		
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Asks a running loop to stop but does not wait for it; Shutdown is the path that waits up
		/// to a second first.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (_disposed == true) return;
			if (disposing) {
				// Free any other managed objects here.
				if (commPort != null) {
					commPort.Dispose();
				}
				if (loopState != null) {
					loopState.shutdownRequested = true;
					loopState.loopShutdownResetEvent.Dispose();
				}
			}
			_disposed = true;
		}

		~CLIModule() {
			Dispose(false);
		}
		#endregion

		/// <summary>
		/// Indicates the device is in a bootloader mode.
		/// </summary>
		public bool MaintenanceMode { get; set; }
		
		/// <summary>
		/// Indicates the mode of the device. No device, device with closed port, or open port with correct device types.
		/// </summary>
		public enum CLIConnectionState { NoPort, PortClosed, PortOpen }
		#region Event Declarations
		public delegate void CLIError(object sender, CLIErrorEventArgs e);
		public event CLIError OnError;
		private void OnCLIError(Exception ex) {
			if (OnError != null)
				OnError(this, new CLIErrorEventArgs(ex));
		}

		private CLIConnectionState state = CLIConnectionState.NoPort;
		public CLIConnectionState State {
			get { return state; }
			set {
				// OnConnectionChanged fires only on a real change, so setting the same state twice
				// raises nothing.
				if (state != value) {
					state = value;
					OnConnectionChanged.Invoke(this, new CLIConnectionChangeEventArgs(state));
				}
			}
		}

		private int? id = null;
		public int? ID {
			get { return id; }
			private set {
				if (value != id)
					id = value;
			}
		}

		private int? channel = null;
		public int? Channel {
			get { return channel; }
			private set {
				if (value != channel)
					channel = value;
			}
		}

		/// <summary>
		/// All six timestamps start at DateTimeOffset.MinValue, which therefore means the event has
		/// not happened yet; they are set in UTC.
		/// </summary>
		[TypeConverter(typeof(DateTimeTypeConverter))]
		public DateTimeOffset TimeLastDataSent { get; internal set; } = DateTimeOffset.MinValue;
		[TypeConverter(typeof(DateTimeTypeConverter))]
		public DateTimeOffset TimeLastDataReceived { get; internal set; } = DateTimeOffset.MinValue;
		[TypeConverter(typeof(DateTimeTypeConverter))]
		public DateTimeOffset TimeLastPromptReceived { get; internal set; } = DateTimeOffset.MinValue;
		[TypeConverter(typeof(DateTimeTypeConverter))]
		public DateTimeOffset TimePortOpened { get; internal set; } = DateTimeOffset.MinValue;
		[TypeConverter(typeof(DateTimeTypeConverter))]
		public DateTimeOffset TimeLastUserDataReceived { get; internal set; } = DateTimeOffset.MinValue;
		[TypeConverter(typeof(DateTimeTypeConverter))]
		public DateTimeOffset TimeLastUserDataSent { get; internal set; } = DateTimeOffset.MinValue;
		/// <summary>
		/// Each event starts with an empty handler, so Invoke is called without a null check.
		/// </summary>
		public event CLIConnectionChanged OnConnectionChanged = delegate { };
		public event CLIDataReceived OnDataReceived = delegate { };
		public event CLIDataReady OnDataReady = delegate { };
		public event CLIReset OnReset = delegate { };
		public event CLICommandAccepted OnCommandAccepted = delegate { };
		#endregion

		/// <summary>
		/// FIFO of lines waiting to be written; every access locks the list itself because user
		/// calls and the loop thread both touch it.
		/// </summary>
		private List<OutgoingCommand> outgoingECIOMCommands = new List<OutgoingCommand>();

		/// <summary>
		/// Last 64 received lines, with the oldest removed first.
		/// </summary>
		private List<string> recentECIOM = new List<string>();
		/// <summary>
		/// Raw bytes not yet cut into lines; the tail after the last CRLF stays here, which is
		/// where a prompt without a line ending is found.
		/// </summary>
		private List<byte> incomingBytes = new List<byte>();
		/// <summary>
		/// Collects setting-list lines, CRLF included, between the setting-list response and the
		/// next prompt.
		/// </summary>
		private StringBuilder currentSettings = new StringBuilder();

		/// <summary>
		/// The thread is created but not started here; only a successful TryOpen starts it.
		/// </summary>
		public CLIModule(string portName) {
			this.portName = portName;
			InitPort();
			InitLoop();
		}

		private void InitLoop() {
			mainThread = new Thread(Loop);
			mainThread.IsBackground = true;
			mainThread.Name = "CLIModule.Loop";
		}

		private void InitPort() {
			commPort = new SerialPort();
			commPort.PortName = portName;
			commPort.BaudRate = CLI_BAUD;
			commPort.Handshake = Handshake.XOnXOff;
			commPort.DataReceived += DataReceived;
			MonoSerialAdapter.Attach(commPort, DataReceived);
		}

		/// <summary>
		/// Closes and disposes the port, then reports PortClosed if it had been open and NoPort
		/// otherwise; the state is set even when closing throws.
		/// </summary>
		private void Close() {
			bool isOpen = false;
			try {
				if (commPort != null) {
					commPort.DataReceived -= DataReceived;
					isOpen = commPort.IsOpen;
					commPort.Close();
					commPort.Dispose();
				}
			}
			catch (System.IO.IOException ex) {
				OnCLIError(ex);
			}
			finally {
				if (isOpen)
					State = CLIConnectionState.PortClosed;
				else
					State = CLIConnectionState.NoPort;
			}
		}

		/// <summary>
		/// Runs on the serial event thread and drains the port in chunks until nothing is left, so
		/// bytes that arrive during a read are picked up by the same call.
		/// </summary>
		private void DataReceived(object sender, SerialDataReceivedEventArgs e) {
			try {
				SerialPort sp = (SerialPort)sender;
				while (sp.IsOpen && sp.BytesToRead > 0) {
					int length = sp.BytesToRead;
					byte[] dataBytes = new byte[length];
					sp.Read(dataBytes, 0, length);
					// The loop thread reads the buffer too, in hasPrompt.
					lock (incomingBytes) {
						incomingBytes.AddRange(dataBytes);
						processInBuffer();
					}
				}
			}
			catch (Exception exDR) {
				OnCLIError(exDR);
			}
		}

		/// <summary>
		/// Cuts complete CRLF lines off the front of the buffer one at a time and handles each; the
		/// caller must hold the incomingBytes lock. It stops when a pass finds no complete line,
		/// which leaves any partial line in place. For example, bytes "OK\r\nprompt&gt;" yield the
		/// line "OK\r\n" and leave "prompt&gt;" buffered.
		/// </summary>
		private void processInBuffer() {
			while (incomingBytes.Count > 0) {
				bool commandParsed = false;
				// A CRLF needs two bytes, so a single byte waits for more.
				if (incomingBytes.Count < 2)
					break;
				bool seenCRLF = false;
				int i;
				for (i = 0; i < incomingBytes.Count - 1; i++) {
					if (incomingBytes[i] == '\r' && incomingBytes[i + 1] == '\n') {
						seenCRLF = true;
						break;
					}
				}
				if (seenCRLF) {
					// i is the index of '\r', so i + 2 bytes cover the line and its CRLF, and the
					// CRLF stays in responseText.
					string responseText = Encoding.ASCII.GetString(incomingBytes.ToArray(), 0, i + 2);
					responseText = responseText.StripAnsi();
					incomingBytes.RemoveRange(0, i + 2);
					recentECIOM.Add(responseText);
					if (recentECIOM.Count > RECENT_BUFFER_LENGTH)
						recentECIOM.RemoveAt(0);
					processResponse(responseText);
					commandParsed = true;
				}
				string prompt = null;
				// A bare prompt with no CRLF yet also ends a setting list, so the list is
				// delivered as soon as the device is ready.
				if (hasPrompt(out prompt)) {
					if (receivingSettings) {
						receivingSettings = false;
						OnDataReady.Invoke(this, bc2_cmd_type.bc2cmd_setting_list, currentSettings.ToString());
					}
					TimeLastPromptReceived = DateTimeOffset.UtcNow;
				}
				if (!commandParsed)
					break;
			}
		}

		/// <summary>
		/// Sends at most one queued command per call, and only when the unparsed buffer starts with
		/// the prompt and holds nothing after it.
		/// </summary>
		private void tryIssueCommand() {
			if (!commPort.IsOpen)
				return;
			// Use the ground on '>' to indicate there is no longer data being transferred.
			// This allows for response detection mid-command.
			string promptText = "";
			if (hasPrompt(out promptText) == false)
				return;
			if (promptText.Length > PROMPT.Length)
				return;
			// Three banner lines counted by checkForReboot followed by a prompt mean the unit
			// restarted. The startup commands are queued again, the early tab writes resume, and
			// OnReset fires.
			if (rebootLines == 3) {
				Console.WriteLine("ECIOM has booted.");
				rebootLines = 0;
				everSeenPrompt = false;
				queueDefaultCommands();
				OnReset.Invoke(this, new System.EventArgs());
			}
			if (!everSeenPrompt)
				everSeenPrompt = true;
			OutgoingCommand oc = null;
			lock (outgoingECIOMCommands) {
				if (outgoingECIOMCommands.Count == 0)
					return;
				// The command is taken under the lock but written outside it, so callers can keep
				// queuing while the write and its delay run.
				oc = outgoingECIOMCommands[0];
				outgoingECIOMCommands.RemoveAt(0);
			}
			string cmdToSend = prepareCommandForCLI(oc.Command, promptText);
			writeECIOM(cmdToSend + "\n");
			// Blocks the loop thread for the command's delay, so no other command or poll goes out
			// meanwhile.
			Thread.Sleep(oc.Delay);
		}

		/// <summary>
		/// Adjusts a command for text already typed after the prompt. A matching start is not
		/// resent; otherwise that text is erased with one DEL (0x7F) per character. With buffer
		/// "prompt&gt;12", command "123" becomes "3" and command "45" becomes two DELs followed by
		/// "45".
		/// </summary>
		private string prepareCommandForCLI(string cmd, string promptText) {
			if (promptText.Length > PROMPT.Length && promptText.StartsWith(PROMPT)) {
				string bufferText = promptText.Substring(PROMPT.Length);
				if (cmd.StartsWith(bufferText))
					return cmd.Substring(bufferText.Length);
				else
					return (new string((char)0x7F, bufferText.Length)) + cmd;
			}
			return cmd;
		}

		/// <summary>
		/// Write failures are reported through OnError rather than thrown; on a closed port the
		/// text is dropped.
		/// </summary>
		private void writeECIOM(string m) {
			try {
				if (!commPort.IsOpen) return;
				commPort.Write(m);
			}
			catch (Exception ioEx) {
				OnCLIError(ioEx);
			}
		}
		private SerialPort commPort = null;
		/// <summary>
		/// Cleared on reboot; while it is false the loop writes a tab every 500 ms.
		/// </summary>
		private bool everSeenPrompt = false;

		/// <summary>
		/// Returns true when the port is open afterwards, or false with the exception text in
		/// message. A different port name stops the current loop, waiting without a timeout, and
		/// then builds a new port and thread. Opening also queues the startup commands, and a
		/// successful call starts the loop thread if it has not been started.
		/// </summary>
		internal bool TryOpen(string portName, ref string message) {
			if (commPort == null) return false;
			bool success = false;
			bool alreadyOpen = false;
			try {
				if (commPort.PortName != portName) {
					if (loopState != null) {
						loopState.shutdownRequested = true;
						loopState.loopShutdownResetEvent.Wait();
					}
					this.portName = portName;
					InitPort();
					InitLoop();
				}
				alreadyOpen = commPort.IsOpen;
			}
			catch(Exception exOpen1) {
				State = CLIConnectionState.PortClosed;
				message = exOpen1.Message;
			}
			if (!alreadyOpen) {
				try {
					commPort.PortName = portName;
				}
				catch(Exception exOpen2) {
					message = exOpen2.Message;
					State = CLIConnectionState.NoPort;
					return success;
				}
				try {
					commPort.Open();
					TimePortOpened = DateTimeOffset.UtcNow;
					State = CLIConnectionState.PortOpen;
					success = true;
					queueDefaultCommands();
				}
				catch (Exception exOpen3) {
					State = CLIConnectionState.PortClosed;
					message = exOpen3.Message;
				}
			}
			else
				success = true;
			if (success) {
				// ThreadState is a set of flags, so Unstarted is tested with a mask.
				if ((mainThread.ThreadState & ThreadState.Unstarted) == ThreadState.Unstarted || mainThread.ThreadState == ThreadState.Stopped) {
					loopState = new LoopState();
					mainThread.Start(loopState);
				}
			}
			return success;
		}

		/// <summary>
		/// Counts known banner lines; tryIssueCommand acts when the count is exactly 3 and then
		/// resets it.
		/// </summary>
		private void checkForReboot(string line) {
			if (string.IsNullOrWhiteSpace(line))
				return;
			line = line.Trim();
			if (line == "NorvaTor Inc." || line == "BC2 CLI Interface" || line == "ECIOM Firmware")
				rebootLines++;
		}

		private int rebootLines = 0;

		private bool isPrompt(string line) {
			line = line ?? "";
			return line.EndsWith(PROMPT);
		}

		/// <summary>
		/// Reads the whole unparsed buffer under its lock. The lock is re-entrant, so the call from
		/// processInBuffer, which already holds it, does not block. An empty buffer is never a
		/// prompt.
		/// </summary>
		private bool hasPrompt(out string promptText) {
			promptText = string.Empty;
			lock (incomingBytes) {
				if (incomingBytes.Count == 0)
					return false;
				try { promptText = Encoding.ASCII.GetString(incomingBytes.ToArray(), 0, incomingBytes.Count); } catch { }
			}
			return promptText.StartsWith(PROMPT);
		}

		/// <summary>
		/// Waits up to one second for the loop to close the port before disposing.
		/// </summary>
		internal void Shutdown() {
			if (loopState != null) {
				loopState.shutdownRequested = true;
				loopState.loopShutdownResetEvent.Wait(1000);
			}
			Dispose();
		}
		#region Loop functionality
		private const int CLI_BAUD = 57600;

		private const int RECENT_BUFFER_LENGTH = 64;
		private Thread mainThread;
		private LoopState loopState;
		private string portName;
		private bool receivingSettings = false;

		/// <summary>
		/// Runs on the background thread until the shared flag is set. A port that drops while open
		/// becomes PortClosed and is retried every 250 ms, while NoPort is not retried. The first
		/// poll is due after 600 ms and the first tab after 250 ms.
		/// </summary>
		private void Loop(object s) {
			LoopState ls = (LoopState)s;
			DateTimeOffset earlyUpdate = DateTimeOffset.UtcNow.AddMilliseconds(250);
			DateTimeOffset idRequest = DateTimeOffset.UtcNow.AddMilliseconds(600);
			int errInARow = 0;
			while (true) {
				if (ls.shutdownRequested) {
					Close();
					break;
				}
				if (commPort == null) {
					Thread.Sleep(100);
					continue;
				}
				if (!commPort.IsOpen && State == CLIConnectionState.PortOpen) {
					State = CLIConnectionState.PortClosed;
					Thread.Sleep(250);
					continue;
				}
				if (!commPort.IsOpen && State == CLIConnectionState.PortClosed) {
					try {
						commPort.Open();
						TimePortOpened = DateTimeOffset.UtcNow;
						State = CLIConnectionState.PortOpen;
						errInARow = 0;
						queueDefaultCommands();
					} catch (Exception excLoop) {
						// The first 99 failures in a row are reported, then one summary at the
						// 100th, then nothing more until the port opens again.
						errInARow++;
						if (errInARow < 100)
							OnCLIError(excLoop);
						else if (errInARow == 100)
							OnCLIError(new Exception("Exceeded limit on reporting CLI Errors.", excLoop));
					}
					if (State != CLIConnectionState.PortOpen)
						Thread.Sleep(250);
				}
				tryIssueCommand();
				// The unit is polled every 600 ms unless in maintenance mode. A poll still waiting
				// to be sent is not queued again, so polls do not pile up while no prompt shows.
				if (!MaintenanceMode && DateTimeOffset.UtcNow > idRequest) {
					idRequest = DateTimeOffset.UtcNow.AddMilliseconds(600);
					OutgoingCommand poll = eciomCmd(bc2_cmd_type.bc2par_unit_bc2_internet, 1260);
					lock (outgoingECIOMCommands)
						if (!outgoingECIOMCommands.Exists(x => x.Command == poll.Command))
							outgoingECIOMCommands.Add(poll);
				}
				if (!everSeenPrompt && DateTimeOffset.UtcNow > earlyUpdate) {
					if (commPort.IsOpen) {
						earlyUpdate = DateTimeOffset.UtcNow.AddMilliseconds(500);
						writeECIOM("\t");
					}
				}
				Thread.Sleep(10);
			}
			// Set after Close, so waiters in TryOpen or Shutdown know the port has been released.
			ls.loopShutdownResetEvent.Set();
		}
		#endregion

		#region ECIOM Communication
		/// <summary>
		/// The debug command is always queued. The setting-list, unit ID and channel requests
		/// follow only outside maintenance mode, in that order, each as its own entry.
		/// </summary>
		private void queueDefaultCommands() {
			lock(outgoingECIOMCommands) {
				outgoingECIOMCommands.Add(eciomCmd(bc2_cmd_type.bc2cmd_debug, 255));
			}
			if (MaintenanceMode) return; // Don't queue anything else if the unit has jumped to the bootloader.
			lock (outgoingECIOMCommands) {
				outgoingECIOMCommands.Add(eciomCmd(bc2_cmd_type.bc2cmd_setting_list, 1));
				outgoingECIOMCommands.Add(eciomCmd(bc2_cmd_type.bc2set_unit_id));
				outgoingECIOMCommands.Add(eciomCmd(bc2_cmd_type.bc2set_unit_channel));
			}
		}
		
		/// <summary>
		/// Builds the command text as the enum's numeric value followed by each argument after a
		/// space, so eciomCmd(cmd, 255) gives the value, a space, then "255".
		/// </summary>
		private OutgoingCommand eciomCmd(bc2_cmd_type cmd, params object[] args) {
			StringBuilder cmdBuilder = new StringBuilder();
			cmdBuilder.Append(((ushort)cmd).ToString());
			foreach (var cmdArg in args)
				cmdBuilder.Append(string.Format(" {0}", cmdArg));
			return new OutgoingCommand(cmdBuilder.ToString());
		}

		/// <summary>
		/// Queues rather than writes; TimeLastUserDataSent marks the queuing time, and the text
		/// goes out only when the loop next sees an idle prompt.
		/// </summary>
		internal void SendDelay(string command, int delay) {
			lock (outgoingECIOMCommands) {
				outgoingECIOMCommands.Add(new OutgoingCommand(command, delay));
				TimeLastUserDataSent = DateTimeOffset.UtcNow;
			}
		}

		internal void Send(string command) {
			lock (outgoingECIOMCommands) {
				outgoingECIOMCommands.Add(new OutgoingCommand(command));
				TimeLastUserDataSent = DateTimeOffset.UtcNow;
			}
		}

		/// <summary>
		/// Queues the same packet twice. The first copy is command 0x00D5 with from, to, sequence,
		/// channel and command in that order. The second is 0x00D4 without the channel. Each byte
		/// is written as two-digit hex, with the payload appended when present.
		/// </summary>
		internal void Send(byte from, byte to, byte channel, byte sequence, byte command, params byte[] payload) {
			string cmdFormat = string.Format("0x{0:X4} 0x{1:X2} 0x{2:X2} 0x{3:X2} 0x{4:X2} 0x{5:X2}{6}",
				0x00D5, from, to, sequence, channel, command, encodePayload(payload));
			Send(cmdFormat);
			cmdFormat = string.Format("0x{0:X4} 0x{1:X2} 0x{2:X2} 0x{3:X2} 0x{4:X2}{5}",
				0x00D4, from, to, sequence, command, encodePayload(payload));
			Send(cmdFormat);
		}

		/// <summary>
		/// A null or empty payload adds nothing; otherwise the result is a leading space and the
		/// payload's hex text in brackets.
		/// </summary>
		private string encodePayload(byte[] payload) {
			if (payload == null || payload.Length == 0)
				return string.Empty;
			return string.Format(" [{0}]", payload.ToHexString());
		}
		#endregion

		#region CLI Response processing 
		/// <summary>
		/// A prompt line closes a setting list in progress; while a list is open, every other line
		/// is stored raw and not parsed. Otherwise the line is parsed. Parse errors are logged and
		/// the line dropped, parsed records raise OnCommandAccepted after responses update state,
		/// and lines that are not bracketed go to reboot detection.
		/// </summary>
		private void processResponse(string line) {
			TimeLastDataReceived = DateTimeOffset.UtcNow;
			if (isPrompt(line)) {
				TimeLastPromptReceived = DateTimeOffset.UtcNow;
				if (receivingSettings) {
					receivingSettings = false;
					OnDataReady.Invoke(this, bc2_cmd_type.bc2cmd_setting_list, currentSettings.ToString());
					return;
				}
			}
			if (receivingSettings) {
				currentSettings.Append(line);
				return;
			}
			string error = null;
			CLIResponse responseOut = parseCLI(line, out error);
			if (!string.IsNullOrEmpty(error)) {
				Console.WriteLine("Unable to parse CLI response '{0}': {1}", line.Trim(), error);
				return;
			}
			if (responseOut != null) {
				if (responseOut.IsResponse)
					processResponseCommand(responseOut);
				OnCommandAccepted.Invoke(this, responseOut);
			}
			else
				checkForReboot(line);
		}

		/// <summary>
		/// ID and channel take the first result byte. Packet in and out results are copied after a
		/// leading length byte that counts itself, so 4 result bytes give a 5-byte array starting
		/// with 5. A setting-list response only starts collecting; the lines that follow fill
		/// currentSettings.
		/// </summary>
		private void processResponseCommand(CLIResponse r) {
			switch(r.Command) {
				case bc2_cmd_type.bc2cmd_bootloader:
					MaintenanceMode = true;
					return;
				case bc2_cmd_type.bc2set_unit_id:
					TimeLastUserDataReceived = DateTimeOffset.UtcNow;
					ID = r.Result[0];
					Console.WriteLine("CLI: unit ID is {0}", ID);
					break;
				case bc2_cmd_type.bc2set_unit_channel:
					TimeLastUserDataReceived = DateTimeOffset.UtcNow;
					Channel = r.Result[0];
					Console.WriteLine("CLI: channel is {0}", Channel);
					break;
				case bc2_cmd_type.bc2cmd_unit_com_packet_out:
					TimeLastUserDataReceived = DateTimeOffset.UtcNow;
					byte[] packetOut = new byte[r.Result.Count + 1];
					packetOut[0] = (byte)packetOut.Length;
					Array.Copy(r.Result.ToArray(), 0, packetOut, 1, r.Result.Count);
					OnDataReceived.Invoke(this, packetOut);
					break;
				case bc2_cmd_type.bc2cmd_unit_com_packet_in:
					TimeLastUserDataReceived = DateTimeOffset.UtcNow;
					byte[] packetIn = new byte[r.Result.Count + 1];
					packetIn[0] = (byte)packetIn.Length;
					Array.Copy(r.Result.ToArray(), 0, packetIn, 1, r.Result.Count);
					Console.WriteLine("CLI IN {0}", r.Result.ToArray().ToHexString());
					OnDataReceived.Invoke(this, packetIn);
					break;
				case bc2_cmd_type.bc2cmd_unit_com_packet_forward:
					Console.WriteLine("CLI FWD {0}", r.Parameters.ToArray().ToHexString(" "));
					break;
				case bc2_cmd_type.bc2cmd_setting_list:
					currentSettings.Clear();
					receivingSettings = true;
					break;
			}
		}

		/// <summary>
		/// Expects a bracketed hex record whose first byte equals the record's total byte count,
		/// then a little-endian 16-bit command, then data from index 3. Values up to 32767 are
		/// commands and keep their data as parameters. Larger values are responses carrying the
		/// negated command, and their data becomes results. Lines that are not bracketed return
		/// null with no error.
		/// </summary>
		private CLIResponse parseCLI(string line, out string error) {
			error = null;
			line = line.Trim();
			if (!line.StartsWith("[") || !line.EndsWith("]"))
				return null;
			line = line.Trim(new char[] { '[', ']' });
			// The bootloader banner is reported as a bootloader response with no data, and it also
			// sets MaintenanceMode.
			if (line == "Program Mode") {
				MaintenanceMode = true;
				return new CLIResponse(bc2_cmd_type.bc2cmd_bootloader, true, new List<byte>(), new List<byte>());
			}
			if (line.Length % 2 != 0) {
				error = "CLI command response has an odd number of hex characters: it cannot be a valid command response.";
				return null;
			}
			if (line.Length < 6) {
				error = "CLI command response has is too short to be a valid command response.";
				return null;
			}
			byte[] bytesLine = line.ToByteArray();
			if (bytesLine.Length != bytesLine[0]) {
				error = "CLI command response has is too short to be a valid command response.";
				return null;
			}
			int msb = bytesLine[2] << 8, lsb = bytesLine[1];
			ushort complementCmd = (ushort)(msb + lsb);
			bool isResponse = true;
			List<byte> parameters = new List<byte>();
			List<byte> results = new List<byte>();
			if (complementCmd <= ushort.MaxValue / 2) {
				isResponse = false;
				parameters.AddRange(bytesLine.Slice( 3, bytesLine.Length));
			}
			else {
				// Negation in 16 bits: for "[05FEFF0A0B]", 0xFFFE (65534) becomes command 2, with
				// results 0A 0B.
				complementCmd = (ushort)(-1 * complementCmd);
				results.AddRange(bytesLine.Slice(3, bytesLine.Length));
			}
			return new CLIResponse((bc2_cmd_type)complementCmd, isResponse, results, parameters);
		}
		#endregion
	}
}
