/*
 * Outgoing idle command built from a Pump object, so the base packet takes pump.ID and the onSent
 * action; a null pump throws.
 */
using Norvator.Common.Data;
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingIdlePacket : AbstractSingularOutgoingPacket
    {
        public Pump Pump { get; private set; }


        public OutgoingIdlePacket(Pump pump, Action onSent) : base(pump.ID, onSent)
        {
            Pump = pump;
        }


        /// <summary>
        /// Any idle packet with the same Destination matches.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            if (value is OutgoingIdlePacket packet &&
                Destination == packet.Destination
                )
            {
                return true;
            }

            return false;
        }


        public override String ToString()
        {
            return "IDLE";
        }
    }
}
