/*
 * Detects and clears two flag values under the Optane root key in HKEY_LOCAL_MACHINE, using the
 * 32-bit registry view. Detection is true if either value reads as a DWORD equal to 1. Deletion
 * removes both values, and each failure is only logged by RegistryHelper.
 */
using Microsoft.Win32;
using PSI;
using System.Collections.Generic;
using System.Linq;

namespace IAStorViewModel
{
    public static class OptaneMigrationEventsRegistryHelper
    {
        // Registries related to Optane migration
        private static readonly HashSet<string> _optaneMigrationEventsRegistriesSet = new HashSet<string>{
            "ConcatenateRollbackError",
            "OptaneBadBlockError"
        };

        public static bool CheckForOptaneMigrationEvent()
        {
            // Any stops at the first flag that reads as 1; missing keys or values, or other value
            // types, count as not set.
            return _optaneMigrationEventsRegistriesSet.Any(registry => RegistryHelper.GetRegistryBoolean(RegistryHive.LocalMachine, RegistryView.Registry32, OptaneRegistryFlags.RootKeyName, registry));
        }

        public static void DeleteOptaneMigrationEventsRegistries()
        {
            // Each value is deleted separately, so one failed delete does not stop the other.
            foreach (var registry in _optaneMigrationEventsRegistriesSet)
            {
                RegistryHelper.DeleteRegistryValue(RegistryHive.LocalMachine, RegistryView.Registry32, OptaneRegistryFlags.RootKeyName, registry);
            }
        }
    }
}
