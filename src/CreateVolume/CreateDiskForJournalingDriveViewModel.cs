namespace IAStorViewModel.CreateVolume
{
    using IAStorViewModel.ControlViewModels;
    using IAStorViewModel.DataViewModels;
    using PSI;
    using StorageCommon;

    /// <summary>
    /// A ViewModel object used for displaying non-root disks in a Create Volume Dialog.
    /// </summary>.
    public class CreateDiskForJournalingDriveViewModel : CheckBoxView<DiskViewModel>
    {
        #region Constructor

        /// <summary>
        /// Holds only the explicit enable flag; the Enabled getter also requires a disk that is
        /// present and Available.
        /// </summary>
        private bool mEnabled;

        /// <summary>
        /// Constructor of the CreateDiskViewModel object for non-root disk
        /// </summary>
        /// <param name="parent">CreateVolViewModel object instances of the current dialog</param>
        /// <param name="disk">DiskViewModel object contained by the current object</param>
        /// <param name="handler">CheckBoxView value of this current check box state in the dialog</param>
        public CreateDiskForJournalingDriveViewModel(CreateVolumeViewModel parent, DiskViewModel disk, CheckBoxView<DiskViewModel>.CheckHandler handler)
            : base(disk, handler)
        {
            this.Parent = parent;

            // not root disk candidate
            mEnabled = true;
        }

        /// <summary>
        /// Copy constructor of the CreateDiskViewModel object.
        /// </summary>
        /// <param name="view">CreateDiskViewModel object instances which will be copied</param>
        public CreateDiskForJournalingDriveViewModel(CreateDiskForJournalingDriveViewModel view)
            : this(view.Parent, view.AssociatedObject, null)
        {
            // do nothing.
        }

        #endregion

        #region Properties..

        /// <summary>
        /// Gets or sets a value indicating whether the DiskViewModel object is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // A disk is enabled if it is available and has not been disabled explicitly.
                if ((this.AssociatedObject != null) && (this.AssociatedObject.DiskModel.State == DiskStateDomain.Normal) && mEnabled)
                {
                    return true;
                }

                return false;
            }

            // if customize enable property
            set
            {
                // Notifies only on an actual change to the flag. A disk-state change by itself
                // raises no "Enabled" notification here.
                if (mEnabled != value)
                {
                    mEnabled = value;
                    this.OnPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// Gets the non-root name of the disk
        /// </summary>
        public virtual string Name
        {
            get
            {
                // No null check here, unlike the other properties, so Name and ToString need an
                // associated disk.
                return this.AssociatedObject.FullLongNameGB;
            }
        }

        /// <summary>
        /// Gets or sets tool tip of the diskviewmodels.
        /// </summary>
        public override string ToolTip
        {
            get
            {
                // Always empty, so these entries never show a tool tip; the setter ignores any
                // value.
                return string.Empty;
            }

            set
            {
                // the tool tip can't be changed
            }
        }

        /// <summary>
        /// Gets the automation name of the non-root or root disk.
        /// </summary>
        public override string AutomationName
        {
            get
            {
                if (this.AssociatedObject != null)
                {
                    // The prefix keeps automation IDs distinct from those of other controls that
                    // wrap the same disk.
                    return "DiskView_" + this.AssociatedObject.AutomationName;
                }
                else
                {
                    // Gives a stable automation ID even when no disk is attached.
                    return "DiskView_" + "UnknownLocation";
                }
            }
        }

        /// <summary>
        /// Gets the disk data model;
        /// </summary>
        public DiskData DiskModel
        {
            get
            {
                if (this.AssociatedObject != null)
                {
                    return this.AssociatedObject.DiskModel;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the end device data model.
        /// </summary>
        public EndDeviceData EndDeviceModel
        {
            get
            {
                if (this.AssociatedObject != null)
                {
                    return this.AssociatedObject.EndDeviceModel;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the port which the current disk was attached to.
        /// </summary>
        public PortViewModel Port
        {
            get
            {
                if (this.AssociatedObject != null)
                {
                    return this.AssociatedObject.Port;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the usage display
        /// </summary>
        public string UsageDisplay
        {
            get
            {
                if (this.AssociatedObject != null)
                {
                    return this.AssociatedObject.UsageDisplay;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the display size of the current disk.
        /// </summary>
        public string DisplaySize
        {
            get
            {
                if (this.AssociatedObject != null)
                {
                    return this.AssociatedObject.DisplaySizeGB;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Status Display
        /// </summary>
        public string StatusDisplay
        {
            get
            {
                if (this.AssociatedObject != null)
                {
                    return this.AssociatedObject.StatusDisplay;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the physical location display.
        /// </summary>
        public string PhysicalLocationDisplay
        {
            get
            {
                if (this.AssociatedObject != null)
                {
                    return this.AssociatedObject.PhysicalLocationDisplay;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the parent CreateVolViewModel object instances contained by the current DiskViewModel object.
        /// </summary>
        protected CreateVolumeViewModel Parent { get; private set; }

        #endregion

        /// <summary>
        /// Used when we need a string to represent the name of the disk
        /// </summary>
        /// <returns>String containing the name of the disk</returns>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
