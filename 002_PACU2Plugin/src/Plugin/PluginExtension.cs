/*
 * Prepares the process for the plugin in a fixed order. Under a host it forces the invariant
 * culture; it then sets the default font, merges theme and style resources, subscribes the
 * plugin's localization service to LocalizationManager, and finally records the work and install
 * directories. The GetInstance call also runs the service's static constructor, which registers it
 * with PluginLocalizationShell.
 */
using PACU2.Plugin.Localization;
using PACU2.Shared;
using PACU2.Shared.Localization;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace PACU2.Plugin.Plugin
{
    public static class PluginExtension
    {
        public static void Init(bool isStandAlone)
        {
            if (!isStandAlone)
            {
                // Setting both the current and the default cultures covers this thread and any
                // thread created later.
                var culture = CultureInfo.InvariantCulture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.CurrentUICulture = culture;
                CultureInfo.CurrentCulture = culture;
            }

            SetDefaultFont();

            PluginTheme.LoadTelerikResource(isStandAlone);

            LocalizationManager.GetInstance().AddListener(PluginLocalizationService.GetInstance());

            SetWorkDirectory(isStandAlone);
        }

        public static void SetWorkDirectory(bool isStandAlone)
        {
            // WorkDirectory is always the application's base directory; only InstallDirectory
            // depends on the mode.
            ThorlabsProduct.WorkDirectory = AppContext.BaseDirectory;
            if (isStandAlone)
            {
                ThorlabsProduct.InstallDirectory = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            }
            else
            {
                // Under a host, the install folder is read from the AppPath value of
                // HKLM\Software\Thorlabs\<ProductName> in the 32-bit view. A missing key, a
                // missing value (converted to an empty string) or a folder that does not exist
                // leaves InstallDirectory unchanged.
                using var baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                using var registryKey = baseKey.OpenSubKey("Software\\Thorlabs\\" + ThorlabsProduct.ProductName);
                if (registryKey != null)
                {
                    string path = Convert.ToString(registryKey.GetValue("AppPath"));
                    if (Directory.Exists(path))
                    {
                        ThorlabsProduct.InstallDirectory = path;
                    }
                }
            }
        }

        public static void SetDefaultFont()
        {
            var defaultFont = new FontFamily("Segoe UI");

            if (!TextElement.FontFamilyProperty.DefaultMetadata.DefaultValue.Equals(defaultFont))
            {
                // The override changes the default font of every text element that sets none
                // itself, so it runs before any view is built.
                TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(defaultFont));
            }

            if (!TextBlock.FontFamilyProperty.DefaultMetadata.DefaultValue.Equals(defaultFont))
            {
                TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(defaultFont));
            }
        }
    }
}
