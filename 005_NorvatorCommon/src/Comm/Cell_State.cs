namespace Norvator.Common.Comm
{
    /// <summary>
    /// The modem's cell registration byte, numbered like the 3GPP +CREG status. Value 2
    /// (searching) has no name and is kept as a bare number.
    /// </summary>
    public enum Cell_State : byte
    {
        NotRegistered = 0,
        Home = 1,
        RegistrationDenied = 3,
        Unknown = 4,
        Roaming = 5
    }
}
