/*
 * Checks two Shell view models. The device picker lists the registered units, preselects the first
 * and disables its button when there are none. The support window joins a device summary with the
 * current unit's log file from local application data.
 */
using PACU2.Shared;
using PACU2.Shell.Infrastructure;
using PACU2.Shell.ViewModel;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PACU2.Tests
{
    public class ShellViewModelTests
    {
        [Fact]
        public void DevicePickerListsTheUnitsAndPreselectsTheFirst()
        {
            var picker = new SelectSingleDeviceWindowViewModel(CommonServicesTests.NewServices());
            Assert.Equal(new[] { "M00000001", "M00000002" }, picker.DeviceDetailList.Select(d => d.SerialNumber));
            Assert.Equal("M00000001", picker.SerialNumber);
            Assert.True(picker.ButtonEnable);

            var empty = new SelectSingleDeviceWindowViewModel(new CommonServices());
            Assert.False(empty.ButtonEnable);
            // With no units, the serial number is empty rather than null.
            Assert.Equal("", empty.SerialNumber);
        }

        [Fact]
        public void SupportShowsTheSummaryThenTheUnitsLog()
        {
            // The support window reads the serial number from this static, which also names the
            // log file below.
            ThorlabsProduct.SerialNo = "SUPPORTTEST";
            try
            {
                var log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Thorlabs\PACU2\SUPPORTTEST.txt");
                // Creates the folder first, so the file can be written on a machine that has no
                // log folder yet.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(log)));
                File.WriteAllText(log, "a line of the unit's log");

                var support = new SupportWindowViewModel();
                Assert.StartsWith("Product Name : PACU2" + Environment.NewLine + "Serial Number : SUPPORTTEST", support.LogMessage);
                Assert.Equal(support.DeviceInfo + "a line of the unit's log", support.LogMessage);
                Assert.True(support.CopyCommand.CanExecute(null));
            }
            finally
            {
                // The serial number is static and shared, so it is reset for the other tests.
                ThorlabsProduct.SerialNo = "";
            }
        }
    }
}
