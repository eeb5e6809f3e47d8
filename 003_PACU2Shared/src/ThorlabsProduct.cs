namespace PACU2.Shared
{
    /// <summary>
    /// Product values shared by the shell and the plugin. The device values are set by the code
    /// once a unit is connected.
    /// </summary>
    public static class ThorlabsProduct
    {
        public static string SerialNo { get; set; } = "";
        public static string FirmwareVersion { get; set; } = "";
        public static string HardwareVersion { get; set; } = "";
        public static string WorkDirectory { get; set; } = "";
        public static string InstallDirectory { get; set; } = "";

        public static string ProductName => "PACU2";
        public static string ProductShortDisplayName => "PACU2";
        public static string ProductLongDisplayName => "Thorlabs PACU2";
        public static string ProductInfoUrl => "https://www.thorlabs.com";

        /// <summary>
        /// The product field that the driver lists for this unit.
        /// </summary>
        public static string HardwareFilterName => "PACU2";

        public static string Version => typeof(ThorlabsProduct).Assembly.GetName().Version.ToString(3);

        /// <summary>
        /// The shell drives one unit at a time.
        /// </summary>
        public static bool IsAllowMultiConnection { get; set; } = false;
    }
}
