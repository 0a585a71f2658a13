/*
 * Derives pinning availability from the first controller that has NgsaDataVM data and, when that
 * reports SupportedAndEnabled, from the pinning service. RefreshStatus maps each controller status
 * to an AvailabilityState. The setter raises AvailabilityChanged only on a real change. Version
 * and OptaneVolumePath are updated before the state, so a listener reading them during the event
 * sees the new values.
 */
using System.Linq;
using System;
using IAStorViewModel.DataViewModels;
using Intel.Optane.Pinning;
using StorageCommon;

namespace IAStorViewModel.Pinning
{
    internal class PinningStatusModel : IPinningStatusModel
    {
        private const int MIN_SKU_SIZE_GB = 32;
        private const int MIN_FILE_CACHE_SIZE_GB = 7;

        private IPinningServiceApi _serviceApi;
        private PinningAvailabilityState _availabilityState;
        private SystemDataViewModel _dataVM;

        public PinningStatusModel(SystemDataViewModel dataVM, IPinningServiceApi serviceApi)
        {
            _serviceApi = serviceApi;
            _dataVM = dataVM;
            // These defaults stay until a SupportedAndEnabled refresh reads them from the service;
            // no other branch changes them.
            OptaneVolumePath = "C:";
            Version = new Version(99, 99);
            AvailabilityState = PinningAvailabilityState.OptaneDisabled;
        }

        public PinningAvailabilityState AvailabilityState
        {
            get
            {
                return _availabilityState;
            }
            private set
            {
                // An equal value raises no event, so a refresh that stays OptaneDisabled notifies
                // no one.
                if (value != _availabilityState)
                {
                    _availabilityState = value;
                    AvailabilityChanged?.Invoke(this, _availabilityState);
                }
            }
        }

        public event EventHandler<PinningAvailabilityState> AvailabilityChanged;

        public string OptaneVolumePath { get; private set; }

        public Version Version { get; private set; }

        public void RefreshStatus()
        {
            // Only the first controller with NgsaDataVM data is used; others are ignored.
            var optaneModel = _dataVM.Controllers.FirstOrDefault(c => c.NgsaDataVM != null)?.NgsaDataVM;
            if (optaneModel == null || _serviceApi == null)
            {
                // The state is set before throwing, so subscribers hear UnknownIssue, if it is a
                // change, before the exception reaches the caller.
                AvailabilityState = PinningAvailabilityState.UnknownIssue;
                throw new Exception($"Refresh pinning status unexpected null reference: optaneModel is {(optaneModel == null ? "" : "not ")}null, Service api is {(_serviceApi == null ? "" : "not ")}null");
            }
            switch (optaneModel.PinningStatus)
            {
                case NgsaPinningStatusDomain.Unknown:
                    AvailabilityState = PinningAvailabilityState.UnknownIssue;
                    break;

                case NgsaPinningStatusDomain.SkuTooSmall:
                    AvailabilityState = PinningAvailabilityState.SkuTooSmall;
                    break;

                case NgsaPinningStatusDomain.OperationInProgress:
                    AvailabilityState = PinningAvailabilityState.OperationInProgress;
                    break;

                case NgsaPinningStatusDomain.OptaneDisabled:
                    AvailabilityState = PinningAvailabilityState.OptaneDisabled;
                    break;

                case NgsaPinningStatusDomain.FileCacheTooSmall:
                    AvailabilityState = PinningAvailabilityState.FileCacheTooSmall;
                    break;

                case NgsaPinningStatusDomain.SupportedAndEnabled:
                    try
                    {
                        var pinInfo = _serviceApi.GetPinningInfo();
                        // Set before AvailabilityState so the change handler reads the new values.
                        Version = pinInfo.ApiVersion;
                        OptaneVolumePath = pinInfo.VolumeName;
                        if (pinInfo.PinAvailability == PinAvailability.Yes)
                        {
                            AvailabilityState = PinningAvailabilityState.Active;
                        }
                        else
                        {
                            // The service reports pinning unavailable: a running service is
                            // treated as a too-small file cache, a stopped one as unreachable.
                            AvailabilityState = _serviceApi.IsServiceRunning() ? PinningAvailabilityState.FileCacheTooSmall : PinningAvailabilityState.ServiceUnreachable;
                        }
                    }
                    catch (PinException)
                    {
                        // A PinException from any of these calls leaves whatever Version and path
                        // were already set; other exceptions propagate.
                        AvailabilityState = PinningAvailabilityState.ServiceUnreachable;
                    }
                    break;

                case NgsaPinningStatusDomain.DataDriveUnsupported:
                    AvailabilityState = PinningAvailabilityState.DataDriveUnsupported;
                    break;

                default:
                    AvailabilityState = PinningAvailabilityState.UnknownIssue;
                    break;
            }
        }
    }
}
