using System.Globalization;

namespace Welberex.GameSuite.Library
{
    public static class LocalizationUtility
    {
        /// <summary>
        /// The culture of a UI language id, such as 1033 for en-US.
        /// </summary>
        public static CultureInfo GetUICulture(int lcid)
        {
            return CultureInfo.GetCultureInfo(lcid);
        }
    }
}
