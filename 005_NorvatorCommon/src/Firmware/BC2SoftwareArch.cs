/*
 * Describes a firmware's software architecture as a protobuf message: version strings, a protocol
 * number, type and struct lists, and named enum sets. It adds lookup and autocomplete helpers
 * built on that data. Parsing goes through the generated parser into InternalMergeFrom, which
 * fills fields by wire tag, and InternalWriteTo and CalculateSize mirror that path for output.
 * After parsing, Init must run once to fill the Commands, SensorFormulae and OutputCommands
 * dictionaries from Structs and Enums. The command, formula and output lookups in the Suggest and
 * TryGetValue methods read those dictionaries, picking one by the kind of field passed in.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Norvator.Common.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Norvator.Common.Firmware {
	public sealed class BC2SoftwareArch : IMessage<BC2SoftwareArch>, IMessage, IEquatable<BC2SoftwareArch>, IDeepCloneable<BC2SoftwareArch>, IBufferMessage
	{

		/// <summary>
		/// Shared parser whose factory creates an empty message for ParseFrom to fill.
		/// </summary>
		static readonly MessageParser<BC2SoftwareArch> _parser = new MessageParser<BC2SoftwareArch>(() => new BC2SoftwareArch());

		/// <summary>
		/// Holds fields whose tags InternalMergeFrom does not recognise, so they are written back
		/// out, counted in the size, compared and hashed; it stays null until such a field is read
		/// or merged.
		/// </summary>
		private UnknownFieldSet _unknownFields;

		[DebuggerNonUserCode]
		public static MessageParser<BC2SoftwareArch> Parser { get { return _parser; } }

		[DebuggerNonUserCode]
		public static MessageDescriptor Descriptor {
			// The descriptor is the message type at index 5 of the reflection file descriptor.
			get { return BCSoftwareArchReflection.Descriptor.MessageTypes[5]; }
		}

		[DebuggerNonUserCode]
		MessageDescriptor IMessage.Descriptor {
			get { return Descriptor; }
		}

		/// <summary>
		/// Set on each field by GetFieldType from its command-name prefix; Unknown is 0xFF so it
		/// sorts after the four known kinds in BC2FieldSort.
		/// </summary>
		public enum FieldType : byte {
			Value = 0, Parameter, Setting, Command, Unknown = 0xFF
		}

		/// <summary>Field number for the "versionString" field.</summary>
		public const int VersionStringFieldNumber = 1;
		/// <summary>
		/// Proto3 scalars default to an empty string or zero, and those defaults are never written,
		/// counted or merged.
		/// </summary>
		private string versionString_ = "";

		/// <summary>Field number for the "versionDate" field.</summary>
		public const int VersionDateFieldNumber = 2;
		private string versionDate_ = "";

		/// <summary>Field number for the "versionProtocol" field.</summary>
		public const int VersionProtocolFieldNumber = 3;
		private int versionProtocol_;

		/// <summary>Field number for the "types" field.</summary>
		public const int Types_FieldNumber = 4;
		/// <summary>
		/// Tag 34 is field 4 with wire type 2 (4 &lt;&lt; 3 | 2), the length-delimited form each
		/// BC2Type element is written and read with.
		/// </summary>
		static readonly FieldCodec<BC2Type> _repeated_types_codec
			= FieldCodec.ForMessage(34, BC2Type.Parser);
		private readonly RepeatedField<BC2Type> types_ = new RepeatedField<BC2Type>();

		/// <summary>Field number for the "structs" field.</summary>
		public const int StructsFieldNumber = 5;
		/// <summary>
		/// Tag 42 is 5 &lt;&lt; 3 | 2, used for each BC2Struct element.
		/// </summary>
		private static readonly FieldCodec<BC2Struct> _repeated_structs_codec
			= FieldCodec.ForMessage(42, BC2Struct.Parser);
		private readonly RepeatedField<BC2Struct> structs_ = new RepeatedField<BC2Struct>();

		/// <summary>Field number for the "enums" field.</summary>
		public const int EnumsFieldNumber = 6;
		/// <summary>
		/// Each map entry is written under tag 50 (6 &lt;&lt; 3 | 2) as a nested message whose key
		/// uses tag 10 and whose value uses tag 18.
		/// </summary>
		private static readonly MapField<string, BC2EnumSet>.Codec _map_enums_codec
			= new MapField<string, BC2EnumSet>.Codec(FieldCodec.ForString(10, ""), FieldCodec.ForMessage(18, BC2EnumSet.Parser), 50);
		private readonly MapField<string, BC2EnumSet> enums_ = new MapField<string, BC2EnumSet>();

		[DebuggerNonUserCode]
		public BC2SoftwareArch() {
		}

		/// <summary>
		/// Clones the repeated fields, the map and the unknown fields rather than sharing them.
		/// Commands, OutputCommands and SensorFormulae are not copied, so a copy starts with empty
		/// lookups until Init is called on it.
		/// </summary>
		[DebuggerNonUserCode]
		public BC2SoftwareArch(BC2SoftwareArch other) : this() {
			versionString_ = other.versionString_;
			versionDate_ = other.versionDate_;
			versionProtocol_ = other.versionProtocol_;
			types_ = other.types_.Clone();
			structs_ = other.structs_.Clone();
			enums_ = other.enums_.Clone();
			_unknownFields = UnknownFieldSet.Clone(other._unknownFields);
		}

		[DebuggerNonUserCode]
		public BC2SoftwareArch Clone() {
			return new BC2SoftwareArch(this);
		}

		[DebuggerNonUserCode]
		public string VersionString {
			get { return versionString_; }
			set { versionString_ = ProtoPreconditions.CheckNotNull(value, "value"); }
		}

		[DebuggerNonUserCode]
		public string VersionDate {
			get { return versionDate_; }
			set { versionDate_ = ProtoPreconditions.CheckNotNull(value, "value"); }
		}

		[DebuggerNonUserCode]
		public int VersionProtocol {
			get { return versionProtocol_; }
			set { versionProtocol_ = value; }
		}

		[DebuggerNonUserCode]
		public RepeatedField<BC2Type> Types_ {
			get { return types_; }
		}

		[DebuggerNonUserCode]
		public RepeatedField<BC2Struct> Structs {
			get { return structs_; }
		}

		[DebuggerNonUserCode]
		public MapField<string, BC2EnumSet> Enums {
			get { return enums_; }
		}

		[DebuggerNonUserCode]
		public override bool Equals(object other) {
			return Equals(other as BC2SoftwareArch);
		}

		[DebuggerNonUserCode]
		public bool Equals(BC2SoftwareArch other) {
			if (ReferenceEquals(other, null)) {
				return false;
			}
			if (ReferenceEquals(other, this)) {
				return true;
			}
			if (VersionString != other.VersionString) return false;
			if (VersionDate != other.VersionDate) return false;
			if (VersionProtocol != other.VersionProtocol) return false;
			if (!types_.Equals(other.types_)) return false;
			if (!structs_.Equals(other.structs_)) return false;
			if (!Enums.Equals(other.Enums)) return false;
			return Equals(_unknownFields, other._unknownFields);
		}

		[DebuggerNonUserCode]
		public override int GetHashCode() {
			// XORs each non-default field's hash into a seed of 1, so an empty string or a zero
			// protocol leaves the hash unchanged, matching how those values are skipped when
			// serialised.
			int hash = 1;
			if (VersionString.Length != 0) hash ^= VersionString.GetHashCode();
			if (VersionDate.Length != 0) hash ^= VersionDate.GetHashCode();
			if (VersionProtocol != 0) hash ^= VersionProtocol.GetHashCode();
			hash ^= types_.GetHashCode();
			hash ^= structs_.GetHashCode();
			hash ^= Enums.GetHashCode();
			if (_unknownFields != null) {
				hash ^= _unknownFields.GetHashCode();
			}
			return hash;
		}

		[DebuggerNonUserCode]
		public override string ToString() {
			return JsonFormatter.ToDiagnosticString(this);
		}

		[DebuggerNonUserCode]
		public void WriteTo(CodedOutputStream output) {
			output.WriteRawMessage(this);
		}

		[DebuggerNonUserCode]
		void IBufferMessage.InternalWriteTo(ref WriteContext output) {
			// Tag 10 is field 1 with wire type 2 (string), tag 18 is field 2 as a string, and tag
			// 24 is field 3 with wire type 0 (varint).
			if (VersionString.Length != 0) {
				output.WriteRawTag(10);
				output.WriteString(VersionString);
			}
			if (VersionDate.Length != 0) {
				output.WriteRawTag(18);
				output.WriteString(VersionDate);
			}
			if (VersionProtocol != 0) {
				output.WriteRawTag(24);
				output.WriteInt32(VersionProtocol);
			}
			// Empty collections write nothing, so a message with all defaults and no unknown
			// fields serialises to zero bytes.
			types_.WriteTo(ref output, _repeated_types_codec);
			structs_.WriteTo(ref output, _repeated_structs_codec);
			enums_.WriteTo(ref output, _map_enums_codec);
			if (_unknownFields != null) {
				_unknownFields.WriteTo(ref output);
			}
		}

		[DebuggerNonUserCode]
		public int CalculateSize() {
			int size = 0;
			if (VersionString.Length != 0) {
				// The 1 counts the tag byte: tags 10, 18 and 24 are below 128, so each fits in one
				// varint byte, while ComputeStringSize adds the length prefix and the UTF-8 bytes.
				size += 1 + CodedOutputStream.ComputeStringSize(VersionString);
			}
			if (VersionDate.Length != 0) {
				size += 1 + CodedOutputStream.ComputeStringSize(VersionDate);
			}
			if (VersionProtocol != 0) {
				size += 1 + CodedOutputStream.ComputeInt32Size(VersionProtocol);
			}
			size += types_.CalculateSize(_repeated_types_codec);
			size += structs_.CalculateSize(_repeated_structs_codec);
			size += enums_.CalculateSize(_map_enums_codec);
			if (_unknownFields != null) {
				size += _unknownFields.CalculateSize();
			}
			return size;
		}

		[DebuggerNonUserCode]
		public void MergeFrom(BC2SoftwareArch other) {
			if (other == null) {
				return;
			}
			if (other.VersionString.Length != 0) {
				VersionString = other.VersionString;
			}
			if (other.VersionDate.Length != 0) {
				VersionDate = other.VersionDate;
			}
			if (other.VersionProtocol != 0) {
				VersionProtocol = other.VersionProtocol;
			}
			types_.Add(other.types_);
			structs_.Add(other.structs_);
			enums_.Add(other.enums_);
			_unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
		}

		[DebuggerNonUserCode]
		public void MergeFrom(CodedInputStream input) {
			input.ReadRawMessage(this);
		}

		[DebuggerNonUserCode]
		void IBufferMessage.InternalMergeFrom(ref ParseContext input) {
			uint tag;
			// ReadTag returns 0 at end of input, which ends the loop. Fields may arrive in any
			// order, a repeated scalar tag overwrites the earlier value, and repeated and map tags
			// accumulate.
			while ((tag = input.ReadTag()) != 0) {
				switch (tag) {
					default:
						// Unrecognised tags are kept rather than dropped so that WriteTo emits
						// them again.
						_unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
						break;
					case 10:
						VersionString = input.ReadString();
						break;
					case 18:
						VersionDate = input.ReadString();
						break;
					case 24:
						VersionProtocol = input.ReadInt32();
						break;
					case 34:
						types_.AddEntriesFrom(ref input, _repeated_types_codec);
						break;
					case 42:
						structs_.AddEntriesFrom(ref input, _repeated_structs_codec);
						break;
					case 50:
						enums_.AddEntriesFrom(ref input, _map_enums_codec);
						break;
				}
			}
		}

		/// <summary>
		/// Init is not called here, so the lookup dictionaries stay empty until it is.
		/// </summary>
		public static BC2SoftwareArch Parse(byte[] data) {
			return Parser.ParseFrom(data);
		}

		public Dictionary<Int32, BC2Field> Commands {
			get { return commands; }
		}

		public Dictionary<Int32, BC2Enum> OutputCommands {
			get { return outputCommands; }
		}

		public Dictionary<Int32, BC2Enum> SensorFormulae {
			get { return sensorFormulae; }
		}

		/// <summary>
		/// Filled only by Init, mapping each command number to the first field found with that
		/// number.
		/// </summary>
		Dictionary<Int32, BC2Field> commands = new Dictionary<int, BC2Field>();
		/// <summary>
		/// Maps an output command number to its entry in the command-type enum set, limited to the
		/// five numbers listed in Init.
		/// </summary>
		Dictionary<Int32, BC2Enum> outputCommands = new Dictionary<int, BC2Enum>();
		/// <summary>
		/// Maps a formula value to its entry in the sensor formula enum set.
		/// </summary>
		Dictionary<Int32, BC2Enum> sensorFormulae = new Dictionary<int, BC2Enum>();

		/// <summary>
		/// Lists the command-type enum values in enum-set order, leaving out any whose Number is
		/// 0xFFFF.
		/// </summary>
		public IList<BC2Enum> CommandStrings() {
			var list = new List<BC2Enum>();
			var commandsEnum = Enums["enum bc2_cmd_type"];
			foreach (var value in commandsEnum.Values) {
				if (value.Number == 0xFFFF) continue;
				list.Add(value);
			}
			return list;
		}

		/// <summary>
		/// Must run after parsing and before the lookups. A second call throws from Dictionary.Add
		/// once the formula or output dictionaries hold entries, because only the commands
		/// dictionary checks for an existing key.
		/// </summary>
		public void Init() {
			// Sort out command flags for each Field
			foreach (var t in Structs) {
				traverseStruct(t);
			}

			// Sort out formulae
			if (Enums.ContainsKey("float sensor_formula")) {
				foreach (var formula in Enums["float sensor_formula"].Values) {
					sensorFormulae.Add(formula.Value, formula);
				}
			}

			// Sort out outputs
			if (Enums.ContainsKey("enum bc2_cmd_type")) {
				foreach (var f in Enums["enum bc2_cmd_type"].Values) {
					// Only these five command numbers count as output commands; each is also a
					// context that OutputCommandsFromContext maps to an output list.
					switch (f.Value) {
						case 0x0021: // bc2out_lcd
						case 0x0022: // bc2out_button
						case 0x1110: // bc2out_engine
						case 0x0D00: // bc2out_voutput
						case 0x0E00: // bc2out_woutput
							OutputCommands.Add(f.Value, f);
							break;
						default:
							continue;
					}
				}
			}
		}

		/// <summary>
		/// Visits nested structs before the struct's own fields, so when a command number appears
		/// more than once, the first field reached in this child-first order wins. Later duplicates
		/// are neither stored nor given a FieldType.
		/// </summary>
		private void traverseStruct(BC2Struct s) {
			foreach (var child in s.Children) {
				traverseStruct(child);
			}
			foreach (var f in s.Fields) {
				if (!commands.ContainsKey(f.CommandNumber)) {
					commands.Add(f.CommandNumber, f);
					f.FieldType = GetFieldType(f.CommandName);
				}
			}
		}

		/// <summary>
		/// Prefix tests are case-sensitive, so bc2par_x gives Parameter but BC2PAR_x gives Unknown.
		/// </summary>
		private FieldType GetFieldType(string commandName) {
            if (commandName.StartsWith("bc2val_")) {
				return FieldType.Value;
			}
			if (commandName.StartsWith("bc2par_")) {
				return FieldType.Parameter;
			}
			if (commandName.StartsWith("bc2set_")) {
				return FieldType.Setting;
			}
			if (commandName.StartsWith("bc2cmd_")) {
				return FieldType.Command;
			}
			return FieldType.Unknown;
		}

		/// <summary>
		/// Input starting with 0x is matched against each command number as four uppercase hex
		/// digits, all-digit input against its decimal form, and anything else by the field's
		/// PartialMatch. Hex matching compares prefixes of the zero-padded form: 0x1 matches 0x1110
		/// and 0x0021 matches 33, but 0x21 does not.
		/// </summary>
		public IEnumerable<IChoice> SuggestCommands(string text) {
			var matches = new List<IChoice>();
			string txt = (text ?? "").Trim();
			if (txt.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase)) {
				// Uppercasing turns the prefix into 0X and hex letters into capitals to match the
				// X4 format.
				txt = txt.ToUpper();
				// hex command number
				foreach (var kvp in Commands) {
					if (("0X" + kvp.Value.CommandNumber.ToString("X4")).StartsWith(txt)) {
						matches.Add(kvp.Value);
					}
				}
			} else if (txt.IsDigits()) {
				// decimal command number
				foreach (var kvp in Commands) {
					if (kvp.Value.CommandNumber.ToString().StartsWith(txt)) {
						matches.Add(kvp.Value);
					}
				}
			} else {
				// partial string match
				foreach (var kvp in Commands) {
					if (kvp.Value.PartialMatch(text)) {
						matches.Add(kvp.Value);
					}
				}
			}
			// Sort them by type
			matches.Sort(BC2FieldSort);
			return matches;
		}

		/// <summary>
		/// Orders by FieldType (Value, Parameter, Setting, Command, then Unknown), and within one
		/// type by FormattedFull text.
		/// </summary>
		int BC2FieldSort(IChoice x, IChoice y) {
			int cmp = x.FieldType.CompareTo(y.FieldType);
			if (cmp == 0) {
				return x.FormattedFull.CompareTo(y.FormattedFull);
			}
			return cmp;
		}

		/// <summary>
		/// Uses the same three matching modes as SuggestCommands over SensorFormulae, but keeps
		/// dictionary order instead of sorting.
		/// </summary>
		public IEnumerable<BC2Enum> SuggestSensorFormulae(string text) {
			var matches = new List<BC2Enum>();
			string txt = (text ?? "").Trim();
			if (txt.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase)) {
				txt = txt.ToUpper();
				// hex command number
				foreach (var kvp in SensorFormulae) {
					if (("0X" + kvp.Value.Value.ToString("X4")).StartsWith(txt)) {
						matches.Add(kvp.Value);
					}
				}
			} else if (txt.IsDigits()) {
				// decimal command number
				foreach (var kvp in SensorFormulae) {
					if (kvp.Value.Value.ToString().StartsWith(txt)) {
						matches.Add(kvp.Value);
					}
				}
			} else {
				// partial string match
				foreach (var kvp in SensorFormulae) {
					if (kvp.Value.PartialMatch(text)) {
						matches.Add(kvp.Value);
					}
				}
			}
			return matches;
		}

		/// <summary>
		/// Matches over the five output commands that Init collected, using the same hex, decimal
		/// and partial-name modes.
		/// </summary>
		public IEnumerable<BC2Enum> SuggestOutputs(string text) {
			var matches = new List<BC2Enum>();
			string txt = (text ?? "").Trim();
			if (txt.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase)) {
				txt = txt.ToUpper();
				// hex command number
				foreach (var kvp in OutputCommands) {
					if (("0X" + kvp.Value.Value.ToString("X4")).StartsWith(txt)) {
						matches.Add(kvp.Value);
					}
				}
			} else if (txt.IsDigits()) {
				// decimal command number
				foreach (var kvp in OutputCommands) {
					if (kvp.Value.Value.ToString().StartsWith(txt)) {
						matches.Add(kvp.Value);
					}
				}
			} else {
				// partial string match
				foreach (var kvp in OutputCommands) {
					if (kvp.Value.PartialMatch(text)) {
						matches.Add(kvp.Value);
					}
				}
			}
			return matches;
		}

		/// <summary>
		/// Matches over the output list chosen by context; an unrecognised context yields an empty
		/// dictionary and so no matches.
		/// </summary>
		public IEnumerable<BC2Enum> SuggestOutputs(int context, string text) {
			var matches = new List<BC2Enum>();
			string txt = (text ?? "").Trim();
			if (txt.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase)) {
				txt = txt.ToUpper();
				// hex command number
				foreach (var kvp in OutputCommandsFromContext(context)) {
					if (("0X" + kvp.Value.Value.ToString("X4")).StartsWith(txt)) {
						matches.Add(kvp.Value);
					}
				}
			} else if (txt.IsDigits()) {
				// decimal command number
				foreach (var kvp in OutputCommandsFromContext(context)) {
					if (kvp.Value.Value.ToString().StartsWith(txt)) {
						matches.Add(kvp.Value);
					}
				}
			} else {
				// partial string match
				foreach (var kvp in OutputCommandsFromContext(context)) {
					if (kvp.Value.PartialMatch(text)) {
						matches.Add(kvp.Value);
					}
				}
			}
			return matches;
		}

		/// <summary>
		/// Maps an output command number to the enum set of that output's targets. Each call builds
		/// a new dictionary, and the two voltage driver contexts share one set.
		/// </summary>
		public Dictionary<Int32, BC2Enum> OutputCommandsFromContext(int context) {
			switch (context) {
				case 33: // 0x0021, 'HMI' Display
					return EnumSetToDict(Enums["enum output_bc2out_lcd"]);

				case 34: // 0x0022, 'HMI/dash output
					return EnumSetToDict(Enums["enum output_bc2out_button"]);

				case 4368: // 0x1110, 'Engine' output
					return EnumSetToDict(Enums["enum engine_outputs_list"]);

				case 3328: // 0x0D00, 'Voltage' driver a
				case 3584: // 0x0E00, 'Voltage' driver b
					return EnumSetToDict(Enums["enum output_bc2out_voutput"]);

				default:
					return new Dictionary<Int32, BC2Enum>();
			}
		}

		/// <summary>
		/// Keys the dictionary by each entry's Value, so a repeated Value throws from Add.
		/// </summary>
		Dictionary<Int32, BC2Enum> EnumSetToDict(BC2EnumSet enumSet) {
			var dict = new Dictionary<Int32, BC2Enum>();
			foreach (var value in enumSet.Values) {
				dict.Add(value.Value, value);
			}
			return dict;
		}

		/// <summary>
		/// Checks the field's kind in this order and returns null, not an empty list, when it is
		/// none of the four. For an output connection, the context is the integer at the same
		/// elementIndex of the setting that cmdIndex names, so for example 4368 selects the engine
		/// output list.
		/// </summary>
		public IEnumerable<IChoice> Suggest(BCSettings settings, int elementIndex, BC2Field typeInfo, string text) {
			if (typeInfo.IsCommandNumber) {
				return SuggestCommands(text);
			} else if (typeInfo.IsSensorFormulae) {
				return SuggestSensorFormulae(text);
			} else if (typeInfo.IsOutput) {
				return SuggestOutputs(text);
			} else if (typeInfo.IsOutputConnection(out int cmdIndex)) {
				decimal _; // return value is ignored
				var context = (int) settings.Values[cmdIndex].GetElement(elementIndex, typeof(int), out _, out _);
				return SuggestOutputs(context, text);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Looks up the choice held by element i of value, checking kinds in the same order as
		/// Suggest. It returns false with a null result when the field matches no kind or the
		/// number is not in the chosen dictionary. The bounds that GetElement reports are not used.
		/// </summary>
		public bool TryGetValue(BCSettings settings, BC2Field typeInfo, BCSettingValue value, int i, out IChoice result) {
			decimal pmin, pmax;
			result = null;
			bool ret = false;
			if (typeInfo.IsCommandNumber) {
				BC2Field choice;
				ret = Commands.TryGetValue((int) value.GetElement(i, typeof(int), out pmin, out pmax), out choice);
				result = choice;
			} else if (typeInfo.IsSensorFormulae) {
				BC2Enum choice;
				ret = SensorFormulae.TryGetValue((int) value.GetElement(i, typeof(int), out pmax, out pmin), out choice);
				result = choice;
			} else if (typeInfo.IsOutput) {
				BC2Enum choice;
				ret = OutputCommands.TryGetValue((int) value.GetElement(i, typeof(int), out pmin, out pmax), out choice);
				result = choice;
			} else if (typeInfo.IsOutputConnection(out int cmdIndex)) {
				var context = (int) settings.Values[cmdIndex].GetElement(i, typeof(int), out pmax, out pmin);
				Int32 outputNumber = (int) value.GetElement(i, typeof(int), out pmin, out pmax);
				ret = OutputCommandsFromContext(context).TryGetValue(outputNumber, out var choice);
				result = choice;
			}
			return ret;
		}


	}
}
