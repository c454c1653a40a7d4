/*
 * Wraps one setting as a protobuf message: a raw byte buffer (field 1) and a BC2Field descriptor
 * (field 2) that gives the element type, element size, count, range and command identity. The
 * serialization members write, size and read those two fields by their wire tags. Bytes with
 * unknown tags are kept and written back. The added helpers read elements out of the buffer
 * (GetElement, GetElementString, ElementsToString, FormattedForCLI) and write them in
 * (SetElement). All of them dereference TypeInfo without a null check, so it must be set before
 * any of them is called.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using System;
using System.Text;
using System.Windows.Forms;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Norvator.Common.Firmware {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class BCSettingValue : pb::IMessage<BCSettingValue>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory builds a fresh empty instance for each parse; it is exposed
    /// through Parser.
    /// </summary>
    private static readonly pb::MessageParser<BCSettingValue> _parser = new pb::MessageParser<BCSettingValue>(() => new BCSettingValue());
    /// <summary>
    /// Holds fields read with tags this message does not handle, so a parse-and-write round trip
    /// keeps them; they also take part in equality, hashing and size.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<BCSettingValue> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is the first message type registered in BCSettingsReflection, so this index
      // must match the order of the declarations there.
      get { return global::Norvator.Common.Firmware.BCSettingsReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BCSettingValue() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BCSettingValue(BCSettingValue other) : this() {
      // ByteString is immutable, so sharing the buffer reference is enough. TypeInfo is cloned so
      // that changing the copy's descriptor leaves the source untouched.
      rawBytes_ = other.rawBytes_;
      typeInfo_ = other.typeInfo_ != null ? other.typeInfo_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BCSettingValue Clone() {
      return new BCSettingValue(this); 
    }

    /// <summary>Field number for the "raw_bytes" field.</summary>
    public const int RawBytesFieldNumber = 1;
    /// <summary>
    /// Starts empty rather than null; the setter throws on null through CheckNotNull, so RawBytes
    /// is never null.
    /// </summary>
    private pb::ByteString rawBytes_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pb::ByteString RawBytes {
      get { return rawBytes_; }
      set {
        rawBytes_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "type_info" field.</summary>
    public const int TypeInfoFieldNumber = 2;
    /// <summary>
    /// Null until set or parsed; MergeFrom and parsing create it on demand.
    /// </summary>
    private global::Norvator.Common.Firmware.BC2Field typeInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Norvator.Common.Firmware.BC2Field TypeInfo {
      get { return typeInfo_; }
      set {
        typeInfo_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as BCSettingValue);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(BCSettingValue other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString overloads != to compare contents, so two separate buffers holding the same
      // bytes count as equal.
      if (RawBytes != other.RawBytes) return false;
      if (!object.Equals(TypeInfo, other.TypeInfo)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // An empty buffer adds nothing to the hash, just as it is skipped on the wire.
      if (RawBytes.Length != 0) hash ^= RawBytes.GetHashCode();
      if (typeInfo_ != null) hash ^= TypeInfo.GetHashCode();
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
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 10 is field 1 shifted left by three with wire type 2 (length-delimited); an empty
      // buffer is the default value and is not written.
      if (RawBytes.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(RawBytes);
      }
      if (typeInfo_ != null) {
        // Tag 18 is field 2 with wire type 2; a null descriptor is left out entirely.
        output.WriteRawTag(18);
        output.WriteMessage(TypeInfo);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (RawBytes.Length != 0) {
        // One byte for the tag plus the length prefix and payload, which mirrors InternalWriteTo;
        // the two methods must stay in step.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(RawBytes);
      }
      if (typeInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TypeInfo);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(BCSettingValue other) {
      if (other == null) {
        return;
      }
      // A non-empty incoming buffer replaces this one outright. An incoming descriptor is merged
      // field by field into the existing one, which is created first if it is absent.
      if (other.RawBytes.Length != 0) {
        RawBytes = other.RawBytes;
      }
      if (other.typeInfo_ != null) {
        if (typeInfo_ == null) {
          TypeInfo = new global::Norvator.Common.Firmware.BC2Field();
        }
        TypeInfo.MergeFrom(other.TypeInfo);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If field 1 occurs more than once, the last occurrence wins; repeated occurrences of
            // field 2 are merged into the same descriptor instead.
            RawBytes = input.ReadBytes();
            break;
          }
          case 18: {
            if (typeInfo_ == null) {
              TypeInfo = new global::Norvator.Common.Firmware.BC2Field();
            }
            input.ReadMessage(TypeInfo);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Returns element index in its stored type when desiredType is null; otherwise it converts the
    /// element with Convert.ChangeType. Minimum and maximum always come from the descriptor,
    /// whatever the index. If the conversion overflows, a message box is shown and the result is
    /// the default of desiredType (0 for value types, null otherwise). For example, a stored byte
    /// 200 asked for as sbyte gives 0. Any other conversion exception reaches the caller.
    /// </summary>
    public object GetElement(int index, Type desiredType, out decimal minimum, out decimal maximum) {
      object result = GetElementInternal(index, out minimum, out maximum);
      Type elementType = result.GetType();

      if (desiredType == null) {
        // Just return it as it really is
        return result;
      }

      // We want to try to convert it to the type we want
      object converted = null;
      try {
        converted = Convert.ChangeType(result, desiredType);
      } catch (OverflowException e) {
        string msg = string.Format("Error converting value: {0}", e.Message);
        string caption = "Conversion Error";
        MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        if (desiredType.IsValueType) {
          converted = Activator.CreateInstance(desiredType);
        }
      }

      return converted;
    }
    /// <summary>
    /// The element type is chosen by the descriptor's BCLType. Single-byte types use index as the
    /// byte offset directly. Wider types start at index * ElementSize, so an Int32 with ElementSize
    /// 4 at index 2 reads bytes 8 to 11. BitConverter uses the machine's byte order. An index past
    /// the buffer makes the array access or BitConverter throw.
    /// </summary>
    private object GetElementInternal(int index, out decimal minimum, out decimal maximum) {
      byte[] rawBytes = this.RawBytes.ToByteArray();
      System.Type bclType = this.TypeInfo.Type.BCLType;

      object o = null;
      minimum = this.TypeInfo.Type.Minimum;
      maximum = this.TypeInfo.Type.Maximum;

      if (bclType == typeof(byte)) {
        o = rawBytes[index];
      } else if (bclType == typeof(sbyte)) {
        // Reinterprets the byte as two's complement in the default unchecked context, so 0xFF
        // becomes -1.
        o = (sbyte)rawBytes[index];
      } else if (bclType == typeof(UInt16)) {
        o = BitConverter.ToUInt16(rawBytes, index * this.TypeInfo.ElementSize);
      } else if (bclType == typeof(UInt32)) {
        o = BitConverter.ToUInt32(rawBytes, index * this.TypeInfo.ElementSize);
      } else if (bclType == typeof(UInt64)) {
        o = BitConverter.ToUInt64(rawBytes, index * this.TypeInfo.ElementSize);
      } else if (bclType == typeof(Int16)) {
        o = BitConverter.ToInt16(rawBytes, index * this.TypeInfo.ElementSize);
      } else if (bclType == typeof(Int32)) {
        o = BitConverter.ToInt32(rawBytes, index * this.TypeInfo.ElementSize);
      } else if (bclType == typeof(Int64)) {
        o = BitConverter.ToInt64(rawBytes, index * this.TypeInfo.ElementSize);
      } else if (bclType == typeof(Half)) {
        // Reads the 16 raw bits as a UInt16 and passes them to Half.ToHalf.
        o = Half.ToHalf(BitConverter.ToUInt16(rawBytes, index * this.TypeInfo.ElementSize));
      } else if (bclType == typeof(float)) {
        o = BitConverter.ToSingle(rawBytes, index * this.TypeInfo.ElementSize);
      } else if (bclType == typeof(double)) {
        o = BitConverter.ToDouble(rawBytes, index * this.TypeInfo.ElementSize);
      }

      return o;
    }
    /// <summary>
    /// Builds the command number followed by the values. With Count 1 it is "42 7"; otherwise a
    /// literal 1 goes before the space-separated values, so Count 3 holding 5, 6 and 7 gives "42 1
    /// 5 6 7".
    /// </summary>
    internal string FormattedForCLI() {
      var result = new StringBuilder();

      result.Append(this.TypeInfo.CommandNumber);
      if (this.TypeInfo.Count == 1) {
        result.Append(string.Format(" {0}", this.ElementsToString()));
      } else {
        result.Append(string.Format(" {0} {1}", 1, this.ElementsToString()));
      }
      return result.ToString();
    }
    /// <summary>
    /// True when every byte is zero, and also for a zero-length buffer.
    /// </summary>
    public bool IsEmpty() {
      foreach (byte b in this.RawBytes.Memory.ToArray()) {
        if (b != 0) {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Checks value against the descriptor's Minimum and Maximum, inclusive, after converting it to
    /// decimal. On failure it sets message and returns false, and RawBytes is not changed. On
    /// success the element is encoded into a copy of the buffer, at the same offsets
    /// GetElementInternal reads from.
    /// </summary>
    public bool SetElement(int index, object value, out string message) {
      message = "";
      byte[] rawBytes = this.RawBytes.ToByteArray();
      System.Type bclType = this.TypeInfo.Type.BCLType;

      decimal l = (decimal)Convert.ChangeType(value, typeof(decimal));
      if (l < this.TypeInfo.Type.Minimum || l > this.TypeInfo.Type.Maximum) {
          message = string.Format("{0} must be in the range of {1} to {2}. ", bclType.Name, this.TypeInfo.Type.Minimum, this.TypeInfo.Type.Maximum);
          return false;
      }

      if (bclType == typeof(byte)) {
        // The range check has already passed, so the byte conversion only fails if Minimum and
        // Maximum allow values outside byte.
        rawBytes[index] = (byte)Convert.ChangeType(value, this.TypeInfo.Type.BCLType);
      } else if (bclType == typeof(sbyte)) {
        // Stored as the two's complement bit pattern, so -1 is written as 0xFF.
        rawBytes[index] = unchecked((byte)(sbyte)Convert.ChangeType(value, this.TypeInfo.Type.BCLType));
      } else if (bclType == typeof(UInt16)) {
        byte[] b = BitConverter.GetBytes((UInt16)Convert.ChangeType(value, this.TypeInfo.Type.BCLType));
        // b.Length is the natural size of the type, whatever ElementSize is. Only the start offset
        // depends on ElementSize, so on a little-endian machine Int16 -2 at index 1 with
        // ElementSize 2 writes FE FF into bytes 2 and 3.
        Buffer.BlockCopy(b, 0, rawBytes, index * this.TypeInfo.ElementSize, b.Length);
      } else if (bclType == typeof(UInt32)) {
        byte[] b = BitConverter.GetBytes((UInt32)Convert.ChangeType(value, this.TypeInfo.Type.BCLType));
        Buffer.BlockCopy(b, 0, rawBytes, index * this.TypeInfo.ElementSize, b.Length);
      } else if (bclType == typeof(UInt64)) {
        byte[] b = BitConverter.GetBytes((UInt64)Convert.ChangeType(value, this.TypeInfo.Type.BCLType));
        Buffer.BlockCopy(b, 0, rawBytes, index * this.TypeInfo.ElementSize, b.Length);
      } else if (bclType == typeof(Int16)) {
        byte[] b = BitConverter.GetBytes((Int16)Convert.ChangeType(value, this.TypeInfo.Type.BCLType));
        Buffer.BlockCopy(b, 0, rawBytes, index * this.TypeInfo.ElementSize, b.Length);
      } else if (bclType == typeof(Int32)) {
        byte[] b = BitConverter.GetBytes((Int32)Convert.ChangeType(value, this.TypeInfo.Type.BCLType));
        Buffer.BlockCopy(b, 0, rawBytes, index * this.TypeInfo.ElementSize, b.Length);
      } else if (bclType == typeof(Int64)) {
        byte[] b = BitConverter.GetBytes((Int64)Convert.ChangeType(value, this.TypeInfo.Type.BCLType));
        Buffer.BlockCopy(b, 0, rawBytes, index * this.TypeInfo.ElementSize, b.Length);
      } else if (bclType == typeof(Half)) {
        // Writes the 16-bit Value of the converted Half through the UInt16 overload of GetBytes.
        byte[] b = BitConverter.GetBytes(((Half)Convert.ChangeType(value, this.TypeInfo.Type.BCLType)).Value);
        Buffer.BlockCopy(b, 0, rawBytes, index * this.TypeInfo.ElementSize, b.Length);
      } else if (bclType == typeof(float)) {
        byte[] b = BitConverter.GetBytes((float)Convert.ChangeType(value, this.TypeInfo.Type.BCLType));
        Buffer.BlockCopy(b, 0, rawBytes, index * this.TypeInfo.ElementSize, b.Length);
      } else if (bclType == typeof(double)) {
        byte[] b = BitConverter.GetBytes((double)Convert.ChangeType(value, this.TypeInfo.Type.BCLType));
        Buffer.BlockCopy(b, 0, rawBytes, index * this.TypeInfo.ElementSize, b.Length);
      }

      // A new ByteString is built from the edited copy, because the existing one cannot be changed
      // in place.
      this.RawBytes = pb::ByteString.CopyFrom(rawBytes);

      return true;
    }

    /// <summary>
    /// Holds one element rendered three ways. Text starts out equal to Decimal, and
    /// GetElementString overrides it with object initializers for labelled types.
    /// </summary>
    public class ValueFormatted
    {
      public string Decimal { get; set; }
      public string Hex { get; set; }
      public string Text { get; set; }

	    public ValueFormatted(UInt64 value) {
        this.Decimal = value.ToString();
        // X4 pads to at least four hex digits, so 255 becomes "0x00FF" and 70000 becomes
        // "0x11170".
        this.Hex = string.Format("0x{0}", value.ToString("X4"));
        this.Text = this.Decimal;
	    }

	    public ValueFormatted(Int64 value) {
        this.Decimal = value.ToString();
        // A negative Int64 prints its full 64-bit two's complement, so -1 becomes
        // "0xFFFFFFFFFFFFFFFF".
        this.Hex = string.Format("0x{0}", value.ToString("X4"));
        this.Text = this.Decimal;
	    }
    }
    /// <summary>
    /// Picks the formatting by the descriptor's type name and widens the element to UInt64 or Int64
    /// through GetElement. A name that matches no case yields 0 with the text "&lt;unknown&gt;".
    /// </summary>
    public BCSettingValue.ValueFormatted GetElementString (int elementIndex) {
      switch (this.TypeInfo.Type.Name) {
        case "type_bc2var_uint8":
        case "type_bc2var_uint16":
        case "type_bc2var_uint32":
        case "type_bc2var_uint64": {
          // If the widening overflows, GetElement returns 0 after its message box, so this cast
          // still succeeds.
          UInt64 value = (UInt64)this.GetElement(elementIndex, typeof(UInt64), out _, out _);
          return new BCSettingValue.ValueFormatted( value );
        }

        case "type_bc2var_int8":
        case "type_bc2var_int16":
        case "type_bc2var_int32":
        case "type_bc2var_int64": {
          Int64 value = (Int64)this.GetElement(elementIndex, typeof(Int64), out _, out _);
          return new BCSettingValue.ValueFormatted( value );
        }

        case "type_bc2var_uint8_0off":
        case "type_bc2var_uint16_0off":
        case "type_bc2var_uint32_0off":
        case "type_bc2var_uint64_0off": {
          UInt64 value = (UInt64)this.GetElement(elementIndex, typeof(UInt64), out _, out _);
          // The _0off variants show zero as "Off" and any other value as its decimal text.
          return new BCSettingValue.ValueFormatted( value ){ Text = (value == 0) ? "Off" : value.ToString() };
        }

        case "type_bc2var_int8_0off":
        case "type_bc2var_int16_0off":
        case "type_bc2var_int32_0off":
        case "type_bc2var_int64_0off": {
          Int64 value = (Int64)this.GetElement(elementIndex, typeof(Int64), out _, out _);
          return new BCSettingValue.ValueFormatted( value ){ Text = (value == 0) ? "Off" : value.ToString() };
        }

        case "type_bc2var_bool_on_off": {
          UInt64 value = (UInt64)this.GetElement(elementIndex, typeof(UInt64), out _, out _);
          // The boolean variants treat any nonzero value as true, so 2 displays as "On" just as 1
          // does.
          return new BCSettingValue.ValueFormatted( value ){ Text = (value != 0) ? "On" : "Off" };
        }

        case "type_bc2var_bool_true_false": {
          UInt64 value = (UInt64)this.GetElement(elementIndex, typeof(UInt64), out _, out _);
          return new BCSettingValue.ValueFormatted( value ){ Text = (value != 0) ? "True" : "False" };
        }

        case "type_bc2var_bool_enabled_disabled": {
          UInt64 value = (UInt64)this.GetElement(elementIndex, typeof(UInt64), out _, out _);
          return new BCSettingValue.ValueFormatted( value ){ Text = (value != 0) ? "Enabled" : "Disabled" };
        }

        case "type_bc2var_bool_yes_no": {
          UInt64 value = (UInt64)this.GetElement(elementIndex, typeof(UInt64), out _, out _);
          return new BCSettingValue.ValueFormatted( value ){ Text = (value != 0) ? "Yes" : "No" };
        }

        default:
          return new BCSettingValue.ValueFormatted(0L) { Text = "<unknown>" };
      }
    }

    /// <summary>
    /// Loops over the descriptor's Count, not over the buffer length. Each element is read in its
    /// stored type and rendered with ToString, and the values are joined with single spaces and no
    /// trailing space.
    /// </summary>
    private string ElementsToString() {
      StringBuilder result = new StringBuilder();

      for (int i = 0; i < this.TypeInfo.Count; i++) {
        if (result.Length > 0) {
          result.Append(" ");
        }

        // A null desiredType skips conversion, so values print as stored; a float prints with its
        // own ToString formatting.
        object o = this.GetElement(i, null, out _, out _);
        result.Append(o.ToString());
      }

      return result.ToString();
    }

    public bool IsReadOnly {
      // True only when the descriptor's command name begins with "bc2val_".
      get { return this.TypeInfo.CommandName.StartsWith("bc2val_"); }
    }

    public bool IsNonVolatile {
      // True only when the command name begins with "bc2set_". The two prefixes differ, so no
      // setting reports both this and IsReadOnly.
      get { return this.TypeInfo.CommandName.StartsWith("bc2set_"); }
    }
  }
  #endregion
}

#endregion Designer generated code
