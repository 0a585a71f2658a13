using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using IAStorViewModel.ChangeVolumeType;
using IAStorViewModel.ControlViewModels;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.DialogViewModels;
using PSI;
using StorageCommon;

namespace IAStorViewModel.CreateVolume
{
    /// <summary>
    /// The create volume wizard's data: the choices on offer (RAID types, existing arrays, disks,
    /// recovery disks and update modes, write-hole modes), the user's selection, the proposed
    /// array and volume that follow from it, and the creation itself.
    /// </summary>
    public class CreateVolumeViewModel : BaseViewModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Help topic of the confirmation dialog.
        /// </summary>
        private const string ConfirmHelpTopic = "CreateCompleteProcess";

        private RaidTypeData mSelectedRaidType;
        private ArrayViewModel mSelectedArray;
        private DiskViewModel mSourceDisk;
        private DiskViewModel mMasterDisk;
        private DiskViewModel mRecoveryDisk;
        private UpdateMode mSelectedUpdateMode;
        private RaidWriteHoleViewModel mSelectedWriteHoleMode;
        private string mVolumeName;
        private StripSizeDomain mStripSize;
        private double mSizePercentage;
        private bool mUserConfirmedCreate;
        private RelayCommand mConfirmCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes a snapshot of the storage system and lays out the choices for a new volume on the
        /// first controller that can create one.
        /// </summary>
        public CreateVolumeViewModel()
        {
            RaidTypes = new List<UIRaidType>();
            AvailableArrays = new List<AvailableArrayViewModel>();
            Disks = new List<CreateDiskForJournalingDriveViewModel>();
            SourceDisks = new ObservableCollection<CreateFromExistingSourceViewModel>();
            MasterDisks = new List<RrtMasterDiskViewModel>();
            RecoveryDisks = new List<RrtRecoveryDiskViewModel>();
            UpdateModes = new List<RrtUpdateModeViewModel>();
            WriteHoleModes = new List<RaidWriteHoleViewModel>();
            mSizePercentage = 100;
            mSelectedUpdateMode = UpdateMode.Continuous;

            SystemDataSnapshot = PSIClient.PsiClient.SDMSnapshot();
            if (SystemDataSnapshot == null)
            {
                return;
            }

            mVolumeName = ViewModelUtilities.NextAvailableVolumeName(SystemDataSnapshot);
            VolumeNameView = new ValidatedTextView(this, "VolumeName", ValidateVolumeName);

            if (SystemDataViewModel != null)
            {
                Controller = SystemDataViewModel.Controllers.FirstOrDefault(c => c.CanCreateVolume(false));
            }

            if (Controller == null)
            {
                return;
            }

            // As ControllerViewModel.CanCreateVolume counts them: hard disks and SSDs.
            List<DiskData> availableDisks = DataHelper.GetAvailableDisks(SystemDataSnapshot, Controller.ControllerModel)
                .Where(d => d.DiskType == DiskTypeDomain.HardDisk || d.DiskType == DiskTypeDomain.SolidState).ToList();

            // RAID types the controller supports for some available disk.
            foreach (RaidLevelViewModel raidLevel in Controller.RaidLevels)
            {
                RaidTypeData raidType = raidLevel.RaidTypeData;
                if (raidType != null && raidType.IsSupported &&
                    raidType.RaidLevel != RaidLevelDomain.NH && raidType.RaidLevel != RaidLevelDomain.Undefined &&
                    availableDisks.Count(d => DataHelper.DoesControllerSupportRAIDLevel(SystemDataSnapshot, Controller.ControllerModel, raidType, d.DiskType)) >= DataHelper.GetMinimumDisks(raidType.RaidLevel))
                {
                    RaidTypes.Add(new UIRaidType(this, "SelectedRaidType", raidLevel));
                }
            }

            RaidTypes.Sort(ChangeVolumeTypeData.SortRaidLevels);

            // Existing arrays that can take another volume.
            foreach (ArrayViewModel array in Controller.Arrays)
            {
                if (array.CanAddVolume(array) && array.CanAddSupportedVolume() && array.NewVolumeRaidLevelsSupported.Count > 0)
                {
                    AvailableArrays.Add(new AvailableArrayViewModel(this, "SelectedArray", array));
                }
            }

            // Disks free for a new array.
            foreach (DiskViewModel disk in Controller.AllAvailableDisksOnController)
            {
                if (disk.DiskModel != null && availableDisks.Any(d => d.DeviceID == disk.DiskModel.DeviceID))
                {
                    Disks.Add(new CreateDiskForJournalingDriveViewModel(this, disk, OnDiskChecked));
                    MasterDisks.Add(new RrtMasterDiskViewModel(this, "MasterDisk", disk));
                    RecoveryDisks.Add(new RrtRecoveryDiskViewModel(this, "RecoveryDisk", disk));
                }
            }

            Disks.Sort(new SortCreateDiskForJDByPortName());

            foreach (UpdateMode mode in Enum.GetValues(typeof(UpdateMode)))
            {
                UpdateModes.Add(new RrtUpdateModeViewModel(this, "SelectedUpdateMode", mode, mode.ToString(), String.Empty, true));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the snapshot of the storage system the wizard works on; null when none could be
        /// taken or the wizard data is disposed.
        /// </summary>
        public static PsiSystemDataModel SystemDataSnapshot
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the controller the volume is created on; null when no controller can create one.
        /// </summary>
        public ControllerViewModel Controller
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the RAID types on offer for a volume on a new array.
        /// </summary>
        public List<UIRaidType> RaidTypes
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the existing arrays on offer for another volume.
        /// </summary>
        public List<AvailableArrayViewModel> AvailableArrays
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the disks on offer for a new array.
        /// </summary>
        public List<CreateDiskForJournalingDriveViewModel> Disks
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the chosen disks whose data can be kept on the new volume.
        /// </summary>
        public ObservableCollection<CreateFromExistingSourceViewModel> SourceDisks
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the disks on offer as the master disk of a recovery volume.
        /// </summary>
        public List<RrtMasterDiskViewModel> MasterDisks
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the disks on offer as the recovery disk of a recovery volume.
        /// </summary>
        public List<RrtRecoveryDiskViewModel> RecoveryDisks
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the update modes on offer for a recovery volume.
        /// </summary>
        public List<RrtUpdateModeViewModel> UpdateModes
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the write-hole modes on offer; empty unless the RAID type has parity.
        /// </summary>
        public List<RaidWriteHoleViewModel> WriteHoleModes
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the RAID type of a volume on a new array; choosing one drops the chosen
        /// existing array.
        /// </summary>
        public RaidTypeData SelectedRaidType
        {
            get
            {
                return mSelectedRaidType;
            }
            set
            {
                mSelectedRaidType = value;
                if (value != null)
                {
                    mSelectedArray = null;
                }

                UpdateWriteHoleModes();
                UpdateDiskOptions();
                UpdateProposal();
                OnPropertyChanged("SelectedRaidType");
                OnPropertyChanged("SelectedArray");
                OnPropertyChanged("IsRecoveryVolume");
            }
        }

        /// <summary>
        /// Gets or sets the existing array that gets the volume; choosing one drops the chosen RAID
        /// type.
        /// </summary>
        public ArrayViewModel SelectedArray
        {
            get
            {
                return mSelectedArray;
            }
            set
            {
                mSelectedArray = value;
                if (value != null)
                {
                    mSelectedRaidType = null;
                }

                UpdateWriteHoleModes();
                UpdateDiskOptions();
                UpdateProposal();
                OnPropertyChanged("SelectedArray");
                OnPropertyChanged("SelectedRaidType");
                OnPropertyChanged("IsRecoveryVolume");
            }
        }

        /// <summary>
        /// Gets the RAID type of the new volume: the chosen one, or for an existing array the first
        /// type a new volume there can have.
        /// </summary>
        public RaidTypeData RaidType
        {
            get
            {
                if (mSelectedArray != null)
                {
                    RaidLevelViewModel level = mSelectedArray.NewVolumeRaidLevelsSupported.FirstOrDefault();
                    return level == null ? null : level.RaidTypeData;
                }

                return mSelectedRaidType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the new volume is a recovery volume (master and recovery
        /// disk instead of member disks).
        /// </summary>
        public bool IsRecoveryVolume
        {
            get { return mSelectedArray == null && mSelectedRaidType != null && mSelectedRaidType.RaidLevel == RaidLevelDomain.OneE; }
        }

        /// <summary>
        /// Gets or sets the chosen disk whose data is kept on the new volume; null keeps none.
        /// </summary>
        public DiskViewModel SourceDisk
        {
            get
            {
                return mSourceDisk;
            }
            set
            {
                mSourceDisk = value;
                UpdateProposal();
                OnPropertyChanged("SourceDisk");
            }
        }

        /// <summary>
        /// Gets or sets the master disk of a recovery volume.
        /// </summary>
        public DiskViewModel MasterDisk
        {
            get
            {
                return mMasterDisk;
            }
            set
            {
                mMasterDisk = value;
                // One disk can't play both parts.
                if (value != null && value == mRecoveryDisk)
                {
                    mRecoveryDisk = null;
                    OnPropertyChanged("RecoveryDisk");
                }

                UpdateProposal();
                OnPropertyChanged("MasterDisk");
            }
        }

        /// <summary>
        /// Gets or sets the recovery disk of a recovery volume.
        /// </summary>
        public DiskViewModel RecoveryDisk
        {
            get
            {
                return mRecoveryDisk;
            }
            set
            {
                mRecoveryDisk = value;
                if (value != null && value == mMasterDisk)
                {
                    mMasterDisk = null;
                    OnPropertyChanged("MasterDisk");
                }

                UpdateProposal();
                OnPropertyChanged("RecoveryDisk");
            }
        }

        /// <summary>
        /// Gets or sets the update mode of a recovery volume.
        /// </summary>
        public UpdateMode SelectedUpdateMode
        {
            get
            {
                return mSelectedUpdateMode;
            }
            set
            {
                mSelectedUpdateMode = value;
                OnPropertyChanged("SelectedUpdateMode");
            }
        }

        /// <summary>
        /// Gets or sets the write-hole mode of the new volume.
        /// </summary>
        public RaidWriteHoleViewModel SelectedWriteHoleMode
        {
            get
            {
                return mSelectedWriteHoleMode;
            }
            set
            {
                mSelectedWriteHoleMode = value;
                OnPropertyChanged("SelectedWriteHoleMode");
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
                UserConfirmedCreate = false;
                OnPropertyChanged("VolumeName");
                OnPropertyChanged("CanConfirm");
            }
        }

        /// <summary>
        /// Gets the model used for the volume name text box.
        /// </summary>
        public ValidatedTextView VolumeNameView
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the strip size of the new volume; set to the controller's default whenever
        /// the proposal changes.
        /// </summary>
        public StripSizeDomain StripSize
        {
            get
            {
                return mStripSize;
            }
            set
            {
                mStripSize = value;
                OnPropertyChanged("StripSize");
            }
        }

        /// <summary>
        /// Gets or sets the share of the largest possible volume size to use, in percent; held
        /// between MinPercentage and MaxPercentage.
        /// </summary>
        public double SizePercentage
        {
            get
            {
                return mSizePercentage;
            }
            set
            {
                mSizePercentage = Math.Min(Math.Max(value, MinPercentage), MaxPercentage);
                OnPropertyChanged("SizePercentage");
                OnPropertyChanged("VolumeSize");
            }
        }

        /// <summary>
        /// Gets the usable size of the new volume at the chosen percentage, in bytes.
        /// </summary>
        public ulong VolumeSize
        {
            get { return ProposedVolume == null ? 0 : (ulong)(ProposedVolume.Size * (mSizePercentage / 100)); }
        }

        /// <summary>
        /// Gets the smallest size percentage allowed: a volume that keeps a source disk's data must
        /// be at least as large as that disk.
        /// </summary>
        public int MinPercentage
        {
            get
            {
                if (ProposedVolume == null || ProposedVolume.Size == 0)
                {
                    return 0;
                }

                if (!VolumeHasSourceDisk())
                {
                    return 1;
                }

                ulong sourceSize = mSourceDisk.DiskModel.TotalSize;
                int percentage = (int)Math.Ceiling(100.0 * sourceSize / ProposedVolume.Size);
                return Math.Min(Math.Max(percentage, 1), MaxPercentage);
            }
        }

        /// <summary>
        /// Gets the largest size percentage allowed; 0 without a proposed volume.
        /// </summary>
        public int MaxPercentage
        {
            get { return (ProposedVolume == null || ProposedVolume.Size == 0) ? 0 : 100; }
        }

        /// <summary>
        /// Gets the proposed array; null until the choices make one.
        /// </summary>
        public ProposedArrayViewModel ProposedArray
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the proposed volume; null until the choices make one.
        /// </summary>
        public ProposedVolumeViewModel ProposedVolume
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the choices make a volume that can be created: a valid
        /// name, the right number of member disks for the RAID type, room on them, and a volume
        /// large enough for a kept source disk.
        /// </summary>
        public bool CanConfirm
        {
            get
            {
                if (SystemDataSnapshot == null || ProposedArray == null || ProposedVolume == null || ProposedVolume.Size == 0 ||
                    VolumeNameView == null || !VolumeNameView.IsValid || RaidType == null)
                {
                    return false;
                }

                if (mSelectedArray == null)
                {
                    int count = ProposedArray.Disks.Count;
                    if (count < DataHelper.GetMinimumDisks(RaidType.RaidLevel) || count > DataHelper.GetMaximumDisks(RaidType.RaidLevel))
                    {
                        return false;
                    }
                }

                if (IsRecoveryVolume && mRecoveryDisk.DiskModel.TotalSize < mMasterDisk.DiskModel.TotalSize)
                {
                    return false;
                }

                return !VolumeHasSourceDisk() || mSourceDisk.DiskModel.TotalSize <= ProposedVolume.Size;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user confirmed the creation; any change of
        /// the proposal takes the confirmation back.
        /// </summary>
        public bool UserConfirmedCreate
        {
            get
            {
                return mUserConfirmedCreate;
            }
            set
            {
                if (mUserConfirmedCreate != value)
                {
                    mUserConfirmedCreate = value;
                    OnPropertyChanged("UserConfirmedCreate");
                }
            }
        }

        /// <summary>
        /// Gets the result of the last CreateVolume call.
        /// </summary>
        public CreateVolumeResult Result
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command of the wizard's confirm step: it shows the confirmation dialog.
        /// </summary>
        public RelayCommand ConfirmCommand
        {
            get
            {
                if (mConfirmCommand == null)
                {
                    mConfirmCommand = new RelayCommand(this.Confirm, this.CanConfirmCreate);
                }
                return mConfirmCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets a value indicating whether the new volume keeps the data of one of its disks.
        /// </summary>
        public bool VolumeHasSourceDisk()
        {
            return mSourceDisk != null && mSourceDisk.DiskModel != null && ProposedArray != null && ProposedArray.Disks.Contains(mSourceDisk);
        }

        /// <summary>
        /// Shows the confirmation dialog; the creation stays confirmed only if the user accepts it.
        /// </summary>
        /// <param name="parameter">optional command parameter from framework</param>
        public void Confirm(object parameter)
        {
            CreateVolumeConfirmDialogViewModel dialog = new CreateVolumeConfirmDialogViewModel(ConfirmHelpTopic, this);
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.CreateVolumeConfirm");
            UserConfirmedCreate = (dialog.Result == System.Windows.Forms.DialogResult.Yes);
        }

        /// <summary>
        /// The confirmation dialog can be shown once the choices make a volume.
        /// </summary>
        /// <param name="parameter">command parameter from framework</param>
        public bool CanConfirmCreate(object parameter)
        {
            return CanConfirm;
        }

        /// <summary>
        /// Creates the proposed volume through the storage service and records the outcome in
        /// Result.
        /// </summary>
        /// <returns>true if the volume was created</returns>
        public bool CreateVolume()
        {
            PsiAction action = CreateAction();
            if (action == null)
            {
                Result = CreateVolumeResult.ErrorGeneral;
                return false;
            }

            bool actionResult = StorageActionHelper.ActionHelper.ApplySynchronousAction(action);
            Result = CreateVolumeResultExtensions.Parse(actionResult, action);
            return Result == CreateVolumeResult.Success;
        }

        /// <summary>
        /// The action that creates the proposed volume; null without a proposal.
        /// </summary>
        internal PsiAction CreateAction()
        {
            RaidTypeData raidType = RaidType;
            if (ProposedArray == null || ProposedVolume == null || raidType == null)
            {
                return null;
            }

            VolumeData newVolume = new VolumeData();
            newVolume.Volume = mVolumeName;
            newVolume.StripSize = mStripSize;
            newVolume.Size = VolumeSize;

            if (mSelectedArray != null)
            {
                VolumeCreateFromArrayAction arrayAction = VolumeCreateFromArrayAction.Create();
                newVolume.Array = mSelectedArray.ArrayModel.Array;
                arrayAction.Array = mSelectedArray.ArrayModel;
                arrayAction.NewVolume = newVolume;
                arrayAction.RaidLevel = raidType.RaidLevel;
                return arrayAction;
            }

            VolumeCreateFromDisksAction action = VolumeCreateFromDisksAction.Create();
            action.Disks = ProposedArray.Disks.Select(d => d.DiskModel).ToList();
            action.RaidLevel = raidType.RaidLevel;
            action.NewVolume = newVolume;
            action.MasterDisk = IsRecoveryVolume ? mMasterDisk.DiskModel : null;
            action.SourceDisk = VolumeHasSourceDisk() ? mSourceDisk.DiskModel : null;
            action.UpdateMode = (mSelectedUpdateMode == UpdateMode.Continuous) ? IrrtSyncDomain.Continuous : IrrtSyncDomain.OnRequest;
            if (WriteHoleModes.Count > 0)
            {
                action.WriteHoleMode = (RaidWriteHoleDomain)mSelectedWriteHoleMode;
            }

            return action;
        }

        /// <summary>
        /// Hands the proposed array's disks and volumes back to the other pages and drops the
        /// snapshot.
        /// </summary>
        public void Dispose()
        {
            DetachProposal();
            ProposedArray = null;
            ProposedVolume = null;
            SystemDataSnapshot = null;
        }

        /// <summary>
        /// Checks the volume name with the rules for volume names.
        /// </summary>
        private void ValidateVolumeName(string value, ValidateResult result)
        {
            string error = VolumeViewModel.ValidateVolumeName(value, null);
            if (!string.IsNullOrEmpty(error))
            {
                result.SetError(error);
            }
        }

        /// <summary>
        /// A disk was checked or unchecked: the proposal follows.
        /// </summary>
        private void OnDiskChecked(CheckBoxView<DiskViewModel> view, bool isChecked)
        {
            if (!isChecked && view.AssociatedObject == mSourceDisk)
            {
                mSourceDisk = null;
                OnPropertyChanged("SourceDisk");
            }

            UpdateProposal();
        }

        /// <summary>
        /// Offers the disks that the controller supports for the chosen RAID type.
        /// </summary>
        private void UpdateDiskOptions()
        {
            RaidTypeData raidType = mSelectedRaidType;
            foreach (CreateDiskForJournalingDriveViewModel disk in Disks)
            {
                disk.Enabled = raidType == null ||
                    DataHelper.DoesControllerSupportRAIDLevel(SystemDataSnapshot, Controller.ControllerModel, raidType, disk.DiskModel.DiskType);
                if (!disk.Enabled)
                {
                    disk.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Offers the write-hole modes for a RAID type with parity, keeping the chosen mode.
        /// </summary>
        private void UpdateWriteHoleModes()
        {
            RaidTypeData raidType = RaidType;
            WriteHoleModes = new List<RaidWriteHoleViewModel>();
            if (raidType != null && raidType.RaidLevel == RaidLevelDomain.Raid5)
            {
                WriteHoleModes.Add(new RaidWriteHoleViewModel(RaidWriteHoleDomain.Off));
                WriteHoleModes.Add(new RaidWriteHoleViewModel(RaidWriteHoleDomain.Auto));
                WriteHoleModes.Add(new RaidWriteHoleViewModel(RaidWriteHoleDomain.Journaling));
                if (mSelectedWriteHoleMode == null || !WriteHoleModes.Contains(mSelectedWriteHoleMode))
                {
                    mSelectedWriteHoleMode = WriteHoleModes[0];
                }
            }
            else
            {
                mSelectedWriteHoleMode = null;
            }

            OnPropertyChanged("WriteHoleModes");
            OnPropertyChanged("SelectedWriteHoleMode");
        }

        /// <summary>
        /// Hands the current proposal's disks and volumes back to the other pages.
        /// </summary>
        private void DetachProposal()
        {
            if (ProposedArray != null)
            {
                ProposedArray.DetachVolume();
            }
        }

        /// <summary>
        /// Builds the proposed array and volume from the current choices, with the controller's
        /// default strip size and the full size.
        /// </summary>
        private void UpdateProposal()
        {
            DetachProposal();
            ProposedArray = null;
            ProposedVolume = null;

            RaidTypeData raidType = RaidType;
            if (SystemDataSnapshot != null && raidType != null)
            {
                VolumeData volumeData = new VolumeData();
                volumeData.Volume = mVolumeName;

                if (mSelectedArray != null)
                {
                    // The snapshot's copy of the array takes the proposed volume's footprint, so
                    // the live model is left alone.
                    ArrayData arrayData = SystemDataSnapshot.ArrayCollection.FirstOrDefault(a => a.Array == mSelectedArray.ArrayModel.Array);
                    if (arrayData != null)
                    {
                        volumeData.Array = arrayData.Array;
                        ProposedVolume = new ProposedVolumeViewModel(volumeData, raidType.RaidLevel);
                        ProposedArray = new ProposedMatrixArrayViewModel(arrayData, ProposedVolume);
                    }
                }
                else
                {
                    ProposedVolume = new ProposedVolumeViewModel(volumeData, raidType.RaidLevel);
                    ProposedArray = new ProposedArrayViewModel(new ArrayData(), ProposedVolume);
                    foreach (DiskViewModel disk in ChosenDisks())
                    {
                        ProposedArray.AddDisk(disk);
                    }
                }
            }

            // The source disk choice is offered among the chosen disks.
            SourceDisks.Clear();
            if (ProposedArray != null && mSelectedArray == null && !IsRecoveryVolume)
            {
                foreach (DiskViewModel disk in ProposedArray.Disks)
                {
                    SourceDisks.Add(new CreateFromExistingSourceViewModel(this, "SourceDisk", disk, disk.DiskModel != null && disk.DiskModel.HasPartition));
                }
            }

            if (ProposedArray != null && Controller != null)
            {
                List<DiskData> disks = ProposedArray.Disks.Where(d => d.DiskModel != null).Select(d => d.DiskModel).ToList();
                mStripSize = DataHelper.GetDefaultStripSize(SystemDataSnapshot, raidType, Controller.ControllerModel.ControllerType.ToString(),
                    disks.All(d => d.IsSsd), disks.Count);
            }

            mSizePercentage = MaxPercentage;
            UserConfirmedCreate = false;

            OnPropertyChanged("ProposedArray");
            OnPropertyChanged("ProposedVolume");
            OnPropertyChanged("StripSize");
            OnPropertyChanged("MinPercentage");
            OnPropertyChanged("MaxPercentage");
            OnPropertyChanged("SizePercentage");
            OnPropertyChanged("VolumeSize");
            OnPropertyChanged("CanConfirm");
        }

        /// <summary>
        /// Member disks of a new array: master and recovery disk of a recovery volume, else the
        /// checked disks.
        /// </summary>
        private IEnumerable<DiskViewModel> ChosenDisks()
        {
            if (IsRecoveryVolume)
            {
                return new[] { mMasterDisk, mRecoveryDisk }.Where(d => d != null);
            }

            return Disks.Where(d => d.IsChecked && d.Enabled).Select(d => d.AssociatedObject);
        }

        #endregion
    }
}
