namespace IAStorViewModel.ChangeVolumeType
{
    using System.Globalization;
    using IAStorViewModel.ControlViewModels;
    using IAStorViewModel.DataViewModels;

    /// <summary>
    /// A RAID type offered as a radio-button option; choosing it writes the level's RaidTypeData
    /// to the parent's property.
    /// </summary>
    public class UIRaidType : RadioButtonView
    {
        /// <summary>
        /// Creates a RAID type option.
        /// </summary>
        /// <param name="parent">Object whose property receives the selection</param>
        /// <param name="property">Name of the property of the parent that receives the RaidTypeData</param>
        /// <param name="raid">The RAID level offered</param>
        public UIRaidType(object parent, string property, RaidLevelViewModel raid)
            : base(parent, property, raid != null ? raid.RaidTypeData : null)
        {
            RaidLevel = raid;
            if (raid != null)
            {
                Display = raid.LongName;
                ToolTip = raid.ToolTip;
                AutomationName = string.Format(CultureInfo.InvariantCulture, "RadioButton_{0}", raid.RaidTypeData.RaidLevel);
                GroupName = "RaidLevelGroup";
            }
        }

        /// <summary>
        /// Gets the RAID level this option stands for.
        /// </summary>
        public RaidLevelViewModel RaidLevel
        {
            get;
            private set;
        }
    }
}
