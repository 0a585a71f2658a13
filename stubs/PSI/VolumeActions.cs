// Stand-in for the storage client's actions that rebuild a volume onto a chosen disk
// (PSI.VolumeRebuildAction), unlock a password-protected disk (PSI.DiskUnlockAction) and set a
// RAID 5 volume's write-hole mode (PSI.VolumeSetRaidWriteHoleAction). Each changes the rows of the
// stand-in's DataSet the way its name says; PsiAction.cs explains the common part. The volume
// create from chosen disks is VolumeCreateFromDisksAction (VolumeCreateActions.cs).
using System.Linq;
using StorageCommon;

namespace PSI
{
    /// <summary>
    /// Rebuilds a volume onto Disk: the disk joins the volume's array in place of its failed or
    /// missing disks, and the array's volumes are normal again.
    /// </summary>
    public class VolumeRebuildAction : VolumeAction
    {
        private VolumeRebuildAction() : base("VolumeRebuild", false) { }
        public static VolumeRebuildAction Create() => new VolumeRebuildAction();

        public DiskData Disk { get; set; }

        protected override string CheckVolume(PsiSystemDataModel model, VolumeData volume)
        {
            if (!NeedsRebuild(volume.State))
            {
                return "the volume is " + volume.State;
            }
            DiskData disk = Live(model, Disk);
            if (disk == null)
            {
                return "no such disk";
            }
            if (!string.IsNullOrEmpty(disk.Array) || disk.State != DiskStateDomain.Normal || disk.IsSystemDisk ||
                (disk.Usage != DiskUsageDomain.Jbod && disk.Usage != DiskUsageDomain.HSP))
            {
                return "disk " + disk.DeviceID + " is not available";
            }
            ControllerData controller = model.GetControllersForVolume(volume).FirstOrDefault();
            if (controller == null || model.GetControllerForDisk(disk)?.Controller != controller.Controller)
            {
                return "the disk is not on the volume's controller";
            }
            DiskData smallest = Disks(model, volume).OrderBy(d => d.TotalSize).FirstOrDefault();
            return smallest != null && disk.TotalSize < smallest.TotalSize ? "the disk is too small" : null;
        }

        protected override void Change(PsiSystemDataModel model, VolumeData volume)
        {
            DiskData disk = Live(model, Disk);
            bool masterLeft = false;
            foreach (DiskData member in Disks(model, volume).Where(d => d.State == DiskStateDomain.Failed || d.State == DiskStateDomain.Removed))
            {
                masterLeft |= member.IsMasterDisk;
                member.Array = null;
                member.IsMasterDisk = false;
                member.Usage = DiskUsageDomain.Jbod;
            }

            disk.Array = volume.Array;
            disk.Usage = DiskUsageDomain.Array;
            // A recovery volume that lost its master rebuilds the master onto the new disk.
            disk.IsMasterDisk = masterLeft;

            foreach (VolumeData member in model.VolumeCollection.Where(v => v.Array == volume.Array && NeedsRebuild(v.State)))
            {
                member.State = VolumeStateDomain.Normal;
            }
        }

        private static bool NeedsRebuild(VolumeStateDomain state)
        {
            switch (state)
            {
                case VolumeStateDomain.Degraded:
                case VolumeStateDomain.DegradedWithIrrt:
                case VolumeStateDomain.NeedsRebuildProtected:
                case VolumeStateDomain.NeedsReplacement:
                case VolumeStateDomain.RebuildInitRequested:
                case VolumeStateDomain.RebuildInitFailed_NoRedundancy:
                case VolumeStateDomain.FailedRedundancyFromDegraded:
                case VolumeStateDomain.FailedRedundancyFromNoRedundancy:
                case VolumeStateDomain.Rebuilding:
                case VolumeStateDomain.Rebuilding_NoRedundancy:
                case VolumeStateDomain.Rebuilding_Migrating:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Unlocks a locked disk with Password. The right password (the disk row's Password) clears
    /// Locked, and the volumes of its array are unlocked once none of their disks is locked. A
    /// wrong one fails and uses up one of the disk's PasswordRetriesLeft; at none left the disk
    /// reports IsPasswordLimitReached.
    /// </summary>
    public class DiskUnlockAction : DiskAction
    {
        private DiskUnlockAction() : base("DiskUnlock") { }
        public static DiskUnlockAction Create() => new DiskUnlockAction();

        public string Password { get; set; }

        protected override string CheckDisk(PsiSystemDataModel model, DiskData disk)
        {
            if (disk.State != DiskStateDomain.Locked)
            {
                return "the disk is not locked";
            }
            if (disk.IsPasswordLimitReached == true)
            {
                return "the disk accepts no more passwords";
            }
            return model.GetControllerForDisk(disk)?.SupportsUnlock == true ? null : "the controller does not support unlocking";
        }

        protected override bool Apply(PsiSystemDataModel model)
        {
            DiskData disk = Live(model, Disk);
            string password = disk.Password;
            if (string.IsNullOrEmpty(Password) || password != Password)
            {
                uint? retriesLeft = disk.PasswordRetriesLeft;
                if (retriesLeft.HasValue)
                {
                    retriesLeft = retriesLeft.Value > 0 ? retriesLeft.Value - 1 : 0;
                    disk.PasswordRetriesLeft = retriesLeft;
                    disk.IsPasswordLimitReached = retriesLeft.Value == 0;
                }
                return Fail(model, InvalidRequest, "the password is wrong");
            }

            Change(model, disk);
            return true;
        }

        protected override void Change(PsiSystemDataModel model, DiskData disk)
        {
            disk.State = DiskStateDomain.Normal;
            ArrayData array = model.GetArrayForDisk(disk);
            if (array != null && !model.GetDisksForArray(array).Any(d => d.State == DiskStateDomain.Locked))
            {
                foreach (VolumeData volume in model.GetVolumesForArray(array).Where(v => v.State == VolumeStateDomain.Locked))
                {
                    volume.State = VolumeStateDomain.Normal;
                }
            }
        }
    }

    /// <summary>Sets how a RAID 5 volume closes its write hole (the volume row's RaidWriteHole).</summary>
    public class VolumeSetRaidWriteHoleAction : VolumeAction
    {
        private VolumeSetRaidWriteHoleAction() : base("VolumeSetRaidWriteHole", false) { }
        public static VolumeSetRaidWriteHoleAction Create() => new VolumeSetRaidWriteHoleAction();

        public RaidWriteHoleDomain RaidWriteHole { get; set; }

        protected override string CheckVolume(PsiSystemDataModel model, VolumeData volume)
        {
            return model.GetRaidType(volume.RaidType)?.RaidLevel == RaidLevelDomain.Raid5 ? null : "only a RAID 5 volume has a write hole";
        }

        protected override void Change(PsiSystemDataModel model, VolumeData volume)
        {
            volume.RaidWriteHole = RaidWriteHole;
        }
    }
}
