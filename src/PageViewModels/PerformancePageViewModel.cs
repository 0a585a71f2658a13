/*
 * Page view model for the performance page: its initialization always succeeds, and one property
 * reports whether any volume in any array allows its cache policy to be set.
 */
namespace IAStorViewModel.PageViewModels
{
    using DataViewModels;
    using PSI;

    /// <summary>
    /// The performance page.
    /// </summary>
    public class PerformancePageViewModel : BasePageViewModel
    {
        #region Constructors

        public PerformancePageViewModel()
        {
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <returns>True if initialized.</returns>
        public override bool InitializeViewModel()
        {
            return true;
        }

        #endregion // Methods

        #region Properties
        public bool CanShowVolatileCacheSection
        {
            get
            {
                bool shouldShow = false;
                // Every volume of every array is checked, and the loop keeps going after the first
                // match; with no arrays or no volumes the result stays false.
                foreach (ArrayViewModel arrayVM in SystemDataViewModel.Arrays)
                {
                    foreach (VolumeViewModel volumeVM in arrayVM.ArrayVolumes)
                    {
                        if (volumeVM.CanSetCachePolicyProperty)
                        {
                            shouldShow = true;
                        }
                    }
                }

                return shouldShow;
            }
        }
        #endregion Properties
    }

}
