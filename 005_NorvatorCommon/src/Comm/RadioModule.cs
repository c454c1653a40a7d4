namespace Norvator.Common.Comm
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Linq;
	using System.ComponentModel;
	using System.Text;
	using System.Xml.Serialization;
	using System.Runtime.CompilerServices;

	using Norvator.Common.Comm.EventArgs;
	using Norvator.Common.Utils;

	/// <summary>
	/// Holds the decoded state of the locally attached radio. Connection health is recomputed
	/// whenever LastAck or TimeLastDataReceived changes. Most properties raise PropertyChanged so a
	/// property grid can bind to them.
	/// </summary>
	public class RadioModule
		: INotifyPropertyChanged
	{
		/// <summary>
		/// Notification for when a new radio is discovered.
		/// </summary>
		[field: NonSerialized]
		public event DiscoveredRadio OnDiscoveredRadio = delegate { };

		/// <summary>
		/// Notification for when the hardware has a problem.
		/// </summary>
		[field: NonSerialized]
		public event RadioHardwareProblem OnHardwareProblem = delegate { };

		/// <summary>
		/// Notification for when the radio appears to have been reset.
		/// </summary>
		[field: NonSerialized]
		public event RadioReset OnRadioReset = delegate { };

		/// <summary>
		/// Notification for when the basic connection changes state.
		/// </summary>
		[field: NonSerialized]
		public event BasicConnectionChanged OnBasicConnectedChanged = delegate { };

		/// <summary>
		/// Notification for when a connection test response comes back.
		/// </summary>
		[field: NonSerialized]
		public event ConnectionTestResponse OnConnectionTestResponse = delegate { };

		// PROPERTY CHANGE SUPPORT
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notify that a property has changed.
		/// </summary>
		/// <param name="name"></param>
		protected virtual void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Comparative check before change notify.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="field"></param>
		/// <param name="value"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string name = null)
		{
			// Returns true only on a real change, so callers attach side effects (events, expiry
			// checks) that then run once per change rather than on every assignment.
			if (EqualityComparer<T>.Default.Equals(field, value)) return false;
			field = value;
			OnPropertyChanged(name);
			return true;
		}
		// END

		/// <summary>
		/// Gets the calculated basic connection status < normal | dodgy | failed >.
		/// </summary>
		[Category("Connection"), Description("The status of the wired connection to the radio.")]
		public PhysicalConnectionQuality BasicConnectionStatus
		{
			get { return basicConnectionStatus; }
			private set
			{
				if (SetField(ref basicConnectionStatus, value))
				{
					// Raised only when the quality actually changes, because SetField returns
					// false for a repeated value.
					this.OnBasicConnectedChanged(this, new BasicConnectionChangedEventArgs(this.BasicConnectionStatus));
				}
			}
		}

		/// <summary>
		/// Gets the quality of the connection used.
		/// </summary>
		private PhysicalConnectionQuality basicConnectionStatus;

		/// <summary>
		/// Gets the last time the radio acked a connection status request.
		/// </summary>
		private DateTimeOffset lastAck = DateTimeOffset.MinValue;

		/// <summary>
		/// Gets/sets the time the radio initially responded to something we sent it.
		/// </summary>
		[TypeConverter(typeof(DateTimeTypeConverter))]
		[Category("Time"), Description("The time at which we first received a response from the connected radio.")]
		public DateTimeOffset TimeFirstResponded { get; private set; } = DateTimeOffset.MinValue;

		/// <summary>
		/// Gets the last time the radio acked a connection status request.
		/// </summary>
		[TypeConverter(typeof(DateTimeTypeConverter))]
		[Category("Connection"), Description("The time we last received a response from the radio.")]
		public DateTimeOffset LastAck
		{
			get { return lastAck; }
			// The expiry check runs only when the timestamp differs, never on a repeated value.
			private set { if (SetField(ref lastAck, value)) { this.CheckForConnectionExpiry(); } }
		}

		/// <summary>
		/// The last time the last data packet was submitted to the radio.
		/// </summary>
		private DateTimeOffset timeLastDataSent;

		/// <summary>
		/// Gets/sets the timestamp the last data packet sent/went to the radio.
		/// </summary>
		[TypeConverter(typeof(DateTimeTypeConverter))]
		[Category("Time"), Description("The most recent time payload data was sent to the radio.")]
		public DateTimeOffset TimeLastDataSent
		{
			get { return timeLastDataSent; }
			set { this.SetField(ref timeLastDataSent, value); }
		}

		/// <summary>
		/// The last time the last data packet was received from the radio.
		/// </summary>
		private DateTimeOffset timeLastDataReceived;

		/// <summary>
		/// Gets/sets the last time any kind or radio data was received.
		/// </summary>
		[TypeConverter(typeof(DateTimeTypeConverter))]
		[Category("Time"), Description("The most recent time radio data was received.")]
		public DateTimeOffset TimeLastDataReceived
		{
			get { return timeLastDataReceived; }
			private set { if (SetField(ref timeLastDataReceived, value)) { CheckForConnectionExpiry(); } }
		}

		/// <summary>
		/// Gets/set the second value over all we've communicated with the radio.
		/// </summary>
		private DateTimeOffset timeLastTalkedToRadio;

		/// <summary>
		/// Gets/sets the timestamp of the last talks with the radio.
		/// </summary>
		[TypeConverter(typeof(DateTimeTypeConverter))]
		[Category("Time"), Description("The most recent time at which radio data was sent TO the radio for any reason.")]
		public DateTimeOffset TimeLastTalkedToRadio
		{
			get { return timeLastTalkedToRadio; }
			private set { this.SetField(ref timeLastTalkedToRadio, value); }
		}

		/// <summary>
		/// Returns true if we received any mesh data recently (last 60 seconds).
		/// </summary>
		private bool seenRecentData;

		/// <summary>
		/// Tells the caller if recent BC2 activity is ongoing.
		/// </summary>
		[Category("Connection"), Description("True if recent BC2 traffic has been received.")]
		public bool SeenRecentData
		{
			get { return seenRecentData; }
			private set { this.SetField(ref seenRecentData, value); }
		}

		/// <summary>
		/// Get/set if the radio has been told it's configuration.
		/// </summary>
		private bool _isConfigured;

		/// <summary>
		/// Returns true if the radio has a configuration.
		/// </summary>
		[Category("Connection"), Description("True if we have sent the radio configuration to the radio at least once.")]
		public bool IsConfigured
		{
			get { return _isConfigured; }
			set { this.SetField(ref _isConfigured, value); }
		}

		/// <summary>
		/// Get/set if the radio needs configuring (or re-configuring).
		/// </summary>
		private bool _needsConfigure;

		/// <summary>
		/// Returns true if the radio needs configuring.
		/// </summary>
		[Category("Connection"), Description("True if we have reason to think the radio requires configuration.")]
		public bool NeedsConfigure
		{
			get { return _needsConfigure; }
			set { this.SetField(ref _needsConfigure, value); }
		}

		/// <summary>
		/// Get/set a boolean indicating if the radio is responsive to queries.
		/// </summary>
		private bool isRadioResponsive;

		/// <summary>
		/// Returns true if the radio is responsive to queries.
		/// </summary>
		[Category("Connection"), Description("True if the radio acknowledges requests for connection status.")]
		public bool IsRadioResponsive
		{
			get { return isRadioResponsive; }
			set
			{
				if (SetField(ref isRadioResponsive, value))
				{
					if (!isRadioResponsive)
					{
						// Dropping the list means radios found before the outage are reported
						// again through OnDiscoveredRadio once search results arrive after
						// reconnection.
						this.DiscoveredItems.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Call this whenever any data has been received for reasons of timeout control.
		/// </summary>
		public void DataReceived()
		{
			this.TimeLastDataReceived = System.DateTimeOffset.UtcNow;
		}

		/// <summary>
		/// Gets/sets if the radio is handling an outgoing message currently.
		/// </summary>
		private bool isBusy;

		/// <summary>
		/// Tells the caller if the radio is busy working on an outgoing message currently.
		/// </summary>
		[Category("Connection"), Description("Momentarily true when we've sent something to the radio and not yet received an acknowledgement that the message was sent.")]
		public bool IsBusy
		{
			get { return isBusy; }
			set
			{
				// Bypasses SetField, so changes raise no PropertyChanged. Only the rising edge
				// stamps TimeLastTalkedToRadio.
				if (isBusy != value)
				{
					isBusy = value;
					if (isBusy)
					{
						this.TimeLastTalkedToRadio = DateTimeOffset.UtcNow;
					}
				}
			}
		}

		/// <summary>
		/// Inform the radio that a status report was received and make the necessary updates.
		/// </summary>
		public void ConnectionAcknowledged()
		{
			// Setting LastAck runs CheckForConnectionExpiry with an age near zero, so the status
			// becomes OK before responsiveness is updated below.
			this.LastAck = DateTimeOffset.UtcNow;
			// If this is the first thing we've heard back from the radio, we know it's responsive.
			if (!IsRadioResponsive)
			{
				IsRadioResponsive = true;
				// Only the first response ever is recorded. Later recoveries after
				// IsRadioResponsive went false keep the original time.
				if (TimeFirstResponded == DateTimeOffset.MinValue)
				{
					this.TimeFirstResponded = DateTimeOffset.UtcNow;
				}
			}
		}

		/// <summary>
		/// Called whenever the last ack time updates to update basic connection status.
		/// </summary>
		public void CheckForConnectionExpiry()
		{
			// LastAck starts at MinValue, so before any acknowledgement the age is huge and the
			// status is None.
			var age = DateTimeOffset.UtcNow - this.LastAck;
			if (age.TotalSeconds < 5)
			{
				this.BasicConnectionStatus = PhysicalConnectionQuality.OK;
			}
			else if (age.TotalSeconds < 5 * 2 - 1)
			{
				this.BasicConnectionStatus = PhysicalConnectionQuality.Failing;
			}
			else
			{
				this.BasicConnectionStatus = PhysicalConnectionQuality.None;
				// Clearing the timestamp makes HasHardwareError false and lets the next hardware
				// report through the 5-second throttle at once.
				this.lastHardwareError = DateTimeOffset.MinValue;
				this.HardwareError = HardwareProblemType.None;

				// The radio has not responded recently.
				this.IsRadioResponsive = false;
			}

			// Check to see if we've received packets recently enough.
			SeenRecentData = (DateTimeOffset.UtcNow - this.TimeLastDataReceived).TotalSeconds > 60 ? false : true;
		}

		// raw (nonserialisable) mac address
		[Browsable(false)]
		public MAC LocalMACRaw { get; private set; }

		// localized (property grid friendly) mac address
		[Category("Radio Properties"), Description("The radio address.")]
		public string LocalMAC
		{
			get
			{
				return BitConverter.ToString((byte[])this.LocalMACRaw);
			}
		}

		/// <summary>
		/// Gets radio firmware version.
		/// </summary>
		[Category("Radio Properties"), Description("The firware version as reported by the radio.")]
		public string Version { get; private set; }

		/// <summary>
		/// Gets radio degrees celsius temperature.
		/// </summary>
		[Category("Radio Properties"), Description("The temperature, in celsius, as reported by the radio.")]
		public Int16 Temperature { get; private set; }

		/// <summary>
		/// Gets radio supply voltage.
		/// </summary>
		[Category("Radio Properties"), Description("The voltage as reported by the radio.")]
		public float Voltage { get; private set; }

		/// <summary>
		/// Hardware problem types.
		/// </summary>
		public enum HardwareProblemType
		{
			None = 0,
			Voltage = 200,
			Unknown = 201,
		}

		/// <summary>
		/// Gets any hardware error associated - 'none' plus others.
		/// </summary>
		[Category("Radio Properties"), Description("The type of harware error, if detected and reported by the radio. Usually 'none'.")]
		public HardwareProblemType HardwareError { get; private set; } = HardwareProblemType.None;

		/// <summary>
		/// Status reponse minimum.
		/// </summary>
		private const int MIN_STATUS_LENGTH = 32;

		/// <summary>
		/// Search response minimum.
		/// </summary>
		private const int MIN_SEARCH_LENGTH = 5;

		/// <summary>
		/// Index at which the local MAC address starts.
		/// </summary>
		private const int LOCALMAC_INDEX = 3;

		/// <summary>
		/// Lenght of a MAC address in bytes.
		/// </summary>
		private const int MAC_LENGTH = 3;

		/// <summary>
		/// Index at which version data starts.
		/// </summary>
		private const int VERSION_INDEX = 6;

		/// <summary>
		/// Length of version data.
		/// </summary>
		private const int VERSION_LENGTH = 20;

		/// <summary>
		/// Index at which data for the temperature can be read.
		/// </summary>
		private const int TEMPERATURE_INDEX = 26;

		/// <summary>
		/// Index at which data for the voltage can be read.
		/// </summary>
		private const int VOLTAGE_INDEX = 28;

		/// <summary>
		/// Length of a single radio item in the list when searching.
		/// </summary>
		private const int RADIO_ITEM_LENGTH = 11;

		/// <summary>
		/// Length of a single radio name in the list when searching.
		/// </summary>
		private const int RADIO_NAME_LENGTH = 8;

		/// <summary>
		/// Gets the collection of other radios known by this radio.
		/// </summary>
		[Category("Radio Properties"), Description("The collection of other radios known by this radio.")]
		public Dictionary<MAC, RadioItem> DiscoveredItems { get; private set; }

		/// <summary>
		/// Initialize for a collection of radios.
		/// </summary>
		public RadioModule()
		{
			this.DiscoveredItems = new Dictionary<MAC, RadioItem>();
		}

		/// <summary>
		/// The last time we received a hardware report from the radio.
		/// </summary>
		private DateTimeOffset lastHardwareError = DateTimeOffset.MinValue;

		/// <summary>
		/// Gets true if the radio has had a hardware error.
		/// </summary>
		[Category("Radio Properties"), Description("True if the radio has reported a hardware issue.")]
		public bool HasHardwareError
		{
			get
			{
				return this.lastHardwareError != DateTimeOffset.MinValue;
			}
		}

		/// <summary>
		/// Decodes an array of bytes into internal data structures.
		/// </summary>
		/// <param name="data"></param>
		public void FromBytes(byte[] data, ref bool emptyResults)
		{
			// Reset first so only the search branch can report an empty list.
			emptyResults = false;

			if (data == null)
				throw new ArgumentNullException("data");

			// Three bytes are enough to read the type byte at index 2. An unrecognised type is
			// ignored.
			if (data.Length < 3)
				throw new ArgumentException("Data length less than expected minimum");

			if (data[2] == 0xAA)			// status response
			{
				this.ReadStatus(data);
			}
			else if (data[2] == 0x11)		// search response
			{
				this.ReadSearchResults(data, ref emptyResults);
			}
			else if (data[2] == 0xFF)		// reset
			{
				this.OnRadioReset(this, new RadioResetEventArgs());
			}
			else if (data[2] == 0xE0)
			{
				// lastHardwareError starts at MinValue, so the first report always passes. After
				// that at most one report per 5 s raises an event, whichever type it is; a voltage
				// report within 5 s of an unknown one is dropped.
				var span = DateTimeOffset.UtcNow - this.lastHardwareError;
				if (span.TotalSeconds > 5)
				{
					this.lastHardwareError = DateTimeOffset.UtcNow;
					this.HardwareError = HardwareProblemType.Unknown;
					this.OnHardwareProblem(this, new RadioHardwareProblemEventArgs(this.HardwareError));
				}
			}
			else if (data[2] == 0xE1)
			{
				if ((DateTimeOffset.UtcNow - this.lastHardwareError).TotalSeconds > 5)
				{
					this.lastHardwareError = DateTimeOffset.UtcNow;
					this.HardwareError = HardwareProblemType.Voltage;
					this.OnHardwareProblem(this, new RadioHardwareProblemEventArgs(this.HardwareError));
				}
			}
		}

		/// <summary>
		/// Get a list of currently discovered radios.
		/// </summary>
		/// <param name="data"></param>
		private void ReadSearchResults(byte[] data, ref bool emptyResults)
		{
			emptyResults = false;

			if (data.Length < MIN_SEARCH_LENGTH)
				throw new ArgumentException("Data length less than expected minimum");

			// A five-byte reply whose count and following byte are both 0xFF marks an empty list.
			// It is reported through emptyResults instead of being parsed.
			if (data.Length == 5 && data[3] == 0xFF && data[4] == 0xFF)
			{
				Console.WriteLine("Radio returned an empty search list.");
				Console.WriteLine("RAW: {0}", data.ToHexString());
				emptyResults = true;
				return;
			}

			// Byte 3 is the entry count. Entries start at byte 4 and are 11 bytes each: a 3-byte
			// address, then an 8-byte ASCII name kept with any padding. For example, count 2
			// places entries at bytes 4 and 15 and requires at least 28 bytes.
			int count = data[3];

			// validate how long the data is
			if (data.Length < (6 + (count * RADIO_ITEM_LENGTH)))
				throw new ArgumentException("Data length less than expected minimum");

			for (int i = 0; i < count; i++)
			{
				byte[] address = new byte[MAC_LENGTH];
				Buffer.BlockCopy(data, 4 + (RADIO_ITEM_LENGTH * i), address, 0, MAC_LENGTH);
				string name = Encoding.ASCII.GetString(data, 4 + (RADIO_ITEM_LENGTH * i) + MAC_LENGTH, RADIO_NAME_LENGTH);

				var radio = new RadioItem(address, name);
				// Duplicates, within one reply or across replies, are ignored. OnDiscoveredRadio
				// fires only for addresses not yet in the dictionary.
				if (!this.DiscoveredItems.ContainsKey(radio.Address))
				{
					this.DiscoveredItems.Add(radio.Address, radio);

					this.OnDiscoveredRadio(this, new DiscoveredRadioEventArgs(radio));
				}
			}
		}

		/// <summary>
		/// Layout: bytes 3-5 local address, 6-25 ASCII version (20 bytes, padding kept), 26-27
		/// temperature, 28-29 voltage. The 32-byte minimum covers all of these.
		/// </summary>
		private void ReadStatus(byte[] data)
		{
			if (data.Length < MIN_STATUS_LENGTH)
				throw new ArgumentException("Data length less than expected minimum");

			// lower the busy flag
			this.IsBusy = false;

			byte[] mac = new byte[MAC_LENGTH];
			Buffer.BlockCopy(data, LOCALMAC_INDEX, mac, 0, MAC_LENGTH);
            this.LocalMACRaw = new MAC(mac);

			this.Version = Encoding.ASCII.GetString(data, VERSION_INDEX, VERSION_LENGTH);

			this.Temperature = BitConverter.ToInt16(data, TEMPERATURE_INDEX);
			// The raw value is in thousandths of a volt, e.g. 3300 gives 3.3. BitConverter reads
			// both 16-bit fields in host byte order.
			this.Voltage = ((float)BitConverter.ToInt16(data, VOLTAGE_INDEX)) / 1000;

			// Runs last so the acknowledgement and the resulting connection status follow a fully
			// decoded status.
			this.ConnectionAcknowledged();
		}

		/// <summary>
		/// Create PingResponseEventArgs from an array of bytes.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public PongEventArgs PingResponseFromBytes(byte[] message)
		{
			if (message.Length < 10)
				throw new ArgumentException("Ping response shorter than expected.");

			// Byte 2 is the success flag and byte 3 the metric flag; any nonzero value counts as
			// true. Bytes 4-7 are the sent, received, local transmit and remote receive values.
			bool wasPongSuccessful = ((message[2] == 0) ? false : true);
			byte dataSent = message[4];
			byte dataReceived = message[5];
			int localTx = message[6];
			int remoteRx = message[7];

			bool usedMetric = ((message[3] == 0) ? false : true);

			var results = new PongEventArgs(
				wasPongSuccessful,
				dataSent,
				dataReceived,
				localTx,
				remoteRx,
				usedMetric
			);

			return results;
		}
	}
}
