/*
 * Outgoing valve-setting packet holding raw valve bytes, the pump and a valve for immediate
 * action, all read-only after construction.
 */
using Norvator.Common.Data;
using System;

namespace Norvator.Common.Comm.Packets
{
    public class OutgoingValvePacket : AbstractSingularOutgoingPacket
    {
        public readonly Byte[] Data;
        public readonly Pump Pump;
        public readonly Valve ImmediateActionValve;


        public OutgoingValvePacket(Byte pumpID, Byte[] data, Pump pump, Valve immediateActionValve) : base(pumpID)
        {
            Data = data;
            Pump = pump;
            ImmediateActionValve = immediateActionValve;
        }


        /// <summary>
        /// Never equivalent to another packet, even one with identical data.
        /// </summary>
        internal override bool Equivalent(BaseOutgoingPacket value)
        {
            return false;
        }


        public override String ToString()
        {
            // Shows the valve bytes decoded through Pump.DecodeValvesToString.
            return String.Format("SET VALVES {0}", Pump.DecodeValvesToString(Data));
        }
    }
}
