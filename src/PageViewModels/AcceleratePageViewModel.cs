/*
 * Page view model that only sets MenuActive to true, which the base constructor has already done.
 */
namespace IAStorViewModel.PageViewModels
{
    /// <summary>
    /// The accelerate page.
    /// </summary>
    public class AcceleratePageViewModel : BasePageViewModel
    {
        #region Constructors

        public AcceleratePageViewModel()
        {
            MenuActive = true;
        }
        #endregion // Constructors
    }
}
