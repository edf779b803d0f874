/*
 * Runs a gift scene's dialogue one entry at a time, then hands control back through a
 * caller-supplied callback. SetDialogue stores the id list and callback and immediately shows the
 * first entry. The next and skip buttons share the count, contents and coroutine state. The
 * AppendContents coroutine types each line out, while SkipButtonEvent stops it and shows the full
 * line. The window's Animator can also be switched between its shake and idle states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialoguePresentUI : MonoBehaviour
{
    /// <summary>
    /// Seconds between characters, measured in real time, so a paused or slowed timeScale does not
    /// slow the typing.
    /// </summary>
    public float typingInterval = 0.1f;

    public Text dialogueText;
    public Text speakerText;
    public Image dialogueWindowImage;
    public Image nextImage;
    public Button nextButton;
    public Button skipButoon;

    private string[] dialogueList;
    /// <summary>
    /// Index of the entry on screen, which SetDialogue resets to -1 so the first advance lands on
    /// 0.
    /// </summary>
    private int count = 0;
    private string contents;
    private string npcId;
    private int npcLikeLevel;

    private DialogueItem dialogueItem;
    /// <summary>
    /// Invoked once after the last entry, before this object hides itself.
    /// </summary>
    private UnityAction dialogueEndAction;

    private Animator animator;

    public const string STATE_SHAKE = "present_dialoguewindow_shake";
    public const string STATE_IDLE = "present_dialoguewindow_idle";

    void Awake()
    {
        nextButton.onClick.AddListener(NextButtonEvent);
        skipButoon.onClick.AddListener(SkipButtonEvent);

        animator = GetComponent<Animator>();
    }
    public void SetDialogue(string[] dialogueList, string npcId, int likeLevel, UnityAction dialogueEndAction)
    {
        // Starting at -1 lets the NextButtonEvent call below increment to 0 and show the first
        // entry, so both the first line and every later one go through the same path.
        count = -1;
        this.npcId = npcId;
        this.npcLikeLevel = likeLevel;
        this.dialogueList = dialogueList;
        this.dialogueEndAction = dialogueEndAction;

        NextButtonEvent();
    }

    /// <summary>
    /// Shows the next entry or finishes. For a list of 3 ids, calls show indexes 0, 1 and 2, and
    /// the fourth call sees count 3, which is not below Length 3, so it ends the dialogue.
    /// </summary>
    public void NextButtonEvent()
    {
        SoundManager.instance.PlayButton();
        skipButoon.gameObject.SetActive(true);
        nextButton.gameObject.SetActive(false);
        nextImage.gameObject.SetActive(false);

        // Cleared first because AppendContents builds the line by appending to whatever text is
        // already there.
        dialogueText.text = "";

        //대화중
        count++;
        if (dialogueList.Length > count)
        {
            // Each list entry is a key into GameData's dialogue dictionary, and the speaker and
            // text are localization ids resolved here.
            dialogueItem = GameData.instance.DialogueDic[dialogueList[count]];
            speakerText.text = LocalizationManager.instance.GetLocalizedValue(dialogueItem.speakerLocalizationId);
            contents = LocalizationManager.instance.GetLocalizedValue(dialogueItem.contentLocalizationId);
            CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(true);
            CanvasManager.instance.dialogueBackgroundUI.SetPortrait(dialogueItem.speakerLocalizationId, npcLikeLevel);

            // Started by name so that StopCoroutine("AppendContents") in SkipButtonEvent can stop
            // it, since Unity's string-based stop only affects coroutines started by the same
            // name.
            StartCoroutine("AppendContents");
        }
        else
        {
            dialogueEndAction();
            skipButoon.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops the typing and shows the whole line at once, leaving the UI in the same state the
    /// coroutine leaves when it finishes on its own.
    /// </summary>
    public void SkipButtonEvent()
    {
        StopCoroutine("AppendContents");
        dialogueText.text = contents;
        skipButoon.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(true);
        nextImage.gameObject.SetActive(true);
    }
    //typingInterval만큼 대기 시간을 두고 출력
    IEnumerator AppendContents()
    {
        // Adds one character per step: "Hi" shows "H", waits typingInterval, shows "Hi", waits
        // again, then reveals the next button.
        for (var i = 0; i < contents.Length; i++)
        {
            dialogueText.text = string.Format("{0}{1}", dialogueText.text, contents[i]);
            yield return new WaitForSecondsRealtime(typingInterval);
        }

        skipButoon.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(true);
        nextImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// The state names must match states in the Animator found on this object in Awake.
    /// </summary>
    public void PlayWindowShakeAni()
    {
        animator.Play(STATE_SHAKE);
    }
    public void PlayWindowIdleAni()
    {
        animator.Play(STATE_IDLE);
    }
}
