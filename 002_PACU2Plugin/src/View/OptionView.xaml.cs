using System.Windows.Controls;

namespace PACU2.Plugin.View
{
    /// <summary>
    /// Interaction logic for OptionView.xaml
    /// </summary>
    public partial class OptionView : UserControl
    {
        public OptionView()
        {
            // Loads the markup layout and wires its named elements; must run before any of them
            // are used.
            InitializeComponent();
        }
    }
}
