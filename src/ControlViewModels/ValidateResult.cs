/*
 * Holds the outcome of one validation: a Valid flag with an optional message and tooltip, which
 * SetError marks invalid and Clear resets.
 */
namespace IAStorViewModel.ControlViewModels
{
    public class ValidateResult
    {
        #region constructors

        public ValidateResult()
        {
            // A new result starts valid, so a handler that finds nothing wrong need not touch it.
            Valid = true;
        }

        #endregion constructors

        #region properties

        public string Message
        {
            get;
            set;
        }

        public string Tooltip
        {
            get;
            set;
        }

        public bool Valid
        {
            get;
            set;
        }

        #endregion properties

        #region methods

        /// <summary>
        /// This overload leaves any earlier Tooltip in place; only the two-argument overload and
        /// Clear change it.
        /// </summary>
        public void SetError(string message)
        {
            Valid = false;
            Message = message;
        }

        public void SetError(string message, string tooltip)
        {
            Valid = false;
            Message = message;
            Tooltip = tooltip;
        }

        public void Clear()
        {
            Valid = true;
            Message = null;
            Tooltip = null;
        }

        #endregion methods
    }
}
