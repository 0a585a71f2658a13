using System;

namespace IAStorViewModel.Pinning
{
    /// <summary>
    /// Arguments of FileSystemItem.SizeUpdatedEvent.
    /// </summary>
    public class NewSizeEventArgs : EventArgs
    {
    }
}
