/*
 * Storage error that looks up its localized message by error Id in the view model resource
 * strings.
 */
using StorageCommon;
using IAStorViewModel.L10N;

namespace IAStorViewModel
{
    public class RstError : LocalizableStorageError
    {
        public RstError(AbstractStorageError error) : base(error)
        {
        }

        public override string LocalizedErrorMessage
        {
            get
            {
                string desc = IAStorViewModel.L10N.IAStorViewModel.ResourceManager.GetObject(Id) as string;
                // Falls back to the hex code plus a generic message when no resource text exists,
                // and always for ControllerFW errors. X8 pads to eight uppercase hex digits, so an
                // HResult of 31 gives "(0x0000001F): " followed by the generic text.
                return string.IsNullOrEmpty(desc) || ErrorType == StorErrorType.ControllerFW
                    ? string.Format("(0x{0:X8}): {1}", HResult, IAStorViewModel.L10N.IAStorViewModel.UD_1_0_390)
                    : desc;
            }
        }
    }
}
