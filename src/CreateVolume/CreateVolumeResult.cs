namespace IAStorViewModel.CreateVolume
{
    using System.Collections.Generic;
    using PSI;

    /// <summary>
    /// Create volume result.
    /// </summary>
    public enum CreateVolumeResult
    {
        /// <summary>The create volume was successful.</summary>
        Success = 0,

        /// <summary>There was a general error.</summary>
        ErrorGeneral = 1,

        /// <summary>There was an error during metadata validation.</summary>
        ErrorMetadataSize = 2,

        /// <summary>There was an error as a result of trial limitations.</summary>
        ErrorTrialLimitation = 3
    }

    /// <summary>
    /// Extensions for CreateVolumeResult.
    /// </summary>
    public static class CreateVolumeResultExtensions
    {
        /// <summary>
        /// These are compared by exact, case-sensitive equality against the error text, so any
        /// change in wording falls back to ErrorGeneral.
        /// </summary>
        private static string PSI_ERROR_METADATA_INVALID_SIZE = "SSI Status: Invalid Size";
        private static string PSI_ERROR_TRIALLIMITATION = "SSI Status: Operation limited in trial mode";

        /// <summary>
        /// Parses the action result into a CreateVolumeResult.
        /// </summary>
        /// <param name="actionResult">Result of the action</param>
        /// <param name="action">PSI Action object</param>
        /// <returns>CreateVolumeResult indicating the specific error message</returns>
        public static CreateVolumeResult Parse(bool actionResult, PsiAction action)
        {
            CreateVolumeResult result = CreateVolumeResult.Success;

            // Success is returned only when the action reports success; the system state is not
            // examined in that case.
            if (!actionResult)
            {
                result = CreateVolumeResult.ErrorGeneral;

                // Only values that are lists of PsiError are inspected; other entries in the
                // system state are skipped.
                foreach (object item in action.systemState.Values)
                {
                    List<PsiError> error1 = item as List<PsiError>;
                    if (error1 != null)
                    {
                        foreach (PsiError psiError in error1)
                        {
                            // The first matching error wins. If a list holds both errors,
                            // whichever appears first decides the result.
                            if (psiError.Error.Equals(PSI_ERROR_METADATA_INVALID_SIZE))
                            {
                                return CreateVolumeResult.ErrorMetadataSize;
                            }

                            if (psiError.Error.Equals(PSI_ERROR_TRIALLIMITATION))
                            {
                                return CreateVolumeResult.ErrorTrialLimitation;
                            }
                        }
                    }
                }
            }

            // A failure with no recognised error text ends up as ErrorGeneral.
            return result;
        }
    }
}
