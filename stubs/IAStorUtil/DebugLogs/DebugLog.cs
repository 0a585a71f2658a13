// Stand-in for IAStorUtil.DebugLogs.DebugLog (outside helper assembly): appends the events it is given to
// IAStorDebug.log in the preferences folder (SystemPreferencesBuilder.PathToUserFile), else the temp folder.
using System;
using System.Globalization;
using System.IO;
using IAStorUtil.Preferences;

namespace IAStorUtil.DebugLogs
{
    public static class DebugLog
    {
        public const string FileName = "IAStorDebug.log";

        private static readonly object mLogLock = new object();

        /// <summary>
        /// One line per event, with its time. Never throws: an event that can't be written is dropped.
        /// </summary>
        public static void LogEvent(string message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine;
            lock (mLogLock)
            {
                foreach (string folder in new[] { SafePreferencesFolder(), Path.GetTempPath() })
                {
                    try
                    {
                        File.AppendAllText(Path.Combine(folder, FileName), line);
                        return;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private static string SafePreferencesFolder()
        {
            try
            {
                return SystemPreferencesBuilder.PathToUserFile;
            }
            catch (Exception)
            {
                return Path.GetTempPath();
            }
        }
    }
}
