/*
 * Outgoing dynamic-data command for one slot of a pump, holding an optional callback and payload.
 * Unlike packets built with an onSent action, this one passes only the pump ID to the base and
 * keeps the callback here.
 */
using Norvator.Common.Data;
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingDDCommandPacket : AbstractSingularOutgoingPacket
    {
        public DynamicDataCommandType CommandType { get; private set; }
        public DynamicDataPackageType Slot { get; private set; }
        public Action Callback { get; private set; }
        public Byte[] Payload { get; private set; }


        public OutgoingDDCommandPacket(Byte pumpID, DynamicDataCommandType commandType, DynamicDataPackageType slot, Action callback = null, Byte[] payload = null) : base(pumpID)
        {
            CommandType = commandType;
            Slot = slot;
            Callback = callback;
            Payload = payload;            
        }


        /// <summary>
        /// Matches on command type and slot alone; destination, payload and callback are not
        /// compared.
        /// </summary>
        internal override Boolean Equivalent(BaseOutgoingPacket value)
        {
            OutgoingDDCommandPacket packet = value as OutgoingDDCommandPacket;
            if (packet == null)
            {
                return false;
            }

            return packet.CommandType == CommandType && packet.Slot == Slot;
        }


        public override String ToString()
        {
            return String.Format("{0}: {1}", CommandType, Slot);
        }
    }
}
