/*
 * Defines device-programming steps that each run against a shared FirmwareTaskSequence. Most send
 * a numeric command over its CLI, subscribe to CLI events and turn the matching reply into a
 * Success or Error state. The Stm32FlashTask-based task instead launches an external programmer
 * process and judges its output and exit code. Every Run first calls base.Run and returns unless
 * the state is Running, and the reply handlers ignore events once the task has left Running, so a
 * late reply cannot overwrite a finished result. Each task finishes by reporting progress (1,1) on
 * success or (0,1) on failure; small EventArgs types carry progress, retry and pulled-settings
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using System.Diagnostics;
using System.Threading;

using Norvator.Common;
using Norvator.Common.Comm;
using Norvator.Common.Comm.Extended;
using Norvator.Common.Firmware;

namespace Norvator.Common.Firmware.Tasks
{

    // Custom event args for progress bar events
    public class FirmwareTaskProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Fraction of work done, read only when Indeterminate is false; the parameterless
        /// constructor leaves it at 0.
        /// </summary>
        public float Progress { get; private set; }
        public bool Indeterminate { get; private set; }

        public FirmwareTaskProgressEventArgs( float progress )
        {
            Progress = progress;
            Indeterminate = false;
        }

        /// <summary>
        /// Marks progress as unknown rather than zero, so Indeterminate is true and Progress stays
        /// 0.
        /// </summary>
        public FirmwareTaskProgressEventArgs()
        {
            Progress = 0;
            Indeterminate = true;
        }
    }

    // Event args for when a task has failed and we want to ask the deploy
    // system to consider retrying it.
    public class RetryTaskEventArgs : EventArgs
    {
        /// <summary>
        /// Starts false; a handler sets it to true to ask for Task to be run again.
        /// </summary>
        public bool AttemptRetry { get; set; }
        public IFirmwareTask Task { get; private set; }
        public RetryTaskEventArgs(IFirmwareTask task)
        {
            Task = task;
        }
    }
    public class SettingsPulledEventArgs : EventArgs
    {
        public string Settings { get; private set; }
        public SettingsPulledEventArgs( string settings )
        {
            Settings = settings;
        }
    }
    // Clear BC2's settings file
    [System.Diagnostics.DebuggerDisplay("{Name} State={State}")]
    public class ClearSettingsTask : BasicTask
    {
        public ClearSettingsTask(FirmwareTaskSequence manager) :
            base(manager)
        {
            Name = "Clear Settings";
            // The device gets 4 seconds to acknowledge the clear.
            DeadlineMilliseconds = 4 * 1000;
        }

        public override void Run()
        {
            base.Run();
            if (State != FirmwareTaskState.Running)
                return;

            // Handlers are attached before the command is sent, so a fast acceptance cannot arrive
            // with no handler in place.
            manager.CLI.OnCommandAccepted += CLI_OnCommandResponse;
            manager.CLI.OnError += CLI_OnError;

            // Send Clear command
            manager.CLI.Send(string.Format("{0} {1}", (int)bc2_cmd_type.bc2set_unit_settings_clear, 1));
            // A single reply decides the outcome, so there is no partial progress to show while
            // waiting.
            ReportIndeterminate();
        }

        /// <summary>
        /// Any CLI error while subscribed fails the task outright, with no retry here.
        /// </summary>
        private void CLI_OnError(object sender, Comm.EventArgs.CLIErrorEventArgs e)
        {
            ReportProgress(0, 1);
            State = FirmwareTaskState.Error;
        }

        private void CLI_OnCommandResponse(object sender, CLIResponse response)
        {
            if (State != FirmwareTaskState.Running)
                return;
            // Only a true response to the clear command counts; other traffic on the shared CLI is
            // ignored and the task keeps waiting until its deadline.
            if (response.Command == bc2_cmd_type.bc2set_unit_settings_clear && response.IsResponse)
            {
                ReportProgress(1, 1);
                State = FirmwareTaskState.Success;
            }
        }
    }

    // Check to confirm that the unit is running empty defaults, and
    // is not limited/crippled in any way.
    [System.Diagnostics.DebuggerDisplay("{Name} State={State}")]
    public class CheckForEmptySettingsTask : BasicTask
    {

        public CheckForEmptySettingsTask(FirmwareTaskSequence manager) :
            base(manager)
        {
            Name = "Confirm Empty Settings";
            DeadlineMilliseconds = 4 * 1000;
        }

        public override void Run()
        {
            base.Run();
            if (State != FirmwareTaskState.Running)
                return;

            // The settings list comes back as data rather than a plain acceptance, so OnDataReady
            // is hooked instead of OnCommandAccepted.
            manager.CLI.OnDataReady += CLI_OnDataReady;
            manager.CLI.OnError += CLI_OnError;

            // Send Get Settings Command
            // Since we're expecting a response with data back
            // hook that event to process it.
            manager.CLI.Send(string.Format("{0} {1}", (int)bc2_cmd_type.bc2cmd_setting_list, 1));
            ReportIndeterminate();
        }


        private void CLI_OnError(object sender, Comm.EventArgs.CLIErrorEventArgs e)
        {
            ReportProgress(0, 1);
            State = FirmwareTaskState.Error;
        }

        /// <summary>
        /// Parses the listed settings with the sequence's settingsArch and succeeds only if the
        /// text parses without errors and yields no settings at all.
        /// </summary>
        private void CLI_OnDataReady(object sender, bc2_cmd_type cmd, string result)
        {
            if (State != FirmwareTaskState.Running)
                return;

            if( cmd == bc2_cmd_type.bc2cmd_setting_list )
            {
                var settings = new BCSettings();
                // The settings command the payload response is handed off to the
                // bc2cmd_setting_list, so here it is.
                var messages = settings.ParseFromText( result, manager.settingsArch );
                // Warnings and other severities are tolerated; a single Error-severity parse
                // message fails the task, because the emptiness check below would be meaningless
                // on a bad parse.
                var errors = messages.Count( x => x.Severity == BCSettings.Severity.Error);
                if( errors > 0 )
                {
                    ReportProgress(0, 1);
                    State = FirmwareTaskState.Error;
                    return;
                }

                // Emptiness is decided by BCSettings.IsEmpty, so a setting listed with value zero
                // still counts as present and fails the task.
                if( !settings.IsEmpty() )
                {
                    // If there are values... even if they're zero
                    // report and error and get aborted.
                    ReportProgress(0, 1);
                    State = FirmwareTaskState.Error;
                    return;
                }

                // After all this, I can say that the device actually has no
                // settings...
                ReportProgress(1, 1);
                State = FirmwareTaskState.Success;
            }
        }
    }

    // Erase the MCU flash using STMFlash.
    [System.Diagnostics.DebuggerDisplay("{Name} State={State}")]
    public class EraseMCUTask : Stm32FlashTask
    {

        /// <summary>
        /// Passes "-o" to the programmer; Run adds the binary path only for options containing
        /// "-w", so the arguments here are "-o" followed by the serial port name.
        /// </summary>
        public EraseMCUTask(FirmwareTaskSequence manager) :
            base(manager, "-o")
        {
            Name = "Erase MCU";
            // The external programmer gets 30 seconds, far more than the CLI-based tasks.
            DeadlineMilliseconds = 30 * 1000;
        }

        protected override void ProcessErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (State != FirmwareTaskState.Running)
                return;
            // Null Data marks the end of the redirected stream rather than a line of output.
            if (e.Data == null)
                return;
            // Log it
            Log("[{0}] {1}", Name, e.Data);
            // A stderr line beginning with "ERROR" fails the task at once; the later exit handler
            // then returns early because State is no longer Running.
            if (e.Data.StartsWith("ERROR"))
            {
                ReportProgress(0, 1);
                State = FirmwareTaskState.Error;
            }
        }

        /// <summary>
        /// Standard output is only logged; success is judged from the exit code in ProcessExited.
        /// </summary>
        protected override void ProcessDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (State != FirmwareTaskState.Running)
                return;
            Log("[{0}] {1}", Name, e.Data);
        }

        protected override void ProcessExited(object sender, EventArgs e)
        {
            if (State != FirmwareTaskState.Running)
                return;
            // Run must have begun the output reads before the process is disposed. The exit
            // code has to be read before Dispose, because the Process object cannot report it
            // afterwards.
            mreSetup.Wait();
            // Exit code 0 means success; any other value is logged and fails the task.
            var ret = stm32flash.ExitCode;
            stm32flash.Dispose();
            if (ret == 0)
            {
                ReportProgress(1, 1);
                State = FirmwareTaskState.Success;
            }
            else
            {
                ReportProgress(0, 1);
                Log("[{0}] stm32flash exited with error code {1}.", Name, ret);
                State = FirmwareTaskState.Error;
            }
        }

    }

    // Erase command strings.
    [System.Diagnostics.DebuggerDisplay("{Name} State={State}")]
    public class EraseCommandStringsTask : BasicTask
    {
        public EraseCommandStringsTask(FirmwareTaskSequence manager) :
            base(manager)
        {
            Name = "Erase Command Strings";
            DeadlineMilliseconds = 30 * 1000;
        }

        public override void Run()
        {
            base.Run();
            if (State != FirmwareTaskState.Running)
                return;

            manager.CLI.OnCommandAccepted += CLI_OnCommandResponse;
            manager.CLI.OnError += CLI_OnError;

            // Sent with no argument, unlike the settings clear which passes 1.
            manager.CLI.Send(string.Format("{0}", (int)bc2_cmd_type.bc2cmd_setting_string_clear));
            ReportIndeterminate();
        }

        private void CLI_OnError(object sender, Comm.EventArgs.CLIErrorEventArgs e)
        {
            ReportProgress(0, 1);
            State = FirmwareTaskState.Error;
        }

        private void CLI_OnCommandResponse(object sender, CLIResponse response)
        {
            if (State != FirmwareTaskState.Running)
                return;
            // The reply must be a response to this exact command; other accepted commands leave
            // the task waiting.
            if (response.IsResponse && response.Command == bc2_cmd_type.bc2cmd_setting_string_clear)
            {
                ReportProgress(1, 1);
                State = FirmwareTaskState.Success;
            }
        }
    }

    // Base object from which Stm32Flash-based tasks inherit.
    public abstract class Stm32FlashTask : BasicTask
    {
        /// <summary>
        /// Created by Run and disposed by ProcessExited or Cleanup, whichever runs first.
        /// </summary>
        protected Process stm32flash;
        private readonly string stm32flashOptions = "";
        /// <summary>
        /// Set by Run once the process has started and its async reads have begun, or once starting
        /// has failed; the exit handler and Cleanup wait on it so the process is not disposed
        /// before those calls complete.
        /// </summary>
        protected ManualResetEventSlim mreSetup;

        protected abstract void ProcessErrorDataReceived(object sender, DataReceivedEventArgs e);
        protected abstract void ProcessDataReceived(object sender, DataReceivedEventArgs e);
        protected abstract void ProcessExited(object sender, EventArgs e);

        public Stm32FlashTask(FirmwareTaskSequence manager, string options) :
            base(manager)
        {
            stm32flashOptions = options;
            // The programmer opens the serial port itself, so the task flags that it needs the
            // port directly.
            RequiresDirectCOMPortAccess = true;
        }

        public override void Run()
        {
            base.Run();
            if (State != FirmwareTaskState.Running)
                return;
            ReportIndeterminate();

            // Default arguments are the options then the port name; when the options contain "-w"
            // the quoted BinaryPath is inserted between them, so paths with spaces stay one
            // argument.
            string args = $"{stm32flashOptions} {manager.SerialPortName}";
            if (stm32flashOptions.Contains("-w"))
            {
                args = $"{stm32flashOptions} \"{manager.BinaryPath}\" {manager.SerialPortName}";
            }

            // Redirecting stdout and stderr requires UseShellExecute to be false;
            // EnableRaisingEvents is needed for Exited to fire.
            stm32flash = new Process()
            {
                EnableRaisingEvents = true,
                StartInfo = new ProcessStartInfo()
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    FileName = manager.programmerPath,
                    Arguments = args
                },
            };
            // Handlers are attached before Start because Exited may fire on another thread as soon
            // as the process ends.
            stm32flash.Exited += ProcessExited;
            stm32flash.OutputDataReceived += ProcessDataReceived;
            stm32flash.ErrorDataReceived += ProcessErrorDataReceived;

            mreSetup = new ManualResetEventSlim();
            try
            {
                stm32flash.Start();
            }
            catch (Exception ex)
            {
                // The event is set even on failure, otherwise Cleanup would block forever in its
                // Wait.
                mreSetup.Set();
                ReportProgress(0, 1);
                Log("[{0}] stm32flash could not be started: {1}.", Name, ex.Message);
                Log("[{0}] stm32flash expected path: {1}", Name, manager.programmerPath);
                State = FirmwareTaskState.Error;
                return;
            }

            // Async reads must begin after Start and before the event is set, so ProcessExited
            // never disposes the process before these calls have run.
            stm32flash.BeginErrorReadLine();
            stm32flash.BeginOutputReadLine();
            mreSetup.Set();
        }

        public override void Cleanup()
        {
            // Waits for Run to finish setting up, so disposal cannot race with an in-progress
            // Start or BeginReadLine.
            if (mreSetup != null)
                mreSetup.Wait();

            base.Cleanup();
            if (stm32flash != null)
                stm32flash.Dispose();
            // Nulled after disposal so a second Cleanup skips both the Wait and the Dispose.
            if (mreSetup != null)
            {
                mreSetup.Dispose();
                mreSetup = null;
            }
        }
    }

    // Tries to upload the generated settings file.
    [System.Diagnostics.DebuggerDisplay("{Name} State={State}")]
    public class WriteSettingsTask : BasicTask
    {
        /// <summary>
        /// Number of non-volatile values sent in this run; completion is reached when completed
        /// equals it.
        /// </summary>
        private int total;
        private int completed;

        public WriteSettingsTask(FirmwareTaskSequence manager) :
            base(manager)
        {
            Name = "Write Settings";
            DeadlineMilliseconds = 20 * 1000;
        }

        public override void Run()
        {
            base.Run();
            if (State != FirmwareTaskState.Running)
                return;

            manager.CLI.OnCommandAccepted += CLI_OnCommandResponse;
            manager.CLI.OnError += CLI_OnError;

            // Only non-volatile values from the sequence's settings are written.
            var values = manager.settings.GetNonVolatileValues();

            completed = 0;
            total = values.Count();

            // All values are sent back to back without waiting for replies; replies are matched
            // only by count, not by which setting they answer.
            foreach( var item in values )
            {
                manager.CLI.Send(item.FormattedForCLI());
            }
            // With nothing to send no response comes, so the task ends here.
            if (total == 0)
            {
                // Handles total 0: no replies will come, so the task succeeds straight away.
                ReportProgress(1, 1);
                State = FirmwareTaskState.Success;
            }
        }

        private void CLI_OnError(object sender, Comm.EventArgs.CLIErrorEventArgs e)
        {
            ReportProgress(0, 1);
            State = FirmwareTaskState.Error;
        }

        private void CLI_OnCommandResponse(object sender, CLIResponse response)
        {
            if (State != FirmwareTaskState.Running)
                return;
            if (response.IsResponse)
            {
                // Debug responses are not answers to a sent value and must not advance the count.
                if (response.Command == bc2_cmd_type.bc2cmd_debug)
                {
                    return;
                }
                completed++;
                Log("[{0}] {1} of {2}  {3}", Name, completed, total, BC2Field.Format(response.Command.ToString()));
                ReportProgress(completed, total);
            }
            // Example: with 3 values sent, the third counted response gives completed 3 == total 3
            // and the task succeeds; earlier responses only report progress 1 of 3 and 2 of 3.
            if (completed == total)
            {
                ReportProgress(1, 1);
                State = FirmwareTaskState.Success;
            }
        }

    }

    // Write all necessary command strings to the unit.
    [System.Diagnostics.DebuggerDisplay("{Name} State={State}")]
    public class WriteCommandStringsTask : BasicTask
    {
        private int total;
        private int completed;
        /// <summary>
        /// Maps each command-string number to whether the device echoed it back; cleared at the
        /// start of every Run.
        /// </summary>
        private Dictionary<int, CommandStringResult> confirmations = new Dictionary<int, CommandStringResult>();
        private class CommandStringResult
        {
            public bool Success { get; set; }
            public string CommandString {get; set; }

            public CommandStringResult( string commandString )
            {
                CommandString = commandString;
            }
        }
        public WriteCommandStringsTask(FirmwareTaskSequence manager) :
            base(manager)
        {
            Name = "Write Command Strings";
            // Uses the base class's maximum deadline since one add is sent per command string,
            // each delayed.
            DeadlineMilliseconds = TASK_MAXTIME_MILLISECONDS;
        }

        public override void Run()
        {
            base.Run();
            if (State != FirmwareTaskState.Running)
                return;

            manager.CLI.OnCommandAccepted += CLI_OnCommandResponse;
            manager.CLI.OnError += CLI_OnError;

            confirmations.Clear();
            completed = 0;
            var data = manager.settingsArch.CommandStrings();
            total = data.Count;

            foreach (var e in data )
            {
                // The first seven characters of each Name are dropped; a name shorter than seven
                // characters makes Substring throw.
                string serial = e.Name.Substring( 7 );
                // The command code is written as uppercase four-digit hex and the number as
                // lowercase, e.g. Number 26 becomes 0x001a, followed by the shortened name in
                // quotes.
                string adddata = $"0x{(int)bc2_cmd_type.bc2cmd_setting_string_add:X4} 0x{e.Number:x4} \"{serial}\"";
                // SendDelay is given 100 with each add command, so each of them is sent through
                // the delaying call rather than the plain Send.
                manager.CLI.SendDelay( adddata, 100);
                // Dictionary.Add throws if two command strings share a Number.
                confirmations.Add(e.Number, new CommandStringResult(serial));
            }
            // The index command is sent last; its reply is what triggers the final verification of
            // all adds.
            manager.CLI.Send(string.Format("{0}", (int)bc2_cmd_type.bc2cmd_setting_index));
        }

        private void CLI_OnError(object sender, Comm.EventArgs.CLIErrorEventArgs e)
        {
            ReportProgress(0, 1);
            State = FirmwareTaskState.Error;
        }

        private void CLI_OnCommandResponse(object sender, CLIResponse response)
        {
            if (State != FirmwareTaskState.Running)
                return;
            // Each add reply counts toward progress whether or not its number was one this task
            // sent.
            if (response.Command == bc2_cmd_type.bc2cmd_setting_string_add)
            {
                completed++;
                var data = response.Parameters.ToArray();
                // The reply's first two bytes hold the string number, read in the machine's byte
                // order by BitConverter.
                int sNo = BitConverter.ToUInt16(data, 0);
                // The text runs from byte 2 up to but not including the final byte; e.g. an 8-byte
                // reply yields a 5-byte string, and a reply shorter than three bytes throws.
                string cmd = Encoding.ASCII.GetString(data, 2, data.Length - 3);
                Log("[{0}] {1} of {2}   {3}", Name, completed, total, cmd);
                ReportProgress(completed, total);

                // Unknown numbers are ignored rather than added, so only strings this task sent
                // can be confirmed.
                if( confirmations.ContainsKey( sNo ))
                    confirmations[sNo].Success = true;
            }
            // By the time the index reply arrives, every add reply that will come is expected to
            // have been processed; any entry still unconfirmed is logged and fails the task.
            if( response.Command == bc2_cmd_type.bc2cmd_setting_index )
            {
                var enumerator = confirmations.GetEnumerator();
                bool anyUnconfirmed = false;
                while( enumerator.MoveNext() )
                {
                    if( !enumerator.Current.Value.Success )
                    {
                        Log("[{0}] Command 0x{1:x4} \"{2}\" was not confirmed to have been entered.",
                            Name, enumerator.Current.Key, enumerator.Current.Value.CommandString);
                        anyUnconfirmed = true;
                    }
                }
                if( !anyUnconfirmed )
                {
                    ReportProgress(1, 1);
                    State = FirmwareTaskState.Success;
                }
                else
                {
                    ReportProgress(0, 1);
                    State = FirmwareTaskState.Error;
                }
            }
        }

    }

    // Reset the MCU (might actually restart a stalled task, but definitely not advisable)
    [System.Diagnostics.DebuggerDisplay("{Name} State={State}")]
    public class ResetMCUTask : BasicTask
    {
        public ResetMCUTask(FirmwareTaskSequence manager) :
            base(manager)
        {
            Name = "Reset MCU";
            DeadlineMilliseconds = 8 * 1000;
        }

        public override void Run()
        {
            base.Run();
            if (State != FirmwareTaskState.Running)
                return;

            // Success is signalled by the CLI's reset event rather than by a command response.
            manager.CLI.OnReset += CLI_OnReset;
            manager.CLI.OnError += CLI_OnError;

            manager.CLI.Send( string.Format( "{0}", (int)bc2_cmd_type.bc2cmd_reset ));
            ReportIndeterminate();
        }

        private void CLI_OnError(object sender, Comm.EventArgs.CLIErrorEventArgs e)
        {
            ReportProgress(0, 1);
            State = FirmwareTaskState.Error;
        }

        /// <summary>
        /// Any reset event seen while Running counts as success, whether or not this task's command
        /// caused it.
        /// </summary>
        private void CLI_OnReset(object sender, EventArgs args)
        {
            if (State != FirmwareTaskState.Running)
                return;

            ReportProgress(1, 1);
            State = FirmwareTaskState.Success;
        }
    }

    // Request the target device dump all of its settings
    [System.Diagnostics.DebuggerDisplay("{Name} State={State}")]
    public class PullSettingsTask : BasicTask
    {

        public PullSettingsTask(FirmwareTaskSequence manager) :
            base(manager)
        {
            Name = "Pull Settings";
            // 4 seconds are allowed for the settings dump to arrive.
            DeadlineMilliseconds = 4 * 1000;
        }

        public override void Run()
        {
            base.Run();
            if (State != FirmwareTaskState.Running)
                return;

            manager.CLI.OnDataReady += CLI_OnDataReady;
            manager.CLI.OnError += CLI_OnError;

            // A bare "0" is sent before the list request; both go out without waiting for a reply
            // in between.
            manager.CLI.Send(string.Format("{0}", 0));
            manager.CLI.Send(string.Format("{0} {1}", (int)bc2_cmd_type.bc2cmd_setting_list, 1));
            ReportIndeterminate();
        }


        private void CLI_OnError(object sender, Comm.EventArgs.CLIErrorEventArgs e)
        {
            ReportProgress(0, 1);
            State = FirmwareTaskState.Error;
        }

        private void CLI_OnDataReady(object sender, bc2_cmd_type cmd, string result)
        {
            if (State != FirmwareTaskState.Running)
                return;

            if (cmd == bc2_cmd_type.bc2cmd_setting_list)
            {
                // The raw settings text is stored unparsed in Result for later consumers.
                Result = result;
                ReportProgress(1, 1);
                State = FirmwareTaskState.Success;
            }
        }
    }
}
