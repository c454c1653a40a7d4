/*
 * Outgoing packet carrying a dynamic-data flags payload for a pump, with an optional callback
 * stored on this class rather than passed to the base.
 */
using Norvator.Common.Data;
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingDDPFlagsPacket : AbstractSingularOutgoingPacket
    {
        public Action Callback { get; private set; }
        public Byte[] Payload { get; private set; }


        public OutgoingDDPFlagsPacket(Byte pumpID, Byte[] payload, Action callback = null) : base(pumpID)
        {
            Callback = callback;
            Payload = payload;
        }


        /// <summary>
        /// Any other flags packet counts as equivalent, whatever its payload or destination.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            if (!(value is OutgoingDDPFlagsPacket))
            {
                return false;
            }

            return true;
        }


        public override String ToString()
        {
            return String.Format("DDPFlags");
        }
    }
}
