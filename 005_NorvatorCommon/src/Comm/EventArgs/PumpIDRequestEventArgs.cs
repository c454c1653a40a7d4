/*
 * Event data for a request by pump ID: ID is fixed, while Pump has a public setter and starts
 * null.
 */
using Norvator.Common.Data;
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class PumpIDRequestEventArgs : System.EventArgs
    {
        public Byte ID { get; private set; }
        public Pump Pump { get; set; }


        public PumpIDRequestEventArgs(Byte id)
        {
            ID = id;
        }
    }
}
