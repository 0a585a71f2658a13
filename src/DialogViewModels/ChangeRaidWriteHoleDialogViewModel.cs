namespace IAStorViewModel.DialogViewModels
{
    using IAStorViewModel.ChangeVolumeType;
    using IAStorViewModel.DataViewModels;

    /// <summary>
    /// ViewModel for the ChangeRaidWriteHoleDialog
    /// </summary>
    public class ChangeRaidWriteHoleDialogViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Volume whose property will be Changed
        /// </summary>
        /// <param name="helpTopic">Topic name for Help</param>
        /// <param name="volume">Volume whose property will be Changed</param>
        public ChangeRaidWriteHoleDialogViewModel(string helpTopic, VolumeViewModel volume)
        {
            // Sets the Help Link for incase user clicks Help
            this.HelpLink = helpTopic;
            this.DialogDataRwh = new ChangeVolumeRaidWriteHoleMode(volume);
        }

        /// <summary>
        /// Gets or sets the current property values and future changes
        /// </summary>
        public ChangeVolumeRaidWriteHoleMode DialogDataRwh
        { 
            get; set; 
        }

        private RelayCommand mChangeRaidWriteHoleCommand;

        /// <summary>
        /// Gets the Command used for changing the Raid Write Hole mode of the Volume.
        /// </summary>
        public RelayCommand ChangeRaidWriteHoleCommand
        {
            get
            {
                if (mChangeRaidWriteHoleCommand == null)
                {
                    // Created once on first access so every binding shares the same command
                    // instance and its CanExecute state.
                    mChangeRaidWriteHoleCommand = new RelayCommand(this.ChangeMode, this.CanChangeMode);
                }

                return mChangeRaidWriteHoleCommand;
            }
        }

        /// <summary>
        /// Changes the Volume Raid Write Hole Modes
        /// </summary>
        /// <param name="parameter">Needed by the Command Interface</param>
        public void ChangeMode(object parameter)
        {
            // A false result only adds a failure dialog; the dialog still closes and a refresh is
            // raised either way.
            if (!this.DialogDataRwh.ChangeMode())
            {
                // Passing null leaves the failure dialog with whatever default message the base
                // class supplies.
                SimpleDialogViewModel failedDialog = GetFailedActionDialog(null);
                ServiceLocator.Resolve<IDialogService>().ShowDialog(this, failedDialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");
            }

            // Closing comes before the "Refresh" notification so listeners refresh after the
            // dialog has been dismissed.
            this.RaiseCloseRequest(true);
            this.OnPropertyChanged("Refresh");
        }

        /// <summary>
        /// Whether the Change Mode command is enabled or not.
        /// </summary>
        /// <param name="parameter">Needed by the Command Interface</param>
        /// <returns>True - if this command should be enabled, false - if this command should be disabled</returns>
        public virtual bool CanChangeMode(object parameter)
        {
            bool bRet = false;
            // Only administrators may change the write-hole mode; for everyone else the command
            // stays disabled.
            if (Helper.AdminUser)
            {
                bRet = true;
            }

            return bRet;
        }   
    }
}
