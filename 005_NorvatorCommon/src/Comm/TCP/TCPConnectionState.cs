namespace Norvator.Common.Comm
{
    /// <summary>
    /// Connected means the gateway has allowed the unit, not merely that the socket is open.
    /// </summary>
    public enum TCPConnectionState
    {
        Disconnected = 0,
        Connecting,
        Connected
    }
}
