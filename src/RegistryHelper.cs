/*
 * Small registry access helpers that open a base hive in a given view and read or delete one named
 * value. Failures are logged and never thrown, and reads return null when anything goes wrong.
 */
using IAStorUtil.DebugLogs;
using Microsoft.Win32;

namespace IAStorViewModel
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Deletes the value named regName. A missing subkey does nothing. A missing
        /// value, or lacking write access, throws inside the try and is only logged.
        /// </summary>
        public static void DeleteRegistryValue(RegistryHive hive, RegistryView view, string regPath, string regName)
        {
            try
            {
                // Both the base key and the subkey are disposed by the using blocks, even when
                // DeleteValue throws.
                using (var rootKey = RegistryKey.OpenBaseKey(hive, view))
                using (var tmpKey = rootKey.OpenSubKey(regPath, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    tmpKey?.DeleteValue(regName);
                }
            }
            catch (System.Exception)
            {
                DebugLog.LogEvent($"Error setting registry key {regPath}\\{regName} in {hive}");
            }
        }

        public static bool GetRegistryBoolean(RegistryHive hive, RegistryView view, string regPath, string keyName)
        {
            var value = GetRegistryValue(hive, view, regPath, keyName);

            // Only a boxed int equal to 1, as a REG_DWORD reads back, gives true. A missing value
            // (null), 0, the string "1" or a QWORD read as a long all give false.
            if (value is int realValue && realValue == 1)
            {
                return true;
            }
            return false;
        }

        public static object GetRegistryValue(RegistryHive hive, RegistryView view, string regPath, string keyName)
        {
            // Stays null when the subkey is missing, when the value is absent or when an exception
            // is logged, so callers cannot tell these cases apart.
            object value = null;
            try
            {
                using (var rootKey = RegistryKey.OpenBaseKey(hive, view))
                using (var tmpKey = rootKey.OpenSubKey(regPath, RegistryKeyPermissionCheck.ReadSubTree))
                {
                    value = tmpKey?.GetValue(keyName);
                }
            }
            catch (System.Exception)
            {
                DebugLog.LogEvent($"Error getting the value of registry {regPath}\\{keyName} in {hive}");
            }
            return value;
        }
    }
}
