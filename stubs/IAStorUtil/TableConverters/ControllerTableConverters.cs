// Stand-in for IAStorUtil.TableConverters.ControllerTableConverters (outside helper assembly): controller display texts.
// Mode, Status and Location come from the columns of those names in the Controller table of the system description.
using PSI;

namespace IAStorUtil.TableConverters
{
    public static class ControllerTableConverters
    {
        public static string GetControllerTypeDisplay(ControllerData controller)
        {
            return controller == null ? string.Empty : controller.ControllerType.ToString();
        }

        public static string GetControllerModeDisplay(PsiSystemDataModel systemData, ControllerData controller)
        {
            return Display.Column(controller, "Mode");
        }

        public static string GetControllerStatusDisplay(PsiSystemDataModel systemData, ControllerData controller)
        {
            return Display.Column(controller, "Status");
        }

        public static string GetControllerLocationDisplay(ControllerData controller)
        {
            return Display.Column(controller, "Location");
        }

        /// <summary>
        /// Yes (enabled), No (disabled), N/A (not supported).
        /// </summary>
        public static string GetControllerReadPatrolDisplay(ControllerData controller)
        {
            return Display.YesNo(controller?.IsReadPatrolEnabled);
        }

        /// <summary>
        /// Yes (enabled), No (disabled), N/A (not supported).
        /// </summary>
        public static string GetControllerAutoRebuildDisplay(ControllerData controller)
        {
            return Display.YesNo(controller?.IsRohiEnabled);
        }
    }
}
