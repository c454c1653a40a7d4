/*
 * Contract for a runnable firmware task that belongs to a FirmwareTaskSequence. It reports through
 * property-change, result and progress events, and carries retry, COM-port and deadline settings.
 * Implementers supply CheckDeadline, Run and Log.
 */
using System;
using System.ComponentModel;

namespace Norvator.Common.Firmware.Tasks
{
    public interface IFirmwareTask
	{
		FirmwareTaskSequence Sequence{get;}

		event PropertyChangedEventHandler PropertyChanged;
		event FirmwareTaskResult OnResult;
		event FirmwareTaskProgress Progress;

		string Name {get;set;}
		bool Enabled {get;set;}
		string Result {get;set;}
		FirmwareTaskState State {get;set;}
		bool RequiresDirectCOMPortAccess{get;set;}
		bool AllowRetries{get;set;}
		string RetryHint{get;set;}
		int DeadlineMilliseconds {get;set;}
		DateTimeOffset Deadline{get;set;}

		void CheckDeadline();
		void Run();
		void Log(string message, params object[] args);
	}
}
