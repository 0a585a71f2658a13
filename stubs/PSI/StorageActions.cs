// Stand-in for the storage client's actions on controllers, disks, recovery volumes, volumes,
// Optane (NGSA) acceleration and the power scheme (PSI.*Action). Each changes the rows of the
// stand-in's DataSet the way its name says; PsiAction.cs explains the common part.
using System.Linq;
using StorageCommon;

namespace PSI
{
    #region System

    /// <summary>Re-reads the disks' partition information. The described disks' partitions don't change behind the model.</summary>
    public class RefreshPartitionInfoAction : PsiAction
    {
        private RefreshPartitionInfoAction() : base("RefreshPartitionInfo") { }
        public static RefreshPartitionInfoAction Create() => new RefreshPartitionInfoAction();
        protected override string CheckRequest(PsiSystemDataModel model) => null;
        protected override bool Apply(PsiSystemDataModel model) => true;
    }

    /// <summary>Rescans the buses. The described devices don't come and go behind the model.</summary>
    public class RescanAction : PsiAction
    {
        private RescanAction() : base("Rescan") { }
        public static RescanAction Create() => new RescanAction();
        protected override string CheckRequest(PsiSystemDataModel model) => null;
        protected override bool Apply(PsiSystemDataModel model) => true;
    }

    #endregion

    #region Controller

    /// <summary>Base of the actions that switch a controller setting on or off.</summary>
    public abstract class ControllerSwitchAction : PsiAction
    {
        private readonly SystemFeaturesDomain mFeature;

        protected ControllerSwitchAction(string action, SystemFeaturesDomain feature) : base(action)
        {
            mFeature = feature;
        }

        public ControllerData Controller { get; set; }

        public bool Value { get; set; }

        protected override string CheckRequest(PsiSystemDataModel model)
        {
            ControllerData controller = Live(model, Controller);
            if (controller == null)
            {
                return "no such controller";
            }
            return model.IsFeatureSupported(mFeature, controller) ? null : "the controller does not support " + mFeature;
        }

        protected override bool Apply(PsiSystemDataModel model)
        {
            Switch(Live(model, Controller));
            return true;
        }

        protected abstract void Switch(ControllerData controller);
    }

    public class SetReadPatrolStateAction : ControllerSwitchAction
    {
        private SetReadPatrolStateAction() : base("SetReadPatrolState", SystemFeaturesDomain.ReadPatrol) { }
        public static SetReadPatrolStateAction Create() => new SetReadPatrolStateAction();
        protected override void Switch(ControllerData controller) => controller.IsReadPatrolEnabled = Value;
    }

    /// <summary>Rebuild on hot insert (the controller's automatic rebuild).</summary>
    public class SetROHIStateAction : ControllerSwitchAction
    {
        private SetROHIStateAction() : base("SetROHIState", SystemFeaturesDomain.AutoRebuild) { }
        public static SetROHIStateAction Create() => new SetROHIStateAction();
        protected override void Switch(ControllerData controller) => controller.IsRohiEnabled = Value;
    }

    #endregion

    #region Disk

    /// <summary>Base of the actions on one disk: the disk must be in the model and in the state the action starts from.</summary>
    public abstract class DiskAction : PsiAction
    {
        protected DiskAction(string action) : base(action) { }

        public DiskData Disk { get; set; }

        protected override string CheckRequest(PsiSystemDataModel model)
        {
            DiskData disk = Live(model, Disk);
            return disk == null ? "no such disk" : CheckDisk(model, disk);
        }

        protected override bool Apply(PsiSystemDataModel model)
        {
            Change(model, Live(model, Disk));
            return true;
        }

        protected abstract string CheckDisk(PsiSystemDataModel model, DiskData disk);

        protected abstract void Change(PsiSystemDataModel model, DiskData disk);
    }

    public class DiskMarkAsSpareAction : DiskAction
    {
        private DiskMarkAsSpareAction() : base("DiskMarkAsSpare") { }
        public static DiskMarkAsSpareAction Create() => new DiskMarkAsSpareAction();

        protected override string CheckDisk(PsiSystemDataModel model, DiskData disk)
        {
            if (disk.Usage != DiskUsageDomain.Jbod || disk.State != DiskStateDomain.Normal || disk.IsSystemDisk || disk.HybridNvmeDiskType != HybridNvmeDiskTypeDomain.NotAssigned)
            {
                return "only a normal available disk that is not the system disk can become a spare";
            }
            return model.IsFeatureSupported(SystemFeaturesDomain.ModifyJbodToSpareAndBack, model.GetControllerForDisk(disk)) ? null : "the controller does not support spares";
        }

        protected override void Change(PsiSystemDataModel model, DiskData disk) => disk.Usage = DiskUsageDomain.HSP;
    }

    public class DiskUnmarkAsSpareAction : DiskAction
    {
        private DiskUnmarkAsSpareAction() : base("DiskUnmarkAsSpare") { }
        public static DiskUnmarkAsSpareAction Create() => new DiskUnmarkAsSpareAction();
        protected override string CheckDisk(PsiSystemDataModel model, DiskData disk) => disk.Usage == DiskUsageDomain.HSP ? null : "the disk is not a spare";
        protected override void Change(PsiSystemDataModel model, DiskData disk) => disk.Usage = DiskUsageDomain.Jbod;
    }

    /// <summary>Clears a disk's RAID metadata: it becomes a plain available disk.</summary>
    public class DiskClearMetadataAction : DiskAction
    {
        private DiskClearMetadataAction() : base("DiskClearMetadata") { }
        public static DiskClearMetadataAction Create() => new DiskClearMetadataAction();

        protected override string CheckDisk(PsiSystemDataModel model, DiskData disk)
        {
            ArrayData array = model.GetArrayForDisk(disk);
            return array != null && model.GetVolumesForArray(array).Any() ? "the disk holds volumes of array " + array.Array : null;
        }

        protected override void Change(PsiSystemDataModel model, DiskData disk)
        {
            disk.Array = null;
            disk.IsMasterDisk = false;
            disk.Usage = DiskUsageDomain.Jbod;
            disk.State = DiskStateDomain.Normal;
        }
    }

    /// <summary>Resets a failed disk to normal.</summary>
    public class DiskMarkAsNormalAction : DiskAction
    {
        private DiskMarkAsNormalAction() : base("DiskMarkAsNormal") { }
        public static DiskMarkAsNormalAction Create() => new DiskMarkAsNormalAction();
        protected override string CheckDisk(PsiSystemDataModel model, DiskData disk) => disk.State == DiskStateDomain.Failed ? null : "the disk has not failed";
        protected override void Change(PsiSystemDataModel model, DiskData disk) => disk.State = DiskStateDomain.Normal;
    }

    /// <summary>Acknowledges a disk's SMART event (state Oem), which returns it to normal.</summary>
    public class DiskResetSmartEventAction : DiskAction
    {
        private DiskResetSmartEventAction() : base("DiskResetSmartEvent") { }
        public static DiskResetSmartEventAction Create() => new DiskResetSmartEventAction();
        protected override string CheckDisk(PsiSystemDataModel model, DiskData disk) => disk.State == DiskStateDomain.Oem ? null : "the disk has no SMART event";
        protected override void Change(PsiSystemDataModel model, DiskData disk) => disk.State = DiskStateDomain.Normal;
    }

    #endregion

    #region Volume

    /// <summary>Base of the actions on one volume; recovery-only actions need a recovery (OneE) volume.</summary>
    public abstract class VolumeAction : PsiAction
    {
        private readonly bool mRecoveryOnly;

        protected VolumeAction(string action, bool recoveryOnly) : base(action)
        {
            mRecoveryOnly = recoveryOnly;
        }

        public VolumeData Volume { get; set; }

        protected override string CheckRequest(PsiSystemDataModel model)
        {
            VolumeData volume = Live(model, Volume);
            if (volume == null)
            {
                return "no such volume";
            }
            if (mRecoveryOnly && model.GetRaidType(volume.RaidType)?.RaidLevel != RaidLevelDomain.OneE)
            {
                return "the volume is not a recovery volume";
            }
            return CheckVolume(model, volume);
        }

        protected override bool Apply(PsiSystemDataModel model)
        {
            Change(model, Live(model, Volume));
            return true;
        }

        protected virtual string CheckVolume(PsiSystemDataModel model, VolumeData volume) => null;

        protected abstract void Change(PsiSystemDataModel model, VolumeData volume);

        protected static DiskData[] Disks(PsiSystemDataModel model, VolumeData volume)
        {
            return model.DiskCollection.Where(d => !string.IsNullOrEmpty(d.Array) && d.Array == volume.Array).ToArray();
        }

        protected static DiskData RecoveryDisk(PsiSystemDataModel model, VolumeData volume)
        {
            return Disks(model, volume).FirstOrDefault(d => !d.IsMasterDisk);
        }
    }

    /// <summary>Makes the files of the out-of-date disk of a recovery volume reachable.</summary>
    public class VolumeIrrtMountPartnerAction : VolumeAction
    {
        private VolumeIrrtMountPartnerAction() : base("VolumeIrrtMountPartner", true) { }
        public static VolumeIrrtMountPartnerAction Create() => new VolumeIrrtMountPartnerAction();

        protected override string CheckVolume(PsiSystemDataModel model, VolumeData volume)
        {
            return RecoveryDisk(model, volume) == null ? "the volume has no recovery disk" : null;
        }

        protected override void Change(PsiSystemDataModel model, VolumeData volume)
        {
            DiskData master = Disks(model, volume).FirstOrDefault(d => d.IsMasterDisk);
            DiskData recovery = RecoveryDisk(model, volume);
            // The master disk's files are shown when the master is out of date, else the recovery disk's.
            volume.State = master != null && master.State == DiskStateDomain.NeedsUpdate
                ? VolumeStateDomain.RecoveryVolumeDataHidden
                : VolumeStateDomain.RecoveryVolumeDataExposed;
            recovery.State = DiskStateDomain.Normal;
            recovery.Usage = DiskUsageDomain.IrrtMount;
        }
    }

    public class VolumeIrrtUnMountPartnerAction : VolumeAction
    {
        private VolumeIrrtUnMountPartnerAction() : base("VolumeIrrtUnMountPartner", true) { }
        public static VolumeIrrtUnMountPartnerAction Create() => new VolumeIrrtUnMountPartnerAction();

        protected override string CheckVolume(PsiSystemDataModel model, VolumeData volume)
        {
            return Disks(model, volume).Any(d => d.Usage == DiskUsageDomain.IrrtMount) ? null : "no disk of the volume is mounted";
        }

        protected override void Change(PsiSystemDataModel model, VolumeData volume)
        {
            foreach (DiskData disk in Disks(model, volume).Where(d => d.Usage == DiskUsageDomain.IrrtMount))
            {
                disk.Usage = DiskUsageDomain.Array;
            }
            volume.State = VolumeStateDomain.Normal;
        }
    }

    /// <summary>Copies the master disk onto the recovery disk: every out-of-date disk is up to date again.</summary>
    public class VolumeIrrtSyncAction : VolumeAction
    {
        private VolumeIrrtSyncAction() : base("VolumeIrrtSync", true) { }
        public static VolumeIrrtSyncAction Create() => new VolumeIrrtSyncAction();

        protected override string CheckVolume(PsiSystemDataModel model, VolumeData volume)
        {
            return Disks(model, volume).Any(d => d.State == DiskStateDomain.Failed || d.State == DiskStateDomain.Removed) ? "a disk of the volume is missing or failed" : null;
        }

        protected override void Change(PsiSystemDataModel model, VolumeData volume)
        {
            foreach (DiskData disk in Disks(model, volume).Where(d => d.State == DiskStateDomain.NeedsUpdate))
            {
                disk.State = DiskStateDomain.Normal;
            }
            volume.State = VolumeStateDomain.Normal;
        }
    }

    public class VolumeIrrtSetAutomaticSyncAction : VolumeAction
    {
        private VolumeIrrtSetAutomaticSyncAction() : base("VolumeIrrtSetAutomaticSync", true) { }
        public static VolumeIrrtSetAutomaticSyncAction Create() => new VolumeIrrtSetAutomaticSyncAction();
        protected override void Change(PsiSystemDataModel model, VolumeData volume) => volume.IrrtSyncPolicy = IrrtSyncDomain.Continuous;
    }

    public class VolumeIrrtSetManualSyncAction : VolumeAction
    {
        private VolumeIrrtSetManualSyncAction() : base("VolumeIrrtSetManualSync", true) { }
        public static VolumeIrrtSetManualSyncAction Create() => new VolumeIrrtSetManualSyncAction();
        protected override void Change(PsiSystemDataModel model, VolumeData volume) => volume.IrrtSyncPolicy = IrrtSyncDomain.OnRequest;
    }

    /// <summary>Exchanges the master and recovery disks of a recovery volume.</summary>
    public class VolumeIrrtSwapDisksAction : VolumeAction
    {
        private VolumeIrrtSwapDisksAction() : base("VolumeIrrtSwapDisks", true) { }
        public static VolumeIrrtSwapDisksAction Create() => new VolumeIrrtSwapDisksAction();

        protected override string CheckVolume(PsiSystemDataModel model, VolumeData volume)
        {
            DiskData[] disks = Disks(model, volume);
            return disks.Any(d => d.IsMasterDisk) && disks.Any(d => !d.IsMasterDisk) ? null : "the volume needs a master and a recovery disk";
        }

        protected override void Change(PsiSystemDataModel model, VolumeData volume)
        {
            foreach (DiskData disk in Disks(model, volume))
            {
                disk.IsMasterDisk = !disk.IsMasterDisk;
            }
        }
    }

    /// <summary>
    /// Verifies a volume: records the inconsistencies found in VerificationErrors and, with Repair,
    /// repairs them. A volume that needed a verify is normal and initialized afterwards.
    /// </summary>
    public class VolumeVerifyAction : VolumeAction
    {
        private VolumeVerifyAction() : base("VolumeVerify", false) { }
        public static VolumeVerifyAction Create() => new VolumeVerifyAction();

        public bool Repair { get; set; }

        protected override string CheckVolume(PsiSystemDataModel model, VolumeData volume)
        {
            switch (volume.State)
            {
                case VolumeStateDomain.Normal:
                case VolumeStateDomain.Initialized:
                case VolumeStateDomain.NeedsVerify:
                    return Repair && model.GetRaidType(volume.RaidType)?.RaidLevel == RaidLevelDomain.Raid0 ? "a RAID 0 volume has no redundancy to repair from" : null;
                default:
                    return "the volume is " + volume.State;
            }
        }

        protected override void Change(PsiSystemDataModel model, VolumeData volume)
        {
            volume.VerificationErrors = volume.InconsistentBlocks;
            if (Repair)
            {
                volume.InconsistentBlocks = 0;
            }
            if (volume.State == VolumeStateDomain.NeedsVerify || volume.State == VolumeStateDomain.Initialized)
            {
                volume.State = VolumeStateDomain.Normal;
            }
            volume.IsInitialized = true;
        }
    }

    /// <summary>
    /// Creates another volume on an array: the new volume takes NewVolume.Size (all the free space
    /// when 0) at the chosen RAID level, and the array's free space shrinks by what it occupies.
    /// </summary>
    public class VolumeCreateFromArrayAction : PsiAction
    {
        private VolumeCreateFromArrayAction() : base("VolumeCreateFromArray") { }
        public static VolumeCreateFromArrayAction Create() => new VolumeCreateFromArrayAction();

        public ArrayData Array { get; set; }

        public VolumeData NewVolume { get; set; }

        public RaidLevelDomain RaidLevel { get; set; }

        protected override string CheckRequest(PsiSystemDataModel model)
        {
            ArrayData array = Live(model, Array);
            if (array == null)
            {
                return "no such array";
            }
            if (NewVolume == null || string.IsNullOrEmpty(NewVolume.Volume))
            {
                return "the new volume has no name";
            }
            if (model.VolumeCollection.Any(v => v.Volume == NewVolume.Volume))
            {
                return "a volume named " + NewVolume.Volume + " exists";
            }
            ControllerData controller = model.GetControllersForArray(array).FirstOrDefault();
            if (controller == null || !model.GetSupportedRaidTypes(controller).Any(r => r.IsSupported && r.RaidLevel == RaidLevel))
            {
                return RaidLevel + " is not supported on the array's controller";
            }
            if (controller.RemainingRaidVolumeCountAvailable == 0)
            {
                return "the controller can hold no more volumes";
            }
            if (Footprint(model, array) == 0)
            {
                return "the array has no free space";
            }
            return null;
        }

        protected override bool Apply(PsiSystemDataModel model)
        {
            ArrayData array = Live(model, Array);
            ControllerData controller = model.GetControllersForArray(array).First();
            RaidTypeData raidType = model.GetSupportedRaidTypes(controller).First(r => r.IsSupported && r.RaidLevel == RaidLevel);
            ulong footprint = Footprint(model, array);

            VolumeData volume = AddRow<VolumeData>(model);
            volume.Volume = NewVolume.Volume;
            volume.VolumeID = NextId(model);
            volume.Array = array.Array;
            volume.RaidType = raidType.RaidType;
            volume.StripSize = NewVolume.StripSize;
            volume.Size = Capacity(RaidLevel, footprint, model.GetDisksForArray(array).Count);
            volume.State = VolumeStateDomain.Normal;
            volume.IsRaidLevelSupported = true;
            volume.IsInitialized = RaidLevel == RaidLevelDomain.Raid0;
            volume.CachePolicy = VolumeCachePolicyDomain.WriteThrough;
            volume.IrrtSyncPolicy = IrrtSyncDomain.Continuous;

            array.FreeSize -= footprint;
            if (controller.RemainingRaidVolumeCountAvailable.HasValue)
            {
                controller.RemainingRaidVolumeCountAvailable = controller.RemainingRaidVolumeCountAvailable - 1;
            }
            return true;
        }

        /// <summary>The array space the new volume occupies.</summary>
        private ulong Footprint(PsiSystemDataModel model, ArrayData array)
        {
            return Footprint(RaidLevel, NewVolume?.Size ?? 0, model.GetDisksForArray(array).Count, array.FreeSize);
        }

        /// <summary>
        /// The part of the space across the disks that a volume of the wanted usable size occupies;
        /// all of it when no size is wanted or the level keeps nothing usable.
        /// </summary>
        internal static ulong Footprint(RaidLevelDomain level, ulong wanted, int disks, ulong space)
        {
            // Usable bytes per 'disks' bytes of space at this level.
            ulong usable = Capacity(level, (ulong)disks, disks);
            if (wanted == 0 || usable == 0)
            {
                return space;
            }
            ulong footprint = wanted * (ulong)disks / usable;
            return footprint > space ? space : footprint;
        }

        /// <summary>The usable size of a volume occupying footprint bytes across the disks.</summary>
        internal static ulong Capacity(RaidLevelDomain level, ulong footprint, int disks)
        {
            switch (level)
            {
                case RaidLevelDomain.Raid1:
                case RaidLevelDomain.Raid10:
                case RaidLevelDomain.OneE:
                    return footprint / 2;
                case RaidLevelDomain.Raid5:
                    return disks > 1 ? footprint / (ulong)disks * (ulong)(disks - 1) : 0;
                default:
                    return footprint;
            }
        }
    }

    #endregion

    #region Optane (NGSA) acceleration and power scheme

    /// <summary>Pairs a fast (Optane) disk with a slow disk on the controller that owns both.</summary>
    public class EnableNGSAAction : PsiAction
    {
        private EnableNGSAAction() : base("EnableNGSA") { }
        public static EnableNGSAAction Create() => new EnableNGSAAction();

        public DiskData FastDisk { get; set; }

        public DiskData SlowDisk { get; set; }

        public bool IsSeparationSafe { get; set; }

        protected override string CheckRequest(PsiSystemDataModel model)
        {
            DiskData fast = Live(model, FastDisk);
            DiskData slow = Live(model, SlowDisk);
            if (fast == null || slow == null || fast.DeviceID == slow.DeviceID)
            {
                return "a fast and a different slow disk are needed";
            }
            if (!fast.IsOptaneModule)
            {
                return "the fast disk is not an Optane module";
            }
            ControllerData controller = model.GetControllerForDisk(fast);
            if (controller == null || model.GetControllerForDisk(slow)?.Controller != controller.Controller)
            {
                return "both disks must be on one controller";
            }
            NGSAData ngsa = model.NGSACollection.FirstOrDefault(n => n.ControllerID == controller.ControllerID);
            if (ngsa == null || !ngsa.IsSupported || !model.IsFeatureSupported(SystemFeaturesDomain.OptaneAcceleration, controller))
            {
                return "the controller does not support Optane acceleration";
            }
            if (ngsa.InitialDataLocation != NgsaInitialDataLocationDomain.None)
            {
                return "acceleration is already on";
            }
            if (!model.NgsaDiskPairCollection.Any(p => p.FastDiskHandle == fast.DeviceID && p.SlowDiskHandle == slow.DeviceID && p.NgsaDiskPairStatus == NgsaDiskPairStatusDomain.Normal))
            {
                return "the disks are not a valid pair";
            }
            foreach (DiskData disk in new[] { fast, slow })
            {
                if (disk.State != DiskStateDomain.Normal || !string.IsNullOrEmpty(disk.Array) || disk.Usage == DiskUsageDomain.HSP)
                {
                    return "disk " + disk.DeviceID + " is not available";
                }
            }
            return null;
        }

        protected override bool Apply(PsiSystemDataModel model)
        {
            DiskData fast = Live(model, FastDisk);
            DiskData slow = Live(model, SlowDisk);
            ControllerData controller = model.GetControllerForDisk(fast);

            fast.Usage = DiskUsageDomain.Acceleration;
            slow.Usage = DiskUsageDomain.NgsaBackingStore;

            NGSAData ngsa = model.NGSACollection.First(n => n.ControllerID == controller.ControllerID);
            ngsa.MigrationType = NgsaMigrationTypeDomain.Concatenation;
            ngsa.OperationStatus = NgsaOperationStatusDomain.None;
            ngsa.VolumeConcatState = NgsaVolumeConcatStateDomain.Normal;
            ngsa.InitialDataLocation = NgsaInitialDataLocationDomain.SlowDisk;
            ngsa.NgsaInitialMigrationProgress = 100;
            ngsa.NgsaBlockCacheSynchProgress = 100;
            ngsa.PinningStatus = NgsaPinningStatusDomain.SupportedAndEnabled;
            ngsa.IsRestartRequired = true;
            return true;
        }
    }

    /// <summary>Separates the Optane pair of a controller: acceleration is off and the disks are available again.</summary>
    public class SeparateConcatenationAction : PsiAction
    {
        private SeparateConcatenationAction() : base("SeparateConcatenation") { }

        public static SeparateConcatenationAction Create(ControllerData controller) => new SeparateConcatenationAction { Controller = controller };

        public ControllerData Controller { get; set; }

        protected override string CheckRequest(PsiSystemDataModel model)
        {
            ControllerData controller = Live(model, Controller);
            if (controller == null)
            {
                return "no such controller";
            }
            NGSAData ngsa = model.NGSACollection.FirstOrDefault(n => n.ControllerID == controller.ControllerID);
            return ngsa == null || ngsa.InitialDataLocation == NgsaInitialDataLocationDomain.None ? "acceleration is not on" : null;
        }

        protected override bool Apply(PsiSystemDataModel model)
        {
            ControllerData controller = Live(model, Controller);
            foreach (DiskData disk in model.Rows<DiskData>().Where(d => (d.Usage == DiskUsageDomain.Acceleration || d.Usage == DiskUsageDomain.NgsaBackingStore) && model.GetControllerForDisk(d)?.Controller == controller.Controller))
            {
                disk.Usage = DiskUsageDomain.Jbod;
            }

            NGSAData ngsa = model.NGSACollection.First(n => n.ControllerID == controller.ControllerID);
            ngsa.MigrationType = NgsaMigrationTypeDomain.Separation;
            ngsa.OperationStatus = NgsaOperationStatusDomain.None;
            ngsa.VolumeConcatState = NgsaVolumeConcatStateDomain.Normal;
            ngsa.InitialDataLocation = NgsaInitialDataLocationDomain.None;
            ngsa.PinningStatus = NgsaPinningStatusDomain.OptaneDisabled;
            ngsa.IsRestartRequired = true;
            return true;
        }
    }

    /// <summary>Applies the power scheme settings of LakeTiny to the model.</summary>
    public class LakeTinyConfigureAction : PsiAction
    {
        private LakeTinyConfigureAction() : base("LakeTinyConfigure") { }
        public static LakeTinyConfigureAction Create() => new LakeTinyConfigureAction();

        public LakeTinyData LakeTiny { get; set; }

        protected override string CheckRequest(PsiSystemDataModel model)
        {
            if (LakeTiny == null)
            {
                return "no settings given";
            }
            LakeTinyData current = model.GetLakeTiny();
            if (current == null || !current.IsSupported)
            {
                return "the system does not support it";
            }
            return LakeTiny.Gear == '\0' || char.IsDigit(LakeTiny.Gear) ? null : "gear " + LakeTiny.Gear + " does not exist";
        }

        protected override bool Apply(PsiSystemDataModel model)
        {
            LakeTinyData current = model.GetLakeTiny();
            current.IsEnabled = LakeTiny.IsEnabled;
            current.IsAutoMode = LakeTiny.IsAutoMode;
            if (LakeTiny.Gear != '\0')
            {
                current.Gear = LakeTiny.Gear;
            }
            if (LakeTiny.PowerScheme != null)
            {
                current.PowerScheme = LakeTiny.PowerScheme;
            }
            return true;
        }
    }

    #endregion
}
