/*
 * Event payload carrying a log message that, unlike LogItemEventArgs, handlers may overwrite.
 */
namespace Norvator.Common.Comm.EventArgs
{
	using System;

	public class TCPLogEventArgs : System.EventArgs
	{
		public string Message { get; set; }

		public TCPLogEventArgs(string message)
		{
			Message = message;
		}
	}
}
