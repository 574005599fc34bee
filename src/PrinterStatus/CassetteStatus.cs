namespace Telnedex.ServiceTypes.PrinterStatus
{
    /// <summary>
    /// A cassette's state, in rising order of activity.
    /// </summary>
    public enum CassetteStatus
    {
        NotInstalled,
        Empty,
        Low,
        Material
    }

    public static class CassetteStatusExtensions
    {
        /// <summary>
        /// True when status ranks above other.
        /// </summary>
        public static bool MoreActive(this CassetteStatus status, CassetteStatus other)
        {
            return status > other;
        }
    }
}
