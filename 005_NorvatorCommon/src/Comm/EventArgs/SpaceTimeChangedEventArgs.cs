/*
 * Event data for a position and time update: UTC time, latitude and longitude as doubles,
 * altitude, speed and heading as floats, and whether a GPS fix is held. The constructor takes the
 * fix flag second, right after the time and before the coordinates, so argument order differs from
 * property order. All values are read-only afterward.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class SpaceTimeChangedEventArgs : System.EventArgs
    {
        public DateTimeOffset UTC { get; private set; }
        public Double Latitude { get; private set; }
        public Double Longitude { get; private set; }
        public Single Altitude { get; private set; }
        public Single Speed { get; private set; }
        public Single Heading { get; private set; }
        public Boolean HasGPSFix { get; private set; }


        public SpaceTimeChangedEventArgs(DateTimeOffset utc, Boolean hasGPSFix, Double latitude, Double longitude, Single altitude, Single speed, Single heading)
        {
            UTC = utc;
            HasGPSFix = hasGPSFix;
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude; 
            Speed = speed;
            Heading = heading;
        }
    }
}
