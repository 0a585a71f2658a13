/*
 * Converts an MwError into an RstError, using a table to turn its numeric error type into the
 * source text.
 */
using PSI;
using System.Collections.Generic;

namespace IAStorViewModel.Errors
{
    public class MwErrorConverter : AbstractErrorConverter<MwError>
    {
        private static readonly Dictionary<int, string> ErrorTypeMapping = new Dictionary<int, string> 
        { 
            { 0, "NULL" }, 
            { 1, "WIN" }, 
            { 2, "DRV" }, 
            { 4, "ISDI" } 
        };

        protected override RstError DoConversion(MwError sourceError)
        {
            // An ErrorType that is not in the table, such as 3, throws KeyNotFoundException.
            return new RstError(MwErrorConverter.ErrorTypeMapping[sourceError.ErrorType], sourceError.ErrorCode, sourceError.ErrorMessage);
        }
    }
}
