/*
 * Event data for a radio reset; it carries no values.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class RadioResetEventArgs : System.EventArgs
    {
        public RadioResetEventArgs()
        {
        }
    }
}
