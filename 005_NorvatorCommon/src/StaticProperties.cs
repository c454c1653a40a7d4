/*
 * Holds shared constants for program, executable and config file names, an RPM range and three
 * named system mutexes, so projects referencing this library read the same values from one place.
 */
using System.Threading;

namespace Norvator.Common
{
    public static class StaticProperties
    {
        public const string COMPANY_NAME = "NorvaTor";

        public const string BC2_PROGRAM_NAME = "BC2 Tablet Interface";
        public const string BC2_CONFIG_NAME = "BC2 Config";
        public const string BC2_PROGRAM_EXE = "BC2gui.exe";
        public const string BC2_UPDATE_EXE = "Update.exe";
        public const string BC2CONFIG_RESUME_SWITCH = "-resume";

        public const string CONFIG_FILE_NAME = "config.xml";

        /// <summary>
        /// With MIN_RPM this gives a span of 1800 between the bounds.
        /// </summary>
        public const int MAX_RPM = 2600;
        public const int MIN_RPM = 800;

        /// <summary>
        /// Created with initiallyOwned false, so building the field takes no lock; because the
        /// mutex is named, other processes opening the same name get the same object.
        /// </summary>
        public static readonly Mutex BC2GUI_MUTEX = new Mutex(false, "BC2GUI-{BB74740E-68B2-4F4C-99E7-60FC62DF127D}");
        public static readonly Mutex CONFIG_MUTEX = new Mutex(false, "BC2CONFIG-{C33DC06D-F7E7-4983-928C-3D8DBD34F7A0}");
        public static readonly Mutex CELLSATCHECK_MUTEX = new Mutex(false, "CELLSATCHECK-{538D89A2-2692-40FF-BAD7-0E65083366DC}");
    }
}
