// Stand-in for IAStorUtil.Preferences.EmailNotificationSettings (outside helper assembly): the e-mail
// notification settings, kept in EmailNotificationSettings.xml in SystemPreferencesBuilder.PathToUserFile.
namespace IAStorUtil.Preferences
{
    public class EmailNotificationSettings
    {
        public const string FileName = "EmailNotificationSettings.xml";

        public string SmtpHost { get; set; } = string.Empty;

        /// <summary>
        /// SMTP port; 25, the standard SMTP port, until one is stored.
        /// </summary>
        public int Port { get; set; } = 25;

        public string ReturnEmail { get; set; } = string.Empty;

        public string RecipientOneEmail { get; set; } = string.Empty;

        public string RecipientTwoEmail { get; set; } = string.Empty;

        public string RecipientThreeEmail { get; set; } = string.Empty;

        /// <summary>
        /// The persisted settings, or empty ones when none are stored.
        /// </summary>
        public static EmailNotificationSettings Create()
        {
            return SystemPreferencesBuilder.Read<EmailNotificationSettings>(FileName) ?? new EmailNotificationSettings();
        }

        public void Write()
        {
            SystemPreferencesBuilder.Write(FileName, this);
        }
    }
}
