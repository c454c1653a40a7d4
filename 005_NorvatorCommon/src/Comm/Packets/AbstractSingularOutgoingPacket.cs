/*
 * Base for packets addressed to one pump: the pump ID becomes the destination, with an optional
 * callback run on first send.
 */
using System;

namespace Norvator.Common.Comm.Packets
{
    /// <summary>
    /// A packet addressed to one pump.
    /// </summary>
    public abstract class AbstractSingularOutgoingPacket : BaseOutgoingPacket
    {
        /// <summary>
        /// With no callback, the first send only commits the packet.
        /// </summary>
        protected AbstractSingularOutgoingPacket(byte pumpID) : base(pumpID, null)
        {
        }


        protected AbstractSingularOutgoingPacket(byte pumpID, Action onSent) : base(pumpID, onSent)
        {
        }
    }
}
