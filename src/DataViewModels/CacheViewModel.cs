using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using IAStorUtil.TableConverters;
using PSI;
using StorageCommon;

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// View-model for the cache acceleration of a controller: the cache volume on a solid-state
    /// disk, the disk or volume it accelerates, and the rules of what can be done with them. The
    /// state is read from the controller's disks and volumes each time it is asked for.
    /// </summary>
    public class CacheViewModel : BaseDataViewModel
    {
        #region Properties

        public NvcData CacheModel
        { get; private set; }

        /// <summary>
        /// The items drawn for the cache in the status graphic: the arrays holding an accelerated
        /// or single-disk volume, then the accelerated disks.
        /// </summary>
        public ObservableCollection<object> CacheGraphicComponents
        { get; private set; }

        public string CacheModeDisplay
        {
            get
            {
                return NvmTableConverters.GetCacheModeString(CacheModel, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The accelerated disk, else the accelerated volume, of the cache's controller; null when
        /// nothing is accelerated.
        /// </summary>
        public BaseDataViewModel AcceleratedDevice
        {
            get
            {
                ControllerViewModel controller = ParentControllerVM;
                if (controller == null)
                {
                    return null;
                }

                DiskViewModel disk = controller.AllAvailableDisksOnController.FirstOrDefault(d => d.IsAccelerated);
                if (disk != null)
                {
                    return disk;
                }

                return controller.Volumes.FirstOrDefault(v => v.IsVolAccelerated);
            }
        }

        public bool IsAccelerated
        {
            get
            {
                return AcceleratedDevice != null;
            }
        }

        /// <summary>
        /// True when a cache volume exists on the controller.
        /// </summary>
        public bool IsCacheOn
        {
            get
            {
                return CacheVolumes.Any();
            }
        }

        /// <summary>
        /// True while the driver runs an action or a volume of the controller is busy (created,
        /// initialized, rebuilt, verified or changing its cache).
        /// </summary>
        public bool IsBusy
        {
            get
            {
                ControllerViewModel controller = ParentControllerVM;
                return PSIClient.PsiClient.Instance.IsDriverBusy ||
                    (controller != null && controller.Volumes.Any(v => SystemData.IsVolumeBusy(v.VolumeModel)));
            }
        }

        /// <summary>
        /// A cache can be set up when none exists and an available solid-state disk can hold it.
        /// </summary>
        public bool CanEnableCache
        {
            get
            {
                ControllerViewModel controller = ParentControllerVM;
                return Helper.AdminUser && controller != null && !IsBusy && !IsCacheOn &&
                    controller.AllAvailableDisksOnController.Any(d => d.DiskModel != null &&
                        d.DiskModel.IsSsd &&
                        d.DiskModel.Usage == DiskUsageDomain.Jbod &&
                        d.DiskModel.State == DiskStateDomain.Normal &&
                        !d.DiskModel.IsSystemDisk &&
                        !d.DiskModel.IsHintingEnabled);
            }
        }

        /// <summary>
        /// Something can be accelerated when nothing is yet, a cache exists or can be set up, and
        /// a normal hard disk or a healthy volume other than the cache volume is there to
        /// accelerate.
        /// </summary>
        public bool CanAccelerate
        {
            get
            {
                ControllerViewModel controller = ParentControllerVM;
                if (!Helper.AdminUser || controller == null || IsBusy || IsAccelerated || !(IsCacheOn || CanEnableCache))
                {
                    return false;
                }

                return controller.AllAvailableDisksOnController.Any(d => d.DiskModel != null &&
                        !d.DiskModel.IsSsd &&
                        d.DiskModel.Usage == DiskUsageDomain.Jbod &&
                        d.DiskModel.State == DiskStateDomain.Normal) ||
                    controller.Volumes.Any(v => !v.RaidLevelIs(RaidLevelDomain.Cache) && !v.IsNgsa && v.IsNormalOrInitialized);
            }
        }

        public bool CanDisableCache
        {
            get
            {
                return Helper.AdminUser && !IsBusy && IsAccelerated;
            }
        }

        /// <summary>
        /// A cache volume that accelerates nothing can be removed, which makes its disk available
        /// again.
        /// </summary>
        public bool CanResetSsdToAvailable
        {
            get
            {
                return Helper.AdminUser && !IsBusy && IsCacheOn && !IsAccelerated;
            }
        }

        /// <summary>
        /// A cache can be disassociated from a device when the acceleration has failed.
        /// </summary>
        public bool CanDisassociate
        {
            get
            {
                return Helper.AdminUser && !IsBusy && IsCacheOn && AcceleratedStatusFailedCheck();
            }
        }

        private ControllerViewModel ParentControllerVM
        {
            get
            {
                if (SystemDataViewModel == null || SystemDataViewModel.Controllers == null || CacheModel == null)
                {
                    return null;
                }

                return SystemDataViewModel.Controllers.FirstOrDefault(c => c.ControllerModel != null &&
                    c.ControllerModel.ControllerID == CacheModel.ControllerID);
            }
        }

        private IEnumerable<VolumeViewModel> CacheVolumes
        {
            get
            {
                ControllerViewModel controller = ParentControllerVM;
                if (controller == null)
                {
                    return Enumerable.Empty<VolumeViewModel>();
                }

                return controller.Volumes.Where(v => v.RaidLevelIs(RaidLevelDomain.Cache));
            }
        }

        #endregion Properties

        #region Functions

        /// <summary>
        /// The cache's id is counted down from the top of the range, so that it is told apart
        /// from its controller and from every port, disk, array and volume when items are selected.
        /// </summary>
        public CacheViewModel(NvcData nvc)
            : base(uint.MaxValue - nvc.ControllerID)
        {
            CacheModel = nvc;
            CacheGraphicComponents = new ObservableCollection<object>();

            if (SystemData != null)
            {
                SetParentController(SystemData.GetControllerForNvc(nvc));
            }
        }

        /// <summary>
        /// True when a cache volume has failed, the accelerated disk is not normal, or the
        /// accelerated volume has failed.
        /// </summary>
        public bool AcceleratedStatusFailedCheck()
        {
            if (CacheVolumes.Any(v => v.VolumeModel.State == VolumeStateDomain.Failed))
            {
                return true;
            }

            BaseDataViewModel device = AcceleratedDevice;
            if (device is DiskViewModel disk)
            {
                return disk.DiskModel.State != DiskStateDomain.Normal;
            }

            if (device is VolumeViewModel volume)
            {
                return volume.VolumeModel.State == VolumeStateDomain.Failed;
            }

            return false;
        }

        public void UpdateCacheGraphicComponents()
        {
            CacheGraphicComponents.Clear();

            ControllerViewModel controller = ParentControllerVM;
            if (controller != null)
            {
                foreach (ArrayViewModel array in controller.Arrays)
                {
                    if (array.ArrayVolumes.Any(v => v.IsVolAccelerated || v.IsSingleDiskVolume))
                    {
                        CacheGraphicComponents.Add(array);
                    }
                }

                foreach (DiskViewModel disk in controller.AllAvailableDisksOnController)
                {
                    if (disk.IsAccelerated)
                    {
                        CacheGraphicComponents.Add(disk);
                    }
                }
            }

            OnPropertyChanged("CacheGraphicComponents");
        }

        /// <summary>
        /// The accelerated device and the cache volumes are found again on each read, and the SRT
        /// page raises the notifications right after this call, so there is nothing to do here.
        /// </summary>
        public void UpdateRelationships()
        {
        }

        public void FireNotifications()
        {
            OnPropertyChanged("CacheModeDisplay");
            OnPropertyChanged("AcceleratedDevice");
            OnPropertyChanged("IsAccelerated");
            OnPropertyChanged("IsCacheOn");
            OnPropertyChanged("IsBusy");
            OnPropertyChanged("CanEnableCache");
            OnPropertyChanged("CanAccelerate");
            OnPropertyChanged("CanDisableCache");
            OnPropertyChanged("CanResetSsdToAvailable");
            OnPropertyChanged("CanDisassociate");
        }

        /// <summary>
        /// A null value is not written to the model, but the display notification is still raised.
        /// </summary>
        public void UpdateCacheProperty(string propertyName, object propertyValue)
        {
            if (propertyName == null)
            {
                return;
            }

            if (propertyValue != null)
            {
                UpdateModelProperty(CacheModel, propertyName, propertyValue);
            }

            OnPropertyChanged("CacheModeDisplay");
        }

        #endregion Functions
    }
}
