/*
 * Runs a credits panel with buttons that open an external social link and a store page, plus an
 * exit button. While the panel is enabled it claims the back button. Exiting plays the button
 * sound, hides the panel and gives the back action back to the manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsUI : MonoBehaviour
{
    public Button twitterButton;
    public Button googleButton;
    public Button appleButton;
    public Button exitButton;

    void Awake()
    {
        twitterButton.onClick.AddListener(TiwitterButtonEvent);
        googleButton.onClick.AddListener(GoogleButtonEvent);
        appleButton.onClick.AddListener(AppleButtonEvent);
        exitButton.onClick.AddListener(ExitButtonEvent);
        // Net effect of these three lines: the Apple button stays hidden and the Google button
        // ends up visible.
        googleButton.gameObject.SetActive(false);
        appleButton.gameObject.SetActive(false);
        googleButton.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        // Set on every enable so the back button closes the credits panel while it is open.
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }

    private void TiwitterButtonEvent()
    {
        Application.OpenURL("https://twitter.com/sampledev");
    }

    private void GoogleButtonEvent()
    {
        Application.OpenURL("market://details?id=" + "YOUR_PACKAGE_ID");
    }

    public void AppleButtonEvent()
    {
        Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
    }

    public void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        gameObject.SetActive(false);
        // Runs after the panel hides, so the action that was replaced in OnEnable becomes active
        // again.
        BackButtonManager.instance.SetPreviousAction();
    }
}
