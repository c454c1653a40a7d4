/*
 * Event data reporting module properties: a SkywaveID string and script, major and minor version
 * integers, passed to the constructor in that order. Private setters keep every value fixed after
 * construction.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class CellSatPropertyChangedEventArgs : System.EventArgs
    {
        public String SkywaveID { get; private set; }
        public Int32 ScriptVersion { get; private set; }
        public Int32 MajorVersion { get; private set; }
        public Int32 MinorVersion { get; private set; }


        public CellSatPropertyChangedEventArgs(String skywaveID, Int32 scriptVersion, Int32 majorVersion, Int32 minorVersion)
        {
            SkywaveID = skywaveID;
            ScriptVersion = scriptVersion;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }
    }
}
