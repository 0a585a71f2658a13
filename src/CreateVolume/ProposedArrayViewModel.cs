namespace IAStorViewModel.CreateVolume
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using IAStorViewModel.DataViewModels;
    using PSI;

    /// <summary>
    /// The array the create wizard proposes for the new volume: a new array made of the chosen
    /// disks, or (as ProposedMatrixArrayViewModel) an existing array that gets another volume.
    /// </summary>
    public class ProposedArrayViewModel : ArrayViewModel
    {
        #region Constructor

        /// <summary>
        /// Creates a proposed array holding the proposed volume. An existing array brings along
        /// its member disks and volumes.
        /// </summary>
        /// <param name="arrayData">Data of the array (a copy for an existing array)</param>
        /// <param name="volume">The proposed volume</param>
        public ProposedArrayViewModel(ArrayData arrayData, ProposedVolumeViewModel volume)
            : base(arrayData)
        {
            ProposedVolume = volume;
            Disks = new ObservableCollection<DiskViewModel>();

            ArrayViewModel existing = FindExistingArray(arrayData);
            if (existing != null)
            {
                foreach (ArrayDiskViewModel disk in existing.ArrayDisks)
                {
                    disk.CreatePageContext = true;
                    ArrayDisks.Add(disk);
                    Disks.Add(disk);
                }

                foreach (VolumeViewModel existingVolume in existing.ArrayVolumes)
                {
                    existingVolume.CreatePageContext = true;
                    ArrayVolumes.Add(existingVolume);
                }
            }

            if (volume != null)
            {
                ArrayVolumes.Add(volume);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the proposed volume.
        /// </summary>
        public ProposedVolumeViewModel ProposedVolume
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the disks the array is made of.
        /// </summary>
        public ObservableCollection<DiskViewModel> Disks
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the size of the smallest member disk, in bytes; 0 without disks. Every member
        /// gives the volume as much space as the smallest one has.
        /// </summary>
        public ulong MinimumSizeDisk
        {
            get
            {
                var sizes = Disks.Where(d => d != null && d.DiskModel != null).Select(d => d.DiskModel.TotalSize).ToList();
                return sizes.Count == 0 ? 0 : sizes.Min();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a disk to the new array and sizes the proposed volume over all member disks.
        /// </summary>
        /// <param name="disk">The disk to add</param>
        public void AddDisk(DiskViewModel disk)
        {
            if (disk == null || Disks.Contains(disk))
            {
                return;
            }

            disk.CreatePageContext = true;
            Disks.Add(disk);

            if (ProposedVolume != null)
            {
                ProposedVolume.UpdateSize(Disks.Count, MinimumSizeDisk);
            }
        }

        /// <summary>
        /// Detach this volume from the array, and the array's disks and volumes from the create page.
        /// </summary>
        public virtual void DetachVolume()
        {
            if (ProposedVolume != null)
            {
                ArrayVolumes.Remove(ProposedVolume);
            }

            foreach (VolumeViewModel existingVolume in ArrayVolumes)
            {
                existingVolume.CreatePageContext = false;
            }

            foreach (DiskViewModel disk in Disks)
            {
                disk.CreatePageContext = false;
            }
        }

        /// <summary>
        /// The live view model of the array the data stands for; null for a new array.
        /// </summary>
        private ArrayViewModel FindExistingArray(ArrayData arrayData)
        {
            if (arrayData == null || string.IsNullOrEmpty(arrayData.Array) || SystemDataViewModel == null)
            {
                return null;
            }

            return SystemDataViewModel.Controllers
                .Select(c => DataViewModelLookups.GetArrayVMFromArray(c.Arrays, arrayData))
                .FirstOrDefault(a => a != null);
        }

        #endregion
    }
}
