namespace IAStorViewModel.DialogViewModels
{
    using System.Windows.Forms;
    using IAStorViewModel.DataViewModels;
    using PSI;

    /// <summary>
    /// Dialog that unlocks a password-protected disk with the password the user types.
    /// </summary>
    public class UnlockDiskDialogViewModel : BaseDialogViewModel
    {
        #region Fields
        /// <summary>
        /// Command given to the Unlock button.
        /// </summary>
        private RelayCommand mUnlockCommand;

        private string mPassword;
        #endregion

        #region Constructor

        public UnlockDiskDialogViewModel(string helpTopic, DiskViewModel disk)
        {
            HelpLink = helpTopic;
            DiskVM = disk;
            // Any way of closing the dialog other than a successful unlock counts as a refusal.
            Result = DialogResult.No;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the disk to unlock.
        /// </summary>
        public DiskViewModel DiskVM
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the password typed by the user.
        /// </summary>
        public string Password
        {
            get
            {
                return mPassword;
            }
            set
            {
                mPassword = value;
                OnPropertyChanged("Password");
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
        /// Gets the command that unlocks the disk.
        /// </summary>
        public RelayCommand UnlockCommand
        {
            get
            {
                if (mUnlockCommand == null)
                {
                    mUnlockCommand = new RelayCommand(Unlock, CanUnlock);
                }
                return mUnlockCommand;
            }
        }

        /// <summary>
        /// Unlocks the disk with the typed password. A wrong password leaves the disk locked and
        /// the action's error is reported by the action helper.
        /// </summary>
        /// <param name="parameter">Needed by the Command Interface</param>
        public void Unlock(object parameter)
        {
            DiskUnlockAction action = DiskUnlockAction.Create();
            action.Disk = DiskVM.DiskModel;
            action.Password = Password;

            if (!StorageActionHelper.ActionHelper.ApplySynchronousAction(action))
            {
                // Passing false means no page change
                RaiseCloseRequest(false);
                OnPropertyChanged("Refresh");
                return;
            }

            Result = DialogResult.Yes;
            RaiseCloseRequest(true);

            //========================================================
            // Update system views using the new configuration
            //========================================================
            OnPropertyChanged("Refresh");
        }

        /// <summary>
        /// A password must be typed, and the disk must still accept an unlock.
        /// </summary>
        /// <param name="parameter">Needed by the Command Interface</param>
        /// <returns>True if the unlock can be attempted</returns>
        public virtual bool CanUnlock(object parameter)
        {
            return !string.IsNullOrEmpty(Password) && DiskVM != null && DiskVM.CanUnlock(parameter);
        }
        #endregion
    }
}
