using PSI;
using StorageCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// Lookup table for the data view models.
    /// </summary>
    public static class DataViewModelLookups
    {
        /// <summary>
        /// Gets the SystemDataViewModel instance that contains all of the DataViewModels.
        /// </summary>
        public static SystemDataViewModel SystemDataVM
        {
            // Every lookup in this class reads this shared instance. While it is null, each lookup
            // returns null, false or an empty collection.
            get { return SystemDataViewModel.SystemDataVMInstance; }
        }

        /// <summary>
        /// Gets the ControllerViewModel associated with the specified ControllerDomain type.
        /// </summary>
        /// <param name="type">A ControllerDomain type.</param>
        public static ControllerViewModel GetControllerVMForType(ControllerDomain type)
        {
            if ((SystemDataVM != null) && (SystemDataVM.Controllers != null))
            {
                foreach (ControllerViewModel cVM in SystemDataVM.Controllers)
                {
                    // The first controller of the requested type wins, so with two controllers of
                    // one type the second is never returned.
                    if (cVM.ControllerModel.ControllerType == type)
                    {
                        return cVM;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the first ControllerViewModel.
        /// </summary>
        public static ControllerViewModel GetFirstControllerVM()
        {
            // Returns null rather than throwing when there are no controllers.
            if ((SystemDataVM != null) && (SystemDataVM.Controllers != null) && (SystemDataVM.Controllers.Count > 0))
            {
                return SystemDataVM.Controllers[0];
            }

            return null;
        }

        /// <summary>
        /// Attempts to get the ControllerViewModel that contains the specified array.  It is possible that
        /// multiple ControllerViewModels can be returned from this lookup method.
        /// </summary>
        /// <param name="array">The ArrayViewModel to lookup</param>
        /// <returns>The ControllerViewModels - or an empty collection if none could be determined.</returns>
        public static Collection<ControllerViewModel> GetControllerVMsForArray(ArrayViewModel array)
        {
            Collection<ControllerViewModel> controllerVMs = new Collection<ControllerViewModel>();

            if ((SystemDataVM != null) && (SystemDataVM.Controllers != null) && (array != null))
            {
                foreach (ControllerViewModel controllerVM in SystemDataVM.Controllers)
                {
                    if (ContainsArray(controllerVM.Arrays, array))
                    {
                        controllerVMs.Add(controllerVM);
                    }
                }
            }

            return controllerVMs;
        }

        /// <summary>
        /// Attempts to get the ControllerViewModel that contains the specified volume.  It is possible that
        /// multiple ControllerViewModels can be returned from this lookup method.
        /// </summary>
        /// <param name="volume">The VolumeViewModel to lookup</param>
        /// <returns>The ControllerViewModels - or an empty collection if none could be determined.</returns>
        public static Collection<ControllerViewModel> GetControllerVMsForVolume(VolumeViewModel volume)
        {
            Collection<ControllerViewModel> controllerVMs = new Collection<ControllerViewModel>();

            if ((SystemDataVM != null) && (SystemDataVM.Controllers != null) && (volume != null))
            {
                foreach (ControllerViewModel controllerVM in SystemDataVM.Controllers)
                {
                    if (ContainsVolume(controllerVM.Volumes, volume))
                    {
                        controllerVMs.Add(controllerVM);
                    }
                }
            }

            return controllerVMs;
        }

        /// <summary>
        /// Attempts to get the ControllerViewModel that contains the specified disk.
        /// </summary>
        /// <param name="disk">The DiskViewModel to lookup</param>
        /// <returns>The ControllerViewModel - or null if the controller VM could not be determined.</returns>
        public static ControllerViewModel GetControllerVMForDisk(DiskViewModel disk)
        {
            ControllerViewModel foundControllerVM = null;

            if ((SystemDataVM != null) && (SystemDataVM.Controllers != null) && (disk != null))
            {
                foreach (ControllerViewModel controllerVM in SystemDataVM.Controllers)
                {
                    //For non ATAPI devices looks for the controller associated with the disk by searching on the
                    //disk's Device ID.
                    if (!DataHelper.IsAtapiDevice(disk.EndDeviceModel))
                    {
                        if (ContainsDisk(controllerVM.NonArrayDisks, disk) || ContainsDisk(controllerVM.ArrayDisks, disk))
                        {
                            foundControllerVM = controllerVM;
                            // The first controller whose non-array or array disks hold the same
                            // DeviceID wins; later controllers are not checked. ATAPI devices
                            // never match here, so this returns null for them and callers should
                            // use GetControllerVMForAtapi instead.
                            break;
                        }
                    }
                }
            }

            return foundControllerVM;
        }

        /// <summary>
        /// Attempts to get the ControllerViewModel that contains the specified ATAPI device.
        /// </summary>
        /// <param name="device">The ATAPI device to lookup</param>
        /// <returns>The ControllerViewModel - or null if the controller VM could not be determined.</returns>
        public static ControllerViewModel GetControllerVMForAtapi(DiskViewModel device)
        {
            ControllerViewModel foundControllerVM = null;

            if ((SystemDataVM != null) && (SystemDataVM.Controllers != null) && (device != null))
            {
                foreach (ControllerViewModel controllerVM in SystemDataVM.Controllers)
                {
                    if (ContainsAtapi(controllerVM.AtapiDevices, device))
                    {
                        // There is no break, so when more than one controller lists the device,
                        // the last one in SystemDataVM.Controllers is returned, not the first.
                        foundControllerVM = controllerVM;
                    }
                }
            }

            return foundControllerVM;
        }

        /// <summary>
        /// Gets the disks associated with the specified array.
        /// </summary>
        /// <param name="array">The array containing the ArrayDiskViewModels to lookup.</param>
        public static Collection<ArrayDiskViewModel> GetArrayDiskVMsForArray(ArrayViewModel array)
        {
            Collection<ArrayDiskViewModel> arrayDisks = new Collection<ArrayDiskViewModel>();

            if (array != null)
            {
                //Get the matching controller for this array
                Collection<ControllerViewModel> controllerVMs = GetControllerVMsForArray(array);

                foreach (ControllerViewModel controllerVM in controllerVMs)
                {
                    foreach (ArrayDiskViewModel disk in controllerVM.ArrayDisks)
                    {
                        // Disks are kept when their Array value equals the array's. If two matched
                        // controllers both list the same disk, it is added twice.
                        if (disk.DiskModel.Array.Equals(array.ArrayModel.Array))
                        {
                            arrayDisks.Add(disk);
                        }
                    }
                }
            }

            return arrayDisks;
        }

        /// <summary>
        /// Gets the volumes associated with the specified disk.
        /// </summary>
        /// <param name="disk">The Array/RAID disk whose volumes should be found.</param>
        public static Collection<VolumeViewModel> GetVolumesForArrayDisk(ArrayDiskViewModel disk)
        {
            Collection<VolumeViewModel> volumes = new Collection<VolumeViewModel>();
            // Volumes are gathered from SystemDataVM.Arrays rather than from the disk's
            // controller, so a volume is added once per array that lists it.
            if (SystemDataVM != null && SystemDataVM.Arrays != null && disk != null)
            {
                foreach (ArrayViewModel arrayVM in SystemDataVM.Arrays)
                {
                    foreach (VolumeViewModel volumeVM in arrayVM.ArrayVolumes)
                    {
                        Collection<ArrayDiskViewModel> disks = GetDiskVMsForVolume(volumeVM);

                        // Collection.Contains uses the element's Equals, not the DeviceID
                        // comparison used by ContainsDisk, so a different instance for the same
                        // disk may not match. GetDiskVMsForVolume is rebuilt for every volume of
                        // every array.
                        if (disks.Contains(disk))
                        {
                            volumes.Add(volumeVM);
                        }
                    }
                }
            }

            return volumes;
        }

        /// <summary>
        /// Gets the disks associated with the specified volume.
        /// </summary>
        /// <param name="volume">The volume containing the ArrayDiskViewModels to lookup.</param>
        public static Collection<ArrayDiskViewModel> GetDiskVMsForVolume(VolumeViewModel volume)
        {
            Collection<ArrayDiskViewModel> volumeDisks = new Collection<ArrayDiskViewModel>();

            if (volume != null)
            {
                //Get the matching controller for this volume
                Collection<ControllerViewModel> controllerVMs = GetControllerVMsForVolume(volume);

                foreach (ControllerViewModel controllerVM in controllerVMs)
                {
                    foreach (ArrayDiskViewModel disk in controllerVM.ArrayDisks)
                    {
                        // Disks are matched on the volume's Array value, so every disk of the
                        // volume's array is returned, not only those holding this volume.
                        if (disk.DiskModel.Array.Equals(volume.VolumeModel.Array))
                        {
                            volumeDisks.Add(disk);
                        }
                    }
                }
            }

            return volumeDisks;
        }

        /// <summary>
        /// Attempts to get the ArrayViewModel that is associated with a specified volume.
        /// </summary>
        /// <param name="volume">The VolumeViewModel to find the ArrayViewModel for.</param>
        /// <returns>The found ArrayViewModel or null if the ArrayViewModel was not found.</returns>
        public static ArrayViewModel GetArrayVMForVolume(VolumeViewModel volume)
        {
            ArrayViewModel arrayVM = null;

            if (volume != null)
            {
                //Get the matching controller for this volume
                Collection<ControllerViewModel> controllerVMs = GetControllerVMsForVolume(volume);

                foreach (ControllerViewModel controllerVM in controllerVMs)
                {
                    foreach (ArrayViewModel av in controllerVM.Arrays)
                    {
                        if (av.ArrayModel.Array.Equals(volume.VolumeModel.Array))
                        {
                            // There is no break, so if several arrays across the matched
                            // controllers share the volume's Array value, the last one visited is
                            // returned.
                            arrayVM = av;
                        }
                    }
                }
            }

            return arrayVM;
        }

        /// <summary>
        /// Attempts to find the VolumeViewModel in the provided collection that matches the supplied VolumeData.
        /// </summary>
        /// <param name="volumes">The collection of VolumeViewModels that should be searched for the matching VolumeData.</param>
        /// <param name="volume">The VolumeData to find "in" the VolumeViewModel collection.</param>
        /// <returns>The found VolumeViewModel - null if not found.</returns>
        public static VolumeViewModel GetVolumeVMForVolume(IEnumerable<VolumeViewModel> volumes, VolumeData volume)
        {
            VolumeViewModel foundVolumeVM = null;

            if ((volume != null) && (volumes != null))
            {
                foreach (VolumeViewModel volumeVM in volumes)
                {
                    // The first volume view model whose Volume equals the data's Volume wins.
                    if (volumeVM.VolumeModel.Volume.Equals(volume.Volume))
                    {
                        foundVolumeVM = volumeVM;
                        break;
                    }
                }
            }

            return foundVolumeVM;
        }
        
        /// <summary>
        /// Attempts to get the array volumes that are associated with a specified array.
        /// </summary>
        /// <param name="array">The ArrayViewModel to find the VolumeViewModels for.</param>
        /// <returns>The collection of found VolumeViewModels or and empty collection if not found.</returns>
        public static Collection<VolumeViewModel> GetVolumeVMsForArray(ArrayViewModel array)
        {
            Collection<VolumeViewModel> volumeVMs = new Collection<VolumeViewModel>();

            if (array != null)
            {
                //Get the matching controller for this array
                Collection<ControllerViewModel> controllerVMs = GetControllerVMsForArray(array);

                foreach (ControllerViewModel controllerVM in controllerVMs)
                {
                    foreach (VolumeViewModel volumeVM in controllerVM.Volumes)
                    {
                        // If the array spans several controllers that all list the volume, that
                        // volume is added once per controller.
                        if (array.ArrayModel.Array.Equals(volumeVM.VolumeModel.Array))
                        {
                            volumeVMs.Add(volumeVM);
                        }
                    }
                }
            }

            return volumeVMs;
        }

        /// <summary>
        /// Returns the recovery volumes of the given array, or an empty collection when the array
        /// or system data is null.
        /// </summary>
        public static Collection<VolumeViewModel> GetRecoveryVolumeVMsForArray(ArrayViewModel array)
        {
            Collection<VolumeViewModel> volumeVMs = new Collection<VolumeViewModel>();

            if (array != null && SystemDataVM != null && SystemDataVM.SystemData != null)
            {
                //Get the matching controller for this array
                Collection<ControllerViewModel> controllerVMs = GetControllerVMsForArray(array);

                foreach (ControllerViewModel controllerVM in controllerVMs)
                {
                    foreach (VolumeViewModel volumeVM in controllerVM.Volumes)
                    {
                        // Only volumes whose RAID type resolves to LEVEL_RECOVERY are kept.
                        // GetRaidType is called for every volume on the array.
                        if (array.ArrayModel.Array.Equals(volumeVM.VolumeModel.Array) &&
                            SystemDataVM.SystemData.GetRaidType(volumeVM.VolumeModel.RaidType).RaidLevel == RaidLevelDomain.OneE)
                        {
                            volumeVMs.Add(volumeVM);
                        }
                    }
                }
            }

            return volumeVMs;
        }

        /// <summary>
        /// Gets the raid level model for this volume.
        /// </summary>
        /// <param name="volume">The volume to find the raid level for.</param>
        public static RaidLevelViewModel GetRaidLevelVMForVolume(VolumeViewModel volume)
        {
            RaidLevelViewModel foundType = null;

            if (volume != null && SystemDataVM != null && SystemDataVM.SystemData != null)
            {
                //Get the matching controller for this volume
                Collection<ControllerViewModel> controllerVMs = GetControllerVMsForVolume(volume);
                RaidTypeData dataType = SystemDataVM.SystemData.GetRaidType(volume.VolumeModel.RaidType);

                foreach (ControllerViewModel controllerVM in controllerVMs)
                {
                    foreach (RaidLevelViewModel type in controllerVM.RaidLevels)
                    {
                        // Matching is on RaidType here, while ContainsRaidType and
                        // GetRaidLevelVMFromRaidType match on RaidLevel. Two types that share a
                        // level are distinct here but equal there.
                        if (dataType != null && type.RaidTypeData.RaidType == dataType.RaidType)
                        {
                            // There is no break, so when several controllers expose the same
                            // RaidType, the entry from the last controller is kept. A null
                            // dataType never matches, which forces the fallback below.
                            foundType = type;
                        }
                    }
                }

                //This is a specialized path for Recovery volumes. They are not defined on the raidtypes collection
                //so we should not be able to find a match and should instead take the route of building an
                //appropriate model with the System's recovery type.
                if (foundType == null)
                {
                    // This also runs when GetRaidType returned null or no controller was found.
                    // That makes the result non-null whenever the guard above passes, but the
                    // instance is new and not shared with any controller's RaidLevels.
                    foundType = new RaidLevelViewModel(SystemDataVM.SystemData.GetRaidTypeForVolume(volume.VolumeModel));
                }
            }

            return foundType;
        }

        /// <summary>
        /// Gets the port VM for a specific disk.
        /// </summary>
        /// <param name="disk">The disk to find the port for.</param>
        public static PortViewModel GetPortVMForDisk(DiskViewModel disk)
        {
            PortViewModel foundPort = null;

            if (disk != null && SystemDataVM != null && SystemDataVM.SystemData != null)
            {
                // When the disk has no port, the controller lookup is skipped entirely and null is
                // returned.
                PortData diskPortModel = DataHelper.GetPortForDisk(SystemDataVM.SystemData, disk.EndDeviceModel);
                if (diskPortModel != null)
                {
                    //Get the matching controller for this disk
                    ControllerViewModel controllerVM = GetControllerVMForDisk(disk);

                    if (controllerVM != null)
                    {
                        foreach (PortViewModel port in controllerVM.Ports)
                        {
                            // Ports are matched through PhyModel.Port, so a PortViewModel without
                            // a PhyModel can never be returned here.
                            if (port.PhyModel != null && port.PhyModel.Port.Equals(diskPortModel.Port))
                            {
                                foundPort = port;
                                break;
                            }
                        }
                    }
                }
            }

            return foundPort;
        }

        /// <summary>
        /// Gets the port VM for a specific ATAPI device.
        /// </summary>
        /// <param name="device">The device to find the port for.</param>
        public static PortViewModel GetPortVMForAtapi(DiskViewModel device)
        {
            PortViewModel foundPort = null;

            if (device != null && SystemDataVM != null && SystemDataVM.SystemData != null)
            {
                // The port is resolved before the controller. If it is null, the loop below still
                // runs but never matches, so the result is null.
                PortData devicePortModel = DataHelper.GetPortForDisk(SystemDataVM.SystemData, device.EndDeviceModel);
                //Get the matching controller for this disk
                ControllerViewModel controllerVM = GetControllerVMForAtapi(device);

                if (controllerVM != null)
                {
                    foreach (PortViewModel port in controllerVM.Ports)
                    {
                        if (devicePortModel != null && port.PhyModel != null && port.PhyModel.Port.Equals(devicePortModel.Port))
                        {
                            foundPort = port;
                            break;
                        }
                    }
                }
            }
            

            return foundPort;
        }

        /// <summary>
        /// Gets the DiskViewModel associated with a PortViewModel (located within the specified disks collection).
        /// </summary>
        /// <param name="disks">The disks to search for the port.</param>
        /// <param name="portVM">The port of interest.</param>
        public static DiskViewModel GetDiskVMForPort(Collection<DiskViewModel> disks, PortViewModel portVM)
        {
            DiskViewModel diskFound = null;

            if (disks == null || portVM == null || portVM.PortModel == null)
            {
                return null;
            }
            else
            {
                foreach (DiskViewModel disk in disks)
                {
                    // Each disk's port is resolved through SystemDataVM.SystemData on every pass;
                    // a disk with no port is skipped.
                    PortData diskPortModel = DataHelper.GetPortForDisk(SystemDataVM.SystemData, disk.EndDeviceModel);
                    if (diskPortModel != null &&
                        diskPortModel.Port == portVM.PortModel.Port)
                    {
                        // There is no break, so if several disks report the same port, the last
                        // one in the list is returned.
                        diskFound = disk;
                    }
                }
            }

            return diskFound;
        }
        
        public static DiskViewModel GetDiskVMForPort(Collection<AtapiDeviceViewModel> disks, PortViewModel portVM)
        {
            DiskViewModel diskFound = null;

            if (disks == null || portVM == null || portVM.PortModel == null)
            {
                return null;
            }
            else
            {
                foreach (AtapiDeviceViewModel disk in disks)
                {
                    PortData diskPortModel = DataHelper.GetPortForDisk(SystemDataVM.SystemData, disk.EndDeviceModel);
                    if (diskPortModel != null &&
                        diskPortModel.Port == portVM.PortModel.Port)
                    {
                        // As in the overload above, the last matching device wins. The result is
                        // typed as DiskViewModel, so AtapiDeviceViewModel must derive from it.
                        diskFound = disk;
                    }
                }
            }

            return diskFound;
        }

        /// <summary>
        /// Gets the PortViewModel from the specified collection of PortViewModels that has the matching port data.
        /// </summary>
        /// <param name="ports">The collection of PortViewModels to examine</param>
        /// <param name="port">The Port to use to find the corresponding PortViewModel.</param>
        public static PortViewModel GetPortVMFromPort(Collection<PortViewModel> ports, PhyData port)
        {
            PortViewModel portVM = null;

            if (port != null && ports != null)
            {
                foreach (PortViewModel p in ports)
                {
                    // This overload matches on the Phy value of PhyModel, while the PortData
                    // overload below matches on PortModel.Port. A view model may match one and not
                    // the other.
                    if (p.PhyModel != null && p.PhyModel.Phy == port.Phy)
                    {
                        portVM = p;
                        break;
                    }
                }
            }

            return portVM;
        }

        /// <summary>
        /// Gets the PortViewModel from the specified collection of PortViewModels that has the matching port data.
        /// </summary>
        /// <param name="ports">The collection of PortViewModels to examine</param>
        /// <param name="port">The Port to use to find the corresponding PortViewModel.</param>
        public static PortViewModel GetPortVMFromPort(Collection<PortViewModel> ports, PortData port)
        {
            PortViewModel portVM = null;

            if (port != null && ports != null)
            {
                foreach (PortViewModel p in ports)
                {
                    // The first port whose Port equals the given one wins.
                    if (p.PortModel != null && p.PortModel.Port == port.Port)
                    {
                        portVM = p;
                        break;
                    }
                }
            }

            return portVM;
        }

        /// <summary>
        /// Gets a value indicating whether or not the controller VM is contained within the list of controllers.
        /// </summary>
        public static bool ContainsController(IEnumerable<ControllerViewModel> controllers, ControllerViewModel controllerToCheck)
        {
            bool found = false;

            if (controllers != null && controllerToCheck != null)
            {
                foreach (ControllerViewModel controller in controllers)
                {
                    if (controller.ControllerModel != null &&
                       controllerToCheck.ControllerModel != null &&
                       controller.ControllerModel.ControllerID == controllerToCheck.ControllerModel.ControllerID)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Gets a value indicating whether or not the array VM is contained within the list of arrays.
        /// </summary>
        public static bool ContainsArray(IEnumerable<ArrayViewModel> arrays, ArrayViewModel arrayToCheck)
        {
            bool found = false;

            if (arrays != null && arrayToCheck != null)
            {
                foreach (ArrayViewModel array in arrays)
                {
                    if (array.ArrayModel != null &&
                       arrayToCheck.ArrayModel != null &&
                       array.ArrayModel.Array.Equals(arrayToCheck.ArrayModel.Array))
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Gets a value indicating whether or not the disk VM is contained within the list of disks.
        /// </summary>
        public static bool ContainsDisk(IEnumerable<DiskViewModel> disks, DiskViewModel diskToCheck)
        {
            bool found = false;

            if (disks != null && diskToCheck != null)
            {
                foreach (DiskViewModel disk in disks)
                {
                    if (disk.DiskModel != null &&
                       diskToCheck.DiskModel != null &&
                       disk.DiskModel.DeviceID == diskToCheck.DiskModel.DeviceID)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Gets a value indicating whether or not the ATAPI device is contained within the list of ATAPI devices.
        /// </summary>
        public static bool ContainsAtapi(IEnumerable<AtapiDeviceViewModel> atapiDevices, DiskViewModel atapiToCheck)
        {
            bool found = false;

            if (atapiDevices != null && atapiToCheck != null)
            {
                foreach (AtapiDeviceViewModel atapi in atapiDevices)
                {
                    if (atapi.EndDeviceModel != null &&
                       atapiToCheck.EndDeviceModel != null &&
                       atapi.EndDeviceModel.DeviceID == atapiToCheck.EndDeviceModel.DeviceID)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Gets a value indicating whether or not the volume VM is contained within the list of volumes.
        /// </summary>
        public static bool ContainsVolume(IEnumerable<VolumeViewModel> volumes, VolumeViewModel volumeToCheck)
        {
            bool found = false;

            if (volumes != null && volumeToCheck != null)
            {
                foreach (VolumeViewModel volume in volumes)
                {
                    if (volume.VolumeModel != null &&
                       volumeToCheck.VolumeModel != null &&
                       volume.VolumeModel.VolumeID == volumeToCheck.VolumeModel.VolumeID)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Gets a value indicating whether or not the port VM is contained within the list of ports.
        /// </summary>
        public static bool ContainsPort(IEnumerable<PortViewModel> ports, PortViewModel portToCheck)
        {
            bool found = false;

            // When the checked port has no PortModel, the result is false without scanning.
            if (ports != null && portToCheck != null && portToCheck.PortModel != null)
            {
                foreach (PortViewModel port in ports)
                {
                    if (port.PortModel != null &&
                        port.PortModel.Port == portToCheck.PortModel.Port)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Gets a value indicating whether or not the raid type VM is contained within the list of raid types.
        /// </summary>
        public static bool ContainsRaidType(IEnumerable<RaidLevelViewModel> raidTypes, RaidLevelViewModel raidTypeToCheck)
        {
            bool found = false;

            if (raidTypes != null && raidTypeToCheck != null)
            {
                foreach (RaidLevelViewModel raidType in raidTypes)
                {
                    if (raidType.RaidTypeData != null &&
                        raidTypeToCheck.RaidTypeData != null &&
                       raidType.RaidTypeData.RaidLevel == raidTypeToCheck.RaidTypeData.RaidLevel)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Gets the RaidType corresponding to the RaidTypeData.
        /// </summary>
        public static RaidLevelViewModel GetRaidLevelVMFromRaidType(Collection<RaidLevelViewModel> raidLevels, RaidTypeData raidType)
        {
            RaidLevelViewModel type = null;

            if (raidLevels != null && raidType != null)
            {
                foreach (RaidLevelViewModel foundType in raidLevels)
                {
                    // The first entry at the same RaidLevel wins, whatever its RaidType.
                    if (foundType.RaidTypeData != null &&
                        foundType.RaidTypeData.RaidLevel == raidType.RaidLevel)
                    {
                        type = foundType;
                        break;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Returns the first view model whose DiskModel.DeviceID equals the disk's, or null.
        /// </summary>
        public static DiskViewModel GetDiskVMFromDisk(Collection<DiskViewModel> disks, DiskData disk)
        {
            DiskViewModel foundDiskVM = null;

            if (disk != null && disks != null)
            {
                foreach (DiskViewModel diskVM in disks)
                {
                    if (diskVM.DiskModel != null &&
                        diskVM.DiskModel.DeviceID == disk.DeviceID)
                    {
                        foundDiskVM = diskVM;
                        break;
                    }
                }
            }

            return foundDiskVM;
        }

        /// <summary>
        /// When nothing matches, foundDiskVM keeps the value the caller passed in; only the return
        /// value says whether it was set.
        /// </summary>
        public static bool FindDiskVMForDisk(Collection<DiskViewModel> diskVMCollection, DiskData disk, ref DiskViewModel foundDiskVM)
        {
            bool found = false;

            if (disk != null && diskVMCollection != null)
            {
                foreach (DiskViewModel diskVM in diskVMCollection)
                {
                    if (diskVM.DiskModel != null && diskVM.DiskModel.DeviceID == disk.DeviceID)
                    {
                        found = true;
                        foundDiskVM = diskVM;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Matches on EndDeviceModel.DeviceID and returns the first hit, or null.
        /// </summary>
        public static AtapiDeviceViewModel FindAtapiVMForEndDevice(Collection<AtapiDeviceViewModel> atapiVMCollection, EndDeviceData atapi)
        {
            AtapiDeviceViewModel foundAtapiVM = null;

            if (atapi != null && atapiVMCollection != null)
            {
                foreach (AtapiDeviceViewModel atapiVM in atapiVMCollection)
                {
                    if (atapiVM.EndDeviceModel != null && atapiVM.EndDeviceModel.DeviceID == atapi.DeviceID)
                    {
                        foundAtapiVM = atapiVM;
                        break;
                    }
                }
            }

            return foundAtapiVM;
        }

        /// <summary>
        /// Like FindDiskVMForDisk, but it compares EndDeviceModel, so it finds disks whose
        /// DiskModel is absent. foundDiskVM is left unchanged when nothing matches.
        /// </summary>
        public static bool FindDiskVMForEndDevice(Collection<DiskViewModel> diskVMCollection, EndDeviceData endDevice, ref DiskViewModel foundDiskVM)
        {
            bool found = false;

            if (endDevice != null && diskVMCollection != null)
            {
                foreach (DiskViewModel diskVM in diskVMCollection)
                {
                    if (diskVM.EndDeviceModel != null && diskVM.EndDeviceModel.DeviceID == endDevice.DeviceID)
                    {
                        found = true;
                        foundDiskVM = diskVM;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Returns the first array view model whose Array equals the data's Array, or null.
        /// </summary>
        public static ArrayViewModel GetArrayVMFromArray(Collection<ArrayViewModel> arrays, ArrayData array)
        {
            ArrayViewModel foundArrayVM = null;

            if (array != null && arrays != null)
            {
                foreach (ArrayViewModel arrayVM in arrays)
                {
                    if (arrayVM.ArrayModel != null &&
                        arrayVM.ArrayModel.Array.Equals(array.Array))
                    {
                        foundArrayVM = arrayVM;
                        break;
                    }
                }
            }

            return foundArrayVM;
        }

        /// <summary>
        /// The disk view model must carry a DiskModel; the lookup goes through that model's Array
        /// value.
        /// </summary>
        public static ArrayViewModel GetArrayVMFromDiskVM(Collection<ArrayViewModel> arrays, DiskViewModel disk)
        {
            ArrayViewModel foundArrayVM = null;

            if (disk != null && arrays != null && disk.DiskModel != null)
            {
                foreach (ArrayViewModel arrayVM in arrays)
                {
                    if (arrayVM.ArrayModel != null &&
                        arrayVM.ArrayModel.Array.Equals(disk.DiskModel.Array))
                    {
                        foundArrayVM = arrayVM;
                        break;
                    }
                }
            }

            return foundArrayVM;
        }

        /// <summary>
        /// Same as GetArrayVMFromDiskVM but takes the disk data directly.
        /// </summary>
        public static ArrayViewModel GetArrayVMFromDisk(Collection<ArrayViewModel> arrays, DiskData disk)
        {
            ArrayViewModel foundArrayVM = null;

            if (disk != null && arrays != null)
            {
                foreach (ArrayViewModel arrayVM in arrays)
                {
                    if (arrayVM.ArrayModel != null &&
                        arrayVM.ArrayModel.Array.Equals(disk.Array))
                    {
                        foundArrayVM = arrayVM;
                        break;
                    }
                }
            }

            return foundArrayVM;
        }

        /// <summary>
        /// The first controller whose Controller value equals the data's wins. Unlike
        /// ContainsController, this compares Controller rather than ControllerID.
        /// </summary>
        public static ControllerViewModel GetControllerVMFromController(Collection<ControllerViewModel> controllers, ControllerData controller)
        {
            ControllerViewModel foundControllerVM = null;

            if (controller != null && controllers != null)
            {
                foreach (ControllerViewModel controllerVM in controllers)
                {
                    if (controllerVM.ControllerModel.Controller.Equals(controller.Controller))
                    {
                        foundControllerVM = controllerVM;
                        break;
                    }
                }

            }

            return foundControllerVM;
        }
    }
}
