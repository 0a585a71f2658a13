// Stand-in for IAStorUtil.Preferences.TrayIconSettings (outside helper assembly): the notification-area
// settings, kept in NAISettings.xml in SystemPreferencesBuilder.PathToUserFile.
namespace IAStorUtil.Preferences
{
    public class TrayIconSettings
    {
        public const string FileName = "NAISettings.xml";

        public bool ShowIcon { get; set; } = true;

        public bool ShowInfo { get; set; } = true;

        public bool ShowWarning { get; set; } = true;

        public bool ShowError { get; set; } = true;

        /// <summary>
        /// The persisted settings, or the defaults (everything shown) when none are stored.
        /// </summary>
        public static TrayIconSettings Create()
        {
            return SystemPreferencesBuilder.Read<TrayIconSettings>(FileName) ?? new TrayIconSettings();
        }

        public void Write()
        {
            SystemPreferencesBuilder.Write(FileName, this);
        }
    }
}
