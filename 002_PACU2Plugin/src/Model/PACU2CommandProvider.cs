/*
 * Declares the entry points of the native PACU2 command library, all with the cdecl convention.
 * Each call except Open returns an int status, which PACU2DataService treats as success when it is
 * 0. Data comes back either through ref arguments that the native side writes or through byte
 * buffers that the caller supplies along with their length.
 */
using System.Runtime.InteropServices;

namespace PACU2.Plugin.Model
{
    public class PACU2CommandProvider
    {
        /// <summary>
        /// The library is resolved by file name at the first call of any method below; if it cannot
        /// be loaded, that call throws instead of returning a status.
        /// </summary>
        private const string LibraryPath = "PACU2_COMMAND_LIB_x86.dll";

        /// <summary>
        /// Writes the list of attached devices into b, using at most size bytes; callers decode it
        /// as UTF-8.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "List", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int List(byte[] b, int size);

        /// <summary>
        /// Marshals the serial number as a single-byte ANSI string; a result of 0 or more is the
        /// handle for the calls below, and a negative result is a failure.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "Open", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int Open(string serialNo);

        [DllImport(LibraryPath, EntryPoint = "Close", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int Close(int hdl);

        /// <summary>
        /// Fills b with firmware and hardware information, in the same buffer form as List.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "Get_FW_HW_info", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetFWHWInfo(int hdl, byte[] b, int size);

        /// <summary>
        /// The intensity is a float written through the ref argument; PACU2DataService publishes it
        /// in percent.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "Get_pump_intensity", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetPumpIntensity(int hdl, ref float intensity);

        [DllImport(LibraryPath, EntryPoint = "Set_pump_intensity", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int SetPumpIntensity(int hdl, float intensity);

        /// <summary>
        /// Board temperature and humidity come back as whole numbers, unlike the float inlet and
        /// outlet humidity below.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "Get_board_temperature", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetBoardTemperature(int hdl, ref int temperature);

        [DllImport(LibraryPath, EntryPoint = "Get_board_Humidity", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetBoardHumidity(int hdl, ref int humidity);

        [DllImport(LibraryPath, EntryPoint = "Get_inlet_humidity", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetInletHumidity(int hdl, ref float humidity);

        [DllImport(LibraryPath, EntryPoint = "Get_outlet_humidity", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetOutletHumidity(int hdl, ref float humidity);

        /// <summary>
        /// Filter counters are whole hours; the reset calls take only the handle.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "Get_filter1_time", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetFilter1Time(int hdl, ref int hours);

        [DllImport(LibraryPath, EntryPoint = "Reset_filter1_time", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int ResetFilter1Time(int hdl);

        [DllImport(LibraryPath, EntryPoint = "Get_filter2_time", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetFilter2Time(int hdl, ref int hours);

        [DllImport(LibraryPath, EntryPoint = "Reset_filter2_time", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int ResetFilter2Time(int hdl);

        /// <summary>
        /// enable is an int flag; PACU2DataService advertises 0 and 1 as its range.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "Set_dark_mode", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int SetDarkMode(int hdl, int enable);

        [DllImport(LibraryPath, EntryPoint = "Get_dark_mode", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetDarkMode(int hdl, ref int enable);

        [DllImport(LibraryPath, EntryPoint = "Is_outlet_humidity_high", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int IsOutletHumidityHigh(int hdl, ref int isHigh);

        /// <summary>
        /// Reports three failure flags in one call; PACU2DataService splits them into separate
        /// exported actions.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "Get_status", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetStatus(int hdl, ref int inletHumidityFailure, ref int outletHumidityFailure, ref int pumpFailure);

        /// <summary>
        /// Takes no handle; PACU2DataService treats a non-zero result as the buffer size needed and
        /// calls again with that size.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "Get_last_error", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetLastError(byte[] b, int size);
    }
}
