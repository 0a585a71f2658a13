/*
 * Holds an empty view model for a progress dialog, with no state.
 */
namespace IAStorViewModel.PageViewModels.DialogViewModels
{
    internal class ProgressDialogViewModel
    {
        public ProgressDialogViewModel()
        {
        }
    }
}
