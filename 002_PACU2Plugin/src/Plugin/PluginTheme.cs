/*
 * Merges the plugin's resource dictionaries into Application.Current, which must exist when
 * LoadTelerikResource runs. A theme file is merged only when no top-level merged dictionary has
 * the same Source, while the plugin's own styles are added on every call.
 */
using System;
using System.Windows;

namespace PACU2.Plugin.Plugin
{
    public static class PluginTheme
    {
        public static void LoadTelerikResource(bool isStandAlone)
        {
            string[] telerikFiles = {
            };

            foreach (string telerikFile in telerikFiles)
            {
                // Each file name is resolved as a pack URI inside the Telerik Material theme
                // assembly.
                var uriString = string.Format("/Telerik.Windows.Themes.Material;component/Themes/{0}", telerikFile);
                var dictionary = new ResourceDictionary()
                { Source = new Uri(uriString, UriKind.RelativeOrAbsolute) };
                if (IsNewResourceDictionary(dictionary))
                {
                    Application.Current.Resources.MergedDictionaries.Add(dictionary);
                }
            }

            var pluginStyles = new ResourceDictionary()
            { Source = new Uri("/PACU2.Plugin;component/Styles/PluginStyles.xaml", UriKind.RelativeOrAbsolute) };
            Application.Current.Resources.MergedDictionaries.Add(pluginStyles);

            if (!isStandAlone)
            {
                SetColorStyle();
            }

        }

        /// <summary>
        /// Uri equality compares the URIs by value, and only the top level of the merged
        /// dictionaries is searched, not dictionaries nested inside them.
        /// </summary>
        private static bool IsNewResourceDictionary(ResourceDictionary dict)
        {
            for (int i = 0; i < Application.Current.Resources.MergedDictionaries.Count; i++)
            {
                if (Application.Current.Resources.MergedDictionaries[i].Source == dict.Source)
                {
                    return false;
                }
            }

            return true;
        }

        public static void SetColorStyle()
        {
        }
    }
}
