/*
 * Outgoing extended-output packet holding raw data bytes, the pump they target and a valve for
 * immediate action, all fixed at construction.
 */
using Norvator.Common.Data;
using Norvator.Common.Utils;
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingExtendedOutputPacket : AbstractSingularOutgoingPacket
    {
        public readonly Byte[] Data;
        public readonly Pump Pump;
        public readonly Valve ImmediateActionValve;


        public OutgoingExtendedOutputPacket(Byte pumpID, Byte[] data, Pump pump, Valve immediateActionValve) : base(pumpID)
        {
            Data = data;
            Pump = pump;
            ImmediateActionValve = immediateActionValve;
        }


        /// <summary>
        /// Never equivalent to any packet, including an identical one.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            return false;
        }


        public override String ToString()
        {
            // Shows the data twice, once decoded through Pump and once as hex bytes.
            return String.Format("EXT OUT {0} RAW: {1}", Pump.DecodeToPumpExtendedOutputToString(Data), ByteHelper.ToHexString(Data));
        }
    }
}
