namespace Norvator.Common.Comm
{
    /// <summary>
    /// The screens' names for the two problems the radio reports: hardware error 4400 is the
    /// radio's 0xE0 frame (Unknown) and 4401 its 0xE1 frame (Voltage: the radio cannot transmit).
    /// Constants, so they can label cases of a switch on HardwareProblemType.
    /// </summary>
    public static class RadioHardwareErrorCode
    {
        public const RadioModule.HardwareProblemType HardwareIncompatible = RadioModule.HardwareProblemType.Unknown;
        public const RadioModule.HardwareProblemType HardwareNonSignalEmitting = RadioModule.HardwareProblemType.Voltage;
    }
}
