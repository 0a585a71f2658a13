/*
 * Wraps one ArrayData row and keeps two observable lists, member disk view models and volume view
 * models, that UpdateRelationships and UpdateDiskAndVolumeHelpers rebuild from the controllers'
 * view models and that UpdateArrayDisks and UpdateArrayVolumes adjust one item at a time.
 * ArrayType, HasStatusEvent and NewVolumeRaidLevelsSupported are computed on each read, so every
 * method that changes the lists raises property-change notifications for the ones it affects.
 * AddVolumeCommand is enabled only when CanAddVolume and CanAddSupportedVolume both pass, and it
 * opens the create-another-volume dialog for this array. UpdateArrayProperty writes a changed
 * model value and raises the display property that depends on it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using IAStorViewModel.DialogViewModels;
using PSI;
using StorageCommon;

using IAStorViewModelUIHints = IAStorViewModel.L10N.IAStorViewModel;

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// View-model for a RAID array: its member disks, the volumes it holds, and the command that
    /// adds another volume in its free space.
    /// </summary>
    public class ArrayViewModel : BaseDataViewModel
    {
        /// <summary>
        /// Help topic keys: the first becomes this view model's HelpLink, the second is handed to
        /// the create-another-volume dialog.
        /// </summary>
        private const string mArrayHelpLink = "ManageArray";
        private const string mCreateAnotherVolumeHelpLink = "ManageArrayCreateVolume";

        /// <summary>
        /// An array holds at most two volumes.
        /// </summary>
        private const int mMaxVolumesPerArray = 2;

        /// <summary>
        /// Created on the first read of AddVolumeCommand; later reads return the same instance.
        /// </summary>
        private RelayCommand mAddVolumeCommand;

        #region Properties

        public ArrayData ArrayModel
        { get; protected set; }

        /// <summary>
        /// Only the constructor assigns these lists; afterwards they are cleared and refilled in
        /// place, so bindings to the same instances stay valid.
        /// </summary>
        public ObservableCollection<ArrayDiskViewModel> ArrayDisks
        { get; private set; }

        public ObservableCollection<VolumeViewModel> ArrayVolumes
        { get; private set; }

        public string Name
        {
            get
            {
                return ArrayModel.Array;
            }
        }

        /// <summary>
        /// The disk type shared by all member disks; Undefined when they differ or there are none.
        /// </summary>
        public DiskTypeDomain ArrayType
        {
            get
            {
                DiskTypeDomain type = DiskTypeDomain.Undefined;
                // Disks without a model neither set nor break the shared type, so a model-less
                // disk followed by an SSD gives SSD; SSD, SSD, HDD returns Undefined as soon as
                // the HDD is reached.
                bool first = true;
                foreach (ArrayDiskViewModel disk in ArrayDisks)
                {
                    if (disk.DiskModel == null)
                    {
                        continue;
                    }

                    if (first)
                    {
                        type = disk.DiskModel.DiskType;
                        first = false;
                    }
                    else if (type != disk.DiskModel.DiskType)
                    {
                        return DiskTypeDomain.Undefined;
                    }
                }

                return type;
            }
        }

        public string DisplayTotalSizeMB
        {
            get
            {
                return DisplaySizeMB(ArrayModel.TotalSize);
            }
        }

        public string DisplayFreeSizeMB
        {
            get
            {
                return DisplaySizeMB(ArrayModel.FreeSize);
            }
        }

        /// <summary>
        /// True when a volume is in any state but normal or initialized, or a member disk has a
        /// status event.
        /// </summary>
        public bool HasStatusEvent
        {
            get
            {
                // Volumes are checked before disks, and the first problem found ends the search.
                foreach (VolumeViewModel volume in ArrayVolumes)
                {
                    if (!volume.IsNormalOrInitialized)
                    {
                        return true;
                    }
                }

                foreach (ArrayDiskViewModel disk in ArrayDisks)
                {
                    if (disk.HasStatusEvent)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The supported RAID levels of the array's controllers that a new volume can use on
        /// exactly the member disks; each level once.
        /// </summary>
        public List<RaidLevelViewModel> NewVolumeRaidLevelsSupported
        {
            get
            {
                List<RaidLevelViewModel> levels = new List<RaidLevelViewModel>();
                // The member count is passed as both the fewest and the most, so a level qualifies
                // only for exactly this many disks; with 3 disks RAID 0 and RAID 5 pass while RAID
                // 1 (at most 2) and RAID 10 (at least 4) fail.
                int diskCount = ArrayDisks.Count;

                foreach (ControllerViewModel controllerVM in DataViewModelLookups.GetControllerVMsForArray(this))
                {
                    foreach (RaidLevelViewModel raidLevel in controllerVM.RaidLevels)
                    {
                        if (raidLevel.RaidTypeData != null &&
                            raidLevel.RaidTypeData.IsSupported &&
                            RaidLevelFitsDiskCount(raidLevel.RaidTypeData.RaidLevel, diskCount, diskCount) &&
                            !DataViewModelLookups.ContainsRaidType(levels, raidLevel))
                        {
                            levels.Add(raidLevel);
                        }
                    }
                }

                return levels;
            }
        }

        #endregion Properties

        #region Functions

        /// <summary>
        /// The base is built from array.ArrayID, so the array argument must not be null.
        /// </summary>
        public ArrayViewModel(ArrayData array)
            : base(array.ArrayID)
        {
            ArrayModel = array;
            ArrayDisks = new ObservableCollection<ArrayDiskViewModel>();
            ArrayVolumes = new ObservableCollection<VolumeViewModel>();
            Header = IAStorViewModelUIHints.UV_1_0_12;
            ManageHeader = IAStorViewModelUIHints.UV_11_5_3;
            HelpLink = mArrayHelpLink;

            if (SystemData != null)
            {
                // Each of the array's controllers is registered as a parent; CanAddVolume later
                // checks the per-controller volume limit against these ParentControllers.
                foreach (ControllerData controller in SystemData.GetControllersForArray(array))
                {
                    SetParentController(controller);
                }
            }
        }

        /// <summary>
        /// Whether some disk count from fewest to most suits the level (RAID 0, 1, 5 or 10) within
        /// its fewest and most disks. Other levels are never offered.
        /// </summary>
        internal static bool RaidLevelFitsDiskCount(RaidLevelDomain level, int fewest, int most)
        {
            switch (level)
            {
                case RaidLevelDomain.Raid0:
                case RaidLevelDomain.Raid1:
                case RaidLevelDomain.Raid5:
                case RaidLevelDomain.Raid10:
                    // The ranges must overlap: for RAID 5 with fewest 2 and most 6, Max(3, 2) = 3
                    // <= Min(MaxValue, 6) = 6, so it fits; for RAID 1 with fewest 3 and most 3,
                    // Max(2, 3) = 3 > Min(2, 3) = 2, so it does not.
                    return Math.Max(DataHelper.GetMinimumDisks(level), fewest) <= Math.Min(DataHelper.GetMaximumDisks(level), most);
                default:
                    return false;
            }
        }

        private static string DisplaySizeMB(ulong bytes)
        {
            // Uses binary megabytes in the current culture: 1,610,612,736 bytes gives "1,536.00
            // MB" under en-US formatting.
            return (bytes / (1024.0 * 1024.0)).ToString("N2", CultureInfo.CurrentCulture) + " MB";
        }

        /// <summary>
        /// Clears the current flag of this array's volumes other than the selected item.
        /// </summary>
        public void SelectItem(object table)
        {
            foreach (VolumeViewModel volume in ArrayVolumes)
            {
                // The item is compared by reference; the matching volume's flag is left as it was,
                // not set.
                if (volume != table)
                {
                    volume.IsCurrent = false;
                }
            }
        }

        /// <summary>
        /// A volume can be added by an administrator when the array has free space, room for
        /// another volume, healthy volumes and disks and no recovery, cache or Optane volume, and
        /// the controllers allow another RAID volume.
        /// </summary>
        public bool CanAddVolume(object parameter)
        {
            // The cheap checks on the user and the array come first: no free bytes or already two
            // volumes ends it at once.
            if (!Helper.AdminUser || ArrayModel == null || ArrayModel.FreeSize == 0 || ArrayVolumes.Count >= mMaxVolumesPerArray)
            {
                return false;
            }

            if (RemainingRaidVolumeCountAvailable == 0)
            {
                return false;
            }

            foreach (ControllerData controller in ParentControllers)
            {
                // A null MaxVolumesPerHBA means no per-controller limit is checked; the count
                // covers every volume on that controller, not just this array's.
                if (controller.MaxVolumesPerHBA != null && DataHelper.GetNumberOfVolumesOnController(controller) >= controller.MaxVolumesPerHBA)
                {
                    return false;
                }
            }

            foreach (VolumeViewModel volume in ArrayVolumes)
            {
                // The cache-level test reads RaidTypeData only after confirming RaidLevel is set.
                if (volume is RecoveryVolumeViewModel || volume.IsNgsa ||
                    (volume.RaidLevel != null && volume.RaidLevel.RaidTypeData.RaidLevel == RaidLevelDomain.Cache) ||
                    !volume.IsNormalOrInitialized)
                {
                    return false;
                }
            }

            foreach (ArrayDiskViewModel disk in ArrayDisks)
            {
                // A member disk with no model blocks adding, just like one that is not in Normal
                // state.
                if (disk.DiskModel == null || disk.DiskModel.State != DiskStateDomain.Normal)
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanAddSupportedVolume()
        {
            return NewVolumeRaidLevelsSupported.Count > 0;
        }

        #endregion Functions

        #region Commands

        public ICommand AddVolumeCommand
        {
            get
            {
                if (mAddVolumeCommand == null)
                {
                    // The && evaluates CanAddVolume first, so the supported-level list is only
                    // built when the basic checks pass.
                    mAddVolumeCommand = new RelayCommand(AddVolume, param => CanAddVolume(param) && CanAddSupportedVolume());
                }

                return mAddVolumeCommand;
            }
        }

        public void AddVolume(object parameter)
        {
            // The dialog works on this array; the service call names the UI assembly and the page
            // type that displays it.
            CreateAnotherVolumeDialogViewModel dialog = new CreateAnotherVolumeDialogViewModel(mCreateAnotherVolumeHelpLink, this);
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.CreateAnotherVolume");
        }

        #endregion Commands

        #region Column Relationships

        /// <summary>
        /// Rebuilds the member disk and volume lists from the controllers' view models.
        /// </summary>
        public void UpdateRelationships()
        {
            // The member disks are gathered again by UpdateDiskAndVolumeHelpers below.
            ArrayDisks.Clear();
            // Each disk view model refreshes its own relationships here, while the member list
            // itself stays empty until UpdateDiskAndVolumeHelpers refills it.
            foreach (ArrayDiskViewModel disk in DataViewModelLookups.GetArrayDiskVMsForArray(this))
            {
                disk.UpdateRelationships();
            }

            ArrayVolumes.Clear();
            foreach (VolumeViewModel volume in DataViewModelLookups.GetVolumeVMsForArray(this))
            {
                // The same volume view model can come back more than once from the lookup, so
                // duplicates are dropped.
                if (!DataViewModelLookups.ContainsVolume(ArrayVolumes, volume))
                {
                    ArrayVolumes.Add(volume);
                }
            }

            UpdateDiskAndVolumeHelpers();
        }

        /// <summary>
        /// Orders the member disks (master disk first in a recovery array, else by port) and
        /// recomputes each volume's rebuild targets and possible types.
        /// </summary>
        public void UpdateDiskAndVolumeHelpers()
        {
            // A member whose state or usage changed is taken out by the controller before this
            // runs (ControllerViewModel.UpdateParentArrayHelpers); the disks still in the array
            // are gathered again.
            foreach (ControllerViewModel controllerVM in DataViewModelLookups.GetControllerVMsForArray(this))
            {
                foreach (ArrayDiskViewModel disk in controllerVM.ArrayDisks)
                {
                    // A disk belongs when its model's Array name matches this array's name; the
                    // same disk view model can be listed by more than one controller, hence the
                    // duplicate check.
                    if (disk.DiskModel != null && ArrayModel != null && disk.DiskModel.Array == ArrayModel.Array && !DataViewModelLookups.ContainsDisk(ArrayDisks, disk))
                    {
                        ArrayDisks.Add(disk);
                    }
                }
            }

            IComparer<ArrayDiskViewModel> comparer;
            if (ArrayVolumes.Any(volume => volume is RecoveryVolumeViewModel))
            {
                comparer = new SortArrayDisksByMasterStatus();
            }
            else
            {
                comparer = new SortArrayDisksByPortName();
            }

            // The sorted order is applied with Move rather than Clear and Add, so the collection
            // keeps its instances and raises move notifications; for [B, A, C] sorted to [A, B,
            // C], A moves from index 1 to 0 and nothing else moves.
            List<ArrayDiskViewModel> sorted = ArrayDisks.OrderBy(disk => disk, comparer).ToList();
            for (int index = 0; index < sorted.Count; index++)
            {
                int oldIndex = ArrayDisks.IndexOf(sorted[index]);
                if (oldIndex != index)
                {
                    ArrayDisks.Move(oldIndex, index);
                }
            }

            foreach (VolumeViewModel volume in ArrayVolumes)
            {
                volume.UpdateHelpers();
            }

            // These properties are computed on each read, so bound views re-read them only after
            // these notifications.
            OnPropertyChanged("ArrayType");
            OnPropertyChanged("HasStatusEvent");
            OnPropertyChanged("NewVolumeRaidLevelsSupported");
        }

        public void UpdateArrayDisks(CollectionUpdateType type, ArrayDiskViewModel disk)
        {
            if (disk == null)
            {
                return;
            }

            if (type == CollectionUpdateType.Add)
            {
                if (!DataViewModelLookups.ContainsDisk(ArrayDisks, disk))
                {
                    ArrayDisks.Add(disk);
                }
            }
            else if (type == CollectionUpdateType.Remove)
            {
                // A member is matched by reference or by the same DeviceID, so a different view
                // model instance for the same physical disk is removed too.
                ArrayDiskViewModel member = ArrayDisks.FirstOrDefault(d => d == disk ||
                    (d.DiskModel != null && disk.DiskModel != null && d.DiskModel.DeviceID == disk.DiskModel.DeviceID));
                if (member != null)
                {
                    ArrayDisks.Remove(member);
                }
            }

            // The notifications are raised even when nothing was added or removed.
            OnPropertyChanged("ArrayDisks");
            OnPropertyChanged("HasStatusEvent");
        }

        public void UpdateArrayVolumes(CollectionUpdateType type, VolumeViewModel volume)
        {
            if (volume == null)
            {
                return;
            }

            if (type == CollectionUpdateType.Add)
            {
                if (!DataViewModelLookups.ContainsVolume(ArrayVolumes, volume))
                {
                    ArrayVolumes.Add(volume);
                }
            }
            else if (type == CollectionUpdateType.Remove)
            {
                // Volumes match by reference or by VolumeID, for the same reason as disks.
                VolumeViewModel member = ArrayVolumes.FirstOrDefault(v => v == volume ||
                    (v.VolumeModel != null && volume.VolumeModel != null && v.VolumeModel.VolumeID == volume.VolumeModel.VolumeID));
                if (member != null)
                {
                    ArrayVolumes.Remove(member);
                }
            }

            OnPropertyChanged("ArrayVolumes");
            OnPropertyChanged("HasStatusEvent");
        }

        #endregion Column Relationships

        #region Events

        /// <summary>
        /// A null value is not written to the model, but the dependent notifications are still
        /// raised.
        /// </summary>
        public void UpdateArrayProperty(string propertyName, object propertyValue)
        {
            if (propertyName == null)
            {
                return;
            }

            if (propertyValue != null)
            {
                // The value goes to UpdateModelProperty together with ArrayModel and the property
                // name.
                UpdateModelProperty(ArrayModel, propertyName, propertyValue);
            }

            // Model property names map to the display properties derived from them; any other name
            // raises nothing here.
            if (propertyName == "FreeSize")
            {
                OnPropertyChanged("DisplayFreeSizeMB");
            }
            else if (propertyName == "TotalSize")
            {
                OnPropertyChanged("DisplayTotalSizeMB");
            }
            else if (propertyName == "Array")
            {
                OnPropertyChanged("Name");
            }
        }

        #endregion Events
    }
}
