/*
 * Checks that OptionViewModel writes dark mode to the unit when the page changes it. Values
 * arriving through OptionUpdateEvent update only the page, and the view model stops listening once
 * it is disposed.
 */
using PACU2.Plugin.ViewModel;
using PACU2.Shared.Event;
using Xunit;

namespace PACU2.Tests
{
    public class OptionViewModelTests
    {
        [Fact]
        public void DarkModeIsWrittenToTheDeviceButNotWhenItCameFromTheDevice()
        {
            var dataService = TestHost.Connect("M00000001");
            var viewModel = new OptionViewModel(false, dataService);
            try
            {
                viewModel.IsDarkMode = true;
                Assert.Equal(1, dataService.GetDarkMode());

                // A poll's value updates the page only.
                TestHost.Events.GetEvent<OptionUpdateEvent>().Publish(false);
                Assert.False(viewModel.IsDarkMode);
                Assert.Equal(1, dataService.GetDarkMode());

                viewModel.Dispose();
                TestHost.Events.GetEvent<OptionUpdateEvent>().Publish(true);
                Assert.False(viewModel.IsDarkMode);
            }
            finally
            {
                // Dark mode is stored on the unit, so it is reset here for the other tests.
                dataService.SetDarkMode(0);
                TestHost.CommonServices.DisconnectDevice("M00000001");
            }
        }
    }
}
