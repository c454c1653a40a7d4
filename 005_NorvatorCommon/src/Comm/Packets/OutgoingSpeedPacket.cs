/*
 * Outgoing speed command holding the commanded RPM and the pump. The base takes pump.ID, so a null
 * pump throws.
 */
using Norvator.Common.Data;
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingSpeedPacket : AbstractSingularOutgoingPacket
    {
        public readonly Int32 CommandedRPM;
        public Pump Pump { get; private set; }


        public OutgoingSpeedPacket(Pump pump, Int32 commandedRPM, Action onSent) : base(pump.ID, onSent)
        {
            CommandedRPM = commandedRPM;
            Pump = pump;
        }


        /// <summary>
        /// Never equivalent, so a speed packet never matches another, even one with the same RPM.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            return false;
        }


        public override String ToString()
        {
            return "SET RPM";
        }
    }
}
