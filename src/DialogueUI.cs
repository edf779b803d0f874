/*
 * Plays an ordinary NPC conversation line by line with a typing effect, then decides what follows.
 * SetDialogue loads a list of dialogue ids and shows the first one. Each press of the next button
 * moves the shared count forward. Once the list runs out, a selection conversation keeps the last
 * line on screen and opens the choice menu. Any other conversation restarts world and player time
 * and closes the dialogue. The skip button and the AppendContents coroutine share the contents
 * field and the same button states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogueUI : MonoBehaviour
{
    public float typingInterval = 0.1f;

    public Text dialogueText;
    public Text speakerText;
    public Image dialogueWindowImage;
    public Image nextImage;
    public Button nextButton;
    public Button skipButoon;

    private string[] dialogueList;
    private int count = 0;
    private string contents;
    private string npcId;
    private int npcLikeLevel;
    /// <summary>
    /// When true, the end of the list opens DialogueSelectUI instead of closing the conversation.
    /// </summary>
    private bool isSelectDialogue;

    private DialogueItem dialogueItem;

    void Awake()
    {
        nextButton.onClick.AddListener(NextButtonEvent);
        skipButoon.onClick.AddListener(SkipButtonEvent);
    }
    public void SetDialogue(string[] dialogueList, string npcId, int likeLevel, bool isSelectDialogue)
    {
        // Set to -1 so the NextButtonEvent call below steps to index 0, letting the first line use
        // the same path as every later one.
        count = -1;
        this.npcId = npcId;
        this.npcLikeLevel = likeLevel;
        this.dialogueList = dialogueList;
        this.isSelectDialogue = isSelectDialogue;

        NextButtonEvent();
    }

    /// <summary>
    /// With 2 ids, the first two calls show entries 0 and 1. The third call has count 2, which
    /// fails the Length check and falls into the selection or closing branch.
    /// </summary>
    public void NextButtonEvent()
    {
        SoundManager.instance.PlayButton();
        skipButoon.gameObject.SetActive(true);
        nextButton.gameObject.SetActive(false);
        nextImage.gameObject.SetActive(false);

        // Cleared because AppendContents appends to the existing text rather than replacing it.
        dialogueText.text = "";

        //대화중
        count++;
        if (dialogueList.Length > count)
        {
            dialogueItem = GameData.instance.DialogueDic[dialogueList[count]];
            speakerText.text = LocalizationManager.instance.GetLocalizedValue(dialogueItem.speakerLocalizationId);
            contents = LocalizationManager.instance.GetLocalizedValue(dialogueItem.contentLocalizationId);
            CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(true);
            CanvasManager.instance.dialogueBackgroundUI.SetPortrait(dialogueItem.speakerLocalizationId, npcLikeLevel);

            // Started by name so that SkipButtonEvent's StopCoroutine("AppendContents") can stop
            // it.
            StartCoroutine("AppendContents");

        }// 선택중, 대화완료 -> 선택지
        else if(isSelectDialogue)
        {
            // dialogueItem still holds the last entry shown, so its full text stays on screen
            // behind the choice menu rather than the cleared text.
            dialogueText.text = LocalizationManager.instance.GetLocalizedValue(dialogueItem.contentLocalizationId);
            skipButoon.gameObject.SetActive(false);
            CanvasManager.instance.dialogueSelectUI.gameObject.SetActive(true);
            CanvasManager.instance.dialogueSelectUI.SetSelectDialogue(npcId, npcLikeLevel);
        }
        else//랜덤
        {
            // Time is restarted on both the world and the player, matching the leave path in
            // DialogueSelectUI.
            WorldManager.instance.StartTime();
            WorldManager.instance.Player.StartTime();
            this.gameObject.SetActive(false);
            CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(false);
            CanvasManager.instance.dialogueUI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the typing early by stopping the coroutine and writing the whole line, leaving the
    /// buttons as the coroutine would at its end.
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
        // Adds one character of contents per step and waits typingInterval in real time, so it
        // still runs while the game's timeScale is changed.
        for(var i = 0; i < contents.Length; i++)
        {
            dialogueText.text = string.Format("{0}{1}", dialogueText.text, contents[i]);
            yield return new WaitForSecondsRealtime(typingInterval);
        }

        skipButoon.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(true);
        nextImage.gameObject.SetActive(true);
    }


}
