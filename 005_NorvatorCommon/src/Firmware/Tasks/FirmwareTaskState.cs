/*
 * Task states, numbered implicitly: None 0, Running 1, Success 2, Error 3.
 */
namespace Norvator.Common.Firmware.Tasks
{
    public enum FirmwareTaskState
	{
		None = 0,
		Running,
		Success,
		Error,
	}
}
