/*
 * Checks the PACU2 SDK. GetActions returns JSON describing each action with its parameters,
 * ranges, units and types. The invoke methods route named actions to a PACU2DataService: reads
 * throw while no unit is open, and once a unit is open, set and get round-trip and unknown names
 * yield 0.
 */
using PACU2.Plugin.Model;
using PACU2.Plugin.Plugin;
using System;
using System.Linq;
using System.Text.Json;
using Thorlabs.PluginInterfaces;
using Xunit;

namespace PACU2.Tests
{
    public class SdkTests
    {
        [Fact]
        public void GetActionsListsEveryExportedAction()
        {
            var sdk = new PACU2Plugin().GetDeviceSDK();
            var actions = JsonSerializer.Deserialize<DeviceAction[]>(sdk.GetActions());

            // Fourteen actions in all; adding or removing an exported action changes this count.
            Assert.Equal(14, actions.Length);
            var setPump = actions.Single(a => a.Name == "SetPumpIntensity");
            Assert.Equal(BaseType.Void, setPump.ReturnType);
            var intensity = Assert.Single(setPump.Parameters);
            Assert.Equal(("Intensity", 0.1, 100.0, "%", BaseType.Double), (intensity.Name, intensity.Min, intensity.Max, intensity.Unit, intensity.ParamType));
            var temperature = actions.Single(a => a.Name == "GetBoardTemperature");
            Assert.Equal(("℃", BaseType.Integer), (temperature.Unit, temperature.ReturnType));
            Assert.Empty(temperature.Parameters);
        }

        [Fact]
        public void ActionsReachTheDevice()
        {
            var dataService = new PACU2DataService();
            var sdk = new PACU2SDK(dataService);
            // A failed read reaches the host instead of passing for a reading of 0.
            Assert.Equal("GetFilter1Time Failed", Assert.Throws<Exception>(() => sdk.InvokeQueryAction("GetFilter1Time", out double hours)).Message);

            // Opened directly on the data service, not through TestHost.Connect or the common
            // services.
            dataService.TryOpenDevice("M00000002");
            try
            {
                sdk.InvokeNonQueryAction("SetPumpIntensity", 12.5);
                sdk.InvokeQueryAction("GetPumpIntensity", out double pump);
                Assert.Equal(12.5, pump);
                sdk.InvokeNonQueryAction("SetDarkMode", 1);
                sdk.InvokeQueryAction("GetDarkMode", out double dark);
                Assert.Equal(1, dark);
                // Query results always come back as double, so this unit's pump status reads as 1.
                sdk.InvokeQueryAction("GetPumpStatus", out double pumpFailure);
                Assert.Equal(1, pumpFailure);
                // An unknown name does not throw; its out value is 0.
                sdk.InvokeQueryAction("NoSuchAction", out double unknown);
                Assert.Equal(0, unknown);
            }
            finally
            {
                // Restores the unit's settings to the values other tests expect: dark mode off and
                // pump intensity at 50.
                sdk.InvokeNonQueryAction("SetDarkMode", 0);
                sdk.InvokeNonQueryAction("SetPumpIntensity", 50);
                dataService.TryCloseDevice();
            }
        }
    }
}
