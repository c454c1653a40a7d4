using System;

namespace Norvator.Common.Comm
{
    /// <summary>
    /// Same bit order as SendFlags. Flags, because a history item ORs in every transport it was
    /// heard on.
    /// </summary>
    [Flags]
    public enum TransportType
    {
        Radio   = 0x01,
        CellSat = 0x02,
        TCP     = 0x04,
        CLI     = 0x08
    }
}
