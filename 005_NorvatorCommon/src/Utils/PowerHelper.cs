/*
 * Reads the power line and battery state, turning NotImplementedException into fixed answers
 * rather than letting it reach the caller.
 */
using System;
using System.Windows.Forms;

namespace Norvator.Common.Utils
{
    /// <summary>
    /// SystemInformation.PowerStatus, which Mono does not implement; there the machine counts as
    /// on mains power with no battery.
    /// </summary>
    public static class PowerHelper
    {
        public static PowerLineStatus PowerLineStatus
        {
            get
            {
                // Each read queries PowerStatus again, and only NotImplementedException is caught,
                // so any other exception still reaches the caller.
                try
                {
                    return SystemInformation.PowerStatus.PowerLineStatus;
                }
                catch (NotImplementedException)
                {
                    return PowerLineStatus.Online;
                }
            }
        }

        public static BatteryChargeStatus BatteryChargeStatus
        {
            get
            {
                try
                {
                    return SystemInformation.PowerStatus.BatteryChargeStatus;
                }
                catch (NotImplementedException)
                {
                    // NoSystemBattery, paired with Online above, means a caller never waits on a
                    // battery charge here.
                    return BatteryChargeStatus.NoSystemBattery;
                }
            }
        }
    }
}
