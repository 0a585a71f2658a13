namespace IAStorViewModel.DragDrop
{
    using StorageCommon;

    /// <summary>
    /// Kinds of volume a set of dropped disks can make, valued as their RAID levels so that a
    /// DiskRaidType casts to RaidLevelDomain.
    /// </summary>
    public enum DiskRaidType
    {
        /// <summary>A plain (striped) volume: no redundancy, so nothing to build.</summary>
        Volume = (int)RaidLevelDomain.Raid0,

        /// <summary>The other level that RaidLevelViewModel names as RAID 0.</summary>
        VolumeEsd = (int)RaidLevelDomain.Reset
    }
}
