/*
 * Keeps the per-slot format map for a device's dynamic data packages as a dictionary from package
 * type to DynamicDataInfo. Formats arrive as raw bytes through Set. UpdateProgress tracks the
 * format requests and raises OnFormatRetrievalProgress. RenderSlot builds outgoing packets from
 * ClientData values. Flags and CRCs summarise all sixteen slots, and the XML form writes only the
 * entries that ask to be saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.Configuration;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using Norvator.Common.Utils;

namespace Norvator.Common.Data
{
    /// <summary>
    /// Carries the interface state and the count of formats still needed or awaiting a reply, as
    /// computed by UpdateProgress.
    /// </summary>
    public class DynamicDataFormatProgressEventArgs : EventArgs
    {
        public DynamicData.UserInterfaceState State { get; private set; }
        public int RemainingFormats { get; private set; }

        public DynamicDataFormatProgressEventArgs(DynamicData.UserInterfaceState state, int remainingFormats)
        {
            State = state;
            RemainingFormats = remainingFormats;
        }
    }

    public class DynamicDataFormatChangedEventArgs : EventArgs
    {
        public DynamicDataInfo Info { get; private set; }

        public DynamicDataFormatChangedEventArgs(DynamicDataInfo info)
        {
            Info = info;
        }
    }

    /// <summary>
    /// Several members index slots 0 to NUM_DYNAMIC_DATA_PACKET_TYPES - 1 directly, so each of
    /// those must be a key. The parameterless constructor adds an entry for every enum value; the
    /// copy constructor keeps whatever keys its source has.
    /// </summary>
    [TypeConverter(typeof(DynamicDataTypeConverter))]
    public class DynamicData : Dictionary<DynamicDataPackageType, DynamicDataInfo>, IXmlSerializable
    {
        /// <summary>
        /// The number of dynamic data packages the device supports. Mostly an arbitrary
        /// constant; NOT a magic number.
        /// </summary>
        public const int NUM_DYNAMIC_DATA_PACKET_TYPES = 16;

        /// <summary>
        /// The number of dynamic data datapoints supported by a single DynamicData
        /// package. Mostly an arbitrary constant; NOT a magic number.
        /// </summary>
        public const int MAX_DYNAMIC_DATA_PER_PACKET = 8;

        private static XmlSerializer keySerializer, valueSerializer;
        private static XmlSerializerNamespaces ns;

        public int FormatCount { get { return Values.Count(x => x.HasFormat); } }

        public int AvailableCount
        {
            get
            {
                var available = 0;
                foreach (var format in Values)
                {
                    // A missing CRC and a CRC of zero both count as not available.
                    if (format.ReportedCRC.GetValueOrDefault() != byte.MinValue)
                        available++;
                }
                return available;
            }
        }

        [XmlAttribute("SupportsDDP")]
        public bool DeviceReportsDDPSupport { get; set; }

        public bool FormatsAreUnknown
        {
            get
            {
                // True as soon as any one of the sixteen slots still has Unknown support.
                for (var i = 0; i < NUM_DYNAMIC_DATA_PACKET_TYPES; i++)
                {
                    var type = (DynamicDataPackageType)i;
                    if (this[type].SupportLevel == DynamicDataInfo.Support.Unknown)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The empty prefix and namespace keep XmlSerializer from adding xmlns declarations to each
        /// written entry.
        /// </summary>
        static DynamicData()
        {
            keySerializer = new XmlSerializer(typeof(DynamicDataPackageType));
            valueSerializer = new XmlSerializer(typeof(DynamicDataInfo));
            ns = new XmlSerializerNamespaces();
            ns.Add("", "");
        }

        [ScriptIgnore, XmlIgnore]
        public DateTimeOffset TimeLastRequestedFormatSupport { get; set; } = DateTimeOffset.MinValue;

        public DynamicData()
        {
            foreach (DynamicDataPackageType type in Enum.GetValues(typeof(DynamicDataPackageType)))
            {
                Add(type, new DynamicDataInfo(type));
            }
        }

        /// <summary>
        /// Each entry is copied through DynamicDataInfo's copy constructor rather than shared with
        /// the source.
        /// </summary>
        public DynamicData(DynamicData dd)
        {
            var en = dd.GetEnumerator();
            while (en.MoveNext())
            {
                Add(en.Current.Key, new DynamicDataInfo(en.Current.Value));
            }
        }

        public XmlSchema GetSchema() { return null; }

        /// <summary>
        /// XmlSerializer creates the object with the parameterless constructor before calling this,
        /// so every slot already exists. Each element read replaces or adds the entry with its ID,
        /// and slots absent from the XML keep their fresh defaults.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var isEmptyElement = reader.IsEmptyElement;
            // Read moves past the container's start tag; an empty container has no end tag to
            // consume, hence the early return.
            reader.Read();
            if (isEmptyElement)
            {
                return;
            }
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                var dditem = (DynamicDataInfo)valueSerializer.Deserialize(reader);
                if (ContainsKey(dditem.ID))
                {
                    this[dditem.ID] = dditem;
                }
                else
                {
                    Add(dditem.ID, dditem);
                }
                // Skips whitespace so the loop test sees the next entry or the container's end
                // tag.
                reader.MoveToContent();
            }

            reader.ReadEndElement(); //Read End Element to close Read of containing node
        }

        /// <summary>
        /// Writes bare DynamicDataInfo elements, each carrying its own ID, and only for entries
        /// whose ShouldSerializeSupportLevel is true; ReadXml recovers the key from that ID.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (var key in Keys)
            {
                var value = this[key];
                if (value.ShouldSerializeSupportLevel())
                {
                    valueSerializer.Serialize(writer, value, ns);
                }
            }
        }

        /// <summary>
        /// Decodes a format as consecutive 16-bit type codes in the machine's byte order, at most
        /// eight. For example, 6 bytes give codes in positions 0 to 2, 5 bytes give two codes and
        /// drop the odd byte, and 20 bytes keep the first eight. Unfilled positions stay at
        /// (DataTypes)0.
        /// </summary>
        public void Set(DynamicDataPackageType type, byte[] format)
        {
            var local_fmt = new DataTypes[MAX_DYNAMIC_DATA_PER_PACKET];
            var count = Math.Min(format.Length / sizeof(UInt16), MAX_DYNAMIC_DATA_PER_PACKET);
            for (int i = 0; i < count * sizeof(UInt16); i += sizeof(UInt16))
            {
                local_fmt[i / 2] = (DataTypes)BitConverter.ToInt16(format, i);
            }
            this[type].ForceSave = true;

            // The CRC is taken over the whole byte array as received, including any bytes past the
            // eighth code.
            this[type].ReportedCRC = ByteHelper.CRC8(format);
            this[type].Format = local_fmt;
        }

        /// <summary>
        /// Clears only the format; ReportedCRC and ForceSave are left as they were.
        /// </summary>
        public void Reset(DynamicDataPackageType type)
        {
            var local_fmt = new DataTypes[MAX_DYNAMIC_DATA_PER_PACKET];
            for (int i = 0; i < MAX_DYNAMIC_DATA_PER_PACKET; i++)
            {
                local_fmt[i] = DataTypes.None;
            }
            this[type].Format = local_fmt;
        }

        /// <summary>
        /// Renders one character per slot from 0 to 15: '?' for Unknown, a space for NotConfigured
        /// and 'X' for Configured, so a fully configured map is sixteen X characters.
        /// </summary>
        public override string ToString()
        {
            var results = new StringBuilder();

            for (var i = 0; i < NUM_DYNAMIC_DATA_PACKET_TYPES; i++)
            {
                var type = (DynamicDataPackageType)i;

                switch (this[type].SupportLevel)
                {
                    case DynamicDataInfo.Support.Unknown:
                        results.Append('?');
                        break;

                    case DynamicDataInfo.Support.NotConfigured:
                        results.Append(' ');
                        break;

                    case DynamicDataInfo.Support.Configured:
                        results.Append('X');
                        break;
                }
            }

            return results.ToString();
        }

        /// <summary>
        /// An enumeration of states describing how the UI should
        /// react to send/receive of formats or values.
        /// </summary>
        public enum UserInterfaceState
        {
            /// <summary>
            /// Device is connected but formats or initial values have not been requested.
            /// </summary>
            Inactive,

            /// <summary>
            /// Formats are requested on a per-packet basis.
            /// </summary>
            RequestingFormatSupport,

            RequestingFormats,

            PreparingToRequestInitialData,

            RequestingInitialData,

            AwaitingInitialDataResponse,

            ReceivedInitialDataResponse,
        }

        public event FormatRetrievalProgress OnFormatRetrievalProgress;
        
        /// <summary>
        /// The state of the User Interface with regards to getting formats for dynamic data.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public UserInterfaceState UIState
        {
            get { return uiState; }
            set
            {
                if (uiState != value)
                {
                    uiState = value;
                }
            }
        }

        private UserInterfaceState uiState = UserInterfaceState.Inactive;

        /// <summary>
        /// The number of formats remaining to be retrieved.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public int RemainingFormats
        {
            get { return this.remainingFormats; }
            private set
            {
                this.remainingFormats = value;
            }
        }

        private int remainingFormats = 0;

        /// <summary>
        /// Counts the entries whose state is FormatNeeded or AwaitingResponse.
        /// </summary>
        private void CalculateRemaining()
        {
            var remains = 0;
            using (var en = GetEnumerator())
            {
                while (en.MoveNext())
                {
                    var info = en.Current.Value;

                    if ((info.State == DynamicDataInfo.RequestState.FormatNeeded)
                        || (info.State == DynamicDataInfo.RequestState.AwaitingResponse))
                    {
                        remains++;
                    }
                }
            }
            RemainingFormats = remains;
        }

        #region Internal Interface

        /// <summary>
        /// Recomputes the remaining count and takes the caller's state, then raises
        /// OnFormatRetrievalProgress only when the count or the state changed, so repeated calls
        /// with nothing new stay silent.
        /// </summary>
        internal void UpdateProgress(UserInterfaceState uIState, Pump pump)
        {
            var oldRemaining = RemainingFormats;
            var oldUIState = UIState;
            CalculateRemaining();
            UIState = uIState;

            if ((oldRemaining != RemainingFormats)
                || ((oldUIState != UIState)))
            {

                // Suppose the caller reports Inactive just as the last outstanding format arrives,
                // say with the count dropping from 3 to 0, and the pump has never seen dynamic
                // data. The state then moves on to PreparingToRequestInitialData before the event.
                // pump is only read once the earlier tests pass.
                if ((UIState == UserInterfaceState.Inactive)
                    && (oldRemaining > 0)
                    && (RemainingFormats == 0)
                    && (!pump.EverSeenDynamicData))
                {
                    UIState = UserInterfaceState.PreparingToRequestInitialData;
                }
                OnFormatRetrievalProgress?.Invoke(this, new DynamicDataFormatProgressEventArgs(UIState, RemainingFormats));
            }
        }

        #endregion

        public bool AnyAwaitingResponse
        {
            get
            {
                using (var en = GetEnumerator())
                {
                    while (en.MoveNext())
                    {
                        if (en.Current.Value.State == DynamicDataInfo.RequestState.AwaitingResponse)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Bit i is set when slot i has any value; for example, values in slots 0 and 3 give
        /// 0x0009.
        /// </summary>
        public UInt16 Flags
        {
            get
            {
                UInt16 value = 0;

                for (var i = 0; i < NUM_DYNAMIC_DATA_PACKET_TYPES; ++i)
                {
                    var index = (DynamicDataPackageType) i;
                    if (this[index].AnyValue)
                    {
                        value |= (UInt16)(1 << i);
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// One CRC8 per slot in slot order, taken over the bytes ComputeRaw builds, not over the
        /// format bytes that ReportedCRC came from.
        /// </summary>
        public byte[] CRCs
        {
            get
            {
                var value = new byte[NUM_DYNAMIC_DATA_PACKET_TYPES];

                for (var i = 0; i < NUM_DYNAMIC_DATA_PACKET_TYPES; ++i)
                {
                    var index = (DynamicDataPackageType)i;
                    var info = this[index];
                    value[i] = ByteHelper.CRC8(info.ComputeRaw());
                }
                
                return value;
            }
        }


        /// <summary>
        /// Reports the first slot, in dictionary enumeration order, whose format lists the type.
        /// When none does, the result is false and slot is DD_0, which must not be taken as a
        /// match.
        /// </summary>
        public bool HasSupportFor(DataTypes t, out DynamicDataPackageType slot)
        {
            slot = DynamicDataPackageType.DD_0;

            using (var en = GetEnumerator())
            {
                while (en.MoveNext())
                {
                    if (en.Current.Value.Format.Contains(t))
                    {
                        slot = en.Current.Key;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Lays out the slot's non-None fields in format order: byte values take one byte and int
        /// or uint values four, in the machine's byte order. A field with no value gets zeros of
        /// its size and sets bit i of a trailing flags byte, appended only if some bit is set. For
        /// example, a present byte at 0 and a missing int at 1 give 1 + 4 bytes plus flags 0x02.
        /// Only byte, int and uint fields add bytes.
        /// </summary>
        public byte[] RenderSlot(DynamicDataPackageType slot, ClientData data)
        {
            var payload = new List<byte>();
            var flags = (byte) 0;

            for (var i = 0; i < MAX_DYNAMIC_DATA_PER_PACKET; ++i)
            {
                var field = this[slot].Format[i];

                if (field != DataTypes.None)
                {
                    var dataType = EnumExtensions.GetDataType(field);
                    var obj = default(object);
                    var cdi = default(ClientData.ClientDataItem);

                    if (data.TryGet(field, out cdi))
                        obj = cdi.Get();

                    if (obj == null)
                        flags |= (byte) (1 << i);

                    if (dataType == typeof(byte))
                    {
                        if (obj == null)
                        {
                            payload.Add(default(byte));
                        }
                        else
                        {
                            // Sending the value clears the item's Dirty flag; a missing value
                            // leaves nothing to clear.
                            cdi.Dirty = false;
                            payload.Add((byte)obj);
                        }
                    }
                    else if (dataType == typeof(int))
                    {
                        if (obj == null)
                        {
                            payload.AddRange(new byte[sizeof(int)]);
                        }
                        else
                        {
                            cdi.Dirty = false;
                            payload.AddRange(BitConverter.GetBytes((int)obj));
                        }
                    }
                    else if (dataType == typeof(uint))
                    {
                        if (obj == null)
                        {
                            payload.AddRange(new byte[sizeof(uint)]);
                        }
                        else
                        {
                            cdi.Dirty = false;
                            payload.AddRange(BitConverter.GetBytes((uint)obj));
                        }
                    }
                }
            }

            if (flags > 0)
                payload.Add(flags);

            return payload.ToArray();
        }
    }

    /// <summary>
    /// Converts a DynamicData only to string, giving the per-slot character map from ToString.
    /// </summary>
    public class DynamicDataTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return false;
        }

        public override object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destinationType)
        {

            return ((DynamicData)value).ToString();
        }
    }
}
