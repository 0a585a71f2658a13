using System;
using System.Collections.Generic;
using System.ComponentModel;

using IAStorViewModel.ChangeVolumeType;
using IAStorViewModel.ControlViewModels;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.L10N;
using PSI;

namespace IAStorViewModel.DialogViewModels
{
    /// <summary>
    /// Provides a context for the CreateAdditionVolumeDialog
    /// </summary>
    public class CreateAnotherVolumeDialogViewModel : BaseDialogViewModel
    {
        private RaidTypeData mSelectedRaidLevel;
        private RelayCommand mAddAnotherVolumeCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateAnotherVolumeDialogViewModel" />.
        /// </summary>
        /// <param name="helpTopic">The help topic of the dialog</param>
        /// <param name="array">The array view model where the volume will be created</param>
        public CreateAnotherVolumeDialogViewModel(string helpTopic, ArrayViewModel array)
        {
            HelpLink = helpTopic;
            Array = array;
            // RaidLevelViews is filled here and never changes afterwards, because its setter is
            // private.
            RaidLevelViews = new List<ChangeVolumeType.UIRaidType>();

            // Get the valid RAID levels that the new volume can be combined into with the existing volume
            foreach (RaidLevelViewModel raid in Array.NewVolumeRaidLevelsSupported)
            {
                // Each option is tied to the "SelectedRaidLevel" property, so choosing a radio
                // button writes the chosen level back through that setter.
                RaidLevelViews.Add(new ChangeVolumeType.UIRaidType(this, "SelectedRaidLevel", raid));
            }

            // Sort the list of raid levels.
            RaidLevelViews.Sort(ChangeVolumeTypeData.SortRaidLevels);

            // The snapshot may be null. When it is, NewVolumeNameView stays null and
            // CanAddAnotherVolume answers false.
            PsiSystemDataModel systemData = PSIClient.PsiClient.SDMSnapshot();

            if (systemData != null)
            {
                // The volume name can not be an empty string or null so so we do not update if it is.
                if (!string.IsNullOrEmpty(NewVolumeName = ViewModelUtilities.NextAvailableVolumeName(systemData)))
                {
                    // The view is created only when a default name exists, so NewVolumeName always
                    // starts out non-empty whenever validation is attached.
                    NewVolumeNameView = new ValidatedTextView(this, "NewVolumeName", ValidateVolumeName);
                    NewVolumeNameView.ValidBorderBrush = "BorderBrush";
                    NewVolumeNameView.SetTextOnError = true;
                    NewVolumeNameView.PropertyChanged += new PropertyChangedEventHandler(NewVolumeNameView_PropertyChanged);
                    // The generated default name is treated as valid at the start, before any edit
                    // has triggered validation.
                    ValidName = true;
                }
            }
        }

        /// <summary>
        /// Gets the UIRaidType views.
        /// </summary>
        /// <value>The data.</value>
        public List<UIRaidType> RaidLevelViews
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the array
        /// </summary>
        public ArrayViewModel Array
        {
            get;
            set;
        }

        /// <summary>
        /// Used by UI layer to display Coercion Warning, which is obtained from DataHelper.
        /// </summary>
        public static string CoercionWarning
        {
            get
            { 
                return DataHelper.GetCoercionWarning2; 
            }
        }

        /// <summary>
        /// Controls the visibility of UI components that display information.
        /// </summary>
        public static System.Windows.Visibility NeedAdditionalVolumeCoercionWarning
        {
            get
            {
                System.Windows.Visibility result = System.Windows.Visibility.Collapsed;

                if (DataHelper.IsCoercionEnabled())
                {
                    result = System.Windows.Visibility.Visible;
                }

                return result;
            }
        }
        /// <summary>
        /// Gets or sets the selected raid level
        /// </summary>
        public RaidTypeData SelectedRaidLevel
        {
            get
            {
                return mSelectedRaidLevel;
            }
            set
            {
                mSelectedRaidLevel = value;
                // This flag is set on every assignment, even a null one, and is never cleared
                // again.
                VolumeTypeSelected = true;
                OnPropertyChanged("SelectedRaidLevel");
            }
        }

        /// <summary>
        /// Get a value indicating if the raid level
        /// has been selected.
        /// </summary>
        public bool VolumeTypeSelected
        {
            get;
            private set;
        }

        /// <summary>
        /// Indicating whether the volume name is valid.
        /// </summary>
        public bool ValidName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the data used to specify the volume name.
        /// </summary>
        public string NewVolumeName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the model used for the volume name display.
        /// </summary>
        public ValidatedTextView NewVolumeNameView
        {
            get;
            private set;
        }

        /// <summary>
        /// Handles property changes of the volume name view.
        /// </summary>
        /// <param name="sender">The volume name view</param>
        /// <param name="e">The event arguments</param>
        private void NewVolumeNameView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change on the view re-derives ValidName, so the flag follows the
            // view's latest validation state.
            if(NewVolumeNameView.IsInvalid)
            {
                ValidName = false;
            }
            else
                ValidName = true;

            // This raises a notification for "CanAddVolume", which is not a property of this
            // class. The command's availability comes from CanAddAnotherVolume instead.
            OnPropertyChanged("CanAddVolume");
        }

        /// <summary>
        /// Validates the targeted volume name string.
        /// </summary>
        /// <param name="value">Targeted volume name</param>
        private void ValidateVolumeName(string value, ValidateResult result)
        {
            // The shared volume validator returns a message when the name is rejected, and null or
            // empty when it is accepted. Only a message marks the result as an error.
            string error = VolumeViewModel.ValidateVolumeName(value, null);
            if (!string.IsNullOrEmpty(error))
            {
                result.SetError(error);
                return;
            }
        }
        /// <summary>
        /// Gets the command that will add a secondary volume to the set
        /// </summary>        
        public RelayCommand AddAnotherVolumeCommand
        {
            get
            {
                if (mAddAnotherVolumeCommand == null)
                {
                    mAddAnotherVolumeCommand = new RelayCommand(this.AddAnotherVolume, this.CanAddAnotherVolume);
                }
                return mAddAnotherVolumeCommand;
            }
        }

        /// <summary>
        /// Add a new volume.
        /// </summary>
        /// <param name="parameter">optional command parameter from framework</param>
        public void AddAnotherVolume(object parameter)
        {
            if (Array != null)
            {
                // Everything on the action is filled in before it is applied, because it runs
                // asynchronously once handed off.
                VolumeCreateFromArrayAction addAnotherVolumeData = VolumeCreateFromArrayAction.Create();

                addAnotherVolumeData.Array = Array.ArrayModel;
                addAnotherVolumeData.NewVolume = new VolumeData();
                addAnotherVolumeData.NewVolume.Volume = NewVolumeName;
                addAnotherVolumeData.NewVolume.Array = Array.ArrayModel.Array;

                // get the controller so we can calc the stripe size.  Backup controller is not used.
                List<ControllerData> controllers = Array.SystemData.GetControllersForArray(Array.ArrayModel);
                // When the array has no controller the action is skipped, but the dialog still
                // closes below as if the add had happened.
                if (controllers != null && controllers.Count > 0)
                {
                    addAnotherVolumeData.NewVolume.StripSize = GetDefaultStripSize(Array);
                    // SelectedRaidLevel is not null here only because the command's CanExecute
                    // requires it.
                    addAnotherVolumeData.RaidLevel = SelectedRaidLevel.RaidLevel;

                    // Perform the action
                    StorageActionHelper.ActionHelper.ApplyAsynchronousAction(addAnotherVolumeData);
                }
            }

            // Close the dialog
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// Sets the default strip size.
        /// </summary>
        /// <returns>Domain value default strip size.</returns>
        private StorageCommon.StripSizeDomain GetDefaultStripSize(ArrayViewModel array)
        {
            // haven't modified to deal proposed array, which is practically useless because this dialog view model, when created, 
            // would already had been created by a volume view model with a proper stripe sized set by create volume dialog. 
            // Also, this dialog may be only applicable to MSM and in MSM, the proper stripe size is not an array only issue, 
            // so only use existing array is fine. 

            // initialize to true because we have to & in the disks to know if all are ssds
            bool isSsd = true;
            int diskCount = 0;
            foreach (ArrayDiskViewModel info in array.ArrayDisks)
            {
                // A single non-SSD disk makes isSsd false. An array with no disks leaves it true
                // with diskCount 0.
                isSsd &= info.DiskModel.IsSsd;
                diskCount++;
            }

            // The controller type comes from the array's own controller.
            return DataHelper.GetDefaultStripSize(SystemData, SelectedRaidLevel, array.ParentControllers[0].ControllerType.ToString(), isSsd, diskCount);
        }

        /// <summary>
        /// Determines whether a volume can be added.
        /// </summary>
        /// <param name="parameter">command parameter from framework</param>
        /// <returns>Boolean value indicating whether the command can be invoked</returns>
        public virtual bool CanAddAnotherVolume(object parameter)
        {
            // Adding requires both a valid name and a chosen RAID level; without a name view
            // (no default name) there is no name to add.
            if (NewVolumeNameView != null && NewVolumeNameView.IsValid && SelectedRaidLevel != null)
                return true;
            return false;
        }
    }
}
