using System.Windows.Controls;

namespace PACU2.Plugin.View
{
    /// <summary>
    /// Interaction logic for MainContent.xaml
    /// </summary>
    public partial class MainContent : UserControl 
    {
        public MainContent()
        {
            // Loads the markup layout and wires its named elements; must run before any of them
            // are used.
            InitializeComponent();
        }
    }
}
