// Stand-in for IAStorUtil.Preferences.SystemPreferencesBuilder (outside helper assembly): where the user's
// preference files live, and how they are read and written (one XmlSerializer file per settings class).
// Setting: IASTOR_PREFERENCES_DIR names the folder; otherwise <LocalApplicationData>/IAStorUI, else the temp folder.
using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using IAStorUtil.DebugLogs;

namespace IAStorUtil.Preferences
{
    public static class SystemPreferencesBuilder
    {
        public const string PreferencesDirSetting = "IASTOR_PREFERENCES_DIR";

        /// <summary>
        /// The folder of the preference files, created if it is missing.
        /// </summary>
        public static string PathToUserFile
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(PreferencesDirSetting);
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IAStorUI");
                }
                try
                {
                    Directory.CreateDirectory(folder);
                    return folder;
                }
                catch (Exception)
                {
                    return Path.GetTempPath();
                }
            }
        }

        /// <summary>
        /// Reads the settings file; a missing or unreadable file gives null (the caller's defaults).
        /// A file being written at that moment is tried again a few times.
        /// </summary>
        internal static T Read<T>(string fileName) where T : class
        {
            string path = Path.Combine(PathToUserFile, fileName);
            Exception failure = null;
            for (int attempt = 0; attempt < 5 && File.Exists(path); attempt++)
            {
                try
                {
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                    Thread.Sleep(50);
                }
            }
            if (failure != null)
            {
                DebugLog.LogEvent("Preferences: " + path + " can't be read: " + failure.Message);
            }
            return null;
        }

        /// <summary>
        /// Writes the settings file in place (so a FileSystemWatcher on it sees Changed); a file being
        /// read at that moment is tried again a few times.
        /// </summary>
        internal static void Write<T>(string fileName, T settings)
        {
            string path = Path.Combine(PathToUserFile, fileName);
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        new XmlSerializer(typeof(T)).Serialize(stream, settings);
                    }
                    return;
                }
                catch (IOException) when (attempt < 5)
                {
                    Thread.Sleep(50);
                }
                catch (Exception e)
                {
                    DebugLog.LogEvent("Preferences: " + path + " can't be written: " + e.Message);
                    return;
                }
            }
        }
    }
}
