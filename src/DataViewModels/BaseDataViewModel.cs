/*
 * Base view model for the items shown in the storage views. It holds an Id, a list of parent
 * controllers, and the IsCurrent and IsRelated flags that views bind to through property-change
 * notifications. Clicking the status graphic marks the item current, selects it in the shared
 * SystemDataViewModel, and asks the dialog service to switch pages. HighlightRelatedItems first
 * clears IsRelated on every controller, volume and disk reachable from SystemDataViewModel, then
 * flags the items tied to the clicked target. UpdateModelProperty sets a named property by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using PSI;

namespace IAStorViewModel.DataViewModels
{
    public class BaseDataViewModel : BaseViewModel
    {
        public uint Id { get; private set; }

        public List<ControllerData> ParentControllers { get; private set; }

        /// <summary>
        /// Reports the count from the first non-null SATA controller in
        /// SystemDataViewModel.Controllers and ignores any later ones. Returns 0 when no SATA
        /// controller is present.
        /// </summary>
        protected uint RemainingRaidVolumeCountAvailable
        {
            get
            {
                foreach (var ctrl in this.SystemDataViewModel.Controllers)
                {
                    if (ctrl != null && ctrl.ControllerModel.ControllerType == StorageCommon.ControllerDomain.SATA)
                    {
                        return ctrl.RemainingRaidVolumeCountAvailable;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether current <see cref="BaseDataViewModel"/> is the selected item.
        /// </summary>
        private bool isCurrent;
        public bool IsCurrent
        {
            get
            {
                return isCurrent;
            }
            set
            {
                if (isCurrent != value)
                {
                    isCurrent = value;
                    this.OnPropertyChanged("IsCurrent");
                }
            }
        }

        /// <summary>
        /// Checks if all related items have been added to the collection of related items
        /// </summary>
        private bool mAllRelatedItemsHaveBeenSet = false;
        public bool AllRelatedItemsHaveBeenSet
        {
            get
            {
                return mAllRelatedItemsHaveBeenSet;
            }

            set
            {
                if(mAllRelatedItemsHaveBeenSet != value)
                {
                    mAllRelatedItemsHaveBeenSet = value;
                }

                // The change notification is raised on every assignment, even when the stored
                // value is unchanged, so listeners are told each time this is set.
                OnPropertyChanged("AllRelatedItemsHaveBeenSet");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="BaseDataViewModel"/> is in the context of a selected item.
        /// </summary>
        private bool isRelated;
        public bool IsRelated
        {
            get
            {
                return isRelated;
            }

            set
            {
                if (isRelated != value)
                {
                    isRelated = value;
                    this.OnPropertyChanged("IsRelated");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the header text.
        /// </summary>
        public string Header { get; protected set; }

        /// <summary>
        /// Gets or sets a value indicating the header text for the manage view
        /// </summary>
        public string ManageHeader { get; protected set; }

        /// <summary>
        /// Gets an automation name to be used by client UI automation. Can be overriden by derived classes.
        /// </summary>
        public override string AutomationName
        {
            get
            {
                if (this.TypeName != null)
                {
                    // Strips "ViewModel" from the type name and appends the Id, so a TypeName of
                    // "VolumeViewModel" with Id 3 gives "Volume3". The invariant culture keeps the
                    // digits the same in every locale.
                    return string.Format(CultureInfo.InvariantCulture, "{0}{1}", this.TypeName.Replace("ViewModel", ""), this.Id);
                }

                // When TypeName is null, "0" is returned whatever the Id is.
                return "0";
            }
        }

        /// <summary>
        /// Leaves the helper and both system models to the base default, so SystemData and
        /// SystemDataViewModel are only usable when the four-argument constructor is used.
        /// </summary>
        protected BaseDataViewModel(uint id)
        {
            this.Id = id;
            this.ParentControllers = new List<ControllerData>();
        }

        protected BaseDataViewModel(uint id, IUIHelperInterface helper, PsiSystemDataModel systemDataModel, SystemDataViewModel systemDataViewModel) : base(helper, systemDataModel, systemDataViewModel)
        {
            this.Id = id;
            this.ParentControllers = new List<ControllerData>();
        }

        /// <summary>
        /// Copies only the Id. ParentControllers starts as a new empty list and is not shared with
        /// the copy's list.
        /// </summary>
        protected BaseDataViewModel(BaseDataViewModel copy) : this(copy.Id)
        {
        }

        /// <summary>
        /// Appends every controller in SystemData.ControllerCollection whose ControllerID matches,
        /// so the list holds the system's own instances rather than the argument. A null argument
        /// adds nothing, and calling this again for the same controller adds it a second time.
        /// </summary>
        protected void SetParentController(ControllerData parentController)
        {
            foreach (ControllerData controller in SystemData.ControllerCollection)
            {
                if (parentController != null && controller.ControllerID == parentController.ControllerID)
                {
                    this.ParentControllers.Add(controller);
                }
            }
        }

        private RelayCommand mStatusGraphicClickCommand;

        public RelayCommand StatusGraphicClickCommand
        {
            get
            {
                if (mStatusGraphicClickCommand == null)
                {
                    // The command is built on first access and then reused, so every binding
                    // shares one instance.
                    mStatusGraphicClickCommand = new RelayCommand(param => this.StatusGraphicClickExecute(param));
                }

                return mStatusGraphicClickCommand;
            }
        }


        private void StatusGraphicClickExecute(object parameter)
        {
            // A ProposedVolumeViewModel parameter is ignored entirely, so the click changes no
            // selection and no page.
            if (!(parameter is CreateVolume.ProposedVolumeViewModel))
            {
                if (parameter is CacheViewModel)
                {
                    this.IsCurrent = true;
                    this.SystemDataViewModel.SelectItem(this);
                    // A cache item opens the Performance page. Every other accepted item opens
                    // Manage.
                    ServiceLocator.Resolve<IDialogService>().ChangePage("Performance", null);
                }
                else if (parameter is VolumeViewModel volume)
                {
                    // Inside the create-volume page a click on a volume or disk does nothing, so
                    // the user is not taken away from that page.
                    if (volume.CreatePageContext)
                    {
                        return;
                    }
                    else
                    {
                        this.IsCurrent = true;
                        this.SystemDataViewModel.SelectItem(this);
                        ServiceLocator.Resolve<IDialogService>().ChangePage("Manage", null);
                    }
                }
                else if (parameter is DiskViewModel disk)
                {
                    if (disk.CreatePageContext)
                    {
                        return;
                    }
                    else
                    {
                        this.IsCurrent = true;
                        this.SystemDataViewModel.SelectItem(this);
                        ServiceLocator.Resolve<IDialogService>().ChangePage("Manage", null);
                    }
                }
                else
                {
                    this.IsCurrent = true;
                    this.SystemDataViewModel.SelectItem(this);
                    ServiceLocator.Resolve<IDialogService>().ChangePage("Manage", null);
                }
            }
        }

        public void HighlightRelatedItems(object parameter)
        {
            // Clearing first drops the highlights left by an earlier target. Target types not
            // matched below end up with nothing highlighted.
            this.ClearAllHighlights();

            switch (parameter)
            {
                // The array-disk case comes before the general disk case. Because the first
                // matching case wins, array disks get their volumes highlighted and other disks
                // stop after the clear.
                case ArrayDiskViewModel disk:
                    this.UpdateSuperScrollButtonsInDeviceView();
                    this.HighlightVolumesThatBelongToDisk(disk);
                    break;

                case DiskViewModel _:
                    // Target does not belong to a volume - return (only the HD icon is highlighted)
                    return;

                case VolumeViewModel volume:
                    this.UpdateSuperScrollButtonsInVolumeView();
                    // Disks are highlighted only when the volume has a parent array with a disk
                    // list. Otherwise the scroll buttons are still updated but nothing is flagged.
                    if (volume.ParentArray != null && volume.ParentArray.ArrayDisks != null)
                    {
                        HighlightDisksThatBelongToVolume(volume);
                    }

                    break;

                case ArrayViewModel array:
                    this.UpdateSuperScrollButtonsInVolumeView();
                    if (array.ArrayDisks != null)
                    {
                        HighlightDisksThatBelongToArray(array);
                    }

                    break;

                case ControllerViewModel controller:
                    this.UpdateSuperScrollButtonsInDeviceView();
                    if (controller.Volumes != null)
                    {
                        HighlightVolumesThatBelongToController(controller);
                    }

                    break;
            }
        }

        public void ClearAllHighlights()
        {
            // Walks each controller's volumes, array disks and non-array disks. Any item that is
            // not reachable through SystemDataViewModel.Controllers keeps its IsRelated value.
            foreach (var ctrl in this.SystemDataViewModel.Controllers)
            {
                ctrl.IsRelated = false;
                foreach (var vol in ctrl.Volumes)
                {
                    vol.IsRelated = false;
                }

                foreach (ArrayDiskViewModel disk in ctrl.ArrayDisks)
                {
                    disk.IsRelated = false;
                }

                foreach (var disk in ctrl.NonArrayDisks)
                {
                    disk.IsRelated = false;
                }
            }
        }

        public void UpdateModelProperty(object obj, string fieldName, object value)
        {
            if (obj != null)
            {
                // Only public properties of obj's runtime type are searched, and the name must
                // match exactly, including case. With no match nothing is set, but the
                // notification below is still raised.
                PropertyInfo[] properties = obj.GetType().GetProperties();
                foreach (PropertyInfo info in properties)
                {
                    if (info.Name.Equals(fieldName))
                    {
                        info.SetValue(obj, value, null);
                    }
                }

                // The change is announced on this view model, not on obj, so bindings to this
                // object under the same property name are refreshed.
                OnPropertyChanged(fieldName);
            }
        }
    }
}
