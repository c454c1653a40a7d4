using System;

namespace Norvator.Common.Comm.Packets
{
    /// <summary>
    /// Idle command broadcast to every pump.
    /// </summary>
    public class OutgoingAllIdlePacket : BaseOutgoingPacket
    {
        public OutgoingAllIdlePacket(Action onSent) : base(DataDaemon.BROADCAST_ALL, onSent)
        {
        }


        /// <summary>
        /// Any other idle-all packet counts as equivalent.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            return value is OutgoingAllIdlePacket;
        }


        public override String ToString()
        {
            return "IDLE ALL";
        }
    }
}
