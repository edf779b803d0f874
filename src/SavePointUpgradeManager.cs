/*
 * Runs a save point upgrade through an ordered list of levels, taken from the system data's
 * savePointUpgradeList. Talking to the upgrade NPC opens a dialogue that asks for the remaining
 * materials, and a callback takes the item the player holds and lowers that material's count by
 * one. When no count is left above zero, the next level's materials are loaded and isLevelUp is
 * set. The level itself is raised only when UpdateLevel is called, after which UpdateToast and
 * UpdateSavePoint show the new level. The level, remaining materials and the two dialogue flags
 * are saved through SecurityPlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SavePointUpgradeManager : MonoBehaviour
{
    #region Field
    public static SavePointUpgradeManager instance = null;

    public SavePoint savePoint;
    public GameObject savePointUpgradeNpc;

    public string npcSound;

    /// <summary>
    /// Index into savePointUpgradeList; the id stored at that index selects the SavePointUpgradeDic
    /// entry for the current level.
    /// </summary>
    private int upgradeLevel;
    /// <summary>
    /// Set once every material has been handed over and consumed by UpdateLevel. It is not part of
    /// SaveData, and Init sets it to false.
    /// </summary>
    private bool isLevelUp;

    /// <summary>
    /// When false, UpdateToast shows the current level's toast once and then sets it back to true.
    /// </summary>
    private bool isShowToast;
    /// <summary>
    /// Chooses between the start dialogue on the first talk of a level and the incomplete dialogue
    /// on later talks.
    /// </summary>
    private bool isStartUpgrade;

    /// <summary>
    /// Remaining count for each material item id; each item handed over lowers its count by one.
    /// </summary>
    private Dictionary<string, int> upgradeItemDic;
    /// <summary>
    /// Placeholder in the SAVE_POINT_UPGRADE_UI_NEED text that is replaced with the last material's
    /// name and count.
    /// </summary>
    public string itemVariable = "%ITEM%";
    #endregion

    #region Unity Methods
    private void Awake()
    {
        // singleton
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        // Init runs before LoadSaveData, so isLevelUp is cleared whether or not a save exists.
        Init();
        LoadSaveData();
    }
    #endregion


    #region Public Methods

    public void Init()
    {
        isLevelUp = false;

        // npc 초기화
        SystemItem system = GameData.instance.GetSystem();
        // The upgrade NPC is placed at a fixed position from the system data.
        savePointUpgradeNpc.transform.position = new Vector2(system.savePointUpgradeNpcX, system.savePointUpgradeNpcY);
    }

    public void Save()
    {
        SaveData saveData = new SaveData();
        saveData.upgradeLevel = upgradeLevel;
        // The dictionary itself is stored, so the materials delivered so far carry over to the
        // next load.
        saveData.upgradeItemDic = upgradeItemDic;
        saveData.isShowToast = isShowToast;
        saveData.isStartUpgrade = isStartUpgrade;

        SecurityPlayerPrefs.SetObject(SecurityPlayerPrefs.Keys.OBJECT_SAVE_POINT_UPGRADE_DATA, saveData);
    }

    public void LoadSaveData()
    {
        SaveData saveData = (SaveData)SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_SAVE_POINT_UPGRADE_DATA);

        // Save Data가 없을 때
        if (saveData == null)
        {
            // 레벨 초기화
            upgradeLevel = 0;
            // item 초기화
            upgradeItemDic = new Dictionary<string, int>();
            // Starting as true means no toast shows for level 0; UpdateLevel sets it to false for
            // each later level.
            isShowToast = true;
            isStartUpgrade = false;

            // The materials needed for level 0 come from the entry at index 0 of the upgrade list.
            SavePointUpgradeItem savePointUpgradeItem = GameData.instance.SavePointUpgradeDic[GameData.instance.GetSystem().savePointUpgradeList[upgradeLevel]];
            for (int i = 0; i < savePointUpgradeItem.savePointUpgradeItemArrays.Length; i++)
            {
                SavePointUpgradeItemDictionaryItem savePointUpgradeItemDictionaryItem = savePointUpgradeItem.savePointUpgradeItemArrays[i];
                upgradeItemDic.Add(savePointUpgradeItemDictionaryItem.itemId, savePointUpgradeItemDictionaryItem.count);
            }
        }
        // Save Data가 있을 때
        else
        {
            upgradeLevel = saveData.upgradeLevel;
            upgradeItemDic = saveData.upgradeItemDic;
            isShowToast = saveData.isShowToast;
            isStartUpgrade = saveData.isStartUpgrade;
        }
    }

    /// <summary>
    /// The ability comes from the current level's entry, through the same list-then-dictionary
    /// lookup used throughout this class.
    /// </summary>
    public SavePointUpgradeAbility GetSavePointUpgradeAbility()
    {
        return GameData.instance.SavePointUpgradeDic[GameData.instance.GetSystem().savePointUpgradeList[upgradeLevel]].savePointUpgradeAbility;
    }


    /// <summary>
    /// Does nothing until the last material has been delivered. It then raises the level and resets
    /// both dialogue flags, so the toast shows and the next talk opens with the new level's start
    /// lines.
    /// </summary>
    public void UpdateLevel()
    {
        if (isLevelUp)
        {
            isLevelUp = false;
            isShowToast = false;
            isStartUpgrade = false;
            upgradeLevel++;
        }
    }

    /// <summary>
    /// The localized toast text is taken from the current level's entry, so calling this after
    /// UpdateLevel shows the new level's toast.
    /// </summary>
    public void UpdateToast()
    {
        if (!isShowToast)
        {
            isShowToast = true;
            CanvasManager.instance.toastPopUpUI.gameObject.SetActive(true);
            CanvasManager.instance.toastPopUpUI.Init(LocalizationManager.instance.GetLocalizedValue(GameData.instance.SavePointUpgradeDic[GameData.instance.GetSystem().savePointUpgradeList[upgradeLevel]].toastLocalizationId));
        }
    }

    /// <summary>
    /// Sets the save point's sprite and position from the current level's entry; after UpdateLevel
    /// this shows the upgraded save point.
    /// </summary>
    public void UpdateSavePoint()
    {
        SavePointUpgradeItem savePointUpgradeItem = GameData.instance.SavePointUpgradeDic[GameData.instance.GetSystem().savePointUpgradeList[upgradeLevel]];
        savePoint.SetSprite(GameData.instance.SpriteFileDic[savePointUpgradeItem.spriteFileName]);
        savePoint.transform.position = new Vector2(savePointUpgradeItem.x, savePointUpgradeItem.y);
    }


    /// <summary>
    /// There are three outcomes: a max-level message, a completion message while a level-up is
    /// pending, or a dialogue that lists the materials and accepts one held item.
    /// </summary>
    public void CollisionSavePointUpgardeNpc()
    {
        SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[npcSound]);

        // 최대 레벨
        if (upgradeLevel >= GameData.instance.GetSystem().savePointUpgradeList.Length - 1)
        {
            // The last index counts as max level. For example, with 4 list entries, level 3 only
            // gets the max-level message.
            CanvasManager.instance.savePointUpgradeUI.gameObject.SetActive(true);
            CanvasManager.instance.savePointUpgradeUI.Init(new string[] { LocalizationManager.instance.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_MAX_LEVEL") }, false,
                                                    () => { SavePointUpgradeExitAction(); },
                                                    () => { });

            return;
        }


        // Data for the current level, used both for the dialogue text and, in the callback, for
        // the completion lines.
        SavePointUpgradeItem savePointUpgradeItem = GameData.instance.SavePointUpgradeDic[GameData.instance.GetSystem().savePointUpgradeList[upgradeLevel]];

        // 레벨 업 이였으면
        if (isLevelUp)
        {
            // 레벨업
            List<string> levelUpDialogueList = new List<string>();
            foreach (string name in savePointUpgradeItem.completeLocalizaitonIds)
            {
                levelUpDialogueList.Add(LocalizationManager.instance.GetLocalizedValue(name));
            }

            // While a level-up is pending, only the completion message is shown, until UpdateLevel
            // raises the level.
            CanvasManager.instance.savePointUpgradeUI.gameObject.SetActive(true);
            CanvasManager.instance.savePointUpgradeUI.Init(new string[] { LocalizationManager.instance.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_COMPLETE") }, false,
                                                    () => { SavePointUpgradeExitAction(); },
                                                    () => { });
            return;
        }


        // 레벨 업 형식 : (effectName)이 업그레이드 재료 x나, y나, .... z나가 필요합니다. (isEnd true)
        // 레벨업을 위한 재료 문의 대사 + 마지막 end 출력
        string needItemDialogueHead = "";
        // index finds the last dictionary entry; completeItemCount counts the materials listed
        // before it, which decides whether the AND word is added.
        int index = -1;
        int completeItemCount = 0;
        foreach (string itemId in upgradeItemDic.Keys)
        {
            index++;

            // const내용 + (itemName) + (needCount) + 재료
            if (index < upgradeItemDic.Count - 1)
            {
                // 재료가 필요하지 않으면 스킵
                if (upgradeItemDic[itemId] < 1)
                {
                    continue;
                }

                // Only materials still needed are counted, so skipped materials do not trigger the
                // AND word.
                completeItemCount++;

                ItemItem item = GameData.instance.ItemDic[itemId];
                // Each material that is not last becomes a line with a leading space, its name,
                // the remaining count, the count word and a newline.
                needItemDialogueHead = $"{needItemDialogueHead} {LocalizationManager.instance.GetLocalizedValue(item.nameLocalizationId)} {upgradeItemDic[itemId]}{LocalizationManager.instance.GetLocalizedValue(savePointUpgradeItem.savePointUpgradeItemDic[itemId].countLocalizaitonId)}\n";
            }
            // 마지막
            else
            {
                // 재료가 필요하지 않으면 스킵
                if (upgradeItemDic[itemId] < 1)
                {
                    continue;
                }

                // 필요한 아이템이 두개 이상일 때 '와' 추가
                if (completeItemCount > 0)
                {
                    // For example, with A:2 and B:1 the text becomes " A 2unit\n AND" followed by
                    // the NEED text for B. If only B were needed, it would start directly with the
                    // NEED text.
                    needItemDialogueHead += $" {LocalizationManager.instance.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_AND")}";
                }

                ItemItem item = GameData.instance.ItemDic[itemId];
                // The last material goes inside the NEED text, replacing itemVariable, and also
                // ends with a newline.
                needItemDialogueHead = $"{needItemDialogueHead} {LocalizationManager.instance.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_NEED").Replace(itemVariable, $"{LocalizationManager.instance.GetLocalizedValue(item.nameLocalizationId)} {upgradeItemDic[itemId]}{LocalizationManager.instance.GetLocalizedValue(savePointUpgradeItem.savePointUpgradeItemDic[itemId].countLocalizaitonId)}")}\n";
            }
        }
        // Removes the trailing newline left by the last material line before the closing text is
        // appended.
        needItemDialogueHead = needItemDialogueHead.Substring(0, needItemDialogueHead.Length - 1);
        needItemDialogueHead = $"{needItemDialogueHead}{LocalizationManager.instance.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_LAST")}";


        // 시작 시 확인
        bool isComplete = true;
        List<string> dialogueList = new List<string>();
        // The first talk of a level shows the start lines and marks the level as started; later
        // talks show the incomplete lines. In both cases the material text is the last line.
        if (!isStartUpgrade)
        {
            isStartUpgrade = true;
            foreach (string localizationId in savePointUpgradeItem.startLocalizationIds)
            {
                dialogueList.Add(LocalizationManager.instance.GetLocalizedValue(localizationId));
            }
        }
        // 2회 이상 확인
        else
        {
            foreach (string localizationId in savePointUpgradeItem.incompleteLocalizaitonIds)
            {
                dialogueList.Add(LocalizationManager.instance.GetLocalizedValue(localizationId));
            }
        }
        dialogueList.Add(needItemDialogueHead);

        CanvasManager.instance.savePointUpgradeUI.gameObject.SetActive(true);
        // Here the UI gets true and a second callback that takes the item in the player's hand.
        CanvasManager.instance.savePointUpgradeUI.Init(dialogueList.ToArray(), true,
                                                () => { SavePointUpgradeExitAction(); },
                                                () =>
                                                {
                                                    // A null id means the player holds nothing.
                                                    string itemId = WorldManager.instance.player.GetItemId();
                                                    // 아이템을 들지 않으면
                                                    if (itemId == null)
                                                    {
                                                        NoItemAction();
                                                        return;
                                                    }

                                                    // 재료인지 아닌지 체크
                                                    if (upgradeItemDic.ContainsKey(itemId))
                                                    {
                                                        // 개수가 부족하면
                                                        if (upgradeItemDic[itemId] < 1)
                                                        {
                                                            // A material whose count is already zero is refused
                                                            // like any non-material.
                                                            NoItemAction();
                                                            return;
                                                        }

                                                        // 개수 1 감소
                                                        upgradeItemDic[itemId] -= 1;

                                                        // 아이템 제거
                                                        WorldManager.instance.player.SetItemId(null);

                                                        // 재료 개수 체크
                                                        foreach (int count in upgradeItemDic.Values)
                                                        {
                                                            // isComplete is a local captured by this callback;
                                                            // it becomes false as soon as any material still
                                                            // needs at least one item.
                                                            if (count >= 1)
                                                            {
                                                                isComplete = false;
                                                                break;
                                                            }
                                                        }

                                                        // 재료 모두 완료 시 레벨업
                                                        if (isComplete)
                                                        {
                                                            // 다음 세이브포인트 정보
                                                            SavePointUpgradeItem nextSavePointUpgradeItem = GameData.instance.SavePointUpgradeDic[GameData.instance.GetSystem().savePointUpgradeList[upgradeLevel + 1]];

                                                            // 다음 세이브포인트 필요 재료 저장
                                                            upgradeItemDic = new Dictionary<string, int>();
                                                            // The next level's materials replace the dictionary,
                                                            // but upgradeLevel is not raised here; that waits
                                                            // for UpdateLevel.
                                                            for (int i = 0; i < nextSavePointUpgradeItem.savePointUpgradeItemArrays.Length; i++)
                                                            {
                                                                SavePointUpgradeItemDictionaryItem savePointUpgradeItemDictionaryItem = nextSavePointUpgradeItem.savePointUpgradeItemArrays[i];
                                                                upgradeItemDic.Add(savePointUpgradeItemDictionaryItem.itemId, savePointUpgradeItemDictionaryItem.count);
                                                            }

                                                            // 레벨업 타임
                                                            isLevelUp = true;

                                                            // 레벨업
                                                            dialogueList = new List<string>();
                                                            foreach (string name in savePointUpgradeItem.completeLocalizaitonIds)
                                                            {
                                                                dialogueList.Add(LocalizationManager.instance.GetLocalizedValue(name));
                                                            }

                                                            // Re-inits the open UI with the completion lines;
                                                            // those lines come from the level that was just
                                                            // completed.
                                                            CanvasManager.instance.savePointUpgradeUI.Init(dialogueList.ToArray(), false,
                                                                                                    () => { SavePointUpgradeExitAction(); },
                                                                                                    () => { });
                                                        }
                                                        // 이니면 재료 요청 한번 더
                                                        else
                                                        {
                                                            // Not finished: the dialogue closes and time
                                                            // resumes, so the player can bring the next
                                                            // material.
                                                            SavePointUpgradeExitAction();
                                                        }

                                                        return;
                                                    }
                                                    // 재료가 아니면
                                                    else
                                                    {
                                                        // An item that is not a material is not taken from
                                                        // the player.
                                                        NoItemAction();
                                                        return;
                                                    }
                                                }
                                                );
    }

    /// <summary>
    /// Hides the upgrade UI and resumes both world and player time.
    /// </summary>
    private void SavePointUpgradeExitAction()
    {
        CanvasManager.instance.savePointUpgradeUI.gameObject.SetActive(false);

        WorldManager.instance.StartTime();
        WorldManager.instance.player.StartTime();
    }

    /// <summary>
    /// Shows the no-item message; the player keeps any held item, and closing it goes through the
    /// same exit action.
    /// </summary>
    private void NoItemAction()
    {
        CanvasManager.instance.savePointUpgradeUI.gameObject.SetActive(true);
        CanvasManager.instance.savePointUpgradeUI.Init(new string[] { LocalizationManager.instance.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_NO_ITEM") }, false,
                                                    () => { SavePointUpgradeExitAction(); },
                                                    () => { });
    }
    #endregion

    [Serializable]
    public class SaveData
    {
        /// <summary>
        /// Only these four values are stored; isLevelUp is not.
        /// </summary>
        public int upgradeLevel;
        public Dictionary<string, int> upgradeItemDic;
        public bool isShowToast;
        public bool isStartUpgrade;
    }
}
