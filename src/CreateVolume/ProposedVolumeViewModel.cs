namespace IAStorViewModel.CreateVolume
{
    using IAStorViewModel.DataViewModels;
    using PSI;
    using StorageCommon;

    /// <summary>
    /// The volume the create wizard proposes, shown among the real volumes before it exists.
    /// </summary>
    public class ProposedVolumeViewModel : VolumeViewModel
    {
        #region Constructor

        /// <summary>
        /// Creates a proposed volume of the given RAID level, not yet sized.
        /// </summary>
        /// <param name="volume">Data of the new volume (name, array, strip size)</param>
        /// <param name="raidType">RAID level of the new volume</param>
        public ProposedVolumeViewModel(VolumeData volume, RaidLevelDomain raidType)
            : base(volume)
        {
            RaidType = raidType;
            // A proposed volume lives only on the create page.
            CreatePageContext = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the RAID level of the proposed volume.
        /// </summary>
        public RaidLevelDomain RaidType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the number of member disks the volume spans.
        /// </summary>
        public int DiskCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the space the volume takes on each member disk, in bytes.
        /// </summary>
        public ulong DiskSize
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the usable capacity of the volume, in bytes.
        /// </summary>
        public ulong Size
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the space the volume takes from its array (on all member disks together), in bytes.
        /// </summary>
        public ulong Footprint
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sizes the volume for a new set of member disks.
        /// </summary>
        /// <param name="diskCount">Number of member disks</param>
        /// <param name="diskSize">Space the volume takes on each member disk, in bytes</param>
        public void UpdateSize(int diskCount, ulong diskSize)
        {
            if (diskCount < 0)
            {
                diskCount = 0;
            }

            DiskCount = diskCount;
            DiskSize = diskSize;
            Footprint = diskSize * (ulong)diskCount;

            Size = RaidLevelViewModel.EstimateVolumeSize(RaidType, (uint)diskCount, diskSize);

            OnPropertyChanged("DiskCount");
            OnPropertyChanged("DiskSize");
            OnPropertyChanged("Size");
            OnPropertyChanged("Footprint");
        }

        #endregion
    }
}
