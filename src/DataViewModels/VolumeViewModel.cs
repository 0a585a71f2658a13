using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using IAStorViewModel.DialogViewModels;
using PSI;
using StorageCommon;

using TableConverters = IAStorUtil.TableConverters;
using IAStorViewModelUIHints = IAStorViewModel.L10N.IAStorViewModel;

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// View-model for a RAID volume: its data, its place in an array, the rules of what may be done
    /// with it, and the commands that open the volume dialogs.
    /// </summary>
    public class VolumeViewModel : BaseDataViewModel
    {
        private const string mVolumeHelpLink = "ManageVolumeProperties";
        private const string mVerifyRepairHelpLink = "ManageVolumeVerifyRepair";
        private const string mRaidWriteHoleHelpLink = "ManageVolumeRaidWriteHole";
        private const string mRebuildHelpLink = "ManageVolumeRebuild";

        /// <summary>
        /// Longest volume name accepted, in characters.
        /// </summary>
        private const int mMaxVolumeNameLength = 16;

        private RelayCommand mVerifyRepairCommand;
        private RelayCommand mChangeRaidWriteHoleCommand;
        private RelayCommand mRebuildCommand;

        #region Properties

        public VolumeData VolumeModel
        { get; protected set; }

        /// <summary>
        /// The array holding the volume; null until UpdateRelationships finds it.
        /// </summary>
        public ArrayViewModel ParentArray
        { get; protected set; }

        public RaidLevelViewModel RaidLevel
        { get; protected set; }

        public bool CreatePageContext
        {
            get;
            set;
        }

        /// <summary>
        /// Available disks on the volume's controllers that are large enough to replace a member.
        /// Refreshed by UpdateRelationships and by the array's UpdateDiskAndVolumeHelpers.
        /// </summary>
        public ObservableCollection<DiskViewModel> DisksAvailableToRebuildTo
        { get; private set; }

        /// <summary>
        /// RAID levels the volume can be migrated to with its disks plus the available ones.
        /// </summary>
        public List<RaidLevelViewModel> PossibleVolumeTypes
        { get; private set; }

        public string Name
        {
            get
            {
                return VolumeModel.Volume;
            }
        }

        public bool IsVolAccelerated
        {
            get
            {
                return VolumeModel.IsAccelerated;
            }
        }

        /// <summary>
        /// True when the volume's array has exactly one disk.
        /// </summary>
        public bool IsSingleDiskVolume
        {
            get
            {
                return DataViewModelLookups.GetDiskVMsForVolume(this).Count == 1;
            }
        }

        /// <summary>
        /// True for a volume of the Optane (NH) level.
        /// </summary>
        public bool IsNgsa
        {
            get
            {
                return RaidLevelIs(RaidLevelDomain.NH);
            }
        }

        /// <summary>
        /// The volume cache policy can be set by an administrator on a supported level whose
        /// volume may use write-back cache at all.
        /// </summary>
        public bool CanSetCachePolicyProperty
        {
            get
            {
                return Helper.AdminUser && VolumeModel.IsRaidLevelSupported && CanAllowWriteBackCache(null);
            }
        }

        /// <summary>
        /// Verify is offered to an administrator on a supported level, but not on the cache or
        /// Optane volumes.
        /// </summary>
        public virtual bool ShowVerify
        {
            get
            {
                return Helper.AdminUser && VolumeModel.IsRaidLevelSupported &&
                    !RaidLevelIs(RaidLevelDomain.Cache) && !IsNgsa;
            }
        }

        public virtual string StatusDisplay
        {
            get
            {
                return TableConverters.VolumeTableConverters.GetVolumeStatusDisplay(VolumeModel, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Returns null for any state not listed, and a fixed text when the RAID level is
        /// unsupported, whatever the state.
        /// </summary>
        public virtual string StatusDetailsDisplay
        {
            get
            {
                if (VolumeModel.IsRaidLevelSupported)
                {
                    switch (VolumeModel.State)
                    {
                        case VolumeStateDomain.Initialized:
                            return IAStorViewModelUIHints.UH_1_0_130;

                        case VolumeStateDomain.Initializing:
                        case VolumeStateDomain.NeedsVerify:
                            return IAStorViewModelUIHints.UH_1_0_131;

                        case VolumeStateDomain.NormalVerifying:
                            return IAStorViewModelUIHints.UH_1_0_132;

                        case VolumeStateDomain.Normal:
                            return IAStorViewModelUIHints.UH_1_0_133;

                        case VolumeStateDomain.Degraded:
                        case VolumeStateDomain.NeedsRebuildProtected:
                        case VolumeStateDomain.FailedRedundancyFromDegraded:
                            return IAStorViewModelUIHints.UH_1_0_134;

                        case VolumeStateDomain.Rebuilding:
                        case VolumeStateDomain.Rebuilding_NoRedundancy:
                        case VolumeStateDomain.Rebuilding_Migrating:
                            return IAStorViewModelUIHints.UH_1_0_160;

                        case VolumeStateDomain.RebuildInitRequested:
                        case VolumeStateDomain.NeedsWriteCacheInvalidate:
                        case VolumeStateDomain.InvalidatingCache:
                        case VolumeStateDomain.InvalidateCacheFailed:
                            return IAStorViewModelUIHints.UH_1_0_138;

                        case VolumeStateDomain.NeedsReplacement:
                        case VolumeStateDomain.FailedRedundancyFromNoRedundancy:
                            return IAStorViewModelUIHints.UH_1_0_141;

                        case VolumeStateDomain.Reserved:
                            return IAStorViewModelUIHints.UH_1_0_142;

                        case VolumeStateDomain.Failed:
                            return IAStorViewModelUIHints.UH_1_0_143;

                        case VolumeStateDomain.Locked:
                            return IAStorViewModelUIHints.UH_1_0_161;

                        default:
                            return null;
                    }
                }

                return IAStorViewModelUIHints.UH_9_5_50;
            }
        }

        /// <summary>
        /// Mirrored and parity levels keep redundant data, which rebuild, initialize and repair
        /// work on.
        /// </summary>
        private bool IsRedundant
        {
            get
            {
                return RaidLevelIs(RaidLevelDomain.Raid1) || RaidLevelIs(RaidLevelDomain.Raid5) ||
                    RaidLevelIs(RaidLevelDomain.Raid10) || RaidLevelIs(RaidLevelDomain.Raid1E);
            }
        }

        internal bool IsNormalOrInitialized
        {
            get
            {
                return VolumeModel.State == VolumeStateDomain.Normal || VolumeModel.State == VolumeStateDomain.Initialized;
            }
        }

        #endregion Properties

        #region Functions

        /// <summary>
        /// The RAID level is taken from the system data here, and replaced by the controller's own
        /// level view model once UpdateRelationships runs.
        /// </summary>
        public VolumeViewModel(VolumeData volume)
            : base(volume.VolumeID)
        {
            VolumeModel = volume;
            DisksAvailableToRebuildTo = new ObservableCollection<DiskViewModel>();
            PossibleVolumeTypes = new List<RaidLevelViewModel>();
            Header = IAStorViewModelUIHints.UV_1_0_11;
            ManageHeader = IAStorViewModelUIHints.UV_11_5_2;
            HelpLink = mVolumeHelpLink;

            if (SystemData != null)
            {
                foreach (ControllerData controller in SystemData.GetControllersForVolume(volume))
                {
                    SetParentController(controller);
                }

                RaidTypeData raidType = SystemData.GetRaidTypeForVolume(volume);
                if (raidType != null)
                {
                    RaidLevel = new RaidLevelViewModel(raidType);
                }
            }
        }

        internal bool RaidLevelIs(RaidLevelDomain level)
        {
            return RaidLevel != null && RaidLevel.RaidTypeData != null && RaidLevel.RaidTypeData.RaidLevel == level;
        }

        /// <summary>
        /// A name must be 1 to 16 printable ASCII characters and must not be used by another volume.
        /// Returns the error text, or null when the name is accepted.
        /// </summary>
        /// <param name="name">The proposed name.</param>
        /// <param name="context">The system data to look for the name in; the current system when null.</param>
        public static string ValidateVolumeName(string name, object context)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Length > mMaxVolumeNameLength || name.Any(c => c < ' ' || c > '~'))
            {
                return IAStorViewModelUIHints.UH_1_0_190;
            }

            PsiSystemDataModel systemData = context as PsiSystemDataModel ?? PSIClient.PsiClient.Instance.SystemDataModel;
            if (systemData != null && systemData.VolumeCollection.Any(volume => name.Equals(volume.Volume)))
            {
                return IAStorViewModelUIHints.UH_1_0_191;
            }

            return null;
        }

        #endregion Functions

        #region Rules

        /// <summary>
        /// A redundant volume that lost a member, and is not busy, can be rebuilt onto an available
        /// disk.
        /// </summary>
        public virtual bool CanRebuild(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported && IsRedundant && !SystemData.IsVolumeBusy(VolumeModel))
            {
                switch (VolumeModel.State)
                {
                    case VolumeStateDomain.Degraded:
                    case VolumeStateDomain.NeedsRebuildProtected:
                    case VolumeStateDomain.FailedRedundancyFromDegraded:
                    case VolumeStateDomain.FailedRedundancyFromNoRedundancy:
                    case VolumeStateDomain.NeedsReplacement:
                        return DisksAvailableToRebuildTo.Count > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Any volume that is not failed, locked or pending can be renamed.
        /// </summary>
        public virtual bool CanRename(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported)
            {
                if (VolumeModel.State != VolumeStateDomain.Failed &&
                    VolumeModel.State != VolumeStateDomain.Locked &&
                    VolumeModel.State != VolumeStateDomain.Pending)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A redundant volume whose redundant data was never initialized can be initialized while it
        /// is healthy and not busy.
        /// </summary>
        public virtual bool CanInitialize(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported && IsRedundant && !SystemData.IsVolumeBusy(VolumeModel))
            {
                if (IsNormalOrInitialized && VolumeModel.IsInitialized == false)
                {
                    return true;
                }
            }

            return false;
        }

        public virtual bool CanChangeType(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported && !SystemData.IsVolumeBusy(VolumeModel))
            {
                if (IsNormalOrInitialized && PossibleVolumeTypes.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Write-back cache can be turned on for a healthy, idle volume that is not already
        /// write-back.
        /// </summary>
        public virtual bool CanEnableWriteBackCache(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported && !SystemData.IsVolumeBusy(VolumeModel))
            {
                if (IsNormalOrInitialized &&
                    CanAllowWriteBackCache(null) &&
                    VolumeModel.CachePolicy != VolumeCachePolicyDomain.WriteBackFlushBehind &&
                    VolumeModel.CachePolicy != VolumeCachePolicyDomain.WriteBackFlushAhead)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Turning write-back off is safe in any state, so only the policy is checked.
        /// </summary>
        public virtual bool CanDisableWriteBackCache(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported)
            {
                if (VolumeModel.CachePolicy == VolumeCachePolicyDomain.WriteBackFlushBehind ||
                    VolumeModel.CachePolicy == VolumeCachePolicyDomain.WriteBackFlushAhead)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only a redundant volume holds the data a repair needs; the others can only be verified.
        /// </summary>
        public virtual bool CanRepair(object parameter)
        {
            return IsRedundant;
        }

        /// <summary>
        /// An accelerated volume, the cache volume and an Optane volume never use write-back cache.
        /// </summary>
        public bool CanAllowWriteBackCache(object parameter)
        {
            return !IsVolAccelerated && !IsNgsa && !RaidLevelIs(RaidLevelDomain.Cache);
        }

        #endregion Rules

        #region Commands

        public ICommand VerifyRepairCommand
        {
            get
            {
                if (mVerifyRepairCommand == null)
                {
                    mVerifyRepairCommand = new RelayCommand(VerifyRepair, CanVerifyRepair);
                }

                return mVerifyRepairCommand;
            }
        }

        /// <summary>
        /// The results are shown only when the dialog closed after a successful verify.
        /// </summary>
        public void VerifyRepair(object parameter)
        {
            VerifyRepairDialogViewModel dialog = new VerifyRepairDialogViewModel(mVerifyRepairHelpLink, this);
            if (ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.VerifyRepair"))
            {
                VerifyResultsViewModel results = new VerifyResultsViewModel(dialog.AutoRepair, (uint)VolumeModel.VerificationErrors, VolumeModel.Volume);
                ServiceLocator.Resolve<IDialogService>().ShowDialog(this, results, "IAStorUI", "IAStorUI.Pages.Dialogs.VerifyResults");
            }
        }

        public bool CanVerifyRepair(object parameter)
        {
            return ShowVerify && IsNormalOrInitialized && !SystemData.IsVolumeBusy(VolumeModel);
        }

        public ICommand ChangeRaidWriteHoleCommand
        {
            get
            {
                if (mChangeRaidWriteHoleCommand == null)
                {
                    mChangeRaidWriteHoleCommand = new RelayCommand(ChangeRaidWriteHole, CanChangeRaidWriteHole);
                }

                return mChangeRaidWriteHoleCommand;
            }
        }

        public void ChangeRaidWriteHole(object parameter)
        {
            ChangeRaidWriteHoleDialogViewModel dialog = new ChangeRaidWriteHoleDialogViewModel(mRaidWriteHoleHelpLink, this);
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.ChangeRaidWriteHole");
        }

        /// <summary>
        /// The write hole belongs to parity volumes, so only a healthy, idle RAID 5 volume offers
        /// the change.
        /// </summary>
        public bool CanChangeRaidWriteHole(object parameter)
        {
            return Helper.AdminUser && VolumeModel.IsRaidLevelSupported && RaidLevelIs(RaidLevelDomain.Raid5) &&
                IsNormalOrInitialized && !SystemData.IsVolumeBusy(VolumeModel);
        }

        public ICommand RebuildCommand
        {
            get
            {
                if (mRebuildCommand == null)
                {
                    mRebuildCommand = new RelayCommand(Rebuild, CanRebuild);
                }

                return mRebuildCommand;
            }
        }

        public void Rebuild(object parameter)
        {
            RebuildVolumeDialogViewModel dialog = new RebuildVolumeDialogViewModel(mRebuildHelpLink, this);
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.RebuildVolume");
        }

        #endregion Commands

        #region Column Relationships

        public virtual void UpdateRelationships()
        {
            RaidLevelViewModel raidLevel = DataViewModelLookups.GetRaidLevelVMForVolume(this);
            if (raidLevel != null)
            {
                RaidLevel = raidLevel;
            }

            UpdateHelpers();
        }

        /// <summary>
        /// Finds the parent array when it is known (it may be added after the volume) and recomputes
        /// the rebuild targets and the possible volume types from the current disks.
        /// </summary>
        internal void UpdateHelpers()
        {
            ArrayViewModel parentArray = DataViewModelLookups.GetArrayVMForVolume(this);
            if (parentArray != null)
            {
                ParentArray = parentArray;
            }

            UpdateDisksAvailableToRebuildTo();
            UpdatePossibleVolumeTypes();
            OnPropertyChanged("DisksAvailableToRebuildTo");
            OnPropertyChanged("PossibleVolumeTypes");
        }

        /// <summary>
        /// A target is a normal, available (JBOD) or spare disk, not the system disk, not
        /// accelerated or hinting, and at least as large as the smallest member disk.
        /// </summary>
        private void UpdateDisksAvailableToRebuildTo()
        {
            DisksAvailableToRebuildTo.Clear();

            ulong memberSize = 0;
            if (ParentArray != null)
            {
                foreach (ArrayDiskViewModel member in ParentArray.ArrayDisks)
                {
                    if (member.DiskModel != null && (memberSize == 0 || member.DiskModel.TotalSize < memberSize))
                    {
                        memberSize = member.DiskModel.TotalSize;
                    }
                }
            }

            foreach (ControllerViewModel controllerVM in DataViewModelLookups.GetControllerVMsForVolume(this))
            {
                foreach (DiskViewModel disk in controllerVM.NonArrayDisks)
                {
                    DiskData data = disk.DiskModel;
                    if (data != null &&
                        data.State == DiskStateDomain.Normal &&
                        (data.Usage == DiskUsageDomain.Jbod || data.Usage == DiskUsageDomain.HSP) &&
                        !data.IsSystemDisk &&
                        !data.IsHintingEnabled &&
                        !disk.IsAccelerated &&
                        data.TotalSize >= memberSize &&
                        !DataViewModelLookups.ContainsDisk(DisksAvailableToRebuildTo, disk))
                    {
                        DisksAvailableToRebuildTo.Add(disk);
                    }
                }
            }
        }

        /// <summary>
        /// Migrations keep the member disks and may add available ones: RAID 0 to RAID 5, RAID 1
        /// to RAID 0, 5 or 10, RAID 10 to RAID 5, and a recovery volume back to RAID 1. The target
        /// must be a supported level of the volume's controller and fit the disk count.
        /// </summary>
        private void UpdatePossibleVolumeTypes()
        {
            PossibleVolumeTypes.Clear();

            if (RaidLevel == null || RaidLevel.RaidTypeData == null || ParentArray == null)
            {
                return;
            }

            RaidLevelDomain[] targets;
            switch (RaidLevel.RaidTypeData.RaidLevel)
            {
                case RaidLevelDomain.Raid0:
                    targets = new[] { RaidLevelDomain.Raid5 };
                    break;
                case RaidLevelDomain.Raid1:
                    targets = new[] { RaidLevelDomain.Raid0, RaidLevelDomain.Raid5, RaidLevelDomain.Raid10 };
                    break;
                case RaidLevelDomain.Raid10:
                    targets = new[] { RaidLevelDomain.Raid5 };
                    break;
                case RaidLevelDomain.OneE:
                    targets = new[] { RaidLevelDomain.Raid1 };
                    break;
                default:
                    return;
            }

            int diskCount = ParentArray.ArrayDisks.Count;
            foreach (ControllerViewModel controllerVM in DataViewModelLookups.GetControllerVMsForVolume(this))
            {
                foreach (RaidLevelViewModel raidLevel in controllerVM.RaidLevels)
                {
                    if (raidLevel.RaidTypeData != null &&
                        raidLevel.RaidTypeData.IsSupported &&
                        targets.Contains(raidLevel.RaidTypeData.RaidLevel) &&
                        ArrayViewModel.RaidLevelFitsDiskCount(raidLevel.RaidTypeData.RaidLevel, diskCount, diskCount + DisksAvailableToRebuildTo.Count) &&
                        !DataViewModelLookups.ContainsRaidType(PossibleVolumeTypes, raidLevel))
                    {
                        PossibleVolumeTypes.Add(raidLevel);
                    }
                }
            }
        }

        #endregion Column Relationships

        #region Events

        /// <summary>
        /// A null value is not written to the model, but the dependent notifications are still
        /// raised.
        /// </summary>
        public void UpdateVolumeProperty(string propertyName, object propertyValue)
        {
            if (propertyName == null)
            {
                return;
            }

            if (propertyValue != null)
            {
                UpdateModelProperty(VolumeModel, propertyName, propertyValue);
            }

            if (propertyName == "State")
            {
                OnPropertyChanged("StatusDisplay");
                OnPropertyChanged("StatusDetailsDisplay");
                OnPropertyChanged("ShowVerify");
                OnPropertyChanged("IsRelated");
            }
            else if (propertyName == "Volume")
            {
                OnPropertyChanged("Name");
            }
            else if (propertyName == "RaidType")
            {
                UpdateRelationships();
                OnPropertyChanged("RaidLevel");
                OnPropertyChanged("IsNgsa");
                OnPropertyChanged("ShowVerify");
            }
            else if (propertyName == "CachePolicy")
            {
                OnPropertyChanged("CanSetCachePolicyProperty");
            }
            else if (propertyName == "IsAccelerated")
            {
                OnPropertyChanged("IsVolAccelerated");
                OnPropertyChanged("CanSetCachePolicyProperty");
            }
            else if (propertyName == "IrrtSyncPolicy")
            {
                // The update mode of a recovery volume (RecoveryVolumeViewModel).
                OnPropertyChanged("OnRequestMode");
                OnPropertyChanged("UpdateModeDisplay");
                OnPropertyChanged("ShowVerify");
            }
        }

        #endregion Events
    }
}
