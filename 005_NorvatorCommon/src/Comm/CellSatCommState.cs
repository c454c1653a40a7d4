namespace Norvator.Common.Comm
{
    /// <summary>
    /// Status requests and queued frames go out only in ClearToSend, the default.
    /// </summary>
    public enum CellSatCommState
    {
        ClearToSend = 0,
        WaitOnACK,
        WaitOnSend
    }
}
