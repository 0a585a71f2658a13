using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using static IAStorViewModel.StorageActionHelper;
using IAStorUtil;
using PSI;
using IAStorViewModel.DialogViewModels;
using IAStorViewModel.PageViewModels;
using IAStorViewModel.L10N;
using static IAStorViewModel.L10N.IAStorViewModel;
using StorageCommon;
using IAStorViewModel.Enums;
using System.Globalization;
using System.Windows.Forms;

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// Handles all the controller type settings.
    /// </summary>
    public class ControllerViewModel : BaseDataViewModel
    {
        //-------------------------------------
        // DATA
        //-------------------------------------
        #region public vars

        /// <summary>
        /// A psi ControllerData model reference
        /// </summary>
        public ControllerData ControllerModel { get; private set; }

        /// <summary>
        /// All arrays on this controller
        /// </summary>
        public ObservableCollection<ArrayViewModel> Arrays { get; private set; }

        /// <summary>
        /// Phsyical devices (All Array and NonArray Disks)
        /// </summary>
        public ObservableCollection<BaseViewModel> EndDevices { get; private set; }

        /// <summary>
        /// All non-array disks on controller.
        /// </summary>
        public SortedObservableCollection<DiskViewModel> NonArrayDisks { get; private set; }

        /// <summary>
        /// All array disks.
        /// </summary>
        public SortedObservableCollection<DiskViewModel> ArrayDisks { get; private set; }

        /// <summary>
        /// The storage caching volume associated with this controller (if any).
        /// </summary>
        public CacheViewModel Cache { get; private set; }

        /// <summary>
        /// Refers to the data that would be required by the Optane
        /// </summary>
        public NgsaViewModel NgsaDataVM { get; private set; }

        /// <summary>
        /// Returns the Hybrid Hinting VM, otherwise null.
        /// </summary>
        public HybridHintViewModel HybridModel
        {
            get
            {
                return SystemDataViewModel.Hybrid;
            }
        }

        /// <summary>
        /// Gets the collection of data model instances bound to the SRT drag-and-drop view.
        /// </summary>
        public SrtPageViewModel SrtModel
        {
            get
            {
                return SystemDataViewModel.Srt;
            }
        }

        /// <summary>
        /// Gets a collection of all disks on the controller that are not in an array and not
        /// already accelerated.
        /// </summary>
        public Collection<DiskViewModel> AllAvailableDisksOnController
        {
            get
            {
                Collection<DiskViewModel> availableDisksOnController = new Collection<DiskViewModel>();
                // This returns a new Collection on every read, holding all non-array disks
                // including hot spares and accelerated disks. Changes to it do not affect
                // NonArrayDisks.
                foreach (DiskViewModel diskVM in NonArrayDisks)
                {
                    availableDisksOnController.Add(diskVM);
                }
                return availableDisksOnController;
            }
        }
        public Collection<DiskViewModel> AllAvailableNonSrtDisksOnController
        {
            get
            {
                Collection<DiskViewModel> availableDisksOnController = new Collection<DiskViewModel>();
                foreach (DiskViewModel diskVM in NonArrayDisks)
                {
                    // Disks that are already accelerated are left out, so only non-array disks
                    // that are still free for SRT remain.
                    if (!diskVM.IsAccelerated)
                    {
                        availableDisksOnController.Add(diskVM);
                    }
                }
                return availableDisksOnController;
            }
        }
        /// <summary>
        /// Optical drive collection
        /// </summary>
        public ObservableCollection<AtapiDeviceViewModel> AtapiDevices { get; private set; }

        /// <summary>
        /// All ports that are not unused on controller.
        /// </summary>
        public SortedObservableCollection<PortViewModel> Ports { get; private set; }

        /// <summary>
        /// All ports that are not populated ports on the controller.
        /// </summary>
        public SortedObservableCollection<PortViewModel> UnusedPorts { get; private set; }

        /// <summary>
        /// All Arrays with Status.
        /// </summary>
        public ObservableCollection<ArrayViewModel> ArraysWithStatus { get; private set; }
        /// <summary>
        /// All Disks with Status.
        /// </summary>
        public ObservableCollection<DiskViewModel> DisksWithStatus { get; private set; }

        /// <summary>
        /// All array volumes on controller
        /// </summary>
        public Collection<VolumeViewModel> Volumes { get; private set; }

        /// <summary>
        /// All raid levels on controller
        /// </summary>
        public Collection<RaidLevelViewModel> RaidLevels { get; private set; }

        /// <summary>
        /// Indicates whether the create options need to be updated.
        /// </summary>
        public bool CreateUpdateRequired { get; set; }

        #endregion public vars

        #region public properties

        /// <summary>
        /// Automation name for UI effectiveness
        /// </summary>
        public override string AutomationName
        {
            get
            {
                string controllerType = "";
                // The result is "SATAController" for SATA controllers and "Controller" for all
                // others, or when no model is set.
                string controllerDefault = "Controller";
                if (ControllerModel != null && ControllerModel.ControllerType == ControllerDomain.SATA)
                {
                    controllerType = "SATA";
                }
                return controllerType + controllerDefault;
            }
        }

        public string ControllerTypeDisplay
        {
            get
            {
                return IAStorUtil.TableConverters.ControllerTableConverters.GetControllerTypeDisplay(ControllerModel);
            }
        }

        public string ControllerModeDisplay
        {
            get
            {
                return IAStorUtil.TableConverters.ControllerTableConverters.GetControllerModeDisplay(this.SystemData, ControllerModel);
            }
        }

        public string ControllerStatusDisplay
        {
            get
            {
                return IAStorUtil.TableConverters.ControllerTableConverters.GetControllerStatusDisplay(this.SystemData, ControllerModel);
            }
        }

        public string ControllerLocationDisplay
        {
            get
            {
                return IAStorUtil.TableConverters.ControllerTableConverters.GetControllerLocationDisplay(ControllerModel);
            }
        }

        /// <summary>
        /// Returns Y (enabled), N (disabled), N/A (not supported) from IsReadPatrolDisabled boolean property.
        /// </summary>
        public string ControllerReadPatrolDisplay
        {
            get
            {
                return IAStorUtil.TableConverters.ControllerTableConverters.GetControllerReadPatrolDisplay(ControllerModel);
            }
        }

        /// <summary>
        /// Reads whether or not read patrol is supported on the
        /// controller content.  If FALSE read patrol buttons are not visible.
        /// </summary>
        public bool IsReadPatrolSupported
        {
            get
            {
                return SystemData.IsFeatureSupported(SystemFeaturesDomain.ReadPatrol, ControllerModel);
            }
        }

        /// <summary>
        /// Returns Y (enabled), N (disabled), N/A (not supported) from IsRohiDisabled boolean property.
        /// </summary>
        public string ControllerAutoRebuildDisplay
        {
            get
            {
                return IAStorUtil.TableConverters.ControllerTableConverters.GetControllerAutoRebuildDisplay(ControllerModel);
            }
        }

        public bool IsAutoRebuildSupported
        {
            get
            {
                return SystemData.IsFeatureSupported(SystemFeaturesDomain.AutoRebuild, this.ControllerModel);
            }
        }

        public bool IsHardwareAccelerationSupported
        {
            get
            {
                return SystemData.IsFeatureSupported(SystemFeaturesDomain.HardwareAcceleration, this.ControllerModel);
            }
        }

        /// <summary>
        /// Count of all available disks which are hot spares
        /// </summary>
        public int SpareCount
        {
            get
            {
                int spareCount = 0;

                foreach (DiskViewModel disk in AllAvailableDisksOnController)
                {
                    // Hot spares are counted among non-array disks only. Together with
                    // AvailableDiskCount, this adds up to NonArrayDisks.Count.
                    if (disk.DiskModel.Usage == DiskUsageDomain.HSP)
                    {
                        ++spareCount;
                    }
                }

                return spareCount;
            }
        }

        /// <summary>
        /// Count of all available disks which are not hot spares
        /// </summary>
        public int AvailableDiskCount
        {
            get
            {
                int availableCount = 0;

                foreach (DiskViewModel disk in AllAvailableDisksOnController)
                {
                    if (disk.DiskModel.Usage != DiskUsageDomain.HSP)
                    {
                        ++availableCount;
                    }
                }

                return availableCount;
            }
        }

        /// <summary>
        /// Ugly hack to tell BaseDataViewModelTemplateSelector to
        /// use the parity ratio template, remove once we can restructure the UI
        /// </summary>
        public DiskTypeDomain ControllerType { get; set; }

        /// <summary>
        /// A string representing the vendor id.
        /// </summary>
        public string VendorIdDisplay
        {
            get
            {
                // The vendor ID is shown in uppercase hex without a prefix; for example, 4660
                // displays as 1234.
                return String.Format(CultureInfo.CurrentCulture, "{0:X}", ControllerModel.VendorId);
            }
        }

        /// <summary>
        /// A string representing the device id.
        /// </summary>
        public string DeviceIdDisplay
        {
            get
            {
                return String.Format(CultureInfo.CurrentCulture, "{0:X}", ControllerModel.DeviceId);
            }
        }

        /// <summary>
        ///Verify Repair Scheduler View Model.
        /// </summary>
        private PreferencesVerifyRepairSchedulerViewModel mVerifyRepairViewModel;
        public PreferencesVerifyRepairSchedulerViewModel VerifyRepairViewModel
        {
            get
            {
                return mVerifyRepairViewModel;
            }
            set
            {
                mVerifyRepairViewModel = value;
            }
        }
        /// <summary>
        /// Returns which accel is active or none
        /// </summary>
        public AccelerationType ActiveAcceleration
        {
            get
            {
                // Optane takes priority over caching. Any NGSA status other than Disabled or
                // Offline counts as active, even when a cache is also on.
                if (NgsaDataVM != null && NgsaDataVM.Status != NgsaStatusEnum.Disabled && NgsaDataVM.Status != NgsaStatusEnum.Unknown)
                {
                    // Does this derive from the states of the Optane Disk/Volume
                    return AccelerationType.OptaneAccel;
                }
                else if (this.Cache != null && Cache.IsCacheOn)
                {
                    // Does this derive from the states of the Cache/StorageVolume
                    return AccelerationType.CachingAccel;
                }
                // Else return no accelerator active
                return AccelerationType.NoneActive;
            }
        }

        /// <summary>
        /// checks whether optane disk pair is present or not.
        /// </summary>
        public bool IsOptaneDiskPairPresent
        {
            get
            {
                // return false if state is Disabled or NGSA data is null
                return NgsaDataVM?.IsOptaneDiskPairPresent ?? false;
            }
        }

        /// <summary>
        /// Gets remaining raid volume count.
        /// </summary>
        public uint RemainingRaidVolumeCountAvailable
        {
            get
            {
                // Value throws if the controller reports no remaining-volume count, so this
                // property assumes the field is always set.
                return ControllerModel.RemainingRaidVolumeCountAvailable.Value;
            }
        }

        /// <summary>
        /// Gets ngsa raid count value.
        /// </summary>
        public uint NgsaRaidCountValue
        {
            get
            {
                // Like RemainingRaidVolumeCountAvailable, this assumes NgsaRaidCountValue always
                // has a value.
                return ControllerModel.NgsaRaidCountValue.Value;
            }
        }

        #endregion public properties

        //-------------------------------------
        // METHODS
        //-------------------------------------
        #region public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ct">Controller model</param>
        /// <param name="parentContainer">Parent controller container</param>
        public ControllerViewModel(ControllerData ct, ICollection<ControllerViewModel> parentContainer) : base(ct.ControllerID)
        {
            // The controller adds itself to the parent container before initialization. If
            // initialization ends the process, the container already holds it.
            if (parentContainer != null)
            {
                parentContainer.Add(this);
            }

            InitializeController(ct);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ct">Controller model</param>
        public ControllerViewModel(ControllerData ct) : base(ct.ControllerID)
        {
            InitializeController(ct);
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public ControllerViewModel(ControllerViewModel copy) : this(copy.ControllerModel)
        {

        }

        /// <summary>
        /// Initializes the controller.
        /// </summary>
        private void InitializeController(ControllerData ct)
        {
            // The guard makes initialization run at most once per instance, even though each
            // constructor calls this method.
            if (_initialized)
            {
                return;
            }
            _initialized = true;

            // Collection notifications are routed by the runtime type of the table data.
            // UpdateCollection throws NotImplementedException for any type missing from this map,
            // so a new device type needs an entry here.
            _collectionUpdateDictionary = new Dictionary<Type, CollectionUpdateInvoke>
            {
                { typeof(NvcData), UpdateCacheCollection },
                { typeof(RaidTypeData), UpdateRaidLevelCollection },
                { typeof(DiskData), UpdateDiskCollection },
                { typeof(EndDeviceData), UpdateAtapiCollection },
                { typeof(VolumeData), UpdateVolumeCollection },
                { typeof(ArrayData), UpdateArrayCollection },
                { typeof(PhyData), UpdatePortCollection },
                { typeof(NgsaDiskPairData), UpdateNgsaDiskPairCollection }
            };

            this.ControllerModel = ct;

            EndDevices = new ObservableCollection<BaseViewModel>();

            Arrays = new ObservableCollection<ArrayViewModel>();
            Volumes = new Collection<VolumeViewModel>();
            RaidLevels = new Collection<RaidLevelViewModel>();
            NonArrayDisks = new SortedObservableCollection<DiskViewModel>();
            ArrayDisks = new SortedObservableCollection<DiskViewModel>();
            AtapiDevices = new ObservableCollection<AtapiDeviceViewModel>();
            Ports = new SortedObservableCollection<PortViewModel>();
            UnusedPorts = new SortedObservableCollection<PortViewModel>();
            ArraysWithStatus = new ObservableCollection<ArrayViewModel>();
            DisksWithStatus = new ObservableCollection<DiskViewModel>();

            Header = UV_1_0_13;
            HelpLink = mControllerHelpLink;

            // Ports are generated first, then end devices, RAID levels, volumes and arrays.
            // Relationships between them are not set here but later in UpdateDeviceRelationships.
            generatePortList(SystemData.GetPhysForController(this.ControllerModel));
            generateEndDeviceList(SystemData.EndDeviceCollection);
            generateRaidLevelList(SystemData.GetSupportedRaidTypes(this.ControllerModel));
            generateVolumeList(SystemData.VolumeCollection);
            generateArrayList(SystemData.ArrayCollection);

            // Caching and NGSA devices are looked for only on SATA controllers. On other
            // controllers Cache and NgsaDataVM stay null, and ActiveAcceleration reports
            // NoneActive.
            if (ControllerModel.ControllerType == ControllerDomain.SATA)
            {
                generateCacheDevice(SystemData.NvcCollection);
                generateNgsaDevice(SystemData.NGSACollection);
            }

            string driverVersion;
            // Building any controller view model runs the driver compatibility check. If it fails,
            // the dialog's callback ends the process with exit code 1 whatever the user picks.
            if (IsDriverNotSupported(out driverVersion))
            {
                // Exit code 1 ends the whole application, not only this controller's view.
                ShowSimpleDialog(String.Format(U_1_0_391, driverVersion), SimpleDialogButton.Ok, proceed =>
                {
                    System.Environment.Exit(1);
                }, true);
            }
        }

        /// <summary>
        /// Helper for the constructor which adds all the valid physical ports.
        /// </summary>
        /// <param name="controllerPhyList"></param>
        private void generatePortList(IEnumerable<PhyData> controllerPhyList)
        {
            // Add controller phys
            foreach (PhyData phy in controllerPhyList)
            {
                // Only hard-disk phys become ports. Each one goes into Ports, and it also goes
                // into UnusedPorts unless IsPopulated is known to be true.
                if (phy.Type == DeviceTypeDomain.HardDisk)
                {
                    PortViewModel portVM = new PortViewModel(phy);
                    Ports.Add(portVM);
                    // A null IsPopulated counts as unused here, so ports whose population is
                    // unknown are listed in UnusedPorts.
                    if (phy.IsPopulated.HasValue)
                    {
                        if (phy.IsPopulated.Value)
                        {
                            continue;
                        }
                    }
                    UnusedPorts.Add(portVM);
                }
            }
        }

        /// <summary>
        /// This helper function for the constructor adds all the end devices.
        /// </summary>
        /// <param name="endDeviceList"></param>
        private void generateEndDeviceList(IEnumerable<EndDeviceData> endDeviceList)
        {
            foreach (EndDeviceData endDevice in endDeviceList)
            {
                // This assumes every end device has a controller. A null result from
                // GetControllerForEndDevice throws here, unlike the null-tolerant checks in the
                // property updaters.
                if (SystemData.GetControllerForEndDevice(endDevice).ControllerID == this.ControllerModel.ControllerID)
                {
                    if (DataHelper.IsAtapiDevice(endDevice))
                    {
                        // adds all the end devices for generics, tape drives, optical drives.
                        AtapiDevices.Add(new AtapiDeviceViewModel(endDevice));
                    }
                    else
                    {
                        // adds all the end devices, hard drives, etc.
                        List<DiskData> disk = SystemData.GetDisksForEndDevice(endDevice);
                        // The first disk decides which list the device joins. A device with no
                        // disk records is left out of both lists.
                        if (disk.Count > 0)
                        {
                            // An empty or null Array name means the disk is not part of an array.
                            if (String.IsNullOrEmpty(disk[0].Array))
                            {
                                NonArrayDisks.Add(new DiskViewModel(endDevice));
                            }
                            else
                            {
                                // ArrayDisks is typed as DiskViewModel, but every element added is
                                // an ArrayDiskViewModel. UpdateDeviceRelationships and
                                // UnselectAllItems cast to that type.
                                ArrayDisks.Add(new ArrayDiskViewModel(endDevice));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function is a helper for the constructor which adds all the raid levels.
        /// </summary>
        /// <param name="raidTypeList"></param>
        private void generateRaidLevelList(IEnumerable<RaidTypeData> raidTypeList)
        {
            // The NH level is always excluded from the normal RAID list. It is added below only
            // when Optane acceleration is supported, so it appears at most once.
            if (SystemData.IsFeatureSupported(SystemFeaturesDomain.VolumesAndArrays, ControllerModel))
            {
                // adds all the raid levels if volumes and arrays can be supported for this controller.
                foreach (RaidTypeData raidType in raidTypeList.Where(rt => rt.RaidLevel != RaidLevelDomain.NH))
                {
                    RaidLevels.Add(new RaidLevelViewModel(raidType));
                }
            }
            if (SystemData.IsFeatureSupported(SystemFeaturesDomain.OptaneAcceleration, ControllerModel))
            {
                // adds non hotspare level if it can be supported for this controller.
                if (raidTypeList.Any(rt => rt.RaidLevel == RaidLevelDomain.NH))
                {
                    // First cannot throw here because the Any check above ensures an NH entry
                    // exists.
                    RaidTypeData nhRt = raidTypeList.First(rt => rt.RaidLevel == RaidLevelDomain.NH);
                    RaidLevels.Add(new RaidLevelViewModel(nhRt));
                }
            }
        }

        /// <summary>
        /// This function is a helper for the constructor which adds all the volumes.
        /// It also adds recovery volumes if its slected from the raid levels.
        /// </summary>
        /// <param name="volumeList"></param>
        private void generateVolumeList(IEnumerable<VolumeData> volumeList)
        {
            foreach (VolumeData volume in volumeList)
            {
                // A volume that spans controllers is included when this controller is one of them.
                // Nothing is listed when the controller lacks volume and array support.
                if (DataHelper.ContainsController(SystemData.GetControllersForVolume(volume), ControllerModel) &&
                    SystemData.IsFeatureSupported(SystemFeaturesDomain.VolumesAndArrays, ControllerModel))
                {
                    // add recovery volume if it has one otherwise it's an all other volume
                    if (SystemData.GetRaidType(volume.RaidType).RaidLevel == RaidLevelDomain.OneE)
                    {
                        Volumes.Add(new RecoveryVolumeViewModel(volume));
                    }
                    else
                    {
                        Volumes.Add(new VolumeViewModel(volume));
                    }
                }
            }
        }

        /// <summary>
        /// This function is a helper for the constructor which adds all the arrays.
        /// </summary>
        /// <param name="arrayList"></param>
        private void generateArrayList(IEnumerable<ArrayData> arrayList)
        {
            foreach (ArrayData array in arrayList)
            {
                if (DataHelper.ContainsController(SystemData.GetControllersForArray(array), ControllerModel) &&
                    SystemData.IsFeatureSupported(SystemFeaturesDomain.VolumesAndArrays, ControllerModel))
                {
                    Arrays.Add(new ArrayViewModel(array));
                }
            }
        }

        /// <summary>
        /// This function is a helper for the constructor which adds all the cache devices.
        /// </summary>
        /// <param name="nvcList"></param>
        private void generateCacheDevice(IEnumerable<NvcData> nvcList)
        {
            foreach (NvcData nvc in nvcList)
            {
                ControllerData controller = SystemData.GetControllerForNvc(nvc);
                if (controller != null && controller.ControllerID == this.ControllerModel.ControllerID)
                {
                    Cache = new CacheViewModel(nvc);
                    // Only the first caching device on this controller is kept. Any later match is
                    // ignored.
                    break;
                }
            }
        }

        /// <summary>
        /// This function is a helper for the constructor which adds all the cache devices.
        /// </summary>
        /// <param name="ngsaList"></param>
        private void generateNgsaDevice(IEnumerable<NGSAData> ngsaList)
        {
            foreach (NGSAData ngsa in ngsaList)
            {
                ControllerData controller = SystemData.GetControllerForNGSA(ngsa);
                if (controller != null && controller.ControllerID == this.ControllerModel.ControllerID)
                {
                    NgsaDataVM = new NgsaViewModel(ngsa);
                    // As with the cache, only the first NGSA entry on this controller becomes
                    // NgsaDataVM.
                    break;
                }
            }
        }

        /// <summary>
        /// Updates relationships for all the disks, and volumes on this controller.
        /// </summary>
        public void UpdateDeviceRelationships()
        {
            foreach (AtapiDeviceViewModel atapiDevice in AtapiDevices)
            {
                atapiDevice.UpdateRelationships();
            }

            foreach (DiskViewModel disk in NonArrayDisks)
            {
                disk.UpdateRelationships();
            }

            foreach (DiskViewModel arrDisk in ArrayDisks)
            {
                ((ArrayDiskViewModel)arrDisk).UpdateRelationships();
            }

            foreach (VolumeViewModel volume in Volumes)
            {
                volume.UpdateRelationships();
            }

            foreach (ArrayViewModel array in Arrays)
            {
                array.UpdateRelationships();
            }

            if (SrtModel != null)
            {
                // The SRT relationships are refreshed only when there is something for the SRT
                // view to show: a caching device with caching support, or a hybrid model with
                // hinting support.
                if ((IsCachingSupported && Cache != null) || (IsHybridHintingSupported && HybridModel != null))
                {
                    SrtModel.UpdateRelationships();
                }
            }

            // The derived lists are rebuilt last because they read the view models whose
            // relationships were just updated.
            UpdatePhysicalDeviceList();
            UpdateArraysWithStatusList(null);
            UpdateDisksWithStatusList();
        }

        /// <summary>
        /// Create the Verify Repair Sceduler View Model during the initialization.
        /// </summary>
        public void InitializeVerifyRepairSchedulerViewModel()
        {
            mVerifyRepairViewModel = new PreferencesVerifyRepairSchedulerViewModel();
            // Settings are recreated with the settings object's own Create method, the same step
            // the volume updaters repeat after each change.
            mVerifyRepairViewModel.VerifyRepairView.Settings = mVerifyRepairViewModel.VerifyRepairView.Settings.Create();
        }

        /// <summary>
        /// Returns true if the installed driver is not supported on any controller.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool IsDriverNotSupported(out string version)
        {
            version = string.Empty;

            PsiSystemDataModel systemData = PsiSystemDataModel.Create();
            var assemblyVersion = SystemReportProvider.AssemblyVersion;
            IEnumerable<string> compatibleControllerIds = systemData.ControllerCollection
                .Where(x => x.ControllerType == ControllerDomain.SATA && !x.NotCompatibleWithDriver)
                .Select(x => x.Controller);

            // A single compatible SATA controller anywhere in the system is enough for the driver
            // to count as supported. Controllers of other types are never considered.
            if (compatibleControllerIds.Any())
            {
                return false;
            }

            IEnumerable<string> notCompatibleControllerIds = systemData.ControllerCollection
                .Where(x => x.ControllerType == ControllerDomain.SATA && x.NotCompatibleWithDriver)
                .Select(x => x.Controller);

            // The version text is taken from the first controller version record that belongs to
            // an incompatible SATA controller. If none matches, version stays an empty string.
            IEnumerable<VersionData> notCompatibleController = systemData.VersionCollection
                .Where(x => x.Component == ComponentDomain.Controller && notCompatibleControllerIds.Contains(x.ID));

            if (notCompatibleController.Any())
            {
                version = string.Format(U_1_0_392, notCompatibleController.First().VersionString.ToString(), assemblyVersion);
            }

            // This returns true only when no compatible SATA controller exists and at least one
            // incompatible one does. With no SATA controllers at all, it returns false.
            if (compatibleControllerIds.Any() == false && notCompatibleControllerIds.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method is used to select the first item from the list.
        /// </summary>
        /// <returns></returns>
        public bool SelectFirstItem()
        {
            // The selection order is the first volume of the first array, then the first non-array
            // disk, then the first optical device, then the first port. It returns false only when
            // all of these are empty.
            if (Arrays.Count > 0 && Arrays[0].ArrayVolumes.Count > 0)
            {
                SystemDataViewModel.SelectItem(Arrays[0].ArrayVolumes[0]);
                return true;
            }
            else if (AllAvailableDisksOnController.Count > 0)
            {
                SystemDataViewModel.SelectItem(AllAvailableDisksOnController[0]);
                return true;
            }
            else if (AtapiDevices.Count > 0)
            {
                SystemDataViewModel.SelectItem(AtapiDevices[0]);
                return true;
            }
            else if (Ports.Count > 0)
            {
                SystemDataViewModel.SelectItem(Ports[0]);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Call this method to unselect all items in this controller, except the one
        /// passed in specified by the current table.
        /// </summary>
        /// <param name="table"></param>
        public void UnselectAllItems(BaseDataViewModel table)
        {
            // A null table leaves every item's current state unchanged. Use the parameterless
            // overload to clear them all.
            if (table != null)
            {
                // make all other tables except the current one non-current
                foreach (ArrayViewModel array in Arrays)
                {
                    if (array.Id != table.Id)
                    {
                        array.IsCurrent = false;
                        // Arrays other than the current table are also told about the table, so a
                        // volume inside an array can stay selected while the array itself stops
                        // being current.
                        array.SelectItem(table);
                    }
                }
                foreach (DiskViewModel disk in NonArrayDisks)
                {
                    if (disk.Id != table.Id)
                    {
                        disk.IsCurrent = false;
                    }
                }
                foreach (ArrayDiskViewModel disk in ArrayDisks)
                {
                    if (disk.Id != table.Id)
                    {
                        disk.IsCurrent = false;
                    }
                }
                foreach (AtapiDeviceViewModel optical in AtapiDevices)
                {
                    if (optical.Id != table.Id)
                    {
                        optical.IsCurrent = false;
                    }
                }
                foreach (PortViewModel port in Ports)
                {
                    if (port.Id != table.Id)
                    {
                        port.IsCurrent = false;
                    }
                }
                if (Cache != null && Cache.Id != table.Id)
                {
                    Cache.IsCurrent = false;
                }
            }
        }

        /// <summary>
        /// Call this method to unselect all Controller items.
        /// </summary>
        public void UnselectAllItems()
        {
            foreach (ArrayViewModel array in Arrays)
            {
                array.IsCurrent = false;
            }
            foreach (DiskViewModel disk in ArrayDisks)
            {
                ((ArrayDiskViewModel)disk).IsCurrent = false;
            }
            foreach (DiskViewModel disk in NonArrayDisks)
            {
                disk.IsCurrent = false;
            }
            foreach (AtapiDeviceViewModel device in AtapiDevices)
            {
                device.IsCurrent = false;
            }
            foreach (PortViewModel port in Ports)
            {
                port.IsCurrent = false;
            }
        }

        /// <value>
        ///Indicates whether the AHCI driver and controller necessary to support the Srt UI are in the system
        ///</value>
        public bool IsCachingSupported => SystemData.IsFeatureSupported(SystemFeaturesDomain.CachingAcceleration, ControllerModel);

        /// <summary>
        /// Indicates whether the Optane is supported in the system or not, Optane = NGSA
        /// </summary>
        public bool IsNgsaSupported => SystemData.IsFeatureSupported(SystemFeaturesDomain.OptaneAcceleration, ControllerModel);

        public bool IsOptaneTabVisible
        {
            get
            {
                if (!IsNgsaSupported)
                {
                    return false;
                }

                // This throws if Optane is supported but no NGSA entry was found, because
                // NgsaDataVM is then null. The tab is hidden when NGSA is disabled and fewer RAID
                // volume slots remain than NGSA needs.
                if ((NgsaDataVM.Status == NgsaStatusEnum.Disabled) && (RemainingRaidVolumeCountAvailable < NgsaRaidCountValue))
                {
                    return false;
                }

                return true;
            }
        }

        /// <value>
        /// Indicates whether the RST driver and controller necessary to support hybrid hinting
        /// are in the system.
        ///</value>
        public bool IsHybridHintingSupported => AllAvailableDisksOnController.Any(diskVm => diskVm.DiskModel.IsSshd && !diskVm.IsAccelerated);

        public bool IsHybridHintingEnabled => AllAvailableDisksOnController.Any(diskVm => diskVm.DiskModel.IsHintingEnabled);

        /// <value>
        /// Indicates whether the RST driver and controller necessary to support RST
        /// are in the system, have an SRT UI state that says you can accelerate or you can
        /// accelerate with force, and the backing store is not part of a Recovery Volume
        /// ///</value>
        public bool CanAccelerate
        {
            get
            {
                // Acceleration is refused whenever a recovery volume exists anywhere in the
                // system. A missing Cache also means false.
                if (IsCachingSupported && !DataHelper.HasRecoveryVolumeOnSystem(SystemData))
                {
                    return Cache?.CanAccelerate ?? false;
                }

                return false;
            }
        }

        /// <value>
        /// Indicates whether the RST or IRRP driver and controller necessary to support
        /// caching or hinting are in the system, have an SRT UI state that says you can
        /// accelerate or you can accelerate with force, and the backing store is not part
        /// of a Recovery Volume
        ///</value>
        public bool CanAccelerateOrHint => (IsHybridHintingSupported || CanAccelerate);

        /// <value>
        /// Indicates whether the controller supports volumes and arrays
        ///</value>
        public bool IsRaidSupported => SystemData.IsFeatureSupported(SystemFeaturesDomain.VolumesAndArrays, ControllerModel);

        /// <summary>
        /// Checks whether the controller is capable to create a new volume.
        /// This checker checks all the system features, the maximum volume per controller
        /// cap, the number of existed volumes, whether the recovery volume is existed and
        /// is the controller type and raid type matching with each other.
        /// </summary>
        /// <param name="checkByControllerType"></param>
        /// <returns></returns>
        public bool CanCreateVolume(bool checkByControllerType)
        {
            bool retVal = false;

            // first check for enabling raid
            if (IsEnablingRaidAvailable == false)
            {
                return retVal;
            }

            //need "valid" raid, disks, etc to create
            if (Helper.AdminUser &&
                (ControllerModel.MaxVolumesPerHBA == null ||
                (DataHelper.GetNumberOfVolumesOnController(ControllerModel) < ControllerModel.MaxVolumesPerHBA)) &&
                !DataHelper.HasRecoveryVolumeOnSystem(SystemData))
            {

                // check if the create judged by the controller type only.
                foreach (var raidType in RaidLevels)
                {
                    // NH and Undefined levels can never be offered for volume creation.
                    if (raidType.RaidTypeData != null &&
                        raidType.RaidTypeData.RaidLevel != RaidLevelDomain.NH &&
                        raidType.RaidTypeData.RaidLevel != RaidLevelDomain.Undefined)
                    {
                        // When a disk type is set, support is judged by the controller and that
                        // type alone. Otherwise the available disks decide: any hard disk or SSD
                        // whose type the controller supports for some level is enough.
                        if (checkByControllerType && (ControllerType == DiskTypeDomain.HardDisk || ControllerType == DiskTypeDomain.SolidState))
                        {
                            if (DataHelper.DoesControllerSupportRAIDLevel(SystemData, ControllerModel, raidType.RaidTypeData, ControllerType))
                            {
                                retVal = true;
                                break;
                            }
                        }
                        else
                        {
                            // check if we have nvme/hd/hdd in the available disks as supported.
                            foreach (DiskData disk in DataHelper.GetAvailableDisks(SystemData, ControllerModel))
                            {
                                if (disk.DiskType == DiskTypeDomain.HardDisk || disk.DiskType == DiskTypeDomain.SolidState)
                                {
                                    if (DataHelper.DoesControllerSupportRAIDLevel(SystemData, ControllerModel, raidType.RaidTypeData, disk.DiskType))
                                    {
                                        retVal = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // now check to see if we can add a volume from this array as well
                foreach (ArrayViewModel array in Arrays)
                {
                    // An existing array with room for a supported volume also allows creation, as
                    // long as its type matches ControllerType or no type is set.
                    if (array.CanAddVolume(array) && array.CanAddSupportedVolume())
                    {
                        // check the array that has the same controller type can be used, or with does not have
                        // undefined drivers.
                        if (ControllerType == array.ArrayType || ControllerType == DiskTypeDomain.Undefined)
                        {
                            retVal = true;
                        }
                    }
                }
            }

            return retVal;
        }

        // Gets whether the creation of a new volume is enabled.
        private bool IsEnablingRaidAvailable { get { return base.RemainingRaidVolumeCountAvailable != 0; } }

        public RelayCommand CreateSimpleRecoveryVolumeCommand
        {
            get
            {
                if (mCreateSimpleRecoveryVolumeCommand == null)
                {
                    mCreateSimpleRecoveryVolumeCommand = new RelayCommand(CreateSimpleRecoveryVolume, CanCreateSimpleRecoveryVolume);
                }
                return mCreateSimpleRecoveryVolumeCommand;
            }
        }

        /// <summary>
        /// Gets the create simple recovery volume.
        /// </summary>
        /// <param name="parameter"></param>
        public void CreateSimpleRecoveryVolume(object parameter)
        {
            RaidTypeData raidData = new RaidTypeData();
            // If no OneE level is listed, the dialog gets a default RaidTypeData instead of null.
            foreach (var item in RaidLevels)
            {
                if (item.RaidTypeData.RaidLevel == RaidLevelDomain.OneE)
                {
                    raidData = item.RaidTypeData;
                    break;
                }
            }

            SimpleCreateConfirmViewModel dialog = new SimpleCreateConfirmViewModel("CreateCompleteProcess", raidData);

            // This opens the shared simple-create confirmation dialog, with this controller as
            // owner.
            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleCreateConfirm");
        }

        /// <summary>
        /// Call this function to update the NGSA data.
        /// </summary>
        /// <param name="ngsaData"></param>
        internal void UpdateNgsaData(NGSAData ngsaData)
        {
            // NGSA updates for other controllers are ignored. Id is the controller ID given to the
            // base constructor.
            if (ngsaData.ControllerID != Id)
            {
                return;
            }

            NgsaDataVM?.UpdateNgsaData(ngsaData);
        }

        /// <summary>
        /// Update the ViewModel as well as model with the new pair of disks.
        /// </summary>
        /// <param name="diskPairData"></param>
        internal void UpdateNgsaDiskPairData(NgsaDiskPairData diskPairData)
        {
            // If this new disk present in controller add it to the NGSA_VM else delete it
            if (AllAvailableDisksOnController.Any(disk => disk.Id == diskPairData.FastDiskHandle))
                NgsaDataVM?.AddDiskPair(diskPairData);
            else
                NgsaDataVM?.DeleteDiskPair(diskPairData);

            // Both presence flags are recalculated after every add or delete, so the Optane tab
            // and ActiveAcceleration see the current pair state.
            NgsaDataVM?.SetIsOptaneDiskPresent();
            NgsaDataVM?.SetIsOptaneDiskPairPresent();
        }

        /// <summary>
        /// Check if the user can create a recovery volume.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanCreateSimpleRecoveryVolume(object parameter)
        {
            return (Helper.AdminUser &&
                    DataHelper.CanSimpleCreateVolumeOfType(SystemData, RaidLevelDomain.OneE));
        }

        #region CreateSimpleStripeCommands

        public RelayCommand CreateSimpleR0VolumeCommand
        {
            get
            {
                if (mCreateSimpleR0VolumeCommand == null)
                {
                    mCreateSimpleR0VolumeCommand = new RelayCommand(CreateSimpleR0Volume, CanCreateSimpleR0Volume);
                }
                return mCreateSimpleR0VolumeCommand;
            }
        }

        /// <summary>
        /// Gets the create simple r0 volume.
        /// </summary>
        /// <param name="parameter"></param>
        public void CreateSimpleR0Volume(object parameter)
        {
            RaidTypeData raidData = new RaidTypeData();
            // If RAID0 is missing from RaidLevels, a default RaidTypeData is passed on.
            foreach (var item in RaidLevels)
            {
                if (item.RaidTypeData.RaidLevel == RaidLevelDomain.Raid0)
                {
                    raidData = item.RaidTypeData;
                    break;
                }
            }

            SimpleCreateConfirmViewModel dialog = new SimpleCreateConfirmViewModel("CreateCompleteProcess", raidData);

            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleCreateConfirm");
        }

        /// <summary>
        /// Check if the user can create a stripe.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanCreateSimpleR0Volume(object parameter)
        {
            return (Helper.AdminUser &&
                DataHelper.CanSimpleCreateVolumeOfType(SystemData, RaidLevelDomain.Raid0));
        }

        public RelayCommand CreateSimpleR1VolumeCommand
        {
            get
            {
                if (mCreateSimpleR1VolumeCommand == null)
                {
                    mCreateSimpleR1VolumeCommand = new RelayCommand(CreateSimpleR1Volume, CanCreateSimpleR1Volume);
                }
                return mCreateSimpleR1VolumeCommand;
            }
        }

        /// <summary>
        /// Gets the create simple r1 volume.
        /// </summary>
        /// <param name="parameter"></param>
        public void CreateSimpleR1Volume(object parameter)
        {
            RaidTypeData raidData = new RaidTypeData();
            // If Mirror is missing, a default RaidTypeData is passed on.
            foreach (var item in RaidLevels)
            {
                if (item.RaidTypeData.RaidLevel == RaidLevelDomain.Raid1)
                {
                    raidData = item.RaidTypeData;
                    break;
                }
            }

            SimpleCreateConfirmViewModel dialog = new SimpleCreateConfirmViewModel("CreateCompleteProcess", raidData);

            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleCreateConfirm");
        }

        /// <summary>
        /// Check if the user can create a mirror.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanCreateSimpleR1Volume(object parameter)
        {
            // Don't allow if a recovery volume can be created
            if (Helper.AdminUser && !CanCreateSimpleRecoveryVolume(parameter))
            {
                return DataHelper.CanSimpleCreateVolumeOfType(SystemData, RaidLevelDomain.Raid1);
            }
            return false;
        }

        #endregion CreateSimpleStripeCommands

        #region CreateReadPatrolCommands

        public RelayCommand EnableReadPatrolCommand
        {
            get
            {
                if (mReadPatrolEnableCommand == null)
                {
                    mReadPatrolEnableCommand = new RelayCommand(EnableReadPatrol, CanEnableReadPatrol);
                }
                return mReadPatrolEnableCommand;
            }
        }

        /// <summary>
        /// Gets the enable read patrol.
        /// </summary>
        /// <param name="parameter"></param>
        public void EnableReadPatrol(object parameter)
        {
            SimpleDialogViewModel dialog = new SimpleDialogViewModel(UV_3_0_10,
                                                                     UV_3_0_11,
                                                                     "ManageControllerReadPatrol",
                                                                     SimpleDialogButton.YesNo);
            dialog.AddContentItem(SimplePopupIcon.WarningImage, UV_3_0_12);
            dialog.YesButtonDefault = true;

            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");

            // The dialog is treated as modal. Result is read right after ShowDialog returns, and
            // the action is queued only on Yes.
            if (dialog.Result == DialogResult.Yes)
            {
                SetReadPatrolStateAction readPatrolStateAction = SetReadPatrolStateAction.Create();
                readPatrolStateAction.Controller = ControllerModel;
                readPatrolStateAction.Value = true;

                // The state change is applied asynchronously, so IsReadPatrolEnabled still holds
                // the old value here. The display catches up when ModifyControllerProperty sees
                // the model update.
                ActionHelper.ApplyAsynchronousAction(readPatrolStateAction);

                OnPropertyChanged("HelpEnableReadPatrol");
            }
        }

        /// <summary>
        /// Check if the user can enable read patrol on a controller.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanEnableReadPatrol(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (SystemData.IsFeatureSupported(SystemFeaturesDomain.ReadPatrol, ControllerModel))
                {
                    // A null IsReadPatrolEnabled means the state is unknown, so neither enable
                    // nor disable is offered.
                    if (ControllerModel.IsReadPatrolEnabled != null)
                    {
                        if (ControllerModel.IsReadPatrolEnabled.Value == false)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool HelpEnableReadPatrol
        {
            get
            {
                // Detached controllers never show the enable help, whatever their read patrol
                // state.
                if (!this.ControllerModel.IsDetached)
                {
                    if (SystemData.IsFeatureSupported(SystemFeaturesDomain.ReadPatrol, ControllerModel))
                    {
                        if (ControllerModel.IsReadPatrolEnabled != null)
                        {
                            if (ControllerModel.IsReadPatrolEnabled.Value == false)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public RelayCommand DisableReadPatrolCommand
        {
            get
            {
                if (mReadPatrolDisableCommand == null)
                {
                    mReadPatrolDisableCommand = new RelayCommand(DisableReadPatrol, CanDisableReadPatrol);
                }
                return mReadPatrolDisableCommand;
            }
        }

        /// <summary>
        /// Gets the disable read patrol.
        /// </summary>
        /// <param name="parameter"></param>
        public void DisableReadPatrol(object parameter)
        {
            SimpleDialogViewModel dialog = new SimpleDialogViewModel(UV_3_0_13,
                                                                     UV_3_0_14,
                                                                     "ManageControllerReadPatrol",
                                                                     SimpleDialogButton.YesNo);
            dialog.YesButtonDefault = true;

            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");

            if (dialog.Result == DialogResult.Yes)
            {
                SetReadPatrolStateAction readPatrolStateAction = SetReadPatrolStateAction.Create();
                readPatrolStateAction.Controller = ControllerModel;
                readPatrolStateAction.Value = false;

                ActionHelper.ApplyAsynchronousAction(readPatrolStateAction);

                OnPropertyChanged("HelpEnableReadPatrol");
            }
        }

        /// <summary>
        /// Check if the user can disable read patrol on a controller.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanDisableReadPatrol(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (SystemData.IsFeatureSupported(SystemFeaturesDomain.ReadPatrol, ControllerModel))
                {
                    if (ControllerModel.IsReadPatrolEnabled != null)
                    {
                        if (this.ControllerModel.IsReadPatrolEnabled == true)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion CreateReadPatrolCommands

        #region CreateAutoRebuildCommands

        public RelayCommand EnableAutoRebuildCommand
        {
            get
            {
                if (mAutoRebuildEnableCommand == null)
                {
                    mAutoRebuildEnableCommand = new RelayCommand(EnableAutoRebuild, CanEnableAutoRebuild);
                }
                return mAutoRebuildEnableCommand;
            }
        }

        /// <summary>
        /// Gets the enable auto rebuild.
        /// </summary>
        /// <param name="parameter"></param>
        public void EnableAutoRebuild(object parameter)
        {
            SimpleDialogViewModel dialog = new SimpleDialogViewModel(UV_3_0_2,
                                                                     UV_3_0_4,
                                                                     "ManageControllerAutoRebuild",
                                                                     SimpleDialogButton.YesNo);
            dialog.AddContentItem(SimplePopupIcon.WarningImage, UV_3_0_7);
            // The destructive default is avoided here: No is the default button, unlike the read
            // patrol dialogs.
            dialog.NoButtonDefault = true;

            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");

            if (dialog.Result == DialogResult.Yes)
            {
                SetROHIStateAction autoRebuildStateAction = SetROHIStateAction.Create();
                autoRebuildStateAction.Controller = ControllerModel;
                autoRebuildStateAction.Value = true;

                ActionHelper.ApplyAsynchronousAction(autoRebuildStateAction);

                OnPropertyChanged("HelpEnableAutoRebuild");
                OnPropertyChanged("ControllerAutoRebuildDisplay");
            }
        }

        /// <summary>
        /// Check if the user can enable auto rebuild on a controller.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanEnableAutoRebuild(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (SystemData.IsFeatureSupported(SystemFeaturesDomain.AutoRebuild, ControllerModel))
                {
                    // A null IsRohiEnabled means the auto rebuild state is unknown, and
                    // neither command is enabled.
                    if (ControllerModel.IsRohiEnabled != null)
                    {
                        if (ControllerModel.IsRohiEnabled.Value == false)
                        {
                            // This can-execute check also raises a change notification for the
                            // display, so the auto rebuild display is refreshed whenever WPF
                            // re-queries the command.
                            OnPropertyChanged("ControllerAutoRebuildDisplay");
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool HelpEnableAutoRebuild
        {
            get
            {
                if (!this.ControllerModel.IsDetached)
                {
                    if (SystemData.IsFeatureSupported(SystemFeaturesDomain.AutoRebuild, ControllerModel))
                    {
                        if (ControllerModel.IsRohiEnabled != null)
                        {
                            if (ControllerModel.IsRohiEnabled.Value == false)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public RelayCommand DisableAutoRebuildCommand
        {
            get
            {
                if (mAutoRebuildDisableCommand == null)
                {
                    mAutoRebuildDisableCommand = new RelayCommand(DisableAutoRebuild, CanDisableAutoRebuild);
                }
                return mAutoRebuildDisableCommand;
            }
        }

        /// <summary>
        /// Gets the disable auto rebuild.
        /// </summary>
        /// <param name="parameter"></param>
        public void DisableAutoRebuild(object parameter)
        {
            SimpleDialogViewModel dialog = new SimpleDialogViewModel(UV_3_0_3,
                                                                     UV_3_0_5,
                                                                     "ManageControllerAutoRebuild",
                                                                     SimpleDialogButton.YesNo);
            dialog.NoButtonDefault = true;

            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");

            if (dialog.Result == DialogResult.Yes)
            {
                SetROHIStateAction autoRebuildStateAction = SetROHIStateAction.Create();
                autoRebuildStateAction.Controller = ControllerModel;
                autoRebuildStateAction.Value = false;

                ActionHelper.ApplyAsynchronousAction(autoRebuildStateAction);

                OnPropertyChanged("HelpEnableAutoRebuild");
                OnPropertyChanged("ControllerAutoRebuildDisplay");
            }
        }

        /// <summary>
        /// Check if the user can disable auto rebuild on a controller.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanDisableAutoRebuild(object parameter)
        {
            if (Helper.AdminUser)
            {
                if (SystemData.IsFeatureSupported(SystemFeaturesDomain.AutoRebuild, ControllerModel))
                {
                    if (ControllerModel.IsRohiEnabled != null)
                    {
                        if (this.ControllerModel.IsRohiEnabled == true)
                        {
                            OnPropertyChanged("ControllerAutoRebuildDisplay");
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion CreateAutoRebuildCommands

        /// <summary>
        /// Call this method when the SystemData collection has changed and all update notifications
        /// have been completed. We will sort and update at this point (only if necessary) in order
        /// to prevent lots of extra and potentially unnecessary mini-adjustments to the ordering
        /// of these lists while the final state is still not set.
        /// </summary>
        public void SystemDataUpdateComplete()
        {
            // Sorting happens once, after all notifications in an update have arrived, and only
            // for lists flagged as changed.
            if (disksChanged)
            {
                SortAvailableDisks();
                disksChanged = false;
            }

            if (portsChanged)
            {
                SortUnusedPorts();
                portsChanged = false;
            }
        }

        /// <summary>
        /// Call this function to update the array related properties based on
        /// the passed in array reference.
        /// </summary>
        /// <param name="array"></param>
        public void UpdateArrayProperty(ArrayData array, string propertyName, object propertyValue)
        {
            if (array == null)
            {
                return;
            }

            // Array notifications arrive for every controller. Arrays that do not involve this
            // controller are ignored.
            if (!DataHelper.ContainsController(SystemData.GetControllersForArray(array), ControllerModel))
            {
                return;
            }

            ArrayViewModel arrayVM = DataViewModelLookups.GetArrayVMFromArray(this.Arrays, array);

            if (arrayVM != null)
            {
                arrayVM.UpdateArrayProperty(propertyName, propertyValue);
            }

            // A change to an array's free size changes which volumes can be created, so the create
            // options are marked stale.
            if (propertyName == "FreeSize")
            {
                CreateUpdateRequired = true;
            }
        }

        /// <summary>
        /// Updates the array collection.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void UpdateArrayCollection(CollectionUpdateType type, PsiTableData data)
        {
            ArrayData array = data as ArrayData;
            if (array == null)
            {
                return;
            }

            ArrayViewModel arrayVM = null;
            //removes array from this controller
            if (type == CollectionUpdateType.Remove)
            {
                arrayVM = DataViewModelLookups.GetArrayVMFromArray(this.Arrays, array);
                if (arrayVM != null)
                {
                    Arrays.Remove(arrayVM);
                }
            }
            //adds array to this controller
            else if (type == CollectionUpdateType.Add && DataHelper.ContainsController(SystemData.GetControllersForArray(array), ControllerModel))
            {
                arrayVM = new ArrayViewModel(array);

                // A repeated Add for the same array is ignored, and relationships are set only
                // when the view model actually enters Arrays.
                if (!DataViewModelLookups.ContainsArray(this.Arrays, arrayVM))
                {
                    Arrays.Add(arrayVM);
                    arrayVM.UpdateRelationships();
                }
            }

            CreateUpdateRequired = true;
            // On Remove the whole status list is rebuilt (a null argument), so the removed array
            // drops out of it and the list matches Arrays afterward.
            UpdateArraysWithStatusList(type == CollectionUpdateType.Remove ? null : arrayVM);

            // select first item in true tree
            SystemDataViewModel.SelectFirstItem();
            OnPropertyChanged("ArrayCollectionChanged");
        }

        /// <summary>
        /// Updates the Raid level data view model properties.
        /// </summary>
        /// <param name="raidType"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>

        public void UpdateRaidLevelProperty(RaidTypeData raidType, string propertyName, object propertyValue)
        {
            if (raidType == null)
            {
                return;
            }

            RaidLevelViewModel raidLevelVM = DataViewModelLookups.GetRaidLevelVMFromRaidType(RaidLevels, raidType);

            if (raidLevelVM != null)
            {
                raidLevelVM.UpdateRaidLevelProperty(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Updates the raid level data view model collection
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void UpdateRaidLevelCollection(CollectionUpdateType type, PsiTableData data)
        {
            RaidTypeData raidType = data as RaidTypeData;
            if (raidType == null)
            {
                return;
            }

            RaidLevelViewModel raidLevelVM = null;

            //adds a new raid level
            if (type == CollectionUpdateType.Add)
            {
                raidLevelVM = new RaidLevelViewModel(raidType);

                if (!DataViewModelLookups.ContainsRaidType(this.RaidLevels, raidLevelVM))
                {
                    // Relationships are deliberately not updated here. They are set once the array
                    // list has also caught up with the change.
                    RaidLevels.Add(raidLevelVM);
                    //We originally updated the relationships here. However, this seems to be wrong.
                    //Since the array list changes after the Raid Levels are changed, there is a
                    //problem with determining what arrays are compatable when the raid level is added
                    //to the cache. This is compounded because the SystemData changes are in an async
                    //behavior (bug 381470). The correct relationships are being established in
                    //SystemDataViewModel.UpdateSystemData().
                }
            }
            //removes a raid level
            else if (type == CollectionUpdateType.Remove)
            {
                raidLevelVM = DataViewModelLookups.GetRaidLevelVMFromRaidType(RaidLevels, raidType);
                if (raidLevelVM != null)
                {
                    RaidLevels.Remove(raidLevelVM);
                }
            }
        }

        /// <summary>
        /// Updates the End Device data view model properties.
        /// </summary>
        /// <param name="endDevice"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void UpdateEndDeviceProperty(EndDeviceData endDevice, string propertyName, object propertyValue)
        {
            if (endDevice == null)
            {
                return;
            }

            ControllerData endDeviceController = SystemData.GetControllerForEndDevice(endDevice);
            // A device with no known controller is still processed, so its view model can be found
            // and updated.
            if ((endDeviceController != null) && (endDeviceController.ControllerID != ControllerModel.ControllerID))
            {
                return;
            }

            DiskViewModel thisDeviceVM = null;

            // First update the end device in the disk view models.
            if (!DataViewModelLookups.FindDiskVMForEndDevice(NonArrayDisks, endDevice, ref thisDeviceVM))
            {
                if (!DataViewModelLookups.FindDiskVMForEndDevice(ArrayDisks, endDevice, ref thisDeviceVM))
                {
                    thisDeviceVM = DataViewModelLookups.FindAtapiVMForEndDevice(AtapiDevices, endDevice);
                }
            }

            if (thisDeviceVM != null)
            {
                thisDeviceVM.UpdateEndDeviceProperty(propertyName, propertyValue);
            }
        }


        /// <summary>
        /// Updates the atapi device collection.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void UpdateAtapiCollection(CollectionUpdateType type, PsiTableData data)
        {
            EndDeviceData endDevice = data as EndDeviceData;
            if (endDevice == null)
            {
                return;
            }

            AtapiDeviceViewModel atapiDevice = null;

            //adds a new end device
            if (type == CollectionUpdateType.Add && endDevice.Type == EndDeviceTypeDomain.ATAPI)
            {
                // filter to the devices for this controller only
                if (SystemData.GetControllerForEndDevice(endDevice).ControllerID == this.ControllerModel.ControllerID)
                {
                    atapiDevice = new AtapiDeviceViewModel(endDevice);
                    if (!DataViewModelLookups.ContainsAtapi(AtapiDevices, atapiDevice))
                    {
                        AtapiDevices.Add(atapiDevice);
                        atapiDevice.UpdateRelationships();
                    }
                }
            }
            //removes an end device
            else if (type == CollectionUpdateType.Remove)
            {
                atapiDevice = DataViewModelLookups.FindAtapiVMForEndDevice(AtapiDevices, endDevice);
                if (atapiDevice != null)
                {
                    AtapiDevices.Remove(atapiDevice);
                }
            }

            // select first item in true tree
            SystemDataViewModel.SelectFirstItem();
            OnPropertyChanged("AtapiDevices");
        }

        /// <summary>
        /// Updates the cache collection.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>        
        private void UpdateCacheCollection(CollectionUpdateType type, PsiTableData data)
        {
            NvcData nvc = data as NvcData;
            if (nvc == null)
            {
                return;
            }

            //adds a new end device
            if (type == CollectionUpdateType.Add)
            {
                // Only cache adds for this controller replace Cache, and only its removes clear it.
                if (nvc.ControllerID == ControllerModel.ControllerID)
                {
                    Cache = new CacheViewModel(nvc);
                    // This assumes SystemDataViewModel.Srt exists whenever a cache is added,
                    // because SrtModel is dereferenced without a null check.
                    SrtModel.UpdateRelationships();
                }
            }
            //removes an end device
            else if (type == CollectionUpdateType.Remove)
            {
                if (Cache != null && nvc.ControllerID == ControllerModel.ControllerID)
                {
                    Cache = null;
                }
            }
            // These notifications fire on every cache add or remove, including adds for other
            // controllers.
            OnPropertyChanged("SrtModel");
            OnPropertyChanged("Cache");
        }

        /// <summary>
        /// Updates the cache data view model properties.
        /// </summary>
        /// <param name="cache"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void UpdateCacheProperty(NvcData cache, string propertyName, object propertyValue)
        {
            if (cache == null)
            {
                return;
            }

            ControllerData cacheController = SystemData.GetControllerForNvc(cache);
            // Unlike end devices, a cache with no known controller is ignored.
            if (cacheController == null || cacheController.ControllerID != ControllerModel.ControllerID)
            {
                return;
            }

            if (Cache != null && this.Cache.CacheModel != null)
            {
                SrtModel.UpdateSrtProperty(propertyName, propertyValue);

                // The accelerated disk or volume mirrors cache property changes, so its own view
                // model receives the same property.
                if (Cache.AcceleratedDevice is DiskViewModel)
                {
                    UpdateDiskProperty(SystemData.GetDisk(Cache.AcceleratedDevice.Id), propertyName, propertyValue);
                }
                else if (Cache.AcceleratedDevice is VolumeViewModel)
                {
                    UpdateVolumeProperty(SystemData.GetVolume(Cache.AcceleratedDevice.Id), propertyName, propertyValue);
                }
            }

            UpdateDisksWithStatusList();
            SrtModel.FireNotifications();
            OnPropertyChanged("CanAccelerate");
            OnPropertyChanged("CanAccelerateOrHint");
            OnPropertyChanged("IsHybridHintingSupported");
            OnPropertyChanged("IsHybridHintingEnabled");
        }

        /// <summary>
        /// Update the hybridHinting collection UI Model, primarily (if not only)
        /// to null out the Model and it's UI if no hint available on this system, or
        /// to create the hint VM object when a hint becomes available.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="disk"></param>
        public void UpdateHybridCollection(CollectionUpdateType type, DiskData disk)
        {
            if (SystemDataViewModel == null)
            {
                return;
            }

            //removes a hybrid hint data model
            if (type == CollectionUpdateType.Remove)
            {
                bool isAnySshdLeft = false;
                // EndDevices is a snapshot rebuilt by UpdatePhysicalDeviceList. It holds disk and
                // ATAPI view models as BaseViewModel, and every element is cast to DiskViewModel
                // here.
                foreach (DiskViewModel device in EndDevices)
                {
                    // The disk being removed is skipped by DeviceID, so only the other SSHDs count
                    // toward keeping the hybrid model. If disk is null, no device counts and
                    // Hybrid is cleared.
                    if (device.DiskModel != null && disk != null && device.DiskModel.DeviceID != disk.DeviceID && device.DiskModel.IsSshd)
                    {
                        isAnySshdLeft = true;
                        break;
                    }
                }

                if (!isAnySshdLeft)
                {
                    SystemDataViewModel.Hybrid = null;
                }
            }
            //adds a new hybrid hint data model
            else
            {

                // A hybrid model is created only once, and only for an SSHD whose usage is
                // Acceleration. An existing SystemDataViewModel.Hybrid is never replaced here.
                if (disk != null && disk.IsSshd && disk.Usage == DiskUsageDomain.Acceleration &&
                    SystemDataViewModel.Hybrid == null)
                {
                    SystemDataViewModel.Hybrid = new HybridHintViewModel(ControllerModel);
                }
            }

            OnPropertyChanged("SrtModel");
            OnPropertyChanged("HybridModel");
            OnPropertyChanged("CanAccelerateOrHint");
            OnPropertyChanged("IsHybridHintingSupported");
            OnPropertyChanged("IsHybridHintingEnabled");
        }

        /// <summary>
        /// Used to modify (update) the controller object.
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void UpdateControllerProperty(ControllerData controller, string propertyName, object propertyValue)
        {
            if (controller == null)
            {
                return;
            }

            // Controller notifications are broadcast to every controller view model, and each one
            // keeps only its own.
            if (controller.ControllerID != ControllerModel.ControllerID)
            {
                return;
            }

            ModifyControllerProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// This method is used to modify (update) the controller object.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void ModifyControllerProperty(string propertyName, object propertyValue)
        {
            if (propertyName == null)
            {
                return;
            }

            // A null value is not written to the model, but the matching change notifications are
            // still raised.
            if (propertyValue != null)
            {
                UpdateModelProperty(ControllerModel, propertyName, propertyValue);
            }

            //update the read patrol view model properties
            if (propertyName == "IsReadPatrolEnabled")
            {
                this.OnPropertyChanged("IsReadPatrolEnabled");
                this.OnPropertyChanged("ControllerReadPatrolDisplay");
            }

            if (propertyName == "IsRohiEnabled")
            {
                this.OnPropertyChanged("IsRohiEnabled");
                this.OnPropertyChanged("ControllerAutoRebuildDisplay");
            }
        }

        /// <summary>
        /// Call this function to update the physical disk related properties based on
        /// the passed in disk reference.
        /// </summary>
        /// <param name="disk"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void UpdateDiskProperty(DiskData disk, string propertyName, object propertyValue)
        {
            if (disk == null)
            {
                return;
            }

            ControllerData diskController = SystemData.GetControllerForDisk(disk);
            // A disk with no controller, or one on another controller, is ignored.
            if (diskController == null || diskController.ControllerID != ControllerModel.ControllerID)
            {
                return;
            }

            bool isArrayDisk = false;
            DiskViewModel thisDiskVM = null;

            if (!DataViewModelLookups.FindDiskVMForDisk(NonArrayDisks, disk, ref thisDiskVM))
            {
                isArrayDisk = DataViewModelLookups.FindDiskVMForDisk(ArrayDisks, disk, ref thisDiskVM);
            }

            if (thisDiskVM == null)
            {
                return;
            }

            ArrayViewModel arrayVM = null;
            // When a disk leaves its array, the owning array has to be looked up before the disk
            // view model sees Array become null. After that update, GetArrayVMFromDiskVM can no
            // longer link the disk back to the array it is being removed from.
            if (propertyName == "Array" && propertyValue == null)
            {
                arrayVM = DataViewModelLookups.GetArrayVMFromDiskVM(Arrays, thisDiskVM);
                thisDiskVM.UpdateDiskProperty(propertyName, propertyValue);
            }
            else
            {
                // In every other case the property is applied first, so the array lookup uses the
                // disk's new values. For a disk joining an array, that means the array it has just
                // joined.
                thisDiskVM.UpdateDiskProperty(propertyName, propertyValue);
                arrayVM = DataViewModelLookups.GetArrayVMFromDiskVM(Arrays, thisDiskVM);
            }

            // Add/remove from correct list, regardless of old values for usage/array/state.
            // Also, fire appropriate notifications for lists and subsequent elements.
            if (propertyName == "Array")
            {
                // Only a real move between lists is acted on. An Array value that is cleared for a
                // disk already in NonArrayDisks, or set for a disk already in ArrayDisks, changes
                // no list.
                if (propertyValue == null && isArrayDisk)
                {
                    // A fresh DiskViewModel is built rather than reusing the old one, because
                    // ArrayDisks holds ArrayDiskViewModel instances and the two lists expect
                    // different view model types for the same end device.
                    DiskViewModel nonArrayDiskVM = new DiskViewModel(thisDiskVM.EndDeviceModel);
                    ArrayDisks.Remove(thisDiskVM);
                    NonArrayDisks.Add(nonArrayDiskVM);
                    nonArrayDiskVM.UpdateRelationships();
                    // Moving a disk between the array and non-array lists changes what the caching
                    // drag-and-drop view can offer, so its graphic is regenerated.
                    UpdateCacheGraphicCollection(SystemDataViewModel.Srt);

                    if (arrayVM != null)
                    {
                       arrayVM.UpdateArrayDisks(CollectionUpdateType.Remove, thisDiskVM as ArrayDiskViewModel);
                    }
                }
                else if (propertyValue != null && !isArrayDisk)
                {
                    ArrayDiskViewModel arrayDiskVM = new ArrayDiskViewModel(thisDiskVM.EndDeviceModel);
                    NonArrayDisks.Remove(thisDiskVM);
                    ArrayDisks.Add(arrayDiskVM);
                    arrayDiskVM.UpdateRelationships();
                    UpdateCacheGraphicCollection(SystemDataViewModel.Srt);

                    if (arrayVM != null)
                    {
                        arrayVM.UpdateArrayDisks(CollectionUpdateType.Add, arrayDiskVM);
                    }
                }

                OnPropertyChanged("ArrayDisks");
                OnPropertyChanged("NonArrayDisks");
            }
            else if (propertyName == "State" || propertyName == "Usage" || propertyName == "IsSystemDisk")
            {
                // Changes to state, usage or system-disk status can alter the parent array's
                // header and status, so its disk and volume helpers are refreshed. The array may
                // also drop this disk, depending on its usage.
                UpdateParentArrayHelpers(ref arrayVM, ref thisDiskVM);

                if (disk.IsSshd)
                {
                    UpdateHybridCollection(CollectionUpdateType.Update, disk);
                }

                OnPropertyChanged("SpareCount");
                OnPropertyChanged("AvailableDiskCount");
                OnPropertyChanged("NonArrayDisks");
            }

            // A disk taken or freed changes the rebuild targets of every volume, not only its array's.
            if (propertyName == "Array" || propertyName == "State" || propertyName == "Usage")
            {
                foreach (VolumeViewModel volume in Volumes)
                {
                    volume.UpdateHelpers();
                }
            }

            CreateUpdateRequired = true;
            UpdateDisksWithStatusList();
            UpdateArraysWithStatusList(null);
        }

        /// <summary>
        /// Updates the header/status of the array based on the state of the array disks.
        /// </summary>
        /// <param name="arrayVM"></param>
        private static void UpdateParentArrayHelpers(ref ArrayViewModel arrayVM, ref DiskViewModel changedDiskVM)
        {
            if (arrayVM != null && changedDiskVM != null)
            {
                // Disks whose usage is one of the accelerated or NGSA backing-store kinds stay in
                // the array's disk list. Any other usage change removes the disk from
                // arrayVM.ArrayDisks before the helpers are recalculated.
                if (changedDiskVM.DiskModel.Usage != DiskUsageDomain.AcceleratedBackingStore &&
                    changedDiskVM.DiskModel.Usage != DiskUsageDomain.AcceleratedNonRedundantArray &&
                    changedDiskVM.DiskModel.Usage != DiskUsageDomain.NgsaBackingStore &&
                    arrayVM.ArrayDisks != null && arrayVM.ArrayDisks.Count > 0)
                {
                    // Remove with a null argument or a missing item does nothing on a
                    // Collection<T>, so a disk that is not an ArrayDiskViewModel leaves the list
                    // unchanged.
                    arrayVM.ArrayDisks.Remove(changedDiskVM as ArrayDiskViewModel);
                }
                arrayVM.UpdateDiskAndVolumeHelpers();
            }
        }

        /// <summary>
        /// Updates the disk collection.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void UpdateDiskCollection(CollectionUpdateType type, PsiTableData data)
        {
            DiskData disk = data as DiskData;
            if (disk == null)
            {
                return;
            }
            bool isArrayDisk = false;
            DiskViewModel diskVM = null;

            //adds a disk to the list
            if (type == CollectionUpdateType.Add)
            {
                // make sure the disk is for this controller
                ControllerData diskController = SystemData.GetControllerForDisk(disk);
                // A disk added on another controller, or on no known controller, is dropped before
                // any list is touched.
                if (diskController == null || diskController.ControllerID != ControllerModel.ControllerID)
                {
                    return;
                }

                // Here array membership is a non-null Array value, unlike the constructor path,
                // which also treats an empty name as no array.
                isArrayDisk = disk.Array != null;

                EndDeviceData endDevice = SystemData.GetEndDeviceForDisk(disk);

                //adds a disk belonging to an array
                if (isArrayDisk)
                {
                    diskVM = new ArrayDiskViewModel(endDevice);

                    // A duplicate Add still runs the array update below, so the owning array is
                    // told about the disk either way.
                    if (!DataViewModelLookups.ContainsDisk(ArrayDisks, diskVM))
                    {
                        ArrayDisks.Add(diskVM);
                        diskVM.UpdateRelationships();
                    }

                    ArrayViewModel arrayVM = DataViewModelLookups.GetArrayVMFromDisk(Arrays, disk);
                    if (arrayVM != null)
                    {
                       arrayVM.UpdateArrayDisks(CollectionUpdateType.Add, diskVM as ArrayDiskViewModel);
                    }
                }
                //adds a new disk taking it from the out of array list
                else
                {
                    diskVM = new DiskViewModel(endDevice);
                    if (!DataViewModelLookups.ContainsDisk(NonArrayDisks, diskVM))
                    {
                        NonArrayDisks.Add(diskVM);
                    }
                    // Only non-array SSHDs can create the hybrid model on add.
                    if (disk.IsSshd)
                    {
                        UpdateHybridCollection(type, disk);
                    }
                    diskVM.UpdateRelationships();
                }
            }
            //removes a disk from the list
            else if (type == CollectionUpdateType.Remove)
            {
                ArrayViewModel arrayVM = null;

                // The disk is searched for in NonArrayDisks first, and only then in ArrayDisks.
                // isArrayDisk stays false unless the second search finds it, and that flag chooses
                // which list the view model is removed from.
                if (!DataViewModelLookups.FindDiskVMForDisk(NonArrayDisks, disk, ref diskVM))
                {
                    isArrayDisk = DataViewModelLookups.FindDiskVMForDisk(ArrayDisks, disk, ref diskVM);
                    // diskVM may still be null here if neither list holds the disk. The array
                    // lookup then has nothing to match, and the removal below is skipped.
                    arrayVM = DataViewModelLookups.GetArrayVMFromDiskVM(Arrays, diskVM);
                }

                if (diskVM != null)
                {
                    // remove the view model

                    if (isArrayDisk)
                    {
                        ArrayDisks.Remove(diskVM);
                        if (arrayVM != null)
                        {
                            arrayVM.UpdateArrayDisks(CollectionUpdateType.Remove, diskVM as ArrayDiskViewModel);
                        }
                    }
                    else
                    {
                        NonArrayDisks.Remove(diskVM);
                    }

                    // The hybrid model is rechecked on every disk removal, not just SSHD removals,
                    // so that SystemDataViewModel.Hybrid is cleared once no SSHD remains among
                    // EndDevices.
                    UpdateHybridCollection(type, disk);
                }
            }

            CreateUpdateRequired = true;
            // Re-sorting is put off until SystemDataUpdateComplete, so a burst of disk
            // notifications sorts NonArrayDisks once instead of after every change.
            disksChanged = true;
            UpdateDisksWithStatusList();

            // Update array disks helpers
            foreach (ArrayViewModel array in Arrays)
            {
                array.UpdateDiskAndVolumeHelpers();
            }

            // select first item in true tree
            SystemDataViewModel.SelectFirstItem();
            OnPropertyChanged("NonArrayDisks");
            OnPropertyChanged("ArrayDisks");
            // Can-execute predicates for the create and admin commands depend on the disk lists,
            // so WPF is asked to re-query them now rather than wait for the next input event.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Sorts the available disks by name.
        /// </summary>
        private void SortAvailableDisks()
        {
            // Sorting by port name is skipped for zero or one disk, where the order cannot change.
            if (NonArrayDisks.Count > 1)
            {
                NonArrayDisks.Sort(new SortDiskByPortName());
            }
        }

        /// <summary>
        /// Call to regenerate and update the cache graphic because changes have been made
        /// to the cache drag-and-drop view.
        /// </summary>
        /// <param name="srtVM"></param>
        private void UpdateCacheGraphicCollection(SrtPageViewModel srtVM)
        {
            if (srtVM != null)
            {
                if (IsCachingSupported || IsHybridHintingSupported)
                {
                    srtVM.UpdateCacheGraphic();
                }
            }
        }

        /// <summary>
        /// Updates the port data view model properties.
        /// </summary>
        /// <param name="port"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void UpdatePortProperty(PhyData port, string propertyName, object propertyValue)
        {
            if (port == null)
            {
                return;
            }

            // This assumes every phy has a controller, because a null result throws.
            if (SystemData.GetControllerForPhy(port).ControllerID != ControllerModel.ControllerID)
            {
                return;
            }

            PortViewModel portVM = DataViewModelLookups.GetPortVMFromPort(Ports, port);
            if (portVM != null)
            {
                portVM.UpdatePortProperty(propertyName, propertyValue);
            }

            if (propertyName == "IsPopulated")
            {
                // An unknown population state counts as unused, matching how the constructor fills
                // UnusedPorts.
                if (!port.IsPopulated.HasValue ||
                    (port.IsPopulated.HasValue && !port.IsPopulated.Value))
                {
                    // A phy that is not in Ports has no portVM and isn't listed.
                    if (portVM != null && !DataViewModelLookups.ContainsPort(UnusedPorts, portVM))
                    {
                        UnusedPorts.Add(portVM);
                    }
                }
                else if (port.IsPopulated.HasValue)
                {
                    if (port.IsPopulated.Value && portVM != null && DataViewModelLookups.ContainsPort(UnusedPorts, portVM))
                    {
                        UnusedPorts.Remove(portVM);
                    }
                }

                //Need to update the model relationships, now that this port is changed
                DiskViewModel diskVM = DataViewModelLookups.GetDiskVMForPort(NonArrayDisks, portVM);
                if (diskVM == null)
                {
                    diskVM = DataViewModelLookups.GetDiskVMForPort(ArrayDisks, portVM);
                    if (diskVM == null)
                    {
                        diskVM = DataViewModelLookups.GetDiskVMForPort(AtapiDevices, portVM);
                    }
                }

                if (diskVM != null)
                {
                    diskVM.UpdateRelationships();
                }
            }
        }

        /// <summary>
        /// Updates the port device collection.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void UpdatePortCollection(CollectionUpdateType type, PsiTableData data)
        {
            PhyData phy = data as PhyData;
            if (phy == null)
            {
                return;
            }

            PortViewModel portVM = null;

            //adds a new end device
            if (type == CollectionUpdateType.Add)
            {
                // only if the phy is hardware and is for this controller.
                if (phy.Type == DeviceTypeDomain.HardDisk && phy.Controller.Equals(ControllerModel.Controller))
                {
                    portVM = new PortViewModel(phy);
                    if (!DataViewModelLookups.ContainsPort(Ports, portVM))
                    {
                        Ports.Add(portVM);
                    }

                    // A phy added with unknown population is put into Ports but not UnusedPorts,
                    // unlike the constructor and property paths.
                    if (phy.IsPopulated.HasValue)
                    {
                        if (!phy.IsPopulated.Value && !DataViewModelLookups.ContainsPort(UnusedPorts, portVM))
                        {
                            UnusedPorts.Add(portVM);
                        }
                    }
                }
            }
            //removes an end device
            else if (type == CollectionUpdateType.Remove)
            {
                // The port is removed from both lists. Each lookup returns null when the port is
                // absent, and the Remove is then skipped.
                portVM = DataViewModelLookups.GetPortVMFromPort(UnusedPorts, phy);
                if (portVM != null)
                {
                    UnusedPorts.Remove(portVM);
                }

                portVM = DataViewModelLookups.GetPortVMFromPort(Ports, phy);
                if (portVM != null)
                {
                    Ports.Remove(portVM);
                }
            }

            // This flag is set after any phy notification, even one for another controller, so the
            // next update completion re-sorts once.
            portsChanged = true;
        }

        /// <summary>
        /// Sorts the Available Disks based to the port that they are plugged into on the motherboard.
        /// </summary>
        private void SortUnusedPorts()
        {
            //applies the sorting to the unused ports list
            if (UnusedPorts.Count > 1)
            {
                UnusedPorts.Sort(new SortPortByPortName());
            }
        }

        /// <summary>
        /// Call this function to update the volume related properties based on
        /// the passed in volume reference.
        /// </summary>
        /// <param name="volume"></param>
        public void UpdateVolumeProperty(VolumeData volume, string propertyName, object propertyValue)
        {
            VolumeViewModel volumeVM = null;

            // make sure its volume is not null
            if (volume == null)
            {
                return;
            }

            // check to see if the current volumes controller contains this controller
            // if not, then we don't need to do anything since its a different controller
            // than the one we are concerned with.
            if (!(DataHelper.ContainsController(PsiSystemDataModel.ToList(SystemData.GetControllersForVolume(volume)), ControllerModel)))
            {
                return;
            }

            volumeVM = DataViewModelLookups.GetVolumeVMForVolume(Volumes, volume);
            if (volumeVM == null)
            {
                return;
            }

            // RaidType is held back here because in the first two branches below the view model is
            // replaced instead of updated. Updating the old one first would be wasted.
            if (propertyName != "RaidType")
            {
                volumeVM.UpdateVolumeProperty(propertyName, propertyValue);
            }

            // The array is found from the volume view model as it was before any replacement
            // below, so newArrayVM can still be refreshed after a swap.
            ArrayViewModel newArrayVM = DataViewModelLookups.GetArrayVMForVolume(volumeVM);

            // RAID Volume change CAN ONLY HAPPEN FROM Recovery -> Other OR Other -> Recovery
            if (propertyName == "RaidType")
            {
                RaidTypeData newRaidType = SystemData.GetRaidType(volume.RaidType);

                // A RaidType change is handled by swapping view model types. A recovery (OneE)
                // volume becoming another level is rebuilt as a plain VolumeViewModel.
                if (volumeVM.RaidLevel.RaidTypeData.RaidLevel == RaidLevelDomain.OneE && newRaidType.RaidLevel != RaidLevelDomain.OneE)
                {
                    VolumeViewModel normalvolumeVM = null;
                    Volumes.Remove(volumeVM);
                    normalvolumeVM = new VolumeViewModel(volume);
                    Volumes.Add(normalvolumeVM);
                    normalvolumeVM.UpdateRelationships();
                }
                else if (volumeVM.RaidLevel.RaidTypeData.RaidLevel == RaidLevelDomain.Raid1 && newRaidType.RaidLevel == RaidLevelDomain.OneE)
                {
                    Volumes.Remove(volumeVM);
                    RecoveryVolumeViewModel recvolumeVM = new RecoveryVolumeViewModel(volume);
                    Volumes.Add(recvolumeVM);
                    recvolumeVM.UpdateRelationships();
                }
                else
                {
                    volumeVM.UpdateVolumeProperty(propertyName, propertyValue);
                }

                if (newArrayVM != null)
                {
                    newArrayVM.UpdateRelationships();
                }

                CreateUpdateRequired = true;
            }
            else if (propertyName == "IsAccelerated")
            {
                OnPropertyChanged("ArrayCollectionChanged");
            }

            UpdateArraysWithStatusList(newArrayVM);

            // Volume changes can alter what the verify and repair scheduler offers, so its
            // settings are rebuilt from scratch. This needs
            // InitializeVerifyRepairSchedulerViewModel to have run first, or
            // mVerifyRepairViewModel is null.
            this.mVerifyRepairViewModel.VerifyRepairView.Settings = this.mVerifyRepairViewModel.VerifyRepairView.Settings.Create();
            OnPropertyChanged("VerifyRepairViewModel");
        }

        /// <summary>
        /// Updates the volume device collection.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void UpdateVolumeCollection(CollectionUpdateType type, PsiTableData data)
        {
            VolumeData volume = data as VolumeData;
            if (volume == null)
            {
                return;
            }

            VolumeViewModel volumeVM = null;

            //adds a new volume
            if (type == CollectionUpdateType.Add)
            {
                if (DataHelper.ContainsController(PsiSystemDataModel.ToList(SystemData.GetControllersForVolume(volume)), ControllerModel))
                {
                    // add recovery volume if it has one otherwise its an all other volume
                    if (SystemData.GetRaidType(volume.RaidType).RaidLevel == RaidLevelDomain.OneE)
                    {
                        volumeVM = new RecoveryVolumeViewModel(volume);
                    }
                    else
                    {
                        volumeVM = new VolumeViewModel(volume);
                    }
                    // The lookup checks for a view model matching this volume already in the list,
                    // so a repeated Add notification does not produce a duplicate entry.
                    if (!DataViewModelLookups.ContainsVolume(Volumes, volumeVM))
                    {
                        Volumes.Add(volumeVM);
                        volumeVM.UpdateRelationships();
                    }

                    // set the array volumes based on its changed.
                    // update both the viewmodel array collection with the changed array
                    ArrayViewModel arrayVM = DataViewModelLookups.GetArrayVMForVolume(volumeVM);
                    if (arrayVM != null)
                    {
                        arrayVM.UpdateArrayVolumes(CollectionUpdateType.Add, volumeVM);
                    }
                }
            }
            //removes a volume
            else if (type == CollectionUpdateType.Remove)
            {
                // remove all cache device volumes from here.
                ArrayViewModel arrayVM = null;

                volumeVM = DataViewModelLookups.GetVolumeVMForVolume(Volumes, volume);
                if (volumeVM != null)
                {
                    // The owning array is resolved before the volume leaves Volumes, while the
                    // view model still links to it.
                    arrayVM = DataViewModelLookups.GetArrayVMForVolume(volumeVM);

                    Volumes.Remove(volumeVM);

                    // set the array volumes based on its changed.
                    // update both the viewmodel array collection with the changed array
                    if (arrayVM != null)
                    {
                        arrayVM.UpdateArrayVolumes(CollectionUpdateType.Remove, volumeVM);
                    }
                }
            }

            CreateUpdateRequired = true;
            UpdateArraysWithStatusList(null);

            // select first item in true tree
            SystemDataViewModel.SelectFirstItem();
            OnPropertyChanged("Volumes");

            // As in UpdateVolumeProperty, the scheduler settings are recreated after every volume
            // add or remove. This needs mVerifyRepairViewModel to have been initialized first.
            this.mVerifyRepairViewModel.VerifyRepairView.Settings = this.mVerifyRepairViewModel.VerifyRepairView.Settings.Create();
            OnPropertyChanged("VerifyRepairViewModel");
        }

        /// <summary>
        /// Updates the device list by adding the particular end device to th ui representation.
        /// </summary>
        public void UpdatePhysicalDeviceList()
        {
            // The list is rebuilt from scratch in a fixed order: array disks, then non-array
            // disks, then optical devices.
            EndDevices.Clear();

            foreach (DiskViewModel disk in ArrayDisks)
            {
                EndDevices.Add(disk);
            }
            foreach (DiskViewModel disk in NonArrayDisks)
            {
                EndDevices.Add(disk);
            }
            foreach (AtapiDeviceViewModel atapi in AtapiDevices)
            {
                EndDevices.Add(atapi);
            }
        }

        /// <summary>
        /// Call this function to update the Status List
        /// </summary>
        /// <param name="array"></param>
        private void UpdateArraysWithStatusList(ArrayViewModel array)
        {
            // When a single array is passed, this flag records whether it is already listed, so it
            // is added or removed only when its status-event state has changed. When null is
            // passed, the list is cleared and rebuilt from Arrays below.
            bool arrayStatus = DataViewModelLookups.ContainsArray(ArraysWithStatus, array);

            if (array != null)
            {
                if (!arrayStatus && array.HasStatusEvent)
                {
                    ArraysWithStatus.Add(array);
                }
                else if (arrayStatus && !array.HasStatusEvent)
                {
                    ArraysWithStatus.Remove(array);
                }
            }
            else
            {
                // A null argument means the caller cannot name the one array that changed, so the
                // whole status list is rebuilt. The list is emptied first so that an array whose
                // status event has cleared drops out.
                ArraysWithStatus.Clear();

                foreach (ArrayViewModel arrayVM in Arrays)
                {
                    if (!arrayStatus && arrayVM.HasStatusEvent)
                    {
                        ArraysWithStatus.Add(arrayVM);
                    }
                }
            }

            OnPropertyChanged("ArraysWithStatusChanged");
        }

        /// <summary>
        /// Call this function to update the Status List
        /// </summary>
        private void UpdateDisksWithStatusList()
        {
            DisksWithStatus.Clear();

            // Only non-array disks are checked for status events. Array disks are not added to
            // this list.
            foreach (DiskViewModel diskVM in NonArrayDisks)
            {
                if (diskVM.HasStatusEvent)
                {
                    DisksWithStatus.Add(diskVM);
                }
            }

            OnPropertyChanged("DisksWithStatusChanged");
        }

        /// <summary>
        /// Update the current collection as specified by the zoneDataType.
        /// This function acts as a proxy to AddToCollection() and RemoveFromCollection() of the
        /// derived Data Items.
        /// </summary>
        /// <param name="zoneDataType"></param>
        /// <param name="updateType"></param>
        public void UpdateCollection(Type deviceType, CollectionUpdateType updateType, PsiTableData data)
        {
            if (!_collectionUpdateDictionary.ContainsKey(deviceType))
            {
                // Unknown data types throw rather than being ignored, so callers must only send
                // types registered in the map.
                throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "Updating collection of {0} not implemented!", deviceType));
            }

            // The handler receives the raw table data, and each handler returns early if the cast
            // to its type fails.
            _collectionUpdateDictionary[deviceType](updateType, data);
        }

        /// <summary>
        /// Updates the nvmedisk pair collection.
        /// </summary>
        /// <param name="updateType"></param>
        /// <param name="data"></param>
        private void UpdateNgsaDiskPairCollection(CollectionUpdateType updateType, PsiTableData data)
        {
            NgsaDiskPairData diskPair = data as NgsaDiskPairData;
            if (diskPair == null || NgsaDataVM == null)
            {
                return;
            }

            // Set up IsOptaneDiskPresent
            NgsaDataVM.SetIsOptaneDiskPresent();

            // If this is a remove, delete the volume from the UI.
            if (updateType == CollectionUpdateType.Remove)
            {
                NgsaDataVM.DeleteDiskPair(diskPair);
                return;
            }

            NgsaDataVM.AddDiskPair(diskPair);
            NgsaDataVM.SetIsOptaneDiskPairPresent();
        }

        #endregion public methods

        //-------------------------------------
        // HELPERS
        //-------------------------------------
        #region private helpers

        /// <summary>
        /// A private helper delegate for updating collections.
        /// </summary>
        private delegate void CollectionUpdateInvoke(CollectionUpdateType type, PsiTableData data);

        /// <summary>
        /// A private helper disctionary for updating collections.
        /// </summary>
        private Dictionary<Type, CollectionUpdateInvoke> _collectionUpdateDictionary;

        /// <summary>
        /// A flag to tell when this function has been called
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// A helper for the create simple recovery volume.
        /// </summary>
        private RelayCommand mCreateSimpleRecoveryVolumeCommand;

        /// <summary>
        /// A helper for the create simple r0 volume.
        /// </summary>
        private RelayCommand mCreateSimpleR0VolumeCommand;

        /// <summary>
        /// A helper for the create simple r1 volume.
        /// </summary>
        private RelayCommand mCreateSimpleR1VolumeCommand;

        /// <summary>
        /// A helper for the enable read patrol.
        /// </summary>
        private RelayCommand mReadPatrolEnableCommand;

        /// <summary>
        /// A helper for the disable read patrol.
        /// </summary>
        private RelayCommand mReadPatrolDisableCommand;

        /// <summary>
        /// A helper for the enable auto rebuild.
        /// </summary>
        private RelayCommand mAutoRebuildEnableCommand;

        /// <summary>
        /// A helper for the disable auto rebuild.
        /// </summary>
        private RelayCommand mAutoRebuildDisableCommand;

        /// <summary>
        /// A helper to avoid rebuilding the UI lists at the wrong time
        /// </summary>
        private bool portsChanged = false;

        /// <summary>
        /// A helper to avoid rebuilding the UI lists at the wrong time
        /// </summary>
        private bool disksChanged = false;

        ///<value>
        /// The control quick help page
        ///</value>
        private const string mControllerHelpLink = "ManageControllerProperties";

        #endregion private helpers
    }
}
