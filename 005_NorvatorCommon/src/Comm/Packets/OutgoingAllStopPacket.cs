using System;

namespace Norvator.Common.Comm.Packets
{
    /// <summary>
    /// Stop command broadcast to every pump.
    /// </summary>
    public class OutgoingAllStopPacket : BaseOutgoingPacket
    {
        public OutgoingAllStopPacket(Action onSent) : base(DataDaemon.BROADCAST_ALL, onSent)
        {
        }


        /// <summary>
        /// Any other stop-all packet counts as equivalent.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            return value is OutgoingAllStopPacket;
        }


        public override String ToString()
        {
            return "STOP ALL";
        }
    }
}
