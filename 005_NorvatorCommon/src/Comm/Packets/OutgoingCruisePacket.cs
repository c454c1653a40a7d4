/*
 * Outgoing command carrying a minimum and a maximum pressure byte for a pump. The base packet is
 * addressed with pump.ID, so a null pump throws before anything is stored.
 */
using Norvator.Common.Data;
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingCruisePacket : AbstractSingularOutgoingPacket
    {
        public readonly Byte PressureMin;
        public readonly Byte PressureMax;
        public Pump Pump { get; private set; }

        public OutgoingCruisePacket(Pump pump, Byte pressureMin, Byte pressureMax, Action onSent) : base(pump.ID, onSent)
        {
            PressureMax = pressureMax;
            PressureMin = pressureMin;
            Pump = pump;
        }


        /// <summary>
        /// Matches any cruise packet with the same two pressures, whatever its pump or destination.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            if (value is OutgoingCruisePacket packet &&
                packet.PressureMax == PressureMax &&
                packet.PressureMin == PressureMin
                )
            {
                return true;
            }

            return false;
        }


        public override String ToString()
        {
            return "SET CRUISE";
        }
    }
}
