/*
 * Outgoing text message for a pump; ToString prefixes the message with TEXT MSG.
 */
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingTextPacket : AbstractSingularOutgoingPacket
    {
        public String Message { get; private set; }


        public OutgoingTextPacket(Byte pumpID, String message) : base(pumpID)
        {
            Message = message;
        }


        /// <summary>
        /// Never matches another packet, even one carrying the same message.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            return false;
        }


        public override String ToString()
        {
            return "TEXT MSG: " + Message;
        }
    }
}
