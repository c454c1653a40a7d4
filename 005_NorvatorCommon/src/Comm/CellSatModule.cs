/*
 * Decodes a fixed-layout binary status packet from a cellular/satellite module into typed
 * properties, and tracks whether the module is still answering. Read checks the length, then hands
 * the same buffer to one Parse method per group; each assigns properties whose private setters
 * fire that group's event only when a value actually changes. Read ends by stamping LastAck, whose
 * setter calls CheckForConnectionExpiry to grade the link by the age of that stamp. Response-time
 * statistics and CommState are fed by internal callers through UpdateResponseTime and the internal
 * setters.
 */
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Utils;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Timers;

namespace Norvator.Common.Comm
{
    /// <summary>
    /// Holds the latest decoded module state; the Category, Description and DisplayName attributes
    /// group and label the public properties for display in a property grid.
    /// </summary>
    public class CellSatModule
    {
        /// <summary>
        /// One past the highest byte offset read (MINOR_VERSION is 56), so any buffer of this
        /// length or more can be indexed without running past its end.
        /// </summary>
        const int MIN_CELL_SATDATA_LENGTH = 57;

        /// <summary>
        /// Byte offsets into the packet passed to Read. Bytes 0 to 5 are never read here, and
        /// single-byte fields sit next to multi-byte ones, so moving one offset can make fields
        /// overlap.
        /// </summary>
        const int SAT_STATUS = 6;
        const int SAT_SIGNAL_STRENGTH = 7;
        const int SAT_WAKEUP_INTERVAL = 8;

        const int CELL_STATUS = 9;
        const int CELL_SIGNAL_STRENGTH = 10;
        const int APN_CONNNECTED = 11;
        const int CELL_SERVER_CONNECTED = 12;

        /// <summary>
        /// These two voltages are 16-bit values, so each takes two bytes (13-14 and 15-16).
        /// </summary>
        const int EXTERNAL_VOLTAGE = 13;
        const int BATTERY_VOLTAGE = 15;
        const int BATTERY_STATUS = 17;

        const int RECEPTION_FAIL_RATE = 18;
        const int MESSAGE_QUEUE_COUNT = 19;

        /// <summary>
        /// UNIX_TIME, LATITUDE and LONGITUDE are 32-bit; ALTITUDE, SPEED and HEADING are 16-bit;
        /// GPS_FIX is one byte.
        /// </summary>
        const int UNIX_TIME = 20;
        const int LATITUDE = 24;
        const int LONGITUDE = 28;
        const int ALTITUDE = 32;
        const int SPEED = 34;
        const int HEADING = 36;
        const int GPS_FIX = 38;
        /// <summary>
        /// With SKYWAVE_ID_LENGTH the ID covers bytes 39 to 53, ending just before SCRIPT_VERSION.
        /// </summary>
        const int SKYWAVE_ID = 39;

        const int SCRIPT_VERSION = 54;
        const int MAJOR_VERSION = 55;
        const int MINOR_VERSION = 56;

        const int SKYWAVE_ID_LENGTH = 15;
        
        /// <summary>
        /// Divisors that turn the packet's integer units into degrees, metres, knots and volts; the
        /// double divisor keeps latitude and longitude in double precision.
        /// </summary>
        const double MILLIMINUTES_PER_DEGREE = 60000;
        const float DECIMETRES_PER_METRE = 10;
        const float DECIKNOTS_PER_KNOT = 10;
        const float DECIDEGREES_PER_DEGREE = 10;
        const float MILLIVOLTS_PER_VOLT = 1000;
        const float ALTITUDE_SHIFT = -5000; // To account for altitudes below 500m below WGS-84 model / sea level.

        Satellite_State satelliteStatus;
        /// <summary>
        /// Every event starts with an empty handler, so it is never null and can be raised without
        /// a null check even with no subscribers.
        /// </summary>
        public event BasicConnectionChanged OnBasicConnectedChanged = (a, b) => { };

        /// <summary>
        /// Each Notify helper builds its event args from the current property values. Read sets
        /// properties one at a time, so an event raised by an early setter carries the group's
        /// later values from the previous packet until their own setters run.
        /// </summary>
        private void NotifyCellChanged()
        {
            OnCellChanged(this, new CellChangedEventArgs(CellStatus, CellSignalStrength, IsAPNConnected, IsCellServerConnected));
        }

        private void NotifySatelliteChanged()
        {
            OnSatChanged(this, new SatChangedEventArgs(SatelliteStatus, SatelliteSignalStrength, SatelliteWakeUpInterval));
        }

        private void NotifyMessagesChanged()
        {
            OnMessagesChanged(this, new MessagesChangedEventArgs(MessageQueueCount, ReceptionFailureRate));
        }

        private void NotifyPhysicalChanged()
        {
            OnPhysicalChanged(this, new CellSatModuleElectricalEventArgs(ExternalVoltage, BatteryVoltage, BatteryStatus));
        }

        private void NotifyPropertyChanged()
        {
            OnPropertyChanged(this, new CellSatPropertyChangedEventArgs(SkywaveID, ScriptVersion, MajorVersion, MinorVersion));
        }

        private void NotifySpacetimeChanged()
        {
            OnSpaceTimeChange(this, new SpaceTimeChangedEventArgs(UTC, HasGPSFix, Latitude, Longitude, Altitude, Speed, Heading));
        }

        /// <summary>
        /// This and the other change-detecting properties compare old and new values and notify
        /// only on a difference, so a packet identical to the last one raises no group events.
        /// </summary>
        [Category("Sat"), Description("Indicates the current state of the connection. Ideally, the state should be 'Active' when things are fully connected."), DisplayName("Connection State")]
        public Satellite_State SatelliteStatus
        {
            get { return satelliteStatus; }
            private set
            {
                if (satelliteStatus != value)
                {
                    satelliteStatus = value;
                    NotifySatelliteChanged();
                }
            }
        }

        byte satelliteSignalStrength;
        [Category("Sat"), Description("Indicates the current detected signal strength. 39 or 40: adequate. More than 40: excellent. Less than 39: inadequate."), DisplayName("Signal Strength")]
        public byte SatelliteSignalStrength
        {
            get { return satelliteSignalStrength; }
            private set
            {
                if (satelliteSignalStrength != value)
                {
                    satelliteSignalStrength = value;
                    NotifySatelliteChanged();
                }
            }
        }

        Satellite_WakeInterval satelliteWakeUpInterval;
        [Category("Sat"), DisplayName("Wake-up Interval")]
        public Satellite_WakeInterval SatelliteWakeUpInterval 
        {
            get { return satelliteWakeUpInterval; }
            private set
            {
                if (satelliteWakeUpInterval != value)
                {
                    satelliteWakeUpInterval = value;
                    NotifySatelliteChanged();
                }
            }
        }

        Cell_State cellStatus;
        [Category("Cell"), Description("Indicates the current state of the connection. Ideally, the state should be 'Home' or 'Roaming'."), DisplayName("Status")]
        public Cell_State CellStatus
        {
            get { return cellStatus; }
            private set
            {
                if (cellStatus != value)
                {
                    cellStatus = value;
                    NotifyCellChanged();
                }
            }
        }

        byte cellSignalStrength;
        [Category("Cell"), Description("0-31 where higher is better. 99 indicates an unknown value."), DisplayName("Signal Strength")]
        public byte CellSignalStrength
        {
            get { return cellSignalStrength; }
            private set
            {
                if (cellSignalStrength != value)
                {
                    cellSignalStrength = value;
                    NotifyCellChanged();
                }
            }
        }

        bool isAPNConnected = false;
        [Category("Cell"), DisplayName("Access Point Connected"), Description("True if the device can connect to the gateway between the cell network and the wider Internet.")]
        public bool IsAPNConnected
        {
            private set
            {
                if (isAPNConnected != value)
                {
                    isAPNConnected = value;
                    NotifyCellChanged();
                }
            }
            get { return isAPNConnected; }
        }

        bool isCellServerConnected = false;
        [Category("Cell"), DisplayName("Cell Server Connected"), Description("True if the device can connect to the data server on the Internet.")]
        public bool IsCellServerConnected
        {
            private set
            {
                if (isCellServerConnected != value)
                {
                    isCellServerConnected = value;
                    NotifyCellChanged();
                }
            }
            get { return isCellServerConnected; }
        }

        float externalVoltage = 0.0f;
        [Category("Power"), DisplayName("External Voltage"), Description("The voltage supplied from an external source to the module.")]
        public float ExternalVoltage
        {
            get { return externalVoltage; }
            private set
            {
                if (externalVoltage != value)
                {
                    externalVoltage = value;
                    NotifyPhysicalChanged();
                }
            }
        }

        float batteryVoltage = 0.0f;
        [Category("Power"), DisplayName("Battery Voltage"), Description("The voltage supplied from the internal battery inside the module, if equiped. Otherwise, the value is zero.")]
        public float BatteryVoltage
        {
            private set
            {
                if (batteryVoltage != value)
                {
                    batteryVoltage = value;
                    NotifyPhysicalChanged();
                }
            }
            get { return batteryVoltage; }
        }

        Battery_State batteryStatus;
        [Category("Power"), DisplayName("Battery Status"), Description("The battery state, if equipped. If no battery, value is 'Disabled'.")]
        public Battery_State BatteryStatus
        {
            private set
            {
                if (batteryStatus != value)
                {
                    batteryStatus = value;
                    NotifyPhysicalChanged();
                }
            }
            get { return batteryStatus; }
        }

        byte receptionFailureRate;
        [Category("Messages")]
        public byte ReceptionFailureRate
        {
            private set
            {
                if (receptionFailureRate != value)
                {
                    receptionFailureRate = value;
                    NotifyMessagesChanged();
                }
            }
            get { return receptionFailureRate; }
        }

        /// <summary>
        /// Stored as Int32, but ParseMessages fills it from a single byte, so it only ranges from 0
        /// to 255.
        /// </summary>
        Int32 messageQueueCount = 0;
        [Category("Messages"), DisplayName("Queued Outgoing Messages"), Description("The number of messages in the outgoing queue. Normally, if messages are being sent in a timely manner, this value will be zero.")]
        public Int32 MessageQueueCount
        {
            private set
            {
                if (messageQueueCount != value)
                {
                    messageQueueCount = value;
                    NotifyMessagesChanged();
                }
            }
            get { return messageQueueCount; }
        }

        /// <summary>
        /// Stays at default(DateTimeOffset) until the first Read, and CheckForConnectionExpiry
        /// resets it to DateTimeOffset.MinValue when the link is lost.
        /// </summary>
        System.DateTimeOffset utc;
        [Category("Spacetime"), TypeConverter(typeof(DateTimeTypeConverter)), Description("The current UTC time as seen by the module."), DisplayName("Universal Coordinated Time (UTC)")]
        public System.DateTimeOffset UTC
        {
            private set
            {
                if (utc != value)
                {
                    utc = value;
                    NotifySpacetimeChanged();
                }
            }
            get { return utc; }
        }

        double latitude = 0.0;
        [Category("Spacetime"), Description("The module's current latitude.")]
        public double Latitude { 
            private set 
            {
                if(latitude != value)
                {
                    latitude = value;
                    NotifySpacetimeChanged();
                }
            }
            get { return latitude; }
        }

        int rawLatitude = 0;
        /// <summary>
        /// Returns the undivided milliminute value as a boxed int while a fix is held, and null
        /// otherwise, so callers can tell missing data from a real zero.
        /// </summary>
        internal Object RawLatitude()
        {
            Object result = null;
            if (HasGPSFix)
            {
                result = rawLatitude;
            }
            return result;
        }

        double longitude = 0.0;
        [Category("Spacetime"), Description("The module's current longitude.")]
        public double Longitude
        {
            private set
            {
                if (longitude != value)
                {
                    longitude = value;
                    NotifySpacetimeChanged();
                }
            }
            get { return longitude; }
        }

        int rawLongitude = 0;
        /// <summary>
        /// Same rule as RawLatitude: a boxed int with a fix, null without one.
        /// </summary>
        internal Object RawLongitude()
        {
            Object result = null;
            if (HasGPSFix)
            {
                result = rawLongitude;
            }
            return result;
        }

        float altitude = 0.0f;
        [Category("Spacetime"), Description("The module's current elevation, in metres."), DisplayName("Elevation")]
        public float Altitude
        {
            private set
            {
                if (altitude != value)
                {
                    altitude = value;
                    NotifySpacetimeChanged();
                }
            }
            get { return altitude; }
        }

        float speed = 0.0f;
        [Category("Spacetime"), Description("The module's current speed, in knots."), DisplayName("Speed")]
        public float Speed
        {
            private set
            {
                if (speed != value)
                {
                    speed = value;
                    NotifySpacetimeChanged();
                }
            }
            get { return speed; }
        }

        float heading = 0.0f;
        [Category("Spacetime"), Description("The module's current heading in degrees.")]
        public float Heading
        {
            private set
            {
                if (heading != value)
                {
                    heading = value;
                    NotifySpacetimeChanged();
                }
            }
            get { return heading; }
        }
        
        bool hasGPSFix = false;
        [Category("Spacetime"), DisplayName("Has GPS Fix"), Description("True if the onboard GPS system has been able to compute its position.")]
        public bool HasGPSFix
        {
            get { return hasGPSFix; }
            private set
            {
                if (hasGPSFix != value)
                {
                    hasGPSFix = value;
                    NotifySpacetimeChanged();
                }
            }
        }

        string skywaveID;
        [Category("Module"), Description("The serial ID number of the module."), DisplayName("ID")]
        public string SkywaveID
        {
            get { return skywaveID; }
            private set
            {
                if (skywaveID != value)
                {
                    skywaveID = value;
                    NotifyPropertyChanged();
                }
            }
        }

        byte scriptVersion;
        [Category("Module"), Description("The software version of the module's script providing these metrics."), DisplayName("Software Version")]
        public byte ScriptVersion
        {
            get { return scriptVersion; }
            private set
            {
                if (scriptVersion != value)
                {
                    scriptVersion = value;
                    NotifyPropertyChanged();
                }
            }
        }

        byte majorVersion;
        [Category("Module"), DisplayName("Major Version")]
        public byte MajorVersion
        {
            get { return majorVersion; }
            private set
            {
                if (majorVersion != value)
                {
                    majorVersion = value;
                    NotifyPropertyChanged();
                }
            }
        }

        byte minorVersion;
        [Category("Module"), DisplayName("Minor Version")]
        public byte MinorVersion
        {
            get { return minorVersion; }
            private set
            {
                if (minorVersion != value)
                {
                    minorVersion = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public event ConnectionTestResponse OnConnectionTestResponse = (a, b) => { };
        public event CellChanged OnCellChanged = (a, b) => { };
        public event SatChanged OnSatChanged = (a, b) => { };
        public event MessagesChanged OnMessagesChanged = (a, b) => { };
        public event PropertyChanged OnPropertyChanged = (a, b) => { };
        public event SpacetimeChanged OnSpaceTimeChange = (a, b) => { };
        public event ElectricalChanged OnPhysicalChanged = (a, b) => { };
        /// <summary>
        /// Throws ArgumentNullException on null and ArgumentOutOfRangeException on anything shorter
        /// than 57 bytes, before any property changes; longer buffers are accepted and the extra
        /// bytes ignored.
        /// </summary>
        public void Read(byte[] raw)
        {
            if (raw == null) {
                throw new ArgumentNullException("raw", "Cell sat status data cannot be null.");
            }
            if (raw.Length < MIN_CELL_SATDATA_LENGTH) {
                string message = String.Format("Cell sat status data is shorter than the expected length. Got: {0} Expected: >= {1}", raw.Length, MIN_CELL_SATDATA_LENGTH);
                throw new ArgumentOutOfRangeException("raw", message);
            }

            // Encoding.ASCII turns any byte above 127 into '?', and padding inside the 15 bytes is
            // kept as is.
            SkywaveID = Encoding.ASCII.GetString(raw, SKYWAVE_ID, SKYWAVE_ID_LENGTH);

            ScriptVersion = raw[SCRIPT_VERSION];
            MajorVersion = raw[MAJOR_VERSION];
            MinorVersion = raw[MINOR_VERSION];

            // Each parser reads its fields at fixed offsets from the same buffer and does not
            // depend on the others, so their order only decides the order in which the group
            // events fire.
            ParseSatellite(raw);
            ParseCell(raw);
            ParsePower(raw);
            ParseMessages(raw);
            ParseSpaceTimeCoordinates(raw);
            
            // Raised on every successful Read, with or without value changes, so it serves as a
            // per-packet acknowledgement signal.
            OnConnectionTestResponse(this, new System.EventArgs());
            // Setting LastAck runs CheckForConnectionExpiry; as the stamp is now, the link grades
            // as OK.
            LastAck = DateTimeOffset.UtcNow;
            CommState = CellSatCommState.WaitOnSend;
        }

        /// <summary>
        /// HasGPSFix is set first because the branch below depends on it; the time is decoded
        /// whether or not there is a fix.
        /// </summary>
        void ParseSpaceTimeCoordinates(byte[] raw)
        {
            // BitConverter.ToBoolean gives true for any non-zero byte. This method and the other
            // BitConverter reads use the host's byte order.
            HasGPSFix = BitConverter.ToBoolean(raw, GPS_FIX);
            // Signed 32-bit seconds since the Unix epoch; a negative value gives a time before the
            // epoch.
            UTC = DateTimeOffset.FromUnixTimeSeconds(BitConverter.ToInt32(raw, UNIX_TIME));

            if (HasGPSFix)
            {
                rawLatitude = BitConverter.ToInt32(raw, LATITUDE);
                rawLongitude = BitConverter.ToInt32(raw, LONGITUDE);
                // Position arrives in thousandths of an arc-minute, so 60000 make one degree; raw
                // 2700000 gives 45.0, and negative raw values give south or west.
                Latitude = rawLatitude / MILLIMINUTES_PER_DEGREE;
                Longitude = rawLongitude / MILLIMINUTES_PER_DEGREE;
                // The unsigned raw value is shifted down by 5000 decimetres before scaling, so raw
                // 6000 gives (6000 - 5000) / 10 = 100 m and raw 0 gives -500 m.
                Altitude = (BitConverter.ToUInt16(raw, ALTITUDE) + ALTITUDE_SHIFT) / DECIMETRES_PER_METRE;
                // Speed and heading are signed tenths: raw 125 gives 12.5 knots and raw 900 gives
                // 90.0 degrees.
                Speed = ((float)BitConverter.ToInt16(raw, SPEED)) / DECIKNOTS_PER_KNOT;
                Heading = ((float)BitConverter.ToInt16(raw, HEADING)) / DECIDEGREES_PER_DEGREE;
            }
            else
            {
                // Without a fix the packet's position bytes are ignored and every position value
                // is zeroed, raising a spacetime event for each one that was non-zero.
                rawLatitude = 0;
                rawLongitude = 0;
                Latitude = 0.0;
                Longitude = 0.0;
                Altitude = 0.0f;
                Speed = 0.0f;
                Heading = 0.0f;
            }
        }

        /// <summary>
        /// Both fields are single bytes taken as they are, with no scaling.
        /// </summary>
        void ParseMessages(byte[] raw)
        {
            ReceptionFailureRate = raw[RECEPTION_FAIL_RATE];
            MessageQueueCount = raw[MESSAGE_QUEUE_COUNT];
        }

        /// <summary>
        /// Voltages are signed 16-bit millivolts: raw 12500 gives 12.5 V, so the largest value that
        /// fits is 32.767 V.
        /// </summary>
        void ParsePower(byte[] raw)
        {
            ExternalVoltage = ((float)BitConverter.ToInt16(raw, EXTERNAL_VOLTAGE)) / MILLIVOLTS_PER_VOLT;
            BatteryVoltage = ((float)BitConverter.ToInt16(raw, BATTERY_VOLTAGE)) / MILLIVOLTS_PER_VOLT;
            // The byte is cast to the enum without a range check, so an unknown code stays as an
            // unnamed enum value.
            BatteryStatus = (Battery_State)raw[BATTERY_STATUS];
        }

        /// <summary>
        /// Status is an enum cast of one byte; the two connection flags are true for any non-zero
        /// byte.
        /// </summary>
        void ParseCell(byte[] raw)
        {
            CellStatus = (Cell_State)raw[CELL_STATUS];
            CellSignalStrength = raw[CELL_SIGNAL_STRENGTH];
            IsAPNConnected = BitConverter.ToBoolean(raw, APN_CONNNECTED);
            IsCellServerConnected = BitConverter.ToBoolean(raw, CELL_SERVER_CONNECTED);
        }

        /// <summary>
        /// Three single-byte fields, the state and the wake interval cast straight to their enums.
        /// </summary>
        void ParseSatellite(byte[] raw)
        {
            SatelliteStatus = (Satellite_State)raw[SAT_STATUS];
            SatelliteSignalStrength = raw[SAT_SIGNAL_STRENGTH];
            SatelliteWakeUpInterval = (Satellite_WakeInterval)raw[SAT_WAKEUP_INTERVAL];
        }

        DateTimeOffset lastAck;
        [Category("Module"), TypeConverter(typeof(DateTimeTypeConverter)), Description("The most recent time the module responded via the seral connection."), DisplayName("Last Acknowledgement")]
        public DateTimeOffset LastAck
        { 
            get { return lastAck; }
            // Unlike the other setters, a change here raises no event of its own; it calls
            // CheckForConnectionExpiry, which may raise OnBasicConnectedChanged.
            private set
            {
                if (lastAck != value)
                {
                    lastAck = value;
                    CheckForConnectionExpiry();
                }
            }
        }
        [Category("Module"), DisplayName("Time Since Last Acknowledgement"), Description("The time since the most recent module response via the serial connection. Typically, this is within 1-2 seconds.")]
        public String ElapsedTimeSinceConnected
        {
            // Computed on every read. Before the first Read, lastAck is still
            // default(DateTimeOffset), so this shows a very large number of seconds.
            get { return (DateTimeOffset.UtcNow - lastAck).TotalSeconds.ToString("0.0"); }
        }

        [TypeConverter(typeof(DateTimeTypeConverter))]
        public DateTimeOffset TimeLastDataSent { get; internal set; } = DateTimeOffset.MaxValue;

        /// <summary>
        /// The starting values make the first UpdateResponseTime call set both the maximum and the
        /// minimum. Until then the formatted strings show extreme values.
        /// </summary>
        internal TimeSpan moduleResponseTime = TimeSpan.MaxValue;
        internal TimeSpan moduleResponseTimeMax = TimeSpan.MinValue;
        internal TimeSpan moduleResponseTimeMin = TimeSpan.MaxValue;

        [Category("Module"), Description("Time delay between issuing a request to the module and when a response is received."), DisplayName("Response Time (Current)")]
        public String ResponseTime
        {
            get { return String.Format("{0:F1}ms", moduleResponseTime.TotalMilliseconds); }
        }

        [Category("Module"), Description("Maximum time delay between issuing a request to the module and when a response is received."), DisplayName("Response Time (Max)")]
        public String ResponseTimeMax
        {
            get { return String.Format("{0:F1}ms", moduleResponseTimeMax.TotalMilliseconds); }
        }
        [Category("Module"), Description("Minimum time delay between issuing a request to the module and when a response is received."), DisplayName("Response Time (Min)")]
        public String ResponseTimeMin
        {
            get { return String.Format("{0:F1}ms", moduleResponseTimeMin.TotalMilliseconds); }
        }

        /// <summary>
        /// Stores the latest sample and widens the running extremes: samples of 120, 80 and 200 ms
        /// leave current 200, min 80 and max 200.
        /// </summary>
        internal void UpdateResponseTime(TimeSpan t)
        {
            moduleResponseTime = t;

            if (moduleResponseTime > moduleResponseTimeMax)
            {
                moduleResponseTimeMax = moduleResponseTime;
            }

            if (moduleResponseTime < moduleResponseTimeMin)
            { 
                moduleResponseTimeMin = moduleResponseTime;
            }
        }

        /// <summary>
        /// Only the setter below raises OnBasicConnectedChanged, and only when the grade actually
        /// changes.
        /// </summary>
        PhysicalConnectionQuality basicConnectionStatus;
        /// <summary>
        /// It comes down to whether or not the module is acknowledging regularly.
        /// </summary>
        [Category("Module"), Description("Indicates the basic, physical connection between this computer and the cell/sat module."), DisplayName("Basic Connection")]
        public PhysicalConnectionQuality BasicConnectionStatus
        {
            get { return basicConnectionStatus; }
            private set
            {
                if (basicConnectionStatus != value)
                {
                    basicConnectionStatus = value;
                    OnBasicConnectedChanged(this, new BasicConnectionChangedEventArgs(BasicConnectionStatus));
                }
            }
        }

        /// <summary>
        /// Grades the link by the age of LastAck: under 3 s is OK, 3 s to under 4 s is Failing, 4 s
        /// or more is None. It is public, so it can be called again between packets to let the
        /// grade fall as the stamp ages; before any Read, LastAck is the default value, so the
        /// grade is None.
        /// </summary>
        public void CheckForConnectionExpiry()
        {
            TimeSpan t = DateTimeOffset.UtcNow - LastAck;
            // With an age of 2.5 s the first branch applies; with 3.5 s the second; with 4.0 s the
            // last.
            if(t.TotalSeconds < 3d)
            {
                BasicConnectionStatus = PhysicalConnectionQuality.OK;
            }
            else if (t.TotalSeconds < 4d)
            {
                BasicConnectionStatus = PhysicalConnectionQuality.Failing;
            }
            else
            {
                // Clearing these raises the module-property and spacetime events. The next Read
                // restores them, but only if their values differ from the cleared ones.
                BasicConnectionStatus = PhysicalConnectionQuality.None;
                // The connection is gone. Hide some of these because they're not meaningful.
                SkywaveID = String.Empty;
                UTC = DateTimeOffset.MinValue;
            }
        }

        /// <summary>
        /// Read sets this to WaitOnSend after every successful parse; other internal code can set
        /// it too.
        /// </summary>
        public CellSatCommState CommState { get; internal set; }
    }
}
