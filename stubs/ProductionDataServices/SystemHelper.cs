// Stand-in for ProductionDataServices.SystemHelper (outside assembly): restarts the computer.
// On Windows it asks Windows to restart now; elsewhere (tests, Mono) it does nothing.
using System;
using System.Diagnostics;

namespace ProductionDataServices
{
    public class SystemHelper
    {
        public void PerformReboot()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }
            ProcessStartInfo restart = new ProcessStartInfo("shutdown", "/r /t 0")
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (Process.Start(restart))
            {
            }
        }
    }
}
