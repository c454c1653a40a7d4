/*
 * Holds the slot-by-slot layout of one dynamic data package, keyed by ID, and paces format queries
 * to a pump. RequestFormat is polled. It moves the state from Home to FormatNeeded after a wait
 * that grows each time. The caller then sends GetCommand or SetCommand and calls NotifyFormatSent,
 * which moves the state to AwaitingResponse. A timeout, or assigning a Format that differs from
 * the current one, returns the state to Home. Format assignment also updates SupportLevel and
 * raises OnFormatChanged. CRCMatch checks the current slots against a CRC reported from outside.
 */
namespace Norvator.Common.Data {
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;

    using Norvator.Common.Comm.Extended;
    using Norvator.Common.Utils;
    using System.Xml.Serialization;

    [XmlRoot("Format")]
    public class DynamicDataInfo {
        public enum Support {
            Unknown, NotConfigured, Configured
        }

        /// <summary>
        /// Holds MAX_DYNAMIC_DATA_PER_PACKET slots, and slots that are not in use hold
        /// DataTypes.None.
        /// </summary>
        private DataTypes[] format;

        /// <summary>
        /// Starts at 12 seconds and grows by 5% each time RequestFormat enters FormatNeeded, up to
        /// 4096 seconds; nothing in the class ever lowers it again.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        [XmlIgnore]
        public double Time_Between_Format_Requests { get; private set; } = MIN_TIME_BETWEEN_FORMAT_REQUESTS;
        /// <summary>
        /// Sets how long AwaitingResponse may last before RequestFormat drops back to Home; only
        /// its initializer assigns it, so it stays at 12 seconds.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        [XmlIgnore]
        public double Time_Between_Request_Sends { get; private set; } = MIN_TIME_BETWEEN_FORMAT_REQUESTS;

        private const int MIN_TIME_BETWEEN_FORMAT_REQUESTS = 12;
        private const int MAX_TIME_BETWEEN_FORMAT_REQUESTS = 4096;

        /// <summary>
        /// MinValue makes the first RequestFormat call see a huge elapsed time, so a request is due
        /// at once.
        /// </summary>
        private DateTimeOffset TimeLastRequestedFormat = DateTimeOffset.MinValue;
        private DateTimeOffset TimeLastRequestSent = DateTimeOffset.MinValue;

        private RequestState state;

        public DynamicDataInfo() {
            this.format = new DataTypes[DynamicData.MAX_DYNAMIC_DATA_PER_PACKET]; 
            for (int i = 0; i < this.format.Length; i++) {
                this.format[i] = DataTypes.None;
            }
        }

        public DynamicDataInfo(DynamicDataPackageType id) : this() {
            this.ID = id;
        }

        /// <summary>
        /// Copies only ID and the slot values into a new array; Pump, state, SupportLevel and
        /// ReportedCRC keep their defaults.
        /// </summary>
        public DynamicDataInfo(DynamicDataInfo ddi) {
            this.ID = ddi.ID;

            this.format = new DataTypes[DynamicData.MAX_DYNAMIC_DATA_PER_PACKET];
            for (int i = 0; i < this.format.Length; i++) {
                this.format[i] = ddi.Format[i];
            }
        }

        [System.Web.Script.Serialization.ScriptIgnore]
        [XmlIgnore]
        public Pump Pump { get; set; }

        [XmlAttribute("ID")]
        public DynamicDataPackageType ID { get; set; }

        public enum RequestState {
            Home, FormatNeeded, AwaitingResponse
        }

        private Support _supportLevel;

        [XmlAttribute("Support")]
        public Support SupportLevel {
            get { return this._supportLevel; }
            // Logging happens only once a Pump is attached, so values set before that, such as
            // during XML loading, are not logged.
            set {
                Support oldSupportLevel = this._supportLevel;
                this._supportLevel = value;
                if (this.Pump != null) {
                    Console.WriteLine("Format {0} for {1} is {2}->{3}", ID, Pump.NameAndID, oldSupportLevel, this._supportLevel);
                }
            }
        }

        /// <summary>
        /// XmlSerializer's ShouldSerialize convention: an Unknown level leaves the Support
        /// attribute out.
        /// </summary>
        public bool ShouldSerializeSupportLevel() {
            return (this.SupportLevel) != Support.Unknown;
        }

        [System.Web.Script.Serialization.ScriptIgnore]
        [XmlIgnore]
        public DataTypes[] Format {
            get {
                return this.format;
            }
            set {
                // A null value becomes a new array of default enum values, so the comparison below
                // always has slots to read.
                if (null == value) {
                    value = new DataTypes[DynamicData.MAX_DYNAMIC_DATA_PER_PACKET];
                }
                // An array identical to the current one has no effect unless ForceSave is set:
                // state, SupportLevel and the event are left alone.
                if (ForceSave || this.IsDifferentFormat(value)) {
                    this.format = value;
                    this.State = RequestState.Home;
                    if (this.AnyValue) {
                        this.SupportLevel = Support.Configured;
                    } else {
                        this.SupportLevel = Support.NotConfigured;
                    }
                    OnFormatChanged?.Invoke(this, new DynamicDataFormatChangedEventArgs(this));
                }
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [XmlElement("Type")]
        public short[] FormatSerializer {
            get {
                return this.Format.Cast<short>().ToArray();
            }
            set {
                this.format=new DataTypes[DynamicData.MAX_DYNAMIC_DATA_PER_PACKET];
                for (int i = 0; i < this.format.Length; i++) {
                    this.format[i] = (DataTypes)value[i];
                }
            }
        }

        [System.Web.Script.Serialization.ScriptIgnore]
        [XmlIgnore]
        public byte[] Raw { get; set; }

        public bool ShouldSerializeFormat() {
            return this.HasFormat;
        }

        /// <summary>
        /// Compares the two arrays slot by slot and returns at the first mismatch.
        /// </summary>
        public bool IsDifferentFormat(DataTypes[] format) {
            for (int i = 0; i < DynamicData.MAX_DYNAMIC_DATA_PER_PACKET; i++) {
                if (this.Format[i] != format[i]) {
                    return true;
                }
            }
            return false;
        }

        public bool HasFormat {
            get {
                return (this.format != null && this.AnyValue);
            }
        }

        public bool AnyNone {
            get {
                return this.format.Any(x => x == DataTypes.None);
            }
        }

        public bool AnyValue {
            get {
                return this.format.Any(x => x != DataTypes.None);
            }
        }

        /// <summary>
        /// Builds the command number as bc2set_packet_format1 offset by ID, followed by 1 and the
        /// slots; a slot of value 10 appears as 0x000A. GetCommand sends the same number with no
        /// arguments.
        /// </summary>
        public string SetCommand() {
            return string.Format("{0} 1 {1}", (int)bc2_cmd_type.bc2set_packet_format1 + (int)ID, AsHexList());
        }

        public string GetCommand() {
            return string.Format("{0}", (int)bc2_cmd_type.bc2set_packet_format1 + (int)ID);
        }

        private string AsHexList() {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.Format.Length; i++) {
                if (sb.Length > 0) sb.Append(" ");
                // Negative shorts print in two's complement, so -1 becomes 0xFFFF.
                sb.Append(string.Format("0x{0}", ((short)this.Format[i]).ToString("X4")));
            }
            return sb.ToString();
        }

        [System.Web.Script.Serialization.ScriptIgnore]
        [XmlIgnore]
        public RequestState State {
            get {
                return this.state;
            }
            set {
                // Only a real change is logged and timestamped: FormatNeeded stamps the request
                // time, AwaitingResponse stamps the send time, and Home stamps nothing. Exceptions
                // are caught so the setter never throws.
                try {
                    if (state != value) {
                        var oldValue = this.state;
                        this.state = value;
                        Console.WriteLine("Format {0} for {1}: {2}->{3}", ID, this.Pump?.NameAndID, oldValue, this.state);
                        if (state == RequestState.FormatNeeded) {
                            this.TimeLastRequestedFormat = DateTimeOffset.UtcNow;
                        }
                        else if (state == RequestState.AwaitingResponse) {
                            this.TimeLastRequestSent = DateTimeOffset.UtcNow;
                        }
                    }
                } catch (Exception exc) {
                    Console.WriteLine("Setting State in DynamicDataInfo: {0}", exc);
                }
            }
        }

        [XmlElement("ReportedCRC")]
        public byte? ReportedCRC { get; set; }

        [System.Web.Script.Serialization.ScriptIgnore]
        [XmlIgnore]
        public bool ForceSave { get; internal set; }

        /// <summary>
        /// Returns false when no slot is set or no CRC was reported; otherwise compares CRC8 over
        /// the 16 bytes from ComputeRaw.
        /// </summary>
        internal bool CRCMatch() {
            if (!this.HasFormat) return false;
            if (!this.ReportedCRC.HasValue) return false;

            return ByteHelper.CRC8(this.ComputeRaw()) == this.ReportedCRC.Value;
        }

        internal bool RequestFormat() {
            TimeSpan timeSinceLastRequestSent = DateTimeOffset.UtcNow - this.TimeLastRequestSent;
            TimeSpan timeSinceLastRequestedFormat = DateTimeOffset.UtcNow - this.TimeLastRequestedFormat;
            int multiFormatFactor = 0;
            if ((this.Pump != null) && this.Pump.Supports(Pump.Features.MultiFormatRequest)) {
                // Adds 10 seconds per available item to both waits, so 3 items add 30 seconds.
                multiFormatFactor = this.Pump.DynamicData.AvailableCount * 10;
            }
            // The timeout check runs first so that, in the same call, the Home check below can
            // move straight to FormatNeeded.
            if (this.State == RequestState.AwaitingResponse && (timeSinceLastRequestSent.TotalSeconds) > this.Time_Between_Request_Sends + multiFormatFactor) {
                this.State = RequestState.Home;
            }
            if (this.State == RequestState.Home && timeSinceLastRequestedFormat.TotalSeconds > Time_Between_Format_Requests + multiFormatFactor) {
                // The interval grows before the state changes, so the next wait is longer: 12,
                // then 12.6, then 13.23 seconds.
                this.Time_Between_Format_Requests = Math.Min(this.Time_Between_Format_Requests * 1.05, MAX_TIME_BETWEEN_FORMAT_REQUESTS);
                this.State = RequestState.FormatNeeded;
            }
            // Keeps returning true on each call until NotifyFormatSent or a differing Format
            // assignment leaves FormatNeeded.
            return this.State == RequestState.FormatNeeded;
        }

        internal void NotifyFormatSent() {
            this.State = RequestState.AwaitingResponse;
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.Format.Length; i++) {
                if (sb.Length > 0) sb.Append(", ");
                sb.Append(this.Format[i]);
            }
            if (this.ReportedCRC.HasValue) {
                // Calling CRCMatch here recomputes the raw bytes each time the object is printed.
                sb.Append(string.Format(" ReportedCRC: {0} {1}", this.ReportedCRC.Value.ToString("X2"), this.CRCMatch() ? "OK" : "!"));
            }
            return sb.ToString();
        }

        internal byte[] ComputeRaw() {
            // Each slot's short takes two bytes at offset i*2, in BitConverter's machine byte
            // order.
            byte[] raw = new byte[16];
            for (int i = 0; i < DynamicData.MAX_DYNAMIC_DATA_PER_PACKET; i++) {
                byte[] current = BitConverter.GetBytes((short)this.format[i]);
                raw[i * 2] = current[0];
                raw[(i * 2) + 1] = current[1];
            }
            return raw;
        }

        /// <summary>
        /// Raised only from the Format setter, and only when the assignment takes effect.
        /// </summary>
        public event FormatChanged OnFormatChanged;
    }
}
