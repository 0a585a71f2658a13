/*
 * Holds an empty view model for a service error dialog, with no state.
 */
namespace IAStorViewModel.PageViewModels.DialogViewModels
{
    internal class ServiceErrorDialogViewModel
    {
        public ServiceErrorDialogViewModel()
        {
        }
    }
}
