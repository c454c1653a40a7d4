/*
 * Builds a plain-text table of the data types that have a primary unit, one line per type, showing
 * the attributes DataPoint reads. Generate walks the enum, and PrintType reads range, scale and
 * allowed units through DataPoint's static helpers, skipping any type without [Units].
 */
using System;
using System.Linq;
using System.Text;

namespace Norvator.Common.Data
{
    public class DataTypesDiagnostic
    {
        public static string Generate()
        {
            var report = new StringBuilder();

            foreach (DataTypes id in Enum.GetValues(typeof(DataTypes)))
            {
                if (id == DataTypes.None) continue; // Too meta!

                PrintType(report, id);
            }

            return report.ToString();
        }

        private static void PrintType(StringBuilder sb, DataTypes id)
        {
            double min, max;
            DataPoint.GetRange(id, out min, out max);
            double scale;
            DataPoint.GetScale(id, out scale);

            var allowed = DataPoint.AllowedUnits(id);
            DataUnits preferredUnit = DataUnits.None;

            if (allowed.Length > 0)
                preferredUnit = allowed[0];

            if (preferredUnit == DataUnits.None)
                return;

            string scaleMessage = "";
            if (scale != 1.0)
            {
                scaleMessage = $"(Scale x{scale})";
            }

            // The value is cut to 16 bits before printing in hex, and min and max are
            // right-aligned in ten columns.
            sb.Append($"{id,-30}(0x{((int)(short) id):X4}):{min,10}->{max,10} {preferredUnit,-20} {scaleMessage}");
            sb.AppendLine();
        }

    }
}
