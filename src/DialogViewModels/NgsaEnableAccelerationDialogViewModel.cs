namespace IAStorViewModel.DialogViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using IAStorViewModel.DataViewModels;

    /// <summary>
    /// Dialog that picks the accelerating (fast) device and the data drive (slow disk) to join
    /// when acceleration is enabled. The caller enables acceleration when DialogResult is Yes.
    /// </summary>
    public class NgsaEnableAccelerationDialogViewModel : BaseDialogViewModel
    {
        #region Fields
        private RelayCommand mEnableCommand;
        private RelayCommand mCancelCommand;
        private DiskViewModel mSelectedAcceleratingDevice;
        private DiskViewModel mSelectedDataDriveDevice;
        private List<DiskViewModel> mDataDriveDevices = new List<DiskViewModel>();
        #endregion

        #region Constructor

        public NgsaEnableAccelerationDialogViewModel(NgsaViewModel ngsa)
        {
            HelpLink = "Accelerate";
            NgsaVM = ngsa;
            DialogResult = DialogResult.None;

            // Only disks of a valid pair can accelerate; a pair whose disk is missing gives null.
            AcceleratingDevices = ngsa == null
                ? new List<DiskViewModel>()
                : ngsa.NgsaValidFastDisks.Where(disk => disk != null).ToList();

            SelectedAcceleratingDevice = AcceleratingDevices.FirstOrDefault();
        }
        #endregion

        #region Properties

        public NgsaViewModel NgsaVM
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets how the dialog was closed: Yes when the user chose to enable acceleration.
        /// </summary>
        public DialogResult DialogResult
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the devices that can accelerate a data drive.
        /// </summary>
        public List<DiskViewModel> AcceleratingDevices
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the data drives that the selected accelerating device can be paired with.
        /// </summary>
        public List<DiskViewModel> DataDriveDevices
        {
            get { return mDataDriveDevices; }
        }

        /// <summary>
        /// Gets or sets the chosen accelerating device; choosing one offers its data drives and
        /// selects the first of them.
        /// </summary>
        public DiskViewModel SelectedAcceleratingDevice
        {
            get
            {
                return mSelectedAcceleratingDevice;
            }
            set
            {
                mSelectedAcceleratingDevice = value;
                mDataDriveDevices = (value == null || NgsaVM == null)
                    ? new List<DiskViewModel>()
                    : NgsaVM.NgsaGetDiskPairCandidates(value.DiskModel.DeviceID, NgsaViewModel.DiskPairType.FastDisk)
                        .Where(disk => disk != null).ToList();
                OnPropertyChanged("SelectedAcceleratingDevice");
                OnPropertyChanged("DataDriveDevices");
                SelectedDataDriveDevice = mDataDriveDevices.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets or sets the chosen data drive.
        /// </summary>
        public DiskViewModel SelectedDataDriveDevice
        {
            get
            {
                return mSelectedDataDriveDevice;
            }
            set
            {
                mSelectedDataDriveDevice = value;
                OnPropertyChanged("SelectedDataDriveDevice");
            }
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Gets the command that confirms enabling acceleration with the chosen devices.
        /// </summary>
        public RelayCommand EnableCommand
        {
            get
            {
                if (mEnableCommand == null)
                {
                    mEnableCommand = new RelayCommand(Enable, CanEnable);
                }
                return mEnableCommand;
            }
        }

        /// <summary>
        /// Gets the command that closes the dialog without enabling acceleration.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                if (mCancelCommand == null)
                {
                    mCancelCommand = new RelayCommand(Cancel);
                }
                return mCancelCommand;
            }
        }

        public void Enable(object parameter)
        {
            DialogResult = DialogResult.Yes;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Both devices must be chosen, by an administrator.
        /// </summary>
        public virtual bool CanEnable(object parameter)
        {
            return Helper.AdminUser && SelectedAcceleratingDevice != null && SelectedDataDriveDevice != null;
        }

        public void Cancel(object parameter)
        {
            DialogResult = DialogResult.No;
            // Passing false means no page change
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
