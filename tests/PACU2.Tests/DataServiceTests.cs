/*
 * Tests PACU2DataService on the test units. A listed serial opens and gives readings, and a write
 * is seen by the next read. Bad serials, closing with nothing open and reads after close fail
 * through ERROR codes, exceptions and GetLastError.
 */
using PACU2.Plugin.Model;
using System;
using Xunit;

namespace PACU2.Tests
{
    public class DataServiceTests
    {
        [Fact]
        public void OpensAListedUnitReadsItAndReadsBackAWrite()
        {
            var dataService = new PACU2DataService();
            Assert.Equal(PACU2DataService.SUCCESS, dataService.TryOpenDevice("M00000001"));
            try
            {
                Assert.True(dataService.IsConnected);
                Assert.Equal(45f, dataService.GetInletHumidity());
                Assert.Equal(120, dataService.GetFilter1Time());
                Assert.StartsWith("HW1.0 FW1.2.3", dataService.GetFWHWInfo());
                Assert.Equal(Tuple.Create(0, 0, 0), dataService.GetStatus());

                // The write is queued; the read after it runs after it.
                dataService.SetPumpIntensity(20f);
                Assert.Equal(20f, dataService.GetPumpIntensity());
                dataService.ResetFilter2Time();
                Assert.Equal(0, dataService.GetFilter2Time());
            }
            finally
            {
                // Runs even when an assertion fails, putting pump intensity back to 50 and closing
                // the unit, since other tests open the same unit.
                dataService.SetPumpIntensity(50f);
                dataService.TryCloseDevice();
            }
        }

        [Fact]
        public void UnknownSerialAndClosedDeviceFail()
        {
            var dataService = new PACU2DataService();
            Assert.Equal(PACU2DataService.ERROR, dataService.TryOpenDevice("NOSUCHUNIT"));
            // Neither failed open may leave IsConnected set.
            Assert.Equal(PACU2DataService.ERROR, dataService.TryOpenDevice("M00000003"));
            Assert.False(dataService.IsConnected);
            Assert.Equal(PACU2DataService.ERROR, dataService.TryCloseDevice());

            Assert.Equal(PACU2DataService.SUCCESS, dataService.TryOpenDevice("M00000001"));
            Assert.Equal(PACU2DataService.SUCCESS, dataService.TryCloseDevice());
            Assert.False(dataService.IsConnected);
            // A read after close throws Exception with the method name plus " Failed";
            // GetLastError gives the handle error behind it.
            var e = Assert.Throws<Exception>(() => dataService.GetInletHumidity());
            Assert.Equal("GetInletHumidity Failed", e.Message);
            Assert.StartsWith("Invalid device handle -1", dataService.GetLastError());
        }
    }
}
