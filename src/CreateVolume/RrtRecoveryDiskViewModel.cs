/*
 * Presents one disk as a radio-button option for choosing the recovery disk, handing the data
 * object, property name and disk to RadioButtonView. The read-only properties forward to the
 * DiskViewModel held in AssociatedObject and keep no disk state of their own. With no associated
 * object they give null, or false for IsAccelerated.
 */
#region -- using --

using System;

using IAStorViewModel.ControlViewModels;
using IAStorViewModel.DataViewModels;

using PSI;

#endregion

namespace IAStorViewModel.CreateVolume
{
    public class RrtRecoveryDiskViewModel : RadioButtonView
    {
        #region -- Initialization --
        /// <summary>
        /// Create a disk entry as a disk retainment option.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="property"></param>
        /// <param name="disk"></param>
        public RrtRecoveryDiskViewModel( Object data, String property, DiskViewModel disk )
            : base( data, property, disk, true )
        {
            // The caption comes from the disk's full long name in GB; AssociatedObject must hold a
            // DiskViewModel for this cast to succeed.
            Display = ((DiskViewModel) AssociatedObject).FullLongNameGB;
            // All recovery disk entries share this group name, which is distinct from the master
            // disk entries' group name.
            GroupName = "RecoveryDiskGroup";

            // For example, a disk whose AutomationName is Port1 yields RecoveryDiskView_Port1,
            // while a null disk yields RecoveryDiskView_UnknownLocation.
            AutomationName = disk == null ? "RecoveryDiskView_UnknownLocation" : "RecoveryDiskView_" + disk.AutomationName;

        }
        #endregion

        #region -- properties --
        /// <summary>
        /// Disk associated with this disk
        /// </summary>
        public DiskData DiskModel
        {
            get
            {
                // Like the getters after it, this checks AssociatedObject for null before casting
                // it and reading the member with the matching name.
                return AssociatedObject == null ? null : ((DiskViewModel) AssociatedObject).DiskModel;
            }
        }

        /// <summary>
        /// End device model
        /// </summary>
        public EndDeviceData EndDeviceModel
        {
            get
            {
                return AssociatedObject == null ? null : ((DiskViewModel) AssociatedObject).EndDeviceModel;
            }
        }

        /// <summary>
        /// Status, type, usage, port and location text are forwarded as the disk view model
        /// supplies them.
        /// </summary>
        public String StatusDisplay
        {
            get
            {
                return AssociatedObject == null ? null : ((DiskViewModel) AssociatedObject).StatusDisplay;
            }
        }

        public String TypeDisplay
        {
            get
            {
                return AssociatedObject == null ? null : ((DiskViewModel) AssociatedObject).TypeDisplay;
            }
        }

        public String UsageDisplay
        {
            get
            {
                return AssociatedObject == null ? null : ((DiskViewModel) AssociatedObject).UsageDisplay;
            }
        }

        public PortViewModel Port
        {
            get
            {
                return AssociatedObject == null ? null : ((DiskViewModel) AssociatedObject).Port;
            }
        }

        public String LocationTypeDisplay
        {
            get
            {
                return AssociatedObject == null ? null : ((DiskViewModel) AssociatedObject).LocationTypeDisplay;
            }
        }

        public Boolean IsAccelerated
        {
            get
            {
                // A value type cannot carry null, so the absent case falls back to false.
                return AssociatedObject == null ? false : ((DiskViewModel) AssociatedObject).IsAccelerated;
            }
        }
        public String AccelerationModeDisplay
        {
            get { return AssociatedObject == null ? null : ((DiskViewModel) AssociatedObject).AccelerationModeDisplay; }
        }

        public String DisplaySizeMB
        {
            // Gives the size text in MB, or null when no disk is attached.
            get { return AssociatedObject == null ? null : ((DiskViewModel) AssociatedObject).DisplaySizeMB; }
        }
        #endregion
    }
}
