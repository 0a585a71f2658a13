using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using IAStorViewModel.ControlViewModels;
using IAStorViewModel.CreateVolume;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.DialogViewModels;
using IAStorViewModel.DragDrop;
using IAStorViewModel.L10N;

namespace IAStorViewModel.DialogViewModels
{
    /// <summary>
    /// This is the base class for all the pages that are shown in the Create Volume wizard.  All the wizard
    /// tabs will derive from this class.  It will contain a few context sensitive helper functions and
    /// fields that are shared with the data classes in the wizard pages and the logic to determine when
    /// the tab is active or not.
    /// </summary>
    public class CreateWizardViewModel : BaseDialogViewModel
    {
        private CreateVolumeViewModel mCreateVolumeData;
        private double mSizeAllocation;

        private RelayCommand mCreateVolumeCommand;

        /// <summary>
        /// Gets or sets the wizard's create volume data context.
        /// </summary>
        public CreateVolumeViewModel CreateVolumeData
        {
            get
            {
                return mCreateVolumeData;
            }
            set
            {
                mCreateVolumeData = value;
            }
        }

        /// <summary>
        /// Gets or sets the new volume's size allocation percentage.
        /// </summary>
        public double SizeAllocation
        {
            get
            {
                return mSizeAllocation;
            }
            set
            {
                // The raw value is stored first and then clamped. For example, with a range of 10
                // to 90, a value of 5 is stored as 10 and 95 as 90. CreateVolumeData must be set.
                mSizeAllocation = value;

                // If the user or the UI gives us a value that is out of 
                // our range, force it to be our min or our max depending
                // on if we are below our minimum or above our maximum

                if (value < CreateVolumeData.MinPercentage)
                {
                    mSizeAllocation = CreateVolumeData.MinPercentage;
                }

                if (value > CreateVolumeData.MaxPercentage)
                {
                    mSizeAllocation = CreateVolumeData.MaxPercentage;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the create volume wizard is showing tab/pane navigation
        /// buttons.
        /// </summary>
        public bool CanChangePage
        {
            get
            {
                // Reading this property disposes the wizard data and sets CreateVolumeData to
                // null. Because the dispose always returns true, this property is always true.
                return this.DisposeViewModel();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateWizardViewModel" />.
        /// </summary>
        public CreateWizardViewModel()
        {
            HelpLinkActive = true;
        }

        /// <summary>
        /// Called to initialize the view model.
        /// </summary>
        /// <returns>True if the initialize succeeded, false if an error occured</returns>
        public override bool InitializeViewModel()
        {
            // Data is created only once and only when the system allows volume creation. A second
            // call keeps the existing data.
            if (CreateVolumeData == null && SystemDataViewModel.CanCreateVolume)
            {
                CreateVolumeData = new CreateVolumeViewModel();

                // When there is no snapshot, the new CreateVolumeData is left in place but
                // initialization reports failure.
                if (CreateVolumeViewModel.SystemDataSnapshot == null)
                {
                    return false;
                }

                // It wont be too late to raise the update on these properties because
                // the various tabs are not created until the wizard is shown
                OnPropertyChanged(null);
            }

            return true;
        }

        /// <summary>
        /// Called to dispose of the view model.
        /// </summary>
        /// <returns>True if the dispose succeeded, false if it did not</returns>
        public override bool DisposeViewModel()
        {
            if (CreateVolumeData != null)
            {
                CreateVolumeData.Dispose();
                // Nulling the reference after Dispose makes repeated calls harmless and disables
                // CreateVolumeCommand.
                CreateVolumeData = null;
            }

            return true;
        }

        /// <summary>
        /// Gets the command used to create the volume
        /// </summary>
        public ICommand CreateVolumeCommand
        {
            get
            {
                if (mCreateVolumeCommand == null)
                {
                    mCreateVolumeCommand = new RelayCommand(this.CreateVolume, this.CanCreateVolume);
                }
                return mCreateVolumeCommand;
            }
        }

        /// <summary>
        /// Create the volume.
        /// </summary>
        /// <param name="parameter">optional command parameter from framework</param>
        public void CreateVolume(object parameter)
        {
            if (CreateVolumeData != null)
            {
                // turn off create page context on existing volumes
                foreach (VolumeViewModel vol in CreateVolumeData.ProposedArray.ArrayVolumes)
                {
                    vol.CreatePageContext = false;
                }

                foreach (DiskViewModel disk in CreateVolumeData.ProposedArray.Disks)
                {
                    disk.CreatePageContext = false;
                }

                // Create the volume
                if (CreateVolumeData.CreateVolume())
                {
                    ServiceLocator.Resolve<IDialogService>().ChangePage("Status", null);

                    SimpleDialogViewModel createCompleteDialog = new SimpleDialogViewModel(L10N.IAStorViewModel.UD_1_0_400,
                        L10N.IAStorViewModel.UD_1_0_401, "CreateCompleteProcess", SimpleDialogButton.Ok);

                    // Volumes without a source disk get the message only when the proposed array
                    // is not a ProposedMatrixArrayViewModel. Volumes with a source disk get the
                    // performance message, except for the two excluded RAID types.
                    if (CreateVolumeData != null && !CreateVolumeData.VolumeHasSourceDisk())
                    {
                        if (!(CreateVolumeData.ProposedArray is ProposedMatrixArrayViewModel))
                        {
                            createCompleteDialog.AddContentItem(SimplePopupIcon.InformationImage, L10N.IAStorViewModel.UD_1_0_402);
                        }
                    }
                    else if (CreateVolumeData != null && 
                            (CreateVolumeData.ProposedVolume.RaidType != (StorageCommon.RaidLevelDomain)DiskRaidType.Volume 
                                && CreateVolumeData.ProposedVolume.RaidType != (StorageCommon.RaidLevelDomain)DiskRaidType.VolumeEsd))
                    {
                        // Add information about how building the new volume can impact performance
                        createCompleteDialog.AddContentItem(SimplePopupIcon.InformationImage, L10N.IAStorViewModel.UD_1_0_185);
                    }

                    createCompleteDialog.OkButtonDefault = true;

                    // show results of this call to the user
                    ServiceLocator.Resolve<IDialogService>().ShowDialog(this, createCompleteDialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");

                    // Highlight the volumes that belong to the currently selected array disk
                    ArrayDiskViewModel currentDisk = (SystemDataViewModel.CurrentItem as ArrayDiskViewModel);
                    // Highlighting applies only when the current item is an array disk. Other
                    // selections are skipped.
                    if (currentDisk != null)
                    {
                        HighlightVolumesThatBelongToDisk(currentDisk);
                    }

                    // Add and remove arrows that scroll the superscroll vertically in volumes view based on volume attributes
                    UpdateSuperScrollButtonsInVolumeView();
                    RaiseCloseRequest(true);
                }
                else
                {
                    // The failure dialog has an empty title and shows its message only through the
                    // two content items.
                    SimpleDialogViewModel errorDialog = new SimpleDialogViewModel(String.Empty, null,
                        "TroubleshootSoftwareErrors", SimpleDialogButton.Close);

                    errorDialog.AddContentItem(SimplePopupIcon.ErrorImage, L10N.IAStorViewModel.UD_9_5_251);
                    errorDialog.AddContentItem(SimplePopupIcon.NoImage, L10N.IAStorViewModel.UD_9_5_252);
                    errorDialog.CloseButtonDefault = true;

                    ServiceLocator.Resolve<IDialogService>().ShowDialog(this, errorDialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");
                }
            }
        }

        /// <summary>
        /// Determines whether the command can be invoked.
        /// </summary>
        /// <param name="parameter">command parameter from framework</param>
        /// <returns>Boolean value indicating whether the command can be invoked</returns>
        public bool CanCreateVolume(object parameter)
        {
            // The command is disabled once the data has been disposed, and stays disabled until
            // the user confirms.
            return (CreateVolumeData != null && CreateVolumeData.CanConfirm && CreateVolumeData.UserConfirmedCreate);
        }
    }
}
