/*
 * Base class for the application's view models. It holds the shared helper and system data
 * objects, raises property-change and close-request notifications, and supplies lazily built
 * commands for opening a website, opening help and requesting a rescan. Static helpers mark
 * related volumes and disks for highlighting, and factory methods build failure dialogs.
 * ShowSimpleDialog builds a SimpleDialogViewModel, shows it through the IDialogService from
 * ServiceLocator, and passes the Boolean result to a callback. Page changes and rescans are not
 * carried out here: the class sets state and raises PropertyChanged with a fixed name, and
 * listeners react to that name.
 */
using IAStorUtil;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.DialogViewModels;
using IAStorViewModel.L10N;
using PSI;
using PSIClient;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;

namespace IAStorViewModel
{
    /// <summary>
    /// Carries the dialog result with a close request. The constructor is internal, so only code in
    /// this assembly can create these arguments.
    /// </summary>
    public class CloseRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Null means no explicit result, as raised by the parameterless RaiseCloseRequest;
        /// DialogService.ShowDialog turns null into false.
        /// </summary>
        public Nullable<Boolean> Result { get; private set; }

        internal CloseRequestEventArgs(Nullable<Boolean> result)
        {
            Result = result;
        }
    }

    public class BaseViewModel : INotifyPropertyChanged
    {
        private string helpLink;

        private RelayCommand mShowWebsiteCommand;
        private RelayCommand mHelpButtonClickCommand;
        private MenuRelayCommand mRefreshClickCommand;

        public IUIHelperInterface Helper { get; private set; }
        public SystemDataViewModel SystemDataViewModel { get; protected set; }
        public PsiSystemDataModel SystemData { get; private set; }
        /// <summary>
        /// Setting null turns the help link off; any non-null value, including an empty string,
        /// turns it on.
        /// </summary>
        public string HelpLink
        {
            get { return this.helpLink; }
            set
            {
                if (value == null)
                {
                    this.helpLink = null;
                    this.HelpLinkActive = false;
                }
                else
                {
                    this.helpLink = value;
                    this.HelpLinkActive = true;
                }
            }
        }
        /// <summary>
        /// The constructor sets this to true while helpLink is still null, so help counts as active
        /// until HelpLink is first set to null.
        /// </summary>
        public bool HelpLinkActive { get; protected set; }
        public string TypeName { get; private set; }

        /// <summary>
        /// Removes every "ViewModel" from the runtime type name, so a derived class named
        /// VolumeViewModel reports "Volume"; the "{0}" format leaves the text unchanged.
        /// </summary>
        public virtual string AutomationName
        {
            get
            {
                if (TypeName != null)
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}", TypeName.Replace("ViewModel", ""));
                }
                else
                {
                    return "0"; // Default value used for automation.
                }
            }
        }

        /// <summary>
        /// Parameterless constructor that will make my life a lot easier.
        ///
        /// THIS SHOULD BE USED ONLY FOR TESTING!  IT MEANS
        /// THAT YOU DO NOT HAVE YOUR CALLING CLASS RUNNING
        /// THROUGH THE SERVICELOCATOR!!!!
        /// </summary>
        protected BaseViewModel() :
            this(UIHelper.TheHelper, PsiClient.Instance.SystemDataModel, SystemDataViewModel.SystemDataVMInstance)
        {
        }

        /// <summary>
        /// Starts with an empty delegate, so the RaiseCloseRequest overloads can invoke the event
        /// without a null check even when nobody has subscribed.
        /// </summary>
        public event EventHandler<CloseRequestEventArgs> CloseRequest = delegate { };

        /// <summary>
        /// Derived classes pass in the helper, data model and data view model; the parameterless
        /// constructor above passes the global singletons instead.
        /// </summary>
        protected BaseViewModel(IUIHelperInterface helper, PsiSystemDataModel systemDataModel, SystemDataViewModel systemDataViewModel)
        {
            this.Helper = helper;
            this.SystemData = systemDataModel;
            this.SystemDataViewModel = systemDataViewModel;
            this.HelpLinkActive = true;

            // GetType() returns the most derived type, so TypeName holds the subclass name, not
            // "BaseViewModel".
            TypeName = GetType().Name;
        }

        #region Virtual Methods
        /// <summary>
        /// Both lifecycle hooks return true by default; subclasses override them and return false
        /// to report failure.
        /// </summary>
        public virtual bool InitializeViewModel()
        {
            return true;
        }

        public virtual bool DisposeViewModel()
        {
            return true;
        }

        /// <summary>
        /// Sends a null result; the parameterless and Boolean overloads both end up in the same
        /// CloseRequest event.
        /// </summary>
        public virtual void RaiseCloseRequest()
        {
            CloseRequest(this, new CloseRequestEventArgs(null));
        }

        public virtual void RaiseCloseRequest(Nullable<Boolean> dialogResult)
        {
            CloseRequest(this, new CloseRequestEventArgs(dialogResult));
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies nothing and checks the event for null first, because PropertyChanged has no
        /// default handler, unlike CloseRequest.
        /// </summary>
        protected void OnPropertyChanged(String value)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(value));
        }
        #endregion

        #region ChangePage
        public string ProposedPage { get; protected set; }
        public string ProposedSubPage { get; protected set; }

        /// <summary>
        /// Both proposed values are set before the notification, so a listener that reacts to the
        /// "ChangePage" name can read the new page and subpage straight away.
        /// </summary>
        protected void ChangePage(string page, string subPage)
        {
            this.ProposedPage = page;
            this.ProposedSubPage = subPage;
            this.OnPropertyChanged(nameof(ChangePage));
        }
        #endregion

        #region Help
        protected void LaunchHelp(string helpPage)
        {
            HelpMediator.Launch(helpPage);
        }

        /// <summary>
        /// Built once on first access and then cached, so every binding gets the same command
        /// instance.
        /// </summary>
        public RelayCommand ShowWebsiteCommand
        {
            get
            {
                if (this.mShowWebsiteCommand == null)
                {
                    this.mShowWebsiteCommand = new RelayCommand(ShowWebsite);
                }
                return mShowWebsiteCommand;
            }
        }

        /// <summary>
        /// Returns quietly on null, a non-string, an empty string or a string that is not a
        /// well-formed URI. Otherwise it passes the string to Process.Start, and any exception from
        /// the launch is swallowed.
        /// </summary>
        public virtual void ShowWebsite(object addressValue)
        {
            string address = addressValue as string;
            // RelativeOrAbsolute also accepts relative text, so a value such as "help" passes this
            // check and still goes on to Process.Start.
            if (string.IsNullOrEmpty(address) || !System.Uri.IsWellFormedUriString(address, UriKind.RelativeOrAbsolute))
            {
                return;
            }
            try
            {
                Process.Start(address);
            }
            catch (Exception)
            {
                //Ignore
            }
        }

        public RelayCommand HelpButtonClickCommand
        {
            get
            {
                if (this.mHelpButtonClickCommand == null)
                {
                    // The can-execute check is HelpLinkActive, and RelayCommand also disables the
                    // button while the driver reports busy.
                    this.mHelpButtonClickCommand = new RelayCommand(HelpButtonClickExecute, CanHelpButtonClickExecute);
                }
                return this.mHelpButtonClickCommand;
            }
        }

        public virtual void HelpButtonClickExecute(object parameter)
        {
            // A parameter that is not a string becomes null before it reaches LaunchHelp.
            ServiceLocator.Resolve<IDialogService>().LaunchHelp(parameter as string);
        }

        protected Boolean CanHelpButtonClickExecute(object parameter)
        {
            return this.HelpLinkActive;
        }
        #endregion

        #region Super Scroll Highlighting Logic
        /// <summary>
        /// Every volume is marked first, and only then is the first one flagged as the end of the
        /// marking.
        /// </summary>
        public void HighlightVolumesThatBelongToDisk(ArrayDiskViewModel disk)
        {
            // Marks the volumes that the lookup returns for this disk; a null collection from the
            // lookup is treated as nothing to highlight.
            System.Collections.ObjectModel.Collection<VolumeViewModel> volumes = DataViewModelLookups.GetVolumesForArrayDisk(disk);
            if (volumes != null)
            {
                foreach (VolumeViewModel volume in volumes)
                {
                    volume.IsRelated = true;
                }

                if (volumes.Count > 0)
                {
                    volumes[0].AllRelatedItemsHaveBeenSet = true;
                }
            }
        }

        /// <summary>
        /// Disks are found through the volume's parent array, so every disk in that array is
        /// marked, even disks that hold none of this volume's data.
        /// </summary>
        public static void HighlightDisksThatBelongToVolume(VolumeViewModel volume)
        {
            if (volume != null && volume.ParentArray != null && volume.ParentArray.ArrayDisks != null)
            {
                foreach (ArrayDiskViewModel disk in volume.ParentArray.ArrayDisks)
                {
                    disk.IsRelated = true;
                }

                if (volume.ParentArray.ArrayDisks.Count > 0)
                {
                    volume.ParentArray.ArrayDisks[0].AllRelatedItemsHaveBeenSet = true;
                }
            }
        }

        public static void HighlightDisksThatBelongToArray(ArrayViewModel array)
        {
            if (array != null && array.ArrayDisks != null)
            {
                foreach (ArrayDiskViewModel disk in array.ArrayDisks)
                {
                    disk.IsRelated = true;
                }

                if (array.ArrayDisks.Count > 0)
                {
                    array.ArrayDisks[0].AllRelatedItemsHaveBeenSet = true;
                }
            }
        }

        /// <summary>
        /// Only the controller is checked for null; its Volumes collection is used directly.
        /// </summary>
        public static void HighlightVolumesThatBelongToController(ControllerViewModel controller)
        {
            if (controller != null)
            {
                foreach (VolumeViewModel vol in controller.Volumes)
                {
                    vol.IsRelated = true;
                }

                if (controller.Volumes.Count > 0)
                {
                    controller.Volumes[0].AllRelatedItemsHaveBeenSet = true;
                }
            }
        }

        /// <summary>
        /// Sets no IsRelated values. It only collects the volumes of all arrays in order and flags
        /// the first, so for arrays A {v1, v2} and B {v3} only v1 gets the flag. If A has no
        /// volumes, v3 is flagged instead.
        /// </summary>
        public void UpdateSuperScrollButtonsInVolumeView()
        {
            System.Collections.ObjectModel.Collection<VolumeViewModel> volumes = new System.Collections.ObjectModel.Collection<VolumeViewModel>();
            if (SystemDataViewModel.Arrays != null)
            {
                foreach (var arr in SystemDataViewModel.Arrays)
                {
                    foreach (var vol in arr.ArrayVolumes)
                    {
                        volumes.Add(vol);
                    }
                }

                if (volumes.Count > 0)
                {
                    volumes[0].AllRelatedItemsHaveBeenSet = true;
                }
            }
        }

        /// <summary>
        /// For each controller, the array disks are added before the non-array disks. With a first
        /// controller holding array disk d1 and non-array disk d2, d1 is flagged; if that
        /// controller has no array disks, d2 is flagged.
        /// </summary>
        public void UpdateSuperScrollButtonsInDeviceView()
        {
            System.Collections.ObjectModel.Collection<DiskViewModel> disks = new System.Collections.ObjectModel.Collection<DiskViewModel>();
            if (SystemDataViewModel.Controllers != null)
            {
                foreach (var ctrl in SystemDataViewModel.Controllers)
                {
                    foreach (var disk in ctrl.ArrayDisks)
                    {
                        disks.Add(disk);
                    }

                    foreach (var disk in ctrl.NonArrayDisks)
                    {
                        disks.Add(disk);
                    }
                }

                if (disks.Count > 0)
                {
                    disks[0].AllRelatedItemsHaveBeenSet = true;
                }
            }
        }
        #endregion

        #region Refresh Functions
        public MenuRelayCommand RefreshClickCommand
        {
            get
            {
                if (this.mRefreshClickCommand == null)
                {
                    // Uses MenuRelayCommand, so with CanRefreshClickExecute always true, refresh
                    // stays enabled even while the driver is busy.
                    this.mRefreshClickCommand = new MenuRelayCommand(RefreshClickExecute, CanRefreshClickExecute);
                }
                return mRefreshClickCommand;
            }
        }
        protected void RefreshClickExecute(object parameter)
        {
            // No property of this class has this name; the rescan happens in whatever listener
            // watches PropertyChanged for "SystemRescan".
            OnPropertyChanged("SystemRescan");
        }

        protected Boolean CanRefreshClickExecute(object parameter)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Helper method for creating a failure dialog.  Note that this method returns a dialog that
        /// will have an HTML help link inserted into the icon.
        /// </summary>
        /// <param name="linkToHelp">
        /// Help topic, if a topic is not provided then the default value of TroubleshootSoftwareErrors will be used
        /// </param>
        /// <returns>Dialog with error message and hyperlink</returns>
        public static SimpleDialogViewModel GetFailedActionDialog(String linkToHelp)
        {
            // A null or empty topic falls back to "TroubleshootSoftwareErrors". The dialog has no
            // body text argument, and its message comes from the error content item added below.
            string helpTopic = string.IsNullOrEmpty(linkToHelp)? "TroubleshootSoftwareErrors": linkToHelp;
            string title = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1;
            // In enterprise mode the dialog gets a different localized title.
            if (UIHelper.IsRunningEnterprise())
            {
                title = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_10;
            }
            SimpleDialogViewModel sdvm = new SimpleDialogViewModel(title, null,
                helpTopic, SimpleDialogButton.Close);
            sdvm.AddContentItem(SimplePopupIcon.ErrorImage, IAStorViewModel.L10N.IAStorViewModel.UD_1_0_390);

            return sdvm;
        }

        /// <summary>
        /// Helper method for creating a failure dialog.  Note that this method returns a dialog that
        /// will have an HTML help link inserted into the icon.
        /// </summary>
        /// <param name="linkToHelp">Specific help topic</param>
        /// <param name="content">The content to be shown in dialog</param>
        /// <returns>Dialog with topic text and hyperlink</returns>
        public static SimpleDialogViewModel GetFailedActionDialog(String linkToHelp, String content)
        {
            string helpTopic = string.IsNullOrEmpty(linkToHelp) ? "TroubleshootSoftwareErrors" : linkToHelp;
            string title = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1;
            if (UIHelper.IsRunningEnterprise())
            {
                title = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_10;
            }
            // The two-argument overload differs only here: an empty or null content string falls
            // back to the same default error message as the one-argument overload.
            string contentText = string.IsNullOrEmpty(content) ? IAStorViewModel.L10N.IAStorViewModel.UD_1_0_390 : content;
            SimpleDialogViewModel sdvm = new SimpleDialogViewModel(title, null,
                helpTopic, SimpleDialogButton.Close);
            sdvm.AddContentItem(SimplePopupIcon.ErrorImage, contentText);

            return sdvm;
        }

        /// <summary>
        /// Every ShowSimpleDialog overload ends at the six-argument version. Unless a caller says
        /// otherwise, the defaults are an empty help topic, Yes/No buttons, no always-on-top and no
        /// hyperlink.
        /// </summary>
        protected void ShowSimpleDialog(String text, Action<Boolean> resultCallback)
        {
            ShowSimpleDialog(text, String.Empty, SimpleDialogButton.YesNo, false, resultCallback);
        }

        protected void ShowSimpleDialog(String text, SimpleDialogButton buttons, Action<Boolean> resultCallback)
        {
            ShowSimpleDialog(text, String.Empty, buttons, false, resultCallback);
        }

        protected void ShowSimpleDialog(String text, SimpleDialogButton buttons, Action<Boolean> resultCallback,
            Boolean isHyperlinkVisible)
        {
            // This overload always passes false for alwaysOnTop and forwards only the hyperlink
            // flag.
            ShowSimpleDialog(text, String.Empty, buttons, false, resultCallback, isHyperlinkVisible);
        }

        protected void ShowSimpleDialog(String text, Boolean alwaysOnTop, Action<Boolean> resultCallback)
        {
            ShowSimpleDialog(text, String.Empty, SimpleDialogButton.YesNo, alwaysOnTop, resultCallback);
        }

        protected void ShowSimpleDialog(String text, SimpleDialogButton buttons, Boolean alwaysOnTop, Action<Boolean> resultCallback)
        {
            ShowSimpleDialog(text, String.Empty, buttons, alwaysOnTop, resultCallback);
        }

        protected void ShowSimpleDialog(String text, String help, SimpleDialogButton buttons, Boolean alwaysOnTop, Action<Boolean> resultCallback)
        {
            ShowSimpleDialog(text, help, buttons, alwaysOnTop, resultCallback, false);
        }

        protected void ShowSimpleDialog(String text, String help, SimpleDialogButton buttons, Boolean alwaysOnTop, Action<Boolean> resultCallback, Boolean isHyperlinkVisible)
        {
            // The title is always the same localized string, whatever the text, buttons or help
            // topic.
            SimpleDialogViewModel viewModel = new SimpleDialogViewModel(
                IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1, text, help, buttons, alwaysOnTop, isHyperlinkVisible);

            // With the DialogService in this program, ShowDialog catches its own exceptions, so an
            // ArgumentException here comes from Resolve or from the callback.
            try
            {
                var dialogService = ServiceLocator.Resolve<IDialogService>();
                resultCallback(dialogService.ShowDialog(this, viewModel, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog"));
            }
            catch (ArgumentException)
            {
                // On ArgumentException the same show-and-callback work is handed to
                // ServiceLocator.Enqueue. The lambda casts the object it receives to
                // IDialogService, so the callback runs later from there and not before this method
                // returns.
                ServiceLocator.Enqueue<IDialogService>((service) =>
                {
                    resultCallback(((IDialogService)service).ShowDialog(this, viewModel, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog"));
                });
            }
        }
    }
}
