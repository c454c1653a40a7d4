/*
 * Event data describing a cellular status change: the Cell_State, an integer signal strength, and
 * whether the APN and the cell server are connected. All four values are set by the constructor
 * and have private setters, so handlers only read them.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class CellChangedEventArgs : System.EventArgs
    {
        public Cell_State Status { get; private set; }
        public Int32 SignalStrength { get; private set; }
        public Boolean IsAPNConnected { get; private set; }
        public Boolean IsCellServerConnected { get; private set; }


        public CellChangedEventArgs(Cell_State status, Int32 signalStrength, Boolean isAPNConnected, Boolean isCellServerConnected)
        {
            Status = status;
            SignalStrength = signalStrength;
            IsAPNConnected = isAPNConnected;
            IsCellServerConnected = isCellServerConnected;
        }
    }
}
