/*
 * Holds an alert's header and content text, both starting empty, as bindable properties whose
 * setters raise change notification for bound views.
 */
using Prism.Mvvm;
using PACU2.Shared.Interfaces;

namespace PACU2.Shell.Alert
{
    public class AlertMessage : BindableBase, IAlertMessage
    {
        private string header = string.Empty;
        public string Header { get => header; set => SetProperty(ref header, value); }

        private string content = string.Empty;
        public string Content { get => content; set => SetProperty(ref content, value); }

    }
}
