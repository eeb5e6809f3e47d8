namespace PACU2.Shared.Interfaces
{
    public interface IReconnectionController
    {
        /// <summary>
        /// Opens the last connected unit again; 0 means success.
        /// </summary>
        int Reconnect();
    }
}
