using PACU2.Shell.ViewModel;
using System.Windows;

namespace PACU2.Shell.View
{
    /// <summary>
    /// The main window. Once loaded it shows the device picker unless a unit was auto-connected;
    /// closing it disconnects.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = (MainWindowViewModel)DataContext;
            Loaded += (s, e) =>
            {
                if (!viewModel.AutoConnected)
                {
                    viewModel.ShowConnectionWindow();
                }
            };
            Closing += (s, e) => viewModel.ClosingCommand.Execute(null);
        }
    }
}
