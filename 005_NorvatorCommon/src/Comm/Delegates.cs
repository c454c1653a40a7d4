/*
 * Declares the delegate types for events raised by the comm modules. Most take a sender and a
 * module-specific args object; a few pass a Pump, raw bytes, a command value or a response
 * directly. A handler attached to one of these events must match its exact parameter list, so
 * changing a signature here changes every subscriber.
 */
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Data;

namespace Norvator.Common.Comm
{
	/// <summary>
	/// Event signatures of DataDaemon, RadioModule, CellSatModule and CLIModule. Inside this
	/// namespace the plain name EventArgs is the Comm.EventArgs namespace, so the BCL type is
	/// written in full.
	/// </summary>
	public delegate void BasicConnectionChanged(object sender, BasicConnectionChangedEventArgs e);
	/// <summary>
	/// Takes the plain System.EventArgs, so a handler learns only that a test response arrived,
	/// with no data about it.
	/// </summary>
	public delegate void ConnectionTestResponse(object sender, System.EventArgs e);

	// DataDaemon
	public delegate void PongReceived(object sender, PongEventArgs e);
	public delegate void PumpDataSaveRequested(object sender, System.EventArgs e);
	public delegate void DataChanged(object sender, System.EventArgs e);
	/// <summary>
	/// Breaks the sender/args pattern: the handler gets only the affected Pump and cannot tell
	/// which object raised the event.
	/// </summary>
	public delegate void PumpChanged(Pump pump);
	public delegate void LogItem(object sender, LogItemEventArgs e);
	public delegate void PumpIDRequested(object sender, PumpIDRequestEventArgs e);
	/// <summary>
	/// The commanded speed is passed as a string rather than a number, paired with the Pump it
	/// applies to.
	/// </summary>
	public delegate void CommandedSpeedChanged(Pump pump, string speed);
	/// <summary>
	/// Both pressure bounds travel as bytes, maximum first and minimum second; a handler that takes
	/// them in the other order reads the bounds reversed.
	/// </summary>
	public delegate void CommandedCruiseChanged(Pump pump, byte pressureMax, byte pressureMin);
	public delegate void QueueDebugInfoChanged(object sender, QueueChangedEventArgs e);
	public delegate void ExtendedCommandReceived(object sender, ExtendedCommandReceivedEventArgs e);
	public delegate void HistoryChanged(object sender, System.EventArgs e);

	// RadioModule
	public delegate void DiscoveredRadio(object sender, DiscoveredRadioEventArgs e);
	public delegate void RadioHardwareProblem(object sender, RadioHardwareProblemEventArgs e);
	public delegate void RadioReset(object sender, RadioResetEventArgs e);

	// CellSatModule
	public delegate void CellChanged(object sender, CellChangedEventArgs e);
	public delegate void SatChanged(object sender, SatChangedEventArgs e);
	public delegate void MessagesChanged(object sender, MessagesChangedEventArgs e);
	public delegate void PropertyChanged(object sender, CellSatPropertyChangedEventArgs e);
	public delegate void SpacetimeChanged(object sender, SpaceTimeChangedEventArgs e);
	public delegate void ElectricalChanged(object sender, CellSatModuleElectricalEventArgs e);

	// CLIModule
	public delegate void CLIConnectionChanged(object sender, CLIConnectionChangeEventArgs e);
	/// <summary>
	/// Hands the raw packet bytes to the handler with no args wrapper around them.
	/// </summary>
	public delegate void CLIDataReceived(object sender, byte[] packet);
	/// <summary>
	/// Pairs a command value of type Extended.bc2_cmd_type with its text payload.
	/// </summary>
	public delegate void CLIDataReady(object sender, Extended.bc2_cmd_type command, string data);
	public delegate void CLIReset(object sender, System.EventArgs e);
	/// <summary>
	/// Passes the CLIResponse object itself instead of wrapping it in an args class.
	/// </summary>
	public delegate void CLICommandAccepted(object sender, CLIResponse response);
}
