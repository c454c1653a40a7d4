/*
 * Event data with external and battery voltages as single-precision floats plus a Battery_State.
 * The constructor takes external voltage first, then battery voltage, then status, and all three
 * are read-only afterward.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class CellSatModuleElectricalEventArgs : System.EventArgs
    {
        public Single ExternalVoltage { get; private set; }
        public Single BatteryVoltage { get; private set; }
        public Battery_State BatteryStatus { get; private set; }


        public CellSatModuleElectricalEventArgs(Single externalVoltage, Single batteryVoltage, Battery_State batteryStatus)
        {
            BatteryStatus = batteryStatus;
            BatteryVoltage = batteryVoltage;
            ExternalVoltage = externalVoltage;
        }
    }
}
