/*
 * Tracks accelerated storage pairs made up of a slow data disk and a fast disk, and derives a
 * status and display flags from them. The pairs are held by pair ID and resolved to disk view
 * models through the cache controller's disk list. The constructor loads the pairs already known
 * to the system data and forwards the system view model's change notifications. It then computes
 * the presence flags and applies the initial NGSAData. Each later UpdateNgsaData call replaces
 * that data and recomputes Status through an ordered chain of checks. Enable and disable requests
 * are sent as asynchronous actions, with the chosen fast disk and slow disk or the owning
 * controller.
 */
using System.Linq;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using IAStorUtil.TableConverters;
using IAStorViewModel.DialogViewModels;
using IAStorViewModel.Enums;
using IAStorViewModel.L10N;
using static IAStorViewModel.L10N.IAStorViewModel;
using StorageCommon;

namespace IAStorViewModel.DataViewModels
{
    public class NgsaViewModel : BaseDataViewModel
    {
        /// <summary>
        /// Picks which side of a pair a handle belongs to when looking up its partner disks.
        /// </summary>
        public enum DiskPairType
        {
            SlowDisk,
            FastDisk
        }

        #region Private fields

        /// <summary>
        /// Keyed by PairID in practice: AddDiskPair replaces an entry with the same PairID, so no
        /// two entries share one.
        /// </summary>
        private readonly ICollection<PSI.NgsaDiskPairData> _ngsaDiskPairs = new List<PSI.NgsaDiskPairData>();
        private NgsaStatusEnum _status;
        private bool _isOptaneDiskPairPresent;
        private bool _isOptaneDiskPresent;
        #endregion

        #region Private functions

        /// <summary>
        /// Falls back to an empty sequence when there is no cache controller, so lookups simply
        /// find nothing.
        /// </summary>
        private IEnumerable<DiskViewModel> AllDisks
        {
            get
            {
                return SystemDataViewModel.CacheController?.AllAvailableDisksOnController ?? Enumerable.Empty<DiskViewModel>();
            }
        }

        /// <summary>
        /// A handle equal to uint.MaxValue returns null with no lookup. DeviceIDs must be unique,
        /// because SingleOrDefault throws when two disks match.
        /// </summary>
        private DiskViewModel NgsaGetDiskFromHandle(uint handle)
        {
            if (handle == uint.MaxValue)
                return null;

            return AllDisks.SingleOrDefault(disk => disk.DiskModel.DeviceID == handle);
        }

        /// <summary>
        /// The query is deferred, so it reads _ngsaDiskPairs when it is enumerated. Example: Normal
        /// pairs (slow 5, fast 9) and (slow 5, fast 11) give 9 and 11 for handle 5 as SlowDisk.
        /// </summary>
        private IEnumerable<uint> NgsaGetDiskPairCandidatesHandles(uint diskHandle, DiskPairType type)
        {
            switch (type)
            {
                case DiskPairType.SlowDisk:
                    return
                        from pair in _ngsaDiskPairs
                        where pair.SlowDiskHandle == diskHandle && pair.NgsaDiskPairStatus == NgsaDiskPairStatusDomain.Normal
                        select pair.FastDiskHandle;
                case DiskPairType.FastDisk:
                    return
                        from pair in _ngsaDiskPairs
                        where pair.FastDiskHandle == diskHandle && pair.NgsaDiskPairStatus == NgsaDiskPairStatusDomain.Normal
                        select pair.SlowDiskHandle;
            }
            return null;
        }

        /// <summary>
        /// Stays null until UpdateNgsaData first stores a value; the getters below that read it
        /// need the constructor to have finished.
        /// </summary>
        private PSI.NGSAData NgsaData
        {
            get;
            set;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Only Normal pairs count. Distinct keeps a slow disk once even when it is in several
        /// pairs, and handles that resolve to no disk become null entries.
        /// </summary>
        public IEnumerable<DiskViewModel> NgsaValidSlowDisks => (from pair in _ngsaDiskPairs where pair.NgsaDiskPairStatus == NgsaDiskPairStatusDomain.Normal select NgsaGetDiskFromHandle(pair.SlowDiskHandle)).Distinct().ToList();

        public IEnumerable<DiskViewModel> NgsaValidFastDisks => (from pair in _ngsaDiskPairs where pair.NgsaDiskPairStatus == NgsaDiskPairStatusDomain.Normal select NgsaGetDiskFromHandle(pair.FastDiskHandle)).Distinct().ToList();

        public bool IsOptaneDiskPairPresent
        {
            get { return _isOptaneDiskPairPresent; }
            private set
            {
                if (_isOptaneDiskPairPresent != value)
                {
                    _isOptaneDiskPairPresent = value;
                    // An empty property name tells listeners, by INotifyPropertyChanged
                    // convention, that every property may have changed. This also covers the
                    // derived IsOptaneDiskPresentAndNoPairs.
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        public bool IsOptaneDiskAbsent => !IsOptaneDiskPresent;

        /// <summary>
        /// True only when a module disk exists but no Normal pair does.
        /// </summary>
        public bool IsOptaneDiskPresentAndNoPairs => IsOptaneDiskPresent && !IsOptaneDiskPairPresent;

        public bool IsOptaneDiskPresent
        {
            get { return _isOptaneDiskPresent; }
            private set
            {
                if (_isOptaneDiskPresent != value)
                {
                    _isOptaneDiskPresent = value;
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        public NgsaPinningStatusDomain PinningStatus => NgsaData.PinningStatus;

        /// <summary>
        /// AddDiskPair does not update this flag, so code that adds pairs calls this afterwards, as
        /// the constructor does after its loop.
        /// </summary>
        public void SetIsOptaneDiskPairPresent()
        {
            IsOptaneDiskPairPresent = _ngsaDiskPairs.Any(p => p.NgsaDiskPairStatus == NgsaDiskPairStatusDomain.Normal);
        }

        public void SetIsOptaneDiskPresent()
        {
            IsOptaneDiskPresent = AllDisks.Any(p => p.DiskModel.IsOptaneModule == true);
        }

        /// <summary>
        /// Resolves each partner handle to its disk; handles with no matching disk yield null
        /// entries.
        /// </summary>
        public IEnumerable<DiskViewModel> NgsaGetDiskPairCandidates(uint diskHandle, DiskPairType type)
        {
            return
               NgsaGetDiskPairCandidatesHandles(diskHandle, type).Select(NgsaGetDiskFromHandle);
        }

        public bool NgsaSupported => NgsaData.IsSupported;

        /// <summary>
        /// The setter raises Status on every assignment, even when the value is unchanged.
        /// </summary>
        public NgsaStatusEnum Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public uint NgsaMigrationProgress => NgsaData.NgsaInitialMigrationProgress;

        public uint BlockCacheMigrationProgress => NgsaData.NgsaBlockCacheSynchProgress;

        public bool NeedsRestart => NgsaData.IsRestartRequired;
        #endregion

        #region Functions

        public NgsaViewModel(PSI.NGSAData ngsaData) :
            base(ngsaData.ControllerID)
        {
            // The null-conditional skips the whole chain when SystemData is null. ToArray takes a
            // snapshot before AddDiskPair runs.
            foreach (var diskPair in SystemData?.NgsaDiskPairCollection.ToArray() ?? new PSI.NgsaDiskPairData[0])
            {
                AddDiskPair(diskPair);
            }
            this.SystemDataViewModel.PropertyChanged += SystemDataVMPropertyChanged;
            SetIsOptaneDiskPresent();
            SetIsOptaneDiskPairPresent();
            // Runs last, so UpdateStatus and its dialog check see the pairs and flags already set.
            UpdateNgsaData(ngsaData);
        }
        /// <summary>
        /// Null input is ignored. An entry with the same PairID is removed and the new object
        /// appended, so the latest data wins.
        /// </summary>
        public void AddDiskPair(PSI.NgsaDiskPairData diskPair)
        {
            if (diskPair == null)
                return;
            var existingPair = _ngsaDiskPairs.FirstOrDefault(x => x.PairID == diskPair.PairID);
            if (existingPair == null)
                _ngsaDiskPairs.Add(diskPair);
            else
            {
                _ngsaDiskPairs.Remove(existingPair);
                _ngsaDiskPairs.Add(diskPair);
            }
        }

        /// <summary>
        /// Matching is by PairID, so the argument need not be the stored instance; unknown IDs
        /// leave everything unchanged.
        /// </summary>
        public void DeleteDiskPair(PSI.NgsaDiskPairData diskPair)
        {
            if (diskPair == null)
                return;
            var existingPair = _ngsaDiskPairs.FirstOrDefault(x => x.PairID == diskPair.PairID);
            if (existingPair == null)
                return;
            _ngsaDiskPairs.Remove(existingPair);
            SetIsOptaneDiskPairPresent();
        }

        /// <summary>
        /// Null is ignored and keeps the previous data. Otherwise the data is stored first so that
        /// NeedsRestart and UpdateStatus read the new values.
        /// </summary>
        public void UpdateNgsaData(PSI.NGSAData ngsaData)
        {
            if (ngsaData == null)
                return;

            NgsaData = ngsaData;
            OnPropertyChanged("NgsaMigrationProgress");
            OnPropertyChanged("NeedsRestart");

            UpdateStatus();
        }
        /// <summary>
        /// Returns null for every concatenation state other than the two listed.
        /// </summary>
        public string SmartEventWarning
        {
            get
            {
                switch (NgsaData.VolumeConcatState)
                {
                    case NgsaVolumeConcatStateDomain.InCorrectFastDevice:
                        return UV_14_0_32;
                    case NgsaVolumeConcatStateDomain.WrongFastDevice:
                        return UV_14_0_31;
                    default:
                        return null;
                }
            }
        } 
        /// <summary>
        /// The dialog appears only when a migration event is recorded and system data is not yet
        /// initialized. Pressing Ok deletes the recorded event entries.
        /// </summary>
        private void ShowOptaneMigrationEventDialogIfNeeded()
        {
            if (OptaneMigrationEventsRegistryHelper.CheckForOptaneMigrationEvent())
            {
                if(!SystemDataViewModel.SystemDataInitialized)
                    ShowSimpleDialog(UV_14_0_33,
                    SimpleDialogButton.Ok,
                    proceed =>
                    {
                        if (proceed)
                        {
                            OptaneMigrationEventsRegistryHelper.DeleteOptaneMigrationEventsRegistries();
                        }
                    });
            }
        }
        /// <summary>
        /// The first matching branch wins, so a Rebuilding state overrides any operation status.
        /// Example: operation None, data location set, restart required gives
        /// EnabledRebootRequired.
        /// </summary>
        private void UpdateStatus()
        {
            if (NgsaData.VolumeConcatState == NgsaVolumeConcatStateDomain.Rebuilding)
            {
                Status = NgsaStatusEnum.Rebuild;
            }
            else if (NgsaData.OperationStatus == NgsaOperationStatusDomain.None &&
                NgsaData.InitialDataLocation != NgsaInitialDataLocationDomain.None)
            {
                Status = NeedsRestart ? NgsaStatusEnum.EnabledRebootRequired : NgsaStatusEnum.Enabled;
                ShowOptaneMigrationEventDialogIfNeeded();
            }
            else if (NgsaData.OperationStatus == NgsaOperationStatusDomain.None && NgsaData.InitialDataLocation == NgsaInitialDataLocationDomain.None)
            {
                Status = NeedsRestart ? NgsaStatusEnum.DisabledRebootRequired : NgsaStatusEnum.Disabled;
                ShowOptaneMigrationEventDialogIfNeeded();
            }
            else if ((NgsaData.VolumeConcatState == NgsaVolumeConcatStateDomain.InCorrectMigrationContext &&
                NgsaData.MigrationType == NgsaMigrationTypeDomain.Concatenation) ||
                (NgsaData.OperationStatus == NgsaOperationStatusDomain.ExitingFromSeparationError))
            {
                Status = NgsaStatusEnum.ConcatenationMigration;
            }
            else if (NgsaData.VolumeConcatState == NgsaVolumeConcatStateDomain.InCorrectMigrationContext && NgsaData.MigrationType == NgsaMigrationTypeDomain.Separation)
            {
                Status = NgsaStatusEnum.SeparationMigration;
            }
            else if (NgsaData.OperationStatus == NgsaOperationStatusDomain.StartingNgsaCreation)
            {
                Status = NgsaStatusEnum.NgsaCreationStarted;
            }
            else if (NgsaData.OperationStatus == NgsaOperationStatusDomain.AuditingVolumeAfterMigration ||
                    NgsaData.OperationStatus == NgsaOperationStatusDomain.CreatingNgsaOptionalRom ||
                    NgsaData.OperationStatus == NgsaOperationStatusDomain.RemovingOptionalRom)
            {
                Status = NgsaStatusEnum.NgsaSeparationFinalizing;
            }
            else if (NgsaData.OperationStatus == NgsaOperationStatusDomain.AuditingNgsaAfterMigration ||
                NgsaData.OperationStatus == NgsaOperationStatusDomain.PreparingDevicesForMigration)
            {
                Status = NgsaStatusEnum.NgsaSeparationInitializing;
            }
            else
            {
                Status = NgsaStatusEnum.Unknown;
            }
        }

        /// <summary>
        /// Re-raises every system view model property name as its own, so bindings to same-named
        /// properties here refresh too.
        /// </summary>
        private void SystemDataVMPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            OnPropertyChanged(args.PropertyName);
        }

        public void EnableNgsaAction(NgsaEnableAccelerationDialogViewModel ngsaViewModel)
        {
            if (NgsaData == null || ngsaViewModel == null)
            {
                return;
            }

            // The accelerating device becomes the fast disk and the data drive the slow disk.
            PSI.DiskData accDevice = ngsaViewModel.SelectedAcceleratingDevice.DiskModel;
            PSI.DiskData dataDevice = ngsaViewModel.SelectedDataDriveDevice.DiskModel;

            PSI.EnableNGSAAction action = PSI.EnableNGSAAction.Create();

            action.FastDisk = accDevice;
            action.SlowDisk = dataDevice;
            action.IsSeparationSafe = true;

            // Applied asynchronously, so the call returns before the action finishes.
            StorageActionHelper.ActionHelper.ApplyAsynchronousAction(action);
        }
        public void EnableNgsa(NgsaEnableAccelerationDialogViewModel ngsaEnableAccelerationDialog)
        {
            if (NgsaData == null)
            {
                return;
            }
            EnableNgsaAction(ngsaEnableAccelerationDialog);
        }

        private void SeparateConcatenationAction(PSI.ControllerData controllerData)
        {
            if (NgsaData == null)
            {
                return;
            }

            PSI.SeparateConcatenationAction action = PSI.SeparateConcatenationAction.Create(controllerData);

            StorageActionHelper.ActionHelper.ApplyAsynchronousAction(action);
        }
        public void DisableNgsa()
        {
            if (NgsaData == null)
            {
                return;
            }
            // The controller is looked up from the current NGSA data, and a separate-concatenation
            // action is submitted for it.
            this.SeparateConcatenationAction(SystemData.GetControllerForNGSA(NgsaData));
        }
        #endregion
    }
}
