/*
 * Turns the pinning status model's availability state into a localized description and an
 * IsPinningAvailable flag for the UI. The constructor subscribes to AvailabilityChanged before
 * calling RefreshStatus, so a state set during that refresh reaches UpdateStatusHandler. A failed
 * refresh is shown as an unknown issue. Each handled change copies the version and volume path
 * from the model, sets the description and the flag, then raises ApiStatusChanged with the flag.
 */
using Intel.Optane.Pinning;
using IAStorUtil;
using System;
using System.Windows;

namespace IAStorViewModel.Pinning
{
    public class OptanePinningApiViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Placeholder version held until the first status update replaces it.
        /// </summary>
        private Version _pinningVersion = new Version(99, 99);
        private IPinningStatusModel _statusModel;

        public event Action<bool> ApiStatusChanged;

        public IPinningServiceApi Api;

        private string _optaneVolumePath;
        public string OptaneVolumePath
        {
            get
            {
                return _optaneVolumePath;
            }
            private set
            {
                if (_optaneVolumePath == value)
                {
                    return;
                }
                _optaneVolumePath = value;
                OnPropertyChanged("OptaneVolumePath");
            }
        }

        private bool _isPinningAvailable;
        public bool IsPinningAvailable
        {
            get
            {
                return _isPinningAvailable;
            }
            set
            {
                if (value == _isPinningAvailable)
                {
                    return;
                }
                _isPinningAvailable = value;
                OnPropertyChanged("IsPinningAvailable");
            }
        }

        public Version PinningVersion
        {
            get
            {
                return _pinningVersion;
            }
            set
            {
                // Equal non-null values are ignored, but null is always stored and notified, even
                // when the field is already null.
                if (value != null && Equals(value, _pinningVersion))
                {
                    return;
                }

                _pinningVersion = value;
                OnPropertyChanged("PinningVersion");
            }
        }

        private string _pinningUnavailableReason;

        /// <summary>
        /// Holds the main info text when pinning is active and the reason it is unavailable
        /// otherwise.
        /// </summary>
        public string PinningDescriptionString
        {
            get
            {
                return _pinningUnavailableReason;
            }
            set
            {
                if (_pinningUnavailableReason != value)
                {
                    _pinningUnavailableReason = value;
                    OnPropertyChanged("PinningDescriptionString");
                }
            }
        }

        public OptanePinningApiViewModel(IPinningServiceApi pinningApi, IPinningStatusModel pinningStatusModel)
        {
            // Without an injected api, the factory's shared instance is used.
            Api = pinningApi ?? PinningServiceApiFactory.Instance.GetPinningApi();
            // Matches PinningStatusModel's starting state of OptaneDisabled; that model raises
            // AvailabilityChanged only on a change, so a refresh that stays OptaneDisabled leaves
            // these defaults in place.
            _pinningUnavailableReason = IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_OPTANE_DISABLED;
            IsPinningAvailable = false;
            _statusModel = pinningStatusModel;
            _statusModel.AvailabilityChanged += UpdateStatusHandler;
            try
            {
                _statusModel.RefreshStatus();
            }
            catch (Exception)
            {
                // PinningStatusModel sets UnknownIssue before throwing, so the handler may already
                // have shown this text; the setters then skip notification because the values are
                // equal.
                PinningDescriptionString = IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_UNKNOWN_ISSUE;
                IsPinningAvailable = false;
            }
        }

        private void UpdateStatusHandler(object sender, PinningAvailabilityState pinningAvailabilityState)
        {
            // The event argument is ignored; the model's current properties are read instead.
            PinningVersion = _statusModel.Version;
            OptaneVolumePath = _statusModel.OptaneVolumePath;
            switch (_statusModel.AvailabilityState)
            {
                case PinningAvailabilityState.OptaneDisabled:
                    PinningDescriptionString = IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_OPTANE_DISABLED;
                    IsPinningAvailable = false;
                    break;

                case PinningAvailabilityState.SkuTooSmall:
                    PinningDescriptionString = IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_SMALL_SKU;
                    IsPinningAvailable = false;
                    break;

                case PinningAvailabilityState.ServiceUnreachable:
                    // The communication-error text takes two inserted strings, the services name
                    // and the memory-page link text.
                    PinningDescriptionString = string.Format(IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_COMMUNICATION_ERROR, IAStorViewModel.L10N.IAStorViewModel.WINDOWS_SERVICES, IAStorViewModel.L10N.IAStorViewModel.INTEL_OPTANE_MEMORY_PAGE_HERE);
                    IsPinningAvailable = false;
                    break;

                case PinningAvailabilityState.FileCacheTooSmall:
                    PinningDescriptionString = IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_SMALL_CACHE;
                    IsPinningAvailable = false;
                    break;

                case PinningAvailabilityState.UnknownIssue:
                    PinningDescriptionString = IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_UNKNOWN_ISSUE;
                    IsPinningAvailable = false;
                    break;

                case PinningAvailabilityState.OperationInProgress:
                    PinningDescriptionString = IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_IN_PROGRESS;
                    IsPinningAvailable = false;
                    break;

                case PinningAvailabilityState.DataDriveUnsupported:
                    PinningDescriptionString = IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_DATA_DRIVE;
                    IsPinningAvailable = false;
                    break;

                case PinningAvailabilityState.Active:
                    // Active is the only state that makes pinning available.
                    IsPinningAvailable = true;
                    PinningDescriptionString = IAStorViewModel.L10N.IAStorViewModel.PINNING_MAIN_INFO;
                    break;

                default:
                    PinningDescriptionString = IAStorViewModel.L10N.IAStorViewModel.PINNING_AVAIL_UNKNOWN_ISSUE;
                    IsPinningAvailable = false;
                    break;
            }
            // Raised on every handled change, even when the flag keeps its value.
            ApiStatusChanged?.Invoke(IsPinningAvailable);
        }
        public void NotifyPinningError()
        {
            // Shows a modal box with fixed text, blocking the calling thread until it is
            // dismissed.
            MessageBox.Show("Pinning failed");
        }
        public void TriggerMigrationIgnoreError()
        {
            // Only PinException is swallowed; any other exception reaches the caller.
            try
            {
                Api?.TriggerMigration();
            }
            catch (PinException)
            {
                // Can happen during certain states. Does not require a warning.
            }
        }
    }
}
