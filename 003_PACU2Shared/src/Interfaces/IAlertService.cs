using System.Threading;

namespace PACU2.Shared.Interfaces
{
    /// <summary>
    /// Desktop alerts, one per serial number and key. The reset event is set once the alert closes.
    /// </summary>
    public interface IAlertService
    {
        void Close(string serialNumber, string key);
        void CloseAll();
        void ShowCustomControl(string serialNumber, string key, object content, ManualResetEvent resetEvent);
        IAlertMessage ShowMessage(string serialNumber, string key, string header, string content, ManualResetEvent resetEvent);
    }
}
