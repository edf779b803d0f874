/*
 * Keeps one Npc object per NPC id in GameData, and decides each day and time of day which of them
 * are shown. Awake calls Init, which builds the pool, so the pool exists before LoadSaveData or
 * Save run; both of them walk it. DialogueNpcList is shared state: DialogueNpcAdd fills it, and
 * CheckActiveNpcs reads it to keep listed NPCs appearing after their scheduled days. The remaining
 * methods answer quest, like-level and ending checks against the pooled NPCs' like levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcManager : MonoBehaviour
{
    #region Field
    public static NpcManager instance = null;
    /// <summary>
    /// Keyed by the NPC ids in GameData.NpcDic; it is filled only by Init.
    /// </summary>
    public Dictionary<string, Npc> NpcPool { get; private set; }
    /// <summary>
    /// Null until LoadSaveData assigns it, so CheckActiveNpcs and DialogueNpcAdd need LoadSaveData
    /// to have run first.
    /// </summary>
    public List<string> DialogueNpcList { get; private set; }

    public GameObject npcPrefab;
    public string npcVariableName = "%NAME%";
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

        // Building the pool here means later LoadSaveData calls have NPCs to reset or restore.
        Init();
    }
    #endregion

    #region Public Methods
    public void Save()
    {
        SaveData saveData = new SaveData();

        // Save Npc
        saveData.npcSaveDataDictionary = new Dictionary<string, Npc.SaveData>();
        foreach (Npc npc in NpcPool.Values)
        {
            // The entry is keyed by npc.Id, and LoadSaveData hands the whole dictionary back to
            // each NPC.
            saveData.npcSaveDataDictionary.Add(npc.Id, npc.ToSaveData());
        }

        // Save Dialogue Npc List
        saveData.dialogueNpcList = DialogueNpcList;

        // Save
        SecurityPlayerPrefs.SetObject(SecurityPlayerPrefs.Keys.OBJECT_NPC_MANAGER_DATA, saveData);
    }

    /// <summary>
    /// Without a save, each NPC gets the system minimum like exp and level and an empty
    /// shown-dialogue list for each like level from the minimum to the ending level inclusive. For
    /// example, a minimum of 1 and an ending level of 5 give keys 1 to 5.
    /// </summary>
    public void LoadSaveData()
    {
        SaveData saveData = (SaveData)SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_NPC_MANAGER_DATA);

        // 초기 셋팅 (세이브 데이터가 없을 때)
        if (saveData == null)
        {
            SystemItem system = GameData.instance.GetSystem();
            
            foreach (Npc npc in NpcPool.Values)
            {
                npc.LikeExp = system.npcLikeMinExp;
                npc.LikeLevel = system.npcLikeMinLevel;
                npc.ShowedDialogueDictionary = new Dictionary<int, List<string>>();

                for (int i = system.npcLikeMinLevel; i <= system.npcEndingLikeLevel; i++)
                {
                    npc.ShowedDialogueDictionary.Add(i, new List<string>());
                }

                DialogueNpcList = new List<string>();
            }
        }
        // 세이브 데이터를 불러왔을 때
        else
        {
            foreach (Npc npc in NpcPool.Values)
            {
                npc.LoadSaveData(saveData.npcSaveDataDictionary);
            }

            DialogueNpcList = saveData.dialogueNpcList;
        }


    }

    public void Init()
    {
        // One NPC object is created from npcPrefab for each id in GameData.NpcDic, parented under
        // this manager.
        NpcPool = Util.CreatePool<Npc, NpcItem>(npcPrefab, GameData.instance.NpcDic.Keys, gameObject.transform);

        foreach (string npcId in NpcPool.Keys)
        {
            NpcPool[npcId].Init(npcId);
            // Every NPC starts hidden; ActiveNpcs decides later which ones are shown.
            NpcPool[npcId].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The dialogue and supply counts are reset only in the morning, so at night the NPCs keep what
    /// remains from the morning. The tooltip and icon are switched on when a count is above zero,
    /// but they are not switched off here.
    /// </summary>
    public void ActiveNpcs(int today, bool isMorning, int dialogueMaxCount)
    {
        foreach (Npc npc in NpcPool.Values)
        {
            // activeDay from GameData is copied into a new list for the checks.
            List<int> npcActiveDay = new List<int>(GameData.instance.NpcDic[npc.Id].activeDay);
            CheckActiveNpcs(npc.Id, npcActiveDay, today, isMorning);

            if (isMorning)
            {
                npc.DialogueMaxCount = dialogueMaxCount;
                npc.SupplyCount = dialogueMaxCount;
            }

            if (npc.DialogueMaxCount > 0)
            {
                npc.toolTip.SetActive(true);
                npc.interactionIcon.SetActive(true);
            }
        }
    }
    #endregion

    /// <summary>
    /// An NPC is shown on one of its active days at a matching time of day. It is also shown if it
    /// is in DialogueNpcList, the time matches and today is past the last entry of activeDay. In
    /// every other case it is hidden.
    /// </summary>
    void CheckActiveNpcs(string npcId, List<int> activeDayList, int today, bool isMorning)
    {
        if (activeDayList.Contains(today) && CheckActiveTime(npcId, isMorning))
        {
            NpcPool[npcId].UpdateNpc(true);
        }
        else if (DialogueNpcList.Contains(npcId) && CheckActiveTime(npcId, isMorning) && today > activeDayList[activeDayList.Count - 1])
        {
            NpcPool[npcId].UpdateNpc(true);
        }
        else
        {
            NpcPool[npcId].UpdateNpc(false);
        }
    }

    #region Private Methods

    #region 대화 빈도 관련
    /// <summary>
    /// Returns true only when the NPC's morning or night flag matches the current time, so an NPC
    /// with both flags appears at both times.
    /// </summary>
    bool CheckActiveTime(string npcId, bool isMorning)
    {
        if (GameData.instance.NpcDic[npcId].isAppearMorning && isMorning)
        {
            return true;
        }
        else if (GameData.instance.NpcDic[npcId].isAppearNight && !isMorning)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only adds an NPC on one of its own active days, taken from WorldManager's current day, and
    /// never adds the same id twice.
    /// </summary>
    public void DialogueNpcAdd(string npcId)
    {
        List<int> updateActiveDayList = new List<int>(GameData.instance.NpcDic[npcId].activeDay);
        if (updateActiveDayList.Contains(WorldManager.instance.Day) && !DialogueNpcList.Contains(npcId))
        {
            DialogueNpcList.Add(npcId);
        }
    }
    #endregion

    #region 퀘스트 관련
    /// <summary>
    /// Returns true as soon as any listed NPC reaches its required level. An empty list returns
    /// false.
    /// </summary>
    public bool NpcLikeLevelOrCheck(string questId)
    {
        LikeNpcDictionaryItem[] likeNpcDictionaryItems = GameData.instance.QuestDic[questId].likeNpcArrays;
        foreach (var likeNpc in likeNpcDictionaryItems)
        {
            if (likeNpc.likeLevel <= NpcPool[likeNpc.npcId].LikeLevel)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false at the first NPC below its required level. For example, requirements of 2 and
    /// 3 against levels 2 and 2 give false. An empty list returns true.
    /// </summary>
    public bool NpcLikeLevelAndCheck(string questId)
    {
        LikeNpcDictionaryItem[] likeNpcDictionaryItems = GameData.instance.QuestDic[questId].likeNpcArrays;
        foreach (var likeNpc in likeNpcDictionaryItems)
        {
            if (likeNpc.likeLevel > NpcPool[likeNpc.npcId].LikeLevel)
            {
                return false;
            }
        }

        return true;
    }
    #endregion

    #region 호감도 관련
    /// <summary>
    /// Only NPCs whose GameData entry sets isNpcStealDecExp lose exp.
    /// </summary>
    public void NpcLikeExpDec(int decLikeExp)
    {
        foreach (string id in NpcPool.Keys)
        {
            if (GameData.instance.NpcDic[id].isNpcStealDecExp)
            {
                NpcPool[id].LikeDecExp(decLikeExp);
            }
        }
    }
    #endregion

    #region 엔딩 관련
    /// <summary>
    /// True if any one NPC is at or above the system ending like level.
    /// </summary>
    public bool HasEndingLikeLevel()
    {
        int endingLikeLevel = GameData.instance.GetSystem().npcEndingLikeLevel;
        foreach (Npc npc in NpcPool.Values)
        {
            if (npc.LikeLevel >= endingLikeLevel)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    public void UpdateNpcNpcAnimator()
    {
        foreach (string id in NpcPool.Keys)
        {
            NpcPool[id].SetNpcAnimator();
        }
    }
    #endregion

    [Serializable]
    public class SaveData
    {
        public Dictionary<string, Npc.SaveData> npcSaveDataDictionary;
        public List<string> dialogueNpcList;
    }
}
