/*
 * Carries the error that was just reported to ErrorReported handlers.
 */
using System;

namespace IAStorViewModel.Errors
{
    public class RstErrorEventArgs : EventArgs
    {
        public RstError Error {get;private set;}

        public RstErrorEventArgs(RstError rstError)
        {
            this.Error = rstError;
        }
    }
}
