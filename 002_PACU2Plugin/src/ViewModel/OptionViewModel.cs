/*
 * View model for the option page, created anew by the main view model each time the options view
 * is requested. It starts from the dark-mode value passed in and writes user changes to the
 * device. Updates from polling arrive through OptionUpdateEvent and are not written back. Two
 * commands reset the filter timers after the user confirms with OK in a message box.
 */
using PACU2.Plugin.Localization;
using PACU2.Plugin.Model;
using PACU2.Shared.Event;
using PACU2.Shared.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace PACU2.Plugin.ViewModel
{
    public class OptionViewModel : BindableBase, IDisposable
    {
        public ICommand ResetTimer1Command { get; private set; }
        public ICommand ResetTimer2Command { get; private set; }

        /// <summary>
        /// Sends 1 for on or 0 for off to the device, but only when the value changes.
        /// </summary>
        public bool IsDarkMode
        {
            get => isDarkMode;
            set
            {
                if (isDarkMode == value) return;
                SetProperty(ref isDarkMode, value);
                dataService.SetDarkMode(Convert.ToInt32(value));
            }
        }
        private bool isDarkMode;

        private static PluginLocalizationService localizationService = PluginLocalizationService.GetInstance();
        private static IEventAggregator eventAggregator = ContainerLocator.Container.Resolve<IEventAggregator>();

        private PACU2DataService dataService;

        public OptionViewModel(bool isDarkMode, PACU2DataService dataService)
        {
            this.isDarkMode = isDarkMode;
            this.dataService = dataService;

            // Dispose removes this subscription.
            eventAggregator.GetEvent<OptionUpdateEvent>().Subscribe(OnOptionUpdate);

            ResetTimer1Command = new DelegateCommand(ResetTimer1CommandExecute);
            ResetTimer2Command = new DelegateCommand(ResetTimer2CommandExecute);
        }
        /// <summary>
        /// Sets the backing field and raises the notification by hand, so a value that came from
        /// the device is not sent back through the IsDarkMode setter.
        /// </summary>
        private void OnOptionUpdate(bool value)
        {
            isDarkMode = value;
            OnPropertyChanged(new PropertyChangedEventArgs("IsDarkMode"));
        }
        private void ResetTimer1CommandExecute()
        {
            // Cancel or closing the box leaves the counter unchanged.
            var caption = localizationService.GetLocalizationString(PluginLocalizationKey.Confirm);
            if (MessageBox.Show(localizationService.GetLocalizationString(PluginLocalizationKey.ResetCounterConfirm), caption, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                dataService.ResetFilter1Time();
            }
        }

        private void ResetTimer2CommandExecute()
        {
            var caption = localizationService.GetLocalizationString(PluginLocalizationKey.Confirm);
            if (MessageBox.Show(localizationService.GetLocalizationString(PluginLocalizationKey.ResetCounterConfirm), caption, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                dataService.ResetFilter2Time();
            }
        }

        public void Dispose()
        {
            eventAggregator.GetEvent<OptionUpdateEvent>().Unsubscribe(OnOptionUpdate);
        }
    }
}
