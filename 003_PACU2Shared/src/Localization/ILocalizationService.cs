namespace PACU2.Shared.Localization
{
    /// <summary>
    /// What LocalizationManager calls on each of its listeners.
    /// </summary>
    public interface ILocalizationService
    {
        void SetLanguage(string language);
    }
}
