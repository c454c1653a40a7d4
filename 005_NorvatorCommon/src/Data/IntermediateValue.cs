/*
 * Bundles a decoded value with its DataTypes code, the .NET type it is held as, and a validity
 * flag. The three-argument constructor marks the value valid, and the four-argument one takes
 * validity from the caller.
 */
namespace Norvator.Common.Data {
    using System;

    public class IntermediateValue {
        public Type BCLType { get; set; }

        public DataTypes Type { get; set; }

        public object Value { get; set; }

        public bool Valid { get; set; }

        public IntermediateValue(DataTypes type, Type bclType, object value) {
            this.BCLType = bclType;
            this.Valid = true;
            this.Type = type;
            this.Value = value;
        }

        public IntermediateValue(DataTypes type, Type bclType, object value, bool valid) {
            this.BCLType = bclType;
            this.Valid = valid;
            this.Type = type;
            this.Value = value;
        }
    }
}
