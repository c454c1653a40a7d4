namespace Norvator.Common.Comm
{
    /// <summary>
    /// The modem's wake-up interval byte. The codes are not in time order: 7 to 10 were added
    /// after 6.
    /// </summary>
    public enum Satellite_WakeInterval : byte
    {
        Seconds5 = 0,
        Seconds30 = 1,
        Minutes1 = 2,
        Minutes3 = 3,
        Minutes10 = 4,
        Minutes30 = 5,
        Minutes60 = 6,
        Minutes2 = 7,
        Minutes5 = 8,
        Minutes15 = 9,
        Minutes20 = 10
    }
}
