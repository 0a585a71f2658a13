#region -- using --

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using PSI;
using IAStorViewModel.ControlViewModels;
using IAStorViewModel.DataViewModels;

#endregion

namespace IAStorViewModel.CreateVolume
{
    /// <summary>
    /// Wraps proposed Matrix arrays
    /// </summary>
    public class ProposedMatrixArrayViewModel : ProposedArrayViewModel
    {
        #region -- Initialization --

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="arrayData"></param>
        /// <param name="volume"></param>
        public ProposedMatrixArrayViewModel( ArrayData arrayData, ProposedVolumeViewModel volume )
            : base( arrayData, volume )
        {
            // Runs once at construction, so the volume's footprint is taken from FreeSize as soon
            // as the proposal exists.
            RecalcMatrixArrayVolumeSizes( );
        }

        #endregion

        #region -- Private Methods --

        /// <summary>
        /// Detach this volume from the array.
        /// </summary>
        public override void DetachVolume( )
        {
            // Returns the footprint taken in RecalcMatrixArrayVolumeSizes before the base detach,
            // keeping FreeSize balanced across attach and detach.
            ArrayModel.FreeSize += ProposedVolume.Footprint;
            base.DetachVolume( );
        }

        /// <summary>
        /// Let the volume resize itself for a new set of conditions.
        /// </summary>
        private void RecalcMatrixArrayVolumeSizes( )
        {
            // Get the new volume size and footprint.
            ulong newMatrixArrayVolumeSize = 
                (UInt64)(((Double)this.MinimumSizeDisk) *
                    ArrayModel.FreeSize
                 / ArrayModel.TotalSize);
            // Scales the smallest member disk by the array's free fraction; e.g. a 500 GB disk
            // with 200 of 1000 GB free gives 100 GB. The footprint taken below depends on the disk
            // count passed here.
            ProposedVolume.UpdateSize( ArrayDisks.Count, newMatrixArrayVolumeSize );

            // Decrement the free size by its updated footprint.
            ArrayModel.FreeSize -= ProposedVolume.Footprint;
        }

        #endregion
    }

}
