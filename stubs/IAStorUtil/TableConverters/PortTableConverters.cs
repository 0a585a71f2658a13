// Stand-in for IAStorUtil.TableConverters.PortTableConverters (outside helper assembly): port display texts.
using System.Globalization;
using PSI;

namespace IAStorUtil.TableConverters
{
    public static class PortTableConverters
    {
        public static string GetPortInterfaceType(PhyData phy)
        {
            return phy == null ? string.Empty : phy.ConnectionInterface.ToString();
        }

        /// <summary>
        /// Lane count as "x4".
        /// </summary>
        public static string GetPcieWidth(uint width)
        {
            return "x" + width.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// "Internal" or "External"; empty when the port doesn't say.
        /// </summary>
        public static string GetPortLocation(PhyData phy, CultureInfo culture)
        {
            if (phy?.IsExternal == null)
            {
                return string.Empty;
            }
            return phy.IsExternal.Value ? "External" : "Internal";
        }
    }
}
