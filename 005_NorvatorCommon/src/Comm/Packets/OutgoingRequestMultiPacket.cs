/*
 * Outgoing data request carrying a 16-bit flag mask for one pump, together with an onSent action.
 */
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingRequestMultiPacket : AbstractSingularOutgoingPacket
    {
        public UInt16 RequestFlags { get; private set; }


        public OutgoingRequestMultiPacket(Byte pumpID, UInt16 requestFlags, Action onSent) : base(pumpID, onSent)
        {
            RequestFlags = requestFlags;
        }


        /// <summary>
        /// The flag mask is not compared, so two requests to the same destination with different
        /// masks still match.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            if (value is OutgoingRequestMultiPacket packet &&
                Destination == packet.Destination
                )
            {
                return true;
            }

            return false;
        }


        public override String ToString()
        {
            // Flags print in binary without leading zeros, e.g. 6 gives GETDATA 110.
            return String.Format("GETDATA {0}", Convert.ToString(RequestFlags, 2));
        }
    }
}
