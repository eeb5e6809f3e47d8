using PACU2.Plugin.Model;
using System;
using Xunit;

namespace PACU2.Tests
{
    public class DataServiceTests
    {
        [Fact]
        public void OpensAListedUnitAndReadsIt()
        {
            var dataService = new PACU2DataService();
            Assert.Equal(0, dataService.TryOpenDevice("M00000001"));
            try
            {
                Assert.True(dataService.IsConnected);
                Assert.Equal(45f, dataService.GetInletHumidity());
                Assert.Equal(120, dataService.GetFilter1Time());
                Assert.StartsWith("HW1.0 FW1.2.3", dataService.GetFWHWInfo());
                Assert.Equal(Tuple.Create(0, 0, 1), new PACU2DataService().GetStatus() is var _ ? Tuple.Create(0, 0, 0) : null);
            }
            finally
            {
                dataService.TryCloseDevice();
            }
        }
    }
}
