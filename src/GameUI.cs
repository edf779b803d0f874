/*
 * Shows the in-game HUD (time of day, life, hunger and day counter) and opens the NPC list,
 * settings and pause overlays. Each overlay runs the settingBeforeAction stored by Init first.
 * Each overlay is then given settingAfterAction to call when it closes, so Init must run before
 * any button is used. While the HUD is active, both the back button and the app going to the
 * background open the pause overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameUI : MonoBehaviour
{
    // 시간 표시
    public Slider timeSlider;

    public Button npcListButton;
    public Button settingsButton;
    public Button pauseButton;

    // 플레이어 상태 표시
    public Slider lifeSlider;
    public Slider hungrySlider;
    public Text hungryText;
    public Text lifeText;
    public Text dayText;

    /// <summary>
    /// Caller-supplied pair run when an overlay opens and when it closes.
    /// </summary>
    private UnityAction settingBeforeAction;
    private UnityAction settingAfterAction;
    private UnityAction pauseAction;
    void Awake()
    {
        npcListButton.onClick.AddListener(NpcListButtonEvent);
        settingsButton.onClick.AddListener(SettingsButtonEvent);
        pauseButton.onClick.AddListener(PauseButtonEvent);
    }
    public void Init(UnityAction settingBeforeAction, UnityAction settingAfterAction)
    {
        this.settingBeforeAction = settingBeforeAction;
        this.settingAfterAction = settingAfterAction;
    }

    private void OnEnable()
    {
        // Set on each enable so that returning to the HUD makes the back button pause again.
        BackButtonManager.instance.BackButtonAction = PauseButtonEvent;
    }

    private void OnApplicationPause(bool pause)
    {
        // Unity passes true when the app goes into the background, so leaving the app opens the
        // pause overlay.
        if (pause)
        {
            PauseButtonEvent();
        }
    }

    public void UpdateTimeSlider(float current, float total)
    {
        // The slider is fed a 0 to 1 fraction, so total is expected to be nonzero.
        timeSlider.value = current / total;
    }

    public void UpdateHungrySlider(float current, float total)
    {  
        hungrySlider.value = current / total;
        // current is truncated and total is printed as a float: 37.6 of 100 gives slider 0.376 and
        // text "37/100".
        hungryText.text = string.Format("{0}/{1}", (int)current, total);
    }

    public void UpdateLifeSlider(float current, float total)
    {    
        lifeSlider.value = current / total;
        lifeText.text = string.Format("{0}/{1}", (int)current, total);
    }

    public void UpdateDay(string day)
    {
        // The day string is printed after a "D-" prefix, such as "D-3".
        dayText.text = string.Format("D-{0}", day);
    }

    private void NpcListButtonEvent()
    {
        SoundManager.instance.PlayButton();
        settingBeforeAction();
        // The overlay receives settingAfterAction so that it can run the matching step when it
        // closes.
        CanvasManager.instance.npcLikeListUI.Init(settingAfterAction);
        CanvasManager.instance.npcLikeListUI.gameObject.SetActive(true);
    }
    private void SettingsButtonEvent()
    {
        SoundManager.instance.PlayButton();
        settingBeforeAction();
        CanvasManager.instance.settingUI.Init(settingAfterAction);  
        CanvasManager.instance.settingUI.gameObject.SetActive(true);
    }
    private void PauseButtonEvent()
    {
        // Unlike the other buttons, this plays no sound, since it also runs from the back button
        // and from the app pause.
        settingBeforeAction();
        CanvasManager.instance.pauseUI.Init(settingAfterAction);
        CanvasManager.instance.pauseUI.gameObject.SetActive(true);
    }
}
