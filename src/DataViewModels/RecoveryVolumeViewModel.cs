/*
 * View model for a two-disk recovery volume. It works out which array disk is the master and which
 * is the recovery copy, maps the volume state to status text, and decides which management
 * commands an administrator may run. Each command is a lazily built RelayCommand that pairs an
 * execute method with a Can... predicate. The predicates read VolumeModel.State, the sync policy
 * and the two disk states. Most execute methods show a confirmation dialog and, only on Yes, hand
 * a volume action to ActionHelper to run asynchronously.
 */
using System;
using System.Windows.Input;
using System.Windows.Forms;
using PSI;
using System.Globalization;
using IAStorViewModel.DialogViewModels;
using static IAStorViewModel.StorageActionHelper;

using TableConverters = IAStorUtil.TableConverters;
using IAStorViewModelUIHints = IAStorViewModel.L10N.IAStorViewModel;

namespace IAStorViewModel.DataViewModels
{
    public class RecoveryVolumeViewModel : VolumeViewModel
    {
        /// <summary>
        /// Backing fields for the command properties below; each stays null until its property is
        /// first read and is then reused, so every binding gets the same RelayCommand instance.
        /// </summary>
        private RelayCommand mReverseSyncCommand;
        private RelayCommand mUpdateCommand;
        private RelayCommand mChangeUpdateModeCommand;
        private RelayCommand mAccessMasterDiskFilesCommand;
        private RelayCommand mHideMasterDiskFilesCommand;
        private RelayCommand mAccessRecoveryDiskFilesCommand;
        private RelayCommand mHideRecoveryDiskFilesCommand;
        private RelayCommand mSwapMasterAndRecoveryDisksCommand;

        /// <summary>
        /// Scans the parent array in order and returns the first disk whose model reports
        /// IsMasterDisk, or null if none does or the array has no disks.
        /// </summary>
        public ArrayDiskViewModel MasterDisk
        {
            get
            {
                foreach (ArrayDiskViewModel slice in ParentArray.ArrayDisks)
                {
                    if (slice.DiskModel.IsMasterDisk)
                    {
                        return slice;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The first disk that is not flagged as master. With a master and a recovery disk this is
        /// the other one; with no non-master disk it is null.
        /// </summary>
        public ArrayDiskViewModel RecoveryDisk
        {
            get
            {
                foreach (ArrayDiskViewModel slice in ParentArray.ArrayDisks)
                {
                    if (!slice.DiskModel.IsMasterDisk)
                    {
                        return slice;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// True only when the volume's sync policy is OnRequest; any other policy counts as
        /// automatic and yields false.
        /// </summary>
        public bool OnRequestMode
        {
            get
            {
                if (VolumeModel.IrrtSyncPolicy == StorageCommon.IrrtSyncDomain.OnRequest)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Rebuild is recommended only to an admin, only in a degraded, failed-redundancy,
        /// needs-replacement or rebuilding state, and only if at least one disk is free to rebuild
        /// to. Unlike CanRebuild, it does not check IsRaidLevelSupported and accepts fewer states
        /// (no cache-invalidate or rebuild-init states).
        /// </summary>
        public bool RecommendRebuild
        {
            get
            {
                if (Helper.AdminUser)
                {
                    Boolean inRebuildState = false;
                    switch (VolumeModel.State)
                    {
                        case StorageCommon.VolumeStateDomain.NeedsRebuildProtected:
                        case StorageCommon.VolumeStateDomain.Degraded:
                        case StorageCommon.VolumeStateDomain.FailedRedundancyFromDegraded:
                        case StorageCommon.VolumeStateDomain.NeedsReplacement:
                        case StorageCommon.VolumeStateDomain.FailedRedundancyFromNoRedundancy:
                        case StorageCommon.VolumeStateDomain.Rebuilding:
                        case StorageCommon.VolumeStateDomain.Rebuilding_NoRedundancy:
                        case StorageCommon.VolumeStateDomain.Rebuilding_Migrating:
                            inRebuildState = true;
                            break;
                        default:
                            inRebuildState = false;
                            break;
                    }

                    // Both conditions are needed: in state Degraded with DisksAvailableToRebuildTo
                    // empty, the result is false.
                    if (inRebuildState && DisksAvailableToRebuildTo.Count > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Verify is offered to admins only while the volume updates automatically; in on-request
        /// mode it is hidden.
        /// </summary>
        public override Boolean ShowVerify
        {
            get
            {
                if (Helper.AdminUser && !OnRequestMode)
                {
                    return true;
                }
                return false;
            }
        }

        public override string StatusDisplay
        {
            get
            {
                return TableConverters.VolumeTableConverters.GetVolumeStatusDisplay(VolumeModel, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Maps each volume state to a localized detail string; several states share one message,
        /// for example all the rebuilding variants.
        /// </summary>
        public override string StatusDetailsDisplay
        {
            get
            {
                // When the RAID level is not supported, the state is ignored and the single
                // fallback message at the end is returned.
                if (VolumeModel.IsRaidLevelSupported)
                {
                    switch (VolumeModel.State)
                    {
                        case StorageCommon.VolumeStateDomain.Initializing:
                        case StorageCommon.VolumeStateDomain.NeedsVerify:
                            return IAStorViewModelUIHints.UH_1_0_131;

                        case StorageCommon.VolumeStateDomain.NormalVerifying:
                            return IAStorViewModelUIHints.UH_1_0_132;

                        case StorageCommon.VolumeStateDomain.Normal:
                            return IAStorViewModelUIHints.UH_1_0_133;

                        case StorageCommon.VolumeStateDomain.NeedsRebuildProtected:
                        case StorageCommon.VolumeStateDomain.Rebuilding:
                        case StorageCommon.VolumeStateDomain.FailedRedundancyFromDegraded:
                        case StorageCommon.VolumeStateDomain.Rebuilding_NoRedundancy:
                        case StorageCommon.VolumeStateDomain.Rebuilding_Migrating:
                            return IAStorViewModelUIHints.UH_1_0_160;

                        case StorageCommon.VolumeStateDomain.NeedsUpdate:
                        case StorageCommon.VolumeStateDomain.Failed:
                        case StorageCommon.VolumeStateDomain.RebuildInitFailed_NoRedundancy:
                            return IAStorViewModelUIHints.UH_1_0_135;

                        case StorageCommon.VolumeStateDomain.RecoveryVolumeDataExposed:
                            return IAStorViewModelUIHints.UH_1_0_136;

                        case StorageCommon.VolumeStateDomain.RebuildInitRequested:
                        case StorageCommon.VolumeStateDomain.NeedsWriteCacheInvalidate:
                        case StorageCommon.VolumeStateDomain.InvalidatingCache:
                        case StorageCommon.VolumeStateDomain.InvalidateCacheFailed:
                            return IAStorViewModelUIHints.UH_1_0_138;

                        case StorageCommon.VolumeStateDomain.RecoveryVolumeDataHidden:
                            return IAStorViewModelUIHints.UH_1_0_139;

                        case StorageCommon.VolumeStateDomain.NeedsReplacement:
                        case StorageCommon.VolumeStateDomain.FailedRedundancyFromNoRedundancy:
                            return IAStorViewModelUIHints.UH_1_0_141;

                        case StorageCommon.VolumeStateDomain.Reserved:
                            return IAStorViewModelUIHints.UH_1_0_142;

                        // States not listed here give null, so a binding receives no detail text
                        // instead of a default message.
                        default:
                            return null;
                    }
                }

                return IAStorViewModelUIHints.UH_9_5_50;
            }
        }

        /// <summary>
        /// Chooses between the two localized mode labels by OnRequestMode.
        /// </summary>
        public string UpdateModeDisplay
        {
            get
            {
                if(OnRequestMode)
                {
                    return IAStorViewModelUIHints.UH_1_0_25;
                }
                return IAStorViewModelUIHints.UH_1_0_26;
            }
        }

        /// <summary>
        /// All state comes from the volume data passed to the base view model; this class adds no
        /// fields beyond the lazily created commands.
        /// </summary>
        public RecoveryVolumeViewModel(VolumeData vt) : base(vt) { }

        /// <summary>
        /// Needs an admin, a supported RAID level, one of the listed degraded, rebuilding or
        /// cache-invalidation states, and at least one disk to rebuild to.
        /// </summary>
        public override bool CanRebuild(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported)
            {
                bool inRebuildState = false;
                switch (VolumeModel.State)
                {
                    case StorageCommon.VolumeStateDomain.NeedsRebuildProtected:
                    case StorageCommon.VolumeStateDomain.Degraded:
                    case StorageCommon.VolumeStateDomain.RebuildInitRequested:
                    case StorageCommon.VolumeStateDomain.InvalidateCacheFailed:
                    case StorageCommon.VolumeStateDomain.NeedsWriteCacheInvalidate:
                    case StorageCommon.VolumeStateDomain.Rebuilding:
                    case StorageCommon.VolumeStateDomain.InvalidatingCache:
                    case StorageCommon.VolumeStateDomain.FailedRedundancyFromNoRedundancy:
                    case StorageCommon.VolumeStateDomain.FailedRedundancyFromDegraded:
                    case StorageCommon.VolumeStateDomain.NeedsReplacement:
                    case StorageCommon.VolumeStateDomain.Rebuilding_NoRedundancy:
                    case StorageCommon.VolumeStateDomain.Rebuilding_Migrating:
                        inRebuildState = true;
                        break;
                    default:
                        inRebuildState = false;
                        break;
                }

                if (inRebuildState && DisksAvailableToRebuildTo.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rename is allowed while the volume is busy or in state Initialized or Normal; any other
        /// state, such as Degraded, blocks it.
        /// </summary>
        public override bool CanRename(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported)
            {
                if (SystemData.IsVolumeBusy(VolumeModel) ||
                    VolumeModel.State == StorageCommon.VolumeStateDomain.Initialized ||
                    VolumeModel.State == StorageCommon.VolumeStateDomain.Normal)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Allowed only when the state is Initialized but the model's IsInitialized flag is still
        /// false.
        /// </summary>
        public override bool CanInitialize(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported)
            {
                if (VolumeModel.State == StorageCommon.VolumeStateDomain.Initialized &&
                    VolumeModel.IsInitialized == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Type change needs state Initialized, at least one possible target type and, when
        /// container support is on, no mix of internal and external ports among the array's disks.
        /// </summary>
        public override bool CanChangeType(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported)
            {
                Boolean hasMixedPorts = false;
                UInt32 internalPortCount = 0, externalPortCount = 0;
                // Ports are counted only when this feature is supported; otherwise hasMixedPorts
                // stays false and the port check passes.
                if (SystemData.IsFeatureSupported(StorageCommon.SystemFeaturesDomain.Rr8ImsmContainerSupport, this.ParentControllers))
                {
                    foreach (ArrayDiskViewModel disk in ParentArray.ArrayDisks)
                    {
                        // Disks with no port model are not counted on either side.
                        if (disk.Port.PortModel != null)
                        {
                            if (disk.Port.IsExternal == false)
                            {
                                internalPortCount++;
                            }
                            else
                            {
                                externalPortCount++;
                            }
                        }
                    }
                    // Example: two internal ports and one external port give counts 2 and 1, so
                    // the ports are mixed and CanChangeType returns false.
                    if (((internalPortCount > 0) && (externalPortCount > 0)))
                    {
                        hasMixedPorts = true;
                    }
                }
                if (VolumeModel.State == StorageCommon.VolumeStateDomain.Initialized &&
                    hasMixedPorts == false &&
                    PossibleVolumeTypes.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Write-back can be enabled only on an idle volume in state Initialized or Normal whose
        /// policy is still WriteThrough and that passes CanAllowWriteBackCache.
        /// </summary>
        public override bool CanEnableWriteBackCache(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported && !SystemData.IsVolumeBusy(VolumeModel))
            {
                if ((VolumeModel.State == StorageCommon.VolumeStateDomain.Initialized ||
                    VolumeModel.State == StorageCommon.VolumeStateDomain.Normal) &&
                    CanAllowWriteBackCache(null) &&
                    VolumeModel.CachePolicy == StorageCommon.VolumeCachePolicyDomain.WriteThrough)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike enabling, disabling is also allowed while the volume is busy, but only if one of
        /// the two write-back policies is active.
        /// </summary>
        public override bool CanDisableWriteBackCache(object parameter)
        {
            if (Helper.AdminUser && VolumeModel.IsRaidLevelSupported)
            {
                if (SystemData.IsVolumeBusy(VolumeModel) ||
                    VolumeModel.State == StorageCommon.VolumeStateDomain.Initialized ||
                    VolumeModel.State == StorageCommon.VolumeStateDomain.Normal)
                {
                    if (VolumeModel.CachePolicy == StorageCommon.VolumeCachePolicyDomain.WriteBackFlushBehind ||
                        VolumeModel.CachePolicy == StorageCommon.VolumeCachePolicyDomain.WriteBackFlushAhead)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true with no check on user or state.
        /// </summary>
        public override bool CanRepair(object parameter)
        {
            return true;
        }

        public ICommand ReverseSyncCommand
        {
            get
            {
                // Built on first read and cached; later reads return the same command.
                if (mReverseSyncCommand == null)
                {
                    mReverseSyncCommand = new RelayCommand(ReverseSync, CanReverseSync);
                }

                return mReverseSyncCommand;
            }
        }

        /// <summary>
        /// Asks for confirmation and, on Yes, queues a sync action on this volume.
        /// </summary>
        public void ReverseSync(object parameter)
        {
            SimpleDialogViewModel vm = new SimpleDialogViewModel(IAStorViewModelUIHints.UD_1_0_119, IAStorViewModelUIHints.UD_1_0_120, "ManageRecoveryRecoverData", SimpleDialogButton.YesNo);
            vm.AddContentItem(SimplePopupIcon.WarningImage, IAStorViewModelUIHints.UD_1_0_121);
            vm.AddContentItem(SimplePopupIcon.InformationImage, IAStorViewModelUIHints.UD_1_0_96);
            // No is the default button, so pressing Enter declines the sync.
            vm.NoButtonDefault = true;
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, vm, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");
            // The result is read after ShowDialog returns; any answer other than Yes leaves the
            // volume untouched.
            if (vm.Result == DialogResult.Yes)
            {
                VolumeIrrtSyncAction syncAction = VolumeIrrtSyncAction.Create();
                syncAction.Volume = VolumeModel;
                ActionHelper.ApplyAsynchronousAction(syncAction);
            }
        }

        /// <summary>
        /// Offered to admins only in the Failed, NeedsUpdate or RebuildInitFailed_NoRedundancy
        /// states.
        /// </summary>
        public Boolean CanReverseSync(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (VolumeModel.State == StorageCommon.VolumeStateDomain.RebuildInitFailed_NoRedundancy ||
                    VolumeModel.State == StorageCommon.VolumeStateDomain.NeedsUpdate ||
                    VolumeModel.State == StorageCommon.VolumeStateDomain.Failed)
                {
                    return true;
                }
            }

            return false;
        }

        public ICommand UpdateCommand
        {
            get
            {
                if (mUpdateCommand == null)
                {
                    mUpdateCommand = new RelayCommand(Update, CanUpdate);
                }

                return mUpdateCommand;
            }
        }

        /// <summary>
        /// Opens the update-data dialog and passes this view model to it; no action is queued here.
        /// </summary>
        public void Update(object parameter)
        {
            UpdateDataDialogViewModel update = new UpdateDataDialogViewModel("ManageRecoveryUpdateData", this);
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, update, "IAStorUI", "IAStorUI.Pages.Dialogs.UpdateData");
        }

        /// <summary>
        /// Allowed for admins only while the volume is Normal or NormalVerifying.
        /// </summary>
        public Boolean CanUpdate(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (VolumeModel.State == StorageCommon.VolumeStateDomain.NormalVerifying ||
                    VolumeModel.State == StorageCommon.VolumeStateDomain.Normal)
                {
                    return true;
                }
            }

            return false;
        }

        public ICommand ChangeUpdateModeCommand
        {
            get
            {
                if (mChangeUpdateModeCommand == null)
                {
                    mChangeUpdateModeCommand = new RelayCommand(ChangeUpdateMode, CanChangeUpdateMode);
                }

                return mChangeUpdateModeCommand;
            }
        }

        /// <summary>
        /// Switches the sync mode to the opposite of the current one. The matching dialog and
        /// action are chosen first, and the action runs only if the user answers Yes.
        /// </summary>
        public void ChangeUpdateMode(object parameter)
        {
            SimpleDialogViewModel vm = null;
            PsiAction action = null;

            // On-request mode leads to the automatic-sync action, and automatic mode leads to the
            // manual-sync action.
            if (OnRequestMode)
            {
                vm = new SimpleDialogViewModel(IAStorViewModelUIHints.UD_1_0_270, IAStorViewModelUIHints.UD_1_0_271, "ManageRecoveryChangeMode", SimpleDialogButton.YesNo);
                vm.AddContentItem(SimplePopupIcon.InformationImage, IAStorViewModelUIHints.UD_1_0_272);

                VolumeIrrtSetAutomaticSyncAction a = VolumeIrrtSetAutomaticSyncAction.Create();
                a.Volume = VolumeModel;
                action = a;
            }
            else
            {
                vm = new SimpleDialogViewModel(IAStorViewModelUIHints.UD_1_0_273, IAStorViewModelUIHints.UD_1_0_274, "ManageRecoveryChangeMode", SimpleDialogButton.YesNo);
                vm.AddContentItem(SimplePopupIcon.InformationImage, IAStorViewModelUIHints.UD_1_0_275);

                VolumeIrrtSetManualSyncAction a = VolumeIrrtSetManualSyncAction.Create();
                a.Volume = VolumeModel;
                action = a;
            }
            // Yes is the default button here, unlike ReverseSync, so pressing Enter confirms the
            // change.
            vm.YesButtonDefault = true;
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, vm, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");
            if (vm.Result == DialogResult.Yes)
            {
                ActionHelper.ApplyAsynchronousAction(action);
            }
        }

        /// <summary>
        /// Blocked when the RAID level is unsupported and while data is exposed, hidden or the
        /// state is Pending.
        /// </summary>
        public Boolean CanChangeUpdateMode(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (VolumeModel.IsRaidLevelSupported &&
                    VolumeModel.State != StorageCommon.VolumeStateDomain.RecoveryVolumeDataExposed &&
                    VolumeModel.State != StorageCommon.VolumeStateDomain.RecoveryVolumeDataHidden &&
                    VolumeModel.State != StorageCommon.VolumeStateDomain.Pending)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shares ToggleRecoveryVolumeMasterFiles with HideMasterDiskFilesCommand. Only the
        /// predicate differs, so one execute method serves both showing and hiding.
        /// </summary>
        public ICommand AccessMasterDiskFilesCommand
        {
            get
            {
                if (mAccessMasterDiskFilesCommand == null)
                {
                    mAccessMasterDiskFilesCommand = new RelayCommand(ToggleRecoveryVolumeMasterFiles, CanAccessMasterDiskFiles);
                }

                return mAccessMasterDiskFilesCommand;
            }
        }

        /// <summary>
        /// Forwards to the master disk's toggle; does nothing when no master disk is found.
        /// </summary>
        public void ToggleRecoveryVolumeMasterFiles(object parameter)
        {
            ArrayDiskViewModel masterDisk = MasterDisk;
            if (masterDisk != null)
            {
                masterDisk.ToggleRecoveryVolumeFiles(parameter);
            }
        }

        /// <summary>
        /// Needs volume and recovery disk in NeedsUpdate and the master disk Normal. The volume
        /// state is checked first, so the disk states are read only after the volume-level checks
        /// pass.
        /// </summary>
        public Boolean CanAccessMasterDiskFiles(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (VolumeModel.IsRaidLevelSupported &&
                    VolumeModel.State == StorageCommon.VolumeStateDomain.NeedsUpdate &&
                    RecoveryDisk.DiskModel.State == StorageCommon.DiskStateDomain.NeedsUpdate &&
                    MasterDisk.DiskModel.State == StorageCommon.DiskStateDomain.Normal)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same execute method as AccessMasterDiskFilesCommand, enabled instead by
        /// CanHideMasterDiskFiles.
        /// </summary>
        public ICommand HideMasterDiskFilesCommand
        {
            get
            {
                if (mHideMasterDiskFilesCommand == null)
                {
                    mHideMasterDiskFilesCommand = new RelayCommand(ToggleRecoveryVolumeMasterFiles, CanHideMasterDiskFiles);
                }

                return mHideMasterDiskFilesCommand;
            }
        }

        /// <summary>
        /// Hiding is offered only while the volume state is RecoveryVolumeDataExposed.
        /// </summary>
        public Boolean CanHideMasterDiskFiles(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (VolumeModel.State == StorageCommon.VolumeStateDomain.RecoveryVolumeDataExposed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shares ToggleRecoveryVolumeRecoveryFiles with HideRecoveryDiskFilesCommand; the
        /// predicates decide whether it acts as show or hide.
        /// </summary>
        public ICommand AccessRecoveryDiskFilesCommand
        {
            get
            {
                if (mAccessRecoveryDiskFilesCommand == null)
                {
                    mAccessRecoveryDiskFilesCommand = new RelayCommand(ToggleRecoveryVolumeRecoveryFiles, CanAccessRecoveryDiskFiles);
                }

                return mAccessRecoveryDiskFilesCommand;
            }
        }

        /// <summary>
        /// Forwards to the recovery disk's toggle; does nothing when there is no non-master disk.
        /// </summary>
        public void ToggleRecoveryVolumeRecoveryFiles(object parameter)
        {
            ArrayDiskViewModel recoveryDisk = RecoveryDisk;
            if (recoveryDisk != null)
            {
                recoveryDisk.ToggleRecoveryVolumeFiles(parameter);
            }
        }

        /// <summary>
        /// The mirror of CanAccessMasterDiskFiles: the volume and recovery disk must be Normal and
        /// the master disk must be in NeedsUpdate.
        /// </summary>
        public Boolean CanAccessRecoveryDiskFiles(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (VolumeModel.IsRaidLevelSupported &&
                    VolumeModel.State == StorageCommon.VolumeStateDomain.Normal &&
                    RecoveryDisk.DiskModel.State == StorageCommon.DiskStateDomain.Normal &&
                    MasterDisk.DiskModel.State == StorageCommon.DiskStateDomain.NeedsUpdate)
                {
                    return true;
                }
            }

            return false;
        }

        public ICommand HideRecoveryDiskFilesCommand
        {
            get
            {
                if (mHideRecoveryDiskFilesCommand == null)
                {
                    mHideRecoveryDiskFilesCommand = new RelayCommand(ToggleRecoveryVolumeRecoveryFiles, CanHideRecoveryDiskFiles);
                }

                return mHideRecoveryDiskFilesCommand;
            }
        }

        /// <summary>
        /// Offered only while the volume state is RecoveryVolumeDataHidden.
        /// </summary>
        public Boolean CanHideRecoveryDiskFiles(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (VolumeModel.State == StorageCommon.VolumeStateDomain.RecoveryVolumeDataHidden)
                {
                    return true;
                }
            }

            return false;
        }

        public ICommand SwapMasterAndRecoveryDisksCommand
        {
            get
            {
                if (mSwapMasterAndRecoveryDisksCommand == null)
                {
                    mSwapMasterAndRecoveryDisksCommand = new RelayCommand(SwapMasterAndRecoveryDisks, CanSwapMasterAndRecoveryDisks);
                }

                return mSwapMasterAndRecoveryDisksCommand;
            }
        }

        /// <summary>
        /// Asks for confirmation with Yes as the default and, on Yes, queues the swap action for
        /// this volume.
        /// </summary>
        public void SwapMasterAndRecoveryDisks(object parameter)
        {
            SimpleDialogViewModel vm = new SimpleDialogViewModel(IAStorViewModelUIHints.UD_1_0_251, IAStorViewModelUIHints.UD_1_0_252, "ManageRecoverySwapDisks", SimpleDialogButton.YesNo);
            vm.YesButtonDefault = true;
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, vm, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");
            if (vm.Result == DialogResult.Yes)
            {
                VolumeIrrtSwapDisksAction swapAction = VolumeIrrtSwapDisksAction.Create();
                swapAction.Volume = VolumeModel;
                ActionHelper.ApplyAsynchronousAction(swapAction);
            }

            // These notifications are raised whether or not the user chose Yes, so bound views
            // reread Refresh and UsageDisplay in either case.
            OnPropertyChanged("Refresh");
            OnPropertyChanged("UsageDisplay");
        }

        /// <summary>
        /// Swapping is offered to admins only in state Initialized.
        /// </summary>
        public Boolean CanSwapMasterAndRecoveryDisks(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (VolumeModel.State == StorageCommon.VolumeStateDomain.Initialized)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
