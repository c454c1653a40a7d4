/*
 * Outgoing kill-power command addressed by pump ID, with no payload or sent callback.
 */
using Norvator.Common.Data;
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingKillPowerPacket : AbstractSingularOutgoingPacket
    {
        public OutgoingKillPowerPacket(Byte pumpID) : base(pumpID)
        {
        }


        /// <summary>
        /// Matches any other kill packet, even one for a different destination.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            if (value is OutgoingKillPowerPacket)
            {
                return true;
            }

            return false;
        }


        public override String ToString()
        {
            return "KILL";
        }
    }
}
