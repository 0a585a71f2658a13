/*
 * Backs the enable-acceleration view for one shared NgsaViewModel. Its command opens the enable
 * dialog through the dialog service and, on a Yes result, hands that dialog's view model to
 * EnableNgsa. It keeps no event subscriptions.
 */
using System.Windows.Forms;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.DialogViewModels;
using ProductionDataServices;
using IAStorViewModel.L10N;

namespace IAStorViewModel.PageViewModels.Ngsa
{
    public class EnableNgsaViewModel
    {
        private RelayCommand _enableAccelerationClickCommand;
        
        public RelayCommand EnableAccelerationClickCommand => _enableAccelerationClickCommand ?? 
            (_enableAccelerationClickCommand = new RelayCommand(EnableAccelerationClickExecute));

        public NgsaViewModel NgsaVM { get; }
        public static string AccelerateHelpLink { get { return @"Accelerate"; } }

        public EnableNgsaViewModel() : this(SystemDataViewModel.SystemDataVMInstance.Ngsa.NgsaVM)
        {
        }

        public EnableNgsaViewModel(NgsaViewModel ngsaVM)
        {
            NgsaVM = ngsaVM;
        }

        private void EnableAccelerationClickExecute(object parameter)
        {
            var vm = new NgsaEnableAccelerationDialogViewModel(NgsaVM);
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, vm, @"IAStorUI", @"IAStorUI.Pages.Dialogs.NgsaEnableAcceleration");
            // DialogResult is read as soon as ShowDialog returns; any result other than Yes leaves
            // NgsaVM unchanged.
            if(vm.DialogResult == DialogResult.Yes)
            {
                this.NgsaVM.EnableNgsa(vm);
            }
        }
    }
}
