using Intel.Optane.Pinning;
using System;

namespace IAStorViewModel.Pinning
{
    /// <summary>
    /// Finds files and folders starting from the root folder.
    /// The resulting items collection will take into account
    /// items included and excluded by the logic of the pinning library.
    /// </summary>
    public interface IPinItemsFinder
    {
        /// <summary>
        /// Finds files and folders and refreshes the result collection.
        /// </summary>
        /// <param name="pinnedFilesCollection">the pinned files collection from the pinning library
        /// to take into account included and excluded files.</param>
        /// <param name="optaneVolumeName">The name of the Optane volume that hosts the pinning files</param>
        void Refresh(IPinnedFilesCollection pinnedFilesCollection,
                     string optaneVolumeName);

        /// <summary>
        /// Top of the found tree; read it only after a refresh has finished.
        /// </summary>
        FileSystemItem RootItem { get; }

        /// <summary>
        /// Blocks until the running refresh ends, giving callers a settled RootItem.
        /// </summary>
        void WaitForRefresh();

        /// <summary>
        /// Progress of the current refresh as a byte, which fits a percentage of 0 to 100.
        /// </summary>
        byte ProgressOfRefresh { get; }

        bool InProgress { get; }

        event EventHandler<ProgressUpdatedEventArgs> ProgressOfRefreshUpdated;
    }
}
