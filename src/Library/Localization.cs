using System;
using System.Globalization;
using System.IO;
using System.Windows;

namespace Welberex.GameSuite.Library
{
    public static class Localization
    {
        internal const string DEFAULT_CULTURE = "en-US";

        private static ResourceDictionary s_Strings = new ResourceDictionary();

        /// <summary>
        /// Loads the string dictionary path + culture name + ".xaml" from the assembly, or the
        /// en-US one when the culture has none, and merges it into the application's resources.
        /// </summary>
        public static void LoadStringResourcesForUICulture(string path, CultureInfo culture)
        {
            try
            {
                s_Strings = LoadStrings(path, culture.Name);
            }
            catch (IOException)
            {
                s_Strings = LoadStrings(path, DEFAULT_CULTURE);
            }
            Application.Current.Resources.MergedDictionaries.Add(s_Strings);
        }

        public static string GetLocalizedStringResource(string key)
        {
            return s_Strings[key] as string;
        }

        private static ResourceDictionary LoadStrings(string path, string cultureName)
        {
            return new ResourceDictionary() { Source = new Uri((path + cultureName + ".xaml").Replace('\\', '/'), UriKind.Relative) };
        }
    }
}
