/*
 * Field attribute that tags a field with a MeasurementType. Without an argument it records
 * MeasurementType.None, and a field may carry only one.
 */
namespace Norvator.Common.Data {
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    public class MeasurementTypeAttribute : Attribute {
        public MeasurementType MeasurementType { get; private set; }

        public MeasurementTypeAttribute()
            : this(MeasurementType.None) {
        }

        public MeasurementTypeAttribute(MeasurementType measurementType) {
            this.MeasurementType = measurementType;
        }
    }
}
