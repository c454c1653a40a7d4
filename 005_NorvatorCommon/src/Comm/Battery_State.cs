namespace Norvator.Common.Comm
{
    /// <summary>
    /// The modem's battery state byte. Only Disabled (no battery fitted) is known; other values
    /// are kept as bare numbers.
    /// </summary>
    public enum Battery_State : byte
    {
        Disabled = 0
    }
}
