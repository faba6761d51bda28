using Mai.Extensions;

namespace Cooking.Localization
{
    public static class RegionLangMap
    {
        /// <summary>
        /// regions and langs are paired by index, so both arrays must keep the same length and
        /// order.
        /// </summary>
        private static string[] regions = { "zh-CN" };
        private static string[] langs = { "zh-Hans" };

        /// <summary>
        /// Looks the region up in regions and returns the lang at the same index. For example,
        /// zh-CN gives zh-Hans, and an unlisted code such as en comes back unchanged.
        /// </summary>
        public static string GetLang(string region) {
            var index = regions.IndexOf(region);
            if (index < 0) {
                return region;
            }

            return langs[index];
        }

        public static string GetYarnFromI2(string region) {
            return GetLang(region);
        }

        /// <summary>
        /// This is the reverse lookup, so zh-Hans gives zh-CN and any unlisted code is returned as
        /// it was.
        /// </summary>
        public static string GetRegion(string lang) {
            var index = langs.IndexOf(lang);
            if (index < 0) {
                return lang;
            }

            return regions[index];
        }
        
        public static string GetI2FromYarn(string lang) {
            return GetRegion(lang);
        }
    }
}
