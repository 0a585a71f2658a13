/*
 * Gives typed converters one shared entry point: Convert and TryConvert both check that the
 * incoming object is of the source type, cast it and pass it to the subclass's DoConversion. They
 * differ only in that a mismatch throws in Convert and returns false in TryConvert.
 */
using System;

namespace IAStorViewModel.Errors
{
    public abstract class AbstractErrorConverter<TSourceType> : IErrorConverter where TSourceType : class
    {
        /// <summary>
        /// Only receives a value already checked and cast to the source type.
        /// </summary>
        protected abstract RstError DoConversion(TSourceType sourceError);

        public RstError Convert(object sourceValue)
        {
            if (!(sourceValue is TSourceType))
            {
                throw new ArgumentException(string.Format("Could not convert: expected {0}, got {1}", typeof(TSourceType), sourceValue.GetType()));
            }
            return this.DoConversion((TSourceType)sourceValue);
        }

        public bool TryConvert(object sourceValue, out RstError outputRstError)
        {
            outputRstError = null;
            if (!(sourceValue is TSourceType))
            {
                return false;
            }
            outputRstError = this.DoConversion((TSourceType)sourceValue);
            return true;
        }
    }
}
