namespace Common.MessageTypes
{
    /// <summary>
    /// Sent through WeakReferenceMessenger when a setting changed in the desktop program (a
    /// folder expanded, for example), so that the database manager saves it.
    /// </summary>
    public class SaveSettingsMessage
    {
        public SaveSettingsMessage(string settingName, string settingValue)
        {
            SettingName = settingName;
            SettingValue = settingValue;
        }

        public string SettingName { get; }

        public string SettingValue { get; }
    }
}
