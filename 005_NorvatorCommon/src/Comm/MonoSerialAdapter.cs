using System;
using System.IO.Ports;
using System.Threading;

namespace Norvator.Common.Comm
{
    /// <summary>
    /// Mono never raises SerialPort.DataReceived. On Mono only, a background thread calls the same
    /// handler whenever the open port has bytes waiting, until the port is disposed; on Windows the
    /// port's own event does this and nothing is added.
    /// </summary>
    public static class MonoSerialAdapter
    {
        public static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        public static void Attach(SerialPort port, SerialDataReceivedEventHandler handler)
        {
            if (!IsMono)
            {
                return;
            }

            bool disposed = false;
            port.Disposed += (s, e) => disposed = true;
            new Thread(() =>
            {
                while (!disposed)
                {
                    try
                    {
                        if (port.IsOpen && port.BytesToRead > 0)
                        {
                            handler(port, null);
                            continue;
                        }
                    }
                    catch (Exception ex) when (ex is InvalidOperationException || ex is System.IO.IOException)
                    {
                        // closed, or the device went away; waits for the next open
                    }
                    Thread.Sleep(10);
                }
            }) { IsBackground = true, Name = "MonoSerialAdapter " + port.PortName }.Start();
        }
    }
}
