/*
 * Represents one in-game character: it places the character from data keyed by its id, tracks its
 * affection level and experience, and picks what it says when the player touches it, gives it a
 * present or asks for favor. Collision chooses a set of lines from quest state or affection level
 * and hands it to Dialogue, which opens the dialogue UI and may drop a gift item. The present and
 * favor paths change experience through LikeIncExp and LikeDecExp. Each path shown records
 * dialogue ids in ShowedDialogueDictionary under the current level, which GetDialogue turns into a
 * text log and SaveData carries between sessions. Init must run before the other methods, because
 * they look up game data by Id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

//Npc Action Data
public class Npc : MonoBehaviour
{
    /// <summary>
    /// Persisted state for one NPC; the dictionary maps an affection level to the dialogue ids
    /// shown at that level.
    /// </summary>
    [System.Serializable]
    public class SaveData
    {
        public int likeLevel;
        public int likeExp;
        public Dictionary<int, List<string>> showedDialogueDictionary;
    }

    private SpriteRenderer spriteRenderer;
    private CapsuleCollider2D capsuleCollider2D;
    private Animator animator;
    public GameObject toolTip;
    public GameObject interactionIcon;
    public string punchSoundFileName;

    /// <summary>
    /// The saved object holds the same dictionary instance as the NPC, so lines recorded afterwards
    /// also appear in it.
    /// </summary>
    public SaveData ToSaveData()
    {
        return new SaveData
        {
            likeExp = LikeExp,
            likeLevel = LikeLevel,
            showedDialogueDictionary = ShowedDialogueDictionary
        };
    }

    /// <summary>
    /// Throws KeyNotFoundException if the map has no entry for this NPC's Id, so Id must be set
    /// through Init first.
    /// </summary>
    public void LoadSaveData(Dictionary<string, SaveData> npcSaveDataDictionary)
    {
        SaveData saveData = npcSaveDataDictionary[Id];
        LikeExp = saveData.likeExp;
        LikeLevel = saveData.likeLevel;
        ShowedDialogueDictionary = saveData.showedDialogueDictionary;
    }

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        capsuleCollider2D = GetComponent<CapsuleCollider2D>();
        animator = GetComponent<Animator>();

    }

    /// <summary>
    /// Sets the id used by every other lookup, names the transform after it and moves the NPC to
    /// the coordinates stored for it in GameData.
    /// </summary>
    public void Init(string id)
    {
        Id = id;
        transform.name = id;
        transform.position = new Vector2(GameData.instance.NpcDic[Id].x, GameData.instance.NpcDic[Id].y);
    }

    /// <summary>
    /// The animator controller is chosen before activation, and the collider resize only starts
    /// when active, since a coroutine cannot be started on an inactive object.
    /// </summary>
    public void UpdateNpc(bool active)
    {
        SetNpcAnimator();
        gameObject.SetActive(active);
        if (active)
        {
            StartCoroutine("UpdateBoxColliderSize");
        }
    }
    //Npc Image Update
    public void SetNpcAnimator()
    {
        animator.runtimeAnimatorController = GameData.instance.RuntimeAnimatorControllerDic[GetCharactorAnimation()];
    }
    //Npc ToolTip y output
    public IEnumerator UpdateBoxColliderSize()
    {
        // Waits for the end of the frame so the sprite reflects the controller set just before.
        // The collider then matches the sprite's bounds and the tooltip sits at two thirds of its
        // height; for example, a sprite 3 units tall puts it at y 2. Without a sprite, the
        // collider is turned off so it takes no collisions.
        yield return new WaitForEndOfFrame();

        if (spriteRenderer.sprite != null)
        {
            capsuleCollider2D.enabled = true;
            capsuleCollider2D.size = spriteRenderer.sprite.bounds.size;
            toolTip.transform.localPosition = new Vector2(toolTip.transform.localPosition.x, spriteRenderer.sprite.bounds.size.y / 1.5f);
        }
        else
        {
            capsuleCollider2D.enabled = false;
        }
    }

    //Npc Case logic
    public void Collision()
    {
        // Starts as a free-choice conversation; branches that force a fixed script clear it before
        // Dialogue reads it.
        IsSelectDialogue = true;
        string[] dialogueList;
        string questId = null;
        // Once no conversations remain, time is restarted and nothing is shown.
        if (DialogueMaxCount <= 0)
        {
            WorldManager.instance.StartTime();
            WorldManager.instance.Player.StartTime();
            return;
        }
        WorldManager.instance.StopTime();
        WorldManager.instance.player.StopTime();
        NpcItem npcItem = GameData.instance.NpcDic[Id];
        SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[npcItem.dialogueSoundFileName]);
        // First branch: the player has a quest that asks them to talk to this NPC. The lines come
        // from that quest's entry for this Id and are recorded under the quest giver's current
        // level, not under this NPC's.
        if (WorldManager.instance.Player.IsInDialogueQuest(Id, out questId))
        {
            QuestItem questItem = GameData.instance.QuestDic[questId];
            dialogueList = questItem.questDialogueDictionary[Id].dialogueList;
            IsSelectDialogue = false;
            Npc npc = NpcManager.instance.NpcPool[questItem.npcId];
            List<string> list = npc.ShowedDialogueDictionary[npc.LikeLevel];
            for (int i = 0; i < dialogueList.Length; i++)
            {
                if (!list.Contains(dialogueList[i]))
                {
                    list.Add(dialogueList[i]);
                }
            }

        }
        else if (npcItem.questDictionary.ContainsKey(LikeLevel))
        {
            // Second branch: a quest is tied to this level. A completed quest gives a random line
            // set for the level, an active one checks completion, and otherwise the quest is
            // accepted and its special item, if any, is spawned.
            string questNpcId = npcItem.questDictionary[LikeLevel].questId;
            if (WorldManager.instance.Player.IsInQuestCompleteList(questNpcId))
            {
                dialogueList = npcItem.npcDialogueDictionary[LikeLevel].npcDialogueList[Random.Range(0, npcItem.npcDialogueDictionary[LikeLevel].npcDialogueList.Length)].dialogueIdList;
                CheckLikeMaxLevel();
            }
            else if (WorldManager.instance.Player.IsInQuestList(questNpcId))
            {
                if (QuestComplete(questNpcId))
                {
                    dialogueList = GameData.instance.QuestDic[questNpcId].completeDialogueList;
                    WorldManager.instance.Player.QuestClear(questNpcId);
                    IsSelectDialogue = false;
                }
                else
                {
                    dialogueList = GameData.instance.QuestDic[questNpcId].incompleteDialogueList;
                    IsSelectDialogue = false;
                    // An unfinished quest adds one to offset the decrement in Dialogue, so asking
                    // about it does not use up a conversation.
                    DialogueMaxCount += 1;
                }
            }
            else
            {
                dialogueList = GameData.instance.QuestDic[questNpcId].acceptDialogueList;
                WorldManager.instance.Player.AddQuestList(questNpcId);
                IsSelectDialogue = false;
                if (!GameData.instance.QuestDic[questNpcId].specialItemId.Equals(""))
                {
                    WorldManager.instance.AppearSpecialItem(GameData.instance.QuestDic[questNpcId].specialItemId);
                }
            }

            // Records the chosen lines as seen at the current level, skipping ids already listed.
            List<string> list = ShowedDialogueDictionary[LikeLevel];
            for (int i = 0; i < dialogueList.Length; i++)
            {
                if (!list.Contains(dialogueList[i]))
                {
                    list.Add(dialogueList[i]);
                }
            }
        }
        else
        {
            // Third branch: no quest at this level. At the ending level the last conversation in
            // the level's list plays as a fixed script; other levels pick one at random.
            // Random.Range with int bounds excludes the upper bound, so any index from 0 to
            // Length-1 can come out.
            CheckLikeMaxLevel();
            if (LikeLevel == GameData.instance.GetSystem().npcEndingLikeLevel)
            {
                dialogueList = npcItem.npcDialogueDictionary[LikeLevel].npcDialogueList[npcItem.npcDialogueDictionary[LikeLevel].npcDialogueList.Length - 1].dialogueIdList;
                IsSelectDialogue = false;
            }
            else
            {
                dialogueList = npcItem.npcDialogueDictionary[LikeLevel].npcDialogueList[Random.Range(0, npcItem.npcDialogueDictionary[LikeLevel].npcDialogueList.Length)].dialogueIdList;
            }
            List<string> list = ShowedDialogueDictionary[LikeLevel];
            for (int i = 0; i < dialogueList.Length; i++)
            {
                if (!list.Contains(dialogueList[i]))
                {
                    list.Add(dialogueList[i]);
                }
            }
        }
        Dialogue(IsSelectDialogue, dialogueList);
    }
    //Npc Like Level Complete Logic
    public void CheckLikeMaxLevel()
    {
        // Fires only at the maximum affection level while NpcManager reports no NPC at the ending
        // level yet. The popup text replaces npcVariableName in the localized template with this
        // NPC's localized name, and confirming moves this NPC to the ending level.
        if (LikeLevel == GameData.instance.GetSystem().npcLikeMaxLevel && !NpcManager.instance.HasEndingLikeLevel())
        {
            CanvasManager.instance.popUpUI.gameObject.SetActive(true);
            IsSelectDialogue = false;
            CanvasManager.instance.popUpUI.Init(
                string.Format(LocalizationManager.instance.GetLocalizedValue("POP_UP_MAX_LIKE_LEVEL").Replace(NpcManager.instance.npcVariableName
                , LocalizationManager.instance.GetLocalizedValue(Id)))
                , LocalizationManager.instance.GetLocalizedValue("POP_UP_OK"), () => { }, () => { LikeLevel = GameData.instance.GetSystem().npcEndingLikeLevel; });
        }
    }

    //Npc Dialogue
    public void Dialogue(bool isSelectDialogue, string[] dialogueList)
    {
        // Each conversation costs one. At zero remaining, the tooltip and interaction icon are
        // hidden, which matches the early return in Collision.
        DialogueMaxCount -= 1;

        if (DialogueMaxCount < 1)
        {
            toolTip.SetActive(false);
            interactionIcon.SetActive(false);
        }

        NpcManager.instance.DialogueNpcAdd(Id);
        CanvasManager.instance.dialogueUI.gameObject.SetActive(true);
        CanvasManager.instance.dialogueUI.SetDialogue(dialogueList, Id, LikeLevel, isSelectDialogue);

        // Re-picks the animator controller because the level may have changed during Collision.
        SetNpcAnimator();

        NpcLikeGiveItem npcLikeItem = GameData.instance.NpcDic[Id].npcLikeGiveItem;

        // A gift item spawns at its configured spot on each conversation while SupplyCount is
        // positive and an item id is set; for example, SupplyCount 2 yields items on the first two
        // conversations only.
        if (!npcLikeItem.itemId.Equals("") && SupplyCount > 0)
        {
            SupplyCount -= 1;
            WorldManager.instance.AppearItem(npcLikeItem.itemId, new Vector2(npcLikeItem.x, npcLikeItem.y));
        }
    }
    //Npc FavorDialogue
    public void FavorDialogue()
    {
        // Shows the favor lines for the current level and records them as seen. NPCs flagged
        // isLikeDialogue gain npcIncLikeExp. Others lose badPresentLikeExp, play the punch sound
        // and effects, take 10 life from the player and restart time.
        CanvasManager.instance.dialogueFavorUI.gameObject.SetActive(true);
        string[] dialogueList = GameData.instance.NpcDic[Id].npcFavorDialogueDictionary[LikeLevel].dialogueIdList;
        List<string> list = ShowedDialogueDictionary[LikeLevel];
        for (int i = 0; i < dialogueList.Length; i++)
        {
            if (!list.Contains(dialogueList[i]))
            {
                list.Add(dialogueList[i]);
            }
        }
        if (GameData.instance.NpcDic[Id].isLikeDialogue)
        {
            LikeIncExp(GameData.instance.GetSystem().npcIncLikeExp);
            CanvasManager.instance.dialogueFavorUI.SetDialogue(dialogueList, this);
        }
        else
        {
            LikeDecExp(GameData.instance.GetSystem().badPresentLikeExp);
            CanvasManager.instance.dialogueFavorUI.SetDialogue(dialogueList, this);
            SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[punchSoundFileName]);
            CanvasManager.instance.dialogueEffectUI.PlayFistUpAni();
            CanvasManager.instance.dialogueBackgroundUI.PlayPortraitShakeAni();
            CanvasManager.instance.underAttackUI.PlayUnderAttackAni();
            StartCoroutine(FavorFistIdle());
            WorldManager.instance.Player.DecLife(10f);
            WorldManager.instance.StartTime();
            WorldManager.instance.Player.StartTime();
        }
        SetNpcAnimator();
    }
    //SetNpcPresent
    public void PresentDialogue()
    {
        string[] dialogueList = null;
        // With no held item, a fixed line is shown, and its end callback reopens the selection and
        // dialogue UIs instead of closing the present window.
        if (WorldManager.instance.Player.GetItemId() == null)
        {
            dialogueList = new string[] { GameData.instance.DialogueDic["PLAYER_NON_ITEM"].id };
            CanvasManager.instance.dialoguePresentUI.gameObject.SetActive(true);
            CanvasManager.instance.dialoguePresentUI.SetDialogue(dialogueList, Id, LikeLevel, () => { CanvasManager.instance.dialogueSelectUI.gameObject.SetActive(true); CanvasManager.instance.dialogueSelectUI.SetSelectDialogue(Id, LikeLevel); CanvasManager.instance.dialogueUI.gameObject.SetActive(true); });
        }
        else
        {
            // The held item must have an entry in this NPC's likeItemDictionary. Its type decides
            // the lines, the experience change and the effect played.
            string presentLikeType = GameData.instance.NpcDic[Id].likeItemDictionary[WorldManager.instance.Player.GetItemId()].presentLikeType;
            CanvasManager.instance.dialoguePresentUI.gameObject.SetActive(true);
            switch (presentLikeType)
            {
                // GOOD and NORMAL differ only in their lines and in the amount of experience
                // gained.
                case "GOOD":
                    dialogueList = GameData.instance.NpcDic[Id].npcPresentDialogueDictionary[LikeLevel].npcPresentDialogue.goodDialogueIds;
                    LikeIncExp(GameData.instance.GetSystem().goodPresentLikeExp);
                    CanvasManager.instance.dialoguePresentUI.SetDialogue(dialogueList, Id, LikeLevel, PresentDialogueEndAction);
                    CanvasManager.instance.dialogueEffectUI.PlayHeartUpAni();
                    StartCoroutine(HeartIdle());
                    WorldManager.instance.StartTime();
                    WorldManager.instance.Player.StartTime();
                    SetNpcAnimator();
                    break;
                case "NORMAL":
                    dialogueList = GameData.instance.NpcDic[Id].npcPresentDialogueDictionary[LikeLevel].npcPresentDialogue.normalDialogueIds;
                    LikeIncExp(GameData.instance.GetSystem().normalPresentLikeExp);
                    CanvasManager.instance.dialoguePresentUI.SetDialogue(dialogueList, Id, LikeLevel, PresentDialogueEndAction);
                    CanvasManager.instance.dialogueEffectUI.PlayHeartUpAni();
                    StartCoroutine(HeartIdle());
                    WorldManager.instance.StartTime();
                    WorldManager.instance.Player.StartTime();
                    SetNpcAnimator();
                    break;
                case "BAD":
                    dialogueList = GameData.instance.NpcDic[Id].npcPresentDialogueDictionary[LikeLevel].npcPresentDialogue.badDialogueIds;
                    LikeDecExp(GameData.instance.GetSystem().badPresentLikeExp);
                    CanvasManager.instance.dialoguePresentUI.SetDialogue(dialogueList, Id, LikeLevel, PresentDialogueEndAction);
                    CanvasManager.instance.dialogueEffectUI.PlayBadUpAni();
                    StartCoroutine(BadIdle());
                    WorldManager.instance.StartTime();
                    WorldManager.instance.Player.StartTime();
                    SetNpcAnimator();
                    break;
                // FIST uses the BAD lines and loss but adds the punch effects and subtracts
                // fistDecLife from the player's life. Unlike the other cases, it does not refresh
                // the animator.
                case "FIST":
                    dialogueList = GameData.instance.NpcDic[Id].npcPresentDialogueDictionary[LikeLevel].npcPresentDialogue.badDialogueIds;
                    LikeDecExp(GameData.instance.GetSystem().badPresentLikeExp);
                    CanvasManager.instance.dialoguePresentUI.SetDialogue(dialogueList, Id, LikeLevel, PresentDialogueEndAction);
                    SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[punchSoundFileName]);
                    CanvasManager.instance.dialogueEffectUI.PlayFistUpAni();
                    CanvasManager.instance.dialogueBackgroundUI.PlayPortraitShakeAni();
                    CanvasManager.instance.underAttackUI.PlayUnderAttackAni();
                    StartCoroutine(PresentFistIdle());
                    WorldManager.instance.Player.DecLife(GameData.instance.GetSystem().fistDecLife);
                    WorldManager.instance.StartTime();
                    WorldManager.instance.Player.StartTime();
                    break;
                // NONE loses experience only for NPCs without isLikeDialogue. Its end callback
                // closes the windows without clearing the held item, unlike
                // PresentDialogueEndAction.
                case "NONE":
                    dialogueList = GameData.instance.NpcDic[Id].npcPresentDialogueDictionary[LikeLevel].npcPresentDialogue.nonDialogueIds;
                    if (!GameData.instance.NpcDic[Id].isLikeDialogue)
                    {
                        LikeDecExp(GameData.instance.GetSystem().badPresentLikeExp);
                    }
                    CanvasManager.instance.dialoguePresentUI.SetDialogue(dialogueList, Id, LikeLevel, () => { CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(false); CanvasManager.instance.dialoguePresentUI.gameObject.SetActive(false); });
                    WorldManager.instance.StartTime();
                    WorldManager.instance.Player.StartTime();
                    SetNpcAnimator();
                    break;
                default:
                    break;
            }
            // Records the present lines as seen at the level reached after the experience change.
            List<string> list = ShowedDialogueDictionary[LikeLevel];
            for (int i = 0; i < dialogueList.Length; i++)
            {
                if (!list.Contains(dialogueList[i]))
                {
                    list.Add(dialogueList[i]);
                }
            }
        }
    }
    /// <summary>
    /// Realtime waits keep the 1.2 s effect timers unaffected by Time.timeScale.
    /// </summary>
    IEnumerator HeartIdle()
    {
        yield return new WaitForSecondsRealtime(1.2f);
        CanvasManager.instance.dialogueEffectUI.heartImage.gameObject.SetActive(false);
        CanvasManager.instance.dialogueEffectUI.gameObject.SetActive(false);
    }
    IEnumerator BadIdle()
    {
        yield return new WaitForSecondsRealtime(1.2f);
        CanvasManager.instance.dialogueEffectUI.badImage.gameObject.SetActive(false);
        CanvasManager.instance.dialogueEffectUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// After the punch effect, returns the portrait, present window and under-attack overlay to
    /// idle and hides the effect layer.
    /// </summary>
    IEnumerator PresentFistIdle()
    {
        yield return new WaitForSecondsRealtime(1.2f);
        CanvasManager.instance.dialogueBackgroundUI.PlayPortraitIdleAni();
        CanvasManager.instance.dialoguePresentUI.PlayWindowIdleAni();
        CanvasManager.instance.underAttackUI.PlayUnderAttackIdleAni();
        CanvasManager.instance.dialogueEffectUI.fistImage.gameObject.SetActive(false);
        CanvasManager.instance.dialogueEffectUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same reset as after a present punch, but for the favor window.
    /// </summary>
    IEnumerator FavorFistIdle()
    {
        yield return new WaitForSecondsRealtime(1.2f);
        CanvasManager.instance.dialogueBackgroundUI.PlayPortraitIdleAni();
        CanvasManager.instance.dialogueFavorUI.PlayWindowIdleAni();
        CanvasManager.instance.underAttackUI.PlayUnderAttackIdleAni();
        CanvasManager.instance.dialogueEffectUI.fistImage.gameObject.SetActive(false);
        CanvasManager.instance.dialogueEffectUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs when a present conversation ends: the item is consumed by clearing the player's held
    /// id, and the windows close.
    /// </summary>
    void PresentDialogueEndAction()
    {
        WorldManager.instance.Player.SetItemId(null);
        CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(false);
        CanvasManager.instance.dialoguePresentUI.gameObject.SetActive(false);
    }
    /// <summary>
    /// Spawns the reward at the quest's coordinates unless its reward id is empty.
    /// </summary>
    void QuestReword(string questId)
    {
        if (!GameData.instance.QuestDic[questId].rewordItemId.Equals(""))
        {
            WorldManager.instance.AppearItem(GameData.instance.QuestDic[questId].rewordItemId, new Vector2(GameData.instance.QuestDic[questId].x, GameData.instance.QuestDic[questId].y));
        }
    }
    /// <summary>
    /// Checks in order: whether the held item matches the quest's received or special item, which
    /// also clears the held item; the affection condition from NpcManager, requiring all or any
    /// listed NPCs according to isLikeLevelAll; and the player's OtherNpcDialogue check. The first
    /// check that passes grants the reward, clears the quest and returns true.
    /// </summary>
    bool QuestComplete(string questId)
    {
        bool check = false;
        if (GameData.instance.QuestDic[questId].recivedItemId.Equals(WorldManager.instance.Player.GetItemId()) || GameData.instance.QuestDic[questId].specialItemId.Equals(WorldManager.instance.Player.GetItemId()))
        {
            QuestReword(questId);
            WorldManager.instance.Player.QuestClear(questId);
            check = true;
            WorldManager.instance.Player.SetItemId(null);
        }
        else
        {
            check = false;
            if (GameData.instance.QuestDic[questId].isLikeLevelAll)
            {
                if (NpcManager.instance.NpcLikeLevelAndCheck(questId))
                {
                    QuestReword(questId);
                    WorldManager.instance.Player.QuestClear(questId);
                    check = true;
                    return check;
                }
                else
                {
                    check = false;
                }
            }
            else
            {
                if (NpcManager.instance.NpcLikeLevelOrCheck(questId))
                {
                    QuestReword(questId);
                    WorldManager.instance.Player.QuestClear(questId);
                    check = true;
                    return check;
                }
                else
                {
                    check = false;
                }
            }
            if (WorldManager.instance.Player.OtherNpcDialogue(questId))
            {
                QuestReword(questId);
                WorldManager.instance.Player.QuestClear(questId);
                check = true;
                return check;
            }
            else
            {
                check = false;
            }
        }
        return check;
    }
    /// <summary>
    /// Adds the experience, turns whole multiples of npcLikeMaxExp into levels and keeps the
    /// remainder, then caps at npcLikeMaxLevel with zero experience. Example with max exp 100:
    /// level 2 with exp 80 plus 50 gives 130, so level 3 and exp 30. With a gain of 150 instead,
    /// level 4 would be capped to a max level of 3 with exp 0.
    /// </summary>
    public void LikeIncExp(int argExp)
    {
        int likeMaxLevel = GameData.instance.GetSystem().npcLikeMaxLevel;
        int likeMaxExp = GameData.instance.GetSystem().npcLikeMaxExp;
        int retLevel = LikeLevel;
        int retExp = LikeExp;
        int plusExp = retExp + argExp;
        int quo = plusExp / likeMaxExp;
        int rest = plusExp % likeMaxExp;
        retLevel += quo;
        retExp = rest;
        if (retLevel >= likeMaxLevel)
        {
            retLevel = likeMaxLevel;
            retExp = 0;
        }

        LikeLevel = retLevel;
        LikeExp = retExp;
    }

    /// <summary>
    /// Level is left unchanged, so a loss only lowers experience, stopping at zero.
    /// </summary>
    public void LikeDecExp(int argExp)
    {
        int likeMinLevel = GameData.instance.GetSystem().npcLikeMinLevel;
        int likeMaxExp = GameData.instance.GetSystem().npcLikeMaxExp;
        int retLevel = LikeLevel;
        int retExp = LikeExp;
        int plusExp = Mathf.Abs(argExp);
        // The loss is the argument's absolute value, so 10 exp and -5 or 5 both give 5.
        if (retExp < plusExp)
        {
            retExp = 0;
        }
        else
        {
            retExp -= Mathf.Abs(argExp);
        }
        LikeLevel = retLevel;
        LikeExp = retExp;

    }

    /// <summary>
    /// Picks the sprite for the first key, in the dictionary's enumeration order, that is at least
    /// LikeLevel; for example, keys 1, 3, 5 and level 2 select key 3. When no key qualifies, it
    /// takes the entry at index Count-1 of npcPortraitArrays.
    /// </summary>
    public string GetPortraitSpriteId()
    {
        string targetFileName = "";
        foreach (int key in GameData.instance.NpcDic[Id].npcPortraitDictionary.Keys)
        {
            if (LikeLevel <= key)
            {
                targetFileName = GameData.instance.NpcDic[Id].npcPortraitDictionary[key].spriteFileName; break;
            }
        }
        if (targetFileName.Equals(""))
        {
            targetFileName = GameData.instance.NpcDic[Id].npcPortraitArrays[GameData.instance.NpcDic[Id].npcPortraitDictionary.Count - 1].spriteFileName;
        }
        return targetFileName;
    }

    /// <summary>
    /// Same selection rule as the portrait, here for the animator controller file name used by
    /// SetNpcAnimator.
    /// </summary>
    public string GetCharactorAnimation()
    {
        string targetAnimationFileName = "";
        foreach (int key in GameData.instance.NpcDic[Id].runtimeAnimatorfileNameDictionary.Keys)
        {
            if (LikeLevel <= key)
            {
                targetAnimationFileName = GameData.instance.NpcDic[Id].runtimeAnimatorfileNameDictionary[key].runtimeAnimatorFileName;
                break;
            }
        }
        if (targetAnimationFileName.Equals(""))
        {
            targetAnimationFileName = GameData.instance.NpcDic[Id].runtimeAnimatorfileNameArrays[GameData.instance.NpcDic[Id].runtimeAnimatorfileNameDictionary.Count - 1].runtimeAnimatorFileName;
        }
        return targetAnimationFileName;

    }

    /// <summary>
    /// Builds a log of every recorded dialogue id, one "speaker : content" line each, with both
    /// parts localized. Each id must exist in DialogueDic.
    /// </summary>
    public string GetDialogue()
    {
        NpcItem npcItem = GameData.instance.NpcDic[Id];

        string retValue = "";
        foreach (List<string> showedDialogueSOList in ShowedDialogueDictionary.Values)
        {
            for (int i = 0; i < showedDialogueSOList.Count; i++)
            {
                DialogueItem dialogueSO = GameData.instance.DialogueDic[showedDialogueSOList[i]];
                string content = string.Format("{0} : {1}", LocalizationManager.instance.GetLocalizedValue(dialogueSO.speakerLocalizationId), LocalizationManager.instance.GetLocalizedValue(dialogueSO.contentLocalizationId));
                retValue = string.Format("{0}{1}\n", retValue, content);
            }
        }
        return retValue;
    }


    /// <summary>
    /// Key into GameData.instance.NpcDic, set by Init.
    /// </summary>
    public string Id { get; set; }
    public int LikeLevel { get; set; }
    public int LikeExp { get; set; }
    /// <summary>
    /// Conversations left before Collision stops opening dialogue.
    /// </summary>
    public int DialogueMaxCount { get; set; }
    public bool IsSelectDialogue { get; set; }
    /// <summary>
    /// Must hold a list for every level reached, since recording indexes it by LikeLevel without a
    /// check.
    /// </summary>
    public Dictionary<int, List<string>> ShowedDialogueDictionary { get; set; }
    /// <summary>
    /// Number of gift items Dialogue can still spawn.
    /// </summary>
    public int SupplyCount { get; set; }
}
