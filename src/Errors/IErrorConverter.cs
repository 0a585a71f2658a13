/*
 * Contract for turning a source error object into an RstError.
 */
namespace IAStorViewModel.Errors
{
    public interface IErrorConverter
    {
        RstError Convert(object sourceValue);
        bool TryConvert(object sourceValue, out RstError outputRstError);
    }
}
