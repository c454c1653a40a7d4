/*
 * Event payload holding a byte array that handlers can read but not reassign.
 */
namespace Norvator.Common.Comm.EventArgs
{
	using System;

	public class TCPDataEventArgs : System.EventArgs
	{
		public byte[] Data { get; private set; }

		public TCPDataEventArgs(byte[] data)
		{
			this.Data = data;
		}
	}
}
