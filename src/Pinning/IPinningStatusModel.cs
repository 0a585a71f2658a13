using System;

namespace IAStorViewModel.Pinning
{
    /// <summary>
    /// Indicates the pinning availability state
    /// </summary>
    public enum PinningAvailabilityState
    {
        /// <summary>
        /// Every state except Active means pinning cannot be used right now.
        /// </summary>
        OptaneDisabled,

        OperationInProgress,

        SkuTooSmall,

        ServiceUnreachable,

        FileCacheTooSmall,

        DataDriveUnsupported,

        UnknownIssue,

        Active
    }

    /// <summary>
    /// Indicates how we can access the pinning library.
    /// </summary> 
    public interface IPinningStatusModel
    {
        PinningAvailabilityState AvailabilityState { get; }

        string OptaneVolumePath { get; }

        Version Version { get; }

        /// <summary>
        /// Carries the new state, so handlers need not read AvailabilityState again.
        /// </summary>
        event EventHandler<PinningAvailabilityState> AvailabilityChanged;

        void RefreshStatus();
    }
}
