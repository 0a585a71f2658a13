/*
 * Icon choices for a simple popup: none, information, warning or error.
 */
namespace IAStorViewModel.DialogViewModels
{
    public enum SimplePopupIcon
    {
        NoImage,
        InformationImage,
        WarningImage,
        ErrorImage
    }
}
