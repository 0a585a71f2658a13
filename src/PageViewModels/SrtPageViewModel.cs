/*
 * Drives the caching page from a CacheViewModel and a HybridHintViewModel, either of which may be
 * null after UpdateRelationships. It derives two status texts, a help topic and IsSrtOnSystem from
 * their flags. It also fills a CompositeCollection with the cache view model, arrays or disks to
 * draw. UpdateRelationships and UpdateSrtProperty both end by rebuilding that collection and then
 * calling FireNotifications. That call lets the two child view models notify first and then raises
 * this page's own properties.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using StorageCommon;

using IAStorViewModel.DataViewModels;

using IAStorViewModel.L10N;

namespace IAStorViewModel.PageViewModels
{
    public class SrtPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Owned by this page and cleared and refilled in place by UpdateCacheGraphic, so bindings
        /// keep the same instance.
        /// </summary>
        private CompositeCollection mCacheGraphicComponents;

        public CacheViewModel CacheVM
        {
            get;
            private set;
        }

        public HybridHintViewModel HybridVM
        {
            get;
            private set;
        }

        public CompositeCollection CacheGraphicComponents
        {
            get
            {
                return mCacheGraphicComponents;
            }
        }

        /// <summary>
        /// The hybrid fallback runs only when the first condition fails. Suppose CacheVM is
        /// present, acceleration is allowed and the menu option is shown, but the cache is neither
        /// accelerated, enablable nor on: the result stays null even if hinting is on. A null
        /// HybridVM counts as hinting off in the inner check.
        /// </summary>
        public String NvcacheStatusDisplay
        {
            get
            {
                string nvcacheStatus = null;
                if ((null != CacheVM) && (SystemDataViewModel.CanAccelerate) && (SystemDataViewModel.ShowSrtOptionInMenu))
                {
                    if (this.CacheVM.IsAccelerated)
                    {
                        nvcacheStatus = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_02, new Object[] { });
                    }
                    else if (this.CacheVM.CanEnableCache || this.CacheVM.IsCacheOn)
                    {
                        if (HybridVM?.IsHintingEnabled == true)
                        {
                            nvcacheStatus = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_02, new Object[] { });
                        }
                        else
                        {
                            nvcacheStatus = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_04, new Object[] { });
                        }
                    }

                }
                else if (null != HybridVM)
                {
                    if (this.HybridVM.IsHintingEnabled == true)
                    {
                        nvcacheStatus = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_02, new Object[] { });
                    }
                    else
                    {
                        nvcacheStatus = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_04, new Object[] { });
                    }
                }

                return nvcacheStatus;
            }
        }

        /// <summary>
        /// Same tests as NvcacheStatusDisplay but with UV_12_5_03 for the on case, and the hybrid
        /// fallback runs whenever the text is still null. Example: a cache that is present and
        /// allowed but not accelerated, not enablable and off, with hinting on, gives a null status
        /// yet UV_12_5_03 here.
        /// </summary>
        public String NvcacheAccelerateDisplay
        {
            get
            {
                string nvcacheAccel = null;
                if ((null != CacheVM) && (SystemDataViewModel.CanAccelerate) && (SystemDataViewModel.ShowSrtOptionInMenu))
                {
                    if (this.CacheVM.IsAccelerated)
                    {
                        nvcacheAccel = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_03, new Object[] { });
                    }
                    else if (this.CacheVM.CanEnableCache || this.CacheVM.IsCacheOn)
                    {
                        if (HybridVM?.IsHintingEnabled == true)
                        {
                            nvcacheAccel = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_03, new Object[] { });
                        }
                        else
                        {
                            nvcacheAccel = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_04, new Object[] { });
                        }
                    }
                }
                if (null != HybridVM && nvcacheAccel == null)
                {
                    //Check for storms offload and show on or off
                    if (this.HybridVM.IsHintingEnabled == true)
                    {
                        nvcacheAccel = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_03, new Object[] { });
                    }
                    else
                    {
                        nvcacheAccel = string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_12_5_04, new Object[] { });
                    }
                }

                return nvcacheAccel;
            }
        }

        public string AccelerateHelpLink
        {
            get
            {
                string helpLink = null;

                // Gives TroubleshootCacheMemory only when a cache exists and its
                // AcceleratedStatusFailedCheck reports true; otherwise, including with no cache,
                // Accelerate.
                if (CacheVM != null && CacheVM.AcceleratedStatusFailedCheck())
                {
                    helpLink = @"TroubleshootCacheMemory";
                }
                else
                {
                    helpLink = @"Accelerate";
                }

                return helpLink;
            }
        }

        /// <summary>
        /// cache must be non-null: it is dereferenced below without a check, although the other
        /// members handle a null CacheVM.
        /// </summary>
        public SrtPageViewModel(CacheViewModel cache
            , HybridHintViewModel hybrid)
            : base()
        {
            this.CacheVM = cache;
            this.HybridVM = hybrid;

            this.mCacheGraphicComponents = new CompositeCollection();

            //UpdateSrt Components
            CacheVM.UpdateCacheGraphicComponents();
            UpdateCacheGraphic();
        }

        public void UpdateCacheGraphic()
        {
            // Cleared on every call so the collection is rebuilt from scratch; if
            // SystemDataViewModel is null it stays empty and no notification is raised.
            this.mCacheGraphicComponents.Clear();

            if (this.SystemDataViewModel == null)
            {
                return;
            }

            //Add NVCache
            if (this.CacheVM != null)
            {
                // The cache view model alone stands for the cache only when hinting is supported
                // and enabled, the cache is accelerated and it has graphic components. Otherwise
                // the arrays and disks are listed one by one.
                if (this.SystemDataViewModel.HintingSupported && this.SystemDataViewModel.HintingEnabled && this.CacheVM.IsAccelerated &&
                    this.CacheVM.CacheGraphicComponents.Count > 0)
                {
                    //NVCache Data
                    this.mCacheGraphicComponents.Add(this.CacheVM);
                }
                else
                {
                    // An array is added once, at its first volume that is accelerated or
                    // single-disk; the break stops a second add of the same array.
                    foreach (ArrayViewModel arr in this.SystemDataViewModel.CacheController.Arrays)
                    {
                        foreach (VolumeViewModel vol in arr.ArrayVolumes)
                        {
                            if (vol.VolumeModel.IsAccelerated || vol.IsSingleDiskVolume)
                            {
                                this.mCacheGraphicComponents.Add(arr);
                                break;
                            }
                        }
                    }

                    //Cheating around non raid accelerated disks
                    foreach (DiskViewModel disk in this.SystemDataViewModel.CacheController.AllAvailableDisksOnController)
                    {
                        // Every disk on the cache controller whose usage is Accelerated is added,
                        // independent of the array pass.
                        if (disk.DiskModel.Usage == DiskUsageDomain.Accelerated)
                        {
                            this.mCacheGraphicComponents.Add(disk);
                        }
                    }
                }
            }

            //also checking if optanememory has been turned on
            if (this.HybridVM != null && this.SystemDataViewModel.HintingEnabled)
            {
                //storms/OSV data
                foreach (DiskViewModel disk in this.SystemDataViewModel.CacheController.AllAvailableDisksOnController)
                {
                    // This pass runs even when the cache view model was added above, and whether
                    // or not CacheVM is null. Disks are picked by DiskModel.IsHintingEnabled and
                    // excluded by the view model's IsAccelerated.
                    if (disk.DiskModel.IsHintingEnabled && !disk.IsAccelerated)
                    {
                        this.mCacheGraphicComponents.Add(disk);
                    }
                }
            }

            // Raised only once the rebuild completes; the early return above skips both
            // notifications.
            OnPropertyChanged(@"CacheGraphicComponents");
            OnPropertyChanged(@"IsSrtOnSystem");
        }

        public virtual void UpdateRelationships()
        {
            //If systemdataviewmodel is null we are exiting the tool
            if (this.SystemDataViewModel == null)
            {
                return;
            }

            // Both references take the system's current values and may become null, which later
            // members check for.
            CacheVM = SystemDataViewModel.Cache;
            HybridVM = SystemDataViewModel.Hybrid;

            if (SystemDataViewModel.Cache != null)
            {
                // Components are refreshed before the cache's relationships, and both child
                // refreshes run before the page rebuilds its collection from them.
                CacheVM.UpdateCacheGraphicComponents();
                CacheVM.UpdateRelationships();
            }

            if (SystemDataViewModel.Hybrid != null)
            {
                HybridVM.UpdateRelationships();
            }

            UpdateCacheGraphic();
            FireNotifications();
        }

        /// <summary>
        /// Children notify first, then the page raises its five derived properties.
        /// </summary>
        public void FireNotifications()
        {
            if (this.CacheVM != null)
            {
                this.CacheVM.FireNotifications();
            }

            if (this.HybridVM != null)
            {
                this.HybridVM.FireNotifications();
            }

            OnPropertyChanged(@"IsSrtOnSystem");
            OnPropertyChanged(@"NvcacheStatusDisplay");
            OnPropertyChanged(@"NvcacheAccelerateDisplay");
            OnPropertyChanged(@"CacheGraphicComponents");
            OnPropertyChanged(@"AccelerateHelpLink");
        }

        public void UpdateSrtProperty(string propertyName, object propertyValue)
        {
            // A null name returns before anything else, so no rebuild or notification happens;
            // with a null CacheVM the page is still rebuilt and notified.
            if (propertyName == null)
            {
                return;
            }
            if (this.CacheVM != null)
            {
                this.CacheVM.UpdateCacheProperty(propertyName, propertyValue);
            }

            UpdateCacheGraphic();
            FireNotifications();
        }

        public bool IsSrtOnSystem
        {
            get
            {
                // True when the cache is accelerated or on, or hinting is enabled. E.g. a cache
                // that is off and not accelerated, with HybridVM hinting on, gives true, and both
                // null gives false.
                if (((CacheVM != null) && (CacheVM.IsAccelerated || CacheVM.IsCacheOn)) ||
                    ((HybridVM != null) && (HybridVM.IsHintingEnabled)))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
