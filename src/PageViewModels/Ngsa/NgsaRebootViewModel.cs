/*
 * Supplies the NGSA reboot prompt, whose message depends on whether the status is
 * EnabledRebootRequired. Both derived properties are re-raised only when NgsaViewModel reports a
 * Status change.
 */
using System.ComponentModel;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.Enums;
using static IAStorViewModel.L10N.IAStorViewModel;
using ProductionDataServices;

namespace IAStorViewModel.PageViewModels.Ngsa
{
    public class NgsaRebootViewModel : BasePageViewModel
    {
        private NgsaViewModel ngsaViewModel;

        public string RebootMessage
        {
            get
            {
                // Any status other than EnabledRebootRequired, DisabledRebootRequired included,
                // selects UV_14_0_26.
                return IsNgsaCreationCompleted ? UV_14_0_05 : UV_14_0_26;
            }
        }

        public bool IsNgsaCreationCompleted => ngsaViewModel.Status == NgsaStatusEnum.EnabledRebootRequired;

        public RelayCommand RebootCommand => new RelayCommand(obj => new SystemHelper().PerformReboot());

        public NgsaRebootViewModel() : this(SystemDataViewModel.SystemDataVMInstance.Ngsa.NgsaVM)
        {
        }

        public NgsaRebootViewModel(NgsaViewModel ngsa)
        {
            ngsaViewModel = ngsa;
            ngsaViewModel.PropertyChanged += NgsaViewModelOnPropertyChanged;
        }

        private void NgsaViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Exact match on "Status"; a change event with a null or empty property name does not
            // refresh the message.
            if (propertyChangedEventArgs.PropertyName == "Status")
            {
                OnPropertyChanged(nameof(RebootMessage));
                OnPropertyChanged(nameof(IsNgsaCreationCompleted));
            }
        }
    }
}
