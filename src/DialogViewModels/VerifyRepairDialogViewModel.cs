namespace IAStorViewModel.DialogViewModels
{
    using DataViewModels;
    using static IAStorViewModel.StorageActionHelper;
    using PSI;

    /// <summary>
    /// Dialog that verifies a volume and, when the volume allows it, repairs it too.
    /// </summary>
    public class VerifyRepairDialogViewModel : BaseDialogViewModel
    {
        #region Fields
        /// <summary>
        /// Command given to the VerifyRepair button.
        /// </summary>
        private RelayCommand mVerifyRepairCommand;
        #endregion

        #region Constructor

        public VerifyRepairDialogViewModel(string helpTopic, VolumeViewModel volume)
        {
            HelpLink = helpTopic;
            VolumeVM = volume;

            // With a null volume AutoRepair keeps its default of false, but VerifyRepair would
            // still dereference VolumeVM.
            if (volume != null)
            {
                // Repair is offered only when the volume reports it can be repaired; otherwise the
                // action only verifies.
                if (!volume.CanRepair(this))
                {
                    AutoRepair = false;
                    return;
                }
                AutoRepair = true;
            }
        }
        #endregion

        #region Properties
        public VolumeViewModel VolumeVM
        {
            get;
            private set;
        }
        public bool AutoRepair
        {
            get;
            set;
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Gets the VerifyRepairCommand that verifies and then repairs the volume
        /// </summary>
        public RelayCommand VerifyRepairCommand
        {
            get
            {
                if (mVerifyRepairCommand == null)
                {
                    mVerifyRepairCommand = new RelayCommand(VerifyRepair);
                }
                return mVerifyRepairCommand;
            }
        }

        /// <summary>
        /// Performs the VerifyRepair method
        /// </summary>
        /// <param name="parameter"></param>
        public void VerifyRepair(object parameter)
        {
            VolumeVerifyAction action = VolumeVerifyAction.Create();
            action.Volume = this.VolumeVM.VolumeModel;
            action.Repair = AutoRepair;

            // A failed action requests a close without a page change and stops there.
            if (!ActionHelper.ApplySynchronousAction(action))
            {
                RaiseCloseRequest(false);
                return;
            }

            RaiseCloseRequest(true);

            //========================================================
            // Update system views using the new configuration
            //========================================================
            OnPropertyChanged("Refresh");
        }
        #endregion
    }
}
