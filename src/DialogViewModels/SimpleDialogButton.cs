/*
 * Button sets a simple dialog can offer, from a lone Ok to Yes, No and Cancel.
 */
namespace IAStorViewModel.DialogViewModels
{
    public enum SimpleDialogButton
    {
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel,
        Close
    }
}
