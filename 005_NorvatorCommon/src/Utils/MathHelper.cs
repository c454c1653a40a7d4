using System;

namespace Norvator.Common.Utils
{
    public static class MathHelper
    {
        /// <summary>
        /// Decimal units, whole numbers, banker's rounding: 2500 gives "2 KB/s". 999999 gives "1000
        /// KB/s" because the unit is picked before rounding.
        /// </summary>
        public static string BpsFriendly(this float value)
        {
            if (value >= 1000000)
            {
                return $"{Math.Round(value / 1000000f, 0, MidpointRounding.ToEven)} MB/s";
            }
            else if (value >= 1000)
            {
                return $"{Math.Round(value / 1000f, 0, MidpointRounding.ToEven)} KB/s";
            }

            return $"{Math.Round(value, 0, MidpointRounding.ToEven)} B/s";
        }

        /// <summary>
        /// Equal values, including infinities, pass at once. At zero the epsilon is absolute,
        /// otherwise relative: 100 against 101 gives 1/201, about 0.005.
        /// </summary>
        public static bool NearlyEqual(float a, float b, float epsilon)
        {
            // Probably want to use a relative epsilon, so errors don't behave oddly for large nubmers
            float absA = Math.Abs(a);
            float absB = Math.Abs(b);
            float diff = Math.Abs(a - b);

            if (a == b)
            {
                return true;
            }
            else if (a == 0 || b == 0 || diff < float.Epsilon)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return diff < epsilon;
            }
            else
            {
                return diff / (absA + absB) < epsilon;
            }
        }
    }
}
