// Stand-in for the storage client's action that creates a volume on a new array made of chosen
// disks (PSI.VolumeCreateFromDisksAction). The real action asks the storage service to build the
// array and volume; the stand-in adds an Array row and a Volume row and moves the disks into the
// array, as VolumeCreateFromArrayAction does for a volume on an existing array.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StorageCommon;

namespace PSI
{
    /// <summary>
    /// Creates a volume on a new array made of Disks: the volume takes NewVolume.Size (all the
    /// space when 0) at the chosen RAID level, each disk gives it as much space as the smallest
    /// disk has, and the disks become array disks. The data of SourceDisk (of MasterDisk for a
    /// recovery volume) is kept; the other disks lose theirs.
    /// </summary>
    public class VolumeCreateFromDisksAction : PsiAction
    {
        private VolumeCreateFromDisksAction() : base("VolumeCreateFromDisks") { }
        public static VolumeCreateFromDisksAction Create() => new VolumeCreateFromDisksAction();

        public List<DiskData> Disks { get; set; }

        public RaidLevelDomain RaidLevel { get; set; }

        /// <summary>Name, strip size and size (0 for all the space) of the new volume.</summary>
        public VolumeData NewVolume { get; set; }

        /// <summary>The master disk of a recovery (OneE) volume.</summary>
        public DiskData MasterDisk { get; set; }

        /// <summary>The disk whose data the new volume keeps; null keeps none.</summary>
        public DiskData SourceDisk { get; set; }

        /// <summary>How a recovery volume brings its recovery disk up to date.</summary>
        public IrrtSyncDomain UpdateMode { get; set; }

        /// <summary>How a RAID 5 volume closes its write hole (the volume row's RaidWriteHole).</summary>
        public RaidWriteHoleDomain WriteHoleMode { get; set; }

        protected override string CheckRequest(PsiSystemDataModel model)
        {
            if (NewVolume == null || string.IsNullOrEmpty(NewVolume.Volume))
            {
                return "the new volume has no name";
            }
            if (model.VolumeCollection.Any(v => v.Volume == NewVolume.Volume))
            {
                return "a volume named " + NewVolume.Volume + " exists";
            }

            List<DiskData> disks = LiveDisks(model);
            if (disks == null)
            {
                return "a disk does not exist";
            }
            if (disks.Select(d => d.DeviceID).Distinct().Count() != disks.Count)
            {
                return "a disk is given twice";
            }
            if (disks.Count < MinimumDisks || disks.Count > MaximumDisks)
            {
                return RaidLevel + " does not take " + disks.Count + " disks";
            }
            DiskData busy = disks.FirstOrDefault(d => !string.IsNullOrEmpty(d.Array) || d.Usage != DiskUsageDomain.Jbod ||
                                                     d.State != DiskStateDomain.Normal || d.IsSystemDisk);
            if (busy != null)
            {
                return "disk " + busy.DeviceID + " is not available";
            }

            List<ControllerData> controllers = disks.Select(d => model.GetControllerForDisk(d)).ToList();
            ControllerData controller = controllers[0];
            if (controller == null || controllers.Any(c => c == null || c.Controller != controller.Controller))
            {
                return "the disks are not on one controller";
            }
            if (!model.GetSupportedRaidTypes(controller).Any(r => r.IsSupported && r.RaidLevel == RaidLevel))
            {
                return RaidLevel + " is not supported on the disks' controller";
            }
            if (controller.RemainingRaidVolumeCountAvailable == 0)
            {
                return "the controller can hold no more volumes";
            }
            if (RaidLevel == RaidLevelDomain.OneE && !Contains(disks, MasterDisk))
            {
                return "the master disk is not one of the disks";
            }
            if (SourceDisk != null && !Contains(disks, SourceDisk))
            {
                return "the source disk is not one of the disks";
            }
            return null;
        }

        protected override bool Apply(PsiSystemDataModel model)
        {
            List<DiskData> disks = LiveDisks(model);
            ControllerData controller = model.GetControllerForDisk(disks[0]);
            RaidTypeData raidType = model.GetSupportedRaidTypes(controller).First(r => r.IsSupported && r.RaidLevel == RaidLevel);

            ulong diskSpace = disks.Min(d => d.TotalSize);
            ulong arraySize = diskSpace * (ulong)disks.Count;
            ulong footprint = VolumeCreateFromArrayAction.Footprint(RaidLevel, NewVolume.Size, disks.Count, arraySize);

            ArrayData array = AddRow<ArrayData>(model);
            array.Array = NextArrayName(model);
            array.ArrayID = NextId(model);
            array.TotalSize = arraySize;
            array.FreeSize = arraySize - footprint;

            VolumeData volume = AddRow<VolumeData>(model);
            volume.Volume = NewVolume.Volume;
            volume.VolumeID = NextId(model);
            volume.Array = array.Array;
            volume.RaidType = raidType.RaidType;
            volume.StripSize = NewVolume.StripSize;
            volume.Size = VolumeCreateFromArrayAction.Capacity(RaidLevel, footprint, disks.Count);
            volume.State = VolumeStateDomain.Normal;
            volume.IsRaidLevelSupported = true;
            volume.IsInitialized = RaidLevel == RaidLevelDomain.Raid0;
            volume.CachePolicy = VolumeCachePolicyDomain.WriteThrough;
            volume.IrrtSyncPolicy = UpdateMode;
            if (RaidLevel == RaidLevelDomain.Raid5)
            {
                // The column VolumeSetRaidWriteHoleAction (VolumeActions.cs) keeps the mode in.
                volume.RaidWriteHole = WriteHoleMode;
            }

            DiskData kept = RaidLevel == RaidLevelDomain.OneE ? MasterDisk : SourceDisk;
            foreach (DiskData disk in disks)
            {
                disk.Array = array.Array;
                disk.Usage = DiskUsageDomain.Array;
                disk.IsMasterDisk = RaidLevel == RaidLevelDomain.OneE && disk.DeviceID == MasterDisk.DeviceID;
                if (kept == null || disk.DeviceID != kept.DeviceID)
                {
                    disk.HasPartition = false;
                }
            }

            if (controller.RemainingRaidVolumeCountAvailable.HasValue)
            {
                controller.RemainingRaidVolumeCountAvailable = controller.RemainingRaidVolumeCountAvailable - 1;
            }
            return true;
        }

        private int MinimumDisks
        {
            get
            {
                switch (RaidLevel)
                {
                    case RaidLevelDomain.Raid5:
                        return 3;
                    case RaidLevelDomain.Raid10:
                        return 4;
                    default:
                        return 2;
                }
            }
        }

        private int MaximumDisks
        {
            get
            {
                switch (RaidLevel)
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
        }

        /// <summary>The model's rows of the disks; null when one does not exist.</summary>
        private List<DiskData> LiveDisks(PsiSystemDataModel model)
        {
            if (Disks == null)
            {
                return new List<DiskData>();
            }
            List<DiskData> disks = Disks.Select(d => Live(model, d)).ToList();
            return disks.Any(d => d == null) ? null : disks;
        }

        private static bool Contains(List<DiskData> disks, DiskData disk)
        {
            return disk != null && disks.Any(d => d.DeviceID == disk.DeviceID);
        }

        /// <summary>The first free name of the form Array_0000.</summary>
        private static string NextArrayName(PsiSystemDataModel model)
        {
            List<ArrayData> arrays = model.ArrayCollection;
            for (int i = 0; ; i++)
            {
                string name = string.Format(CultureInfo.InvariantCulture, "Array_{0:0000}", i);
                if (!arrays.Any(a => a.Array == name))
                {
                    return name;
                }
            }
        }
    }
}
