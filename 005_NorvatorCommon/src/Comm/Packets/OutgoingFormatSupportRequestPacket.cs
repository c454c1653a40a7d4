/*
 * Outgoing format-support request for a pump; it carries nothing beyond its address.
 */
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingFormatSupportRequestPacket : AbstractSingularOutgoingPacket
    {
        public OutgoingFormatSupportRequestPacket(Byte pumpID) : base(pumpID)
        {
        }


        /// <summary>
        /// Equivalent to another format-support request only when both have the same Destination.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            if (value is OutgoingFormatSupportRequestPacket packet &&
                Destination == packet.Destination
                )
            {
                return true;
            }

            return false;
        }


        public override String ToString()
        {
            return "REQUEST FORMAT SUPPORT";
        }
    }
}
