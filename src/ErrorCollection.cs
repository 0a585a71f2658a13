/*
 * Keeps the storage errors reported during an operation as a stack, so the newest is on top. Each
 * reported error is wrapped in an RstError, which gives it a localized message, before it is
 * stored and announced through the ErrorReported callback. Enumeration and ToString go from newest
 * to oldest.
 */
using System.Collections;
using StorageCommon;
using System.Collections.Generic;
using System;
using System.Text;

namespace IAStorViewModel
{
    public class ErrorCollection : IEnumerable<AbstractStorageError>
    {
        private readonly Stack<AbstractStorageError> _errorStack = new Stack<AbstractStorageError>();

        public bool IsEmpty
        {
            get { return _errorStack.Count == 0; }
        }

        public AbstractStorageError LastError
        {
            // Stack.Peek throws InvalidOperationException when the stack is empty, so check
            // IsEmpty first.
            get { return _errorStack.Peek(); }
        }

        /// <summary>
        /// A settable delegate property, not an event, so assigning it replaces any earlier handler
        /// rather than adding one.
        /// </summary>
        public EventHandler<ErrorEventArgs> ErrorReported { get; set; }

        public void Report(AbstractStorageError error)
        {
            // The stored and announced item is the RstError wrapper, not the original object
            // passed in.
            var rstError = new RstError(error);
            _errorStack.Push(rstError);
            ErrorReported?.Invoke(this, new ErrorEventArgs(rstError));
        }

        public void Report(IEnumerable<AbstractStorageError> errors)
        {
            // Errors are pushed in input order, so the last one in the sequence becomes LastError
            // and is enumerated first.
            foreach (AbstractStorageError error in errors)
            {
                Report(error);
            }
        }

        /// <summary>
        /// Clearing raises no notification.
        /// </summary>
        public void Clear()
        {
            _errorStack.Clear();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<AbstractStorageError> GetEnumerator()
        {
            return _errorStack.GetEnumerator();
        }

        public override string ToString()
        {
            var errorsString = new StringBuilder();
            // Lines are built from newest to oldest, one error per line, each ending with a line
            // break.
            foreach (var error in _errorStack)
            {
                errorsString.AppendLine(error.ToString());
            }
            return errorsString.ToString();
        }

    }
}
