/*
 * Presents one RAID type for display as a short name, a long name and a tooltip, each chosen by
 * switching on its RAID level. UpdateRaidLevelProperty writes a changed field into the data and
 * re-raises all three texts when the level changes. An explicit cast returns the underlying level,
 * and the static EstimateVolumeSize computes a capacity estimate from level, disk count and
 * smallest disk size.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using IAStorViewModel.DialogViewModels;
using IAStorViewModel.Enums;
using IAStorViewModel.L10N;
using static IAStorViewModel.L10N.IAStorViewModel;
using StorageCommon;

namespace IAStorViewModel.DataViewModels
{
    public class RaidLevelViewModel : BaseDataViewModel
    {
        #region Properties

        /// <summary>
        /// Supplies the level and supported flag that every display property reads.
        /// </summary>
        public PSI.RaidTypeData RaidTypeData { get; private set; }

        public string Name
        {
            get
            {
                // An unsupported type always shows UH_1_0_41, whatever its level.
                if (!RaidTypeData.IsSupported)
                {
                    return UH_1_0_41;
                }
                switch (RaidTypeData.RaidLevel)
                {
                    case RaidLevelDomain.Raid0:
                    // Reset shares the RAID 0 text, and RaidTBT shares the Raid1E text.
                    case RaidLevelDomain.Reset:
                        return UH_1_0_1;
                    case RaidLevelDomain.Raid1:
                        return UH_1_0_2;
                    case RaidLevelDomain.Raid5:
                        return UH_1_0_3;
                    case RaidLevelDomain.Raid10:
                        return UH_1_0_4;
                    case RaidLevelDomain.Raid1E:
                        return UH_1_0_5;
                    case RaidLevelDomain.RaidTBT:
                        return UH_1_0_5;
                    case RaidLevelDomain.Raid1Intel:
                        return UH_1_0_96;
                    default:
                        return UH_1_0_41;
                }
            }
        }

        public string LongName
        {
            get
            {
                // Unlike Name, this ignores IsSupported. RaidTBT shares the Raid1E long name.
                switch (RaidTypeData.RaidLevel)
                {
                    case RaidLevelDomain.Raid0:
                        return UH_1_0_6;
                    case RaidLevelDomain.Raid1:
                        return UH_1_0_7;
                    case RaidLevelDomain.Raid5:
                        return UH_1_0_8;
                    case RaidLevelDomain.Raid10:
                        return UH_1_0_9;
                    case RaidLevelDomain.Raid1E:
                        return UH_1_0_10;
                    case RaidLevelDomain.Raid1Intel:
                        return UH_1_0_97;
                    case RaidLevelDomain.RaidTBT:
                        return UH_1_0_10;
                    default:
                        return UH_1_0_41;
                }
            }
        }

        public virtual string ToolTip
        {
            get
            {
                switch (RaidTypeData.RaidLevel)
                {
                    case RaidLevelDomain.Raid1E:
                        return UH_1_0_100;
                    case RaidLevelDomain.Raid0:
                        return UH_1_0_101;
                    case RaidLevelDomain.Raid1:
                        return UH_1_0_102;
                    case RaidLevelDomain.Raid5:
                        return UH_1_0_103;
                    case RaidLevelDomain.Raid10:
                        return UH_1_0_104;
                    case RaidLevelDomain.Raid1Intel:
                        return UH_1_0_98;
                    case RaidLevelDomain.RaidTBT:
                        return UH_1_0_105;
                    default:
                        return UH_1_0_41;
                }
            }
        }
        #endregion

        #region Functions

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The numeric RAID level becomes the base identifier.
        /// </summary>
        public RaidLevelViewModel(PSI.RaidTypeData raidLevel) :
            base((uint)raidLevel.NumericLevel)
        {
            RaidTypeData = raidLevel;
        }

        /// <summary>
        /// Builds a new view model over the other's RaidTypeData.
        /// </summary>
        public RaidLevelViewModel(RaidLevelViewModel raidLevel) :
            this(raidLevel.RaidTypeData)
        {
        }

        public void UpdateRaidLevelProperty(string propertyName, object propertyValue)
        {
            if (propertyName == null)
            {
                return;
            }

            if (propertyValue != null)
            {
                UpdateModelProperty(RaidTypeData, propertyName, propertyValue);
            }

            // The three texts all depend on RaidLevel, so they are raised together; other property
            // names raise nothing.
            if (propertyName == "RaidLevel")
            {
                OnPropertyChanged("Name");
                OnPropertyChanged("LongName");
                OnPropertyChanged("ToolTip");
            }
        }

        /// <summary>
        /// A null view model or null data maps to Unknown instead of throwing.
        /// </summary>
        public static explicit operator RaidLevelDomain(RaidLevelViewModel table)
        {
            if (table == null || table.RaidTypeData == null)
            {
                return RaidLevelDomain.Unknown;
            }

            return table.RaidTypeData.RaidLevel;
        }

        #endregion

        #region Static Functions
        /// <summary>
        /// Returns 0 for a disk count of zero or an unlisted level. Example with a smallest disk of
        /// 1000 bytes and 4 disks: RAID 0 gives 4000, mirrors 1000, RAID 5 3000 and RAID 10 2000.
        /// </summary>
        public static ulong EstimateVolumeSize(RaidLevelDomain raidLevel, uint diskCount, ulong minSizeBytes)
        {
            ulong estimatedResult = 0;

            if (diskCount > 0)
            {
                switch (raidLevel)
                {
                    case RaidLevelDomain.Raid0:
                        estimatedResult = minSizeBytes * diskCount;
                        break;
                    case RaidLevelDomain.Raid1:
                    case RaidLevelDomain.Raid1E:
                    case RaidLevelDomain.OneE:
                        // Mirrors (and a recovery volume, which keeps one copy of the master disk)
                        // expose one member's capacity however many disks are used.
                        estimatedResult = minSizeBytes;
                        break;
                    case RaidLevelDomain.Raid5:
                        // One disk's worth of space goes to parity; a single disk gives 0.
                        estimatedResult = minSizeBytes * (diskCount - 1);
                        break;
                    case RaidLevelDomain.Raid10:
                        // Integer division halves the total, so 3 disks of 1000 give 1500.
                        estimatedResult = (minSizeBytes * diskCount) / 2;
                        break;
                }
            }

            return estimatedResult;
        }
        #endregion
    }
}
