/*
 * Converts DateTimeOffset values to text in a fixed year-month-day, 24-hour pattern, and offers
 * conversion only to string.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace Norvator.Common.Utils
{
    public class DateTimeTypeConverter  :TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Every other destination type reports false, so ConvertTo is only expected to be
            // asked for strings.
            if (destinationType == typeof(string))
            {
                return true;
            }

            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The value must be a boxed DateTimeOffset; the cast throws for null or any other
            // type, including DateTime.
            var dto = (DateTimeOffset)value;
            return dto.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
