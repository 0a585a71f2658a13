namespace IAStorViewModel.PageViewModels
{
    using DataViewModels;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// The manage page.
    /// </summary>
    public class MngPageViewModel : BasePageViewModel
    {
        #region Properties

        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <value>The header.</value>
        public string DetailsHeader
        {
            get
            {
                if (SystemDataViewModel != null && SystemDataViewModel.CurrentItem != null)
                {
                    // The manage page uses the manage-specific header instead of the home page
                    // header.
                    return SystemDataViewModel.CurrentItem.ManageHeader;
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
                // Strips "ViewModel" from the item's type name, for example "ArrayViewModel"
                // becomes "Array".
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

        /// <summary>
        /// The constructor subscribes the same way as the home page and never unsubscribes.
        /// </summary>
        public MngPageViewModel()
        {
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
            // If we were selecting a disk on the Home page
            BaseDataViewModel dataVM = SystemDataViewModel.CurrentItem;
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
            else if (IsSelected)    // Otherwise, if this page is selected
            {
                if (e.PropertyName == "UpdateComplete" || e.PropertyName == "OverallSystemStatus")
                {
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Array control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Array_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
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
            // Every array is re-subscribed on each collection change; its earlier handler is
            // removed first, so it holds one.
            foreach (ArrayViewModel arrayVM in SystemDataViewModel.Arrays)
            {
                arrayVM.PropertyChanged -= Array_PropertyChanged;
                arrayVM.PropertyChanged += Array_PropertyChanged;
            }

            if (SystemDataViewModel.Arrays.Count == 0)
            {
                SystemDataViewModel.SelectFirstItem();
            }
        }

        public override void HelpButtonClickExecute(object parameter)
        {
            string helpTopic = null;
            if (SystemDataViewModel != null && SystemDataViewModel.CurrentItem != null)
            {
                helpTopic = SystemDataViewModel.CurrentItem.HelpLink;
            }

            ServiceLocator.Resolve<IDialogService>().LaunchHelp(helpTopic);
        }
        #endregion // Methods
    }
}
