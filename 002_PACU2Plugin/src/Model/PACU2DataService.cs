/*
 * Turns the native PACU2CommandProvider calls into a device service built on the DataService base
 * class. OpenDevice closes any open device, stores the new handle and serial number and starts the
 * queue thread; TryCloseDevice stops that thread, closes the handle and resets it to ERROR.
 * Getters run their call through Invoke, turn a non-zero status into an exception and return what
 * the native side wrote into a captured local, while setters and resets go through InvokeAsync and
 * drop the status. GetActions describes the methods marked ExportAction as JSON for PACU2SDK,
 * which calls them by name.
 */
using PACU2.Plugin.Localization;
using PACU2.Shared.DeviceDataService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.Json;
using Thorlabs.PluginInterfaces;

namespace PACU2.Plugin.Model
{
    public class PACU2DataService : DataService
    {
        /// <summary>
        /// ERROR also serves as the stored handle of a closed device; SUCCESS is the native status
        /// for a good call.
        /// </summary>
        public const int ERROR = -1;
        public const int SUCCESS = 0;

        public override int TryOpenDevice(string serialNo)
        {
            return OpenDevice(serialNo);
        }

        public override int TryCloseDevice()
        {
            // When no device is connected, nothing is closed and ERROR is returned, which
            // OpenDevice ignores.
            if (IsConnected)
            {
                // The queue thread is stopped before the native Close, and the handle is reset to
                // ERROR afterwards even when Close reports a failure.
                StopQueueThread();
                var ret = PACU2CommandProvider.Close(deviceHandle);
                deviceHandle = ERROR;
                return ret;
            }
            else
            {
                return ERROR;
            }
        }

        public override int TryListDevice(ref string result)
        {
            int MaxBufferSize = 1024 * 10;
            var buffer = new byte[MaxBufferSize];
            var ret = PACU2CommandProvider.List(buffer, MaxBufferSize);
            if (ret == SUCCESS)
            {
                // All 10240 bytes are decoded, so the text is followed by NUL characters unless
                // the list fills the buffer; on failure, result keeps its old value.
                result = Encoding.UTF8.GetString(buffer, 0, MaxBufferSize);
            }
            return ret;
        }

        public int OpenDevice(string serialNo)
        {
            try
            {
                // Any open device is closed first, so one service holds at most one handle.
                TryCloseDevice();
                deviceHandle = PACU2CommandProvider.Open(serialNo);
                // A negative handle means Open failed; deviceHandle keeps that value and SerialNO
                // is cleared.
                if (deviceHandle >= 0)
                {
                    SerialNO = serialNo;
                    StartQueueThread();
                    return SUCCESS;
                }
                SerialNO = "";
                return ERROR;
            }
            catch (Exception)
            {
                // An exception from the native call, such as the library failing to load, is
                // reported as ERROR, the same as a failed open.
                SerialNO = "";
                return ERROR;
            }
        }

        public string GetFWHWInfo()
        {
            int MaxBufferSize = 1024 * 10;
            var buffer = new byte[MaxBufferSize];
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetFWHWInfo(deviceHandle, buffer, MaxBufferSize);
            }) != SUCCESS)
            {
                throw new Exception("GetFWHWInfo Failed");
            }
            // As in TryListDevice, the whole buffer is decoded, trailing NUL characters included.
            return Encoding.UTF8.GetString(buffer, 0, MaxBufferSize);
        }

        [ExportAction(Unit = "%")]
        public float GetPumpIntensity()
        {
            // The lambda captures intensity, so the native write lands in it, and it is read only
            // after Invoke has returned the status.
            float intensity = 0;
            // A non-zero status becomes an exception, which PACU2SDK passes on to its caller.
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetPumpIntensity(deviceHandle, ref intensity);
            }) != SUCCESS)
            {
                throw new Exception("GetPumpIntensity Failed");
            }
            return intensity;
        }

        /// <summary>
        /// The Parameter range of 0.1 to 100 is published through GetActions but not checked here;
        /// the native status is dropped, so a failed set is not reported.
        /// </summary>
        [ExportAction()]
        public void SetPumpIntensity([Parameter(Name = "Intensity", Min = 0.1, Max = 100.0, Unit = "%")] float intensity)
        {
            InvokeAsync(() =>
            {
                return PACU2CommandProvider.SetPumpIntensity(deviceHandle, intensity);
            });
        }

        /// <summary>
        /// Each getter below follows the pattern of GetPumpIntensity: check the status, throw on
        /// failure, then return the captured value.
        /// </summary>
        [ExportAction(Unit = "℃")]
        public int GetBoardTemperature()
        {
            int temperature = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetBoardTemperature(deviceHandle, ref temperature);
            }) != SUCCESS)
            {
                throw new Exception("GetBoardTemperature Failed");
            }
            return temperature;
        }

        [ExportAction(Unit = "%RH")]
        public int GetBoardHumidity()
        {
            int humidity = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetBoardHumidity(deviceHandle, ref humidity);
            }) != SUCCESS)
            {
                throw new Exception("GetBoardHumidity Failed");
            }
            return humidity;
        }

        [ExportAction(Unit = "%RH")]
        public float GetInletHumidity()
        {
            float humidity = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetInletHumidity(deviceHandle, ref humidity);
            }) != SUCCESS)
            {
                throw new Exception("GetInletHumidity Failed");
            }
            return humidity;
        }

        [ExportAction(Unit = "%RH")]
        public float GetOutletHumidity()
        {
            float humidity = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetOutletHumidity(deviceHandle, ref humidity);
            }) != SUCCESS)
            {
                throw new Exception("GetOutletHumidity Failed");
            }
            return humidity;
        }

        [ExportAction(Unit = "Hours")]
        public int GetFilter1Time()
        {
            int hours = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetFilter1Time(deviceHandle, ref hours);
            }) != SUCCESS)
            {
                throw new Exception("GetFilter1Time Failed");
            }
            return hours;
        }

        [ExportAction(Unit = "Hours")]
        public int GetFilter2Time()
        {
            int hours = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetFilter2Time(deviceHandle, ref hours);
            }) != SUCCESS)
            {
                throw new Exception("GetFilter2Time Failed");
            }
            return hours;
        }

        /// <summary>
        /// enable goes to the device as given; the 0 to 1 range exists only in the exported
        /// description.
        /// </summary>
        [ExportAction()]
        public void SetDarkMode([Parameter(Name = "EnableDarkMode", Min = 0.0, Max = 1.0)] int enable)
        {
            InvokeAsync(() =>
            {
                return PACU2CommandProvider.SetDarkMode(deviceHandle, enable);
            });
        }

        [ExportAction()]
        public int GetDarkMode()
        {
            int enable = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetDarkMode(deviceHandle, ref enable);
            }) != SUCCESS)
            {
                throw new Exception("GetDarkMode Failed");
            }
            return enable;
        }

        [ExportAction()]
        public int IsOutletHumidityHigh()
        {
            int isHigh = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.IsOutletHumidityHigh(deviceHandle, ref isHigh);
            }) != SUCCESS)
            {
                throw new Exception("IsOutletHumidityHigh Failed");
            }
            return isHigh;
        }

        /// <summary>
        /// Each of the three status actions makes a full GetStatus native call and keeps one of its
        /// three flags, so reading all of them this way costs three calls, where GetStatus below
        /// costs one.
        /// </summary>
        [ExportAction()]
        public int GetInletHumidityStatus()
        {
            int inletHumidityFailure = 0;
            int outletHumidityFailure = 0;
            int pumpFailure = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetStatus(deviceHandle, ref inletHumidityFailure, ref outletHumidityFailure, ref pumpFailure);
            }) != SUCCESS)
            {
                throw new Exception("GetInletHumidityStatus Failed");
            }
            return inletHumidityFailure;
        }


        [ExportAction()]
        public int GetOutletHumidityStatus()
        {
            int inletHumidityFailure = 0;
            int outletHumidityFailure = 0;
            int pumpFailure = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetStatus(deviceHandle, ref inletHumidityFailure, ref outletHumidityFailure, ref pumpFailure);
            }) != SUCCESS)
            {
                throw new Exception("GetOutletHumidityStatus Failed");
            }
            return outletHumidityFailure;
        }

        [ExportAction()]
        public int GetPumpStatus()
        {
            int inletHumidityFailure = 0;
            int outletHumidityFailure = 0;
            int pumpFailure = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetStatus(deviceHandle, ref inletHumidityFailure, ref outletHumidityFailure, ref pumpFailure);
            }) != SUCCESS)
            {
                throw new Exception("GetPumpStatus Failed");
            }
            return pumpFailure;
        }

        /// <summary>
        /// Without ExportAction, GetActions skips this method; its Tuple return type would
        /// otherwise make ConvertToBaseType throw. The items are inlet, outlet and pump failure, in
        /// that order.
        /// </summary>
        public Tuple<int, int, int> GetStatus()
        {
            int inletHumidityFailure = 0;
            int outletHumidityFailure = 0;
            int pumpFailure = 0;
            if (Invoke(() =>
            {
                return PACU2CommandProvider.GetStatus(deviceHandle, ref inletHumidityFailure, ref outletHumidityFailure, ref pumpFailure);
            }) != SUCCESS)
            {
                throw new Exception("GetStatus Failed");
            }
            return new Tuple<int, int, int>(inletHumidityFailure, outletHumidityFailure, pumpFailure);
        }

        /// <summary>
        /// The resets are not exported, so PACU2SDK cannot reach them; the status of each reset is
        /// dropped.
        /// </summary>
        public void ResetFilter1Time()
        {
            InvokeAsync(() =>
            {
                return PACU2CommandProvider.ResetFilter1Time(deviceHandle);
            });
        }

        public void ResetFilter2Time()
        {
            InvokeAsync(() =>
            {
                return PACU2CommandProvider.ResetFilter2Time(deviceHandle);
            });
        }

        public string GetLastError()
        {
            int MaxBufferSize = 1024 * 10;
            var buffer = new byte[MaxBufferSize];
            // The first call uses a 10240-byte buffer. A non-zero result is taken as the size the
            // message needs, for example 20000, and the call is repeated with a buffer of exactly
            // that many bytes, whose status is not checked.
            var ret = Invoke(() =>
            {
                return PACU2CommandProvider.GetLastError(buffer, MaxBufferSize);
            });
            if (ret != SUCCESS)
            {
                buffer = new byte[ret];
                Invoke(() =>
                {
                    return PACU2CommandProvider.GetLastError(buffer, ret);
                });
            }
            // The whole buffer is decoded, so a short message is followed by NUL characters.
            return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
        }


        /// <summary>
        /// Reflects over the public methods of t, inherited ones included, and keeps those marked
        /// ExportAction. Each becomes a DeviceAction with its name, return type, unit and
        /// parameters, and the list is serialised as indented JSON. For SetPumpIntensity this gives
        /// return type Void and one Double parameter named Intensity, with Min 0.1, Max 100 and
        /// unit %.
        /// </summary>
        public static string GetActions(Type t)
        {
            var actions = new List<DeviceAction>();
            foreach (var method in t.GetMethods())
            {
                var deviceActionAttribute = Attribute.GetCustomAttribute(method, typeof(ExportActionAttribute)) as ExportActionAttribute;
                if (deviceActionAttribute is not null)
                {
                    var action = new DeviceAction()
                    {
                        Name = method.Name,
                    };
                    action.ReturnType = ConvertToBaseType(method.ReturnType);
                    action.Unit = deviceActionAttribute.Unit;
                    action.Parameters = new List<ActionParameter>();
                    foreach (var param in method.GetParameters())
                    {
                        // Every parameter of an exported method must carry ParameterAttribute;
                        // otherwise p is null and the next line throws.
                        var p = Attribute.GetCustomAttribute(param, typeof(ParameterAttribute)) as ParameterAttribute;
                        var actionParam = new ActionParameter();
                        // An empty or missing Name falls back to the C# parameter name.
                        if (string.IsNullOrEmpty(p.Name))
                        {
                            actionParam.Name = param.Name;
                        }
                        else
                        {
                            actionParam.Name = p.Name;
                        }
                        actionParam.Max = p.Max;
                        actionParam.Min = p.Min;
                        actionParam.Unit = p.Unit;

                        actionParam.ParamType = ConvertToBaseType(param.ParameterType);
                        // Enum parameters list each member as its name followed by its value, all
                        // joined by commas, so an enum with Off = 0 and On = 1 yields
                        // "Off,0,On,1".
                        if (actionParam.ParamType == BaseType.Enum)
                        {
                            var names = Enum.GetNames(param.ParameterType);
                            for(int i = 0; i < names.Length; i++)
                            {
                                actionParam.EnumDefinition += $"{names[i]},{Convert.ToInt32( Enum.Parse(param.ParameterType, names[i]))}";
                                if(i != names.Length - 1)
                                {
                                    actionParam.EnumDefinition += ",";
                                }
                            }
                        }
                        action.Parameters.Add(actionParam);
                    }
                    actions.Add(action);
                }
            }

            var options = new JsonSerializerOptions { WriteIndented = true };
            return JsonSerializer.Serialize(actions, options);
        }

        /// <summary>
        /// float and double both map to Double; any type not listed here, such as bool or a Tuple,
        /// throws, which makes the whole GetActions call fail.
        /// </summary>
        private static BaseType ConvertToBaseType(Type t)
        {
            if (t == typeof(void))
            {
                return BaseType.Void;
            }
            else if (t == typeof(int))
            {
                return BaseType.Integer;
            }
            else if (t == typeof(double) || t == typeof(float))
            {
                return BaseType.Double;
            }
            else if (t == typeof(string))
            {
                return BaseType.String;
            }
            else if (t.IsEnum)
            {
                return BaseType.Enum;
            }
            else
            {
                throw new Exception("Unknown type");
            }
        }
    }
}
