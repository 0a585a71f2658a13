// Stand-in for IAStorUtil.TableConverters.DiskTableConverters (outside helper assembly): disk display texts.
// Write cache, command queuing and password protection come from the Disk table's columns WriteCache,
// CommandQueuing and PasswordProtected; everything else from the data's own members.
using System.Globalization;
using System.Linq;
using PSI;

namespace IAStorUtil.TableConverters
{
    public static class DiskTableConverters
    {
        public static string GetControllerIdForEndDevice(PsiSystemDataModel systemData, EndDeviceData endDevice)
        {
            ControllerData controller = endDevice == null ? null : systemData?.GetControllerForEndDevice(endDevice);
            return controller == null ? string.Empty : controller.ControllerID.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The number of the port (phy) the end device's disk is attached to; empty when there is none.
        /// </summary>
        public static string GetControllerPortForEndDevice(PsiSystemDataModel systemData, EndDeviceData endDevice)
        {
            DiskData disk = endDevice == null ? null : systemData?.GetDisksForEndDevice(endDevice)?.FirstOrDefault();
            return PortOf(systemData, disk);
        }

        public static string GetDiskCommandQueuingTypeDisplay(DiskData disk)
        {
            return Display.Column(disk, "CommandQueuing");
        }

        public static string GetDiskHintingModeDisplay(DiskData disk)
        {
            return disk == null ? string.Empty : Display.EnabledDisabled(disk.IsHintingEnabled);
        }

        public static string GetDiskLocationType(PsiSystemDataModel systemData, DiskData disk)
        {
            PhyData phy = disk == null ? null : systemData?.GetPhysForDisk(disk)?.FirstOrDefault();
            return LocationType(phy);
        }

        public static string GetDiskLocationType(PsiSystemDataModel systemData, EndDeviceData endDevice)
        {
            DiskData disk = endDevice == null ? null : systemData?.GetDisksForEndDevice(endDevice)?.FirstOrDefault();
            return GetDiskLocationType(systemData, disk);
        }

        public static string GetDiskPasswordProtectedStateDisplay(DiskData disk)
        {
            return Display.Column(disk, "PasswordProtected");
        }

        /// <summary>
        /// Controller type and number, and port: e.g. "SATA 0, Port 2".
        /// </summary>
        public static string GetDiskPhysicalLocationDisplay(PsiSystemDataModel systemData, DiskData disk)
        {
            ControllerData controller = disk == null ? null : systemData?.GetControllerForDisk(disk);
            return Location(controller, PortOf(systemData, disk));
        }

        public static string GetDiskPhysicalLocationDisplay(PsiSystemDataModel systemData, EndDeviceData endDevice)
        {
            ControllerData controller = endDevice == null ? null : systemData?.GetControllerForEndDevice(endDevice);
            return Location(controller, GetControllerPortForEndDevice(systemData, endDevice));
        }

        public static string GetDiskStatusDisplay(DiskData disk)
        {
            return disk == null ? string.Empty : disk.State.ToString();
        }

        public static string GetDiskTypeDisplay(DiskData disk)
        {
            return disk == null ? string.Empty : disk.DiskType.ToString();
        }

        public static string GetDiskTypeDisplayLong(DiskData disk)
        {
            return disk == null ? string.Empty : Display.Words(disk.DiskType);
        }

        public static string GetDiskUsageDisplay(PsiSystemDataModel systemData, DiskData disk)
        {
            return disk == null ? string.Empty : disk.Usage.ToString();
        }

        public static string GetDiskWCDisplay(DiskData disk)
        {
            return Display.Column(disk, "WriteCache");
        }

        public static string GetDisplaySizeGB(DiskData disk, CultureInfo culture)
        {
            return disk == null ? string.Empty : Display.Size(disk.TotalSize, 3, "GB", culture);
        }

        public static string GetDisplaySizeMB(DiskData disk, CultureInfo culture)
        {
            return disk == null ? string.Empty : Display.Size(disk.TotalSize, 2, "MB", culture);
        }

        private static string PortOf(PsiSystemDataModel systemData, DiskData disk)
        {
            PhyData phy = disk == null ? null : systemData?.GetPhysForDisk(disk)?.FirstOrDefault();
            return phy == null ? string.Empty : phy.Phy.ToString(CultureInfo.CurrentCulture);
        }

        private static string LocationType(PhyData phy)
        {
            if (phy?.IsExternal == null)
            {
                return string.Empty;
            }
            return phy.IsExternal.Value ? "External" : "Internal";
        }

        private static string Location(ControllerData controller, string port)
        {
            if (controller == null)
            {
                return string.Empty;
            }
            string location = controller.ControllerType + " " + controller.ControllerID.ToString(CultureInfo.CurrentCulture);
            return string.IsNullOrEmpty(port) ? location : location + ", Port " + port;
        }
    }
}
