/*
 * Presents one NgsaViewModel as a page: status and progress texts, percentages capped at 100 and
 * the arrays that hold NGSA volumes. It also holds three child view models for enabling, disabling
 * and rebooting, which share the same NgsaVM. Whenever NgsaVM raises any change, the array list is
 * recomputed and notifications go out for every derived property. These include the child view
 * model properties, so bound subviews rebind. Each child also subscribes to NgsaVM on its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.Enums;
using static IAStorViewModel.L10N.IAStorViewModel;
using ProductionDataServices;

namespace IAStorViewModel.PageViewModels.Ngsa
{
    public class NgsaPageViewModel : BasePageViewModel
    {
        public NgsaViewModel NgsaVM { get; }

        public EnableNgsaViewModel EnableNgsaViewModel { get; }

        public DisableNgsaViewModel DisableNgsaViewModel { get; }

        public NgsaRebootViewModel NgsaRebootViewModel { get; }

        private IEnumerable<BaseDataViewModel> _ngsaGraphicComponents;

        public IEnumerable<BaseDataViewModel> NgsaGraphicComponents
        {
            get => _ngsaGraphicComponents;
            private set
            {
                _ngsaGraphicComponents = value;
                OnPropertyChanged(nameof(NgsaGraphicComponents));
            }
        }

        /// <summary>
        /// Maps each status to a resource string. The two reboot-required states join the enabled
        /// or disabled text to UV_14_0_24 with one space, e.g. EnabledRebootRequired gives
        /// UV_14_0_02 + " " + UV_14_0_24. Statuses not listed give an empty string.
        /// </summary>
        public string NgsaStatusDisplay
        {
            get
            {
                switch (NgsaVM.Status)
                {
                    case NgsaStatusEnum.Disabled:
                        return UV_14_0_01;
                    case NgsaStatusEnum.Enabled:
                        return UV_14_0_02;
                    case NgsaStatusEnum.ConcatenationMigration:
                        return UV_14_0_10;
                    case NgsaStatusEnum.NgsaSeparationInitializing:
                        return UV_14_0_14;
                    case NgsaStatusEnum.SeparationMigration:
                        return UV_14_0_11;
                    case NgsaStatusEnum.DisabledRebootRequired:
                        return UV_14_0_01 + @" " + UV_14_0_24;
                    case NgsaStatusEnum.EnabledRebootRequired:
                        return UV_14_0_02 + @" " + UV_14_0_24;
                    case NgsaStatusEnum.Rebuild:
                        return UV_14_0_28;
                    case NgsaStatusEnum.NgsaSeparationFinalizing:
                        return UV_14_0_22;
                    case NgsaStatusEnum.NgsaCreationStarted:
                        return UV_14_0_27;
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Non-empty only for these six statuses, reusing the resources of NgsaStatusDisplay;
        /// Enabled, Disabled and both reboot-required states fall to the empty default.
        /// </summary>
        public string OperationProgressText
        {
            get
            {
                switch (NgsaVM.Status)
                {
                    case NgsaStatusEnum.NgsaCreationStarted:
                        return UV_14_0_27;
                    case NgsaStatusEnum.ConcatenationMigration:
                        return UV_14_0_10;
                    case NgsaStatusEnum.NgsaSeparationInitializing:
                        return UV_14_0_14;
                    case NgsaStatusEnum.SeparationMigration:
                        return UV_14_0_11;
                    case NgsaStatusEnum.NgsaSeparationFinalizing:
                        return UV_14_0_22;
                    case NgsaStatusEnum.Rebuild:
                        return UV_14_0_28;
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Caps the raw progress at 100 before formatting it into UV_14_0_13 with the current
        /// culture, so a reported 130 shows as 100.
        /// </summary>
        public string NgsaMigrationProgressString => String.Format(System.Globalization.CultureInfo.CurrentCulture, UV_14_0_13, Math.Min(100u, NgsaVM.NgsaMigrationProgress));

        public uint NgsaMigrationProgressPercentage => Math.Min(100u, NgsaVM.NgsaMigrationProgress);

        /// <summary>
        /// Reads BlockCacheMigrationProgress rather than NgsaMigrationProgress, with the same cap
        /// at 100.
        /// </summary>
        public uint NgsaDisableInitialMigrationProgressPercentage => Math.Min(100u, NgsaVM.BlockCacheMigrationProgress);

        public string SmartEventWarning => NgsaVM.SmartEventWarning;

        public bool ShowSmartEventWarning => !String.IsNullOrEmpty(SmartEventWarning);

        /// <summary>
        /// A new command is built on each read; executing it creates a SystemHelper and calls
        /// PerformReboot.
        /// </summary>
        public RelayCommand RebootCommand => new RelayCommand(obj => new SystemHelper().PerformReboot());

        public NgsaPageViewModel(NgsaViewModel ngsa)
        {
            NgsaVM = ngsa;
            NgsaVM.PropertyChanged += NgsaVMPropertyChanged;
            // This collection is replaced at once by the next call, whose query result may also be
            // null.
            NgsaGraphicComponents = new ObservableCollection<BaseDataViewModel>();
            UpdateNgsaGraphicComponents();
            EnableNgsaViewModel = new EnableNgsaViewModel(NgsaVM);
            DisableNgsaViewModel = new DisableNgsaViewModel(NgsaVM);
            NgsaRebootViewModel = new NgsaRebootViewModel(NgsaVM);
        }

        private void NgsaVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every NgsaVM property name is handled alike; the array list is re-derived before the
            // notifications, so listeners read the new list.
            UpdateNgsaGraphicComponents();
            OnPropertyChanged(nameof(OperationProgressText));
            OnPropertyChanged(nameof(NgsaMigrationProgressString));
            OnPropertyChanged(nameof(NgsaMigrationProgressPercentage));
            OnPropertyChanged(nameof(NgsaDisableInitialMigrationProgressPercentage));
            OnPropertyChanged(nameof(NgsaStatusDisplay));
            OnPropertyChanged(@"Status");
            OnPropertyChanged(nameof(EnableNgsaViewModel));
            OnPropertyChanged(nameof(DisableNgsaViewModel));
            OnPropertyChanged(nameof(NgsaRebootViewModel));
            OnPropertyChanged(nameof(ShowSmartEventWarning));
            OnPropertyChanged(nameof(SmartEventWarning));
        }

        public void UpdateNgsaGraphicComponents()
        {
            // Null-conditional chain: if SystemDataViewModel, CacheController or Arrays is null,
            // the property becomes null, not empty. The Where is deferred, so each enumeration
            // re-checks the arrays; an array with no volumes fails Any and is left out.
            NgsaGraphicComponents = SystemDataViewModel?.CacheController?.Arrays?
                .Where(array => array.ArrayVolumes.Any(volume => volume.IsNgsa));
        }
    }
}
