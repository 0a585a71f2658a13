/*
 * Builds the single composite item source for the status graphic from the shared system view
 * model. The logical arrays come first, then a group for each controller: its disks, its ATAPI
 * devices, its cache when shown, and its unused ports outside enterprise systems. Initialize also
 * takes over the system view model's controller and array collections. Update only rebuilds the
 * composite, so Initialize is expected to run first. Both methods reread the shared instance
 * before building, so DisplaySrtSubContainer reflects the current system state.
 */
using System.Collections.ObjectModel;

namespace IAStorViewModel.DataViewModels
{
    public class StatusGraphicViewModel : BaseViewModel
    {
        public ObservableCollection<ControllerViewModel> PhysicalViewItems { get; private set; }
        public ObservableCollection<ArrayViewModel> LogicalViewItems { get; private set; }

        public System.Windows.Data.CompositeCollection CompositeViewItems { get; private set; }

        private SystemDataViewModel mSystemDataVM;
        /// <summary>
        /// True only when hinting is supported and enabled and a cache exists that is accelerated;
        /// with no system view model loaded yet it is false. It is re-evaluated on every read,
        /// including inside the per-controller loop.
        /// </summary>
        private bool DisplaySrtSubContainer
        {
            get
            {
                if (null != mSystemDataVM)
                {
                    if (mSystemDataVM.HintingSupported && mSystemDataVM.HintingEnabled && null != mSystemDataVM.Cache)
                    {
                        if (mSystemDataVM.Cache.IsAccelerated)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Starts with empty collections so bindings have a non-null source before Initialize runs.
        /// </summary>
        public StatusGraphicViewModel()        
        {            
            LogicalViewItems = new ObservableCollection<ArrayViewModel>();
            PhysicalViewItems = new ObservableCollection<ControllerViewModel>();
            CompositeViewItems = new System.Windows.Data.CompositeCollection();
        }

        public void Initialize()
        {
            PhysicalViewItems.Clear();
            LogicalViewItems.Clear();

            CompositeViewItems.Clear();

            // Assigned before DisplaySrtSubContainer is read below, because that property checks
            // this field.
            mSystemDataVM = SystemDataViewModel.SystemDataVMInstance;

           // These properties now reference the system view model's own collections instead of
           // separate lists.
           PhysicalViewItems = mSystemDataVM.Controllers;
            LogicalViewItems = mSystemDataVM.Arrays;

            System.Windows.Data.CollectionContainer logicalCollectionContainer = new System.Windows.Data.CollectionContainer();
            // When the cache sub-container is shown, arrays that are not part of it are listed, so
            // an array is not drawn twice.
            logicalCollectionContainer.Collection = DisplaySrtSubContainer
                ? mSystemDataVM.NonSrtArrays
                : mSystemDataVM.Arrays;

            CompositeViewItems.Add(logicalCollectionContainer);

            // Containers are added in order, and a CompositeCollection lists items in container
            // order, so for each controller disks come before ATAPI devices, cache and ports.
            foreach (var controller in mSystemDataVM.Controllers)
            {
                System.Windows.Data.CollectionContainer diskCollectionContainer = new System.Windows.Data.CollectionContainer();
                diskCollectionContainer.Collection = DisplaySrtSubContainer
                    ? controller.AllAvailableNonSrtDisksOnController
                    : controller.AllAvailableDisksOnController;

                CompositeViewItems.Add(diskCollectionContainer);

                System.Windows.Data.CollectionContainer atapiCollectionContainer = new System.Windows.Data.CollectionContainer();
                atapiCollectionContainer.Collection = controller.AtapiDevices;
                CompositeViewItems.Add(atapiCollectionContainer);

                if (DisplaySrtSubContainer)
                {
                    // The cache object is added as a single item, and only if it has graphic
                    // components; a cache with none is skipped.
                    if (controller.Cache.CacheGraphicComponents.Count > 0)
                    {
                        CompositeViewItems.Add(controller.Cache);
                    }
                }

                // Unused ports are shown only on systems that are not enterprise.
                if (!SystemData.IsEnterprise())
                {
                    System.Windows.Data.CollectionContainer portCollectionContainer = new System.Windows.Data.CollectionContainer();
                    portCollectionContainer.Collection = controller.UnusedPorts;
                    CompositeViewItems.Add(portCollectionContainer);
                }
            }
        }

        /// <summary>
        /// Rebuilds the composite the same way Initialize does, but leaves PhysicalViewItems and
        /// LogicalViewItems as they are.
        /// </summary>
        public void Update()
        {
            CompositeViewItems.Clear();

            mSystemDataVM = SystemDataViewModel.SystemDataVMInstance;

            System.Windows.Data.CollectionContainer logicalCollectionContainer = new System.Windows.Data.CollectionContainer();
            logicalCollectionContainer.Collection = DisplaySrtSubContainer
                ? mSystemDataVM.NonSrtArrays
                : mSystemDataVM.Arrays;

            CompositeViewItems.Add(logicalCollectionContainer);


            foreach (var controller in mSystemDataVM.Controllers)
            {
                System.Windows.Data.CollectionContainer diskCollectionContainer = new System.Windows.Data.CollectionContainer();
                diskCollectionContainer.Collection = DisplaySrtSubContainer
                    ? controller.AllAvailableNonSrtDisksOnController
                    : controller.AllAvailableDisksOnController;

                CompositeViewItems.Add(diskCollectionContainer);

                System.Windows.Data.CollectionContainer atapiCollectionContainer = new System.Windows.Data.CollectionContainer();
                atapiCollectionContainer.Collection = controller.AtapiDevices;
                CompositeViewItems.Add(atapiCollectionContainer);

                if (DisplaySrtSubContainer)
                {
                    if (controller.Cache.CacheGraphicComponents.Count > 0)
                    {
                        CompositeViewItems.Add(controller.Cache);
                    }
                }

                if (!SystemData.IsEnterprise())
                {
                    System.Windows.Data.CollectionContainer portCollectionContainer = new System.Windows.Data.CollectionContainer();
                    portCollectionContainer.Collection = controller.UnusedPorts;
                    CompositeViewItems.Add(portCollectionContainer);
                }
            }
        }
    }
}
