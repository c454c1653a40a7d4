/*
 * Callback signature for state changes of a firmware task sequence control.
 */
namespace Norvator.Common.UI.Controls
{
    public delegate void FirmwareTaskSequenceControlStateChange(object sender, FirmwareTaskSequenceControlStateChangeEventargs args);
}
