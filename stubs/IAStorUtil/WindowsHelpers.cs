// Stand-in for IAStorUtil.WindowsHelpers (outside helper assembly): thin wrappers over user32 and powrprof.
// Where those Windows libraries aren't there the calls report failure instead of throwing.
using System;
using System.Runtime.InteropServices;

namespace IAStorUtil
{
    public static class WindowsHelpers
    {
        /// <summary>
        /// Win32 ERROR_CALL_NOT_IMPLEMENTED, returned where powrprof.dll isn't there.
        /// </summary>
        private const uint ErrorCallNotImplemented = 120;

        /// <summary>
        /// Brings the top-level window with this title to the foreground; true when the window
        /// exists. False when there is no such window (or no user32 here).
        /// </summary>
        public static bool FindWindowAndSetToForeground(string windowName)
        {
            try
            {
                IntPtr window = FindWindow(null, windowName);
                if (window == IntPtr.Zero)
                {
                    return false;
                }
                SetForegroundWindow(window);
                return true;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        public static uint PowerGetActiveScheme(IntPtr userRootPowerKey, ref IntPtr activePolicyGuid)
        {
            try
            {
                return NativePowerGetActiveScheme(userRootPowerKey, ref activePolicyGuid);
            }
            catch (DllNotFoundException)
            {
                return ErrorCallNotImplemented;
            }
            catch (EntryPointNotFoundException)
            {
                return ErrorCallNotImplemented;
            }
        }

        public static uint PowerReadFriendlyName(IntPtr rootPowerKey, IntPtr schemeGuid, IntPtr subGroupOfPowerSettingsGuid,
            IntPtr powerSettingGuid, IntPtr buffer, ref uint bufferSize)
        {
            try
            {
                return NativePowerReadFriendlyName(rootPowerKey, schemeGuid, subGroupOfPowerSettingsGuid, powerSettingGuid, buffer, ref bufferSize);
            }
            catch (DllNotFoundException)
            {
                return ErrorCallNotImplemented;
            }
            catch (EntryPointNotFoundException)
            {
                return ErrorCallNotImplemented;
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("powrprof.dll", EntryPoint = "PowerGetActiveScheme")]
        private static extern uint NativePowerGetActiveScheme(IntPtr UserRootPowerKey, ref IntPtr ActivePolicyGuid);

        [DllImport("powrprof.dll", EntryPoint = "PowerReadFriendlyName")]
        private static extern uint NativePowerReadFriendlyName(IntPtr RootPowerKey, IntPtr SchemeGuid, IntPtr SubGroupOfPowerSettingsGuid,
            IntPtr PowerSettingGuid, IntPtr Buffer, ref uint BufferSize);
    }
}
