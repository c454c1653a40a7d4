/*
 * Holds a firmware settings table as a Protocol Buffers message and moves it between three forms:
 * binary wire data, a line-based text format, and a readable summary. The binary side reads and
 * writes header comment strings (field 1) and a map from command number to BCSettingValue (field
 * 2), and keeps unrecognised fields. ParseFromText clears the object, creates a zero-filled value
 * for every command in the given BC2SoftwareArch, then applies each text line and collects
 * per-line messages instead of stopping at the first problem. ToText and Summarize walk the same
 * architecture and map to produce text, writing only non-volatile values.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Norvator.Common.Firmware {

  #region Messages
  /// <summary>
  /// The rest of the program reaches this message type through Parser, Descriptor and the text
  /// methods below. Text parsing needs a BC2SoftwareArch, because that architecture decides which
  /// command numbers exist and how many elements each one holds.
  /// </summary>
  public sealed class BCSettings : pb::IMessage<BCSettings>
      , pb::IBufferMessage {
    /// <summary>
    /// One shared parser for every caller; its factory builds an empty instance to fill from input.
    /// </summary>
    private static readonly pb::MessageParser<BCSettings> _parser = new pb::MessageParser<BCSettings>(() => new BCSettings());
    /// <summary>
    /// Stays null until wire data holds a tag this type does not handle; a null here is treated as
    /// "no unknown fields" by hashing, sizing and writing.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<BCSettings> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 selects the second message type declared in the generated reflection class.
      get { return global::Norvator.Common.Firmware.BCSettingsReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BCSettings() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BCSettings(BCSettings other) : this() {
      // Clones both collections and the unknown fields, so later edits to the copy do not change
      // the source collections.
      headerComments_ = other.headerComments_.Clone();
      values_ = other.values_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BCSettings Clone() {
      return new BCSettings(this);
    }

    /// <summary>Field number for the "header_comments" field.</summary>
    public const int HeaderCommentsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is (field 1 &lt;&lt; 3) | wire type 2, which is the length-delimited string encoding.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_headerComments_codec
        = pb::FieldCodec.ForString(10);
    private readonly pbc::RepeatedField<string> headerComments_ = new pbc::RepeatedField<string>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<string> HeaderComments {
      get { return headerComments_; }
    }

    /// <summary>Field number for the "values" field.</summary>
    public const int ValuesFieldNumber = 2;
    /// <summary>
    /// Each map entry is written as a nested message: the key uses tag 8 (field 1, varint), the
    /// value uses tag 18 (field 2, length-delimited), and the whole entry uses outer tag 18 (field
    /// 2).
    /// </summary>
    private static readonly pbc::MapField<int, global::Norvator.Common.Firmware.BCSettingValue>.Codec _map_values_codec
        = new pbc::MapField<int, global::Norvator.Common.Firmware.BCSettingValue>.Codec(pb::FieldCodec.ForInt32(8, 0), pb::FieldCodec.ForMessage(18, global::Norvator.Common.Firmware.BCSettingValue.Parser), 18);
    /// <summary>
    /// Keys are command numbers. ParseFromText fills this map with one entry for every command in
    /// the architecture before it reads any text.
    /// </summary>
    private readonly pbc::MapField<int, global::Norvator.Common.Firmware.BCSettingValue> values_ = new pbc::MapField<int, global::Norvator.Common.Firmware.BCSettingValue>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::MapField<int, global::Norvator.Common.Firmware.BCSettingValue> Values {
      get { return values_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as BCSettings);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(BCSettings other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the repeated field and the map by their contents, not by reference. Two objects
      // with the same values in the same order are equal.
      if(!headerComments_.Equals(other.headerComments_)) return false;
      if (!Values.Equals(other.Values)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // XOR-combines the hashes of the parts, so equal objects under Equals above always give the
      // same hash.
      int hash = 1;
      hash ^= headerComments_.GetHashCode();
      hash ^= Values.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands off to the buffer-based InternalWriteTo below through the IBufferMessage path.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes field 1 and then field 2, which is ascending field order. Unknown fields go last,
      // so a parse followed by a write keeps them.
      headerComments_.WriteTo(ref output, _repeated_headerComments_codec);
      values_.WriteTo(ref output, _map_values_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += headerComments_.CalculateSize(_repeated_headerComments_codec);
      size += values_.CalculateSize(_map_values_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(BCSettings other) {
      // A null source leaves this object unchanged.
      if (other == null) {
        return;
      }
      // Merging appends header comments, so merging two objects with the same comments gives
      // duplicated lines.
      headerComments_.Add(other.headerComments_);
      values_.Add(other.values_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // Reads until the input ends. Tags reach InternalMergeFrom at the end of the class.
      input.ReadRawMessage(this);
    }
    
    /// <summary>
    /// Formats all non-volatile values as text; this text can be parsed with ParseFromText to recreate an identical BCSettings object.
    /// </summary>
    public void ToText(System.Text.StringBuilder sb, Parsers.BC2SoftwareArch settingArch) {
      // Every header comment goes out with the "0 " prefix. ParseFromText reads such lines back as
      // comments, so the header round-trips.
      sb.AppendLine();
      foreach (string s in HeaderComments) {
        sb.AppendLine(comment(s));
      }
      // The architecture's struct order, not map order, sets the output order, so the same
      // settings always give the same text.
      foreach (Parsers.BC2Struct topStruct in settingArch.Structs) {
        StructToText(sb, topStruct);
      }

      sb.AppendLine();
      sb.AppendLine();
    }
    /// <summary>
    /// Writes a struct's child structs (depth first) before its own fields. It adds one blank line
    /// before the first non-volatile field the struct actually writes, so a struct with nothing to
    /// write adds no blank line.
    /// </summary>
    private void StructToText(System.Text.StringBuilder sb, Parsers.BC2Struct s) {
      bool firstFieldEncountered = true;
      // Recursion goes through every level of nesting before this struct's own fields.
      foreach (Parsers.BC2Struct child in s.Children) {
        StructToText(sb, child);
      }
      foreach (Parsers.BC2Field f in s.Fields) {
        BCSettingValue v;
        // Fields whose command number has no entry in Values are skipped without a message.
        if (Values.TryGetValue(f.CommandNumber, out v)) {
          if (v.IsNonVolatile) {
            // The flag is local to each call, so each struct gets its own separating blank line.
            if (firstFieldEncountered) {
              firstFieldEncountered = false;
              sb.AppendLine();
            }
            sb.AppendLine(text(v));
          }
        }
      }
    }
    /// <summary>
    /// Each line's layout comes from BCSettingValue.FormattedForCLI. That layout must be something
    /// ParseFromText accepts for the round trip in ToText to hold.
    /// </summary>
    private string text(BCSettingValue value) {
      return value.FormattedForCLI();
    }
    /// <summary>
    /// The "0 " prefix is the comment marker that ParseFromText tests for.
    /// </summary>
    private string comment(string s) {
      return $"0 {s}";
    }
    /// <summary>
    /// Same marker with the text in double quotes. The quotes are kept when the line is read back
    /// as a header comment.
    /// </summary>
    private string commentQuote(string s) {
      return $"0 \"{s}\"";
    }
    /// <summary>
    /// A run of array elements that share one summary text. beginIndex and endIndex are zero-based
    /// and inclusive, so a single element has them equal.
    /// </summary>
    private class SummaryItem {
      internal int beginIndex;
      internal int endIndex;
      internal string value;
      internal SummaryItem(int beginIndex, int endIndex, string value) {
        this.beginIndex = beginIndex;
        this.endIndex = endIndex;
        this.value = value;
      }
    }

    /// <summary>
    /// Both gives hexadecimal and decimal together. Each of the other two gives one base.
    /// </summary>
    public enum SummaryBase {
      Both,
      Decimal,
      Hexadecimal
    }
    /// <summary>
    /// The order matters: Summarize compares these with &lt; and &gt;=. MildlyBrief and above merge
    /// equal neighbouring elements, and SuperBrief also leaves out empty values.
    /// </summary>
    public enum SummaryBrevity {
      None,
      MildlyBrief,
      SuperBrief
    }
    /// <summary>
    /// Builds a summary of the non-volatile values whose formatted name starts with subset; an
    /// empty subset matches every name. A single-element value takes one line "name (number)
    /// [type]: value". An array takes a header line and then one indented line per element or per
    /// range of elements.
    /// </summary>
    public string Summarize(string subset, Parsers.BC2SoftwareArch settingArch, SummaryBrevity brevity, SummaryBase commandBase, bool includeTypeInfo) {
      bool hexCommand = commandBase == SummaryBase.Both || commandBase == SummaryBase.Hexadecimal;
      bool decCommand = commandBase == SummaryBase.Both || commandBase == SummaryBase.Decimal;
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      // The longest name is measured over all non-volatile values, not only the chosen subset.
      // This keeps the padding of referenced command names the same from one subset to another.
      int longestNameLength = 0;
      foreach (var kv in Values) {
        if (kv.Value.IsNonVolatile) {
          string name = kv.Value.TypeInfo.FormattedName;
          if (name.Length > longestNameLength) {
            longestNameLength = name.Length;
          }
        }
      }
      foreach (var kv in Values) {
        if (kv.Value.IsNonVolatile) {
          string name = kv.Value.TypeInfo.FormattedName;
          // The subset "data" also takes names starting with "packet.".
          if (name.StartsWith(subset) || ((subset == "data") && name.StartsWith("packet."))) {
            string commandNumberDec = $"{kv.Value.TypeInfo.FormattedCommandNumberBase(hexCommand, decCommand, false)}";
            string varLength = "";
            if (kv.Value.TypeInfo.Count > 1) {
              varLength = $" x{kv.Value.TypeInfo.Count}";
            }
            string typeName = $" [{kv.Value.TypeInfo.Type.FormattedTypeName}]{varLength}";
            if (!includeTypeInfo) {
              typeName = string.Empty;
            }
            // At SuperBrief a value whose IsEmpty is true is left out completely, header line
            // included.
            if ((brevity < SummaryBrevity.SuperBrief) || !kv.Value.IsEmpty()) {
              // Only scalars put the value on the header line. Arrays list their elements
              // underneath.
              if (kv.Value.TypeInfo.Count == 1) {
                string value = SummarizeValue(kv.Value, 0, settingArch, brevity, commandBase, longestNameLength);
                sb.AppendLine($"{name} ({commandNumberDec}){typeName}: {value}");
              } else {
                sb.AppendLine($"{name} ({commandNumberDec}){typeName}");
                List<SummaryItem> valueRanges = new List<SummaryItem>();
                for (int u = 0; u < kv.Value.TypeInfo.Count; u++) {
                  string value = SummarizeValue(kv.Value, u, settingArch, brevity, commandBase, longestNameLength);
                  valueRanges.Add(new SummaryItem(u, u, value));
                }
                // Merges neighbours with identical text into one range. For example, texts [5, 5,
                // 5, 7] become items (0-2, "5") and (3-3, "7").
                if (brevity >= SummaryBrevity.MildlyBrief) {
                  // u moves forward only when there is no merge. After a removal, the same item is
                  // compared with its new neighbour, so runs of any length collapse into one item.
                  for (int u = 0; u < valueRanges.Count - 1;) {
                    SummaryItem r = valueRanges[u];
                    SummaryItem rNext = valueRanges[u + 1];
                    if (r.value == rNext.value) {
                      r.endIndex = rNext.endIndex;
                      valueRanges.RemoveAt(u+1);
                    } else {
                      u++;
                    }
                  }
                }
                for (int u = 0; u < valueRanges.Count; u++) {
                  // Indices are shown one-based and the range is right-aligned to four characters.
                  // Item (0-2) prints "   1-3: " and a single index 3 prints "   4: ".
                  string range = $"{(valueRanges[u].beginIndex + 1) + "-" + (valueRanges[u].endIndex + 1),4}: ";
                  if (valueRanges[u].beginIndex == valueRanges[u].endIndex) {
                    range = $"{valueRanges[u].beginIndex + 1,4}: ";
                  }
                  if (kv.Value.TypeInfo.Count <= 1) {
                    range = "      ";
                  }
                  sb.AppendLine($"  {range}{valueRanges[u].value}");
                }
              }
            }
          }
        }
      }
      return sb.ToString();
    }
    /// <summary>
    /// Turns one element of a value into display text. An element holding a command number, sensor
    /// formula or output id is shown as the architecture's name for it, padded to
    /// commandNamePadding, with its number in brackets. A number the architecture does not know is
    /// shown on its own. Other types are formatted by their firmware type name, and an unlisted
    /// type name gives an empty string.
    /// </summary>
    public string SummarizeValue(BCSettingValue value, int elementIndex, Parsers.BC2SoftwareArch settingArch, SummaryBrevity brevity, SummaryBase commandBase, int commandNamePadding) {
      string retVal = string.Empty;
      bool hexCommand = commandBase == SummaryBase.Both || commandBase == SummaryBase.Hexadecimal;
      bool decCommand = commandBase == SummaryBase.Both || commandBase == SummaryBase.Decimal;
      if (value.TypeInfo.IsCommandNumber) {
        // The element is read as a ushort and looked up in the architecture's command table. If
        // found it is shown by name, otherwise the plain number is shown.
        ushort cn = (ushort)value.GetElement(elementIndex, typeof(ushort), out _, out _);
        if (settingArch.Commands.TryGetValue(cn, out Firmware.Parsers.BC2Field field)) {
          retVal = $"{field.FormattedName.PadRight(commandNamePadding)}({field.FormattedCommandNumberBase(hexCommand, decCommand, true)})";
        } else {
          retVal = $"{cn}";
        }
      } else if (value.TypeInfo.IsSensorFormulae) {
        int n = (int)value.GetElement(elementIndex, typeof(int), out _, out _);
        if (settingArch.SensorFormulae.TryGetValue(n, out Parsers.BC2Enum sf)) {
          retVal = $"{sf.FormattedName.PadRight(commandNamePadding)}({sf.FormattedNumberBase(hexCommand, decCommand, true)})";
        } else {
          retVal = $"{n}";
        }
      } else if (value.TypeInfo.IsOutput) {
        int n = (int)value.GetElement(elementIndex, typeof(int), out _, out _);
        if (settingArch.OutputCommands.TryGetValue(n, out Parsers.BC2Enum sf)) {
          retVal = $"{sf.FormattedName.PadRight(commandNamePadding)}({sf.FormattedNumberBase(hexCommand, decCommand, true)})";
        } else {
          retVal = $"{n}";
        }
      } else if (value.TypeInfo.IsOutputConnection(out int connectedOutputType)) {
        int n = (int)value.GetElement(elementIndex, typeof(int), out _, out _);
        // The meaning of an output connection depends on another setting. At the same element
        // index, the value stored under connectedOutputType chooses which output command set is
        // used to name n.
        int commandSetBeingUsed = (int)Values[connectedOutputType].GetElement(elementIndex, typeof(int), out _, out _);
        if (settingArch.OutputCommandsFromContext(commandSetBeingUsed).TryGetValue(n, out Parsers.BC2Enum sfc)) {
          retVal = $"{sfc.FormattedName.PadRight(commandNamePadding)}({sfc.FormattedNumberBase(hexCommand, decCommand, true)})";
        } else {
          retVal = n.ToString();
        }
      } else {
        string typeName = value.TypeInfo.Type.Name;
        // The "_0off" types show zero as "Off". The four bool types show any nonzero value as the
        // true word and zero as the false word.
        switch (typeName) {
          case "type_bc2var_uint8":
          case "type_bc2var_uint16":
          case "type_bc2var_uint32":
          case "type_bc2var_uint64":
            retVal = ((ulong)value.GetElement(elementIndex, typeof(ulong), out _, out _)).ToString();
            break;
          case "type_bc2var_int8":
          case "type_bc2var_int16":
          case "type_bc2var_int32":
          case "type_bc2var_int64":
            retVal = ((long)value.GetElement(elementIndex, typeof(long), out _, out _)).ToString();
            break;
          case "type_bc2var_uint8_0off":
          case "type_bc2var_uint16_0off":
          case "type_bc2var_uint32_0off":
          case "type_bc2var_uint64_0off":
            // Unsigned types widen to ulong and signed types to long, so each width in a group
            // uses one read path.
            var uv = ((ulong)value.GetElement(elementIndex, typeof(ulong), out _, out _));
            if (uv == 0) {
              retVal = "Off";
            } else {
              retVal = uv.ToString();
            }
            break;
          case "type_bc2var_int8_0off":
          case "type_bc2var_int16_0off":
          case "type_bc2var_int32_0off":
          case "type_bc2var_int64_0off":
            var iv = ((long)value.GetElement(elementIndex, typeof(long), out _, out _));
            retVal = iv.ToString();
            if (iv == 0) {
              retVal = "Off";
            } else {
              retVal = iv.ToString();
            }
            break;
          // Any nonzero raw value counts as on, not just 1.
          case "type_bc2var_bool_on_off":
            retVal = ((ulong)value.GetElement(elementIndex, typeof(ulong), out _, out _) != 0) ? "On" : "Off";
            break;
          case "type_bc2var_bool_true_false":
            retVal = ((ulong)value.GetElement(elementIndex, typeof(ulong), out _, out _) != 0) ? "True" : "False";
            break;
          case "type_bc2var_bool_enabled_disabled":
            retVal = ((ulong)value.GetElement(elementIndex, typeof(ulong), out _, out _) != 0) ? "Enabled" : "Disabled";
            break;
          case "type_bc2var_bool_yes_no":
            retVal = ((ulong)value.GetElement(elementIndex, typeof(ulong), out _, out _) != 0) ? "Yes" : "No";
            break;
          default:
            break;
        }
      }
      return retVal;
    }
    /// <summary>
    /// Create an empty settings object populated with the specified settings architecture.
    /// </summary>
    public BCSettings(Parsers.BC2SoftwareArch settingArch) {
      // This constructor does not reuse the protobuf constructors. It parses a generated
      // header-only text, which fills Values with a zeroed entry for every command in the
      // architecture and stores the three quoted header lines as header comments.
      ParseFromText(EmptySettings(settingArch), settingArch);
    }
    /// <summary>
    /// Every line is a quoted "0 " comment, so parsing this text sets no values.
    /// </summary>
    private string EmptySettings(Parsers.BC2SoftwareArch settingArch) {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      sb.AppendLine(commentQuote("Generated with " + System.Windows.Forms.Application.ProductName + " " + System.Windows.Forms.Application.ProductVersion));
      sb.AppendLine(commentQuote("ECIOM: " + settingArch.VersionString + " " + settingArch.VersionDate));
      // The format argument is the constant 1, so this line always reads "Options - 0x1".
      sb.AppendLine(commentQuote(string.Format("Options - 0x{0}", 1)));
      return sb.ToString();
    }
    /// <summary>
    /// Returns true when the map is empty or when every entry reports IsEmpty itself.
    /// </summary>
    public bool IsEmpty() {
      foreach (var kv in Values) {
        if (!kv.Value.IsEmpty()) {
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// The query is lazy. It runs each time the result is enumerated, so it reflects the map at
    /// that moment.
    /// </summary>
    public IEnumerable<BCSettingValue> GetNonVolatileValues() {
      return Values.Values.Where(x => x.IsNonVolatile);
    }
    /// <summary>
    /// One diagnostic from ParseFromText. LineNumber is zero-based, and ToString adds one for
    /// display.
    /// </summary>
    public class ParseMessage {
      public Severity Severity { get; private set; }
      public int LineNumber { get; private set; }
      public string Message { get; set; }
      public ParseMessage(Severity severity, int lineNumber, string message, params object[] args) {
        LineNumber = lineNumber;
        // The message text is run through string.Format with args, so placeholders such as {0} are
        // filled from args.
        Message = string.Format(message, args);
        this.Severity = severity;
      }
      public override string ToString() {
        return $"{Severity} Line {LineNumber+1}: {Message}";
      }
    }
    public enum Severity {
      Error,
      Warning,
      Info
    }
    /// <summary>
    /// Replaces all contents from text. Each command in the architecture gets a zeroed value, then
    /// each non-blank line is either a "0 " header comment or a statement "command value" or
    /// "command startIndex value...". Problems become ParseMessage entries and parsing goes on, so
    /// the returned list is empty only when every line was accepted.
    /// </summary>
    public List<ParseMessage> ParseFromText(string text, Parsers.BC2SoftwareArch settingsArch) {
      List<ParseMessage> results = new List<ParseMessage>();
      // Clearing first makes the result depend only on this text and architecture, not on any
      // earlier contents.
      FlushExisting();
      // Each value's RawBytes holds Count × ElementSize zero bytes. For example, 4 elements of 2
      // bytes give 8 zero bytes. Commands the text never mentions therefore stay present with zero
      // contents.
      foreach (var setting in settingsArch.Commands) {
        BCSettingValue v = new BCSettingValue() {
          TypeInfo = new Parsers.BC2Field(setting.Value),
          RawBytes = pb::ByteString.CopyFrom(new byte[setting.Value.Count * setting.Value.ElementSize])
        };
        Values.Add(setting.Key, v);
      }
      int lineNumber = -1;
      // Lines are split on CRLF or LF, and Trim runs before any test. ToText writes with
      // AppendLine, so its output splits back into the same lines. Blank lines are skipped
      // without a message.
      foreach (var rawline in text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None)) {
        // The counter starts at -1 and goes up before each line, so the first line is 0. It counts
        // blank lines too, which keeps the reported numbers in step with the source text.
        lineNumber++;
        string line = rawline.Trim();
        if (!string.IsNullOrEmpty(line)) {
          // This test runs before any number parsing, so a line whose first word is exactly 0
          // followed by a space is always taken as a comment.
          if (line.StartsWith("0 ")) {
            this.HeaderComments.Add(line.Substring(2));
          } else {
            // Runs of spaces count as one separator. Tabs are not separators.
            string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2) {
              results.Add(new ParseMessage(Severity.Error, lineNumber, "Statement has less than two values; there should be at least two."));
            } else {
              // The command number may be decimal, or hexadecimal when the word contains an x. For
              // example, "0x0010" and "16" name the same command.
              if (parseNumber(words[0], out int commandNum)) {
                if (settingsArch.Commands.ContainsKey(commandNum)) {
                  var field = settingsArch.Commands[commandNum];
                  // For a scalar, words[1] is the value and any further words are ignored.
                  if (field.Count == 1) {
                    try {
                      ParseElementValue(commandNum, field.Type.BCLType, words[1], 0, lineNumber, results);
                    } catch (ArgumentOutOfRangeException e) {
                      results.Add(new ParseMessage(Severity.Error, lineNumber, e.Message));
                    }
                  } else if (field.Count > 1) {
                    // For an array, words[1] is a one-based start index from 1 to Count.
                    if (!parseNumber(words[1], out int arrayIndex) || arrayIndex <= 0 || arrayIndex > field.Count) {
                      results.Add(new ParseMessage(Severity.Error, lineNumber, $"Starting index number is out of range. This value has {field.Count} elements so the index can be 1-{field.Count}."));
                    } else {
                      // The rest of the words fill consecutive elements from the start index. With
                      // Count 8 and start 3, at most 6 values fit (8 - 3 + 1). For example, "0x20
                      // 3 10 20" sets zero-based elements 2 and 3.
                      int elementCount = words.Length - 2;
                      if (elementCount > field.Count - arrayIndex + 1) {
                        results.Add(new ParseMessage(Severity.Error, lineNumber, $"There are too many array elements. With a start index of {arrayIndex}, the max number of elements is {field.Count - arrayIndex + 1}."));
                      } else {
                        for (int u = 0; u < elementCount; u++) {
                          try {
                            // u + arrayIndex - 1 turns the one-based start into a zero-based
                            // element index. If one element fails, its error is recorded and the
                            // remaining elements are still tried.
                            ParseElementValue(commandNum, field.Type.BCLType, words[2 + u], u + arrayIndex - 1, lineNumber, results);
                          } catch (ArgumentOutOfRangeException e) {
                            results.Add(new ParseMessage(Severity.Error, lineNumber, e.Message));
                          }
                        }
                      }
                    }
                  } else {
                    // This branch is reached when the architecture gives the field a count below
                    // one.
                    results.Add(new ParseMessage(Severity.Error, lineNumber, $"Array variable count must be in the range of {1}-{field.Count}."));
                  }
                } else {
                  results.Add(new ParseMessage(Severity.Error, lineNumber, $"0x{commandNum:X4} / {commandNum} is an unknown command number."));
                }
              } else {
                results.Add(new ParseMessage(Severity.Error, lineNumber, "'{0}' is not a valid number.", words[0]));
              }
            }
          }
        }
      }
      // Values set before an error stay set, so the object can be partly filled even when errors
      // are returned.
      return results;
    }
    /// <summary>
    /// Leaves Values empty. The caller then rebuilds it from the architecture.
    /// </summary>
    private void FlushExisting() {
      this.HeaderComments.Clear();
      if (this.Values.Count > 0) {
        this.Values.Clear();
      }
    }
    /// <summary>
    /// Parses one word by the element's .NET type and stores it with SetElement, which range-checks
    /// it and gives the message text. Integer types up to 32 bits parse into long. The 64-bit types
    /// parse into decimal so the full ulong range fits. Half, float and double use their own
    /// parsers. For a type not listed here, nothing is stored and no message is added.
    /// </summary>
    private void ParseElementValue(int commandNumber, Type bclType, string text, int index, int lineNumber, List<ParseMessage> results) {
      if (bclType == typeof(byte)) {
        if (parseNumber(text, out long result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.Name));
        }
      }
      if (bclType == typeof(sbyte)) {
        if (parseNumber(text, out long result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.Name));
        }
      } else if (bclType == typeof(UInt16)) {
        if (parseNumber(text, out long result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.ToString()));
        }
      } else if (bclType == typeof(Int16)) {
        if (parseNumber(text, out long result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.ToString()));
        }
      } else if (bclType == typeof(UInt64)) {
        // Decimal holds every UInt64 and Int64 value exactly, which long cannot do for the top
        // half of the ulong range.
        if (parseNumber(text, out decimal result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.ToString()));
        }
      } else if (bclType == typeof(Int64)) {
        if (parseNumber(text, out decimal result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.ToString()));
        }
      } else if (bclType == typeof(UInt32)) {
        if (parseNumber(text, out long result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.ToString()));
        }
      } else if (bclType == typeof(Int32)) {
        if (parseNumber(text, out long result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.ToString()));
        }
      } else if (bclType == typeof(System.Half)) {
        // Floating-point words are read in invariant culture, so the decimal separator is always
        // '.' and hexadecimal is not accepted.
        if (parseNumber(text, out System.Half result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.ToString()));
        }
      } else if (bclType == typeof(float)) {
        if (parseNumber(text, out float result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.ToString()));
        }
      } else if (bclType == typeof(double)) {
        if (parseNumber(text, out double result)) {
          if (!this.Values[commandNumber].SetElement(index, result, out string msg)) {
            results.Add(new ParseMessage(Severity.Error, lineNumber, msg));
          }
        } else {
          results.Add(new ParseMessage(Severity.Error, lineNumber, "Unable to parse value '{0}', expected a {1}.", text, bclType.ToString()));
        }
      }
    }
    /// <summary>
    /// Each integer overload switches to base 16 if the word contains x or X anywhere. Convert with
    /// base 16 accepts an optional 0x prefix and reads the digits as two's complement, so
    /// "0xFFFFFFFF" gives -1 here. A conversion exception gives false.
    /// </summary>
    private bool parseNumber(string v, out int result) {
      result = 0;
      if (v == null) {
        return false;
      }
      if (v.Contains("x") || v.Contains("X")) {
        try {
          result = Convert.ToInt32(v, 16);
          return true;
        } catch {
          return false;
        }
      }
      // The decimal path accepts an optional sign in invariant culture and rejects thousands
      // separators and decimal points.
      return int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result);
    }
    private bool parseNumber(string v, out ushort result) {
      result = 0;
      if (v == null) {
        return false;
      }
      if (v.Contains("x") || v.Contains("X")) {
        try {
          result = Convert.ToUInt16(v, 16);
          return true;
        } catch {
          return false;
        }
      }
      return ushort.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result);
    }
    private bool parseNumber(string v, out short result) {
      result = 0;
      if (v == null) {
        return false;
      }
      if (v.Contains("x") || v.Contains("X")) {
        try {
          result = Convert.ToInt16(v, 16);
          return true;
        } catch {
          return false;
        }
      }
      return short.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result);
    }
    private bool parseNumber(string v, out long result) {
      result = 0;
      if (v == null) {
        return false;
      }
      if (v.Contains("x") || v.Contains("X")) {
        try {
          result = Convert.ToInt64(v, 16);
          return true;
        } catch {
          return false;
        }
      }
      return long.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result);
    }
    private bool parseNumber(string v, out ulong result) {
      result = 0;
      if (v == null) {
        return false;
      }
      if (v.Contains("x") || v.Contains("X")) {
        try {
          result = Convert.ToUInt64(v, 16);
          return true;
        } catch {
          return false;
        }
      }
      return ulong.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result);
    }
    private bool parseNumber(string v, out uint result) {
      result = 0;
      if (v == null) {
        return false;
      }
      if (v.Contains("x") || v.Contains("X")) {
        try {
          result = Convert.ToUInt32(v, 16);
          return true;
        } catch {
          return false;
        }
      }
      return uint.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result);
    }
    /// <summary>
    /// NumberStyles.Float allows a sign, a decimal point and an exponent, for example "1.5e-3".
    /// </summary>
    private bool parseNumber(string v, out System.Half result) {
      result = (Half)0;
      if (v == null) {
        return false;
      }
      return System.Half.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
    }
    private bool parseNumber(string v, out float result) {
      result = 0;
      if (v == null) {
        return false;
      }
      return float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
    }
    private bool parseNumber(string v, out double result) {
      result = 0;
      if (v == null) {
        return false;
      }
      return double.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
    }
    /// <summary>
    /// Used for the 64-bit types. Hexadecimal text is read as an unsigned 64-bit number, so
    /// "0xFFFFFFFFFFFFFFFF" gives 18446744073709551615, not -1.
    /// </summary>
    private bool parseNumber(string v, out decimal result) {
      result = 0;
      if (v == null) {
        return false;
      }
      if (v.Contains("x") || v.Contains("X")) {
        try {
          // A hex word longer than 16 digits, or one with a character that is not a hex digit,
          // makes Convert throw, and that gives false.
          result = Convert.ToUInt64(v, 16);
          return true;
        } catch {
          return false;
        }
      }
      return decimal.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
    }



    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Tag 0 marks the end of input. Tags not handled below are kept in _unknownFields so that
      // writing the message out again keeps them.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Each tag-10 record adds one header comment string. Parsing into an object that already
          // has comments adds to them.
          case 10: {
            headerComments_.AddEntriesFrom(ref input, _repeated_headerComments_codec);
            break;
          }
          // Each tag-18 record is one map entry, with a command number key and a BCSettingValue
          // message value.
          case 18: {
            values_.AddEntriesFrom(ref input, _map_values_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
