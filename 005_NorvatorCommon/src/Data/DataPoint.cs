using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Norvator.Common.UI.Controls;
using Norvator.Common.Utils;

namespace Norvator.Common.Data
{
    /// <summary>
    /// Carries the new silenced flag of a data point to event handlers; the value is fixed at
    /// construction.
    /// </summary>
    public class DataPointSilencedEventArgs : EventArgs
    {
        public bool Silenced { get; private set; }

        public DataPointSilencedEventArgs(bool value)
        {
            Silenced = value;
        }
    }

    /// <summary>
    /// Carries a data point's new value; Value is read-only after construction.
    /// </summary>
    public class DataPointValueChangedEventArgs : EventArgs
    {
        public float Value { get; private set; }

        public DataPointValueChangedEventArgs(float value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// A null Value means there is no estimate to show.
    /// </summary>
    public class DataPointEstimatedValueChangedEventArgs : EventArgs
    {
        public float? Value { get; private set; }

        public DataPointEstimatedValueChangedEventArgs(float? value)
        {
            Value = value;
        }
    }

    public class DataPointValueWithoutUnitsChangedEventArgs : EventArgs
    {
        public float Value { get; private set; }

        public DataPointValueWithoutUnitsChangedEventArgs(float value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// One measured value of a pump. A raw wire value is scaled and translated into the primary
    /// unit of its DataTypes member (AllowedUnits[0]) and shown in Units; Rules pick the display
    /// condition. Stored as a DataPoint element of its pump.
    /// </summary>
    public class DataPoint
    {
        public event DataPointValueChanged OnDataPointValueChanged;
        public event DataPointEstimatedValueChanged OnDataPointEstimatedValueChanged;
        public event DataPointAlarmSilenced OnDataPointAlarmSilenced;
        public event DataPointValueWithoutUnitsChanged OnCompositeDataPointValueWithoutUnitsChanged;
        public event EventHandler OnDataPointConditionsChanged;

        private DataTypes _id;
        private DataUnits _primaryUnits = DataUnits.None;
        private double _scale = 1.0;
        private double _translate;
        private double _min, _max;
        private DataTypes _extrapolationRate = DataTypes.None;
        private decimal _raw;
        private bool _silenced;
        private float? _estimate;
        private DisplayCondition _condition;

        #region Persisted

        /// <summary>
        /// Setting the ID also reads its attributes, and moves Units to the primary unit when the
        /// current Units is not allowed for it, so a new point shows in its primary unit.
        /// </summary>
        [XmlAttribute("ID")]
        public DataTypes ID
        {
            get { return _id; }
            set
            {
                _id = value;
                DataUnits[] allowed = AllowedUnits(value);
                _primaryUnits = allowed.Length > 0 ? allowed[0] : DataUnits.None;
                GetScale(value, out _scale);
                _translate = GetAttribute<TranslateAttribute>(value)?.Value ?? 0.0;
                GetRange(value, out _min, out _max);
                _extrapolationRate = GetAttribute<ExtrapolateAttribute>(value)?.Rate ?? DataTypes.None;

                if (allowed.Length > 0 && !allowed.Contains(Units))
                {
                    Units = allowed[0];
                }
            }
        }

        /// <summary>
        /// The display unit, one of AllowedUnits(ID).
        /// </summary>
        [XmlAttribute("Units")]
        public DataUnits Units { get; set; }

        [XmlAttribute("ShowInMain")]
        public bool ShowInMain { get; set; }

        [XmlAttribute("ShowInSidebar")]
        public bool ShowInSidebar { get; set; }

        [XmlAttribute("ShowInSummary")]
        public bool ShowInSummary { get; set; }

        [XmlElement("Rule")]
        public List<DisplayRule> Rules { get; set; } = new List<DisplayRule>();

        #endregion

        #region Runtime

        [ScriptIgnore, XmlIgnore]
        public Pump Pump { get; set; }

        /// <summary>
        /// Set ValueIsMeaningful first: the setter computes raw * Scale + Translate in the primary
        /// unit, stamps ValueTime, raises OnDataPointValueChanged with the value in Units and then
        /// re-evaluates the rules.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public decimal Raw
        {
            get { return _raw; }
            set
            {
                _raw = value;
                double baseValue = (double)value * _scale + _translate;

                ValueTime = DateTimeOffset.Now;
                ValueWithoutUnits = ValueIsMeaningful ? (float?)baseValue : null;

                OnDataPointValueChanged?.Invoke(this, new DataPointValueChangedEventArgs((float)ConvertUnits(baseValue, _primaryUnits, Units)));
                UpdateConditions();
            }
        }

        [ScriptIgnore, XmlIgnore]
        public bool ValueIsMeaningful { get; set; }

        [ScriptIgnore, XmlIgnore]
        public bool UpdateRequested { get; set; }

        /// <summary>
        /// MinValue until the first value arrives.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public DateTimeOffset ValueTime { get; private set; } = DateTimeOffset.MinValue;

        /// <summary>
        /// The value in the primary unit; null before the first value and while the last value
        /// was not meaningful.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public float? ValueWithoutUnits { get; private set; }

        /// <summary>
        /// The value in Units, or null like ValueWithoutUnits.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public float? Value
        {
            get
            {
                if (ValueWithoutUnits == null)
                {
                    return null;
                }
                return (float)ConvertUnits(ValueWithoutUnits.Value, _primaryUnits, Units);
            }
        }

        /// <summary>
        /// Range minimum in the primary unit.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public float Min
        {
            get { return (float)_min; }
        }

        /// <summary>
        /// Range maximum in the primary unit.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public float Max
        {
            get { return (float)_max; }
        }

        /// <summary>
        /// True while DoEstimation extrapolates the value from its [Extrapolate] rate.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public bool ExtrapolationActive { get; private set; }

        /// <summary>
        /// Silencing mutes the alarm of the current condition; it is cleared when the condition
        /// changes. Raises OnDataPointAlarmSilenced on a real change.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public bool Silenced
        {
            get { return _silenced; }
            set
            {
                if (_silenced != value)
                {
                    _silenced = value;
                    OnDataPointAlarmSilenced?.Invoke(this, new DataPointSilencedEventArgs(value));
                }
            }
        }

        #endregion

        /// <summary>
        /// Formats a value given in Units with the [DecimalPlaces] of that unit, or no decimals.
        /// </summary>
        public string FormatValue(float value)
        {
            DecimalPlacesAttribute places = GetDecimalPlaces(ID, Units);
            return value.ToString(places != null ? places.FormatSpecifier : "F0");
        }

        #region Rules

        /// <summary>
        /// Picks the most severe rule whose constraint holds and whose comparison matches; on a tie
        /// the earlier rule wins. A rule with Evaluation Default ("no matching rules") is used only
        /// when no other rule matches. False, with rule null, when nothing applies or there is no
        /// value.
        /// </summary>
        public bool EvaluateRules(out DisplayRule rule)
        {
            rule = null;
            if (ValueWithoutUnits == null || Rules == null)
            {
                return false;
            }

            DisplayRule fallback = null;
            foreach (DisplayRule r in Rules)
            {
                if (!ConstraintHolds(r.Constraint))
                {
                    continue;
                }

                if (r.Evaluation.State == DisplayEvaluationState.Default)
                {
                    if (fallback == null)
                    {
                        fallback = r;
                    }
                }
                else if (Matches(r) && (rule == null || r.Condition.State > rule.Condition.State))
                {
                    rule = r;
                }
            }

            if (rule == null)
            {
                rule = fallback;
            }
            return rule != null;
        }

        /// <summary>
        /// Passes the composite's value changes on and re-evaluates the rules with them.
        /// </summary>
        public void SubscribeToCompositeDataChanges(CompositeDataPoint cdp)
        {
            cdp.OnValueWithoutUnitsChanged += (sender, e) =>
            {
                OnCompositeDataPointValueWithoutUnitsChanged?.Invoke(this, e);
                UpdateConditions();
            };
        }

        private bool ConstraintHolds(DisplayConstraint constraint)
        {
            if ((constraint.State & DisplayConstraintState.Running) != 0)
            {
                return Pump != null && Pump.EngineHasNonZeroSpeed;
            }
            return true;
        }

        /// <summary>
        /// Compares in the rule's units, with value and composite threshold rounded to the decimals
        /// shown for those units. Tolerance makes Equal a band of +/- Tolerance (NotEqual outside
        /// it) and moves the edge of the other comparisons outward by Tolerance.
        /// </summary>
        private bool Matches(DisplayRule rule)
        {
            double threshold;
            if (rule.CompositeData != null)
            {
                if (rule.CompositeData.ValueWithoutUnits == null)
                {
                    return false;
                }
                DataUnits[] compositeUnits = AllowedUnits(rule.CompositeData.ID);
                threshold = RoundForDisplay(ConvertUnits(rule.CompositeData.ValueWithoutUnits.Value,
                    compositeUnits.Length > 0 ? compositeUnits[0] : DataUnits.None, rule.Units), rule.Units);
            }
            else if (!string.IsNullOrWhiteSpace(rule.CompositeSource))
            {
                // The composite was not resolved, so there is nothing to compare with.
                return false;
            }
            else
            {
                threshold = rule.Value;
            }

            double value = RoundForDisplay(ConvertUnits(ValueWithoutUnits.Value, _primaryUnits, rule.Units), rule.Units);
            double tolerance = rule.Tolerance;

            switch (rule.Evaluation.State)
            {
                case DisplayEvaluationState.GreaterThan:
                    return value > threshold + tolerance;
                case DisplayEvaluationState.GreaterThanOrEqual:
                    return value >= threshold + tolerance;
                case DisplayEvaluationState.LessThan:
                    return value < threshold - tolerance;
                case DisplayEvaluationState.LessThanOrEqual:
                    return value <= threshold - tolerance;
                case DisplayEvaluationState.Equal:
                    return Math.Abs(value - threshold) <= tolerance;
                case DisplayEvaluationState.NotEqual:
                    return Math.Abs(value - threshold) > tolerance;
            }
            return false;
        }

        private double RoundForDisplay(double value, DataUnits units)
        {
            DecimalPlacesAttribute places = GetDecimalPlaces(ID, units);
            return Math.Round(value, places != null ? places.Number : 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Re-evaluates the rules; a new condition clears Silenced and raises
        /// OnDataPointConditionsChanged.
        /// </summary>
        private void UpdateConditions()
        {
            DisplayRule rule;
            DisplayCondition condition = EvaluateRules(out rule) ? rule.Condition : null;

            if (!Equals(condition, _condition))
            {
                _condition = condition;
                Silenced = false;
                OnDataPointConditionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Estimation

        /// <summary>
        /// Called every loop. For a type with [Extrapolate(rate)] it estimates the last value plus
        /// rate * seconds since ValueTime (the rate's primary unit is per second of this type's
        /// primary unit, as L/s for L) and raises OnDataPointEstimatedValueChanged, in Units, when
        /// the estimate changes; null means no estimate.
        /// </summary>
        public void DoEstimation()
        {
            float? estimate = null;
            DataPoint rate;

            if (_extrapolationRate != DataTypes.None && ValueWithoutUnits != null && Pump != null && Pump.Data != null
                && Pump.Data.TryGetValue(_extrapolationRate, out rate) && rate.ValueWithoutUnits > 0)
            {
                double seconds = (DateTimeOffset.Now - ValueTime).TotalSeconds;
                double baseValue = ValueWithoutUnits.Value + rate.ValueWithoutUnits.Value * seconds;
                estimate = (float)ConvertUnits(baseValue, _primaryUnits, Units);
            }

            ExtrapolationActive = estimate != null;

            if (estimate != _estimate)
            {
                _estimate = estimate;
                OnDataPointEstimatedValueChanged?.Invoke(this, new DataPointEstimatedValueChangedEventArgs(estimate));
            }
        }

        #endregion

        #region Statics

        /// <summary>
        /// 1.0 when the type has no [Scale].
        /// </summary>
        public static void GetScale(DataTypes id, out double scale)
        {
            ScaleAttribute attribute = GetAttribute<ScaleAttribute>(id);
            scale = attribute != null ? attribute.Value : 1.0;
        }

        /// <summary>
        /// The [Range] in the primary unit; 0 and 0 when there is none.
        /// </summary>
        public static void GetRange(DataTypes id, out double min, out double max)
        {
            RangeAttribute attribute = GetAttribute<RangeAttribute>(id);
            min = attribute != null ? attribute.Minimum : 0.0;
            max = attribute != null ? attribute.Maximum : 0.0;
        }

        /// <summary>
        /// The units from [Units], primary unit first; empty when there is none.
        /// </summary>
        public static DataUnits[] AllowedUnits(DataTypes id)
        {
            UnitsAttribute attribute = GetAttribute<UnitsAttribute>(id);
            return attribute != null ? attribute.AllowedUnits.ToArray() : new DataUnits[0];
        }

        /// <summary>
        /// Converts between units of one quantity. None on either side, or equal units, leaves the
        /// value as it is.
        /// </summary>
        public static double ConvertUnits(double value, DataUnits from, DataUnits to)
        {
            if (from == to || from == DataUnits.None || to == DataUnits.None)
            {
                return value;
            }

            double fromFactor, fromOffset, toFactor, toOffset;
            GetConversion(from, out fromFactor, out fromOffset);
            GetConversion(to, out toFactor, out toOffset);
            return (value * fromFactor + fromOffset - toOffset) / toFactor;
        }

        /// <summary>
        /// value * factor + offset gives the quantity's reference unit: kPa, degrees C, L/s, L or
        /// mL/h. Units without a conversion are their own reference.
        /// </summary>
        private static void GetConversion(DataUnits units, out double factor, out double offset)
        {
            offset = 0.0;
            switch (units)
            {
                case DataUnits.PoundsPerSquareInch: factor = 6.894757293168361; break;
                case DataUnits.MilliBars: factor = 0.1; break;
                case DataUnits.Bars: factor = 100.0; break;
                case DataUnits.Fahrenheit: factor = 5.0 / 9.0; offset = -32.0 * 5.0 / 9.0; break;
                case DataUnits.GallonsPerMinute: factor = 3.785411784 / 60.0; break;
                case DataUnits.ImperialGallonsPerMinute: factor = 4.54609 / 60.0; break;
                case DataUnits.BarrelsPerMinute: factor = 158.987294928 / 60.0; break;
                case DataUnits.CubicMetresPerHour: factor = 1000.0 / 3600.0; break;
                case DataUnits.Gallons: factor = 3.785411784; break;
                case DataUnits.ImperialGallons: factor = 4.54609; break;
                case DataUnits.Barrels: factor = 158.987294928; break;
                case DataUnits.CubicMetres: factor = 1000.0; break;
                case DataUnits.AcreFeet: factor = 1233481.83754752; break;
                case DataUnits.GallonsPerHour: factor = 3785.411784; break;
                case DataUnits.LitresPerHour: factor = 1000.0; break;
                default: factor = 1.0; break;
            }
        }

        private static DecimalPlacesAttribute GetDecimalPlaces(DataTypes id, DataUnits units)
        {
            FieldInfo field = GetField(id);
            return field?.GetCustomAttributes<DecimalPlacesAttribute>().FirstOrDefault(x => x.Units == units);
        }

        private static T GetAttribute<T>(DataTypes id) where T : Attribute
        {
            return GetField(id)?.GetCustomAttribute<T>();
        }

        private static FieldInfo GetField(DataTypes id)
        {
            string name = Enum.GetName(typeof(DataTypes), id);
            return name != null ? typeof(DataTypes).GetField(name) : null;
        }

        #endregion
    }
}
