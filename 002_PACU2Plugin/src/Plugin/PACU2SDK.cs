/*
 * Lets the host call device actions by name. GetActions describes the exported methods of
 * PACU2DataService, the numeric query overload maps names to its getters, and the numeric
 * non-query overload maps names to its two setters. The string overloads do nothing beyond
 * returning an empty string.
 */
using PACU2.Plugin.Model;
using PACU2.Shared.DeviceDataService;
using System;
using System.Text.Json;
using Thorlabs.PluginInterfaces;

namespace PACU2.Plugin.Plugin
{
    public class PACU2SDK : DeviceSDK
    {
        public PACU2SDK(PACU2DataService dataService)
        {
            this.dataService = dataService;
        }

        public override string GetActions()
        {
            return PACU2DataService.GetActions(typeof(PACU2DataService));
        }

        /// <summary>
        /// A failed read throws to the caller; an unknown name leaves returnValue at 0.
        /// </summary>
        public override void InvokeQueryAction(string actionName, out double returnValue)
        {
            returnValue = 0;
            switch (actionName)
            {
                // int and float results widen to double, so 25 becomes 25.0, and a float may gain
                // digits, with 12.3f becoming 12.300000190734863.
                case "GetPumpIntensity": returnValue = dataService.GetPumpIntensity(); break;
                case "GetBoardTemperature": returnValue = dataService.GetBoardTemperature(); break;
                case "GetBoardHumidity": returnValue = dataService.GetBoardHumidity(); break;
                case "GetInletHumidity": returnValue = dataService.GetInletHumidity(); break;
                case "GetOutletHumidity": returnValue = dataService.GetOutletHumidity(); break;
                case "GetFilter1Time": returnValue = dataService.GetFilter1Time(); break;
                case "GetFilter2Time": returnValue = dataService.GetFilter2Time(); break;
                case "GetDarkMode": returnValue = dataService.GetDarkMode(); break;
                case "IsOutletHumidityHigh": returnValue = dataService.IsOutletHumidityHigh(); break;
                case "GetInletHumidityStatus": returnValue = dataService.GetInletHumidityStatus(); break;
                case "GetOutletHumidityStatus": returnValue = dataService.GetOutletHumidityStatus(); break;
                case "GetPumpStatus": returnValue = dataService.GetPumpStatus(); break;
                default: returnValue = 0; break;
            }
        }

        public override void InvokeQueryAction(string actionName, out string returnValue)
        {
            // Every name gets an empty string, since no exported action returns a string.
            returnValue = "";
        }

        public override void InvokeNonQueryAction(string actionName, double paramValue)
        {
            try
            {
                // Any exception from a setter is swallowed, so the caller cannot tell a failed
                // call from a good one; names other than the two setters are ignored.
                switch (actionName)
                {
                    // The double is narrowed to float for the native call.
                    case "SetPumpIntensity": dataService.SetPumpIntensity((float)paramValue); break;
                    // The cast truncates toward zero, so 0.9 sends 0 and turns dark mode off,
                    // while 1.7 sends 1.
                    case "SetDarkMode": dataService.SetDarkMode((int)paramValue); break;
                    default: break;
                }
            }
            catch (Exception)
            {

            }
        }

        public override void InvokeNonQueryAction(string actionName, string strParams)
        {

        }

        private PACU2DataService dataService;
    }
}
