namespace IAStorViewModel.DialogViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Forms;
    using IAStorViewModel.DataViewModels;
    using PSI;
    using StorageCommon;

    /// <summary>
    /// Confirmation dialog of the quick create: a RAID 0, RAID 1 or recovery volume made of two
    /// available disks of one controller, with a proposed name.
    /// </summary>
    public class SimpleCreateConfirmViewModel : BaseDialogViewModel
    {
        #region Fields
        /// <summary>
        /// A quick-created volume is made of this many disks.
        /// </summary>
        private const int DiskCount = 2;

        /// <summary>
        /// Command given to the Create button.
        /// </summary>
        private RelayCommand mCreateCommand;

        private string mVolumeName;
        #endregion

        #region Constructor

        /// <summary>
        /// Picks the controller and disks for the quick create of the given RAID type.
        /// </summary>
        /// <param name="helpTopic">The help topic of the dialog</param>
        /// <param name="raidData">The RAID type of the new volume</param>
        public SimpleCreateConfirmViewModel(string helpTopic, RaidTypeData raidData)
        {
            HelpLink = helpTopic;
            RaidType = raidData;
            RaidLevel = new RaidLevelViewModel(raidData);
            // Any way of closing the dialog other than creating counts as a refusal.
            Result = DialogResult.No;
            DiskModels = new List<DiskData>();
            Disks = new ObservableCollection<DiskViewModel>();

            if (SystemData != null)
            {
                SelectDisks();
                mVolumeName = ViewModelUtilities.NextAvailableVolumeName(SystemData);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the RAID type of the new volume.
        /// </summary>
        public RaidTypeData RaidType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the RAID level of the new volume for display.
        /// </summary>
        public RaidLevelViewModel RaidLevel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the controller the volume is created on; null when none can take it.
        /// </summary>
        public ControllerData Controller
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the disks the volume is made of, largest first.
        /// </summary>
        public List<DiskData> DiskModels
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the view models of the disks the volume is made of, for display.
        /// </summary>
        public ObservableCollection<DiskViewModel> Disks
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the master disk of a recovery volume (the smaller of the two, so the recovery disk
        /// can hold all of it); null for other levels.
        /// </summary>
        public DiskData MasterDisk
        {
            get
            {
                if (RaidType != null && RaidType.RaidLevel == RaidLevelDomain.OneE && DiskModels.Count == DiskCount)
                {
                    return DiskModels[DiskCount - 1];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the name of the new volume.
        /// </summary>
        public string VolumeName
        {
            get
            {
                return mVolumeName;
            }
            set
            {
                mVolumeName = value;
                OnPropertyChanged("VolumeName");
                OnPropertyChanged("VolumeNameError");
            }
        }

        /// <summary>
        /// Gets the reason the volume name is rejected; null or empty when it is accepted.
        /// </summary>
        public string VolumeNameError
        {
            get { return VolumeViewModel.ValidateVolumeName(VolumeName, null); }
        }

        /// <summary>
        /// Indicates the results of the dialog selection
        /// </summary>
        public DialogResult Result
        {
            get;
            private set;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Takes the first controller that supports the level, has room for another volume and
        /// has two available disks of one supported type; of those disks the two largest are used.
        /// </summary>
        private void SelectDisks()
        {
            if (RaidType == null)
            {
                return;
            }

            foreach (ControllerData controller in SystemData.ControllerCollection)
            {
                RaidTypeData raidType = DataHelper.GetSupportedRaidType(SystemData, controller, RaidType.RaidLevel);
                if (raidType == null || controller.RemainingRaidVolumeCountAvailable == 0)
                {
                    continue;
                }

                List<DiskData> disks = DataHelper.GetSupportedAvailableDisksByType(SystemData, controller, raidType)
                    .Select(group => group.OrderByDescending(d => d.TotalSize).Take(DiskCount).ToList())
                    .FirstOrDefault(group => group.Count == DiskCount);
                if (disks == null)
                {
                    continue;
                }

                Controller = controller;
                RaidType = raidType;
                DiskModels = disks;
                break;
            }

            if (Controller == null || SystemDataViewModel == null)
            {
                return;
            }

            ControllerViewModel controllerVM = DataViewModelLookups.GetControllerVMFromController(SystemDataViewModel.Controllers, Controller);
            if (controllerVM == null)
            {
                return;
            }

            foreach (DiskData disk in DiskModels)
            {
                DiskViewModel diskVM = null;
                if (DataViewModelLookups.FindDiskVMForDisk(controllerVM.AllAvailableDisksOnController, disk, ref diskVM))
                {
                    Disks.Add(diskVM);
                }
            }
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Gets the command that creates the volume.
        /// </summary>
        public RelayCommand CreateCommand
        {
            get
            {
                if (mCreateCommand == null)
                {
                    mCreateCommand = new RelayCommand(Create, CanCreate);
                }
                return mCreateCommand;
            }
        }

        /// <summary>
        /// Creates the volume from the chosen disks, then shows the status page and closes.
        /// </summary>
        /// <param name="parameter">optional command parameter from framework</param>
        public void Create(object parameter)
        {
            bool isSsd = DiskModels.All(d => d.IsSsd);

            VolumeCreateFromDisksAction action = VolumeCreateFromDisksAction.Create();
            action.Disks = DiskModels;
            action.RaidLevel = RaidType.RaidLevel;
            action.MasterDisk = MasterDisk;
            action.UpdateMode = IrrtSyncDomain.Continuous;
            action.NewVolume = new VolumeData();
            action.NewVolume.Volume = VolumeName;
            action.NewVolume.StripSize = DataHelper.GetDefaultStripSize(SystemData, RaidType, Controller.ControllerType.ToString(), isSsd, DiskModels.Count);

            StorageActionHelper.ActionHelper.ApplyAsynchronousAction(action);

            Result = DialogResult.Yes;
            ChangePage("Status", null);
            RaiseCloseRequest(true);

            //========================================================
            // Update system views using the new configuration
            //========================================================
            OnPropertyChanged("Refresh");
        }

        /// <summary>
        /// An administrator may create once a controller and its disks were found and the name is
        /// accepted.
        /// </summary>
        /// <param name="parameter">optional command parameter from framework</param>
        /// <returns>boolean value indicating whether the command can be performed</returns>
        public virtual bool CanCreate(object parameter)
        {
            return Helper.AdminUser && Controller != null && DiskModels.Count == DiskCount &&
                !string.IsNullOrEmpty(VolumeName) && string.IsNullOrEmpty(VolumeNameError);
        }
        #endregion
    }
}
