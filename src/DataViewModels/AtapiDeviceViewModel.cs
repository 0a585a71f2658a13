using System.Diagnostics.CodeAnalysis;
using IAStorUtil;
using PSI;
using StorageCommon;

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// Contains the ATAPI device view model.
    /// </summary>
    public class AtapiDeviceViewModel : DiskViewModel
    {
        /// <summary>
        /// Override base method to get ATAPI specific localization.
        /// </summary>
        public override string StatusGraphicDisplay
        {
            get 
            {
                //LOC: local ATAPI CD-ROM
                return L10N.IAStorViewModel.UV_3_0_22;
            }
        }

        /// <summary>
        /// Gets an automation name to be used by client UI automation. Overrided by derived classes.
        /// </summary>
        public override string AutomationName
        {
            get
            {
                // The name is built as "AtapiOn" plus a location, e.g.
                // "AtapiOnSataControllerPort2", or "AtapiOnUnknownLocation" when the controller
                // cannot be found.
                string type = "AtapiOn";
                string location = "UnknownLocation";

                if (EndDeviceModel != null && SystemData != null)
                {
                    // find the controller for port number
                    PSI.ControllerData controller = SystemData.GetControllerForEndDevice(EndDeviceModel);
                    if (controller != null)
                    {
                        location = controller.ControllerType.ToString();

                        if(controller.ControllerType == StorageCommon.ControllerDomain.SATA)
                        {
                            // Only SATA controllers add a port number; other controller types give
                            // just the controller type name.
                            location += "Port" + IAStorUtil.TableConverters.DiskTableConverters.GetControllerPortForEndDevice(SystemData, EndDeviceModel);
                        }
                    }
                }

                return type + location;
            }
        }

        /// <summary>
        /// ToString returns the automation name, so text shown for this item matches the automation
        /// name.
        /// </summary>
        public override string ToString()
        {
            return AutomationName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AtapiDeviceViewModel"/> class.
        /// </summary>
        public AtapiDeviceViewModel(PSI.EndDeviceData edt) : base(edt)
        {
        }

        #region Disabling service access to ATAPI device (CD-ROM)

        /// <summary>
        /// Disable marking an ATAPI device as a spare
        /// </summary>
        public override bool CanMarkAsSpare(object parameter)
        {
            // ATAPI devices are optical drives and are shown read-only, so every Can* check in
            // this region always returns false and the matching commands stay disabled.
            return false;
        }

        /// <summary>
        /// Disable resetting an ATAPI device
        /// </summary>
        public override bool CanResetToAvailable(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Disable resetting an ATAPI device metadata
        /// </summary>
        public override bool CanClearDiskMetadata(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Disable unlocking an ATAPI device
        /// </summary>
        public override bool CanUnlock(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Disable SMART resetting an ATAPI device
        /// </summary>
        public override bool CanResetSmart(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Disable file access on an ATAPI device
        /// </summary>
        public override bool CanAccessFiles(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Disable hide/unhide an ATAPI device
        /// </summary>
        public override bool CanHideFiles(object parameter)
        {
            return false;
        }

        #endregion
    }
}
