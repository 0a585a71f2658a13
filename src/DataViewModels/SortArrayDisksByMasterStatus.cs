/*
 * Orders array disks so that master disks come before non-master ones and disks with equal master
 * status compare equal. A null disk, or one with a null DiskModel, sorts after every valid disk,
 * and two such entries compare equal.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PSI;

namespace IAStorViewModel.DataViewModels
{
    public sealed class SortArrayDisksByMasterStatus : IComparer<ArrayDiskViewModel>
    {
        public int Compare(ArrayDiskViewModel x, ArrayDiskViewModel y)
        {
            int result = 0;

            if (x != null && y != null && x.DiskModel != null && y.DiskModel != null)
            {
                if (x.DiskModel.IsMasterDisk == y.DiskModel.IsMasterDisk)
                {
                    result = 0;
                }
                else if (y.DiskModel.IsMasterDisk)
                {
                    // y is the master and x is not, so x sorts after y. In the opposite case the
                    // result is -1 and x comes first.
                    result = 1;
                }
                else
                {
                    result = -1;
                }
            }

            else if (x == null || x.DiskModel == null)
            {
                if (y == null || y.DiskModel == null)
                {
                    result = 0;
                }
                else
                {
                    result = 1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }
}
