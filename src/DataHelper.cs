using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using PSI;
using PSIClient;
using StorageCommon;

namespace IAStorViewModel
{
    /// <summary>
    /// Rules over the storage model (the PSI data), shared by the view models.
    /// </summary>
    public static class DataHelper
    {
        /// <summary>
        /// Disks above 2 TB (2^32 sectors of 512 bytes) need option ROM support.
        /// </summary>
        private const ulong TWO_TB = 2UL * 1024 * 1024 * 1024 * 1024;

        #region Model lookups

        /// <summary>
        /// Controllers are compared by ControllerID, because the model hands out separate row
        /// objects for the same controller.
        /// </summary>
        public static bool ContainsController(IEnumerable<ControllerData> controllers, ControllerData controller)
        {
            if (controllers == null || controller == null)
            {
                return false;
            }

            return controllers.Any(c => c != null && c.ControllerID == controller.ControllerID);
        }

        public static bool IsAtapiDevice(EndDeviceData endDevice)
        {
            return endDevice != null && endDevice.Type == EndDeviceTypeDomain.ATAPI;
        }

        /// <summary>
        /// The port of the first phy of the end device's disks that has one; null when none.
        /// </summary>
        public static PortData GetPortForDisk(PsiSystemDataModel systemData, EndDeviceData endDevice)
        {
            if (systemData == null || endDevice == null)
            {
                return null;
            }

            foreach (DiskData disk in systemData.GetDisksForEndDevice(endDevice) ?? new List<DiskData>())
            {
                foreach (PhyData phy in systemData.GetPhysForDisk(disk) ?? new List<PhyData>())
                {
                    PortData port = systemData.GetPortForPhy(phy);
                    if (port != null)
                    {
                        return port;
                    }
                }
            }

            // An ATAPI device has no disk rows: its phy carries the end device's DeviceID.
            return systemData.GetPortForPhy(systemData.PhyCollection.FirstOrDefault(phy => phy.DeviceID == endDevice.DeviceID && phy.Controller == endDevice.Controller));
        }

        /// <summary>
        /// Every disk of the model, through its end devices.
        /// </summary>
        private static IEnumerable<DiskData> GetAllDisks(PsiSystemDataModel systemData)
        {
            foreach (EndDeviceData endDevice in systemData.EndDeviceCollection)
            {
                if (IsAtapiDevice(endDevice))
                {
                    continue;
                }

                foreach (DiskData disk in systemData.GetDisksForEndDevice(endDevice) ?? new List<DiskData>())
                {
                    yield return disk;
                }
            }
        }

        private static IEnumerable<DiskData> GetDisksOnControllers(PsiSystemDataModel systemData, IEnumerable<ControllerData> controllers)
        {
            return GetAllDisks(systemData).Where(d => ContainsController(controllers, systemData.GetControllerForDisk(d)));
        }

        /// <summary>
        /// The first controller that supports volumes and arrays, else the first controller; null
        /// when there is none.
        /// </summary>
        public static ControllerData GetFirstController(PsiSystemDataModel systemData, IEnumerable<ControllerData> controllers)
        {
            if (controllers == null)
            {
                return null;
            }

            return controllers.FirstOrDefault(c => systemData.IsFeatureSupported(SystemFeaturesDomain.VolumesAndArrays, c))
                ?? controllers.FirstOrDefault();
        }

        #endregion

        #region Volume rules

        /// <summary>
        /// Disks free for a new array on the controller: non-system Jbod disks in Normal state that
        /// belong to no array.
        /// </summary>
        public static IEnumerable<DiskData> GetAvailableDisks(PsiSystemDataModel systemData, ControllerData controller)
        {
            return GetDisksOnControllers(systemData, new List<ControllerData> { controller })
                .Where(d => !d.IsSystemDisk &&
                            d.Usage == DiskUsageDomain.Jbod &&
                            d.State == DiskStateDomain.Normal &&
                            string.IsNullOrEmpty(d.Array))
                .ToList();
        }

        public static uint GetNumberOfVolumesOnController(ControllerData controller)
        {
            PsiSystemDataModel systemData = PsiClient.Instance.SystemDataModel;
            return (uint)systemData.VolumeCollection.Count(v => ContainsController(systemData.GetControllersForVolume(v), controller));
        }

        /// <summary>
        /// A recovery volume is one whose RAID type has level OneE.
        /// </summary>
        public static bool HasRecoveryVolumeOnSystem(PsiSystemDataModel systemData)
        {
            return systemData.VolumeCollection.Any(v =>
            {
                RaidTypeData raidType = systemData.GetRaidType(v.RaidType);
                return raidType != null && raidType.RaidLevel == RaidLevelDomain.OneE;
            });
        }

        /// <summary>
        /// The controller supports volumes, lists the level among its supported RAID types, and
        /// the disk type is known. A recovery volume also needs the recovery feature.
        /// </summary>
        public static bool DoesControllerSupportRAIDLevel(PsiSystemDataModel systemData, ControllerData controller, RaidTypeData raidType, DiskTypeDomain diskType)
        {
            if (controller == null || raidType == null || diskType == DiskTypeDomain.Undefined)
            {
                return false;
            }

            if (!systemData.IsFeatureSupported(SystemFeaturesDomain.VolumesAndArrays, controller))
            {
                return false;
            }

            if (raidType.RaidLevel == RaidLevelDomain.OneE && !systemData.IsFeatureSupported(SystemFeaturesDomain.RapidRecover, controller))
            {
                return false;
            }

            return GetSupportedRaidType(systemData, controller, raidType.RaidLevel) != null;
        }

        /// <summary>
        /// Fewest disks a new volume of the level is made of.
        /// </summary>
        internal static int GetMinimumDisks(RaidLevelDomain raidLevel)
        {
            switch (raidLevel)
            {
                case RaidLevelDomain.Raid5:
                    return 3;
                case RaidLevelDomain.Raid10:
                    return 4;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Most member disks of a new volume of the level (mirrors and recovery volumes have two,
        /// RAID 10 has two mirrored pairs).
        /// </summary>
        internal static int GetMaximumDisks(RaidLevelDomain raidLevel)
        {
            switch (raidLevel)
            {
                case RaidLevelDomain.Raid1:
                case RaidLevelDomain.OneE:
                    return 2;
                case RaidLevelDomain.Raid10:
                    return 4;
                default:
                    return int.MaxValue;
            }
        }

        /// <summary>
        /// The controller's supported RAID type of the level; null when it has none.
        /// </summary>
        internal static RaidTypeData GetSupportedRaidType(PsiSystemDataModel systemData, ControllerData controller, RaidLevelDomain raidLevel)
        {
            return (systemData.GetSupportedRaidTypes(controller) ?? new List<RaidTypeData>())
                .FirstOrDefault(r => r.IsSupported && r.RaidLevel == raidLevel);
        }

        /// <summary>
        /// The controller's available disks that it supports for the RAID type, grouped by disk type.
        /// </summary>
        internal static IEnumerable<IGrouping<DiskTypeDomain, DiskData>> GetSupportedAvailableDisksByType(PsiSystemDataModel systemData, ControllerData controller, RaidTypeData raidType)
        {
            return GetAvailableDisks(systemData, controller)
                .Where(d => DoesControllerSupportRAIDLevel(systemData, controller, raidType, d.DiskType))
                .GroupBy(d => d.DiskType);
        }

        /// <summary>
        /// A volume of the level can be made in one step when no recovery volume exists and some
        /// controller supports the level, has room for another volume and has enough available
        /// disks of one type it supports for that level.
        /// </summary>
        public static bool CanSimpleCreateVolumeOfType(PsiSystemDataModel systemData, RaidLevelDomain raidLevel)
        {
            if (systemData == null || HasRecoveryVolumeOnSystem(systemData))
            {
                return false;
            }

            foreach (ControllerData controller in systemData.ControllerCollection)
            {
                RaidTypeData raidType = GetSupportedRaidType(systemData, controller, raidLevel);
                if (raidType == null)
                {
                    continue;
                }

                if ((controller.MaxVolumesPerHBA != null && GetNumberOfVolumesOnController(controller) >= controller.MaxVolumesPerHBA) ||
                    controller.RemainingRaidVolumeCountAvailable == 0)
                {
                    continue;
                }

                // The disks of a quick-created volume are of one type (SimpleCreateConfirmViewModel).
                int disks = GetSupportedAvailableDisksByType(systemData, controller, raidType).Select(g => g.Count()).DefaultIfEmpty(0).Max();
                if (disks >= GetMinimumDisks(raidLevel))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The controller's default strip size for the level, from the model's default strip size
        /// tables (one for all-SSD arrays, one for the rest). An array with no disks counts as
        /// mixed. The controller is the first one of the given type.
        /// </summary>
        public static StripSizeDomain GetDefaultStripSize(PsiSystemDataModel systemData, RaidTypeData raidType, string controllerType, bool isSsd, int diskCount)
        {
            ControllerData controller = systemData.ControllerCollection.FirstOrDefault(c => c.ControllerType.ToString() == controllerType);
            if (controller == null || raidType == null)
            {
                return default(StripSizeDomain);
            }

            return systemData.GetDefaultStripSize(controller, raidType.RaidLevel, isSsd && diskCount > 0) ?? default(StripSizeDomain);
        }

        /// <summary>
        /// Size coercion (rounding volume sizes down) is a system feature.
        /// </summary>
        public static bool IsCoercionEnabled()
        {
            return PsiClient.Instance.SystemDataModel.IsFeatureSupported(SystemFeaturesDomain.Coercion);
        }

        /// <summary>
        /// The warning shown for another volume on an array when coercion is on.
        /// </summary>
        public static string GetCoercionWarning2
        {
            get { return L10N.IAStorViewModel.COERCION_WARNING_2; }
        }

        #endregion

        #region Disk rules

        public static bool DiskIs2Tb(DiskData disk)
        {
            return disk != null && disk.TotalSize > TWO_TB;
        }

        public static bool OromSupports2TbDisks(PsiSystemDataModel systemData, ControllerData controller)
        {
            return controller != null && systemData.IsFeatureSupported(SystemFeaturesDomain.Orom2TbDisks, controller);
        }

        /// <summary>
        /// The most disk phys on any one of the controllers, i.e. the most disks an array there can
        /// hold.
        /// </summary>
        public static int GetMaxRaidDisksOnControllers(List<ControllerData> controllers)
        {
            PsiSystemDataModel systemData = PsiClient.Instance.SystemDataModel;
            int max = 0;
            foreach (ControllerData controller in controllers ?? new List<ControllerData>())
            {
                if (controller == null)
                {
                    continue;
                }

                int count = (systemData.GetPhysForController(controller) ?? new List<PhyData>()).Count(p => p.Type == DeviceTypeDomain.HardDisk);
                max = Math.Max(max, count);
            }

            return max;
        }

        /// <summary>
        /// Hot spare disks on the controllers.
        /// </summary>
        public static int GetNumberOfSpareDisks(PsiSystemDataModel systemData, List<ControllerData> controllers)
        {
            return GetDisksOnControllers(systemData, controllers).Count(d => d.Usage == DiskUsageDomain.HSP);
        }

        #endregion

        /// <summary>
        /// Asks WPF to query every command's CanExecute again, on the UI thread.
        /// </summary>
        public static void RefreshCommandBinding()
        {
            Dispatcher dispatcher = Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
            if (dispatcher.CheckAccess())
            {
                CommandManager.InvalidateRequerySuggested();
            }
            else
            {
                dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
            }
        }
    }
}
