/*
 * Event data for a satellite status change, holding the Satellite_State, an integer signal
 * strength and the Satellite_WakeInterval. All three are set in that order by the constructor and
 * are read-only afterward.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class SatChangedEventArgs : System.EventArgs
    {
        public Satellite_State Status { get; private set; }
        public Int32 SignalStrength { get; private set; }
        public Satellite_WakeInterval WakeUpInterval { get; private set; }


        public SatChangedEventArgs(Satellite_State status, Int32 signalStrength, Satellite_WakeInterval wakeUpInterval)
        {
            Status = status;
            SignalStrength = signalStrength;
            WakeUpInterval = wakeUpInterval;
        }
    }
}
