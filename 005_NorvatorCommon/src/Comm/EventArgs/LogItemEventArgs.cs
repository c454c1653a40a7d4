/*
 * Event payload carrying one log message, which only its constructor can set.
 */
namespace Norvator.Common.Comm.EventArgs
{
	using System;

	public class LogItemEventArgs : System.EventArgs
	{
		public string Message { get; private set; }

		public LogItemEventArgs(string message)
		{
			Message = message;
		}
	}
}
