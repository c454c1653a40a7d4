/*
 * Callback signature for settings-pulled events, passing SettingsPulledEventArgs to handlers.
 */
namespace Norvator.Common.Firmware.Tasks
{
    public delegate void SettingsPulled(object sender, SettingsPulledEventArgs args);
}
