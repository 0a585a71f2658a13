/*
 * Orders array disks by port name by delegating each comparison to a new SortDiskByPortName.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PSI;

namespace IAStorViewModel.DataViewModels
{
    public sealed class SortArrayDisksByPortName : IComparer<ArrayDiskViewModel>
    {
        public int Compare(ArrayDiskViewModel x, ArrayDiskViewModel y)
        {
            return new SortDiskByPortName().Compare(x, y);
        }
    }
}
