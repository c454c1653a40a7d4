/*
 * Holds one parsed record: the command, whether it came back as a response, and its data, which
 * parseCLI puts in Result for responses and in Parameters otherwise, leaving the other list empty.
 */
using System.Collections.Generic;
using Norvator.Common.Comm.Extended;

namespace Norvator.Common.Comm {
	public class CLIResponse {
		public bc2_cmd_type Command { get; private set; }
		public bool IsResponse { get; private set; }
		public List<byte> Result { get; private set; }
		public List<byte> Parameters { get; private set; }

		public CLIResponse(bc2_cmd_type command, bool isResponse, List<byte> result, List<byte> parameters) {
			this.Command = command;
			this.IsResponse = isResponse;
			this.Result = result;
			this.Parameters = parameters;
		}
	}
}
