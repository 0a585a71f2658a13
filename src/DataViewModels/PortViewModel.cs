/*
 * Wraps one PHY and its port for display, turning nullable PHY fields into a port name, location,
 * speeds and interface text. The constructor resolves the port for the PHY through the system
 * data. The parameterless constructor leaves both models null, and the guarded getters then return
 * fallbacks. UpdatePortProperty writes one changed field into the PHY model and raises the
 * dependent display properties.
 */
using IAStorUtil.TableConverters;
using IAStorViewModel.L10N;
using static IAStorViewModel.L10N.IAStorViewModel;
using System.Diagnostics.CodeAnalysis;
using StorageCommon;

namespace IAStorViewModel.DataViewModels
{
    public class PortViewModel : BaseDataViewModel
    {
        #region Definitions

        /// <summary>
        /// SCSI bus numbers: bus 0 uses the target as the port name, and buses 1 through 3 all show
        /// the fixed name "0".
        /// </summary>
        private const int AHCI_DRIVE_SCSI_BUS = 0;
        private const int REMAPPED_DRIVE_SCSI_BUS_FIRST = 1;
        private const int REMAPPED_DRIVE_SCSI_BUS_LAST = 3;
        private const string FIXED_REMAPPED_DRIVE_PORT = "0";

        private const string mPortHelpLink = "ManagePort";
        #endregion

        #region Properties

        public PSI.PortData PortModel { get; private set; }

        public PSI.PhyData PhyModel { get; private set; }

        public bool IsExternal
        {
            get
            {
                if (PhyModel != null)
                {
                    if (PhyModel.IsExternal.HasValue)
                    {
                        return PhyModel.IsExternal.Value;
                    }

                }
                // False both when there is no PHY and when the PHY's external flag has no value.
                return false;
            }
        }

        public double NegotiatedLinkSpeed
        {
            get
            {
                // Stays 0 when there is no PHY; otherwise the converter turns the negotiated link
                // speed into a number.
                double result = 0;
                if (PhyModel != null)
                {
                    result = CommonTypeConverter.LinkSpeed(PhyModel.NegotiatedLinkSpeed);
                }
                return result;
            }
        }

        public double NegotiatedPcieSpeed
        {
            get
            {
                double result = 0;
                if (PhyModel != null)
                {
                    // The speed is derived from both the PCIe bus speed and its width.
                    result = CommonTypeConverter.PcieSpeed(PhyModel.PcieBusSpeed, PhyModel.PcieBusWidth);
                }
                return result;
            }
        }

        public bool IsNvmeInterface
        {
            get
            {
                if (PhyModel != null)
                {
                    return (PhyModel.ConnectionInterface == ConnectionInterfaceDomain.NVMe);
                }
                return false;
            }
        }

        public string LocationDisplay
        {
            get
            {
                if (PhyModel != null)
                {
                    return PortTableConverters.GetPortLocation(PhyModel, System.Globalization.CultureInfo.CurrentCulture);
                }
                return UH_1_0_41;
            }
        }

        public virtual string PortInterfaceDisplay
        {
            get
            {
                return PortTableConverters.GetPortInterfaceType(PhyModel);
            }
        }

        public virtual string PcieWidthDisplay
        {
            get
            {
                if (PhyModel != null)
                {
                    return PortTableConverters.GetPcieWidth(PhyModel.PcieBusWidth);
                }
                return UH_1_0_41;
            }
        }

        public string Name
        {
            get
            {
                // Example: bus 0, target 3 gives "3". Bus 2 gives "0" whatever the target. Bus 5,
                // or a missing bus or target, gives UH_1_0_41.
                if (PhyModel != null && PhyModel.ScsiBus != null && PhyModel.ScsiTarget != null)
                {
                    var scsiBus = (byte)PhyModel.ScsiBus;
                    var scsiTarget = (byte)PhyModel.ScsiTarget;

                    if (scsiBus == AHCI_DRIVE_SCSI_BUS)
                    {
                        return scsiTarget.ToString();
                    }
                    else if (REMAPPED_DRIVE_SCSI_BUS_FIRST <= scsiBus && scsiBus <= REMAPPED_DRIVE_SCSI_BUS_LAST)
                    {
                        return FIXED_REMAPPED_DRIVE_PORT;
                    }
                }

                return UH_1_0_41;
            }
        }

        public string StatusGraphicDisplay
        {
            get
            {
                // Chooses the external or internal format and inserts Name.
                return IsExternal ? string.Format(System.Globalization.CultureInfo.CurrentCulture, UH_9_5_47, Name)
                    : string.Format(System.Globalization.CultureInfo.CurrentCulture, UH_9_5_46, Name);
            }
        }

        public override string ToString()
        {
            return AutomationName;
        }

        public override string AutomationName
        {
            get
            {
                // Uses invariant culture so automation IDs do not vary with locale, for example
                // "Port3"; ToString returns the same text.
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Port{0}", Name);
            }
        }

        #endregion

        #region Functions

        public PortViewModel(PSI.PhyData phyData) :
            base(phyData.Phy)
        {
            // Without system data the models stay null and no headers or help link are set.
            if (phyData != null && SystemData != null)
            {
                PhyModel = phyData;
                // The port is looked up from the PHY rather than passed in.
                PortModel = SystemData.GetPortForPhy(PhyModel);
                Header = UV_1_0_10;
                ManageHeader = UV_11_5_1;
                HelpLink = mPortHelpLink;
            }
        }

        public PortViewModel() :
            base(0)
        {
        }

        /// <summary>
        /// A null value still raises the notifications for the property name but leaves the model
        /// unchanged.
        /// </summary>
        public void UpdatePortProperty(string propertyName, object propertyValue)
        {
            if (propertyName == null)
            {
                return;
            }

            if (propertyValue != null)
            {
                UpdateModelProperty(PhyModel, propertyName, propertyValue);
            }

            if (propertyName == "IsExternal")
            {
                OnPropertyChanged("LocationDisplay");
                OnPropertyChanged("StatusGraphicDisplay");
            }
            else if (propertyName == "IsPopulated")
            {
                // Population changes can alter which port belongs to this PHY, so it is looked up
                // again; no change notification is raised for it.
                PortModel = SystemData.GetPortForPhy(PhyModel);
            }
            else if (propertyName == "ScsiBus")
            {
                OnPropertyChanged("Name");
                OnPropertyChanged("LocationDisplay");
                OnPropertyChanged("StatusGraphicDisplay");
            }
            else if (propertyName == "Controller")
            {
                // Re-parenting happens only for PHYs of port type.
                if (PhyModel.Type == DeviceTypeDomain.Port)
                {
                    SetParentController(SystemData.GetControllerForPhy(PhyModel));
                }
            }
        }

        #endregion
    }
}
