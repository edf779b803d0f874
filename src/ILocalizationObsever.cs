/// <summary>
/// UI that refreshes its texts when LocalizationManager loads a language.
/// </summary>
public interface ILocalizationObsever
{
    void Notify();
}
