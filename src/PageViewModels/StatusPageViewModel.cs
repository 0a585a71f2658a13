/*
 * Backs the status page for the first controller found in the system data. InitializeViewModel
 * clears all selections and reloads that controller's verify-repair scheduler settings on each
 * call. The create-volume command opens the create wizard dialog unless an existing window could
 * be brought to the foreground.
 */
using IAStorViewModel.DataViewModels;
using IAStorViewModel.DialogViewModels;

using IAStorUtil;
using IAStorUtil.Preferences;

using IAStorViewModel.L10N;

namespace IAStorViewModel.PageViewModels
{
    public class StatusPageViewModel : BasePageViewModel
    {
        private RelayCommand mCreateVolumeClickCommand;

        private ControllerViewModel mControllerView;

        //Controller View accessor
        public ControllerViewModel ControllerView
        {
            get
            {
                return mControllerView;
            }
        }

        public StatusPageViewModel()
            : base()
        {
            //create Controller View Model
            mControllerView = DataViewModelLookups.GetControllerVMFromController(SystemDataViewModel.Controllers, DataHelper.GetFirstController(this.SystemData, this.SystemData.ControllerCollection));
        }

        public override bool InitializeViewModel()
        {
            //Clear selections from page
            this.SystemDataViewModel.UnselectAllItems();
            // A fresh default settings object is assigned first, then replaced by what its Create
            // returns, so any settings object held before is discarded.
            mControllerView.VerifyRepairViewModel.VerifyRepairView.Settings = new VerifyRepairSchedulerSettings();
            mControllerView.VerifyRepairViewModel.VerifyRepairView.Settings = mControllerView.VerifyRepairViewModel.VerifyRepairView.Settings.Create();

            //Always return true for init viewmodel
            return true;
        }
        //Create volume command
        public RelayCommand CreateVolumeClickCommand
        {
            get
            {
                if (this.mCreateVolumeClickCommand == null)
                {
                    this.mCreateVolumeClickCommand = new RelayCommand(SwitchToCreatePage);
                }
                return this.mCreateVolumeClickCommand;
            }
        }

        public void SwitchToCreatePage(object parameter)
        {
            //Open create wizard dialog

            // don't attempt to force to foreground if window not initialized
            if (null != SystemDataViewModel.Controllers && !WindowsHelpers.FindWindowAndSetToForeground(L10N.IAStorViewModel.UV_11_5_7))
            {
                // Reached only when Controllers is non-null and FindWindowAndSetToForeground
                // returned false for the window named by UV_11_5_7; with null Controllers the
                // window search is skipped.
                CreateWizardViewModel createVM = new CreateWizardViewModel();
                ServiceLocator.Resolve<IDialogService>().ShowDialog(this, createVM, @"IAStorUI", @"IAStorUI.Pages.Dialogs.CreateWizardTool.CreateWizard");
            }
        }
    }
}
