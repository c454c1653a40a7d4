/*
 * Firmware tasks share a base that tracks state, a deadline, a result string and progress,
 * reporting changes through PropertyChanged, Progress and OnResult. Run stamps the deadline, moves
 * to Running and sets up the sequence's CLI unless the task uses the COM port directly. Reaching
 * Success, Error or None runs Cleanup, which releases the CLI. Subclasses call base.Run, continue
 * only while still Running, then subscribe to CLI events and send a command number, and their
 * handlers set Success or Error. Deadlines take effect only when CheckDeadline is called.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;

namespace Norvator.Common.Firmware.Tasks {
	public class BasicTask : IFirmwareTask {

		protected FirmwareTaskSequence manager;

		public string Name { get; set; } = string.Empty;
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string name) {
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Stores the value and raises PropertyChanged only when it differs by the default equality
		/// comparer; the caller's property name fills name automatically.
		/// </summary>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string name = null) {
			if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value)) return false;
			field = value;
			OnPropertyChanged(name);
			return true;
		}

		public FirmwareTaskSequence Sequence {
			get => manager;
		}

		bool _enabled = true;
		public bool Enabled {
			get => _enabled;
			set {
				if (value != _enabled) SetField(ref _enabled, value);
			}
		}

		string result = string.Empty;
		public string Result {
			get => result;
			set {
				// Clearing the result, as Run does, changes the field without raising OnResult.
				if (result != value) {
					result = value;
					if (!string.IsNullOrEmpty(result)) OnResult(this, new FirmwareTaskResultEventArgs(result)); // hook for sequence to record
				}
			}
		}

		public bool RequiresDirectCOMPortAccess { get; set; }

		FirmwareTaskState _state = FirmwareTaskState.None;
		public FirmwareTaskState State {
			get => _state;
			set {
				// Error cannot be replaced by Success, so a late success report cannot hide a
				// failure. Moving from Error to Running or None is still allowed.
				if (_state == FirmwareTaskState.Error && value == FirmwareTaskState.Success) return;

				// Setting the current state again does nothing, so the log line and Cleanup run
				// once per transition.
				if (_state != value) {
					Log("[{0}] {1}", Name, value);
					SetField(ref _state, value);
					// Cleanup runs after the new state is stored, so inside Cleanup the State
					// property returns the new value.
					if (value == FirmwareTaskState.Success || value == FirmwareTaskState.Error || value == FirmwareTaskState.None) {
						Cleanup();
					}
				}
			}
		}

		/// <summary>
		/// The default deadline is 300000 ms, which is five minutes.
		/// </summary>
		public const int TASK_MAXTIME_MILLISECONDS = 300000;

		private int deadlineMilliseconds = TASK_MAXTIME_MILLISECONDS;
		public int DeadlineMilliseconds {
			get => deadlineMilliseconds;
			set { if (value != deadlineMilliseconds) SetField(ref deadlineMilliseconds, value); }
		}

		private DateTimeOffset deadline = DateTimeOffset.MaxValue;
		public DateTimeOffset Deadline {
			get => deadline;
			set { if (value != deadline) SetField(ref deadline, value); }
		}

		DateTimeOffset timeStarted;

		public bool AllowRetries { get; set; }
		public string RetryHint { get; set; }

		/// <summary>
		/// Both events start with an empty handler, so raising them needs no null check.
		/// </summary>
		public event FirmwareTaskProgress Progress = delegate { };
		public event FirmwareTaskResult OnResult = delegate { };


		public BasicTask(FirmwareTaskSequence manager) => this.manager = manager;

		public virtual void Run() {
			timeStarted = DateTimeOffset.UtcNow;
			try {
				// If adding the delay goes past the DateTimeOffset range, the task falls back to
				// having no deadline.
				Deadline = DateTimeOffset.UtcNow.AddMilliseconds(DeadlineMilliseconds);
			} catch (ArgumentOutOfRangeException) {
				Deadline = DateTimeOffset.MaxValue;
			}
			Result = string.Empty;
			// Running is set before InitCLI so that, if InitCLI fails, moving to Error triggers
			// Cleanup and so CleanupCLI.
			State = FirmwareTaskState.Running;
			if (!RequiresDirectCOMPortAccess) {
				try {
					manager.InitCLI();
				} catch (Exception e) {
					Log("[{0}] Unable to set up CLI: {1}", Name, e.Message);
					State = FirmwareTaskState.Error;
				}
			}
		}

		public virtual void Cleanup() {
			manager.CleanupCLI();
			if (State == FirmwareTaskState.Error) ReportProgress(0, 1); // fill the bar with red
		}

		protected void ReportProgress(int completed, int total) {
			if (total == 0) throw new ArgumentException("Progress denominator cannot be 0.");
			// Float arithmetic keeps fractions: 1 of 3 gives 33.33 percent rather than 33.
			Progress(this, new FirmwareTaskProgressEventArgs(((float) completed * 100) / total));
		}

		protected void ReportIndeterminate() {
			Progress(this, new FirmwareTaskProgressEventArgs()); // null percent == indeterminate
		}

		public void Log(string message, params object[] args) {
			manager.Log(message, args);
		}

		/// <summary>
		/// Has no timer of its own; a task fails for time only when something calls this after the
		/// deadline has passed.
		/// </summary>
		public void CheckDeadline() {
			if (Deadline < DateTimeOffset.UtcNow) {
				var elapsed = DateTimeOffset.UtcNow - timeStarted;
				Log("[{0}] Task exceeded expected time. Elapsed time: {1} ", Name, elapsed);
				State = FirmwareTaskState.Error;
			}
		}

	}

	[DebuggerDisplay("{Name} State={State}")]
	public class ConfirmNotProgramModeTask : Stm32FlashTask {

		public bool ExpectNegativeResult { get; set; } = false;

		/// <summary>
		/// Gives stm32flash 2 seconds before CheckDeadline can fail the task.
		/// </summary>
		public ConfirmNotProgramModeTask(FirmwareTaskSequence manager) : base(manager, "") {
			Name = "Confirm NOT in Program Mode";
			DeadlineMilliseconds = 2000;
		}

		protected override void ProcessErrorDataReceived(object sender, DataReceivedEventArgs e) {
			// Output that arrives after the task has left Running is ignored.
			if (State != FirmwareTaskState.Running) return;
			if (e.Data == null) return;
			Log("[{0}] {1}", Name, e.Data);
			if (e.Data.StartsWith("ERROR")) {
				ReportProgress(0, 1); // progress bar = 100 percent red
				State = FirmwareTaskState.Error;
			}
		}

		protected override void ProcessDataReceived(object sender, DataReceivedEventArgs e) {
			if (State != FirmwareTaskState.Running) return;
			Log("[{0}] {1}", Name, e.Data);
		}

		protected override void ProcessExited(object sender, EventArgs e) {
			if (State != FirmwareTaskState.Running) return;
			// Run must have begun the output reads before the process is disposed. ExitCode is
			// read before Dispose because the process object cannot report it afterwards.
			mreSetup.Wait();
			var exit = stm32flash.ExitCode;
			stm32flash.Dispose();
			// The outcome is inverted: exit 0 means stm32flash reached program mode, which this
			// task treats as failure, while exit 1 is the expected outcome.
			if (exit == 0) {
				ReportProgress(0, 1); // progress bar = 100 percent red
				Log("[{0}] stm32flash believes device is in program mode.", Name);
				State = FirmwareTaskState.Error;
			} else if (exit == 1) {
				ReportProgress(1, 1); // progress bar = 100 percent green
				Log("[{0}] stm32flash believes device is not in program mode.", Name);
				State = FirmwareTaskState.Success;
			} else {
				ReportProgress(0, 1); // progress bar = 100 percent red
				Log("[{0}] stm32flash exited with error code {1}.", Name, exit);
				State = FirmwareTaskState.Error;
			}
		}
	}

	[DebuggerDisplay("{Name} State={State}")]
	public class EnterProgramModeTask : BasicTask {

		/// <summary>
		/// Times out after 4 seconds, but only when CheckDeadline is called.
		/// </summary>
		public EnterProgramModeTask(FirmwareTaskSequence manager) : base(manager) {
			Name = "Enter Program Mode";
			DeadlineMilliseconds = 4000;
		}

		void CLI_OnCommandResponse(object sender, CLIResponse response) {
			if (State != FirmwareTaskState.Running) return;
			// Only the acknowledgement of the bootloader command counts; other accepted commands
			// are ignored.
			if (response.Command == Extended.bc2_cmd_type.bc2cmd_bootloader && response.IsResponse) {
				ReportProgress(1, 1); // progress bar = 100 percent green
				State = FirmwareTaskState.Success;
			}
		}

		void CLI_OnError(object sender, CLIErrorEventArgs e) {
			ReportProgress(0, 1); // progress bar = 100 percent red
			State = FirmwareTaskState.Error;
		}

		public override void Run() {
			base.Run();
			if (State != FirmwareTaskState.Running) return;
			// Handlers are attached before Send so that an immediate reply is not missed.
			manager.CLI.OnCommandAccepted += CLI_OnCommandResponse;
			manager.CLI.OnError += CLI_OnError;
			// Sends the command as its decimal number in text.
			manager.CLI.Send($"{(int)Extended.bc2_cmd_type.bc2cmd_bootloader}");
			// Progress stays indeterminate until a response or an error arrives.
			ReportIndeterminate();
		}
	}

	[DebuggerDisplay("{Name} State={State}")]
	public class CommitSettingsTask : BasicTask {

		/// <summary>
		/// Follows the same send-and-wait pattern as EnterProgramModeTask, using the settings save
		/// command and a 5 second deadline.
		/// </summary>
		public CommitSettingsTask(FirmwareTaskSequence manager) : base(manager) {
			Name = "Commit Settings to Permanent Storage";
			DeadlineMilliseconds = 5000;
		}

		void CLI_OnCommandResponse(object sender, CLIResponse response) {
			if (State != FirmwareTaskState.Running) return;
			if (response.Command == Extended.bc2_cmd_type.bc2cmd_setting_save && response.IsResponse) {
				ReportProgress(1, 1); // progress bar = 100 percent green
				State = FirmwareTaskState.Success;
			}
		}

		void CLI_OnError(object sender, CLIErrorEventArgs e) {
			ReportProgress(0, 1); // progress bar = 100 percent red
			State = FirmwareTaskState.Error;
		}

		public override void Run() {
			base.Run();
			if (State != FirmwareTaskState.Running) return;
			manager.CLI.OnCommandAccepted += CLI_OnCommandResponse;
			manager.CLI.OnError += CLI_OnError;
			manager.CLI.Send($"{(int)Extended.bc2_cmd_type.bc2cmd_setting_save}");
			ReportIndeterminate();
		}

	}


}
