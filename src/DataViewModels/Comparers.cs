/*
 * Three comparers give one shared order to create-dialog disks, journaling-drive disks and
 * change-type UI disks. Items are ordered by controller number, then by disk number within the
 * same controller, and null entries go after every non-null one. Each comparer reads the same two
 * unsigned fields, ControllerPhy and DiskPhy, from the disk view model behind the item. The
 * comparers hold no state, so one instance can be reused by any sort that takes an IComparer.
 */
namespace IAStorViewModel.DataViewModels
{
    using System.Collections.Generic;
    using IAStorViewModel.ChangeVolumeType;
    using IAStorViewModel.CreateVolume;

    /// <summary>
    /// Comparer used to sort a create Disk drive by Port Name.
    /// </summary>
    public sealed class SortCreateDiskByPortName : IComparer<CreateDiskForJournalingDriveViewModel>
    {
        /// <summary>
        /// Default Comparer method
        /// </summary>
        /// <param name="x">First CreateDiskForJournalingDriveViewModel</param>
        /// <param name="y">Second CreateDiskForJournalingDriveViewModel</param>
        /// <returns>Integer result</returns>
        public int Compare(CreateDiskForJournalingDriveViewModel x, CreateDiskForJournalingDriveViewModel y)
        {
            // With both items present, the controller decides first, so a disk on controller 0
            // port 5 sorts before a disk on controller 1 port 0.
            if ((x != null) && (y != null))
            {
                uint xPort = x.AssociatedObject.DiskPhy;
                uint yPort = y.AssociatedObject.DiskPhy;
                uint xController = x.AssociatedObject.ControllerPhy;
                uint yController = y.AssociatedObject.ControllerPhy;
                
                // Relational operators are used instead of subtracting the two uint values,
                // because the subtraction would wrap around when the left value is smaller.
                if (xController > yController)
                {
                    return 1;
                }
                else if (xController < yController)
                {
                    return -1;
                }
                else if (xPort > yPort)
                {
                    return 1;
                }
                else if (xPort < yPort)
                {
                    return -1;
                }

                // A matching controller and port counts as equal. List.Sort is not stable, so such
                // ties may come out in any order.
                return 0;
            }
            else if (x == null)
            {
                // Here x is null. A present y returns 1, which moves the null toward the end of
                // the list. Two nulls compare as equal.
                if (y != null)
                {
                    return 1;
                }

                return 0;
            }

            // Only y is null at this point, so -1 keeps the present x ahead of it.
            return -1;
        }
    }

    /// <summary>
    /// Comparer used to sort a change UI Disk drive by Port Name.
    /// </summary>
    public sealed class SortUIDiskByPortName : IComparer<UIDisk>
    {
        /// <summary>
        /// Default Comparer method
        /// </summary>
        /// <param name="x">First UIDisk</param>
        /// <param name="y">Second UIDisk</param>
        /// <returns>Integer result</returns>
        public int Compare(UIDisk x, UIDisk y)
        {
            // The rule is the same as in the comparer above, but both fields are read through
            // AssociatedDiskViewModel of each UIDisk.
            if ((x != null) && (y != null))
            {
                uint xPort = x.AssociatedDiskViewModel.DiskPhy;
                uint yPort = y.AssociatedDiskViewModel.DiskPhy;
                uint xController = x.AssociatedDiskViewModel.ControllerPhy;
                uint yController = y.AssociatedDiskViewModel.ControllerPhy;

                if (xController > yController)
                {
                    return 1;
                }
                else if (xController < yController)
                {
                    return -1;
                }
                else if (xPort > yPort)
                {
                    return 1;
                }
                else if (xPort < yPort)
                {
                    return -1;
                }

                return 0;
            }
            else if (x == null)
            {
                // The nulls-last rule is mirrored here: a null x with a present y returns 1.
                if (y != null)
                {
                    return 1;
                }

                return 0;
            }

            return -1;
        }
    }

    /// <summary>
    /// Comparer used to sort a create Disk for Journal Drive by Port Name.
    /// </summary>
    public sealed class SortCreateDiskForJDByPortName : IComparer<CreateDiskForJournalingDriveViewModel>
    {
        /// <summary>
        /// Default Comparer method
        /// </summary>
        /// <param name="x">First CreateDiskForJournalingDriveViewModel</param>
        /// <param name="y">Second CreateDiskForJournalingDriveViewModel</param>
        /// <returns>Integer result</returns>
        public int Compare(CreateDiskForJournalingDriveViewModel x, CreateDiskForJournalingDriveViewModel y)
        {
            // This body matches SortCreateDiskByPortName for the same item type, so either
            // comparer gives a journaling-drive disk list the same order.
            if ((x != null) && (y != null))
            {
                uint xPort = x.AssociatedObject.DiskPhy;
                uint yPort = y.AssociatedObject.DiskPhy;
                uint xController = x.AssociatedObject.ControllerPhy;
                uint yController = y.AssociatedObject.ControllerPhy;

                if (xController > yController)
                {
                    return 1;
                }
                else if (xController < yController)
                {
                    return -1;
                }
                else if (xPort > yPort)
                {
                    return 1;
                }
                else if (xPort < yPort)
                {
                    return -1;
                }

                return 0;
            }
            else if (x == null)
            {
                // A null x sorts after a present y. Two nulls return 0.
                if (y != null)
                {
                    return 1;
                }

                return 0;
            }

            // A present x with a null y returns -1, which keeps nulls at the end.
            return -1;
        }
    }
}
