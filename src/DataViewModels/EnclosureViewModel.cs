namespace IAStorViewModel.DataViewModels
{
    using L10N = IAStorViewModel.L10N;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using IAStorUtil.TableConverters;
    using PSI;
    using StorageCommon;

    /// <summary>
    /// Data model that wraps an EnclosureData object for data binding
    /// </summary>
    public class EnclosureViewModel : BaseDataViewModel
    {
        public EnclosureData EnclosureModel { get; private set; }
        public RoutingDeviceData RoutingDeviceModel { get; private set; }
        public ObservableCollection<DiskViewModel> Disks { get; private set; }
        private const String mEnclosureHelpLink = "ManageEnclosure";

        /// <summary>
        /// Enclosure Type & Location display
        /// </summary>
        public String EnclosureLocationDisplay
        {
            get
            {
                // The routing device may be null when no routing device hosts this enclosure.
                return EnclosureTableConverters.GetEnclosureLocationDisplay(SystemData,EnclosureModel,RoutingDeviceModel);
            }
        }

        /// <summary>
        /// Enclosure Manufacturer & Serial Number Display
        /// </summary>
        public String EnclosureManufacturerDisplay
        {
            get
            {
                return EnclosureTableConverters.GetEnclosureManufacturerDisplay(SystemData,EnclosureModel);
            }
        }

        /// <summary>
        /// Enclosure number of slots
        /// </summary>
        public String EnclosureNumberOfSlots
        {
            get
            {
                return EnclosureTableConverters.GetEnclosureNumberOfSlots(SystemData,EnclosureModel);
            }
        }

        /// <summary>
        /// Gets the product rev of the enclosure
        /// </summary>
        public String EnclosureProductRev
        {
            get
            {
                return EnclosureTableConverters.GetEnclosureProductRev(SystemData,EnclosureModel);
            }
        }

        /// <summary>
        /// Gets the model number of the enclosure
        /// </summary>
        public String EnclosureModelNumber
        {
            get
            {
                return EnclosureTableConverters.GetEnclosureModelNumber(SystemData, EnclosureModel);
            }
        }

        /// <summary>
        /// Gets the unique value used to identify this object in the automation model.
        /// </summary>
        public override String AutomationName
        {
            get
            {
                // For example, key 3 on a controller whose type prints as RAID gives
                // "Enclosure3OnRAIDController".
                String name = "Enclosure";
                String controllerType = "Unknown";

                if (this.EnclosureModel != null)
                {
                    name += this.EnclosureModel.EnclosureKey;
                }

                // With no parent controller the name ends in "OnUnknownController", so the name
                // stays defined before relationships are set up.
                if (this.ParentControllers != null && this.ParentControllers.Count > 0)
                {
                    controllerType = this.ParentControllers[0].ControllerType.ToString();
                }

                return name + "On" + controllerType + "Controller";
            }
        }

        public override String ToString()
        {
            return AutomationName;
        }

        /// <summary>
        /// View model constructor
        /// </summary>
        /// <param name="enclosure"></param>
        public EnclosureViewModel (EnclosureData enclosure)
            : base(enclosure.EnclosureID)
        {
            this.EnclosureModel = enclosure;

            //set disks collection
            this.Disks = new ObservableCollection<DiskViewModel>();

            //get parent controller

            //check to see if routing device is enclosure host
            foreach (RoutingDeviceData d in SystemData.RoutingDeviceCollection)
            {
                // The first routing device hosting this enclosure sets both RoutingDeviceModel and
                // the parent controller; if none matches, RoutingDeviceModel stays null and no
                // parent controller is set.
                if ((d.EnclosureID) == EnclosureModel.EnclosureID)
                {
                    RoutingDeviceModel = d;
                    //set parent controller
                    SetParentController(SystemData.GetControllerForRoutingDevice(d));
                    break;
                }
            }

            Header = L10N.IAStorViewModel.UV_3_0_15;
            HelpLink = mEnclosureHelpLink;
        }

        /// <summary>
        /// update the disks collection
        /// </summary>
        public void UpdateRelationships()
        {
            UpdateEnclosureDisks();
        }

        /// <summary>
        /// Build and sort the Enclosure.Disks collection from the System Data.
        /// </summary>
        private void UpdateEnclosureDisks()
        {
            //loop through all disks in the enclosure
            //check to see if the given disk is in this enclosure
            //if so, add it to the list of disks
            foreach (DiskData end in SystemData.GetDisksForEnclosure(EnclosureModel))
            {
                // Only disks outside any array become plain DiskViewModels; array members become
                // ArrayDiskViewModels and are also added to their array's disk list.
                if (end.Enclosure != null)
                {
                    if (end.Enclosure.Value == EnclosureModel.EnclosureID)
                    {
                        if (String.IsNullOrEmpty(end.Array))
                        {
                            DiskViewModel dvm = new DiskViewModel(SystemData.GetEndDeviceForDisk(end));

                            // Disks is not cleared first, so calling this twice adds each disk
                            // again.
                            Disks.Add(dvm);

                            //set up its relationships internally
                            dvm.UpdateRelationships();
                        }
                        else
                        {
                            ArrayDiskViewModel advm = new ArrayDiskViewModel(SystemData.GetEndDeviceForDisk(end));

                            Disks.Add(advm);

                            //set up its relationships internally
                            advm.UpdateRelationships();

                            // Update ArrayDisks collection if cntlr collections exits
                            ControllerViewModel cvm = null;
                            // Array membership can only be recorded once the enclosure has a
                            // parent controller whose view model is found.
                            if (ParentControllers.Count() > 0 && ParentControllers[0] != null)
                            {
                                cvm = DataViewModelLookups.GetControllerVMFromController(this.SystemDataViewModel.Controllers, ParentControllers[0]);

                                if (cvm != null)
                                {
                                    ArrayViewModel avm = DataViewModelLookups.GetArrayVMFromDisk(cvm.Arrays, end);

                                    if (avm != null)
                                    {
                                        avm.UpdateArrayDisks(CollectionUpdateType.Add, advm);
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the given property of the given disk data - used when disks are created etc
        /// and we need to update the diskdata for physical disks with resulting properties.
        /// Also update the array data model where required
        /// </summary>
        /// <param name="disk"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void UpdateDiskProperty(DiskData disk, String propertyName, object propertyValue)
        {
            if (disk == null)
            {
                return;
            }

            //check if the given disk belongs to this enclosure first
            if (disk.Enclosure != EnclosureModel.EnclosureID)
            {
                return;
            }

            //find the DiskViewModel that we have for this disk
            DiskViewModel dvm = null;

            // If no view model holds this disk, dvm stays null and nothing below runs.
            DataViewModelLookups.FindDiskVMForDisk(Disks, disk, ref dvm);

            if (dvm == null)
            {
                return;
            }

            //update the disk property
            dvm.UpdateDiskProperty(propertyName, propertyValue);

            // Update Array's ArrayDisks if a cntlr coll has been created.
            // else this will never be called
            ArrayViewModel avm = null;

            // From here on the method needs a controller view model for the array lookups; without
            // one only the disk property above is applied.
            if (ParentControllers.Count() > 0 && ParentControllers[0] != null) // Enclosure can belong to 0 or more cntlr if not connected
            {
                ControllerViewModel cvm = DataViewModelLookups.GetControllerVMFromController(this.SystemDataViewModel.Controllers, ParentControllers[0]);

                if (cvm == null)
                {
                    return;
                }

                avm = DataViewModelLookups.GetArrayVMFromDiskVM(cvm.Arrays, dvm);
            }
            else
            {
                return;
            }

            // A change of array membership swaps the view model type: a disk joining an array
            // becomes an ArrayDiskViewModel, a disk leaving one becomes a plain DiskViewModel.
            if (propertyName == "Array")
            {
                if (propertyValue == null)
                {
                    // Array removed.

                    // Update Disk's collection: remove the disk adv first. Then if required add new.
                    this.Disks.Remove(dvm);
                    // The new view model is built from the same end device, so it shows the same
                    // physical disk under its new role.
                    DiskViewModel dvm2 = new DiskViewModel(dvm.EndDeviceModel);
                    Disks.Add(dvm2);
                    //set up its relationships internally
                    dvm2.UpdateRelationships();

                    // Update Array's ArrayDisks if a cntlr coll has been created
                    if (avm != null)
                    {
                        // avm was looked up from dvm before the swap, so the old view model is the
                        // one removed from the array.
                        avm.UpdateArrayDisks(CollectionUpdateType.Remove, dvm as ArrayDiskViewModel);
                    }
                }
                else
                {
                    // Array added.   
                    // Update Enclosure Disks Collection. Remove and replace disk with ArrayDisk
                    this.Disks.Remove(dvm);
                    ArrayDiskViewModel adv = new ArrayDiskViewModel(dvm.EndDeviceModel);
                    Disks.Add(adv);
                    //set up its relationships internally
                    adv.UpdateRelationships();
                    // Update Array's ArrayDisks if a cntlr coll has been created
                    if (avm != null)
                    {
                        avm.UpdateArrayDisks(CollectionUpdateType.Add, adv);
                    }
                }
            }
            else if (propertyName == "State" || propertyName == "Usage" || propertyName == "IsSystemDisk")
            {
                if (avm != null)
                {
                    // Only disks whose usage is neither SYSTEM nor UNINITIALIZED are dropped from
                    // the array's disk list; the helpers are refreshed either way.
                    if (dvm.DiskModel.Usage != DiskUsageDomain.SYSTEM && dvm.DiskModel.Usage != DiskUsageDomain.UNINITIALIZED)
                    {
                        if (avm.ArrayDisks != null && avm.ArrayDisks.Count > 0)
                        {
                            // The as-cast gives null when the disk view model is a plain
                            // DiskViewModel rather than an ArrayDiskViewModel.
                            avm.ArrayDisks.Remove(dvm as ArrayDiskViewModel);
                        }
                    }
                    avm.UpdateDiskAndVolumeHelpers();
                }
            }
        }

        /// <summary>
        /// Update the disks collection for this enclosure - used when disks are created etc
        /// and we need to update the diskdata for physical disks with resulting properties.
        /// </summary>
        /// <param name="type">type of the update</param>
        /// <param name="disk">disk that is being edited</param>
        public void UpdateDiskCollection(CollectionUpdateType type, DiskData disk)
        {
            Boolean IsArray = false;
            DiskViewModel dvm = null;

            if (disk == null)
            {
                return;
            }

            // Enclosure is nullable; a disk with no enclosure, or in another enclosure, is
            // ignored.
            if (disk.Enclosure == null || disk.Enclosure.Value != EnclosureModel.EnclosureID)
            {
                return;
            }

            // Find the cntlr for this Enclosure
            ArrayViewModel avm = null;
            ControllerViewModel cvm = null;
            // With no parent controller, or one with no view model, the method returns before any
            // ADD or REMOVE, so Disks is left unchanged for an enclosure not tied to a controller.
            if (ParentControllers.Count() > 0 && ParentControllers[0] != null) // Enclosure can belong to 0 or more cntlr if not connected
            {
                cvm = DataViewModelLookups.GetControllerVMFromController(this.SystemDataViewModel.Controllers, ParentControllers[0]);

                if(cvm == null)
                {
                    return;
                }

                // The array is looked up from the disk's own data; on REMOVE the avm found this
                // way is what gets the disk taken out of its ArrayDisks.
                avm = DataViewModelLookups.GetArrayVMFromDisk(cvm.Arrays, disk);
            }
            else
            {
                return;
            }

            if (type == CollectionUpdateType.Add)
            {
                IsArray = !String.IsNullOrEmpty(disk.Array);

                EndDeviceData edd = SystemData.GetEndDeviceForDisk(disk);

                if (edd != null)
                {
                    if (IsArray)
                    {
                        dvm = new ArrayDiskViewModel(edd);
                        // ContainsDisk keeps a repeated ADD for the same disk from putting a
                        // second entry in Disks; the array membership below is still updated even
                        // when the disk was already present.
                        if (!DataViewModelLookups.ContainsDisk(Disks, dvm))
                        {
                            Disks.Add(dvm);

                            //set up its relationships internally
                            dvm.UpdateRelationships();
                        }

                        // Update ArrayDisks collection if cntlr collections exits
                        ArrayViewModel avm1 = DataViewModelLookups.GetArrayVMFromDisk(cvm.Arrays, disk);
                        if (avm1 != null)
                        {
                            avm1.UpdateArrayDisks(CollectionUpdateType.Add, dvm as ArrayDiskViewModel);
                        }
                    }
                    else
                    {
                        dvm = new DiskViewModel(edd);
                        if (!DataViewModelLookups.ContainsDisk(Disks, dvm))
                        {
                            Disks.Add(dvm);

                            //set up its relationships internally
                            dvm.UpdateRelationships();
                        }
                    }
                }
            }
            else if (type == CollectionUpdateType.Remove)
            {
                // FindDiskVMForDisk reports whether a match exists; a disk not in Disks makes
                // REMOVE a no-op.
                if (DataViewModelLookups.FindDiskVMForDisk(Disks, disk, ref dvm))
                {
                    if (dvm != null)
                    {
                        Disks.Remove(dvm);

                        // Update ArrayDisks collection if applicable
                        if (avm != null)
                        {
                            avm.UpdateArrayDisks(CollectionUpdateType.Remove, dvm as ArrayDiskViewModel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the given property of the given enclosure data - used when enclosures are created etc
        /// and we need to update the enclosuredata for enclosures with resulting properties.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void UpdateEnclosureProperty(String propertyName, object propertyValue)
        {
            if (propertyName == null)
            {
                return;
            }

            // A null value is ignored, so a property cannot be cleared through this method.
            if (propertyValue != null)
            {
                UpdateModelProperty(EnclosureModel, propertyName, propertyValue);
            }
        }
    }
}
