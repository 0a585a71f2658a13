/*
 * Callback signatures taking a nullable number or a string, plus a ValidateResult to report into.
 */
namespace IAStorViewModel.ControlViewModels
{
    public delegate void ValidateNumberHandler(double? value, ValidateResult result);

    public delegate void ValidateTextHandler(string value, ValidateResult result);
}
