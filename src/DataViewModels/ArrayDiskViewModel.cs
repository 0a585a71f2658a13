using System.Collections.Generic;
using System.Globalization;
using PSI;
using StorageCommon;
using static IAStorViewModel.StorageActionHelper;
using IAStorViewModel.L10N;
using System.Linq;

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// Represents an ArrayDiskViewModel in the view model
    /// </summary>
    public class ArrayDiskViewModel : DiskViewModel
    {
        /// <summary>
        /// Gets the associated ArrayViewModel
        /// </summary>
        public ArrayViewModel ParentArray { get; private set; }

        /// <summary>
        /// Helper method to retrieve disks from array disk view models
        /// </summary>
        /// <param name="arrayDiskVMs">An enumerable of array disk view models</param>
        /// <returns>An enumerable of disk data</returns>
        public static IEnumerable<DiskData> Disks(IEnumerable<ArrayDiskViewModel> arrayDiskVMs)
        {
            // The sequence is lazy, so DiskModel is read only when the caller enumerates it.
            foreach (DiskViewModel diskVM in arrayDiskVMs)
            {
                yield return diskVM.DiskModel;
            }
        }

        /// <summary>
        /// Determines if we can mark the disk as a spare
        /// </summary>
        /// <param name="parameter">A required parameter, but we don't use it</param>
        /// <returns>true if the command can execute</returns>
        public override bool CanMarkAsSpare(object parameter)
        {
            // Array member disks can never be marked as spare.
            return false;
        }

        /// <summary>
        /// Gets the name of the disk for an array disk view model
        /// To UH, we need to say Master/Recovery for a recovery volume to override port name
        /// </summary>
        public override string Name
        {
            get
            {
                // The master or recovery label applies only when the parent array is known and has
                // recovery (OneE) volumes; in every other case the base name is used.
                if ((ParentArray != null) && (ParentArray.ArrayModel != null) && SystemData.HasVolumesForRaidLevels(RaidLevelDomain.OneE, ParentArray.ArrayModel))
                {
                    if (DiskModel.IsMasterDisk)
                    {
                        // Both labels embed the port name, so two disks on different ports stay
                        // distinguishable.
                        return string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UH_1_0_120, Port.Name);
                    }
                    else
                    {
                        return string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UH_1_0_121, Port.Name);
                    }
                }
                return base.Name;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ArrayDiskViewModel class
        /// </summary>
        /// <param name="dt">The Endevice data for the disk</param>
        public ArrayDiskViewModel(EndDeviceData dt) : base(dt)
        {
            // The parent array is unknown until UpdateRelationships runs, so Name and the file
            // commands fall back or return false until then.
            this.ParentArray = null;
        }

        /// <summary>
        /// Updates the relationship references for the array disk view model
        /// </summary>
        public override void UpdateRelationships()
        {
            base.UpdateRelationships();

            ControllerViewModel controllerVM = DataViewModelLookups.GetControllerVMForDisk(this);
            if (controllerVM != null)
            {
                // ParentArray keeps its old value when no controller is found for this disk.
                ParentArray = DataViewModelLookups.GetArrayVMFromDiskVM(controllerVM.Arrays, this);
            }
        }

        /// <summary>
        /// Determines if we can access files
        /// </summary>
        /// <param name="parameter">A required parameter, but we don't use it</param>
        /// <returns>true if the command can execute</returns>
        public override bool CanAccessFiles(object parameter)
        {
            // Files can be shown only for an offline disk, by an admin, in an array with recovery (OneE)
            // volumes, and only when at least one of its volumes is DegradedWithIrrt or IrrtOnly.
            if (Helper.AdminUser && (DiskModel.State == DiskStateDomain.DiskOffline) && ParentArray != null && (ParentArray.ArrayModel != null) && SystemData.HasVolumesForRaidLevels(RaidLevelDomain.OneE, ParentArray.ArrayModel))
            {
                foreach (VolumeViewModel volumeVM in ParentArray.ArrayVolumes)
                {
                    if (volumeVM.VolumeModel.State == VolumeStateDomain.DegradedWithIrrt || volumeVM.VolumeModel.State == VolumeStateDomain.IrrtOnly)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if we can hide the files
        /// </summary>
        /// <param name="parameter">A required parameter, but we don't use it</param>
        /// <returns>true if the command can execute</returns>
        public override bool CanHideFiles(object parameter)
        {
            // Hiding requires the disk to be Ok and already in IrrtMount usage, with at least one
            // array volume Normal or Initializing; otherwise it returns false.
            if (Helper.AdminUser && (DiskModel.State == DiskStateDomain.Normal) && (DiskModel.Usage == DiskUsageDomain.IrrtMount) && ParentArray != null && (ParentArray.ArrayModel != null) && SystemData.HasVolumesForRaidLevels(RaidLevelDomain.OneE, ParentArray.ArrayModel))
            {
                foreach (VolumeViewModel volumeVM in ParentArray.ArrayVolumes)
                {
                    if ((volumeVM.VolumeModel.State == VolumeStateDomain.Normal) || (volumeVM.VolumeModel.State == VolumeStateDomain.Initializing))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Toggles the files volume
        /// </summary>
        /// <param name="parameter">A required parameter, but we don't use it</param>
        public override void ToggleRecoveryVolumeFiles(object parameter)
        {
            RecoveryVolumeViewModel recoveryVolume = null;
            PsiAction pAction = null;

            if (DiskModel != null)
            {
                ArrayViewModel parentArray = ParentArray;
                // ParentArray is only set by UpdateRelationships, so it is resolved again here for
                // a disk whose relationships have not been updated yet.
                if (parentArray == null) {
                    // Additional null check for a side branch
                    ControllerViewModel controllerVM = DataViewModelLookups.GetControllerVMForDisk(this);
                    if (controllerVM != null) {
                        parentArray = DataViewModelLookups.GetArrayVMFromDiskVM(controllerVM.Arrays, this);
                    }
                }

                // Additional check if Array was retrieved
                if (parentArray != null) {
                    foreach (var volume in parentArray.ArrayVolumes) {
                        var rvVolume = volume as RecoveryVolumeViewModel;
                        if (rvVolume != null) {
                            recoveryVolume = rvVolume;
                            // Only the first recovery volume in the array is used, and any later
                            // ones are ignored.
                            break; // only 1 RecoveryVolume per Array
                        }
                    }
                }
            }

            // The mount check comes before the unmount check, so when both pass the files are
            // shown rather than hidden.
            if (recoveryVolume != null)
            {
                if (recoveryVolume.CanAccessMasterDiskFiles(null) || recoveryVolume.CanAccessRecoveryDiskFiles(null) || CanAccessFiles(null))
                {
                    var mountAction = VolumeIrrtMountPartnerAction.Create();
                    mountAction.Volume = recoveryVolume.VolumeModel;
                    pAction = mountAction;
                }
                else if (recoveryVolume.CanHideMasterDiskFiles(null) || recoveryVolume.CanHideRecoveryDiskFiles(null) || CanHideFiles(null))
                {
                    var unmountAction = VolumeIrrtUnMountPartnerAction.Create();
                    unmountAction.Volume = recoveryVolume.VolumeModel;
                    pAction = unmountAction;
                }

                ActionHelper.ApplyAsynchronousAction(pAction);
            }
        }
    }
}
