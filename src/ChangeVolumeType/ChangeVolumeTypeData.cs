namespace IAStorViewModel.ChangeVolumeType
{
    /// <summary>
    /// Helpers shared by the dialogs that choose a RAID type for a volume.
    /// </summary>
    public static class ChangeVolumeTypeData
    {
        /// <summary>
        /// Orders RAID type options by their numeric RAID level (0, 1, 5, 10, ...); options
        /// without a level sort last.
        /// </summary>
        /// <param name="a">First RAID type option</param>
        /// <param name="b">Second RAID type option</param>
        /// <returns>Negative if a comes first, positive if b comes first, 0 if equal</returns>
        public static int SortRaidLevels(UIRaidType a, UIRaidType b)
        {
            bool aHasLevel = a != null && a.RaidLevel != null && a.RaidLevel.RaidTypeData != null;
            bool bHasLevel = b != null && b.RaidLevel != null && b.RaidLevel.RaidTypeData != null;

            if (!aHasLevel || !bHasLevel)
            {
                if (aHasLevel == bHasLevel)
                {
                    return 0;
                }

                return aHasLevel ? -1 : 1;
            }

            int result = a.RaidLevel.RaidTypeData.NumericLevel.CompareTo(b.RaidLevel.RaidTypeData.NumericLevel);
            if (result == 0)
            {
                result = a.RaidLevel.RaidTypeData.RaidLevel.CompareTo(b.RaidLevel.RaidTypeData.RaidLevel);
            }

            return result;
        }
    }
}
