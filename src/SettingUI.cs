/*
 * Settings panel with three toggles for sound effects, music and vibration, each stored as a
 * boolean preference that defaults to on. Enabling the panel reloads all three from preferences
 * and redraws the overlays, so it shows the saved state. Each toggle flips its flag, tells
 * SoundManager where relevant, saves and redraws. Closing hides the panel, runs the exit callback
 * and restores the previous back action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class SettingUI : MonoBehaviour
{
    public Button SFXButton;
    public Button BGMButton;
    public Button VibeButton;
    public Button ExitButton;
    public Image SFXDisableImage;
    public Image BGMDisableImage;
    public Image VibeDisableImage;
    public string backgroundFileName;

    bool isEnableSFX;
    bool isEnableBGM;
    bool isEnableVibe;
    UnityAction exitAction;

    void Awake()
    {
        SFXButton.onClick.AddListener(SFXButtonEvent);
        BGMButton.onClick.AddListener(BGMButtonEvent);
        VibeButton.onClick.AddListener(VibeButtonEvent);
        ExitButton.onClick.AddListener(ExitButtonEvent);
    }

    private void OnEnable()
    {
        isEnableSFX = SecurityPlayerPrefs.GetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_SFX, true);
        isEnableBGM = SecurityPlayerPrefs.GetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_BGM, true);
        isEnableVibe = SecurityPlayerPrefs.GetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_VIBE, true);
        UpdateImages();
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }

    public void Init(UnityAction exitAction)
    {
        this.exitAction = exitAction;
    }

    /// <summary>
    /// A disable overlay image is visible exactly when its setting is off.
    /// </summary>
    void UpdateImages()
    {
        if (isEnableSFX)
        {
            SFXDisableImage.gameObject.SetActive(false);
        }
        else
        {
            SFXDisableImage.gameObject.SetActive(true);
        }

        if (isEnableBGM)
        {
            BGMDisableImage.gameObject.SetActive(false);
        }
        else
        {
            BGMDisableImage.gameObject.SetActive(true);
        }

        if (isEnableVibe)
        {
            VibeDisableImage.gameObject.SetActive(false);
        }
        else
        {
            VibeDisableImage.gameObject.SetActive(true);
        }

    }

    public void SFXButtonEvent()
    {
        if (isEnableSFX)
        {
            isEnableSFX = false;
            SoundManager.instance.DisableSFX();
        }
        else
        {
            isEnableSFX = true;
            SoundManager.instance.EnableSFX();
        }
        // Saved right after each change, so the choice persists even if the app closes while the
        // panel is still open.
        SecurityPlayerPrefs.SetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_SFX, isEnableSFX);
        SecurityPlayerPrefs.Save();
        UpdateImages();
        // The click sound is requested only after SoundManager has been told the new SFX state.
        SoundManager.instance.PlayButton();
    }

    public void BGMButtonEvent()
    {

        if (isEnableBGM)
        {
            isEnableBGM = false;
            SoundManager.instance.DisableBGM();
        }
        else
        {
            isEnableBGM = true;
            SoundManager.instance.EnableBGM();
        }
        SecurityPlayerPrefs.SetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_BGM, isEnableBGM);
        SecurityPlayerPrefs.Save();
        UpdateImages();
        SoundManager.instance.PlayButton();
        // Music is restarted through PlayBackground after the toggle; whether it plays is left to
        // the BGM state in SoundManager.
        SoundManager.instance.PlayBackground();
    }

    public void VibeButtonEvent()
    {
        // Vibration only changes the stored preference, with no SoundManager call, and the click
        // sound comes before the change.
        SoundManager.instance.PlayButton();
        if (isEnableVibe)
        {
            isEnableVibe = false;
        }
        else
        {
            isEnableVibe = true;
        }
        SecurityPlayerPrefs.SetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_VIBE, isEnableVibe);
        SecurityPlayerPrefs.Save();
        UpdateImages();
    }

    public void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        // The panel hides before exitAction runs, and then the back key returns to the action that
        // came before this panel.
        gameObject.SetActive(false);
        exitAction();
        BackButtonManager.instance.SetPreviousAction();
    }
}
