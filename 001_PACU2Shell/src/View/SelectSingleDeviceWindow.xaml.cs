/*
 * Code-behind for a Telerik dialog that closes with a result: OK or a double-click on the grid
 * accepts the dialog, and Cancel rejects it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PACU2.Shared.Interfaces;
using Telerik.Windows.Controls;

namespace PACU2.Shell.View;

public partial class SelectSingleDeviceWindow : RadWindow
{
    public SelectSingleDeviceWindow(ICommonServices services)
    {
        // Required to initialize variables
        InitializeComponent();
    }

    /// <summary>
    /// Double-clicking the grid accepts the dialog just as OK does, so the caller goes on to read
    /// the selection.
    /// </summary>
    private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }
}
