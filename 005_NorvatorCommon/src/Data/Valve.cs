/*
 * Models one two-direction output: Open drives side A and Closed drives side B. It holds its
 * persisted settings, its runtime states and speeds, speed-scaling helpers, presets and links to
 * dependent outputs. Dependent links live in Valve-keyed dictionaries, which XML cannot store, so
 * PreSerialize flattens them into UniqueID lists before writing. PostDeserialize rebuilds them
 * from a Pump's Valves after reading. Sync commits DesiredState into CurrentState and may arm a
 * five-second ResetTime, which TryReset later consumes. OutputPreset is a small
 * state/speed/shortcut record that raises change notifications.
 */
using Norvator.Common.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace Norvator.Common.Data
{
    public class Valve : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Initialised with an empty delegate, so the invocation in TriggerNotificationConfirmation
        /// works even with no subscribers.
        /// </summary>
        public event OnValveConfirmation ValveConfirmation = delegate { };

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Raises PropertyChanged only when the default equality comparer sees a different value,
        /// and returns whether it stored one. Auto-properties such as Name and IsProportional
        /// bypass it and never notify.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        public const string DEFAULT_OPEN_TEXT = "Open";
        public const string DEFAULT_CLOSE_TEXT = "Close";

        /// <summary>
        /// Excluded from XML and JSON. The colours persist as text through
        /// SerializationOpenStateColor and SerializationCloseStateColor.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public ValveButtonType OpenStateColor { get; set; } = ValveButtonType.Default;
        [ScriptIgnore]
        [XmlIgnore]
        public ValveButtonType CloseStateColor { get; set; } = ValveButtonType.Default;

        public const int MAX_VALVES = 32;
        /// <summary>
        /// Raw command value meaning 100 percent. It matches the factor 2 in
        /// ExtendedOutputMapToCommandValueA and the 0.5 in the user-value mappings.
        /// </summary>
        public const byte EXTENDED_OUTPUT_MAX_SPEED = 200;
        /// <summary>
        /// Caps the favourite presets in ValveShortcuts, which therefore never returns more than
        /// this many entries.
        /// </summary>
        public const int MAX_OUTPUT_PRESETS = 4;

        /// <summary>
        /// Scale bounds are percentages. The defaults, min 0 and max 100, make every mapping an
        /// identity over 0..100 percent.
        /// </summary>
        private float extendedOutputAScaleMin, extendedOutputBScaleMin;
        /// <summary>
        /// Only the A (Open) and B (Closed) presets start as shortcuts. Stop and the four
        /// favourites start as non-shortcut Stop presets at speed 0.
        /// </summary>
        private OutputPreset extendedOutputPresetA = new OutputPreset(ValveState.Open, 0, true);
        private OutputPreset extendedOutputPresetB = new OutputPreset(ValveState.Closed, 0, true);
        private OutputPreset extendedOutputPresetStop = new OutputPreset(ValveState.Stop, 0);
        private OutputPreset extendedOutputPreset1 = new OutputPreset(ValveState.Stop, 0);
        private OutputPreset extendedOutputPreset2 = new OutputPreset(ValveState.Stop, 0);
        private OutputPreset extendedOutputPreset3 = new OutputPreset(ValveState.Stop, 0);
        private OutputPreset extendedOutputPreset4 = new OutputPreset(ValveState.Stop, 0);
        private float extendedOutputAScaleMax = 100, extendedOutputBScaleMax = 100;

        /// <summary>
        /// Keys are other Valve instances. Valve does not override Equals, so lookups compare
        /// references. DependentOutputs(Open) returns this map.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public Dictionary<Valve, ValveState> DependentOutputsA { get; set; } = new Dictionary<Valve, ValveState>();
        [ScriptIgnore]
        [XmlIgnore]
        public Dictionary<Valve, ValveState> DependentOutputsB { get; set; } = new Dictionary<Valve, ValveState>();
        /// <summary>
        /// Stored under the attribute StopBeforeReversing. ShouldSerializeMustStopBeforeReversing
        /// writes it only when false, because true is the default.
        /// </summary>
        [XmlAttribute("StopBeforeReversing")]
        [DefaultValue(true)]
        public bool MustStopBeforeReversing { get; set; } = true;

        /// <summary>
        /// MaxValue means no reset is pending. Sync arms a time five seconds ahead, and TryReset
        /// clears it again.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public DateTimeOffset ResetTime { get; set; } = DateTimeOffset.MaxValue;

        /// <summary>
        /// Every new valve gets a fresh GUID. XmlSerializer uses this constructor and then
        /// overwrites UniqueID from the attribute.
        /// </summary>
        public Valve()
        {
            this.UniqueID = System.Guid.NewGuid().ToString();
            OpenStateText = DEFAULT_OPEN_TEXT;
            CloseStateText = DEFAULT_CLOSE_TEXT;
        }

        /// <summary>
        /// Call this only after every valve of the pump exists, because entries are matched by
        /// UniqueID against p.Valves. IDs with no match are dropped. For a repeated ID only the
        /// first state is kept.
        /// </summary>
        public void PostDeserialize(Pump p)
        {
            DependentOutputsA = new Dictionary<Valve, ValveState>();
            foreach (var depState in SerializedDependentOutputStatesA)
            {
                var depValve = p.Valves.Find(x => x.UniqueID == depState.Valve);
                if (depValve != null && !DependentOutputsA.ContainsKey(depValve))
                    DependentOutputsA.Add(depValve, depState.State);
            }
            DependentOutputsB = new Dictionary<Valve, ValveState>();
            foreach (var depState in SerializedDependentOutputStatesB)
            {
                var depValve = p.Valves.Find(x => x.UniqueID == depState.Valve);
                if (depValve != null && !DependentOutputsB.ContainsKey(depValve))
                    DependentOutputsB.Add(depValve, depState.State);
            }

            // Name is not serialized, so the favourite labels must be set again after loading.
            ExtendedOutputPreset1.Name = "FAV 1";
            ExtendedOutputPreset2.Name = "FAV 2";
            ExtendedOutputPreset3.Name = "FAV 3";
            ExtendedOutputPreset4.Name = "FAV 4";
        }


        public void TriggerNotificationConfirmation()
        {
            ValveConfirmation(this, new ValveConfirmationEventArgs(this));
        }

        /// <summary>
        /// Order is A, Stop, B, FAV 1, and those four are added whenever flagged. FAV 2 to 4 join
        /// only while fewer than four are present. With all seven flagged the result is A, Stop, B,
        /// FAV 1. With only B and FAV 2 to 4 flagged it is B, FAV 2, FAV 3, FAV 4.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public List<OutputPreset> ValveShortcuts
        {
            get
            {
                var shortcuts = new List<OutputPreset>();
                if (ExtendedOutputPresetA.Shortcut)
                    shortcuts.Add(ExtendedOutputPresetA);
                if (ExtendedOutputPresetStop.Shortcut)
                    shortcuts.Add(ExtendedOutputPresetStop);
                if (ExtendedOutputPresetB.Shortcut)
                    shortcuts.Add(ExtendedOutputPresetB);
                if (ExtendedOutputPreset1.Shortcut)
                    shortcuts.Add(ExtendedOutputPreset1);
                if (ExtendedOutputPreset2.Shortcut && shortcuts.Count < MAX_OUTPUT_PRESETS)
                    shortcuts.Add(ExtendedOutputPreset2);
                if (ExtendedOutputPreset3.Shortcut && shortcuts.Count < MAX_OUTPUT_PRESETS)
                    shortcuts.Add(ExtendedOutputPreset3);
                if (ExtendedOutputPreset4.Shortcut && shortcuts.Count < MAX_OUTPUT_PRESETS)
                    shortcuts.Add(ExtendedOutputPreset4);

                return shortcuts;
            }
        }

        /// <summary>
        /// The setters of the A, B, Stop and FAV 1 presets swap the instance without raising
        /// PropertyChanged on the valve.
        /// </summary>
        public OutputPreset ExtendedOutputPresetA
        {
            get
            {
                return extendedOutputPresetA;
            }
            set
            {
                extendedOutputPresetA = value;
            }
        }
        public OutputPreset ExtendedOutputPresetB
        {
            get
            {
                return extendedOutputPresetB;
            }
            set
            {
                extendedOutputPresetB = value;
            }
        }
        public OutputPreset ExtendedOutputPresetStop
        {
            get
            {
                return extendedOutputPresetStop;
            }
            set
            {
                extendedOutputPresetStop = value;
            }
        }
        public OutputPreset ExtendedOutputPreset1
        {
            get
            {
                return extendedOutputPreset1;
            }
            set
            {
                extendedOutputPreset1 = value;
            }
        }
        public OutputPreset ExtendedOutputPreset2
        {
            get
            {
                // Reapplied on every read, so a replaced or freshly deserialized preset still
                // shows its label.
                extendedOutputPreset2.Name = "FAV 2";
                return extendedOutputPreset2;
            }
            set
            {
                extendedOutputPreset2 = value;
            }
        }
        public OutputPreset ExtendedOutputPreset3
        {
            get
            {
                extendedOutputPreset3.Name = "FAV 3";
                return extendedOutputPreset3;
            }
            set
            {
                extendedOutputPreset3 = value;
            }
        }
        public OutputPreset ExtendedOutputPreset4
        {
            get
            {
                extendedOutputPreset4.Name = "FAV 4";
                return extendedOutputPreset4;
            }
            set
            {
                extendedOutputPreset4 = value;
            }
        }
        /// <summary>
        /// The scale setters go through SetField, so a change raises PropertyChanged.
        /// </summary>
        public float ExtendedOutputAScaleMax { get => extendedOutputAScaleMax; set => SetField(ref extendedOutputAScaleMax, value); }
        public float ExtendedOutputAScaleMin { get => extendedOutputAScaleMin; set => SetField(ref extendedOutputAScaleMin, value); }
        public float ExtendedOutputBScaleMax { get => extendedOutputBScaleMax; set => SetField(ref extendedOutputBScaleMax, value); }
        public float ExtendedOutputBScaleMin { get => extendedOutputBScaleMin; set => SetField(ref extendedOutputBScaleMin, value); }

        /// <summary>
        /// Halves the raw value (0..200) to a percentage, then rescales it from the clamped range
        /// [min, max] to 0..100 and clamps. With min 20 and max 60: raw 80 gives 40, then
        /// (40-20)*100/40 = 50. Raw 200 gives 100, then 200, clamped to 100.
        /// </summary>
        public int ExtendedOutputMapToUserValueA(byte rawValue)
        {
            double userV = rawValue * 0.5;
            double min = Math.Min(Math.Max(ExtendedOutputAScaleMin, 0.0f), 100.0f);
            double max = Math.Min(Math.Max(ExtendedOutputAScaleMax, 0.0f), 100.0f);
            return (int)Math.Min(Math.Max(Math.Round((userV - min) * 100.0 / (max - min)), 0), 100);
        }
        /// <summary>
        /// Same mapping as ExtendedOutputMapToUserValueA, using the B bounds.
        /// </summary>
        public int ExtendedOutputMapToUserValueB(byte rawValue)
        {
            double userV = rawValue * 0.5;
            double min = Math.Min(Math.Max(ExtendedOutputBScaleMin, 0.0f), 100.0f);
            double max = Math.Min(Math.Max(ExtendedOutputBScaleMax, 0.0f), 100.0f);
            return (int)Math.Min(Math.Max(Math.Round((userV - min) * 100.0 / (max - min)), 0), 100);
        }
        /// <summary>
        /// Inverse of the user mapping: spreads the 0..100 input over [min, max], clamps to 0..100
        /// and doubles it. With min 20 and max 60, value 50 gives 50*40/100+20 = 40, so 80. The
        /// cast truncates, so 40.25 gives 80.5 and then 80.
        /// </summary>
        public byte ExtendedOutputMapToCommandValueA(int value)
        {
            double mappedSpeed = value * (ExtendedOutputAScaleMax - ExtendedOutputAScaleMin) / 100.0 + ExtendedOutputAScaleMin;
            return (byte)(Math.Min(Math.Max(mappedSpeed, 0), 100) * 2);
        }
        public byte ExtendedOutputMapToCommandValueB(int value)
        {
            double mappedSpeed = (value) * (ExtendedOutputBScaleMax - ExtendedOutputBScaleMin) / 100.0 + ExtendedOutputBScaleMin;
            // Multiplying by EXTENDED_OUTPUT_MAX_SPEED/100 equals the factor 2 used for side A.
            return (byte)(Math.Min(Math.Max(mappedSpeed, 0), 100) * EXTENDED_OUTPUT_MAX_SPEED / 100);
        }

        [XmlAttribute("UniqueID")]
        [Category("Properties")]
        public string UniqueID { get => uniqueID; set => SetField(ref uniqueID, value); }
        private string uniqueID;

        [XmlAttribute("Index")]
        [Category("Properties")]
        public int Index { get => index; set => SetField(ref index, value); }
        private int index;

        [XmlAttribute("OpenText")]
        public string OpenStateText { get; set; }
        /// <summary>
        /// Picks ReportedState if it is not Stop, else CurrentState, else Stop. Speed comes only
        /// from the reported byte for that direction, rescaled from 0..255 to percent.
        /// ReportedSpeedA 128 gives round(50.2) = 50. A null speed leaves 0.
        /// </summary>
        public void GetCurrentKnownValveState(out ValveState state, out int speed)
        {
            state = ValveState.Stop;
            speed = 0;

            if (ReportedState != ValveState.Stop)
                state = ReportedState;
            else if (CurrentState != ValveState.Stop)
                state = CurrentState;

            if (state == ValveState.Open && ReportedSpeedA != null)
                speed = (byte)Math.Round(ReportedSpeedA.Value * 100.0 / 255.0);
            else if (state == ValveState.Closed && ReportedSpeedB != null)
                speed = (byte)Math.Round(ReportedSpeedB.Value * 100.0 / 255.0);
        }
        /// <summary>
        /// True only when the setting is on and the known state moves the opposite way at nonzero
        /// speed. Example: ReportedState Closed with ReportedSpeedB 51 gives speed 20, so an
        /// intended Open returns true. With no reported speed the result is false.
        /// </summary>
        public bool StopReverseCondition(ValveState intendedValveState)
        {
            if (!MustStopBeforeReversing)
                return false;
            ValveState knownValveState;
            int speed;
            GetCurrentKnownValveState(out knownValveState, out speed);
            if (knownValveState == ValveState.Closed && speed > 0 && intendedValveState == ValveState.Open)
                return true;
            else if (knownValveState == ValveState.Open && speed > 0 && intendedValveState == ValveState.Closed)
                return true;
            return false;
        }

        /// <summary>
        /// Written as "State Hex". The setter needs exactly two space-separated tokens: an enum
        /// name (or number) and a colour that ColorTranslator.FromHtml accepts. Any other input,
        /// null included, leaves OpenStateColor unchanged.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlAttribute("OpenColor")]
        [ScriptIgnore]
        public string SerializationOpenStateColor
        {
            get
            {
                return string.Format("{0} {1}", OpenStateColor.State, OpenStateColor.Color.ToHexValue());
            }
            set
            {
                var cells = (value ?? "").Split(' ');
                ValveButtonTypeState state;
                if (cells != null && cells.Length == 2 && Enum.TryParse(cells[0], out state))
                {
                    try
                    {
                        OpenStateColor = new ValveButtonType(state, ColorTranslator.FromHtml(cells[1]));
                    }
                    catch { }
                }
            }
        }


        [XmlAttribute("CloseText")]
        public string CloseStateText { get; set; }

        /// <summary>
        /// Same format and fallback as SerializationOpenStateColor, applied to CloseStateColor.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlAttribute("CloseColor")]
        [ScriptIgnore]
        public string SerializationCloseStateColor
        {
            get
            {
                return string.Format("{0} {1}", CloseStateColor.State, CloseStateColor.Color.ToHexValue());
            }
            set
            {
                var cells = (value ?? "").Split(' ');
                ValveButtonTypeState state;
                if (cells != null && cells.Length == 2 && Enum.TryParse(cells[0], out state))
                {
                    try
                    {
                        CloseStateColor = new ValveButtonType(state, ColorTranslator.FromHtml(cells[1]));
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Stop and any other state yield an empty map, so the result is false for them.
        /// </summary>
        public bool DependentAutoReset(ValveState state)
        {
            foreach (var dependent in DependentOutputs(state))
                if (dependent.Key.AutoReset)
                    return true;

            return false;
        }

        /// <summary>
        /// States other than Open, Closed and Stop map to an empty string.
        /// </summary>
        public string StateText(ValveState state)
        {
            if (state == ValveState.Closed)
                return CloseStateText;
            else if (state == ValveState.Open)
                return OpenStateText;
            else if (state == ValveState.Stop)
                return "Reset Display";

            return string.Empty;
        }

        [XmlAttribute("Immediate")]
        public bool ImmediateAction { get => _immediateAction; set => SetField(ref _immediateAction, value); }
        /// <summary>
        /// Follows the XmlSerializer ShouldSerialize pattern: the attribute is omitted while false.
        /// </summary>
        public bool ShouldSerializeImmediateAction()
        {
            return ImmediateAction;
        }

        [XmlAttribute("ShowActuatorPositionAsFeedback")]
        public bool ShowActuatorPositionAsFeedback { get => _showActuatorPositionAsFeedback; set => SetField(ref _showActuatorPositionAsFeedback, value); }


        [XmlAttribute("AutoReset")]
        public bool AutoReset { get => _autoReset; set => SetField(ref _autoReset, value); }
        private bool _immediateAction, _showActuatorPositionAsFeedback, _autoReset;

        public bool ShouldSerializeAutoReset()
        {
            return AutoReset;
        }

        /// <summary>
        /// Omits OpenText when it equals the default. String.Compare is culture-sensitive and
        /// case-sensitive, so "open" is still written.
        /// </summary>
        public bool ShouldSerializeOpenStateText()
        {
            return String.Compare(OpenStateText, DEFAULT_OPEN_TEXT) != 0;
        }

        public bool ShouldSerializeClosedStateText()
        {
            return String.Compare(CloseStateText, DEFAULT_CLOSE_TEXT) != 0;
        }

        /// <summary>
        /// The copy gets its own GUID and its own ValveButtonType instances. Presets, dependent
        /// maps, runtime states and speeds keep their field defaults.
        /// </summary>
        public Valve(Valve valve)
        {
            UniqueID = System.Guid.NewGuid().ToString();
            Name = valve.Name;
            OpenStateText = valve.OpenStateText;
            CloseStateText = valve.CloseStateText;
            ImmediateAction = valve.ImmediateAction;
            Index = valve.Index;
            IsProportional = valve.IsProportional;
            IsDirectional = valve.IsDirectional;
            HasFeedback = valve.HasFeedback;
            MustStopBeforeReversing = valve.MustStopBeforeReversing;
            ShowActuatorPositionAsFeedback = valve.ShowActuatorPositionAsFeedback;
            AutoReset = valve.AutoReset;
            OpenStateColor = new ValveButtonType(valve.OpenStateColor.State, valve.OpenStateColor.Color);
            CloseStateColor = new ValveButtonType(valve.CloseStateColor.State, valve.CloseStateColor.Color);
            ExtendedOutputAScaleMin = valve.ExtendedOutputAScaleMin;
            ExtendedOutputAScaleMax = valve.ExtendedOutputAScaleMax;
            ExtendedOutputBScaleMin = valve.ExtendedOutputBScaleMin;
            ExtendedOutputBScaleMax = valve.ExtendedOutputBScaleMax;
        }
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// Example: Index 3 with a blank Name gives "3 - (none)".
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public string DisplayName
        {
            get
            {
                var name = Name;
                if (string.IsNullOrWhiteSpace(name))
                    name = "(none)";
                return string.Format("{0} - {1}", Index, name);
            }
        }
        /// <summary>
        /// None of the three states is persisted. IsDirty compares DesiredState with CurrentState,
        /// and Sync copies one into the other.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public ValveState DesiredState { get; set; }
        [ScriptIgnore]
        [XmlIgnore]
        public ValveState CurrentState { get; set; }
        [ScriptIgnore]
        [XmlIgnore]
        public ValveState ReportedState { get; set; }

        /// <summary>
        /// Returns the live dictionary for Open or Closed, so changes to it affect this valve.
        /// Other states get a new empty map.
        /// </summary>
        public Dictionary<Valve, ValveState> DependentOutputs(ValveState state)
        {
            if (state == ValveState.Open)
                return DependentOutputsA;
            else if (state == ValveState.Closed)
                return DependentOutputsB;
            return new Dictionary<Valve, ValveState>();
        }
        /// <summary>
        /// These lists hold current data only right after PreSerialize or right before
        /// PostDeserialize.
        /// </summary>
        [XmlElement("DependentA")]
        public List<DependentOutputState> SerializedDependentOutputStatesA { get; set; }
        [XmlElement("DependentB")]
        public List<DependentOutputState> SerializedDependentOutputStatesB { get; set; }
        public bool ShouldSerializeIsIncremental()
        {
            return IsProportional;
        }
        [XmlAttribute("IsProportional")]
        public bool IsProportional { get; set; }
        public bool ShouldSerializeMustStopBeforeReversing()
        {
            return !MustStopBeforeReversing;
        }
        public bool ShouldSerializeIsDirectional()
        {
            return IsDirectional;
        }
        [XmlAttribute("IsDirectional")]
        public bool IsDirectional { get; set; }

        public bool ShouldSerializeHasFeedback()
        {
            return HasFeedback;
        }
        [XmlAttribute("HasFeedback")]
        public bool HasFeedback { get; set; }

        /// <summary>
        /// Must run before each XML write, or the written dependent lists are stale or missing.
        /// </summary>
        public void PreSerialize()
        {
            SerializedDependentOutputStatesA = new List<DependentOutputState>();
            foreach (var depOut in this.DependentOutputsA)
                SerializedDependentOutputStatesA.Add(new DependentOutputState(depOut.Key.UniqueID, depOut.Value));
            SerializedDependentOutputStatesB = new List<DependentOutputState>();
            foreach (var depOut in this.DependentOutputsB)
                SerializedDependentOutputStatesB.Add(new DependentOutputState(depOut.Key.UniqueID, depOut.Value));

        }

        public bool IsDirty()
        {
            return DesiredState != CurrentState;
        }

        public bool IsOutgoingDependent { get; set; }
        [ScriptIgnore]
        [XmlIgnore]
        public byte DesiredSpeedA { get; internal set; }
        [ScriptIgnore]
        [XmlIgnore]
        public byte DesiredSpeedB { get; internal set; }
        /// <summary>
        /// Null means no speed has been reported. GetCurrentKnownValveState then uses speed 0.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        public byte? ReportedSpeedA { get; internal set; }
        [ScriptIgnore]
        [XmlIgnore]
        public byte? ReportedSpeedB { get; internal set; }

        /// <summary>
        /// Acts only when the passed valve is this immediate-action valve, or when null is passed
        /// and this valve is not immediate. A change, or the immediate case, arms a reset five
        /// seconds ahead if auto-reset applies to this valve or a dependent. Example: Sync(null) on
        /// a non-immediate auto-reset valve with Desired Open and Current Stop sets Current to Open
        /// and arms the timer.
        /// </summary>
        public void Sync(Valve immediateActionValve)
        {
            var seenImmediateAction = immediateActionValve == this && ImmediateAction;
            var notFoundImmediateAction = immediateActionValve == null && !ImmediateAction;
            if (seenImmediateAction || notFoundImmediateAction)
            {
                bool shouldReset = IsDirty();

                CurrentState = DesiredState;

                if (shouldReset || seenImmediateAction)
                {
                    if (AutoReset || DependentAutoReset(DesiredState))
                        ResetTime = System.DateTimeOffset.Now.AddSeconds(5);
                }
            }
        }

        /// <summary>
        /// Returns true once per armed deadline and disarms it. While unarmed, MaxValue is never
        /// reached, so the result is false.
        /// </summary>
        public bool TryReset()
        {
            if (ResetTime <= DateTimeOffset.Now)
            {
                ResetTime = System.DateTimeOffset.MaxValue;
                return true;
            }
            return false;
        }

        public bool IsInTimeout()
        {
            // True while a reset is armed and auto-reset applies to the current state.
            return ResetTime != DateTimeOffset.MaxValue && (AutoReset || DependentAutoReset(CurrentState));
        }

    }

    /// <summary>
    /// Stores a target state, a speed and a shortcut flag. Name is runtime-only, and Valve assigns
    /// the favourite labels.
    /// </summary>
    public class OutputPreset : System.ComponentModel.INotifyPropertyChanged
    {
        private byte speed;
        private ValveState state;
        private bool shortcut;

        [XmlAttribute]
        public byte Speed
        {
            get
            {
                return speed;
            }
            set
            {
                SetField(ref speed, value);
            }
        }
        [XmlAttribute]
        public Norvator.Common.Data.ValveState State
        {
            get
            {
                return state;
            }
            set
            {
                SetField(ref state, value);
            }
        }
        [XmlAttribute]
        public bool Shortcut
        {
            get
            {
                return shortcut;
            }
            set
            {
                SetField(ref shortcut, value);
            }
        }
        [ScriptIgnore]
        [XmlIgnore]
        public string Name { get; set; }

        /// <summary>
        /// Name is ignored. Two presets are equal when Shortcut, State and Speed match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var p = obj as OutputPreset;
            if (p == null)
                return false;

            return p.Shortcut == this.Shortcut && p.State == this.State && p.Speed == this.Speed;
        }
        /// <summary>
        /// Uses speed and state only, which is consistent with Equals because equal presets share
        /// both.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 17;
                result = result * 23 + speed.GetHashCode();
                result = result * 23 + state.GetHashCode();
                return result;
            }
        }

        public bool ShouldSerializeShortcut()
        {
            return Shortcut;
        }

        /// <summary>
        /// Speed is written only for a moving preset with nonzero speed. A Stop preset with speed
        /// 50 reads back as speed 0.
        /// </summary>
        public bool ShouldSerializeSpeed()
        {
            return Speed != 0 && State != ValveState.Stop;
        }

        public OutputPreset()
        {
        }

        /// <summary>
        /// Values go through the property setters, which may raise PropertyChanged, but a new
        /// instance has no subscribers yet.
        /// </summary>
        public OutputPreset(ValveState state, byte speed)
        {
            this.Speed = speed;
            this.State = state;
        }
        public OutputPreset(ValveState state, byte speed, bool shortcut) : this(state, speed)
        {
            this.Shortcut = shortcut;
        }
        /// <summary>
        /// Copies Speed, State and Shortcut, but not Name.
        /// </summary>
        public OutputPreset(OutputPreset preset)
        {
            this.Speed = preset.Speed;
            this.State = preset.State;
            this.Shortcut = preset.Shortcut;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected bool SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }
    }
}
