/*
 * Checks that one LocalizationManager drives both the plugin's and the shell's string services.
 * After SetLanguage, each listener returns strings in the new language, whether looked up by key
 * or by name through the indexer.
 */
using PACU2.Plugin.Localization;
using PACU2.Shared.Localization;
using PACU2.Shell.Localization;
using Xunit;

namespace PACU2.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void StringsFollowTheLanguage()
        {
            var manager = LocalizationManager.GetInstance();
            var plugin = PluginLocalizationService.GetInstance();
            var shell = LocalizationService.GetInstance();
            manager.AddListener(plugin);
            manager.AddListener(shell);
            // Counts PropertyChanged raises on the plugin service; a single language switch must
            // raise it exactly once.
            var changed = 0;
            plugin.PropertyChanged += (s, e) => changed++;
            try
            {
                Assert.Equal("Pump power", plugin.GetLocalizationString(PluginLocalizationKey.PumpPower));
                Assert.Equal("Connect", shell.GetLocalizationString(ShellLocalizationKey.ConnectRibbonButton));

                manager.SetLanguage("zh-CN");
                Assert.Equal("zh-CN", manager.CurrentLanguage);
                Assert.Equal("泵功率", plugin.GetLocalizationString(PluginLocalizationKey.PumpPower));
                Assert.Equal("泵功率", plugin["PumpPower"]);
                Assert.Equal("连接", shell.GetLocalizationString(ShellLocalizationKey.ConnectRibbonButton));
                Assert.Equal(1, changed);
            }
            finally
            {
                // The manager is a shared singleton, so English is restored for the tests that
                // follow, which expect English strings.
                manager.SetLanguage("en-US");
            }
        }
    }
}
