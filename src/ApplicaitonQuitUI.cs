/*
 * Shows a quit-confirmation panel whose three texts are filled from the localization table. It
 * registers itself as an observer so that they are refilled when the language changes. While the
 * panel is enabled it takes over the back button. Closing it hands the back action back to the
 * manager; the quit button ends the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApplicaitonQuitUI : MonoBehaviour, ILocalizationObsever
{
    public Button exitButton;
    public Button quitButton;
    public Text titleText;
    public Text contentsText;
    public Text quitButtonText;

    void Awake()
    {
        exitButton.onClick.AddListener(ExitButtonEvent);
        quitButton.onClick.AddListener(QuitButtonEvent);
        // Texts are filled once here, before registering, so the panel is already localized before
        // any change notification can arrive.
        Notify();
        LocalizationManager.instance.registerObserver(this);
    }

    void OnEnable()
    {
        // Runs each time the panel is shown, so the device back button closes this panel instead
        // of running whatever action was active before.
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }

    /// <summary>
    /// Called directly from Awake and by the localization manager as an observer; it reads all
    /// three keys again on every call.
    /// </summary>
    public void Notify()
    {
        titleText.text = LocalizationManager.instance.GetLocalizedValue("APPLICATION_QUIT_UI_TITLE");
        contentsText.text = LocalizationManager.instance.GetLocalizedValue("APPLICATION_QUIT_UI_CONTENTS");
        quitButtonText.text = LocalizationManager.instance.GetLocalizedValue("APPLICATION_QUIT_UI_QUIT_BUTTON");
    }

    public void ExitButtonEvent()
    {
        gameObject.SetActive(false);
        // Must follow the hide so the back button goes back to the action that was active before
        // this panel took it over in OnEnable.
        BackButtonManager.instance.SetPreviousAction();
    }

    public void QuitButtonEvent()
    {
        Application.Quit();
    }
}
