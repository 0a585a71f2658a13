/*
 * Keeps reported errors on a stack so the most recent one is on top, and calls the ErrorReported
 * handler once for each error reported. Enumeration and ToString both walk the stack, so they list
 * errors newest first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

namespace IAStorViewModel.Errors
{
    public class ErrorCollection : IEnumerable<RstError>
    {
        private Stack<RstError> errorStack = new Stack<RstError>();
        public bool IsEmpty
        {
            get
            {
                return this.errorStack.Count == 0;
            }
        }

        public RstError LastError
        {
            get
            {
                // Throws InvalidOperationException when nothing has been reported, so check
                // IsEmpty first.
                return this.errorStack.Peek();
            }
        }

        public EventHandler<RstErrorEventArgs> ErrorReported { get; set; }

        public void Report(RstError rstError)
        {
            this.errorStack.Push(rstError);
            // The error is pushed before the handler runs, so a handler already sees it as
            // LastError.
            if (this.ErrorReported != null)
            {
                this.ErrorReported(this, new RstErrorEventArgs(rstError));
            }
        }
        public void Report(IEnumerable<RstError> rstErrors)
        {
            // Reports items in sequence order, so the last item ends up as LastError and the
            // handler fires once per item.
            foreach (RstError error in rstErrors)
            {
                this.Report(error);
            }
        }

        public void Clear()
        {
            // Clearing raises no event.
            this.errorStack.Clear();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
      
        public IEnumerator<RstError> GetEnumerator()
        {
            return this.errorStack.GetEnumerator();
        }

        public override string ToString()
        {
            StringBuilder lines = new StringBuilder();
            foreach (RstError error in this.errorStack)
            {
                lines.AppendLine(error.ToString());
            }
            return lines.ToString();
        }
    }
}
