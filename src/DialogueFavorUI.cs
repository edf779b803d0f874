/*
 * Runs a sequence of dialogue entries with an NPC. Each entry is looked up by id, localized, shown
 * over the portrait background and typed one character at a time. The next button advances through
 * the list, and skip shows the rest of the current line at once. When the list runs out, world and
 * player time resume and both the background and this window are hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueFavorUI : MonoBehaviour
{
    public const string STATE_SHAKE = "favor_dialoguewindow_shake";
    public const string STATE_IDLE = "favor_dialoguewindow_idle";
    public Text dialogueText;
    public Text speakerText;
    public Image dialogueWindowImage;
    public Image nextImage;
    public Button nextButton;
    public Button skipButoon;
    public float typingInterval = 0.1f;

    private string[] dialogueList;
    /// <summary>
    /// Index of the current entry; it starts at -1 so the first advance shows entry 0.
    /// </summary>
    private int count;
    private string contents;
    private string npcId;
    private int npcLikeLevel;
    private DialogueItem dialogueItem;
    private Animator animator;

    void Awake()
    {
        nextButton.onClick.AddListener(NextButtonEvent);
        skipButoon.onClick.AddListener(SkipButtonEvent);
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Entry point for a conversation; it immediately shows the first entry by calling the
    /// next-button handler.
    /// </summary>
    public void SetDialogue(string[] dialogueList, Npc npc)
    {
        count = -1;
        npcId = npc.Id;
        npcLikeLevel = npc.LikeLevel;
        this.dialogueList = dialogueList;
        NextButtonEvent();
    }

    public void NextButtonEvent()
    {
        SoundManager.instance.PlayButton();
        skipButoon.gameObject.SetActive(true);
        nextButton.gameObject.SetActive(false);
        nextImage.gameObject.SetActive(false);
        dialogueText.text = "";
        // With three ids, calls two through four show entries 0 to 2 (this one included), and the
        // fifth sees count 3 and closes the dialogue.
        count++;
        if (dialogueList.Length > count)
        {
            // Each id must be a key in the dialogue dictionary, or this lookup throws.
            dialogueItem = GameData.instance.DialogueDic[dialogueList[count]];
            speakerText.text = LocalizationManager.instance.GetLocalizedValue(dialogueItem.speakerLocalizationId);
            contents = LocalizationManager.instance.GetLocalizedValue(dialogueItem.contentLocalizationId);
            CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(true);
            // The speaker's localization id is passed as the NPC id, so the portrait appears only
            // when it matches a key in the NPC pool.
            CanvasManager.instance.dialogueBackgroundUI.SetPortrait(dialogueItem.speakerLocalizationId, npcLikeLevel);
            // Started by name to match the string StopCoroutine in the skip handler.
            StartCoroutine("AppendContents");
        }
        else
        {
            // Resumes the world and player clocks, which are expected to have been stopped while
            // the dialogue was open.
            WorldManager.instance.StartTime();
            WorldManager.instance.Player.StartTime();
            CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }

    public void SkipButtonEvent()
    {
        StopCoroutine("AppendContents");
        dialogueText.text = contents;
        skipButoon.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(true);
        nextImage.gameObject.SetActive(true);
    }

    private IEnumerator AppendContents()
    {
        for (int i = 0; i < contents.Length; i++)
        {
            dialogueText.text = string.Format("{0}{1}", dialogueText.text, contents[i]);
            // Real-time waits keep the typing going while timeScale is zero; each character adds
            // typingInterval seconds.
            yield return new WaitForSecondsRealtime(typingInterval);
        }
        skipButoon.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(true);
        nextImage.gameObject.SetActive(true);
    }

    public void PlayWindowShakeAni()
    {
        animator.Play(STATE_SHAKE);
    }

    public void PlayWindowIdleAni()
    {
        animator.Play(STATE_IDLE);
    }
}
