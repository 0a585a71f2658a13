namespace IAStorViewModel.DialogViewModels
{
    using System.Windows.Forms;
    using IAStorViewModel.DataViewModels;
    using PSI;

    /// <summary>
    /// Dialog that updates the data of a recovery volume on request: the recovery disk is
    /// brought up to date with the master disk.
    /// </summary>
    public class UpdateDataDialogViewModel : BaseDialogViewModel
    {
        #region Fields
        /// <summary>
        /// Command given to the Update button.
        /// </summary>
        private RelayCommand mUpdateDataCommand;
        #endregion

        #region Constructor

        public UpdateDataDialogViewModel(string helpTopic, RecoveryVolumeViewModel volume)
        {
            HelpLink = helpTopic;
            VolumeVM = volume;
            // Any way of closing the dialog other than the update counts as a refusal.
            Result = DialogResult.No;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the recovery volume to update.
        /// </summary>
        public RecoveryVolumeViewModel VolumeVM
        {
            get;
            private set;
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
        /// Gets the command that starts the update of the recovery volume's data.
        /// </summary>
        public RelayCommand UpdateDataCommand
        {
            get
            {
                if (mUpdateDataCommand == null)
                {
                    mUpdateDataCommand = new RelayCommand(UpdateData, CanUpdateData);
                }
                return mUpdateDataCommand;
            }
        }

        /// <summary>
        /// Starts the update of the recovery volume and closes the dialog.
        /// </summary>
        /// <param name="parameter">Needed by the Command Interface</param>
        public void UpdateData(object parameter)
        {
            VolumeIrrtSyncAction action = VolumeIrrtSyncAction.Create();
            action.Volume = VolumeVM.VolumeModel;
            StorageActionHelper.ActionHelper.ApplyAsynchronousAction(action);

            Result = DialogResult.Yes;
            RaiseCloseRequest(true);

            //========================================================
            // Update system views using the new configuration
            //========================================================
            OnPropertyChanged("Refresh");
        }

        /// <summary>
        /// The update is offered to administrators while the volume allows it.
        /// </summary>
        /// <param name="parameter">Needed by the Command Interface</param>
        /// <returns>True if the update can be started</returns>
        public virtual bool CanUpdateData(object parameter)
        {
            return VolumeVM != null && VolumeVM.CanUpdate(parameter);
        }
        #endregion
    }
}
