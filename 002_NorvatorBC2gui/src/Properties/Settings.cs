using System.ComponentModel;
using System.Configuration;

namespace Norvator.BC2gui.Properties
{
    internal sealed partial class Settings
    {
        public Settings()
        {
            this.SettingsSaving += this.SettingsSavingEventHandler;
        }

        /// <summary>
        /// Mono writes only the values assigned since loading and leaves every other value empty
        /// in user.config; assigning each value to itself first keeps them all.
        /// </summary>
        private void SettingsSavingEventHandler(object sender, CancelEventArgs e)
        {
            foreach (SettingsPropertyValue value in PropertyValues)
            {
                value.PropertyValue = value.PropertyValue;
            }
        }
    }
}
