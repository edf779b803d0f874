/*
 * Waiting screen between days. Init shows the day and a live mm:ss countdown to waitTime, and when
 * the countdown ends the animator switches from the lunar state to the sun state. The player can
 * return to the title, start the game, or watch a rewarded ad; finishing the ad saves the current
 * time as the wait time and starts the game. While no ad was chosen, regaining focus compares the
 * device clock with a fetched UTC time and quits if the device runs more than 30 seconds ahead.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;


public class SleepUI : MonoBehaviour
{
    public Text dayText;
    public Text timeText;
    public Text trackingText;
    public Button titleButton;
    public Button startButton;
    public Button startAdButton;
    public string dayArgumentName = "%DAY%";
    public string timeArgumentName = "%TIME%";

    public const string STATE_SLEEPING_UI_LUNAR = "sleeping_ui_lunar";
    public const string STATE_SLEEPING_UI_SUN = "sleeping_ui_sun";
    public const string STATE_SLEEPING_UI_NO_ADS = "sleeping_ui_no_ads";
    Animator animator;
    string originalDay;
    string originalTime;
    DateTime waitTime;
    bool isSeeAdvertise;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        titleButton.onClick.AddListener(TitleButtonEvent);
        startButton.onClick.AddListener(StartButtonEvent);
        startAdButton.onClick.AddListener(StartAdButtonEvent);

        originalDay = LocalizationManager.instance.GetLocalizedValue("SLEEP_UI_DAY");
        originalTime = LocalizationManager.instance.GetLocalizedValue("SLEEP_UI_TIME");
        trackingText.text = LocalizationManager.instance.GetLocalizedValue("SLEEP_UI_TRACKING");
    }

    public void Init(int day, DateTime waitTime)
    {
        // A day of zero or below shows the last-day text instead of a number.
        if (day > 0)
        {
            dayText.text = originalDay.Replace(dayArgumentName, day.ToString());
        }
        else
        {
            dayText.text = LocalizationManager.instance.GetLocalizedValue("SLEEP_UI_LAST_DAY");
        }
        isSeeAdvertise = false;
        this.waitTime = waitTime;
        timeText.text = originalTime.Replace(timeArgumentName, ToTimeText());
        animator.Play(STATE_SLEEPING_UI_LUNAR);
        StartCoroutine("DecTime");
    }

    private void OnEnable()
    {
        BackButtonManager.instance.BackButtonAction = TitleButtonEvent;
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus && !isSeeAdvertise)
        {
            var now = DateTime.Now;
            // Example: a device time of 12:01:00 against a fetched 12:00:00 is 60 seconds ahead,
            // which is past the 30-second margin, so the app quits.
            Assets.UTime.UTime.GetUtcTimeAsync((success, error, time) =>
                {
                    if (now > time.ToLocalTime().AddSeconds(30))
                    {
                        Application.Quit();
                    }
                });
        }
    }

    string ToTimeText()
    {
        // Only the Minutes and Seconds parts are shown, so 1 h 5 min 3 s reads "05:03".
        var remainTime = waitTime - DateTime.Now;
        return string.Format("{0}:{1}", remainTime.Minutes.ToString("00"), remainTime.Seconds.ToString("00"));
    }

    void TitleButtonEvent()
    {
        SoundManager.instance.PlayButton();
        gameObject.SetActive(false);
        // Clears the back action instead of restoring the previous one.
        BackButtonManager.instance.BackButtonAction = () => { };
        CanvasManager.instance.homeTitleUI.gameObject.SetActive(true);
    }

    void StartButtonEvent()
    {
        SoundManager.instance.PlayButton();
        CanvasManager.instance.fadeInFadeOutUI.gameObject.SetActive(true);
        CanvasManager.instance.fadeInFadeOutUI.Init(() =>
        {
            WorldManager.instance.GameStart();
            gameObject.SetActive(false);
        }); 
    }

    void StartAdButtonEvent()
    {
        CanvasManager.instance.fadeInFadeOutUI.gameObject.SetActive(true);
        // Set before the ad starts, so the focus check skips the clock test while the ad has
        // focus.
        isSeeAdvertise = true;
        CanvasManager.instance.fadeInFadeOutUI.Init(() =>
        {
            CanvasManager.instance.loading.SetActive(true);
            ADManager.instance.ShowAdvertise(() =>
            {
                CanvasManager.instance.loading.SetActive(false);
                WorldManager.instance.SaveWaitTime(DateTime.Now);
                WorldManager.instance.GameStart();
                gameObject.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Refreshes the text once per real second until waitTime has passed.
    /// </summary>
    IEnumerator DecTime()
    {
        while (DateTime.Now < waitTime)
        {
            yield return new WaitForSecondsRealtime(1f);
            timeText.text = originalTime.Replace(timeArgumentName, ToTimeText());
        }

        animator.Play(STATE_SLEEPING_UI_SUN);
    }
}
