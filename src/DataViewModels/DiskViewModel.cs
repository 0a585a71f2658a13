/*
 * Wraps one disk or ATAPI end device for the storage UI. It holds the underlying DiskData and
 * EndDeviceData, and derives status, capacity, location and acceleration text from them through
 * SystemData and the DiskTableConverters helpers. It also offers commands, each created on first
 * use; their execute methods confirm through dialogs and queue asynchronous disk actions, and
 * their Can* methods apply admin, controller-feature and disk-state rules. The end-device
 * constructor finds the disk and the parent controller. UpdateRelationships must run to fill Port,
 * which the spare port check reads. UpdateDiskProperty and UpdateEndDeviceProperty write incoming
 * changes into the models and raise notifications for the members derived from them.
 */
namespace IAStorViewModel.DataViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using IAStorViewModel.DialogViewModels;
    using IntelVisualDesign;
    using PSI;
    using StorageCommon;
    using static IAStorViewModel.StorageActionHelper;
    using IAStorUtil.TableConverters;


    /// <summary>
    /// One row or page model per disk or ATAPI device; derived classes can override the virtual
    /// display strings and command rules.
    /// </summary>
    public class DiskViewModel : BaseDataViewModel
    {
        /// <summary>
        /// Turns the HMB booleans into localized yes/no text; the localized resource is passed as
        /// the converter's format parameter.
        /// </summary>
        private BoolToYesNoStringFormatConverter _yesNoConverter = new BoolToYesNoStringFormatConverter();
        /// <summary>
        /// Help topic keys; the end-device constructor assigns the ATAPI key to ATAPI devices and
        /// the disk key to every other device.
        /// </summary>
        private const string mDiskHelpLink               = "ManageDiskProperties";
        private const string mAtapiHelpLink              = "ManageAtapi";
        /// <summary>
        /// Backing fields for the command properties; each stays null until its property is first
        /// read, and then holds the one command reused on later reads.
        /// </summary>
        private RelayCommand mMarkAsSpareCommand         = null;
        private RelayCommand mResetToAvailableCommand    = null;
        private RelayCommand mClearDiskMetadataCommand   = null;
        private RelayCommand mResetToNormalCommand       = null;
        private RelayCommand mUnlockCommand              = null;
        private RelayCommand mResetSmartCommand          = null;
        private RelayCommand mAccessFilesCommand         = null;
        private RelayCommand mHideFilesCommand           = null;

        /// <summary>
        /// Stays null when the parameterless constructor is used, or when SystemData links no disk
        /// to the end device.
        /// </summary>
        public PSI.DiskData DiskModel
        { get; protected set; }

        public PSI.EndDeviceData EndDeviceModel
        { get; protected set; }

        /// <summary>
        /// Set only by UpdatePort, so it stays null until UpdateRelationships has run.
        /// </summary>
        public PortViewModel Port
        { get; private set; }

        /// <summary>
        /// Maps the gauged disk status to a fixed, non-localized string. A missing disk, or any
        /// status other than the three listed, reads as "Normal".
        /// </summary>
        public string StorageStatusDisplay
        {
            get
            {
                if (DiskModel != null)
                {
                    // The gauge is recomputed on every read from the current DiskModel, so a State
                    // or Usage change only needs a notification, not a cached value update.
                    switch (SystemData.GaugeDiskStatus(DiskModel).Status)
                    {
                        case StorageStatusDomain.Normal:
                            return "Normal";

                        case StorageStatusDomain.Warning:
                            return "Warning";

                        case StorageStatusDomain.Error:
                            return "Error";

                        default:
                            return "Normal";
                    }
                }
                return "Normal";
            }
        }

        /// <summary>
        /// True when the disk has something to report. The first branch takes every state except
        /// Normal, so the later branches only ever see Normal disks. Those are reported when still
        /// initializing or out of sync, or when they have array or failed-initialization usage but
        /// no array name while the cache view model exists and is not busy.
        /// </summary>
        public bool HasStatusEvent
        {
            get
            {
                if (DiskModel != null)
                {
                    //
                    // Any state other than normal is reported.
                    //
                    if (DiskModel.State != DiskStateDomain.Normal)
                        return true;

                    //
                    // Check for normal Out of Sync.
                    //
                    else if  ((DiskModel.State != DiskStateDomain.Locked) &&
                        (DiskModel.Usage == DiskUsageDomain.InitializingArray ||
                         DiskModel.Usage == DiskUsageDomain.OutOfSync))
                    {
                        return true;
                    }
                    //
                    // Add out of sync disk not assigned to an array. 
                    // We check cache state is not busy so that we don't show the out of 
                    // sync status while initializing volumes.
                    //
                    else if ((DiskModel.Usage == DiskUsageDomain.Array ||
                         DiskModel.Usage == DiskUsageDomain.VolInitializationFailed) &&
                        string.IsNullOrEmpty(DiskModel.Array) &&
                        SystemDataViewModel != null && SystemDataViewModel.Cache != null && SystemDataViewModel.Cache.IsBusy == false)
                    {
                        return true;
                    }
                }
                // A missing DiskModel, a missing cache view model or a busy cache all fall through
                // to false.
                return false;
            }
        }

        public PartitionTypeDomain PartitionType
        { 
            get 
            { 
                return DiskModel.DiskPartitionType; 
            }
        }

        /// <summary>
        /// With no partition, the whole disk counts as free. With a partition, each allocation
        /// branch gives its own answer.
        /// </summary>
        public ulong AvailableFreeSpace
        { 
            get 
            {
                // With a partition, an allocation under 2 GiB (2147483648 bytes) leaves everything
                // but 2 GiB, so a 256 GiB disk gives 254 GiB. An allocation larger than the whole
                // disk gives 0. Otherwise the end device's cache-available figure is returned.
                if (DiskModel.HasPartition)
                {
                    // Too small case.
                    if (EndDeviceModel.AllocatedSpaceInBytes < 2147483648ul)
                    {
                        return DiskModel.TotalSize - 2147483648ul;
                    }
                    // Is it possible TotalSize could be smaller than AllocatedSpaceInBytes ??
                    // Yes, if there is still a partition but its type doesn't include the IMSM Signature.
                    else if (DiskModel.TotalSize < EndDeviceModel.AllocatedSpaceInBytes)
                    {
                        return 0;
                    }
                    else
                    {
                        return EndDeviceModel.AvailableForCacheSpaceInBytes;
                    }
                }
                else
                {
                    return DiskModel.TotalSize;
                }
            } 
        }

        public bool IsPcieDisk
        {
            get
            {
                return ((DiskModel != null) && DiskModel.DiskType == DiskTypeDomain.Pcie);
            }
        }

        public bool IsSolidStateSataDisk
        {
            get
            {
                return ((DiskModel != null) && DiskModel.DiskType == DiskTypeDomain.Ata && DiskModel.IsSsd);
            }
        }

        /// <summary>
        /// Array membership is judged only by a non-empty array name; Usage is not consulted here.
        /// </summary>
        public bool IsArrayDisk
        {
            get
            {
                if (DiskModel != null)
                {
                    return !string.IsNullOrEmpty(DiskModel.Array);
                }

                return false;
            }
        }

        /// <summary>
        /// True when the array holding this disk has at least one volume with the cache RAID level.
        /// A missing disk or array gives false.
        /// </summary>
        public bool IsCacheDevice
        {
            get
            {
                if (DiskModel == null) return false;
                PSI.ArrayData array = SystemData.GetArrayForDisk(DiskModel);
                if (array == null) return false;
                if (SystemData.HasVolumesForRaidLevels(RaidLevelDomain.Cache, array))
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsAccelerated
        { 
            get 
            { 
                if(DiskModel == null) return false;
                return DiskModel.Usage == DiskUsageDomain.Accelerated; 
            } 
        }

        /// <summary>
        /// True for a disk that has hinting enabled or accelerated usage; either one marks the disk
        /// as carrying SRT.
        /// </summary>
        public bool IsSrtOnDisk
        {
            get
            {
                if (DiskModel == null) return false;
                return DiskModel.IsHintingEnabled || IsAccelerated;
            }
        }

        /// <summary>
        /// ATAPI status comes from the end device type alone, so it works even when no DiskModel
        /// was found.
        /// </summary>
        public bool IsAtapiDevice
        {
            get
            {
                bool isAtapi = false;

                if(EndDeviceModel != null && EndDeviceModel.Type == EndDeviceTypeDomain.ATAPI)
                {
                    isAtapi = true;
                }

                return isAtapi;
            }
        }

        /// <summary>
        /// Taken from the controller of the disk. A null SupportsUnlock value, a missing disk or a
        /// missing controller all count as unsupported. CanUnlock depends on this.
        /// </summary>
        public bool IsUnlockSupported
        {
            get
            {
                bool isSupported = false;

                if (DiskModel != null)
                {
                    ControllerData controller = SystemData.GetControllerForDisk(DiskModel);
                    if (controller != null)
                    {
                        if (controller.SupportsUnlock.HasValue)
                        {
                            isSupported = controller.SupportsUnlock.Value;
                        }
                    }
                }

                return isSupported;
            }
        }



        /// <summary>
        /// Fixed at false; no lookup is made.
        /// </summary>
        public bool OnPortMultiplier
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Lazily yields each view model's DiskModel in input order. Entries whose DiskModel is
        /// null yield null.
        /// </summary>
        static public IEnumerable<DiskData> Disks(IEnumerable<DiskViewModel> diskTables)
        {
            foreach(DiskViewModel diskTable in diskTables)
            {
                yield return diskTable.DiskModel;
            }
        }

        /// <summary>
        /// Gives the end device's SCSI bus number, or 0 when the end device or its bus is unknown.
        /// Because 0 is also a real bus value, 0 alone does not show that the bus is unknown.
        /// </summary>
        public uint ControllerPhy
        {
            get
            {
                if(EndDeviceModel != null)
                {
                    if(EndDeviceModel.ScsiBus != null)
                    {
                        return (uint)EndDeviceModel.ScsiBus;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Returns the number of the first phy SystemData lists for the disk that has a known
        /// number. For example, phys numbered null, 3 and 5 give 3. With no numbered phy the result
        /// is 0.
        /// </summary>
        public uint DiskPhy
        {
            get
            {
                List<PSI.PhyData> phys = SystemData.GetPhysForDisk(this.DiskModel);
                uint phy = 0;
                foreach (PhyData data in phys)
                {
                   if(data.PhyNumber != null)
                   {
                       phy = (uint)data.PhyNumber;
                       break;
                   }
                }
                return phy;
            }
        }

        public ulong Address
        {
            get
            {
                // An unknown SAS address reads as 0 rather than null.
                if(EndDeviceModel.SasAddress == null)
                {
                    return 0;
                }

                return (ulong)EndDeviceModel.SasAddress;
            }
        }

        public bool CreatePageContext 
        {
            get;
            set;
        }

        /// <summary>
        /// The three HMB values are read straight from DiskModel; the matching *Display members
        /// below format the same fields.
        /// </summary>
        public bool IsHMBSupported
        {
            get
            {
                return DiskModel.IsHmbSupported;
            }
        }

        public bool IsHMBEnabled
        {
            get
            {
                return DiskModel.IsHmbEnabled;
            }
        }

        public ulong HMBMemory
        {
            get
            {
                return DiskModel.HmbMemorySizeInMegaBytes;
            }
        }

        /// <summary>
        /// Builds the view model from an end device found in SystemData. Without SystemData it
        /// returns before setting any model, header or help link.
        /// </summary>
        public DiskViewModel(EndDeviceData endDevice)
            : base(endDevice.DeviceID)
        {
            if (endDevice == null || SystemData == null)
            {
                return;
            }

            // Only the first disk that SystemData links to the end device is used; any further
            // disks are ignored.
            DiskData disk = SystemData.GetDisksForEndDevice(endDevice).FirstOrDefault();

            // When no disk is linked, DiskModel keeps its previous value, but EndDeviceModel is
            // still set below.
            if(disk != null)
            {
                DiskModel = disk;
            }

            EndDeviceModel = endDevice;

			// The controller registered here is the one UpdateEndDeviceProperty replaces when the
			// end device's Controller property changes.
			SetParentController(SystemData.GetControllerForEndDevice(EndDeviceModel));

            // Header, manage header and help link are chosen as one set, so ATAPI and disk pages
            // never mix their resources.
            if (DataHelper.IsAtapiDevice(EndDeviceModel))
            {
                Header = L10N.IAStorViewModel.UV_1_0_9;
                ManageHeader = L10N.IAStorViewModel.UV_11_5_5;
                HelpLink = mAtapiHelpLink;
            }
            else
            {
                Header = L10N.IAStorViewModel.UV_1_0_8;
                ManageHeader = L10N.IAStorViewModel.UV_11_5_4;
                HelpLink = mDiskHelpLink;
            }
        }

        /// <summary>
        /// Passes the fixed id 99999999 to the base class and sets no models.
        /// </summary>
        public DiskViewModel() : base(99999999)
        {
        }

        /// <summary>
        /// Wraps a disk directly, with the helpers supplied by the caller. EndDeviceModel stays
        /// null, so members that read the end device see null.
        /// </summary>
        public DiskViewModel(DiskData diskModel, IUIHelperInterface helper, 
            PsiSystemDataModel systemDataModel, SystemDataViewModel systemDataViewModel)
            : base(99999999, helper, systemDataModel, systemDataViewModel)
        {
            DiskModel = diskModel;
        }

        #region DisplayStrings

        #region Name

        /// <summary>
        /// Joins the short disk type and the physical location through a localized format string,
        /// using the current culture.
        /// </summary>
        public virtual string Name
        {
            get 
            { 
                return String.Format(
                    CultureInfo.CurrentCulture, 
                    L10N.IAStorViewModel.UV_3_0_19, 
                    this.DiskTypeDisplay,
                    this.PhysicalLocationDisplay);
            }
        }

        /// <summary>
        /// Appends the megabyte size in parentheses; the GB variant below does the same with the
        /// gigabyte size.
        /// </summary>
        public string LongNameMB
        {
            get
            {
                return Name + " (" + DisplaySizeMB + ")";
            }
        }

        public string LongNameGB
        {
            get
            {
                return Name + " (" + DisplaySizeGB + ")";
            }
        }

        /// <summary>
        /// Adds the localized system-disk tag only when a DiskModel exists and is flagged as the
        /// system disk.
        /// </summary>
        public string FullLongNameGB
        {
            get
            {
                if ((DiskModel != null) && (DiskModel.IsSystemDisk))
                {
                    return LongNameGB + " (" + L10N.IAStorViewModel.UH_1_0_43 + ")";
                }
                else
                {
                    return LongNameGB;
                }
            }
        }

        /// <summary>
        /// Size strings are formatted by the converters with the current culture, so the digit
        /// grouping follows the user's locale.
        /// </summary>
        public string DisplaySizeMB
        {
            get
            {
                return DiskTableConverters.GetDisplaySizeMB(DiskModel, CultureInfo.CurrentCulture);
            }
        }

        public string DisplaySizeGB
        {
            get
            {
                return DiskTableConverters.GetDisplaySizeGB(DiskModel, CultureInfo.CurrentCulture);
            }
        }

        public string StatusDisplay
        {
            get
            {
                return DiskTableConverters.GetDiskStatusDisplay(DiskModel);
            }
        }

        public virtual string UsageDisplay
        {
            get
            {
                return DiskTableConverters.GetDiskUsageDisplay(SystemData, DiskModel);
            }
        }

        public virtual string DiskTypeDisplay
        {
            get
            {
                return DiskTableConverters.GetDiskTypeDisplay(DiskModel);
            }
        }

        public virtual string TypeDisplay
        {
            get
            {
                return DiskTableConverters.GetDiskTypeDisplayLong(DiskModel);
            }
        }

        public virtual string PhysicalLocationDisplay
        {
            get
            {
                return DiskTableConverters.GetDiskPhysicalLocationDisplay(SystemData, DiskModel);
            }
        }

        /// <summary>
        /// The *EndDevice variants pass EndDeviceModel instead of DiskModel, so they still resolve
        /// when no disk was found.
        /// </summary>
        public virtual string PhysicalLocationDisplayEndDevice
        {
            get
            {
                return DiskTableConverters.GetDiskPhysicalLocationDisplay(SystemData, EndDeviceModel);
            }
        }

        public virtual string PortLocationDisplay
        {
            get
            {
                return DiskTableConverters.GetControllerPortForEndDevice(SystemData, EndDeviceModel);
            }
        }

        public virtual string LocationTypeDisplay
        {
            get
            {
                return DiskTableConverters.GetDiskLocationType(this.SystemData, DiskModel);
            }
        }

        /// <summary>
        /// Hinting takes priority over caching. A hinting-enabled disk that is not accelerated
        /// shows its hinting mode, and an accelerated disk with a cache model shows the cache mode.
        /// Both use the same localized wrapper, and any other case gives null.
        /// </summary>
        public string AccelerationModeDisplay
        {
            get
            {
                // The cache and hybrid view models are fetched before the disk check, so
                // SystemDataViewModel is read even when DiskModel is null.
                var cacheModel = this.SystemDataViewModel.Cache;
                var hintingModel = this.SystemDataViewModel.Hybrid;
                if (DiskModel == null)
                {
                    return null;
                }

                if (hintingModel != null && DiskModel.IsHintingEnabled && IsAccelerated == false)
                {
                    return string.Format(
                        L10N.IAStorViewModel.UV_10_5_6,
                        DiskTableConverters.GetDiskHintingModeDisplay(DiskModel));
                }
                else if (cacheModel != null && cacheModel.CacheModel != null && DiskModel.Usage == DiskUsageDomain.Accelerated)
                {
                    return string.Format(
                        L10N.IAStorViewModel.UV_10_5_6,
                        NvmTableConverters.GetCacheModeString(cacheModel.CacheModel, CultureInfo.CurrentCulture));
                }

                return null;
            }
        }

        public virtual string LocationTypeDisplayEndDevice
        {
            get
            {
                return DiskTableConverters.GetDiskLocationType(this.SystemData, this.EndDeviceModel);
            }
        }

        /// <summary>
        /// Falls back to a localized placeholder when the end device reports a null or empty serial
        /// number.
        /// </summary>
        public virtual string SerialNumberPossiblyNotAvailable
        {
            get
            {
                string serialNumberPossiblyNotAvailable = string.Empty;

                if (!string.IsNullOrEmpty(EndDeviceModel.SerialNumber) )
                {
                    serialNumberPossiblyNotAvailable = EndDeviceModel.SerialNumber;
                }
                else
                {
                    serialNumberPossiblyNotAvailable = L10N.IAStorViewModel.UV_3_0_20;
                }

                return serialNumberPossiblyNotAvailable;
            }
        }

        public virtual string ControllerSerialNumber
        {
            get
            {
                return EndDeviceModel.ControllerSerialNumber;
            }
        }

        public string PasswordProtectionStateDisplay
        {
           get
              {
                  return DiskTableConverters.GetDiskPasswordProtectedStateDisplay( DiskModel );
           }
        }

        /// <summary>
        /// A system disk that is not placed in a named array shows its type, its size and the
        /// system tag.
        /// </summary>
        public virtual string StatusGraphicDisplay
        {
            get
            {
                if ((DiskModel != null) && (DiskModel.IsSystemDisk))
                {
                    if ((DiskModel.Usage != DiskUsageDomain.Array) ||
                        string.IsNullOrEmpty(DiskModel.Array) )
                    {
                        return DiskTypeDisplay + " (" + DisplaySizeGB + ") (" + L10N.IAStorViewModel.UH_1_0_43 + ")";
                    }
                }

                // Otherwise, a named array member outside enterprise mode, or a disk whose state
                // and usage are both Unknown, shows only its size. Every other disk shows its type
                // and size.
                if ((DiskModel.Usage == DiskUsageDomain.Array && !UIHelper.IsRunningEnterprise() && !string.IsNullOrEmpty(DiskModel.Array)) ||
                    (DiskModel.State == DiskStateDomain.Unknown && DiskModel.Usage == DiskUsageDomain.Unknown))
                {
                    return DisplaySizeGB;
                }
                else
                {
                    return DiskTypeDisplay + " (" + DisplaySizeGB + ")";
                }
            }
        }

        public string WCDisplay
        {
            get
            {
                return DiskTableConverters.GetDiskWCDisplay(DiskModel);
            }
        }

        public string CommandQueuingTypeDisplay
        {
            get
            {
                return DiskTableConverters.GetDiskCommandQueuingTypeDisplay(DiskModel);
            }
        }

        #endregion Name

        /// <summary>
        /// Builds a UI automation id from "DiskOn" and the controller type. For a Pch controller,
        /// the controller id and port are appended, so converters returning 0 and 2 give
        /// DiskOnPchCtlr0Port2. Without a disk, SystemData or controller the id is
        /// DiskOnUnknownLocation.
        /// </summary>
        public override string AutomationName
        {
            get
            {
                string automationName = "DiskOn";
                string locationPart = "UnknownLocation";
                if(DiskModel != null && SystemData != null)
                {
                    ControllerData controller = SystemData.GetControllerForDisk(DiskModel);
                    if(controller != null)
                    {
                        locationPart = controller.ControllerType.ToString();
                        if(controller.ControllerType == ControllerDomain.Pch)
                        {
                            locationPart = locationPart + "Ctlr" + DiskTableConverters.GetControllerIdForEndDevice(SystemData, EndDeviceModel);
                            locationPart = locationPart + "Port" + DiskTableConverters.GetControllerPortForEndDevice(SystemData, EndDeviceModel);
                        }
                    }
                }

                return automationName + locationPart;
            }
        }

        /// <summary>
        /// Any text rendering of the view model therefore shows the same id that UI automation
        /// uses.
        /// </summary>
        public override string ToString()
        {
            return AutomationName;
        }

        public string HMBSupportedDisplay
        {
            get
            {
                // The cast with "as" gives null if the converter returns something other than a
                // string.
                return this._yesNoConverter.Convert(DiskModel.IsHmbSupported, null,
                                        L10N.IAStorViewModel.UV_14_0_35, CultureInfo.CurrentCulture) as string;
            }
        }

        public string HMBEnabledDisplay
        {
            get
            {
                return this._yesNoConverter.Convert(DiskModel.IsHmbEnabled, null,
                                        L10N.IAStorViewModel.UV_14_0_36, CultureInfo.CurrentCulture) as string;
            }
        }

        public string HMBMemoryDisplay
        {
            get
            {
                // Inserts the HMB size in megabytes into a localized format string, using the
                // current culture.
                return string.Format(CultureInfo.CurrentCulture, L10N.IAStorViewModel.UV_14_0_37, DiskModel.HmbMemorySizeInMegaBytes);
            }
        }

        #endregion DisplayStrings

        #region Column Relationships
        /// <summary>
        /// Virtual hook for refreshing links to other view models. Here it only refreshes Port, and
        /// CanMarkAsSpare cannot pass its port check until this has run.
        /// </summary>
        public virtual void UpdateRelationships()
        {
            UpdatePort();
        }

        /// <summary>
        /// ATAPI devices and disks use separate port lookups.
        /// </summary>
        private void UpdatePort()
        {
            if (DataHelper.IsAtapiDevice(EndDeviceModel))
            {
                this.Port = DataViewModelLookups.GetPortVMForAtapi(this);
            }
            else
            {
                this.Port = DataViewModelLookups.GetPortVMForDisk(this);
            }
            // When the lookup finds nothing, an empty PortViewModel is used instead, so Port is
            // never null after this method runs.
            if (this.Port == null)
            {
                this.Port = new PortViewModel();
            }
        }
        #endregion

        #region Commands

        #region MarkAsSpare

        /// <summary>
        /// The command calls CanMarkAsSpare to decide whether it is enabled and MarkAsSpare to run.
        /// </summary>
        public ICommand MarkAsSpareCommand
        {
            get
            {
                if (mMarkAsSpareCommand == null)
                {
                    mMarkAsSpareCommand = new RelayCommand(
                            param => this.MarkAsSpare(param),
                            param => this.CanMarkAsSpare(param)
                        );
                }
                return mMarkAsSpareCommand;
            }
        }

        /// <summary>
        /// Asks for confirmation in a Yes/No dialog and applies the spare action only on Yes. A
        /// null DiskModel does nothing.
        /// </summary>
        public void MarkAsSpare(object parameter)
        {
            if (DiskModel != null)
            {
                SimpleDialogViewModel dialog = new SimpleDialogViewModel(
                    L10N.IAStorViewModel.UD_1_0_86,
                    null,
                    "ManageDiskMarkSpare",
                    SimpleDialogButton.YesNo
                );
                dialog.AddContentItem(SimplePopupIcon.WarningImage, L10N.IAStorViewModel.UD_1_0_88);
                dialog.AddContentItem(SimplePopupIcon.NoImage, L10N.IAStorViewModel.UD_1_0_87);
                // No is the default button, so pressing Enter at once does not change the disk.
                dialog.NoButtonDefault = true;
                ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");
                // Result is read right after ShowDialog returns, so this check relies on the call
                // returning only once the dialog is closed.
                if (dialog.Result == System.Windows.Forms.DialogResult.Yes)
                {
                    DiskMarkAsSpareAction action = DiskMarkAsSpareAction.Create();
                    action.Disk = DiskModel;
                    // Runs asynchronously; the view model itself does not change here, and new
                    // disk state arrives later through UpdateDiskProperty.
                    ActionHelper.ApplyAsynchronousAction(action);
                }
            }
        }

        /// <summary>
        /// Command condition for MarkAsSpare() button
        /// Rule #1: must be Administrator, and the controllers must support changing disks to spare and back.
        /// Rule #2: the underlying controllers must support Rapid Recover.
        /// Rule #3: must support more than 2 disks even for RAID arrays.
        /// Rule #4: can't have more than 1 spare.
        /// Rule #5: must be JBOD in "Available" Mode, and have enough phys to support the spare.
        /// Rule #6: does not apply to hinting disks.
        /// Rule #7: a 2TB disk needs option ROM support for 2TB disks.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public virtual bool CanMarkAsSpare(object parameter)
        {
            // Rule #1A. 
            if (!Helper.AdminUser)
            {
                return false;
            }

            // Rule #1B.
            if (!SystemData.IsFeatureSupported(SystemFeaturesDomain.ModifyJbodToSpareAndBack, ParentControllers))
            {
                return false;
            }
            
            // Rule #2.
            if (!SystemData.IsFeatureSupported(SystemFeaturesDomain.RapidRecover, ParentControllers))
            {
                return false;
            }

            // Rule #3
            if(DataHelper.GetMaxRaidDisksOnControllers(ParentControllers) <= 2)
            {
                // Controllers whose largest RAID set holds at most two disks cannot take a spare.
                return false;
            }

            // Rule #4.
            if(DataHelper.GetNumberOfSpareDisks(SystemData, ParentControllers) >= 2)
            {
                // Reached once two or more spares already exist on the parent controllers; zero or
                // one existing spare passes this rule.
                return false;
            }

            // Rule #5.
            if (DiskModel.Usage != DiskUsageDomain.Jbod ||
                DiskModel.State != DiskStateDomain.Normal ||
                DiskModel.HybridNvmeDiskType != HybridNvmeDiskTypeDomain.NotAssigned ||
                DiskModel.IsSystemDisk == true)
            {
                // Only a normal-state, non-system disk with Jbod usage and no hybrid NVMe role may
                // become a spare.
                return false;
            }

            // Rule #5 cont. Check port count.
            if (!EnoughPortsForSpare())
            {
                // EnoughPortsForSpare counts phys through Port, so this rule fails while Port is
                // still null.
                return false;
            }

            // Rule #6.
            if (DiskModel.IsHintingEnabled)
            {
                return false;
            }

            //
            // Rule #7. Here we store the controller information for the 
            // conditional test.
            //
            ControllerData diskController = SystemData.GetControllerForDisk(DiskModel);
            // The disk's own controller, rather than the parent controller list, decides whether
            // the option ROM supports 2TB disks.
            if (DataHelper.DiskIs2Tb(DiskModel) &&                       // If the candidate is a 2T disk.
                 (DataHelper.OromSupports2TbDisks(SystemData, diskController) == false))      // && OROM doesn't support it.
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts the hard-disk phys on ports other than this disk's port, and among them those
        /// whose IsExternal matches this disk's port. At least two other phys are needed, and when
        /// CPo is supported the matching count must also be at least two. For example, three other
        /// phys with one match pass without CPo but fail with it. A null Port leaves both counts at
        /// 0.
        /// </summary>
        private bool EnoughPortsForSpare()
        {
            int physUsedByController = 0;
            int externalPhys = 0;
			
            foreach (PhyData phy in SystemData.PhyCollection)
            {
                if ((Port != null) && (Port.PortModel != null) && (phy != null) && (phy.Type == DeviceTypeDomain.HardDisk) && (phy.Port != Port.PortModel.Port))
                {
                    physUsedByController++;
                    if (phy.IsExternal == Port.IsExternal)
                    {
                        externalPhys++;
                    }
                }
            }

            // With fewer than two other hard-disk phys, both paths end in false, whatever the CPo
            // support.
            if (physUsedByController >= 2)
            {
                // On CPo, must have at least 2 physical exeternal connections.
                if (SystemData.IsFeatureSupported(SystemFeaturesDomain.CPo, ParentControllers))
                {
                    if (externalPhys >= 2)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        #endregion MarkAsSpare

        #region ResetToAvailable

        public ICommand ResetToAvailableCommand
        {
            get
            {
                if (mResetToAvailableCommand == null)
                {
                    mResetToAvailableCommand = new RelayCommand(
                            param => this.ResetToAvailable(param),
                            param => this.CanResetToAvailable(param)
                        );
                }
                return mResetToAvailableCommand;
            }
        }

        /// <summary>
        /// Unlike marking a disk as spare, turning it back into an available disk shows no
        /// confirmation dialog.
        /// </summary>
        public void ResetToAvailable(object parameter)
        {
            if (DiskModel != null)
            {
                DiskUnmarkAsSpareAction action = DiskUnmarkAsSpareAction.Create();
                action.Disk = DiskModel;
                ActionHelper.ApplyAsynchronousAction(action);
            }
        }

        /// <summary>
        /// Command condition for ResetToAvailable() button
        /// Rule #1, must be admin, 
        /// Rule #2, the controllers must support changing disks to spare and back,
        /// Rule #3, the disk must be a spare
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public virtual bool CanResetToAvailable(object parameter)
        {

            // Only disks with SpareOfflineRemoval usage count as spares for this rule.
            if (Helper.AdminUser && 
                SystemData.IsFeatureSupported(SystemFeaturesDomain.ModifyJbodToSpareAndBack, ParentControllers) &&
                DiskModel.Usage == DiskUsageDomain.SpareOfflineRemoval)
            {
                return true;
            }
            return false;
        }

        #endregion ResetToAvailable

        #region ClearDiskMetadata

        public ICommand ClearDiskMetadataCommand
        {
            get
            {
                if (mClearDiskMetadataCommand == null)
                {
                    mClearDiskMetadataCommand = new RelayCommand(
                            param => this.ClearDiskMetadata(param),
                            param => this.CanClearDiskMetadata(param)
                        );
                }
                return mClearDiskMetadataCommand;
            }
        }

        /// <summary>
        /// Follows the same confirm-then-apply pattern as MarkAsSpare, with a title and a subtitle,
        /// under the troubleshooting help topic.
        /// </summary>
        public void ClearDiskMetadata(object parameter)
        {
            if (DiskModel != null)
            {
                SimpleDialogViewModel dialog = new SimpleDialogViewModel(
                    L10N.IAStorViewModel.UD_1_0_311,
                    L10N.IAStorViewModel.UD_1_0_312,
                    "TroubleshootDisks",
                    SimpleDialogButton.YesNo
                );
                dialog.AddContentItem(SimplePopupIcon.WarningImage, L10N.IAStorViewModel.UD_1_0_313);
                dialog.NoButtonDefault = true;
                ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");
                if (dialog.Result == System.Windows.Forms.DialogResult.Yes)
                {
                    DiskClearMetadataAction action = DiskClearMetadataAction.Create();
                    action.Disk = DiskModel;
                    ActionHelper.ApplyAsynchronousAction(action);
                }
            }
        }

        /// <summary>
        /// Clear Disk Metadata Rule
        /// Administrators Only
        /// The controllers must support changing disks to spare and back
        /// 1. Can have out of sync disks which are not locked, failed or reporting an OEM event.
        /// 2. Can have array disks which don't belong to an array.
        /// 3. Can have removed disks.
        /// 4. For rule 2, the cache must not be busy.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public virtual bool CanClearDiskMetadata(object parameter)
        {
            // Without a cache view model there is no cache to be busy for rule 4.
            CacheViewModel cache = this.SystemDataViewModel.Cache;

            // The first clause takes removed disks. The second takes unlocked disks that are
            // initializing or out of sync and are neither OEM nor failed. The third takes disks
            // with array or failed-initialization usage that have no array name while the cache is
            // absent or idle. In the third clause, the unlocked requirement applies only to
            // failed-initialization usage.
            if (Helper.AdminUser &&
                SystemData.IsFeatureSupported(SystemFeaturesDomain.ModifyJbodToSpareAndBack, ParentControllers))
            {
                if ((DiskModel.State == DiskStateDomain.Removed) ||                 // Rule 3
                    (DiskModel.State != DiskStateDomain.Locked &&                   // Rule 1
                     (DiskModel.Usage == DiskUsageDomain.InitializingArray ||       // Rule 1
                      DiskModel.Usage == DiskUsageDomain.OutOfSync) &&              // Rule 1
                     (DiskModel.State != DiskStateDomain.Oem &&
                      DiskModel.State != DiskStateDomain.Failed)) ||
                    ((DiskModel.Usage == DiskUsageDomain.Array ||                   // Rule 2
                      (DiskModel.Usage == DiskUsageDomain.VolInitializationFailed &&
                       DiskModel.State != DiskStateDomain.Locked)) &&
                     string.IsNullOrEmpty(DiskModel.Array) &&                       // Rule 2
                     (cache == null || !cache.IsBusy)))                             // Rule 4
                {
                    return true;
                }
            }
            return false;
        }
        #endregion ClearDiskMetadata

        #region ResetToNormal

        public ICommand ResetToNormalCommand
        {
            get
            {
                if (mResetToNormalCommand == null)
                {
                    mResetToNormalCommand = new RelayCommand(
                            param => this.ResetToNormal(param),
                            param => this.CanResetToNormal(param)
                        );
                }
                return mResetToNormalCommand;
            }
        }

        public void ResetToNormal(object parameter)
        {
            if (DiskModel != null)
            {
                DiskMarkAsNormalAction action = DiskMarkAsNormalAction.Create();
                action.Disk = DiskModel;
                ActionHelper.ApplyAsynchronousAction(action);
            }
        }

        /// <summary>
        /// Only admins, and only on Failed disks. A failed disk that is not an array disk passes
        /// straight away.
        /// </summary>
        public bool CanResetToNormal(object parameter)
        {
            // Rule 1. Only Admins cand modify disk properties.
            if (Helper.AdminUser && DiskModel.State == DiskStateDomain.Failed)
            {
                if (DiskModel.Usage == DiskUsageDomain.Array)
                {
                    // Every volume linked to the disk is checked; null entries are skipped, and a
                    // single locked or uninitialized volume blocks the reset.
                    foreach (VolumeData volume in SystemData.GetVolumesForDisk(DiskModel))
                    {
                        if (volume != null)
                        {
                            if (volume.State == VolumeStateDomain.Locked ||
                                volume.State == VolumeStateDomain.Uninitialized)
                            {
                                // Do not allow mark as normal on RAID disks in a locked or uninitialized volume
                                // because these volumes cannot recover until every RAID disk has been marked
                                // non-failed.
                                return false;
                            }
                        }
                    }
                }
                return true;                
            }
            return false;
        }

        #endregion ResetToNormal

        #region Unlock

        /// <summary>
        /// Exposed as RelayCommand rather than ICommand; it is created on first read like the other
        /// commands.
        /// </summary>
        public RelayCommand UnlockCommand
        {
            get
            {
                if (mUnlockCommand == null)
                {
                    mUnlockCommand = new RelayCommand(
                            param => this.Unlock(param),
                            param => this.CanUnlock(param)
                        );
                }
                return mUnlockCommand;
            }
        }

        /// <summary>
        /// Opens the unlock dialog and passes it this view model; this method applies no action
        /// itself.
        /// </summary>
        public void Unlock(object parameter)
        {
            if (DiskModel != null)
            {
                UnlockDiskDialogViewModel dialog = new UnlockDiskDialogViewModel(
                    "ManageDiskUnlockDisk",
                    this
                );
                ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.UnlockDisk");
            }
        }

        /// <summary>
        /// Requires admin rights, a Locked disk, a password limit that is not reached and
        /// controller support. A null IsPasswordLimitReached passes, because only true blocks.
        /// </summary>
        public virtual bool CanUnlock(object parameter)
        {
            if (Helper.AdminUser && DiskModel.State == DiskStateDomain.Locked && DiskModel.IsPasswordLimitReached != true)
            {
                if (IsUnlockSupported)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion Unlock

        #region ResetSmart

        public ICommand ResetSmartCommand
        {
            get
            {
                if (mResetSmartCommand == null)
                {
                    mResetSmartCommand = new RelayCommand(
                            param => this.ResetSmart(param),
                            param => this.CanResetSmart(param)
                        );
                }
                return mResetSmartCommand;
            }
        }

        public void ResetSmart(object parameter)
        {
            if (DiskModel != null)
            {
                DiskResetSmartEventAction action = DiskResetSmartEventAction.Create();
                action.Disk = DiskModel;
                ActionHelper.ApplyAsynchronousAction(action);
            }
        }

        /// <summary>
        /// Enabled only for admins on disks in the Oem state.
        /// </summary>
        public virtual bool CanResetSmart(object parameter)
        {
            if (Helper.AdminUser && DiskModel.State == DiskStateDomain.Oem)
            {
                return true;
            }
            return false;
        }

        #endregion ResetSmart

        #region AccessFiles

        /// <summary>
        /// AccessFiles and HideFiles share one execute method and differ only in their enable rule.
        /// </summary>
        public virtual ICommand AccessFilesCommand
        {
            get
            {
                if (mAccessFilesCommand == null)
                {
                    mAccessFilesCommand = new RelayCommand(
                            param => this.ToggleRecoveryVolumeFiles(param),
                            param => this.CanAccessFiles(param)
                        );
                }
                return mAccessFilesCommand;
            }
        }

        #endregion AccessFiles

        #region HideFiles

        public ICommand HideFilesCommand
        {
            get
            {
                if (mHideFilesCommand == null)
                {
                    mHideFilesCommand = new RelayCommand(
                            param => this.ToggleRecoveryVolumeFiles(param),
                            param => this.CanHideFiles(param)
                        );
                }
                return mHideFilesCommand;
            }
        }

        #endregion HideFiles

        /// <summary>
        /// The base versions do nothing and report false, so both file commands stay disabled
        /// unless a derived class overrides them.
        /// </summary>
        public virtual void ToggleRecoveryVolumeFiles(object parameter)
        {
        }

        public virtual bool CanAccessFiles(object parameter)
        {
            return false;
        }

        public virtual bool CanHideFiles(object parameter)
        {
            return false;
        }
        #endregion

        #region Events

        /// <summary>
        /// Applies one changed disk property and raises notifications for the members that depend
        /// on it. A null property name is ignored.
        /// </summary>
        public void UpdateDiskProperty(string propertyName, object propertyValue)
        {
           if (propertyName != null)
           {
              if (propertyValue != null)
              {
                 // A non-null value is written through UpdateModelProperty before any
                 // notification, so listeners that re-read members see the new value.
                 UpdateModelProperty(DiskModel, propertyName, propertyValue);
                 OnPropertyChanged("PortLocationDisplay");
              }
              else if (propertyName == "Array")
              {
                 // A null value is honoured only for Array, where it clears the array name. Other
                 // null values change nothing, but they still raise the notifications below.
                 DiskModel.Array = null;
              }

              // The chain is keyed on the name alone, so a null value for one of these names still
              // triggers its refresh.
              if (propertyName == "TotalSize")
              {
                 OnPropertyChanged("DisplaySizeMB");
                 OnPropertyChanged("DisplaySizeGB");
                 OnPropertyChanged("LongNameMB");
                 OnPropertyChanged("LongNameGB");
              }
              else if (propertyName == "IsWriteCacheEnabled")
              {
                 OnPropertyChanged("WCDisplay");
              }
              else if (propertyName == "State")
              {
                 // On a State change, every member whose result reads State is refreshed,
                 // including the Can* names, so bindings re-query the command rules.
                 OnPropertyChanged("StorageStatusDisplay");
                 OnPropertyChanged("StatusDisplay");
                 OnPropertyChanged("Issue");
                 OnPropertyChanged("CanUnlock");
                 OnPropertyChanged("CanHideFiles");
                 OnPropertyChanged("CanAccessFiles");
                 OnPropertyChanged("CanResetSmart");
                 OnPropertyChanged("CanClearDiskMetadata");
                 OnPropertyChanged("CanMarkAsSpare");
                 OnPropertyChanged("CanResetToNormal");
                 OnPropertyChanged("IsRelated");
                 OnPropertyChanged("IsAccelerated");
                 OnPropertyChanged("IsSrtOnDisk");
              }
              else if (propertyName == "Usage")
              {
                 // Usage feeds status, display and array membership as well as most command rules,
                 // so they are all refreshed together.
                 OnPropertyChanged("StorageStatusDisplay");
                 OnPropertyChanged("UsageDisplay");
                 OnPropertyChanged("CanMarkAsSpare");
                 OnPropertyChanged("CanResetToAvailable");
                 OnPropertyChanged("CanHideFiles");
                 OnPropertyChanged("CanAccessFiles");
                 OnPropertyChanged("CanClearDiskMetadata");
                 OnPropertyChanged("CanResetSmart");
                 OnPropertyChanged("CanResetToNormal");
                 OnPropertyChanged("IsArrayDisk");
                 OnPropertyChanged("IsRelated");
                 OnPropertyChanged("IsAccelerated");
                 OnPropertyChanged("StatusGraphicDisplay");
                 OnPropertyChanged("IsSrtOnDisk");
              }
              else if (propertyName == "IsPasswordLimitReached")
              {
                 OnPropertyChanged("CanUnlock");
              }
              else if (propertyName == "IsSystemDisk")
              {
                 // Raising "DiskModel" refreshes bindings that go through the model object itself,
                 // not only the derived strings.
                 OnPropertyChanged("DiskModel");
                 OnPropertyChanged("UsageDisplay");
                 OnPropertyChanged("CanMarkAsSpare");
                 OnPropertyChanged("StatusGraphicDisplay");
                 OnPropertyChanged("IsArrayDisk");
              }
              else if (propertyName == "NvcMode" || propertyName == "TransitionProgress")
              {
                 // Either value can change the acceleration mode text, so both refresh it.
                 OnPropertyChanged("AccelerationModeDisplay");
              }
           }
        }

        /// <summary>
        /// Applies one changed end-device property; null values are not written. "EndDeviceModel"
        /// is raised for every non-null name, so all bindings through the end device refresh.
        /// </summary>
        public void UpdateEndDeviceProperty(string propertyName, object propertyValue)
        {
            if(propertyName != null)
            {
                if(propertyValue != null)
                {
                    UpdateModelProperty(EndDeviceModel, propertyName, propertyValue);
                }

                if(propertyName == "Controller")
                {
                    // This runs after the model update, so the lookup uses the new Controller
                    // value when re-registering the parent controller.
                    SetParentController(SystemData.GetController(EndDeviceModel.Controller));
                }

                OnPropertyChanged("EndDeviceModel");
            }
        }
        #endregion
    }

    /// <summary>
    /// Sorts by port, like "port 0" "port 1" "port 10"
    /// </summary>
    public sealed class SortDiskByPortName : IComparer<DiskViewModel>
    {
        /// <summary>
        /// When both items have ports, the decision is passed to SortPortByPortName. Otherwise,
        /// items that are null or lack a Port sort after those that have one, and two such items
        /// compare equal. For example, a portless x against a y on port 1 gives 1, so x goes later.
        /// </summary>
        public int Compare(DiskViewModel x, DiskViewModel y)
        {
            int result = 0;
            if (x != null && x.Port != null && y != null && y.Port != null)
            {
                // A new port comparer is created on each comparison that reaches this branch.
                SortPortByPortName comparer = new SortPortByPortName();
                result = comparer.Compare(x.Port, y.Port);
            }
            else if (x == null || x.Port == null)
            {
                if (y == null || y.Port == null)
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
                // Reached only when x has a Port and y is null or has none, so x sorts first.
                result = -1;
            }
            return result;
        }
    }
}
