/*
 * Lists the pinned applications and lets the user pin one chosen in a file dialog or unpin the
 * selected one, with every change going through ApiModel.Api. A successful pin or unpin ends with
 * UpdateApplications, which rebuilds Applications from the API and clears the selection. The slow
 * API calls run inside BusyIndicator, and each of its state changes re-raises UnpinButtonEnabled,
 * so the unpin button follows both the selection and the busy state. A PinException caught by an
 * action is reported through ApiModel.NotifyPinningError and is not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using IAStorUtil;
using IAStorViewModel.L10N;
using Intel.Optane.Pinning;
using Microsoft.Win32;

namespace IAStorViewModel.Pinning
{
    public class OptanePinningAppViewModel : NotifyPropertyChanged
    {
        // apps pinned list
        private ObservableCollection<PinApplicationViewModel> _applications = new ObservableCollection<PinApplicationViewModel>();
        private PinApplicationViewModel _selectedApplication;
        private bool _applicationListEmpty;
        /// <summary>
        /// Starts with the "nothing pinned" text; only a failed refresh swaps it for the
        /// refresh-error text, and the next refresh puts it back.
        /// </summary>
        private string _applicationListEmptyReason = IAStorViewModel.L10N.IAStorViewModel.PINNING_NO_APPS_PINNED;
        private string _busyMessage;

        public string Title => IAStorViewModel.L10N.IAStorViewModel.PINNING_APP_TAB_TITLE;
        public char IconText => '\0';

        public ICommand UnpinAppCommand { get; private set; }
        public ICommand RefreshAppsCommand { get; private set; }
        public ICommand PinApplicationCommand { get; private set; }
        public BusyIndicatorViewModel BusyIndicator { get; } = new BusyIndicatorViewModel();

        public OptanePinningApiViewModel ApiModel { get; private set; }

        // Applications
        public ObservableCollection<PinApplicationViewModel> Applications
        {
            get { return _applications; }
            private set
            {
                // A new collection is needed to raise a notification; assigning the same instance
                // again is ignored.
                if (Equals(value, _applications)) return;
                _applications = value;
                OnPropertyChanged();
            }
        }

        public bool ApplicationListEmpty
        {
            get { return _applicationListEmpty; }
            set
            {
                // Raises PropertyChanged even when the value is unchanged, because
                // UpdateApplications writes this flag at the start and end of every refresh.
                _applicationListEmpty = value;
                OnPropertyChanged();
            }
        }

        public string ApplicationListEmptyReason
        {
            get { return _applicationListEmptyReason; }
            set
            {
                _applicationListEmptyReason = value;
                OnPropertyChanged();
            }
        }

        public PinApplicationViewModel SelectedApplication
        {
            get { return _selectedApplication; }
            set
            {
                if (Equals(value, _selectedApplication)) return;
                _selectedApplication = value;
                OnPropertyChanged();
                // The unpin button depends on the selection, so it is re-raised here.
                OnPropertyChanged("UnpinButtonEnabled");
            }
        }

        /// <summary>
        /// Unpinning is allowed only with a selected application and no busy action running; the
        /// busy part is kept current by the StateChanged handler in the constructor.
        /// </summary>
        public bool UnpinButtonEnabled => SelectedApplication != null && !BusyIndicator.IsBusy;

        public string BusyMessage
        {
            get { return _busyMessage; }
            private set
            {
                if (value == _busyMessage) return;
                _busyMessage = value;
                OnPropertyChanged();
            }
        }

        public OptanePinningAppViewModel(OptanePinningApiViewModel apiVm)
        {
            ApiModel = apiVm;
            // Every status change triggers a refresh, whichever way it goes. UpdateApplications
            // returns at once while pinning is unavailable, so losing the API leaves the last list
            // on screen.
            ApiModel.ApiStatusChanged += isAvailable => { UpdateApplications(); };

            UnpinAppCommand = new RelayCommand(UnpinApplicationAction);
            RefreshAppsCommand = new RelayCommand(UpdateApplications);
            PinApplicationCommand = new RelayCommand(PinApplicationAction);

            // IsBusy has no notification of its own here, so each busy state change re-raises the
            // computed UnpinButtonEnabled.
            BusyIndicator.StateChanged += newState => { OnPropertyChanged("UnpinButtonEnabled"); };

            // Loads the list once at construction; it is empty if pinning is not available yet.
            UpdateApplications();
        }

        /// <summary>
        /// Being async void, this cannot be awaited by the command, so a PinException that reaches
        /// it is handled here and passed to NotifyPinningError.
        /// </summary>
        public async void UnpinApplicationAction()
        {
            try
            {
                bool hasStarted = await BusyIndicator.RunActionAsync(() =>
                {
                    BusyMessage = IAStorViewModel.L10N.IAStorViewModel.PINNING_BUSY_MSG_UNPIN;
                    ApiModel.Api.UnpinApplication(SelectedApplication?.ExePath);
                });

                // A false result means the busy indicator did not run the action, so the list is
                // left as it was.
                if (!hasStarted) return;

                UpdateApplications();
            }
            catch (PinException ex)
            {
                ApiModel.NotifyPinningError();
            }
        }

        private async void UpdateApplications()
        {
            // Returns before the empty flags are reset, so an unavailable API leaves the current
            // list and reason untouched.
            if (!ApiModel.IsPinningAvailable) return;

            try
            {
                // The list is marked empty with the "nothing pinned" reason before the fetch, so
                // the view shows the empty state while the call runs.
                ApplicationListEmpty = true;
                ApplicationListEmptyReason = IAStorViewModel.L10N.IAStorViewModel.PINNING_NO_APPS_PINNED;

                // The lambda assigns to this captured local. A null from the API still reaches the
                // check below.
                List<PinApplication> pinApps = new List<PinApplication>();
                bool hasStarted = await BusyIndicator.RunActionAsync(() =>
                {
                    BusyMessage = IAStorViewModel.L10N.IAStorViewModel.PINNING_BUSY_MSG_REFRESH;
                    pinApps = ApiModel.Api.GetPinnedApplications();
                });
                // Both cases keep ApplicationListEmpty true from above and show the refresh-error
                // reason instead of "nothing pinned".
                if (!hasStarted || pinApps == null)
                {
                    ApplicationListEmptyReason = IAStorViewModel.L10N.IAStorViewModel.PINNING_APP_REFRESH_ERROR;
                    return;
                }

                // A fresh collection is assigned, not cleared, so the setter's reference check
                // passes and bound views switch to the new list.
                Applications = new ObservableCollection<PinApplicationViewModel>();
                foreach (PinApplication app in pinApps)
                {
                    Applications.Add(new PinApplicationViewModel(app));
                }

                // With zero apps this stays true and the "nothing pinned" reason set earlier is
                // what the view shows.
                ApplicationListEmpty = Applications.Count == 0;
                // If the currently selected application has been removed from Optane
                // do not keep the reference to it
                SelectedApplication = null;
            }
            catch (PinException ex)
            {
                // ApplicationListEmpty is still true from the start of the method, so the error
                // reason replaces the empty-list text.
                ApplicationListEmptyReason = IAStorViewModel.L10N.IAStorViewModel.PINNING_APP_REFRESH_ERROR;
                ApiModel.NotifyPinningError();
            }
        }

        /// <summary>
        /// Runs synchronously on the command: the dialog and the pin call block the caller, and no
        /// busy indicator is used for the pin itself.
        /// </summary>
        private void PinApplicationAction()
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Multiselect = false;
            // Shortcuts can be chosen, so the picked path goes through NormalizedPath.ResolveLnk
            // before it reaches the API.
            openDialog.Filter = "Applications|*.exe;*.lnk";
            openDialog.Title = IAStorViewModel.L10N.IAStorViewModel.PINNING_PIN_APP_BUTTON;

            bool? result = openDialog.ShowDialog();
            // A dialog closed without a choice gives false or null, and both leave without
            // pinning.
            if (!result.GetValueOrDefault()) return;

            try
            {
                ApiModel.Api.PinApplication(NormalizedPath.ResolveLnk(openDialog.FileName));

                UpdateApplications();
                // Migration is requested only after the pin call returned without a PinException
                // and the refresh has been started.
                ApiModel.TriggerMigrationIgnoreError();
            }
            catch (PinException ex)
            {
                ApiModel.NotifyPinningError();
            }
        }
    }
}
