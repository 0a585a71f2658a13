namespace IAStorViewModel.PageViewModels
{
    using DataViewModels;
    using IAStorViewModel.DialogViewModels;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Manages the Home Page
    /// </summary>
    public class HomePageViewModel : BasePageViewModel
    {
        #region Commands

        /// <summary>
        /// Create command for the create button.
        /// </summary>
        private RelayCommand mCreateCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <value>The header.</value>
        public string DetailsHeader
        {
            get
            {
                // Returns null when nothing is selected, so the view can show an empty header.
                if (SystemDataViewModel != null && SystemDataViewModel.CurrentItem != null)
                {
                    return SystemDataViewModel.CurrentItem.Header;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the type of the current item.
        /// </summary>
        /// <value>The type of the current item.</value>
        public string CurrentItemType
        {
            get
            {
                // Strips "ViewModel" from the type name, for example "VolumeViewModel" becomes
                // "Volume", to choose the detail template.
                if (SystemDataViewModel != null && SystemDataViewModel.CurrentItem != null)
                {
                    // Remove 'ViewModel' and return
                    return SystemDataViewModel.CurrentItem.TypeName.Replace("ViewModel", "");
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion // Properties

        #region Constructors

        public HomePageViewModel()
        {
            // Subscriptions are made in the constructor and never removed, so the shared system
            // model keeps this page alive.
            SystemDataViewModel.PropertyChanged += SystemDataViewModel_PropertyChanged;
            foreach (ArrayViewModel a in SystemDataViewModel.Arrays)
            {
                a.PropertyChanged += Array_PropertyChanged;
            }
            SystemDataViewModel.Arrays.CollectionChanged += Arrays_CollectionChanged;
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <returns>True if initialized.</returns>
        public override bool InitializeViewModel()
        {
            // If we were selecting a disk on the Manage page
            BaseDataViewModel dataVM = SystemDataViewModel.CurrentItem;
            // Keeps any selection carried over from another page; the first item is chosen only
            // when nothing is selected.
            if (dataVM == null)
            {
                SystemDataViewModel.SelectFirstItem();
            }
            else
            {
                SystemDataViewModel.SelectItem(dataVM);
            }
            return true;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the SystemDataViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void SystemDataViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentItem")
            {
                OnPropertyChanged("DetailsHeader");
                OnPropertyChanged("CurrentItemType");
            }
            else if (e.PropertyName == "UpdateComplete" || e.PropertyName == "OverallSystemStatus")
            {
                // After a refresh the current item is reselected, or the first item when none
                // exists, and command availability is re-queried.
                if (SystemDataViewModel.CurrentItem == null)
                {
                    SystemDataViewModel.SelectFirstItem();
                }
                else
                {
                    SystemDataViewModel.SelectItem(SystemDataViewModel.CurrentItem);
                }
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Array control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Array_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An array raising "Refresh", which dialogs raise after an action, resets the
            // selection to the first item.
            if (e.PropertyName == "Refresh")
            {
                SystemDataViewModel.SelectFirstItem();
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event of the Arrays.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        void Arrays_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every array is subscribed on each change; an array already subscribed loses its
            // earlier handler first, so it holds one.
            foreach (ArrayViewModel arrayVM in SystemDataViewModel.Arrays)
            {
                arrayVM.PropertyChanged -= Array_PropertyChanged;
                arrayVM.PropertyChanged += Array_PropertyChanged;
            }

            // With no arrays left, the selection is reset so it does not point at a removed item.
            if (SystemDataViewModel.Arrays.Count == 0)
            {
                SystemDataViewModel.SelectFirstItem();
            }
        }

        public override void HelpButtonClickExecute(object parameter)
        {
            string helpTopic = null;
            // With no selection the help service receives a null topic.
            if (SystemDataViewModel != null && SystemDataViewModel.CurrentItem != null)
            {
                helpTopic = SystemDataViewModel.CurrentItem.HelpLink;
            }

            ServiceLocator.Resolve<IDialogService>().LaunchHelp(helpTopic);
        }

        /// <summary>
        /// Gets the create command.
        /// </summary>
        /// <value>The create command.</value>
        public RelayCommand CreateCommand
        {
            get
            {
                if (mCreateCommand == null)
                {
                    mCreateCommand = new RelayCommand(Create, CanCreate);
                }
                return mCreateCommand;
            }
        }

        /// <summary>
        /// Create command executed to launch the create dialog.
        /// </summary>
        /// <param name="parameter">the create command has no parameter</param>
        public void Create(object parameter)
        {
            // After the wizard closes, the selection is reapplied so the view reflects any new
            // volume.
            if (SystemDataViewModel.Controllers != null)
            {
                //========================================================
                // Display the create array wizard
                //========================================================
                CreateWizardViewModel dialogViewModel = new CreateWizardViewModel();
                ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialogViewModel, "IAStorUI", "IAStorUI.Pages.Dialogs.CreateWizardTool.CreateWizard");


                if (SystemDataViewModel.CurrentItem == null)
                {
                    SystemDataViewModel.SelectFirstItem();
                }
                else
                {
                    SystemDataViewModel.SelectItem(SystemDataViewModel.CurrentItem);
                }
            }
        }

        /// <summary>
        /// Determines whether this instance can create the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public virtual bool CanCreate(object parameter)
        {
            // Creating a volume needs both an administrative user and a system that can create
            // volumes.
            if (Helper.AdminUser && SystemDataViewModel.CanCreateVolume)
            {
                return true;
            }
            return false;
        }

        #endregion // Methods
    }
}
