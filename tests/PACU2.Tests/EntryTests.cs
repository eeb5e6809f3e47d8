/*
 * Checks that the plugin entry, built by TestHost.NewEntry without running its constructor,
 * reports the two PACU2 units and their details, can create a plugin for one, and counts and
 * comma-joins their serial numbers.
 */
using Xunit;

namespace PACU2.Tests
{
    public class EntryTests
    {
        [Fact]
        public void ListsOnlyPACU2Units()
        {
            var entry = TestHost.NewEntry();

            var devices = entry.GetAvailableDevices();
            Assert.Equal(new[] { "M00000001", "M00000002" }, System.Array.ConvertAll(devices, d => d.SerialNumber));
            Assert.Equal(("PACU2", "Thorlabs", "COM3"), (devices[0].Product, devices[0].Manufactory, devices[0].Port));
            Assert.NotNull(devices[0].CreatePlugin());

            Assert.Equal(2, entry.GetAvailableDevices(out string serials));
            Assert.Equal("M00000001,M00000002", serials);
        }
    }
}
