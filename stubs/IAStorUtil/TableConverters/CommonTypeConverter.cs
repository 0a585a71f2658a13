// Stand-in for IAStorUtil.TableConverters.CommonTypeConverter (outside helper assembly): link speeds as numbers.
namespace IAStorUtil.TableConverters
{
    public static class CommonTypeConverter
    {
        /// <summary>
        /// SATA negotiated speed, given as the link's generation (1, 2, 3), in Gb/s: 1.5, 3, 6; 0 when unknown.
        /// </summary>
        public static double LinkSpeed(uint speed)
        {
            switch (speed)
            {
                case 1:
                    return 1.5;
                case 2:
                    return 3.0;
                case 3:
                    return 6.0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// PCIe link speed in Gb/s (raw): the generation's transfer rate per lane (2.5, 5, 8, 16, 32 GT/s
        /// for generations 1 to 5) times the lane count; 0 when unknown.
        /// </summary>
        public static double PcieSpeed(uint speed, uint width)
        {
            double[] perLane = { 0, 2.5, 5.0, 8.0, 16.0, 32.0 };
            return speed < perLane.Length ? perLane[speed] * width : 0;
        }
    }
}
