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
            SupportWindow.OpenLink(e);
        }
    }
}
