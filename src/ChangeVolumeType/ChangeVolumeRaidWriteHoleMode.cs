namespace IAStorViewModel.ChangeVolumeType
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using IAStorViewModel.CreateVolume;
    using IAStorViewModel.DataViewModels;
    using PSI;

    /// <summary>
    /// The data of the dialog that changes a volume's RAID write-hole mode: the modes offered, the
    /// one chosen, and the change itself.
    /// </summary>
    public class ChangeVolumeRaidWriteHoleMode : INotifyPropertyChanged
    {
        private RaidWriteHoleViewModel mSelectedMode;

        /// <summary>
        /// Offers the modes an existing volume can switch to. Journaling is not offered: it needs
        /// a journaling drive, which only the create wizard lets the user choose.
        /// </summary>
        /// <param name="volume">Volume whose write-hole mode will be changed</param>
        public ChangeVolumeRaidWriteHoleMode(VolumeViewModel volume)
        {
            Volume = volume;
            Modes = new List<RaidWriteHoleViewModel>
            {
                new RaidWriteHoleViewModel(RaidWriteHoleDomain.Off),
                new RaidWriteHoleViewModel(RaidWriteHoleDomain.Auto)
            };
        }

        /// <summary>
        /// Gets the volume whose write-hole mode will be changed.
        /// </summary>
        public VolumeViewModel Volume
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the modes offered.
        /// </summary>
        public List<RaidWriteHoleViewModel> Modes
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the mode chosen; null while none is chosen.
        /// </summary>
        public RaidWriteHoleViewModel SelectedMode
        {
            get
            {
                return mSelectedMode;
            }
            set
            {
                mSelectedMode = value;
                Notify("SelectedMode");
            }
        }

        /// <summary>
        /// Sets the volume's write-hole mode to the chosen one. With no mode chosen there is
        /// nothing to change.
        /// </summary>
        /// <returns>True if the mode was set (or nothing was to be changed), false if the change failed</returns>
        public bool ChangeMode()
        {
            if (SelectedMode == null)
            {
                return true;
            }

            if (Volume == null || Volume.VolumeModel == null)
            {
                return false;
            }

            VolumeSetRaidWriteHoleAction action = VolumeSetRaidWriteHoleAction.Create();
            action.Volume = Volume.VolumeModel;
            action.RaidWriteHole = (RaidWriteHoleDomain)SelectedMode;
            return StorageActionHelper.ActionHelper.ApplySynchronousAction(action);
        }

        private void Notify(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
