/*
 * Declares the handler signatures for a radio link's data-received, data-sent, connected and
 * connection-failed notifications.
 */
using System;

namespace Norvator.BC1gui.Comm
{
	public delegate void DataReceived(object sender, DataReceivedEventArgs e);

	public delegate void DataSent(object sender, DataSentEventArgs e);

	public delegate void RadioConnected(object sender, System.EventArgs e);

	public delegate void RadioConnectionFailed(object sender, System.EventArgs e);
}
