using System.ComponentModel;
using System.Windows.Forms;
using StorageCommon;
using IAStorUtil;
using IAStorUtil.Preferences;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.DialogViewModels;
using IAStorViewModel.L10N;

namespace IAStorViewModel.PageViewModels
{
    /// <summary>
    /// Page view model for the verify and repair scheduler preference; it holds the schedule view
    /// and guards page changes while edits are unsaved.
    /// </summary>
    public class PreferencesVerifyRepairSchedulerViewModel : BasePageViewModel
    {
        private VerifyRepairSchedulerView mVerifyRepairView;

        private RelayCommand mButtonsClickCommand;

        public VerifyRepairSchedulerView VerifyRepairView
        {
            get { return mVerifyRepairView; }
            set { mVerifyRepairView = value; }
        }

        //determine if user can schedule
        public bool CanSchedule
        {
            get
            {
                // Stays false when there are no controllers or volumes, so an empty system shows
                // the initialize warning.
                bool canSchedule = false;

                foreach (ControllerViewModel con in SystemDataViewModel.Controllers)
                {
                    foreach (VolumeViewModel vol in con.Volumes)
                    {
                        //Scheduling is only possible for an initialized volume
                        // that is not in an RST-LH configuration.
                        if (vol.VolumeModel.IsInitialized &&
                            vol.RaidLevel.RaidTypeData.RaidLevel != RaidLevelDomain.RST_LEGACY_HYBRID_SPANNED &&
                            vol.RaidLevel.RaidTypeData.RaidLevel != RaidLevelDomain.RST_LEGACY_HYBRID_MIRRORED)
                        {
                            canSchedule = true;
                            // The break leaves only the inner volume loop; the outer controller
                            // loop keeps running, which is harmless because the flag never goes
                            // back to false.
                            break;
                        }
                    }
                }

                return canSchedule;
            }
        }

        //Determine if we should show the initialize to schedule warning
        public bool ShowInitializeWarning
        {
            // Always the inverse of CanSchedule, so the warning and the scheduler controls are
            // never shown together.
            get { return !CanSchedule; }
        }

        //DetermineIsEnabled if showing info
        public bool ShowNextScheduledDisplay
        {
            get
            {
                return mVerifyRepairView.IsEnabled && CanSchedule;
            }
        }

        public PreferencesVerifyRepairSchedulerViewModel()
            : base()
        {
            //create interface for settings
            mVerifyRepairView = new VerifyRepairSchedulerView();
            // Create returns the settings to use, so the result replaces the instance the view
            // started with.
            mVerifyRepairView.Settings = mVerifyRepairView.Settings.Create();
            // Cleared after loading so the initial settings do not count as a user edit and do not
            // enable apply or discard.
            mVerifyRepairView.Dirty = false;
            mVerifyRepairView.PropertyChanged += VerifyRepairViewPropertyChanged;

            //Set menu disabled initially until Next Scheduled run U/I can be set
            MenuActive = false;

            //Verify repair is enabled if there is any volume anywhere that is not RST-LH.
            foreach (ControllerViewModel con in SystemDataViewModel.Controllers)
            {
                // Unlike CanSchedule, this ignores whether the volume is initialized, so the menu
                // can be active while scheduling is not possible.
                foreach (VolumeViewModel vol in con.Volumes)
                {
                    if (vol.RaidLevel.RaidTypeData.RaidLevel != RaidLevelDomain.RST_LEGACY_HYBRID_SPANNED &&
                        vol.RaidLevel.RaidTypeData.RaidLevel != RaidLevelDomain.RST_LEGACY_HYBRID_MIRRORED)
                    {
                        MenuActive = true;
                        break;
                    }
                }
            }
        }

        public RelayCommand ButtonClickCommand
        {
            get
            {
                if (this.mButtonsClickCommand == null)
                {
                    this.mButtonsClickCommand = new RelayCommand(ButtonClickExecute);
                }
                return this.mButtonsClickCommand;
            }
        }

        protected void ButtonClickExecute(object parameter)
        {
            if (null != parameter)
            {
                // The parameter is compared by value with the button names passed from the view;
                // any other value does nothing.
                if (parameter.Equals(@"ApplyChangesButton"))
                {
                    ApplyChanges();
                }
                else if (parameter.Equals(@"DiscardChangesButton"))
                {
                    DiscardChanges();
                }
            }
        }

        private void ApplyChanges()
        {
            // The next run is worked out before writing so the stored settings include it.
            mVerifyRepairView.SetNextScheduledRun();
            mVerifyRepairView.Settings.Write();
            // Clearing Dirty lets the page be left again without the discard prompt.
            EnableButtons(false);
        }

        private void DiscardChanges()
        {
            //rest view settings
            VerifyRepairView.Settings = new VerifyRepairSchedulerSettings();
            VerifyRepairView.Settings = VerifyRepairView.Settings.Create();
            // The discarded edits may have left the view invalid; reloaded settings are treated as
            // valid.
            mVerifyRepairView.Valid = true;
            OnPropertyChanged(@"VerifyRepairView");
            OnPropertyChanged(@"CanSchedule");
            OnPropertyChanged(@"ShowNextScheduledDisplay");

            EnableButtons(false);
        }

        //determine if you are allowed to schedule the next item
        public override bool CanChangePage
        {
            get
            {
                // The prompt is shown only when there are unsaved edits; answering yes discards
                // them and lets navigation go on.
                return !mVerifyRepairView.Dirty || canLeaveScheduleTab();
            }
        }

        private bool canLeaveScheduleTab()
        {
            bool retVal = true;

            SimpleDialogViewModel vm =
                new SimpleDialogViewModel(L10N.IAStorViewModel.UD_1_0_98,
                                          L10N.IAStorViewModel.UD_1_0_99,
                                          null,
                                          SimpleDialogButton.YesNo);
            
            // No is the default, so confirming by accident keeps the edits and stays on the tab.
            vm.NoButtonDefault = true;
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, vm, @"IAStorUI", @"IAStorUI.Pages.Dialogs.SimpleDialog");

            if(System.Windows.Forms.DialogResult.Yes == vm.Result)
            {
                DiscardChanges();
            }
            else
            {
                //No abort page navgiation
                retVal = false;  
            }
 
            return retVal;
        }

        //Enable or disable the apply and discard button based on parameter setting
        private void EnableButtons(bool enable)
        {
            // Dirty drives the apply and discard buttons, so toggling it is all that is needed to
            // enable or disable them.
            mVerifyRepairView.Dirty = enable;
        }

        //We want to know if settings have changed so we can come apply and discard buttons
        private void VerifyRepairViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //We're listening to the child interface object
            //Disregard EnableApply, Dirty or ShowNextScheduledDiplay property changes.
            if (!string.Equals(e.PropertyName, @"EnableApply", System.StringComparison.Ordinal) &&
                !string.Equals(e.PropertyName, @"Dirty", System.StringComparison.Ordinal) &&
                !string.Equals(e.PropertyName, @"ShowNextScheduledDisplay", System.StringComparison.Ordinal) &&
                !string.IsNullOrEmpty(e.PropertyName))
            {
                //to not break view data binding we have to inform it
                if (string.Equals(e.PropertyName, @"IsEnabled", System.StringComparison.Ordinal))
                {
                    // IsEnabled feeds both derived properties on this page, so their bindings must
                    // be told to refresh.
                    OnPropertyChanged(@"CanSchedule");
                    OnPropertyChanged(@"ShowNextScheduledDisplay");
                }

                //Enable apply and discard buttons
                EnableButtons(true);
            }
        }
    }
}
