/*
 * Decodes extended commands received as raw bytes. TryParse reads the leading 16-bit code and
 * splits it into a bc2_cmd_type and a response flag. ExtCommandResultFactory.Make then picks a
 * result class for the command, so its payload is parsed into text, flags or a format list.
 * Commands without a dedicated class become a plain ExtCommandResult whose ToString shows the
 * payload in hex.
 */
using Norvator.Common.Data;
using Norvator.Common.Comm.Packets;
using Norvator.Common.Utils;
using System;
using System.Linq;
using System.Text;

namespace Norvator.Common.Comm.Extended
{
    /// <summary>
    /// Extended Commands.
    /// </summary>
    public class ExtCommands
    {
        /// <summary>
        /// Parses out the command and response.
        /// </summary>
        /// <param name="raw">Raw command bytes.</param>
        /// <param name="cmd">Command type.</param>
        /// <param name="isResponse">Flag if the command is a response (d15).</param>
        public static Boolean TryParse(Byte[] raw, out bc2_cmd_type cmd, out Boolean isResponse)
        {
            Boolean ok = true;
            isResponse = false;

            // Fewer than two bytes cannot hold the command code, so cmd gets its default value and
            // the parse fails.
            if (raw == null || raw.Length < sizeof(UInt16))
            {
                cmd = default(bc2_cmd_type);
                return false;
            }
            
            // BitConverter reads in the machine's byte order, little-endian on common platforms,
            // so bytes 0x05 0x00 give code 5.
            UInt16 code = BitConverter.ToUInt16(raw, 0);

            //Remove the response flag
            if (code > 0b0111_1111_1111_1111)
            {
                // Codes with bit 15 set, meaning above 0x7FFF, are treated as responses. The
                // command value is derived from the negated code before the enum check.
                cmd = (bc2_cmd_type)((UInt16)(-code));
                isResponse = true;
            }
            else
            {
                cmd = (bc2_cmd_type)code;
            }

            // A value outside the enum is still returned in cmd, but the method returns false, so
            // callers must check the return value before using cmd.
            if (!Enum.IsDefined(typeof(bc2_cmd_type), cmd))
            {
                ok = false;
            }
            return ok;
        }
    }

    /// <summary>
    /// Factory for converting byte data into a command result.
    /// </summary>
    public class ExtCommandResultFactory
    {
        /// <summary>
        /// Make a new command result.
        /// </summary>
        public static ExtCommandResult Make(bc2_cmd_type command, Byte[] payload)
        {
            // Dispatch depends only on the command. A null payload is passed through, and each
            // result class handles it in its own way.
            if (command == bc2_cmd_type.bc2cmd_packet_flags)
            {
                return new ExtDDFlagsResult(command, payload);
            }
            else if (command == bc2_cmd_type.bc2cmd_packet_format)
            {
                return new ExtDDFormatResult(command, payload);
            }
            else if (command == bc2_cmd_type.bc2cmd_send_text)
            {
                return new ExtSendTextResult(command, payload);
            }
            else
            {
                return new ExtCommandResult(command, payload);
            }
        }
    }

    /// <summary>
    /// Represents a generic extended command result.
    /// </summary>
    public class ExtCommandResult
    {
        public Byte[] Payload { get; private set; }
        public bc2_cmd_type Command { get; private set; }


        public ExtCommandResult(bc2_cmd_type command, Byte[] payload)
        {
            Command = command;
            Payload = payload;
        }


        public override String ToString()
        {
            return String.Format("{0}: {1}", Command, ByteHelper.ToHexString(Payload));
        }
    }


    /// <summary>
    /// Text response.
    /// </summary>
    public class ExtSendTextResult : ExtCommandResult
    {
        /// <summary>
        /// Parsed out text.
        /// </summary>
        public String Message { get; set; }


        public ExtSendTextResult(bc2_cmd_type command, Byte[] payload) : base(command, payload)
        {
            try
            {
                // Decodes the slice from index 1 to the payload length as ASCII. Any exception,
                // including the one a null payload raises at payload.Length, leaves Message empty.
                Message = Encoding.ASCII.GetString(payload.Slice(1, payload.Length));
            }
            catch
            {
                Message = String.Empty;
            }
        }


        public override String ToString()
        {
            return String.Format("{0}: {1}", Command, Message);
        }
    }


    /// <summary>
    /// Packet flags response.
    /// </summary>
    public class ExtDDFlagsResult : ExtCommandResult
    {
        public UInt16 Flags { get; set; }


        public ExtDDFlagsResult(bc2_cmd_type command, Byte[] payload) : base(command, payload)
        {
            // A null payload or one shorter than two bytes gives Flags 0; a longer payload
            // contributes only its first two bytes.
            Flags = (payload != null && payload.Length >= sizeof(UInt16)) ? BitConverter.ToUInt16(payload, 0) : (UInt16)0;
        }


        public override String ToString()
        {
            return String.Format("{0}: {1}", Command, ByteHelper.ToBitString(Flags));
        }
    }


    /// <summary>
    /// Payload format response.
    /// </summary>
    public class ExtDDFormatResult : ExtCommandResult
    {
        public bc2_cmd_type[] Format { get; private set; }
        public DynamicDataPackageType Number { get; private set; }


        public ExtDDFormatResult(bc2_cmd_type command, Byte[] payload) : base(command, payload)
        {
            // Format always has MAX_DYNAMIC_DATA_PER_PACKET entries, and any slot the payload does
            // not reach keeps the enum's zero value.
            Format = new bc2_cmd_type[DynamicData.MAX_DYNAMIC_DATA_PER_PACKET];
            Number = (payload != null && payload.Length > 0) ? (DynamicDataPackageType)payload[0] : default(DynamicDataPackageType);
            // Byte 0 is the package number and each following byte pair is one entry. With a
            // 5-byte payload, i=0 reads bytes 1-2 into Format[0] and i=2 reads bytes 3-4 into
            // Format[1]. At i=4 the loop stops because 6 is not below 5. The i bound also caps the
            // count at the array size.
            for (int i = 0; payload != null && i < DynamicData.MAX_DYNAMIC_DATA_PER_PACKET * 2 && i + 2 < payload.Length; i += 2)
            {
                Format[i / 2] = (bc2_cmd_type)BitConverter.ToUInt16(payload, i + 1);
            }
        }


        public override String ToString()
        {
            return String.Format("{0}: {1}", Command, DisplayFormat());
        }


        private String DisplayFormat()
        {
            StringBuilder response = new StringBuilder();
            // Lists every slot, including unfilled ones, separated by commas.
            for (int i = 0; i < Format.Length; i++)
            {
                if (i > 0)
                {
                    response.Append(", ");
                }

                bc2_cmd_type type = Format[i];
                response.Append(String.Format("#{0} {1}", type, i));
            }
            return response.ToString();
        }
    }
}
