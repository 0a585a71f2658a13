namespace IAStorViewModel.DialogViewModels
{
    using System.Globalization;
    using PSI;

    /// <summary>
    /// A view model class to support the VerifyResult.xaml dialog
    /// </summary>
    public class VerifyResultsViewModel : BaseDialogViewModel
    {
        private const string mVerifyHelpLink = @"ManageVolumeVerifyRepair";
        /// <summary>
        /// The volume name is kept only for formatting the title and completion strings.
        /// </summary>
        private readonly string _volume;
        #region Properties

        /// <summary>
        /// Gets the Verify Errors
        /// </summary>
        public uint? VerifyErrors { get; }

        /// <summary>
        /// Gets if the Volume was repaired or now
        /// </summary>
        public bool VolumeWasRepaired { get; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the VerifyResultsViewModel class
        /// </summary>
        /// <param name="volumeWasRepaired">Was the volume repaired.</param>
        /// <param name="verifyErrors">The verify errors.</param>
        /// <param name="volume">The volume name.</param>
        public VerifyResultsViewModel(bool volumeWasRepaired, uint? verifyErrors, string volume)
        {
            HelpLink = mVerifyHelpLink;
            _volume = volume;
            VolumeWasRepaired = volumeWasRepaired;
            VerifyErrors = verifyErrors;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The verify title for the dialog
        /// </summary>
        public string VerificationResultsDialogTitle
        {
            get
            {
                // The repaired and verify-only outcomes use different localized templates, each
                // formatted with the volume name in the current culture.
                if (VolumeWasRepaired)
                {
                    return string.Format(CultureInfo.CurrentCulture, IAStorViewModel.L10N.IAStorViewModel.UD_11_5_115, _volume);
                }
                return string.Format(CultureInfo.CurrentCulture, IAStorViewModel.L10N.IAStorViewModel.UD_11_5_112, _volume);
            }
        }

        /// <summary>
        /// The verify complete string.
        /// </summary>
        public string VerificationCompletedString
        {
            // This follows the same repaired-or-verified choice as the title, so the two strings
            // always agree.
            get
            {
                if (VolumeWasRepaired)
                {
                    return string.Format(CultureInfo.CurrentCulture, IAStorViewModel.L10N.IAStorViewModel.UD_11_5_114, _volume);
                }
                return string.Format(CultureInfo.CurrentCulture, IAStorViewModel.L10N.IAStorViewModel.UD_11_5_113, _volume);
            }
        }

        #endregion Properties
    }
}
