// Stand-in for IAStorUtil.HelpMediator (outside helper assembly): opens a help topic.
// Topics are files in the folder named by the setting IASTOR_HELP_DIR, one file per topic
// (the topic name itself, or the topic name with any extension, e.g. NotificationArea.htm).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace IAStorUtil
{
    public static class HelpMediator
    {
        public const string HelpDirSetting = "IASTOR_HELP_DIR";

        /// <summary>
        /// Opens the topic's file with the program the system has for it. False when there is no
        /// help folder, no file for the topic, or nothing could open it.
        /// </summary>
        public static bool Launch(string helpLink)
        {
            string topicFile = FindTopic(helpLink);
            if (topicFile == null)
            {
                return false;
            }
            try
            {
                using (Process.Start(new ProcessStartInfo(topicFile) { UseShellExecute = true }))
                {
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string FindTopic(string helpLink)
        {
            string folder = Environment.GetEnvironmentVariable(HelpDirSetting);
            if (string.IsNullOrEmpty(helpLink) || string.IsNullOrEmpty(folder) || !Directory.Exists(folder)
                || helpLink.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return null;
            }
            string exact = Path.Combine(folder, helpLink);
            if (File.Exists(exact))
            {
                return exact;
            }
            return Directory.GetFiles(folder, helpLink + ".*")
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), helpLink, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }
    }
}
