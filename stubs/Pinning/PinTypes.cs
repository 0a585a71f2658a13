// Stand-in for the data types of the Optane pinning service's client library (Intel.Optane.Pinning).
using System;
using System.Collections.Generic;

namespace Intel.Optane.Pinning
{
    public enum PinState
    {
        Unpinned,
        Partially
    }

    public enum PinAvailability
    {
        No,
        Yes
    }

    public enum PinError
    {
        Invalid_Path,
        Already_Pinned,
        Not_Pinned
    }

    public class PinException : Exception
    {
        public PinException(PinError error, string message)
            : base(error + ": " + message)
        {
            InternalError = error;
        }

        public PinError InternalError { get; }
    }

    /// <summary>
    /// One entry of the pinned files collection; Name is its full path.
    /// </summary>
    public class PinFile
    {
        public PinFile(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class PinApplication
    {
        public PinApplication(string displayName, string executablePath)
        {
            DisplayName = displayName;
            ExecutablePath = executablePath;
        }

        public string DisplayName { get; }

        public string ExecutablePath { get; }
    }

    /// <summary>
    /// The pinned files and folders, enumerated with what lies inside the pinned folders.
    /// EstimatedCount is known before the enumeration (it counts the pinned entries themselves).
    /// </summary>
    public interface IPinnedFilesCollection : IEnumerable<PinFile>
    {
        int EstimatedCount { get; }
    }

    /// <summary>
    /// What GetPinningInfo reports: the service API's version, the volume that pinned files live on,
    /// and whether pinning can be used.
    /// </summary>
    public class PinningInfo
    {
        public PinningInfo(Version apiVersion, string volumeName, PinAvailability pinAvailability)
        {
            ApiVersion = apiVersion;
            VolumeName = volumeName;
            PinAvailability = pinAvailability;
        }

        public Version ApiVersion { get; }

        public string VolumeName { get; }

        public PinAvailability PinAvailability { get; }
    }

    public class ProgressUpdatedEventArgs : EventArgs
    {
        public ProgressUpdatedEventArgs(byte progress, bool inProgress)
        {
            Progress = progress;
            InProgress = inProgress;
        }

        public byte Progress { get; }

        public bool InProgress { get; }
    }
}
