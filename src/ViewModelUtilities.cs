namespace IAStorViewModel
{
    using System;
    using System.Security.Principal;

    /// <summary>
    /// This is a helper class that contains various static methods that 
    /// are generally useful for manipulating the ViewModel.
    /// </summary>
    public static class ViewModelUtilities
    {
        /// <summary>
        /// Generates a next available volume name that is not being used by
        /// another volume in the <see cref=" PSI.PsiSystemDataModel"/> 
        /// object. The 
        /// new volume name is in the form "Volume_####" where the number 
        /// has at least four digits, starting at 0000.
        /// </summary>
        /// <param name="data">
        /// PsiSystemDataModel object which contains a collection of volumes.
        /// </param>
        /// <returns> 
        /// A string that contains the next available volume name.
        /// </returns>
        public static string NextAvailableVolumeName(PSI.PsiSystemDataModel data)
        {
            string newVolumeName;
            int suffix = 0;

            // A null model yields null instead of a name, so callers must handle a null result.
            if (data == null)
            {
                return null;
            }

            // Walks upward from 0 and returns the first unused name, so a gap left by a deleted
            // volume is reused before any higher number. With Volume_0000 and Volume_0002 taken,
            // the result is Volume_0001.
            while (true)
            {
                // set the new volume name
                newVolumeName = string.Format(
                            System.Globalization.CultureInfo.InvariantCulture, 
                            "Volume_{0:0000}", 
                            suffix);

                // check to see if a volume already exists with this
                // name
                if (!VolumeNameExists(
                        data, 
                        newVolumeName))
                {
                    // the name generated doesn't conflict with an existing
                    // volume - we are done
                    break;
                }

                // this volume already exists; loop and try another
                // name
                suffix++;
            }

            // The format pads to at least four digits; past 9999 the number simply grows, e.g.
            // 10000 gives Volume_10000.
            return newVolumeName;
        }

        /// <summary>
        /// Checks to see if a volume already exists with the given name
        /// within the given PsiSystemDataModel object.
        /// </summary>
        /// <param name="data">
        /// PsiSystemDataModel object which contains a collection of volumes.
        /// </param>
        /// <param name="volumeName">
        /// The string used in the comparison.
        /// </param>
        /// <returns>
        /// A boolean value that reflects whether or not a name already 
        /// exists.
        /// </returns>
        private static bool VolumeNameExists(
            PSI.PsiSystemDataModel data,
            string volumeName)
        {
            // A null model or empty name counts as "not in use".
            if (data == null || string.IsNullOrEmpty(volumeName))
            {
                return false;
            }

            foreach (PSI.VolumeData vol in data.VolumeCollection)
            {
                // Equals is ordinal and case-sensitive here, so a volume named "volume_0000" does
                // not block "Volume_0000".
                if (vol.Volume.Equals(volumeName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check to see if the user is in the role of an Administrator. 
        /// </summary>
        /// <returns>
        /// boolean value if the user is an administrator or not.
        /// </returns>
        public static bool IsUserAnAdmin()
        {
            // Starts false so that either caught exception leaves the result as "not an
            // administrator" rather than propagating.
            bool isAdmin = false;
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = 
                    new WindowsPrincipal(identity);
                // Role membership comes from the current process token; under UAC a non-elevated
                // process of an administrator account can report false.
                if (principal.IsInRole(
                        WindowsBuiltInRole.Administrator))
                {
                    isAdmin = true;
                }
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (ArgumentNullException)
            {
            }

            return isAdmin;
        }
    }
}
