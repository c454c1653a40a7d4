/*
 * Event data for a received extended command: the pump it concerns, the raw bytes and the parsed
 * ExtCommandResult. The constructor takes pump, raw, result, which differs from the order the
 * properties are declared.
 */
using Norvator.Common.Comm.Extended;
using Norvator.Common.Data;
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class ExtendedCommandReceivedEventArgs : System.EventArgs
    {
        public byte[] Raw {  get; private set; }
        public Pump Pump { get; private set; }
        public ExtCommandResult Result { get; private set; }


        public ExtendedCommandReceivedEventArgs(Pump pump, byte[] raw, ExtCommandResult result)
        {
            Pump = pump;
            Raw = raw;
            Result = result;
        }
    }
}
