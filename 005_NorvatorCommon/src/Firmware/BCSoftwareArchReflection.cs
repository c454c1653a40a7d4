/*
 * Builds and exposes the Protocol Buffers file descriptor for a set of firmware description types:
 * one enum (BaseType) and six message types, from BC2EnumSet through BC2SoftwareArch. The static
 * constructor decodes an embedded Base64 descriptor and pairs it with the C# types and property
 * names before any caller can read Descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Norvator.Common.Firmware {

  /// <summary>Holder for reflection information generated from Common/Firmware/BCSoftwareArch.proto</summary>
  public static class BCSoftwareArchReflection {

    #region Descriptor
    /// <summary>File descriptor for Common/Firmware/BCSoftwareArch.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Callers always get the instance built by the static constructor, because the runtime runs
      // that constructor before this getter's first use.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor and read only through Descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once per application domain, before the class's first use, so the
    /// descriptor is built lazily and without explicit locking.
    /// </summary>
    static BCSoftwareArchReflection() {
      // The Base64 text decodes to the serialized descriptor bytes; any change to this text must
      // stay valid Base64 and a valid descriptor, or type initialization fails.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiRDb21tb24vRmlybXdhcmUvQkNTb2Z0d2FyZUFyY2gucHJvdG8SCnN1bm92",
            "YXdvcngiMQoKQkMyRW51bVNldBIjCgZ2YWx1ZXMYASADKAsyEy5zdW5vdmF3",
            "b3J4LkJDMkVudW0iJgoHQkMyRW51bRIMCgRuYW1lGAEgASgJEg0KBXZhbHVl",
            "GAIgASgFImcKB0JDMlR5cGUSDAoEbmFtZRgBIAEoCRIQCghlbnVtTmFtZRgC",
            "IAEoCRIOCgZudW1iZXIYAyABKAUSLAoOdW5kZXJseWluZ1R5cGUYBCABKA4y",
            "FC5zdW5vdmF3b3J4LkJhc2VUeXBlImgKCEJDMkZpZWxkEhMKC2NvbW1hbmRO",
            "YW1lGAEgASgJEhUKDWNvbW1hbmROdW1iZXIYAiABKAUSDQoFY291bnQYAyAB",
            "KAUSIQoEdHlwZRgEIAEoCzITLnN1bm92YXdvcnguQkMyVHlwZSJoCglCQzJT",
            "dHJ1Y3QSDAoEbmFtZRgBIAEoCRInCghjaGlsZHJlbhgCIAMoCzIVLnN1bm92",
            "YXdvcnguQkMyU3RydWN0EiQKBmZpZWxkcxgDIAMoCzIULnN1bm92YXdvcngu",
            "QkMyRmllbGQinwIKD0JDMlNvZnR3YXJlQXJjaBIVCg12ZXJzaW9uU3RyaW5n",
            "GAEgASgJEhMKC3ZlcnNpb25EYXRlGAIgASgJEhcKD3ZlcnNpb25Qcm90b2Nv",
            "bBgDIAEoBRIiCgV0eXBlcxgEIAMoCzITLnN1bm92YXdvcnguQkMyVHlwZRIm",
            "CgdzdHJ1Y3RzGAUgAygLMhUuc3Vub3Zhd29yeC5CQzJTdHJ1Y3QSNQoFZW51",
            "bXMYBiADKAsyJi5zdW5vdmF3b3J4LkJDMlNvZnR3YXJlQXJjaC5FbnVtc0Vu",
            "dHJ5GkQKCkVudW1zRW50cnkSCwoDa2V5GAEgASgJEiUKBXZhbHVlGAIgASgL",
            "MhYuc3Vub3Zhd29yeC5CQzJFbnVtU2V0OgI4ASqpAQoIQmFzZVR5cGUSCAoE",
            "bm9uZRAAEgsKB3VpbnQ4X3QQARIMCgh1aW50MTZfdBACEgwKCHVpbnQzMl90",
            "EAMSDAoIdWludDY0X3QQBBIKCgZpbnQ4X3QQBRILCgdpbnQxNl90EAYSCwoH",
            "aW50MzJfdBAHEgsKB2ludDY0X3QQCBIICgRjaGFyEAkSCAoEaGFsZhAKEgkK",
            "BWZsb2F0EAsSCgoGZG91YmxlEAxCHaoCGlN1bm92YXdvcnguQ29tbW9uLkZp",
            "cm13YXJlYgZwcm90bzM="));
      // The empty dependency array means this descriptor imports no other proto files. The C#
      // types and property-name arrays are matched to the descriptor by position, so their order
      // must follow the message and field order in the data. BC2SoftwareArch's nested array holds
      // a single null, so its one nested message type gets no C# class.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Norvator.Common.Firmware.BaseType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Norvator.Common.Firmware.BC2EnumSet), global::Norvator.Common.Firmware.BC2EnumSet.Parser, new[]{ "Values" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Norvator.Common.Firmware.BC2Enum), global::Norvator.Common.Firmware.BC2Enum.Parser, new[]{ "Name", "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Norvator.Common.Firmware.BC2Type), global::Norvator.Common.Firmware.BC2Type.Parser, new[]{ "Name", "EnumName", "Number", "UnderlyingType" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Norvator.Common.Firmware.BC2Field), global::Norvator.Common.Firmware.BC2Field.Parser, new[]{ "CommandName", "CommandNumber", "Count", "Type" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Norvator.Common.Firmware.BC2Struct), global::Norvator.Common.Firmware.BC2Struct.Parser, new[]{ "Name", "Children", "Fields" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Norvator.Common.Firmware.BC2SoftwareArch), global::Norvator.Common.Firmware.BC2SoftwareArch.Parser, new[]{ "VersionString", "VersionDate", "VersionProtocol", "Types_", "Structs", "Enums" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, })
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
