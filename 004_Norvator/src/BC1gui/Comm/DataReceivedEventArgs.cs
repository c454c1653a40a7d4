using System;

namespace Norvator.BC1gui.Comm
{
    /// <summary>
    /// One whole frame from the radio that is neither a CC nor a 0x63 reply.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }
}
