namespace Norvator.Common.Comm
{
    /// <summary>
    /// The modem's satellite control state byte, in the order the terminal steps through it while
    /// acquiring: Active (10) is the only state in which messages go out.
    /// </summary>
    public enum Satellite_State : byte
    {
        Unavailable = 0,
        WaitingForGPS = 1,
        StartingSearch = 2,
        BeamSearch = 3,
        BeamFound = 4,
        BeamAcquired = 5,
        BeamSwitch = 6,
        Registration = 7,
        ReceiveOnly = 8,
        ReceivingGlobalBB = 9,
        Active = 10,
        Blocked = 11
    }
}
