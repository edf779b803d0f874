/*
 * Shows the three choices offered after an NPC conversation and sends the player on from there.
 * SetSelectDialogue records which NPC is involved and shows the choices with that NPC's portrait.
 * Leave ends the conversation and restarts world and player time. Like and Present close this menu
 * and ask the NPC object, looked up by the stored id, to start its favor or gift dialogue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogueSelectUI : MonoBehaviour
{
    public Image dialogueWindowImage;
    public Text LeaveText;
    public Text LikeText;
    public Text PresentText;
    public Button LeaveButton;
    public Button LikeButton;
    public Button PresentButton;

    /// <summary>
    /// Key into NpcManager's NpcPool, so SetSelectDialogue must run before Like or Present is
    /// pressed.
    /// </summary>
    private string npcId;
    private int npcLikeLevel;

    void Awake()
    {
        LeaveButton.onClick.AddListener(LeaveButtonEvent);
        LikeButton.onClick.AddListener(LikeButtonEvent);
        PresentButton.onClick.AddListener(PresentButtonEvent);
    }

    public void SetSelectDialogue(string npcId, int likeLevel)
    {
        this.npcId = npcId;
        this.npcLikeLevel = likeLevel;

        LeaveButton.gameObject.SetActive(true);
        LikeButton.gameObject.SetActive(true);
        PresentButton.gameObject.SetActive(true);
        CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(true);
        CanvasManager.instance.dialogueBackgroundUI.SetPortrait(npcId, likeLevel);
    }

    
    /// <summary>
    /// Resumes world and player time and hides every dialogue panel, including the background
    /// portrait, which the other two choices keep showing.
    /// </summary>
    public void LeaveButtonEvent()
    {
        SoundManager.instance.PlayButton();
        WorldManager.instance.StartTime();
        WorldManager.instance.Player.StartTime();
        CanvasManager.instance.dialoguePresentUI.gameObject.SetActive(false);
        CanvasManager.instance.dialogueFavorUI.gameObject.SetActive(false);

        //Dialogue
        CanvasManager.instance.dialogueUI.gameObject.SetActive(false);
        CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
    public void LikeButtonEvent()
    {
        SoundManager.instance.PlayButton();
        // Hides the gift panel and the dialogue UI, but leaves the background and portrait up for
        // the favor dialogue that follows.
        CanvasManager.instance.dialoguePresentUI.gameObject.SetActive(false);

        //Dialogue
        CanvasManager.instance.dialogueUI.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

        NpcManager.instance.NpcPool[npcId].FavorDialogue();
    }
    public void PresentButtonEvent()
    {
        SoundManager.instance.PlayButton();
        // Hides the favor panel and the dialogue UI so that only the gift dialogue started below
        // remains with the background.
        CanvasManager.instance.dialogueFavorUI.gameObject.SetActive(false);

        //Dialogue
        CanvasManager.instance.dialogueUI.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

        NpcManager.instance.NpcPool[npcId].PresentDialogue();
    }

}
