using System.Diagnostics;
using System.Windows.Navigation;
using System;
using Telerik.Windows.Controls;

namespace PACU2.Shell.View;

public partial class SupportWindow : RadWindow
{
    public SupportWindow()
    {
        // Required to initialize variables
        InitializeComponent();
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        OpenLink(e);
    }

    /// <summary>
    /// Opens the link through the shell, which on .NET 6 needs UseShellExecute to launch a URL.
    /// Failures are ignored and the event is always marked handled. The Help and Update windows
    /// open their links here too.
    /// </summary>
    internal static void OpenLink(RequestNavigateEventArgs e)
    {
        try
        {
            ProcessStartInfo sInfo = new ProcessStartInfo(e.Uri.AbsoluteUri);
            sInfo.UseShellExecute = true;
            sInfo.ErrorDialog = true;
            Process.Start(sInfo);
        }
        catch (Exception)
        {
        }
        e.Handled = true;
    }
}
