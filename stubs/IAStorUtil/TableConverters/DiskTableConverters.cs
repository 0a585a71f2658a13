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
        /// The port of the phy the end device is attached to; empty when there is none.
        /// </summary>
        public static string GetControllerPortForEndDevice(PsiSystemDataModel systemData, EndDeviceData endDevice)
        {
            return endDevice == null ? string.Empty : PhyOf(systemData, endDevice.DeviceID)?.Port ?? string.Empty;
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
            return disk == null ? string.Empty : PortTableConverters.GetPortLocation(PhyOf(systemData, disk.DeviceID), null);
        }

        public static string GetDiskLocationType(PsiSystemDataModel systemData, EndDeviceData endDevice)
        {
            return endDevice == null ? string.Empty : PortTableConverters.GetPortLocation(PhyOf(systemData, endDevice.DeviceID), null);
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
            return Location(controller, disk == null ? null : PhyOf(systemData, disk.DeviceID)?.Port);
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

        /// <summary>The phy the end device with this id is attached to, or null.</summary>
        private static PhyData PhyOf(PsiSystemDataModel systemData, uint deviceId)
        {
            return systemData?.PhyCollection.FirstOrDefault(p => p.DeviceID == deviceId);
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
