using System;
using System.Globalization;

using IAStorViewModel.ControlViewModels;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.L10N;
using PSI;

namespace IAStorViewModel.CreateVolume
{
    /// <summary>
    /// Represents the display model of an existing volume of a volume to be created as a clone of that existing volume.
    /// </summary>
    public class CreateFromExistingSourceViewModel : RadioButtonView
    {
        #region Constructors
        /// <summary>
        /// Instantiates the display data of an existing volume of a volume to be created as a clone of that existing volume.
        /// </summary>
        public CreateFromExistingSourceViewModel(CreateVolumeViewModel parent, string property, DiskViewModel diskVM, bool enabled)
            : base(parent, property, diskVM)
        {
            // Choices sharing this group name behave as one radio-button set, so only one source
            // disk can be chosen at a time.
            this.GroupName = "CreateFromExisting";
            // The caller decides enablement, which lets a disk be listed but not selectable as a
            // copy source.
            this.Enabled = enabled;
            // With a null disk view model, neither Display nor AutomationName is set here and both
            // keep their base values.
            if (diskVM != null)
            {
                // A disk view model without a data model gets the same localized label as an empty
                // array choice, and its automation name is built from that label.
                if (diskVM.DiskModel == null)
                {
                    this.Display = IAStorViewModel.L10N.IAStorViewModel.UH_1_0_22;
                    // The prefix keeps automation names of these choices apart from other
                    // controls; the invariant culture keeps them stable across locales.
                    this.AutomationName = String.Format(CultureInfo.InvariantCulture, "{0}{1}", "CreateFromExisting", this.Display);
                }
                else
                {
                    this.Display = String.Format(CultureInfo.CurrentCulture, IAStorViewModel.L10N.IAStorViewModel.UH_1_0_20, diskVM.Name);
                    // The disk's own automation name is reused after the prefix, so each choice
                    // stays as unique as the disk names are.
                    this.AutomationName = String.Format(CultureInfo.InvariantCulture, "{0}{1}", "CreateFromExisting", diskVM.AutomationName); 
                }
            }
        }
        #endregion Constructors

        #region Properties
        #region DataModel Properties
        /// <summary>
        /// Gets the data model of this volume.
        /// </summary>
        public DiskData DiskModel
        {
            // Each accessor forwards to the wrapped disk view model and returns null when none is
            // associated, so bindings show empty fields instead of failing.
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).DiskModel; }
        }

        /// <summary>
        /// Gets the data model of the device that contains this volume.
        /// </summary>
        public EndDeviceData EndDeviceModel
        {
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).EndDeviceModel; }
        }

        /// <summary>
        /// Gets the port of this volume.
        /// </summary>
        public PortViewModel Port
        {
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).Port; }
        }
        #endregion DataModel Properties

        #region Display Properties
        /// <summary>
        /// Gets the status of this volume.
        /// </summary>
        public string StatusDisplay
        {
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).StatusDisplay; }
        }

        /// <summary>
        /// Gets the usage of this volume.
        /// </summary>
        public string UsageDisplay
        {
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).UsageDisplay; }
        }

        /// <summary>
        /// Gets the physical location of this volume.
        /// </summary>
        public string PhysicalLocationDisplay
        {
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).PhysicalLocationDisplay; }
        }

        /// <summary>
        /// Gets the capacity of this volume.
        /// </summary>
        public string DisplaySizeMB
        {
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).DisplaySizeMB; }
        }

        /// <summary>
        /// Gets the type of this volume.
        /// </summary>
        public string TypeDisplay
        {
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).TypeDisplay; }
        }

        /// <summary>
        /// Gets the location type of this volume.
        /// </summary>
        public string LocationTypeDisplay
        {
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).LocationTypeDisplay; }
        }

        /// <summary>
        /// Gets the value indicating if this volume is accelerated.
        /// </summary>
        public bool IsAccelerated
        {
            // With no disk associated this reports false, so an empty choice never appears
            // accelerated.
            get { return this.AssociatedObject != null && ((DiskViewModel)this.AssociatedObject).IsAccelerated; }
        }


        /// <summary>
        /// Gets the acceleration mode of this volume.
        /// </summary>
        public string AccelerationModeDisplay
        {
            get { return (this.AssociatedObject == null) ? null : ((DiskViewModel)this.AssociatedObject).AccelerationModeDisplay; }
        }
        #endregion Display Properties
        #endregion Properties
    }
}
