/*
 * Event data carrying one RadioItem for a discovered radio, fixed at construction.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class DiscoveredRadioEventArgs : System.EventArgs
    {
        public RadioItem Value { get; private set; }


        public DiscoveredRadioEventArgs(RadioItem value)
        {
            Value = value;
        }
    }
}
