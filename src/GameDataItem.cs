/*
 * Defines the row types read from the game's data files and turns their nested serialized arrays
 * into dictionaries for direct lookup. Each top-level row type implements IArrayToDictionary. Rows
 * without nested lists leave that method empty, while NpcItem, QuestItem, ItemSupplierItem and
 * SavePointUpgradeItem build one dictionary per array, keyed by like level, item id or npc id.
 * IGameItem gives each file wrapper a common way to reach its rows and run that conversion on all
 * of them. The dictionary fields are assigned only by that conversion.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CutSceneDialogueItem : IArrayToDictionary
{
    public string id;
    public string contentLocalizationId;
    public string speakerLocalizationId;
    public bool isAnimationIndexInc;
    public string spriteFileName;
    public void ArrayToDictionary()
    {
    }
}

/// <summary>
/// Pairs a like level with a cut scene id. NpcItem indexes these by likeLevel, so a level may
/// appear only once per npc.
/// </summary>
[System.Serializable]
public class CutSceneDictionaryItem
{
    public int likeLevel;
    public string cutSceneId;
}

[System.Serializable]
public class CutSceneItem : IArrayToDictionary
{
    public string id;
    public string objectFileName;
    public string[] cutSceneDialogueIdList;
    public float x;
    public float y;
    public void ArrayToDictionary()
    {
    }
}

[System.Serializable]
public class DialogueItem : IArrayToDictionary
{
    public string id;
    public string speakerLocalizationId;
    public string contentLocalizationId;

    public void ArrayToDictionary()
    {
    }
}

[System.Serializable]
public class EndingItem : IArrayToDictionary
{
    public string id;
    public string npcId;
    public int likeLevel;
    public string endingLocalizationId;
    public string objectFileName;
    public float x;
    public float y;
    public string titleLocalizationId;
    public string cutSceneId;

    public void ArrayToDictionary()
    {
    }
}

/// <summary>
/// Base for the file wrappers: S is the row type, GetItem returns the row array, and GetId returns
/// the identifying string of row i.
/// </summary>
public abstract class IGameItem<S>
where S : IArrayToDictionary
{
    public abstract string GetId(int i);
    public abstract S[] GetItem();
    /// <summary>
    /// Calls ArrayToDictionary on every row in array order. GetItem is called again on each pass,
    /// so it has to keep returning the same array. An empty array does nothing, and a null one
    /// throws NullReferenceException.
    /// </summary>
    public void ItemArrayToDictionary()
    {
        for (int i = 0; i < GetItem().Length; i++)
        {
            GetItem()[i].ArrayToDictionary();
        }
    }
}

[System.Serializable]
public class ItemItem : IArrayToDictionary
{
    public string id;
    public string spriteFileName;
    public string uiSpriteFileName;
    public int hungry;
    public int life;
    public string nameLocalizationId;
    public void ArrayToDictionary()
    {
    }
}

[System.Serializable]
public class ItemSupplierItem : IArrayToDictionary
{
    public string id;
    public bool isSteal;
    public string runtimeAnimatorFileName;
    public float x;
    public float y;
    public int itemSupplierSupplyCount;
    /// <summary>
    /// Serialized list of items this supplier can hand out; ArrayToDictionary indexes it by itemId.
    /// </summary>
    public SupplyItemDictionaryItem[] supplyItemArrays;
    public Dictionary<string, SupplyItemDictionaryItem> supplyItemDictionary;
    /// <summary>
    /// A fresh dictionary is created on each call, so a second run starts clean. Within one array,
    /// two entries with the same itemId make Add throw ArgumentException, and a null array throws
    /// NullReferenceException.
    /// </summary>
    public void ArrayToDictionary()
    {
        supplyItemDictionary = new Dictionary<string, SupplyItemDictionaryItem>();
        foreach (SupplyItemDictionaryItem item in supplyItemArrays)
        {
            supplyItemDictionary.Add(item.itemId, item);
        }
    }
}

[System.Serializable]
public class SupplyItemDictionaryItem
{
    public string itemId;
    public int probability;
}

[System.Serializable]
public class LikeItemDictionaryItem
{
    public string likeItem;
    public string presentLikeType; //Good, Normal, Bad, None
}

[System.Serializable]
public class LikeNpcDictionaryItem
{
    public string npcId;
    public int likeLevel;
}

[System.Serializable]
public class LocalizationItem : IArrayToDictionary
{
    public string key;
    public string value;
    public void ArrayToDictionary()
    {
    }
}

[System.Serializable]
public class NpcDialogueDictionaryItem
{
    public int likeLevel;
    /// <summary>
    /// One like level can carry several dialogue lists, one per NpcDialogueItem in this array.
    /// </summary>
    public NpcDialogueItem[] npcDialogueList;
}

[System.Serializable]
public class NpcDialogueItem
{
    public string[] dialogueIdList;
}

[System.Serializable]
public class NpcFavorDialogueDictionaryItem
{
    public int likeLevel;
    public string[] dialogueIdList;
}

[System.Serializable]
public class NpcHeadPortraitDictionaryItem
{
    public int likeLevel;
    public bool isBlind;
}

[System.Serializable]
public class NpcItem : IArrayToDictionary
{
    public string id;
    public float x;
    public float y;
    public bool isLikeDialogue;
    public int[] activeDay;
    public bool isAppearMorning;
    public bool isAppearNight;
    public string nameLocalizationId;
    public NpcQuestDictionaryItem[] questArrays;
    public CutSceneDictionaryItem[] cutSceneArrays;
    public LikeItemDictionaryItem[] likeItemArrays;
    public NpcLikeGiveItem npcLikeGiveItem;
    public NpcPortraitDictionaryItem[] npcPortraitArrays;
    public NpcDialogueDictionaryItem[] npcDialogueArrays;
    public NpcFavorDialogueDictionaryItem[] npcFavorDialogueArrays;
    public NpcPresentDialogueDictionaryItem[] npcPresentDialogueArrays;
    public RuntimeAnimatorfileNameDictionaryItem[] runtimeAnimatorfileNameArrays;
    public string npcHeadPortrait;
    public NpcHeadPortraitDictionaryItem[] npcHeadPortraitDictionaryArrays;
    public bool isNpcStealDecExp;
    public string dialogueSoundFileName;

    /// <summary>
    /// Each of these is assigned only by ArrayToDictionary below, which replaces all of them on
    /// every call.
    /// </summary>
    public Dictionary<int, NpcQuestDictionaryItem> questDictionary;
    public Dictionary<int, CutSceneDictionaryItem> cutSceneDictionary;
    public Dictionary<string, LikeItemDictionaryItem> likeItemDictionary;
    public Dictionary<int, NpcPortraitDictionaryItem> npcPortraitDictionary;
    public Dictionary<int, NpcDialogueDictionaryItem> npcDialogueDictionary;
    public Dictionary<int, NpcFavorDialogueDictionaryItem> npcFavorDialogueDictionary;
    public Dictionary<int, NpcPresentDialogueDictionaryItem> npcPresentDialogueDictionary;
    public Dictionary<int, RuntimeAnimatorfileNameDictionaryItem> runtimeAnimatorfileNameDictionary;
    public Dictionary<int, NpcHeadPortraitDictionaryItem> npcHeadPortraitDictionary;
    /// <summary>
    /// Builds nine lookups from the serialized arrays: eight keyed by like level, and
    /// likeItemDictionary keyed by likeItem. For example, questArrays holding likeLevel 1 and 3
    /// give questDictionary keys 1 and 3 with no entry for 2, so callers have to handle absent
    /// levels. Every array must be non-null. A repeated key in one array makes Add throw
    /// ArgumentException, and the dictionaries after it are then left unbuilt.
    /// </summary>
    public void ArrayToDictionary()
    {
        questDictionary = new Dictionary<int, NpcQuestDictionaryItem>();
        foreach (NpcQuestDictionaryItem item in questArrays)
        {
            questDictionary.Add(item.likeLevel, item);
        }

        cutSceneDictionary = new Dictionary<int, CutSceneDictionaryItem>();
        foreach (CutSceneDictionaryItem item in cutSceneArrays)
        {
            cutSceneDictionary.Add(item.likeLevel, item);
        }

        // The only lookup here keyed by a string, using each entry's likeItem value.
        likeItemDictionary = new Dictionary<string, LikeItemDictionaryItem>();
        foreach (LikeItemDictionaryItem item in likeItemArrays)
        {
            likeItemDictionary.Add(item.likeItem, item);
        }

        npcPortraitDictionary = new Dictionary<int, NpcPortraitDictionaryItem>();
        foreach (NpcPortraitDictionaryItem item in npcPortraitArrays)
        {
            npcPortraitDictionary.Add(item.likeLevel, item);
        }

        npcDialogueDictionary = new Dictionary<int, NpcDialogueDictionaryItem>();
        foreach (NpcDialogueDictionaryItem item in npcDialogueArrays)
        {
            npcDialogueDictionary.Add(item.likeLevel, item);
        }

        npcFavorDialogueDictionary = new Dictionary<int, NpcFavorDialogueDictionaryItem>();
        foreach (NpcFavorDialogueDictionaryItem item in npcFavorDialogueArrays)
        {
            npcFavorDialogueDictionary.Add(item.likeLevel, item);
        }

        npcPresentDialogueDictionary = new Dictionary<int, NpcPresentDialogueDictionaryItem>();
        foreach (NpcPresentDialogueDictionaryItem item in npcPresentDialogueArrays)
        {
            npcPresentDialogueDictionary.Add(item.likeLevel, item);
        }

        runtimeAnimatorfileNameDictionary = new Dictionary<int, RuntimeAnimatorfileNameDictionaryItem>();
        foreach (RuntimeAnimatorfileNameDictionaryItem item in runtimeAnimatorfileNameArrays)
        {
            runtimeAnimatorfileNameDictionary.Add(item.likeLevel, item);
        }

        npcHeadPortraitDictionary = new Dictionary<int, NpcHeadPortraitDictionaryItem>();
        foreach (NpcHeadPortraitDictionaryItem item in npcHeadPortraitDictionaryArrays)
        {
            npcHeadPortraitDictionary.Add(item.likeLevel, item);
        }
    }
}

[System.Serializable]
public class NpcLikeGiveItem
{
    public string itemId;
    public float x;
    public float y;
    public int supplyCount;
}

[System.Serializable]
public class NpcPortraitDictionaryItem
{
    public int likeLevel;
    public string spriteFileName;
}

[System.Serializable]
public class NpcPresentDialogueDictionaryItem
{
    public int likeLevel;
    public NpcPresentDialogueItem npcPresentDialogue;
}

[System.Serializable]
public class NpcPresentDialogueItem
{
    public string[] goodDialogueIds; //Love <-> Like
    public string[] normalDialogueIds; //Like <-> Normal
    public string[] badDialogueIds; //Dislike <-> Hate
    public string[] nonDialogueIds;
}

[System.Serializable]
public class NpcQuestDictionaryItem
{
    public int likeLevel;
    public string questId;
}

[System.Serializable]
public class QuestDialogueDictionaryItem
{
    public string npcId;
    public string[] dialogueList;
}

[System.Serializable]
public class QuestItem : IArrayToDictionary
{
    public string id;
    public string[] acceptDialogueList;
    public string[] incompleteDialogueList;
    public string[] completeDialogueList;
    public string specialItemId;
    public string recivedItemId;
    public LikeNpcDictionaryItem[] likeNpcArrays;
    public bool isLikeLevelAll;
    public QuestDialogueDictionaryItem[] questDialogueArrays;
    public string rewordItemId;
    public float x;
    public float y;
    public string npcId;
    public Dictionary<string, QuestDialogueDictionaryItem> questDialogueDictionary;
    /// <summary>
    /// Indexes questDialogueArrays by npcId, so each npc may appear once per quest; a repeated
    /// npcId throws ArgumentException.
    /// </summary>
    public void ArrayToDictionary()
    {
        questDialogueDictionary = new Dictionary<string, QuestDialogueDictionaryItem>();
        foreach (QuestDialogueDictionaryItem item in questDialogueArrays)
        {
            questDialogueDictionary.Add(item.npcId, item);
        }
    }
}

[System.Serializable]
public class RuntimeAnimatorfileNameDictionaryItem
{
    public int likeLevel;
    public string runtimeAnimatorFileName;
}

[System.Serializable]
public class SavePointUpgradeAbility
{
    public float recoveryHungry;
    public float recoveryLife;
    public float life;
    public float hungry;
    public float speed;
    public int dialogueCount;
}

[System.Serializable]
public class SavePointUpgradeItem : IArrayToDictionary
{
    public string id;
    public float x;
    public float y;
    public string spriteFileName;
    public string[] startLocalizationIds;
    public string[] incompleteLocalizaitonIds;
    public string[] completeLocalizaitonIds;
    public string toastLocalizationId;
    public SavePointUpgradeAbility savePointUpgradeAbility;
    public SavePointUpgradeItemDictionaryItem[] savePointUpgradeItemArrays;
    public Dictionary<string, SavePointUpgradeItemDictionaryItem> savePointUpgradeItemDic;
    /// <summary>
    /// Same conversion written as an index loop: rows are keyed by itemId, and a duplicate itemId
    /// or a null array throws before the dictionary is complete.
    /// </summary>
    public void ArrayToDictionary()
    {
        savePointUpgradeItemDic = new Dictionary<string, SavePointUpgradeItemDictionaryItem>();
        for (int i = 0; i < savePointUpgradeItemArrays.Length; i++)
        {
            savePointUpgradeItemDic.Add(savePointUpgradeItemArrays[i].itemId, savePointUpgradeItemArrays[i]);
        }
    }
}

[System.Serializable]
public class SavePointUpgradeItemDictionaryItem
{
    public string itemId;
    public int count;
    public string countLocalizaitonId;
}

[System.Serializable]
public class SpecialItemItem : IArrayToDictionary
{
    public string id;
    public string spriteFileName;
    public string runtimeAnimatorFileName;
    public float x;
    public float y;
    public string nameLocalizationId;
    public void ArrayToDictionary()
    {
    }
}

[System.Serializable]
public class SystemItem : IArrayToDictionary
{
    /// <summary>
    /// Only the row whose id equals GameData.SYSTEM_ID is read, through GameData.GetSystem.
    /// </summary>
    public string id;
    public int npcLikeMaxLevel;
    public int npcEndingLikeLevel;
    public int npcLikeMinLevel;
    public int npcLikeMaxExp;
    public int npcLikeMinExp;
    public int npcDialogueMaxCount;
    public int totalDay;
    public int totalTime;
    public float morningOfTimePercent; //시간 기준 오전 퍼센트
    public int waitTime; //인도에서 대기하는 시간
    public float playerMaxHungry;
    public float playerMaxLife;
    public float playerDecHungry;
    public float playerDecLife;
    public float playerRainDecHungry;
    public float playerRainDecLife;
    public float playerCarCollisionDmagae;
    public float playerCarNoCollisionTime;
    public float playerUnderAttackUIShowTime;
    public float playerSavePointIntervalX;
    public float playerSavePointIntervalY;
    public float playerNoSleepPanltyLifePercent;
    public float playerNoSleepPanltyHungryPercent;
    public float playerSleepRecoveryLifePercent;
    public float playerSleepRecoveryHungryPercent;
    public int adRecoveryHungry;
    public int stealDecLikeExp;
    public int fistDecLife;
    public int rainyDayCount;
    public int[] rainyDayList;
    public int[] noRainyDayList;
    public float playerMoveSpeed;
    public int nonBehaviorDieDayCount;
    public string[] specialItemList;
    public string savePointId;
    public int npcIncLikeExp;
    public int goodPresentLikeExp; //Love <-> Like
    public int normalPresentLikeExp; //Like <-> Normal
    public int badPresentLikeExp; //Dislike <-> Hate
    public int nonPresentLikeExp;
    public string[] savePointUpgradeList;
    public float savePointUpgradeNpcX;
    public float savePointUpgradeNpcY;
    public string blindItemSpriteFileName;
    public void ArrayToDictionary()
    {
    }
}
