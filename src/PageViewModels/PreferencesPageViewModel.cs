namespace IAStorViewModel.PageViewModels
{
    /// <summary>
    /// The preferences page.
    /// </summary>
    public class PreferencesPageViewModel : BasePageViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesPageViewModel"/> class.
        /// </summary>
        public PreferencesPageViewModel()
        {
        }

        #endregion // Constructors

    }
}
