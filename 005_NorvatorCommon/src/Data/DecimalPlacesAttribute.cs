/*
 * Field attribute that pairs a DataUnits value with a count of decimal places and turns that count
 * into a fixed-point .NET format string. The constructor rejects counts outside 0 to 6, and
 * AllowMultiple lets one field carry several of these attributes.
 */
namespace Norvator.Common.Data {
    using System;

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class DecimalPlacesAttribute : Attribute {
        public DataUnits Units { get; private set; }
        public int Number { get; private set; }

        /// <summary>
        /// A count of 3 yields "F3". Zero yields a bare "F", which uses the culture's default
        /// precision rather than zero digits.
        /// </summary>
        public string FormatSpecifier {
            get {
                if (this.Number == 0) {
                    return "F";
                }
                return string.Format("F{0}", this.Number);
            }
        }

        public DecimalPlacesAttribute(DataUnits units)
            : this(units, 0) {
        }

        public DecimalPlacesAttribute(DataUnits units, int number) {
            if (number < 0) {
                throw new ArgumentException("Number of decimal places cannot be negative.");
            }
            if (number > 6) {
                throw new ArgumentException("Number of decimal places cannot larger than 6.");
            }

            this.Number = number;
            this.Units = units;
        }
    }
}
