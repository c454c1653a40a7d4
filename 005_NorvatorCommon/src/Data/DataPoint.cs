using System;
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
}
