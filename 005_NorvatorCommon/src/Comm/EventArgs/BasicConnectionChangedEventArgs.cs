/*
 * Event data carrying the new physical connection quality, set once by the constructor and
 * read-only afterward.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class BasicConnectionChangedEventArgs : System.EventArgs
    {
        public PhysicalConnectionQuality Status { get; private set; }


        public BasicConnectionChangedEventArgs(PhysicalConnectionQuality status)
        {
            Status = status;
        }
    }
}
