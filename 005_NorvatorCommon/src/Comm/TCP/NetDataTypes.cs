/*
 * Two byte-sized codes, one for the kind of network message and one for the reason a connection is
 * refused, each numbered from zero in declaration order.
 */
namespace Norvator.Common.Comm.TCP
{
	public enum NetCommandType : byte
	{
		ConnectionDefault = 0x00,
		ConnectionRequest,
		ConnectionAllowed,
		ConnectionRefused,
		ConnectionTerminated,
		/// <summary>
		/// Implicit 0x05, and UnprovisionedAnnounce ends at 0x09; reordering these lines renumbers
		/// them.
		/// </summary>
		Data,
		Keepalive,
		DataAcknowledged,
		DataRejected,
		UnprovisionedAnnounce
	}

	public enum NetRefusalType : byte
	{
		NoData = 0x00,
		OK,
		UnknownError,
		ServerError,
		UnauthorizedUser,
		ExistingConnection,
		RecipientOffline,
		NotProvisioned
	}
}
