/*
 * Backs the disable-acceleration view for one shared NgsaViewModel and also builds the pinning
 * objects shown beside it. The constructor wires a single pinning provider into a status model and
 * an API view model on top of it. The file and app view models both share that API view model.
 * Every property change on NgsaVM re-raises the warning properties and refreshes the pinning
 * status. The disable command asks for confirmation and only then calls DisableNgsa.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.DialogViewModels;
using IAStorViewModel.Pinning;
using Intel.Optane.Pinning;
using ProductionDataServices;
using static IAStorViewModel.L10N.IAStorViewModel;

namespace IAStorViewModel.PageViewModels.Ngsa
{
    public class DisableNgsaViewModel : BaseViewModel
    {
        private RelayCommand _disableAccelerationClickCommand;

        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        public RelayCommand DisableAccelerationClickCommand => _disableAccelerationClickCommand ?? 
            (_disableAccelerationClickCommand = new RelayCommand(DisableAccelerationClickExecute));

        public NgsaViewModel NgsaVM { get; }
        public static string AccelerateHelpLink { get { return @"Accelerate"; } }

        private PinningStatusModel _pinningStatusModel;
        private OptanePinningApiViewModel _optaneApiVm;
        public OptanePinningApiViewModel PinningApiVm { get { return _optaneApiVm; } }
        private OptanePinningFileViewModel _filesPinningVm;
        public OptanePinningFileViewModel FilesPinningVm { get { return _filesPinningVm; } }

        private OptanePinningAppViewModel _appPinningVm;
        public OptanePinningAppViewModel AppPinningVm { get { return _appPinningVm; } }

        /// <summary>
        /// Takes NgsaVM from the SystemDataVMInstance singleton, then runs the same setup as the
        /// other constructor.
        /// </summary>
        public DisableNgsaViewModel() : this(SystemDataViewModel.SystemDataVMInstance.Ngsa.NgsaVM)
        {
        }

        public DisableNgsaViewModel(NgsaViewModel ngsa)
        {
            NgsaVM = ngsa;
            NgsaVM.PropertyChanged += NgsaVM_PropertyChanged;

            // One provider instance feeds the whole chain, so the status model and the view models
            // built below all use the same pinning API.
            var pinningProvider = PinningServiceApiFactory.Instance.GetPinningApi();
            _pinningStatusModel = new PinningStatusModel(SystemDataViewModel, pinningProvider);
            _optaneApiVm = new OptanePinningApiViewModel(pinningProvider, _pinningStatusModel);
            _filesPinningVm = new OptanePinningFileViewModel(_optaneApiVm, new PinItemsFinder());
            _appPinningVm = new OptanePinningAppViewModel(_optaneApiVm);
        }

        /// <summary>
        /// Runs for every property name without filtering, so each NgsaVM change also triggers a
        /// pinning status refresh.
        /// </summary>
        private void NgsaVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(SmartEventWarning));
            OnPropertyChanged(nameof(ShowSmartEventWarning));
            _pinningStatusModel.RefreshStatus();
        }

        public string SmartEventWarning => NgsaVM.SmartEventWarning;

        public bool ShowSmartEventWarning => !String.IsNullOrEmpty(SmartEventWarning);

        private void DisableAccelerationClickExecute(object parameter)
        {
            //Ask the user if she wants to disable acceleration.
            ShowSimpleDialog(UV_14_0_06, SimpleDialogButton.YesNo, FinishDisableAccelerationProcess);
        }

        /// <summary>
        /// Callback of the yes/no dialog; a false answer leaves acceleration untouched.
        /// </summary>
        private void FinishDisableAccelerationProcess(bool proceed)
        {
            if (proceed)
            {
                this.NgsaVM.DisableNgsa();
            }
        }
    }
}
