/*
 * Outgoing stop command for a pump ID, with an onSent action and no payload.
 */
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingStopPacket : AbstractSingularOutgoingPacket
    {
        public OutgoingStopPacket(Byte pumpID, Action onSent) : base(pumpID, onSent)
        {
        }


        /// <summary>
        /// Matches another stop packet only when both have the same Destination.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            if (value is OutgoingStopPacket packet &&
                Destination == packet.Destination
                )
            {
                return true;
            }

            return false;
        }


        public override String ToString()
        {
            return "STOP";
        }
    }
}
