// Stand-in for IAStorUtil.TableConverters.EnclosureTableConverters (outside helper assembly): enclosure display
// texts, from the Enclosure table's columns Location, Manufacturer, SerialNumber, NumberOfSlots, ProductRev, ModelNumber.
using PSI;

namespace IAStorUtil.TableConverters
{
    public static class EnclosureTableConverters
    {
        /// <summary>
        /// The enclosure's location, followed by the controller of its routing device when there is one.
        /// </summary>
        public static string GetEnclosureLocationDisplay(PsiSystemDataModel systemData, EnclosureData enclosure, RoutingDeviceData routingDevice)
        {
            string location = Display.Column(enclosure, "Location");
            ControllerData controller = routingDevice == null ? null : systemData?.GetControllerForRoutingDevice(routingDevice);
            if (controller == null)
            {
                return location;
            }
            string onController = controller.ControllerType + " " + controller.ControllerID;
            return string.IsNullOrEmpty(location) ? onController : location + ", " + onController;
        }

        /// <summary>
        /// Manufacturer and serial number, e.g. "Maker (SN0001)".
        /// </summary>
        public static string GetEnclosureManufacturerDisplay(PsiSystemDataModel systemData, EnclosureData enclosure)
        {
            string manufacturer = Display.Column(enclosure, "Manufacturer");
            string serial = Display.Column(enclosure, "SerialNumber");
            return string.IsNullOrEmpty(serial) ? manufacturer : manufacturer + " (" + serial + ")";
        }

        public static string GetEnclosureNumberOfSlots(PsiSystemDataModel systemData, EnclosureData enclosure)
        {
            return Display.Column(enclosure, "NumberOfSlots");
        }

        public static string GetEnclosureProductRev(PsiSystemDataModel systemData, EnclosureData enclosure)
        {
            return Display.Column(enclosure, "ProductRev");
        }

        public static string GetEnclosureModelNumber(PsiSystemDataModel systemData, EnclosureData enclosure)
        {
            return Display.Column(enclosure, "ModelNumber");
        }
    }
}
