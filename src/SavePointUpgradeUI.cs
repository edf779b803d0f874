/*
 * Dialogue panel that types out a list of lines one character at a time, then either ends through
 * the exit action or offers exit and give buttons. Init resets the line counter and starts the
 * first line. Next advances to the following line, Skip finishes the current line at once, and the
 * typing coroutine brings Next back when a line completes. The coroutine is started and stopped by
 * name so that Skip can cancel it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SavePointUpgradeUI : MonoBehaviour, ILocalizationObsever
{
    public Text dialogueText;
    public Text speakerText;
    public Text exitButtonText;
    public Text giveButtonText;
    public Image nextImage;
    public Button nextButton;
    public Button skipButton;
    public Button exitButton;
    public Button giveButton;
    public float typingInterval = 0.1f;

    string[] dialogues;
    int count;
    string contents;
    bool isSelect;
    UnityAction exitAction;
    UnityAction giveAction;

    /// <summary>
    /// Lets a caller replace the exit action without running Init again.
    /// </summary>
    public UnityAction ExitAction
    {
        set { exitAction = value; }
    }

    void Awake()
    {
        LocalizationManager.instance.registerObserver(this);
        Notify();
        nextButton.onClick.AddListener(NextButtonEvent);
        skipButton.onClick.AddListener(SkipButtonEvent);
        exitButton.onClick.AddListener(ExitButtonEvent);
        giveButton.onClick.AddListener(GiveButtonEvent);
    }

    public void Notify()
    {
        speakerText.text = LocalizationManager.instance.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_SPEAKER");
        exitButtonText.text = LocalizationManager.instance.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_EXIT");
        giveButtonText.text = LocalizationManager.instance.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_GIVE");
    }

    public void Init(string[] dialogues, bool isSelect, UnityAction exitAction, UnityAction giveAction)
    {
        this.dialogues = dialogues;
        this.isSelect = isSelect;
        this.exitAction = exitAction;
        this.giveAction = giveAction;
        // Starts at -1 because NextButtonEvent increments before indexing, so the first line shown
        // is dialogues[0].
        count = -1;
        exitButton.gameObject.SetActive(false);
        giveButton.gameObject.SetActive(false);
        NextButtonEvent();
    }

    public void NextButtonEvent()
    {
        SoundManager.instance.PlayButton();
        skipButton.gameObject.SetActive(true);
        nextButton.gameObject.SetActive(false);
        nextImage.gameObject.SetActive(false);

        dialogueText.text = "";
        count++;
        // Past the last line, with isSelect the final line stays on screen and the choice buttons
        // replace Skip; without it, the exit action runs instead.
        if (dialogues.Length > count)
        {
            contents = dialogues[count];
            StartCoroutine("AppendContents");
        }
        else
        {
            if (isSelect)
            {
                dialogueText.text = contents;
                skipButton.gameObject.SetActive(false);
                exitButton.gameObject.SetActive(true);
                giveButton.gameObject.SetActive(true);
            }
            else
            {
                exitAction();
            }
        }
    }

    public void SkipButtonEvent()
    {
        StopCoroutine("AppendContents");
        dialogueText.text = contents;
        skipButton.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(true);
        nextImage.gameObject.SetActive(true);
    }

    private IEnumerator AppendContents()
    {
        // Waits in real time, so a paused time scale does not stop typing; for example, "Hi" at
        // 0.1 shows "H", then "Hi", and the Next button returns after about 0.2 seconds.
        for (int i = 0; i < contents.Length; i++)
        {
            dialogueText.text = string.Format("{0}{1}", dialogueText.text, contents[i]);
            yield return new WaitForSecondsRealtime(typingInterval);
        }

        skipButton.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(true);
        nextImage.gameObject.SetActive(true);
    }

    public void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        exitAction();
    }

    public void GiveButtonEvent()
    {
        SoundManager.instance.PlayButton();
        giveAction();
    }
}
