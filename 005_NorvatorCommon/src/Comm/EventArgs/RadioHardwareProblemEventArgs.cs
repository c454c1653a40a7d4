/*
 * Event data carrying a RadioModule.HardwareProblemType error code, fixed at construction and
 * read-only to handlers.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class RadioHardwareProblemEventArgs : System.EventArgs
    {
        public RadioModule.HardwareProblemType ErrorCode { get; private set; }


        public RadioHardwareProblemEventArgs(RadioModule.HardwareProblemType errorCode)
        {
            ErrorCode = errorCode;
        }
    }
}
