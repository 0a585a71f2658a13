using IAStorViewModel.L10N;
using IAStorViewModel.CreateVolume;
using System.Windows.Forms;
using IAStorViewModel.DialogViewModels;

namespace IAStorViewModel.DialogViewModels
{
    /// <summary>
    /// Provides a context for the CreateVolumeConfirmDialog.
    /// </summary>
    public class CreateVolumeConfirmDialogViewModel : BaseDialogViewModel
    {
        private RelayCommand mAcceptCreateCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateVolumeConfirmDialogViewModel" />.
        /// </summary>
        /// <param name="helpTopic">The help topic of the dialog</param>
        /// <param name="createData">The selection context for creating a volume</param>
        public CreateVolumeConfirmDialogViewModel(string helpTopic, CreateVolumeViewModel createData)
        {
            HelpLink = helpTopic;
            CreateData = createData;
            // The result defaults to No, so any way of closing the dialog other than accepting
            // counts as a refusal.
            Result = DialogResult.No;
        }

        /// <summary>
        /// Gets the selection context for creating a volume
        /// </summary>
        public CreateVolumeViewModel CreateData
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
            set;
        }

        /// <summary>
        /// Gets the command that indicates the user accepted the volume creation
        /// </summary>
        public RelayCommand AcceptCreateCommand
        {
            get
            {
                if (mAcceptCreateCommand == null)
                {
                    mAcceptCreateCommand = new RelayCommand(this.AcceptCreate, this.CanAcceptCreate);
                }
                return mAcceptCreateCommand;
            }
        }

        /// <summary>
        /// Handle user accepting the volume creation.
        /// Navigate to the status page and close the dialog.
        /// </summary>
        /// <param name="parameter">optional command parameter from framework</param>
        public void AcceptCreate(object parameter)
        {
            // Result is set before the page change and the close, so whoever reads Result after
            // the dialog closes sees Yes.
            Result = DialogResult.Yes;

            ChangePage("Status", null);

            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Determines whether the create volume confirmation can be accepted.
        /// The create volume confirmation cannot be accepted if the creation cannot be confirmed, 
        /// or if the user has not yet confirmed the creation.
        /// </summary>
        /// <param name="parameter">optional command parameter from framework</param>
        /// <returns>boolean value indicating whether the command can be performed</returns>
        public virtual bool CanAcceptCreate(object parameter)
        {
            // Two conditions must hold: the volume data must be confirmable, and the user must
            // have confirmed it explicitly. CreateData must not be null.
            return (CreateData.CanConfirm && CreateData.UserConfirmedCreate);
        }
    }
}
