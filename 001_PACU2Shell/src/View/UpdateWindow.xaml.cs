using System.Diagnostics;
using System.Windows.Navigation;
using Telerik.Windows.Controls;

namespace PACU2.Shell.View
{
    /// <summary>
    /// Shows the current version and the software's web page. The code names no update server, so nothing is checked or downloaded.
    /// </summary>
    public partial class UpdateWindow : RadWindow
    {
        public UpdateWindow()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
