/*
 * Single-button localized warning: Init stores the OK callback, and pressing OK only runs it,
 * without hiding the panel itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class SaveWarning : MonoBehaviour, ILocalizationObsever
{
    public Button okButton;
    public Text warningTitletext;
    public Text warningContentsText;
    public Text okText;

    UnityAction okAction;

    void Awake()
    {
        // Texts are filled right after registering as a localization observer, so they are set
        // before first display.
        okButton.onClick.AddListener(OkButtonEvent);
        LocalizationManager.instance.registerObserver(this);
        Notify();
    }

    public void Init(UnityAction okAction)
    {
        this.okAction = okAction;
    }

    public void Notify()
    {
        warningTitletext.text = LocalizationManager.instance.GetLocalizedValue("SAVE_WARNING_TITLE");
        warningContentsText.text = LocalizationManager.instance.GetLocalizedValue("SAVE_WARNING_CONTENTS");
        okText.text = LocalizationManager.instance.GetLocalizedValue("SAVE_WARNING_OK");
    }

    void OkButtonEvent()
    {
        okAction();
    }
}
