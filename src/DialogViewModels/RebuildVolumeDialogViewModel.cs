namespace IAStorViewModel.DialogViewModels
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using IAStorViewModel.DataViewModels;
    using PSI;

    /// <summary>
    /// Dialog that rebuilds a degraded or failed volume onto a disk the user picks.
    /// </summary>
    public class RebuildVolumeDialogViewModel : BaseDialogViewModel
    {
        #region Fields
        /// <summary>
        /// Command given to the Rebuild button.
        /// </summary>
        private RelayCommand mRebuildCommand;

        private DiskViewModel mSelectedDisk;
        #endregion

        #region Constructor

        public RebuildVolumeDialogViewModel(string helpTopic, VolumeViewModel volume)
        {
            HelpLink = helpTopic;
            VolumeVM = volume;
            // Any way of closing the dialog other than the rebuild counts as a refusal.
            Result = DialogResult.No;

            // One radio button per disk the volume can be rebuilt to; choosing one writes it to
            // SelectedDisk.
            AvailableDisks = new List<AvailableRebuildDisk>();
            if (volume != null && volume.DisksAvailableToRebuildTo != null)
            {
                foreach (DiskViewModel disk in volume.DisksAvailableToRebuildTo)
                {
                    AvailableDisks.Add(new AvailableRebuildDisk(this, "SelectedDisk", disk));
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the volume to rebuild.
        /// </summary>
        public VolumeViewModel VolumeVM
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the disks offered as rebuild targets.
        /// </summary>
        public List<AvailableRebuildDisk> AvailableDisks
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the disk chosen to rebuild to.
        /// </summary>
        public DiskViewModel SelectedDisk
        {
            get
            {
                return mSelectedDisk;
            }
            set
            {
                mSelectedDisk = value;
                OnPropertyChanged("SelectedDisk");
            }
        }

        /// <summary>
        /// Indicates the results of the dialog selection
        /// </summary>
        public DialogResult Result
        {
            get;
            private set;
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Gets the command that rebuilds the volume onto the chosen disk.
        /// </summary>
        public RelayCommand RebuildCommand
        {
            get
            {
                if (mRebuildCommand == null)
                {
                    mRebuildCommand = new RelayCommand(Rebuild, CanRebuild);
                }
                return mRebuildCommand;
            }
        }

        /// <summary>
        /// Starts the rebuild onto the chosen disk and closes the dialog.
        /// </summary>
        /// <param name="parameter">Needed by the Command Interface</param>
        public void Rebuild(object parameter)
        {
            VolumeRebuildAction action = VolumeRebuildAction.Create();
            action.Volume = VolumeVM.VolumeModel;
            action.Disk = SelectedDisk.DiskModel;
            StorageActionHelper.ActionHelper.ApplyAsynchronousAction(action);

            Result = DialogResult.Yes;
            RaiseCloseRequest(true);

            //========================================================
            // Update system views using the new configuration
            //========================================================
            OnPropertyChanged("Refresh");
        }

        /// <summary>
        /// An administrator must have chosen a disk.
        /// </summary>
        /// <param name="parameter">Needed by the Command Interface</param>
        /// <returns>True if the rebuild can be started</returns>
        public virtual bool CanRebuild(object parameter)
        {
            return Helper.AdminUser && VolumeVM != null && SelectedDisk != null;
        }
        #endregion
    }
}
