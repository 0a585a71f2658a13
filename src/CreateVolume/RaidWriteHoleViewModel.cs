namespace IAStorViewModel.CreateVolume
{
    using System;
    using System.Globalization;
    using PSI;

    /// <summary>
    /// Up stack view of raid write hole in create volume view
    /// </summary>
    public class RaidWriteHoleViewModel
    {
        /// <summary>
        /// raid write hole mode
        /// </summary>
        private RaidWriteHoleDomain mRaidWriteHole;

        /// <summary>
        /// Gets write hole mode name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets a name value for the control that can be used for automation purposes
        /// </summary>
        public string AutomationName
        {
            get
            {
                // Uses the enum member name with the invariant culture, so automation IDs stay the
                // same across UI languages.
                return string.Format(CultureInfo.InvariantCulture, "{0}", this.mRaidWriteHole);
            }
        }

        /// <summary>
        /// Write hole mode construction method
        /// </summary>
        /// <param name="mode">raid write hole mode</param>
        public RaidWriteHoleViewModel(RaidWriteHoleDomain mode)
        {
            mRaidWriteHole = mode;
            // Modes without a case here leave Name null, so ToString returns null for them.
            switch (mode)
            {
                case RaidWriteHoleDomain.Journaling:
                    this.Name = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UH_5_0_2);
                    break;
                case RaidWriteHoleDomain.Auto:
                    this.Name = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UH_5_0_3);
                    break;
                case RaidWriteHoleDomain.Off:
                    this.Name = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UH_5_0_4);
                    break;
            }
        }

        /// <summary>
        /// Compare 2 write hole strategy's distance
        /// </summary>
        /// <param name="view">write hole strategy needs to be comapared</param>
        /// <returns>the distance between current write hole and another</returns>
        public int Distance(RaidWriteHoleViewModel view)
        {
            int distance = 0;
            if (view != null)
            {
                // Subtracts the underlying enum values, so the distance depends on how the members
                // are numbered. For example, values 2 and 0 give 2 in either order.
                distance = this.mRaidWriteHole - view.mRaidWriteHole;
            }

            // Returns the absolute value, so the distance is symmetric. A null view gives the
            // current mode's own numeric value.
            if (distance <= 0)
            {
                return -distance;
            }
            else
            {
                return distance;
            }
        }

        /// <summary>
        /// RaidWriteHoleDomain explicit, used in Raid volume creation method
        /// </summary>
        /// <param name="view">RaidWriteHoleViewModel</param>
        /// <returns>RaidWriteHoleDomain mode</returns>
        public static explicit operator RaidWriteHoleDomain(RaidWriteHoleViewModel view)
        {
            if (view == null)
            {
                // A null view converts to Journaling, so volume creation gets that mode when
                // nothing is selected.
                return RaidWriteHoleDomain.Journaling;
            }

            return view.mRaidWriteHole;
        }

        /// <summary>
        /// Check if w.h. is equal to another
        /// </summary>
        /// <param name="obj">check obj</param>
        /// <returns>true is euqal, then return true, otherwise return false</returns>
        public override bool Equals(object obj)
        {
            RaidWriteHoleViewModel rhs = obj as RaidWriteHoleViewModel;
            // Equality depends only on the mode, not the localized Name, which keeps it consistent
            // with GetHashCode.
            return rhs != null && this.mRaidWriteHole.Equals(rhs.mRaidWriteHole);
        }

        /// <summary>
        /// Returns A hash code
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            return this.mRaidWriteHole.GetHashCode();
        }

        /// <summary>
        /// Write Hole Mode name
        /// </summary>
        /// <returns>Write hole mode name is returned</returns>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
