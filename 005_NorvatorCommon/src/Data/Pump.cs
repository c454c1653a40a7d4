using Norvator.Common.Data;
using System;
using System.Threading;
using System.Timers;

namespace Norvator.Common.Data
{
    /// <summary>
    /// <para>The prime mover of a process instance.</para>
    /// <para>Provides real-time operating data describing the system prime mover.</para>
    /// <para>Provides operative control over the system prime mover.</para>
    /// </summary>
    public class PumpStirStateMachine
    {
        /// <summary>
        /// Defines the available operational states of the class.
        /// </summary>
        public enum State
        {
            Default,
            CallPump,
            WaitOnDelay,
            ResumeRPM,
            BeginStir,
            WaitOnRPM,
            CallStir
        }

        /// <summary>
        /// Stores the current state of this instance.
        /// </summary>
        private State currentState;

        /// <summary>
        /// Stores the state of a background thread dedicated to state monitoring.
        /// </summary>
        private Thread stateThread;

        /// <summary>
        /// True when this object is being deleted, signaling background threads to stop.
        /// </summary>
        private bool done;

        /// <summary>
        /// The pump who this class is managing pump-stir-recirc for.
        /// </summary>
        private Pump pump;

        /// <summary>
        /// Raised when the value of the CurrentState property changes.
        /// </summary>
        public event PumpStirStateChanged OnPumpStirStateChanged;

        /// <summary>
        /// Raises the OnPumpStirStateChanged event.
        /// </summary>
        /// <param name="previous">The previous state of this instance.</param>
        /// <param name="current">The new state of this instance.</param>
        protected void OnStateChanged(State previous, State current)
        {
            // The event is raised on whichever thread set the state, which is the background
            // thread for every step after CallPump or BeginStir, so handlers must not assume the
            // caller's thread.
            this.OnPumpStirStateChanged?.Invoke(this, new PumpStirStateChangedEventArgs(this.pump, previous, current));
        }

        /// <summary>
        /// Gets or sets the current state of this instance.
        /// </summary>
        public State CurrentState
        {
            get { return this.currentState; }
            private set
            {
                // Assigning the same state is ignored, so no log line or event is produced for
                // repeated Default assignments.
                if (this.currentState != value)
                {
                    State prev = this.currentState;
                    this.currentState = value;
                    Console.WriteLine("Pump {0} PUMP/STIR: {1}", this.pump.NameAndID, this.CurrentState);
                    this.OnStateChanged(prev, this.currentState);
                }
            }
        }

        /// <summary>
        /// Stores the time when the pump RPM should resume suction speed.
        /// </summary>
        DateTimeOffset TimeToResumeRPM = DateTimeOffset.MaxValue;


        /// <summary>
        /// Fully parameterized constructor
        /// </summary>
        /// <param name="pump">The pump object managed by this instance.</param>
        public PumpStirStateMachine(Pump pump)
        {
            this.pump = pump;
            // Without recirculation enabled no thread is started, and Pump and Stir return early,
            // so the state stays Default for the life of the instance.
            if (pump.ResumeRecircEnabled)
            {
                this.stateThread = new Thread(this.Run);
                // A background thread does not keep the process alive; the loop otherwise ends
                // only when done becomes true.
                this.stateThread.IsBackground = true;
                this.stateThread.Start();
            }
        }

        /// <summary>
        /// P/S/R brackground thread delegate
        /// </summary>
        private void Run()
        {
            // Each pass handles at most one transition and then sleeps, so a full pump sequence
            // takes several passes, for example CallPump, WaitOnDelay until the delay expires,
            // then ResumeRPM.
            while (!this.done)
            {
                switch (this.CurrentState)
                {
                    case State.CallPump:
                        Console.WriteLine("Pump {0} PUMP/STIR: {1}", this.pump.NameAndID, "<PUMP>");
                        // ResumeHydraulicDelay is taken as seconds; a value of 5 schedules the
                        // resume five seconds after the pump command is seen.
                        this.TimeToResumeRPM = DateTimeOffset.UtcNow.AddSeconds(this.pump.ResumeHydraulicDelay);
                        this.CurrentState = State.WaitOnDelay;
                        break;

                    case State.WaitOnDelay:
                        if (DateTimeOffset.UtcNow >= this.TimeToResumeRPM)
                        {
                            // Resetting to MaxValue keeps a stale deadline from satisfying
                            // WaitOnDelay the next time it is entered.
                            this.TimeToResumeRPM = DateTimeOffset.MaxValue;
                            this.CurrentState = State.ResumeRPM;
                        }
                        break;

                    case State.ResumeRPM:
                        Console.WriteLine("Pump {0} PUMP/STIR: {1}", this.pump.NameAndID, "<SET RESUME RPM>");
                        this.CurrentState = State.Default;
                        break;

                    case State.BeginStir:
                        Console.WriteLine("Pump {0} PUMP/STIR: {1}", this.pump.NameAndID, "<SET RECIRC RPM>");
                        this.CurrentState = State.WaitOnRPM;
                        break;

                    case State.WaitOnRPM:
                        // There is no timeout here: if the engine never reports commanded speed,
                        // the machine stays in WaitOnRPM and further Pump or Stir requests are
                        // ignored.
                        if (this.pump.EngineAtCommandedSpeed)
                        {
                            this.CurrentState = State.CallStir;
                        }
                        break;

                    case State.CallStir:
                        Console.WriteLine("Pump {0} PUMP/STIR: {1}", this.pump.NameAndID, "<STIR>");
                        this.CurrentState = State.Default;
                        break;

                    default:
                        break;
                }
                // The 10 ms sleep caps the polling rate and sets the timing resolution of the
                // delay and speed checks.
                Thread.Sleep(10);
            }
        }


        public void Pump()
        {
            if (!this.pump.ResumeRecircEnabled)
            {
                return;
            }

            // A request is accepted only from Default, so a pump or stir command arriving
            // mid-sequence is dropped rather than queued.
            if (this.CurrentState == State.Default)
            {
                this.CurrentState = State.CallPump;
            }
        }


        public void Stir()
        {
            if (!this.pump.ResumeRecircEnabled)
            {
                return;
            }

            // Stir follows the same rule as Pump: it starts only from Default and is otherwise
            // ignored.
            if (this.CurrentState == State.Default)
            {
                this.CurrentState = State.BeginStir;
            }
        }
    }

    /// <summary>
    /// Event arguments class for the OnPumpStirStateChanged event.
    /// </summary>
    public class PumpStirStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the state this pump was in before the state change notification.
        /// </summary>
        public PumpStirStateMachine.State PreviousState { get; private set; }

        /// <summary>
        /// Gets the new state of this pump.
        /// </summary>
        public PumpStirStateMachine.State NewState { get; private set; }

        /// <summary>
        /// Gets the pump in question.
        /// </summary>
        public Pump Pump { get; private set; }

        /// <summary>
        /// Fully parameterized constructor.
        /// </summary>
        /// <param name="pump">The pump in question.</param>
        /// <param name="previousState">The prevoius state of <paramref name="pump"/>.</param>
        /// <param name="newState">The new/current state of <paramref name="pump"/>.</param>
        public PumpStirStateChangedEventArgs(Pump pump, PumpStirStateMachine.State previousState, PumpStirStateMachine.State newState)
        {
            this.Pump = pump;
            this.PreviousState = previousState;
            this.NewState = newState;
        }
    }

}
