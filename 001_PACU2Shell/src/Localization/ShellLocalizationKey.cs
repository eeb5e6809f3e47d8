/*
 * Lists the keys for the shell's localized strings, grouped by screen: ribbon buttons, update
 * checks, settings, about, device selection, support, and reconnecting.
 */
using System;

namespace PACU2.Shell.Localization
{
    public enum ShellLocalizationKey : int
    {
        /// <summary>
        /// Empty is 0, the default value of an unset key. The later members are numbered implicitly
        /// from 1 in declaration order, so inserting or reordering members shifts the number of
        /// every key after the change.
        /// </summary>
        Empty = 0,

        ConnectRibbonButton,
        DisconnectRibbonButton,
        SettingRibbonButton,
        UpdateRibbonButton,
        SupportRibbonButton,
        HelpRibbonButton,

        Help,
        File,
        StatusError,
        ConnectionFailed,

        Update,
        Download,
        CheckForUpdate,
        CurrentVersion,
        LatestVersion,
        ForMoreInformation,
        SoftwareWebpage,
        CanUpdate,
        ServerUnavailable,
        NoSoftwareAvailable,
        NoNeedToUpdate,
        ParsingError,

        Settings,
        Miscellaneous,
        About,
        Options,

        Language,
        Theme,
        Dark,
        Light,

        Version,
        Manual,
        SeeTheManual,
        ViewCPPSDK,
        ViewLabViewSDK,
        ViewPythonSDK,
        License,
        ViewLicense,
        ViewDetailInfo,

        SelectDeviceWindowTitle,
        SN,
        FriendlyName,
        Description,
        Connection,
        Refresh,
        OK,
        Cancel,
        Port,

        Support,
        LogInfo,
        CopyToClipboard,
        SaveToDisk,
        SupportWindowDescription1,
        SupportWindowDescription2,
        DownloadError,
        DownloadCompleted,
        Save,

        Load,
        GeneralReconnectStr,
        ConnectStr,
        DisconnectStr,
        ReconnectBtnStr,
        ReconnectWindowHeader,
    }
}
