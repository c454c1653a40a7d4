using Norvator.Common.Data;
using System;
using System.Threading;
using System.Timers;
using Norvator.Common.Comm;
using Norvator.Common.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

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
                    this.OnStateChanged(prev, value);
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

    /// <summary>
    /// <para>One pump unit as configured by the user and seen over the air.</para>
    /// <para>Holds the stored settings, data points and valves of the unit, and the live engine,
    /// command and link state decoded from its packets.</para>
    /// </summary>
    public class Pump : INotifyPropertyChanged
    {
        /// <summary>
        /// Protocol features a pump may support.
        /// </summary>
        public enum Features
        {
            MultiDataRequest,
            MultiFormatRequest
        }

        /// <summary>
        /// The first protocol version that takes requests for several data packets or formats in
        /// one message. A pump that has reported no version counts as 0.
        /// </summary>
        private const int MULTI_REQUEST_PROTOCOL_VERSION = 1;

        /// <summary>
        /// Speeds travel as RPM/25, so commanded and reported speeds are compared in 25 RPM steps.
        /// </summary>
        private const int RPM_RESOLUTION = 25;

        /// <summary>
        /// Output states take two bits each, four outputs to a byte, for Valve.MAX_VALVES outputs
        /// addressed by Valve.Index from 0. The extended output packets follow the states with an
        /// A and a B speed byte per output, up to the highest index present.
        /// </summary>
        private const int VALVE_STATE_BYTES = Valve.MAX_VALVES / 4;

        /// <summary>
        /// Every data type a user can see gets a data point, in the order the enum declares them.
        /// </summary>
        private static readonly List<DataTypes> UserDataTypes = typeof(DataTypes)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(x => (DataTypes)x.GetValue(null))
            .Where(x => !x.IsHiddenFromUser())
            .ToList();

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Raises PropertyChanged only on a real change and reports whether there was one.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        /// <summary>
        /// A new pump has a fresh UniqueID, empty formats and one data point per user data type.
        /// The XML reader uses this constructor too; PostDeserialize then merges the stored points
        /// into these defaults.
        /// </summary>
        public Pump()
        {
            this.UniqueID = Guid.NewGuid().ToString();
            this.DynamicData = new DynamicData();
            foreach (DynamicDataPackageType slot in Enum.GetValues(typeof(DynamicDataPackageType)))
            {
                this.TimeLastRequested.Add(slot, DateTimeOffset.MinValue);
            }
            foreach (DataTypes id in UserDataTypes)
            {
                DataPoint dp = new DataPoint();
                dp.ID = id;
                dp.Pump = this;
                this.AllDataPoints.Add(dp);
            }
            this.RebuildData();
        }

        /// <summary>
        /// Copies the user's settings: name, ID, enablement, recirculation, valves and the display
        /// settings and rules of each data point. The copy gets its own UniqueID, and what the
        /// hardware reported (formats, protocol version, hardware ID) is not copied. Valves and
        /// rules are copied through their own copy constructors, so valve dependencies and
        /// composite thresholds are left behind.
        /// </summary>
        public Pump(Pump pump) : this()
        {
            this.Name = pump.Name;
            this.ID = pump.ID;
            this.Enabled = pump.Enabled;
            this.ResumeRecircEnabled = pump.ResumeRecircEnabled;
            this.ResumeHydraulicDelay = pump.ResumeHydraulicDelay;
            foreach (Valve valve in pump.Valves)
            {
                this.Valves.Add(new Valve(valve));
            }
            foreach (DataPoint source in pump.AllDataPoints)
            {
                DataPoint dp;
                if (!this.Data.TryGetValue(source.ID, out dp)) continue;
                dp.Units = source.Units;
                dp.ShowInMain = source.ShowInMain;
                dp.ShowInSidebar = source.ShowInSidebar;
                dp.ShowInSummary = source.ShowInSummary;
                foreach (DisplayRule rule in source.Rules)
                {
                    dp.Rules.Add(new DisplayRule(rule));
                }
            }
        }

        #region Stored settings

        private string name;
        [XmlAttribute("Name")]
        public string Name { get => name; set => SetField(ref name, value); }

        /// <summary>
        /// The bus and radio address, 1 to 127.
        /// </summary>
        private byte id;
        [XmlAttribute("ID")]
        public byte ID { get => id; set => SetField(ref id, value); }

        /// <summary>
        /// Stable key used by computations; it survives changes of Name and ID.
        /// </summary>
        private string uniqueID;
        [XmlAttribute("UniqueID")]
        public string UniqueID { get => uniqueID; set => SetField(ref uniqueID, value); }

        private bool enabled = true;
        [XmlAttribute("Enabled")]
        [DefaultValue(true)]
        public bool Enabled { get => enabled; set => SetField(ref enabled, value); }

        /// <summary>
        /// The unit's own ID as it reports it, written "hex8-hex8-hex8"; null until reported.
        /// </summary>
        private string hardwareUniqueID;
        [XmlAttribute("HardwareUniqueID")]
        public string HardwareUniqueID { get => hardwareUniqueID; set => SetField(ref hardwareUniqueID, value); }

        private int protocolVersion;
        [XmlAttribute("ProtocolVersion")]
        [DefaultValue(0)]
        public int ProtocolVersion { get => protocolVersion; set => SetField(ref protocolVersion, value); }

        /// <summary>
        /// Asks the tablet interface to forget the formats once at its next start.
        /// </summary>
        private bool clearFormatOnStart;
        [XmlAttribute("ClearFormatOnStart")]
        [DefaultValue(false)]
        public bool ClearFormatOnStart { get => clearFormatOnStart; set => SetField(ref clearFormatOnStart, value); }

        private bool resumeRecircEnabled;
        [XmlAttribute("ResumeRecircEnabled")]
        [DefaultValue(false)]
        public bool ResumeRecircEnabled { get => resumeRecircEnabled; set => SetField(ref resumeRecircEnabled, value); }

        /// <summary>
        /// Seconds from the pump command until the pump-stir sequence resumes the RPM.
        /// </summary>
        private int resumeHydraulicDelay;
        [XmlAttribute("ResumeHydraulicDelay")]
        [DefaultValue(0)]
        public int ResumeHydraulicDelay { get => resumeHydraulicDelay; set => SetField(ref resumeHydraulicDelay, value); }

        /// <summary>
        /// Every format info gets this pump attached, including those of a freshly read instance.
        /// </summary>
        private DynamicData dynamicData;
        [XmlElement("DynamicData")]
        public DynamicData DynamicData
        {
            get
            {
                return this.dynamicData;
            }
            set
            {
                this.dynamicData = value;
                if (value != null)
                {
                    foreach (DynamicDataInfo info in value.Values)
                    {
                        info.Pump = this;
                    }
                }
            }
        }

        [XmlElement("Valve")]
        public List<Valve> Valves { get; set; } = new List<Valve>();

        /// <summary>
        /// The data points as written to and read from XML. PreSerialize fills it and
        /// PostDeserialize empties it into AllDataPoints.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlElement("DataPoint")]
        public List<DataPoint> SerializedDataPoints { get; set; }

        #endregion

        #region Data points

        [ScriptIgnore]
        [XmlIgnore]
        public List<DataPoint> AllDataPoints { get; private set; } = new List<DataPoint>();

        /// <summary>
        /// AllDataPoints by ID. Only user data types have a point; the others arrive through
        /// HandleData.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public Dictionary<DataTypes, DataPoint> Data { get; private set; }

        /// <summary>
        /// Throws KeyNotFoundException for a type hidden from the user.
        /// </summary>
        public DataPoint this[DataTypes id]
        {
            get
            {
                return this.Data[id];
            }
        }

        [ScriptIgnore]
        [XmlIgnore]
        public IEnumerable<DataPoint> SidebarDataPoints
        {
            get
            {
                return this.AllDataPoints.Where(x => x.ShowInSidebar);
            }
        }

        [ScriptIgnore]
        [XmlIgnore]
        public int SidebarDataPointCount
        {
            get
            {
                return this.AllDataPoints.Count(x => x.ShowInSidebar);
            }
        }

        /// <summary>
        /// The points whose rate point this pump has, so DoEstimation skips the rest.
        /// </summary>
        private List<DataPoint> extrapolated = new List<DataPoint>();

        private void RebuildData()
        {
            this.Data = this.AllDataPoints.ToDictionary(x => x.ID);
            this.extrapolated = this.AllDataPoints.Where(x => this.Data.ContainsKey(x.ID.GetExtrapolationSource())).ToList();
        }

        #endregion

        #region Link state

        [ScriptIgnore]
        [XmlIgnore]
        public string NameAndID
        {
            get
            {
                return string.Format("{0} ({1})", this.Name, this.ID);
            }
        }

        /// <summary>
        /// When each slot was last requested; every slot starts at MinValue.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public Dictionary<DynamicDataPackageType, DateTimeOffset> TimeLastRequested { get; } = new Dictionary<DynamicDataPackageType, DateTimeOffset>();

        /// <summary>
        /// UTC.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public DateTimeOffset TimeLastReceivedRadioData { get; set; } = DateTimeOffset.MinValue;

        [ScriptIgnore]
        [XmlIgnore]
        public DateTimeOffset TimeLastReceivedData { get; set; } = DateTimeOffset.MinValue;

        [ScriptIgnore]
        [XmlIgnore]
        public DateTimeOffset TimeLastRequestedData { get; set; } = DateTimeOffset.MinValue;

        /// <summary>
        /// The sequence number of the last packet accepted from this pump.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public byte SQID { get; set; }

        private bool recentlySentViaRadio;
        [ScriptIgnore]
        [XmlIgnore]
        public bool RecentlySentViaRadio { get => recentlySentViaRadio; set => SetField(ref recentlySentViaRadio, value); }

        private bool commRadioOutOfRange;
        [ScriptIgnore]
        [XmlIgnore]
        public bool CommRadioOutOfRange { get => commRadioOutOfRange; set => SetField(ref commRadioOutOfRange, value); }

        private bool everSeenDynamicData;
        [ScriptIgnore]
        [XmlIgnore]
        public bool EverSeenDynamicData { get => everSeenDynamicData; set => SetField(ref everSeenDynamicData, value); }

        /// <summary>
        /// True from a refresh request until the engine state answers it.
        /// </summary>
        private bool updateRequested;
        [ScriptIgnore]
        [XmlIgnore]
        public bool UpdateRequested { get => updateRequested; set => SetField(ref updateRequested, value); }

        #endregion

        #region Engine state

        /// <summary>
        /// The raw status byte. Bit 7 BC2 fault, 6 engine fault, 5 dynamic data support, 4 auto
        /// cruise, 3 power down, 2 start, 1 stop, 0 idle; the decoded flags below are set by the
        /// reader of the byte.
        /// </summary>
        private byte engineStatus;
        [ScriptIgnore]
        [XmlIgnore]
        public byte EngineStatus { get => engineStatus; set => SetField(ref engineStatus, value); }

        private bool faultBC2;
        [ScriptIgnore]
        [XmlIgnore]
        public bool FaultBC2 { get => faultBC2; set => SetField(ref faultBC2, value); }

        private bool faultEngine;
        [ScriptIgnore]
        [XmlIgnore]
        public bool FaultEngine { get => faultEngine; set => SetField(ref faultEngine, value); }

        private bool autoCruise;
        [ScriptIgnore]
        [XmlIgnore]
        public bool AutoCruise { get => autoCruise; set => SetField(ref autoCruise, value); }

        private bool powerDown;
        [ScriptIgnore]
        [XmlIgnore]
        public bool PowerDown { get => powerDown; set => SetField(ref powerDown, value); }

        private bool start;
        [ScriptIgnore]
        [XmlIgnore]
        public bool Start { get => start; set => SetField(ref start, value); }

        private bool stop;
        [ScriptIgnore]
        [XmlIgnore]
        public bool Stop { get => stop; set => SetField(ref stop, value); }

        private bool idle;
        [ScriptIgnore]
        [XmlIgnore]
        public bool Idle { get => idle; set => SetField(ref idle, value); }

        /// <summary>
        /// The high and low cruise pressure the engine controller reports, in PSI; null until
        /// reported or when reported without a value.
        /// </summary>
        private byte? pressureMaxReportedByEC;
        [ScriptIgnore]
        [XmlIgnore]
        public byte? PressureMaxReportedByEC { get => pressureMaxReportedByEC; set => SetField(ref pressureMaxReportedByEC, value); }

        private byte? pressureMinReportedByEC;
        [ScriptIgnore]
        [XmlIgnore]
        public byte? PressureMinReportedByEC { get => pressureMinReportedByEC; set => SetField(ref pressureMinReportedByEC, value); }

        /// <summary>
        /// True while the RPM point holds a meaningful value above zero.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public bool EngineHasNonZeroSpeed
        {
            get
            {
                double rpm;
                return this.TryGetRPM(out rpm) && rpm > 0;
            }
        }

        /// <summary>
        /// True while a speed is commanded and the reported RPM is in the same 25 RPM step as the
        /// commanded one: commanded 1510 is sent as step 60, so a report of 1500 matches.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public bool EngineAtCommandedSpeed
        {
            get
            {
                double rpm;
                if (this.CommandedRPM <= 0 || !this.TryGetRPM(out rpm)) return false;
                return (int)Math.Round(rpm) / RPM_RESOLUTION == this.CommandedRPM / RPM_RESOLUTION;
            }
        }

        private bool TryGetRPM(out double rpm)
        {
            rpm = 0;
            DataPoint dp = this[DataTypes.RPM];
            if (!dp.ValueIsMeaningful || !dp.ValueWithoutUnits.HasValue) return false;
            rpm = dp.ValueWithoutUnits.Value;
            return true;
        }

        #endregion

        #region Commands

        /// <summary>
        /// The speed last commanded, in RPM; 0 when none is.
        /// </summary>
        private int commandedRPM;
        [ScriptIgnore]
        [XmlIgnore]
        public int CommandedRPM { get => commandedRPM; set => SetField(ref commandedRPM, value); }

        /// <summary>
        /// Cleared by the first engine state that reports Idle.
        /// </summary>
        private bool commandedToIdle;
        [ScriptIgnore]
        [XmlIgnore]
        public bool CommandedToIdle { get => commandedToIdle; set => SetField(ref commandedToIdle, value); }

        /// <summary>
        /// Cleared by the first engine state with a non-zero speed or Idle.
        /// </summary>
        private bool commandedToStart;
        [ScriptIgnore]
        [XmlIgnore]
        public bool CommandedToStart { get => commandedToStart; set => SetField(ref commandedToStart, value); }

        /// <summary>
        /// Cleared by the first engine state that reports auto cruise.
        /// </summary>
        private bool commandedToCruise;
        [ScriptIgnore]
        [XmlIgnore]
        public bool CommandedToCruise { get => commandedToCruise; set => SetField(ref commandedToCruise, value); }

        /// <summary>
        /// Cleared by the first engine state that reports Stop.
        /// </summary>
        private bool commandedToStop;
        [ScriptIgnore]
        [XmlIgnore]
        public bool CommandedToStop { get => commandedToStop; set => SetField(ref commandedToStop, value); }

        /// <summary>
        /// Cleared by every engine state.
        /// </summary>
        private bool goingToIdle;
        [ScriptIgnore]
        [XmlIgnore]
        public bool GoingToIdle { get => goingToIdle; set => SetField(ref goingToIdle, value); }

        private bool goingToStop;
        [ScriptIgnore]
        [XmlIgnore]
        public bool GoingToStop { get => goingToStop; set => SetField(ref goingToStop, value); }

        /// <summary>
        /// Cleared by every engine state.
        /// </summary>
        private bool stopInitiated;
        [ScriptIgnore]
        [XmlIgnore]
        public bool StopInitiated { get => stopInitiated; set => SetField(ref stopInitiated, value); }

        /// <summary>
        /// True during the start countdown.
        /// </summary>
        private bool starting;
        [ScriptIgnore]
        [XmlIgnore]
        public bool Starting { get => starting; set => SetField(ref starting, value); }

        /// <summary>
        /// Drops every pending command and the commanded speed, ahead of a command to all pumps.
        /// </summary>
        public void ResetCommands()
        {
            this.CommandedRPM = 0;
            this.CommandedToIdle = false;
            this.CommandedToStart = false;
            this.CommandedToCruise = false;
            this.CommandedToStop = false;
            this.GoingToIdle = false;
            this.GoingToStop = false;
            this.StopInitiated = false;
            this.Starting = false;
        }

        [ScriptIgnore]
        [XmlIgnore]
        public PumpStirStateMachine PumpStir { get; private set; }

        /// <summary>
        /// Call once the recirculation settings are final; the machine only runs if recirculation
        /// is enabled at this point.
        /// </summary>
        public void InitPumpStir()
        {
            this.PumpStir = new PumpStirStateMachine(this);
        }

        #endregion

        #region Cell and satellite state

        private bool cellAPN;
        [ScriptIgnore]
        [XmlIgnore]
        public bool CellAPN { get => cellAPN; set => SetField(ref cellAPN, value); }

        private bool cellServer;
        [ScriptIgnore]
        [XmlIgnore]
        public bool CellServer { get => cellServer; set => SetField(ref cellServer, value); }

        private Cell_State cellStatus;
        [ScriptIgnore]
        [XmlIgnore]
        public Cell_State CellStatus { get => cellStatus; set => SetField(ref cellStatus, value); }

        private byte cellSignalStrength;
        [ScriptIgnore]
        [XmlIgnore]
        public byte CellSignalStrength { get => cellSignalStrength; set => SetField(ref cellSignalStrength, value); }

        private Satellite_State satelliteStatus;
        [ScriptIgnore]
        [XmlIgnore]
        public Satellite_State SatelliteStatus { get => satelliteStatus; set => SetField(ref satelliteStatus, value); }

        private byte satelliteSignalStrength;
        [ScriptIgnore]
        [XmlIgnore]
        public byte SatelliteSignalStrength { get => satelliteSignalStrength; set => SetField(ref satelliteSignalStrength, value); }

        #endregion

        #region Incoming values

        /// <summary>
        /// Takes a byte value that has no data point: the engine status, the cell and satellite
        /// state of the unit and the cruise pressures. Values flagged invalid are ignored, except
        /// that the cruise pressures become null. Other types are dropped.
        /// </summary>
        public void HandleData(DataTypes type, byte value, bool valid)
        {
            switch (type)
            {
                case DataTypes.HosePressureInMax:
                    this.PressureMaxReportedByEC = valid ? value : (byte?)null;
                    return;
                case DataTypes.HosePressureInMin:
                    this.PressureMinReportedByEC = valid ? value : (byte?)null;
                    return;
            }

            if (!valid) return;

            switch (type)
            {
                case DataTypes.EngineStatus:
                    this.EngineStatus = value;
                    break;
                case DataTypes.CellAPNConnected:
                    this.CellAPN = value != 0;
                    break;
                case DataTypes.CellServerConnected:
                    this.CellServer = value != 0;
                    break;
                case DataTypes.CellStatus:
                    this.CellStatus = (Cell_State)value;
                    break;
                case DataTypes.CellSignal:
                    this.CellSignalStrength = value;
                    break;
                case DataTypes.SatelliteState:
                    this.SatelliteStatus = (Satellite_State)value;
                    break;
                case DataTypes.SatelliteSignal:
                    this.SatelliteSignalStrength = value;
                    break;
            }
        }

        /// <summary>
        /// Lets each extrapolated point move its estimate on from its last value.
        /// </summary>
        public void DoEstimation()
        {
            foreach (DataPoint dp in this.extrapolated)
            {
                dp.DoEstimation();
            }
        }

        public bool Supports(Features feature)
        {
            switch (feature)
            {
                case Features.MultiDataRequest:
                case Features.MultiFormatRequest:
                    return this.ProtocolVersion >= MULTI_REQUEST_PROTOCOL_VERSION;
            }
            return false;
        }

        /// <summary>
        /// Forgets every format, support level and CRC the pump reported, so they are fetched
        /// again. The format infos are kept, so handlers already attached to them stay attached.
        /// </summary>
        public void ForgetFormat()
        {
            foreach (DynamicDataInfo info in this.DynamicData.Values.ToList())
            {
                this.DynamicData.Reset(info.ID);
                info.SupportLevel = DynamicDataInfo.Support.Unknown;
                info.ReportedCRC = null;
                info.Raw = null;
            }
        }

        #endregion

        #region Serialization

        public void PreSerialize()
        {
            this.SerializedDataPoints = new List<DataPoint>(this.AllDataPoints);
            foreach (Valve valve in this.Valves)
            {
                valve.PreSerialize();
            }
        }

        /// <summary>
        /// Stored points replace the defaults with the same ID and keep their stored order; user
        /// types missing from the file keep their defaults after them. Stored points of a type
        /// hidden from the user, or repeating an ID, are dropped. Runs the valves' own
        /// PostDeserialize last, when every valve is loaded.
        /// </summary>
        public void PostDeserialize()
        {
            if (this.SerializedDataPoints != null)
            {
                List<DataPoint> points = new List<DataPoint>();
                foreach (DataPoint dp in this.SerializedDataPoints)
                {
                    if (UserDataTypes.Contains(dp.ID) && !points.Exists(x => x.ID == dp.ID))
                    {
                        points.Add(dp);
                    }
                }
                foreach (DataPoint dp in this.AllDataPoints)
                {
                    if (!points.Exists(x => x.ID == dp.ID))
                    {
                        points.Add(dp);
                    }
                }
                this.AllDataPoints = points;
                this.SerializedDataPoints = null;
            }
            foreach (DataPoint dp in this.AllDataPoints)
            {
                dp.Pump = this;
            }
            this.RebuildData();

            foreach (Valve valve in this.Valves)
            {
                valve.PostDeserialize(this);
            }
        }

        #endregion

        #region Valves

        /// <summary>
        /// Marks the sent valve states as applied, with the same selection as the encoders.
        /// </summary>
        public void SyncValves(Valve immediate)
        {
            foreach (Valve valve in this.Valves)
            {
                valve.Sync(immediate);
            }
        }

        /// <summary>
        /// Ends each valve's lockout once its time is up and tells the valve's listeners.
        /// </summary>
        public void TryResetValves()
        {
            foreach (Valve valve in this.Valves)
            {
                if (valve.TryReset())
                {
                    valve.TriggerNotificationConfirmation();
                }
            }
        }

        /// <summary>
        /// The valve command payload: two bits of ValveState per valve index. Valves that the send
        /// applies get their desired state, the rest their current state; see CommandedState.
        /// </summary>
        public byte[] EncodedValveData(Valve immediate)
        {
            byte[] data = new byte[VALVE_STATE_BYTES];
            foreach (Valve valve in this.AddressableValves())
            {
                PutValveState(data, valve.Index, CommandedState(valve, immediate));
            }
            return data;
        }

        /// <summary>
        /// The extended output command payload: the valve states as in EncodedValveData, then the
        /// desired A and B speed (0..200) of each index up to the highest valve index.
        /// </summary>
        public byte[] EncodedExtendedOutputData(Valve immediate)
        {
            int count = 0;
            foreach (Valve valve in this.AddressableValves())
            {
                count = Math.Max(count, valve.Index + 1);
            }
            byte[] data = new byte[VALVE_STATE_BYTES + count * 2];
            foreach (Valve valve in this.AddressableValves())
            {
                PutValveState(data, valve.Index, CommandedState(valve, immediate));
                data[VALVE_STATE_BYTES + valve.Index * 2] = valve.DesiredSpeedA;
                data[VALVE_STATE_BYTES + valve.Index * 2 + 1] = valve.DesiredSpeedB;
            }
            return data;
        }

        /// <summary>
        /// Reads a valve command payload back, e.g. "0 - Main: Open, 1 - Drain: Closed".
        /// </summary>
        public string DecodeValvesToString(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Valve valve in this.AddressableValves())
            {
                if (sb.Length > 0) sb.Append(", ");
                sb.AppendFormat("{0}: {1}", valve.DisplayName, (ValveState)GetValveBits(data, valve.Index));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads an extended output command payload back, e.g. "0 - Main: Open A 120 B 0".
        /// </summary>
        public string DecodeToPumpExtendedOutputToString(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Valve valve in this.AddressableValves())
            {
                if (sb.Length > 0) sb.Append(", ");
                sb.AppendFormat("{0}: {1}", valve.DisplayName, (ValveState)GetValveBits(data, valve.Index));
                int offset = VALVE_STATE_BYTES + valve.Index * 2;
                if (offset + 1 < data.Length)
                {
                    sb.AppendFormat(" A {0} B {1}", data[offset], data[offset + 1]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Takes the pump's extended output report: two bits of FromPumpOutputState per output,
        /// then the A and B speed of each output as far as the report goes. Sets each valve's
        /// reported state (Stopped is Stop, A is Open, B is Closed, Error is Unknown) and speeds
        /// (null past the end of the report), tells the valve's listeners, and returns the report
        /// as text.
        /// </summary>
        public string DecodeFromPumpExtendedOutput(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Valve valve in this.AddressableValves())
            {
                FromPumpOutputState state = (FromPumpOutputState)GetValveBits(data, valve.Index);
                switch (state)
                {
                    case FromPumpOutputState.Stopped:
                        valve.ReportedState = ValveState.Stop;
                        break;
                    case FromPumpOutputState.DirectionA:
                        valve.ReportedState = ValveState.Open;
                        break;
                    case FromPumpOutputState.DirectionB:
                        valve.ReportedState = ValveState.Closed;
                        break;
                    default:
                        valve.ReportedState = ValveState.Unknown;
                        break;
                }

                if (sb.Length > 0) sb.Append(", ");
                sb.AppendFormat("{0}: {1}", valve.DisplayName, state);

                int offset = VALVE_STATE_BYTES + valve.Index * 2;
                if (offset + 1 < data.Length)
                {
                    valve.ReportedSpeedA = data[offset];
                    valve.ReportedSpeedB = data[offset + 1];
                    sb.AppendFormat(" A {0} B {1}", data[offset], data[offset + 1]);
                }
                else
                {
                    valve.ReportedSpeedA = null;
                    valve.ReportedSpeedB = null;
                }

                valve.TriggerNotificationConfirmation();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Valves whose index fits the payload; others are left out of every packet.
        /// </summary>
        private IEnumerable<Valve> AddressableValves()
        {
            return this.Valves.Where(x => x.Index >= 0 && x.Index < Valve.MAX_VALVES);
        }

        /// <summary>
        /// The state a valve has once the packet is sent, chosen as Valve.Sync chooses: with an
        /// immediate valve only that valve (if it is immediate-action) takes its desired state;
        /// without one, every valve that is not immediate-action does.
        /// </summary>
        private static ValveState CommandedState(Valve valve, Valve immediate)
        {
            bool applies = immediate == null ? !valve.ImmediateAction : (immediate == valve && valve.ImmediateAction);
            return applies ? valve.DesiredState : valve.CurrentState;
        }

        private static int GetValveBits(byte[] data, int index)
        {
            return (data[index / 4] >> ((index % 4) * 2)) & 0x03;
        }

        private static void PutValveState(byte[] data, int index, ValveState state)
        {
            data[index / 4] |= (byte)(((int)state & 0x03) << ((index % 4) * 2));
        }

        #endregion
    }

}
