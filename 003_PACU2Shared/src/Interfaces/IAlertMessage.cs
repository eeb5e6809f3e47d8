namespace PACU2.Shared.Interfaces
{
    /// <summary>
    /// The text of a shown alert; changes show at once.
    /// </summary>
    public interface IAlertMessage
    {
        string Header { get; set; }
        string Content { get; set; }
    }
}
