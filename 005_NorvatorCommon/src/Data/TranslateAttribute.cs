/*
 * Field attributes that attach fixed numbers or units to a field: an offset, a scale factor, a
 * minimum and maximum, a change threshold, and a default unit with the units allowed besides it.
 * Each only stores its constructor arguments in read-only properties.
 */
using System;
using System.Collections.Generic;

namespace Norvator.Common.Data
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class TranslateAttribute : Attribute
    {
        public double Value { get; private set; }
        public TranslateAttribute(double translate)
        {
            this.Value = translate;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ScaleAttribute : Attribute
    {
        public double Value { get; private set; }
        public ScaleAttribute(double scale)
        {
            this.Value = scale;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class RangeAttribute : Attribute
    {
        public double Maximum { get; private set; }
        public double Minimum { get; private set; }
        /// <summary>
        /// Arguments come minimum first, then maximum.
        /// </summary>
        public RangeAttribute(double minimum, double maximum)
        {
            this.Maximum = maximum;
            this.Minimum = minimum;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ChangeThresholdAttribute : Attribute
    {
        /// <summary>
        /// The constructor always overwrites this, so the 0 never shows.
        /// </summary>
        double threshold = 0;
        public double Threshold
        {
            get { return this.threshold; }
        }
        public ChangeThresholdAttribute(double threshold)
        {
            this.threshold = threshold;
        }
    }
    
    [AttributeUsage(AttributeTargets.Field)]
    public class UnitsAttribute : Attribute
    {
        public DataUnits Units { get; private set; }
        public List<DataUnits> AllowedUnits { get; private set; }

        /// <summary>
        /// Gives None as the unit and [None] as the allowed list.
        /// </summary>
        public UnitsAttribute() : this(DataUnits.None) { }
        /// <summary>
        /// The allowed list always starts with the default unit, so it is never empty.
        /// </summary>
        public UnitsAttribute(DataUnits units)
        {
            this.Units = units;
            this.AllowedUnits = new List<DataUnits>() { Units };
        }
        /// <summary>
        /// Extra units are appended in the given order, and any already listed are skipped: default
        /// X with extras X, Y gives [X, Y].
        /// </summary>
        public UnitsAttribute(DataUnits units, params DataUnits[]allowedUnits) : this(units)
        {
            foreach (DataUnits du in allowedUnits)
            {
                if (!this.AllowedUnits.Contains(du))
                {
                    this.AllowedUnits.Add(du);
                }
            }
        }
    }
}
