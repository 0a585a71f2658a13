namespace IAStorViewModel.ChangeVolumeType
{
    using IAStorViewModel.DataViewModels;

    /// <summary>
    /// A disk offered in a dialog that changes a volume's type.
    /// </summary>
    public class UIDisk
    {
        /// <summary>
        /// Creates the option for a disk.
        /// </summary>
        /// <param name="disk">The disk this option stands for</param>
        public UIDisk(DiskViewModel disk)
        {
            AssociatedDiskViewModel = disk;
        }

        /// <summary>
        /// Gets the disk this option stands for.
        /// </summary>
        public DiskViewModel AssociatedDiskViewModel
        {
            get;
            private set;
        }
    }
}
