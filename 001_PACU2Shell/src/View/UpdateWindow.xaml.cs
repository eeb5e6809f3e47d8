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
            SupportWindow.OpenLink(e);
        }
    }
}
