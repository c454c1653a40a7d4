/*
 * Outgoing extended command given as a string; ToString returns that string unchanged.
 */
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingExtendedCommandPacket : AbstractSingularOutgoingPacket
    {
        public String Command { get; private set; }


        public OutgoingExtendedCommandPacket(Byte pumpID, String command) : base(pumpID)
        {
            Command = command;
        }


        /// <summary>
        /// Never equivalent, not even to itself, so no two of these packets ever match.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            return false;
        }


        public override String ToString()
        {
            return Command;
        }
    }
}
