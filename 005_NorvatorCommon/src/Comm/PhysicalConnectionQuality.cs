namespace Norvator.Common.Comm
{
    /// <summary>
    /// The modules report None when the link has expired; the screens test the same value under
    /// the names Disconnected and NotDetected.
    /// </summary>
    public enum PhysicalConnectionQuality
    {
        None = 0,
        OK,
        Failing,
        Disconnected = None,
        NotDetected = None
    }
}
