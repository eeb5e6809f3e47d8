/*
 * An options dialog. A language pick goes to the shared LocalizationManager and is announced with
 * UpdateStatusEvent, and a theme pick applies a colour style kept in a static field across
 * windows. With a unit connected, the constructor subscribes to OptionSettingEvent and then
 * publishes OptionLoadEvent, so the plugin's page arrives as an extra tab. On close the
 * subscription ends and the page's view model is disposed if it is IDisposable.
 */
using PACU2.Shared;
using PACU2.Shared.Event;
using PACU2.Shared.Localization;
using PACU2.Shell.Infrastructure;
using Prism.Events;
using System;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace PACU2.Shell.View
{
    /// <summary>
    /// The general options (language and theme) and, while a unit is connected, the plugin's
    /// option page as a second tab.
    /// </summary>
    public partial class OptionWindow : RadWindow
    {
        /// <summary>
        /// The colour style chosen last: 0 light, 1 dark.
        /// </summary>
        private static int colorStyle;

        private readonly LocalizationManager localizationManager;
        private readonly IEventAggregator eventAggregator;
        private UserControl pluginPage;

        public OptionWindow(bool isConnected, LocalizationManager localizationManager, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.localizationManager = localizationManager;
            this.eventAggregator = eventAggregator;
            LanguageBox.SelectedValue = localizationManager.CurrentLanguage;
            ThemeBox.SelectedIndex = colorStyle;

            if (isConnected)
            {
                // The plugin answers OptionLoadEvent with its page.
                eventAggregator.GetEvent<OptionSettingEvent>().Subscribe(OnOptionSetting);
                eventAggregator.GetEvent<OptionLoadEvent>().Publish();
            }
            Closed += OnClosed;
        }

        public void ShowTab(int tabId)
        {
            // Out-of-range ids are ignored, so asking for the plugin's tab when no page arrived
            // does nothing.
            if (tabId >= 0 && tabId < Tabs.Items.Count)
            {
                Tabs.SelectedIndex = tabId;
            }
        }

        private void OnOptionSetting(UserControl page)
        {
            pluginPage = page;
            Tabs.Items.Add(new TabItem { Header = ThorlabsProduct.ProductName, Content = page });
        }

        private void LanguageBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var language = (string)LanguageBox.SelectedValue;
            // An unchanged value, such as the one set in the constructor, neither resets the
            // language nor publishes.
            if (language != localizationManager.CurrentLanguage)
            {
                localizationManager.SetLanguage(language);
                eventAggregator.GetEvent<UpdateStatusEvent>().Publish(language);
            }
        }

        private void ThemeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means nothing is selected, and a value equal to colorStyle is already applied, so
            // neither repaints the theme.
            if (ThemeBox.SelectedIndex >= 0 && ThemeBox.SelectedIndex != colorStyle)
            {
                colorStyle = ThemeBox.SelectedIndex;
                ApplicationTheme.SetColorStyle(colorStyle);
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            eventAggregator.GetEvent<OptionSettingEvent>().Unsubscribe(OnOptionSetting);
            (pluginPage?.DataContext as IDisposable)?.Dispose();
        }
    }
}
