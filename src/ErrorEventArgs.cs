/*
 * Event arguments holding the text of one storage error.
 */
using System;
using StorageCommon;

namespace IAStorViewModel
{
    public class ErrorEventArgs : EventArgs
    {
        public string ErrorMessage { get; private set; }

        public ErrorEventArgs(AbstractStorageError error)
        {
            // The message is captured once here from ToString; a null error throws.
            ErrorMessage = error.ToString();
        }
    }
}
