using System.Diagnostics;
using System.Windows.Navigation;
using Telerik.Windows.Controls;

namespace PACU2.Shell.View
{
    /// <summary>
    /// Shows the product, its version and its web page.
    /// </summary>
    public partial class HelpWindow : RadWindow
    {
        public HelpWindow()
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
