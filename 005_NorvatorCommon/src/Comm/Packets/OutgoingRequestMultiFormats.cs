/*
 * Outgoing request carrying a 16-bit flag mask, sent to one pump together with an onSent action.
 */
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingRequestMultiFormats : AbstractSingularOutgoingPacket
    {
        public UInt16 RequestFlags { get; private set; }


        public OutgoingRequestMultiFormats(Byte pumpID, UInt16 requestFlags, Action onSent) : base(pumpID, onSent)
        {
            RequestFlags = requestFlags;
        }


        /// <summary>
        /// Both destination and flag mask must match, unlike OutgoingRequestMultiPacket, which
        /// ignores the mask.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            if (value is OutgoingRequestMultiFormats packet &&
                Destination == packet.Destination &&
                RequestFlags == packet.RequestFlags
                )
            {
                return true;
            }

            return false;
        }


        public override String ToString()
        {
            // Flags print in binary without leading zeros, e.g. 5 gives REQUEST FORMATS 101.
            return String.Format("REQUEST FORMATS {0}", Convert.ToString(RequestFlags, 2));
        }
    }
}
