using System;

namespace IAStorViewModel.Pinning
{
    /// <summary>
    /// Raised by a FileSystemItem when a child item is added below it.
    /// </summary>
    public class NewChildAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the child item that was added.
        /// </summary>
        public FileSystemItem Item { get; }

        public NewChildAddedEventArgs(FileSystemItem item)
        {
            Item = item;
        }
    }
}
