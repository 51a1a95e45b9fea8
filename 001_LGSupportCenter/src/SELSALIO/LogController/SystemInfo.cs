using System.Globalization;

namespace SELSALIO.LogController
{
    public static class SystemInfo
    {
        /// <summary>
        /// Two-letter ISO 3166 code of the region set in Windows, such as "KR".
        /// </summary>
        public static string GetCountryIso2()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }
    }
}
