// Stand-in for the storage service's shared error types (StorageCommon): the base of every error
// the storage layer reports, and the localizable wrapper the library derives its RstError from.
namespace StorageCommon
{
    /// <summary>Where an error comes from.</summary>
    public enum StorErrorType { Middleware, Driver, ControllerFW }

    /// <summary>An error reported by the storage layer.</summary>
    public abstract class AbstractStorageError
    {
        /// <summary>Name of the error; the library uses it as the key of the error's text.</summary>
        public abstract string Id { get; }

        public abstract StorErrorType Category { get; }

        public abstract int HResult { get; }

        public abstract string Message { get; }

        public override string ToString()
        {
            return string.Format("{0} [{1}] (0x{2:X8}): {3}", Id, Category, HResult, Message);
        }
    }

    /// <summary>Wraps another error so that a derived class can give it a localized text.</summary>
    public abstract class LocalizableStorageError : AbstractStorageError
    {
        private readonly AbstractStorageError mError;

        protected LocalizableStorageError(AbstractStorageError error)
        {
            mError = error ?? new PlainStorageError("InternalPsiError", StorErrorType.Middleware, 0, "Unknown error");
        }

        /// <summary>An error inside the storage client itself (an action that could not be handed over).</summary>
        public static AbstractStorageError InternalPsiError
        {
            get { return new PlainStorageError("InternalPsiError", StorErrorType.Middleware, unchecked((int)0x80004005), "Internal storage client error"); }
        }

        public override string Id => mError.Id;

        public override StorErrorType Category => mError.Category;

        public StorErrorType ErrorType => mError.Category;

        public override int HResult => mError.HResult;

        public override string Message => mError.Message;

        public virtual string LocalizedErrorMessage => mError.Message;

        public override string ToString()
        {
            return LocalizedErrorMessage;
        }

        private sealed class PlainStorageError : AbstractStorageError
        {
            private readonly string mId;
            private readonly StorErrorType mCategory;
            private readonly int mHResult;
            private readonly string mMessage;

            public PlainStorageError(string id, StorErrorType category, int hResult, string message)
            {
                mId = id;
                mCategory = category;
                mHResult = hResult;
                mMessage = message;
            }

            public override string Id => mId;
            public override StorErrorType Category => mCategory;
            public override int HResult => mHResult;
            public override string Message => mMessage;
        }
    }
}
