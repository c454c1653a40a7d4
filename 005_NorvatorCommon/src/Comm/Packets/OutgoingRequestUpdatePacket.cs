/*
 * Outgoing refresh request for a pump, with an onSent action and no payload.
 */
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingRequestUpdatePacket : AbstractSingularOutgoingPacket
    {
        public OutgoingRequestUpdatePacket(Byte pumpID, Action onSent) : base(pumpID, onSent)
        {
        }


        /// <summary>
        /// Matches another refresh request only when both share the same Destination.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            if (value is OutgoingRequestUpdatePacket packet &&
                Destination == packet.Destination
                )
            {
                return true;
            }

            return false;
        }


        public override String ToString()
        {
            return "REFRESH DATA";
        }
    }
}
