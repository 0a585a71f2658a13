// Stand-ins for the small IAStorUtil.TableConverters classes (outside helper assembly): LakeTinyTableConverters,
// SystemTableConverters, NvmTableConverters and VolumeTableConverters.
// The cache mode comes from the Nvc table's column CacheMode.
using System.Globalization;
using PSI;

namespace IAStorUtil.TableConverters
{
    public static class LakeTinyTableConverters
    {
        public static string GetLakeTinyEnabledDisabledDisplay(bool enabled, CultureInfo culture)
        {
            return Display.EnabledDisabled(enabled);
        }
    }

    public static class SystemTableConverters
    {
        public static string GetHintingEnabledDisabledDisplay(bool enabled, CultureInfo culture)
        {
            return Display.EnabledDisabled(enabled);
        }

        public static string GetLpmEnabledDisabledDisplay(bool enabled, CultureInfo culture)
        {
            return Display.EnabledDisabled(enabled);
        }
    }

    public static class NvmTableConverters
    {
        public static string GetCacheModeString(NvcData cache, CultureInfo culture)
        {
            return Display.Column(cache, "CacheMode");
        }
    }

    public static class VolumeTableConverters
    {
        public static string GetVolumeStatusDisplay(VolumeData volume, CultureInfo culture)
        {
            return volume == null ? string.Empty : volume.State.ToString();
        }
    }
}
