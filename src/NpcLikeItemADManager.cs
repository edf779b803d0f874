using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-NPC map of item id to a bool flag, persisted as a single object; one instance survives scene
/// loads.
/// </summary>
public class NpcLikeItemADManager : MonoBehaviour
{
    #region Field
    public static NpcLikeItemADManager instance = null;
    public Dictionary<string, Dictionary<string, bool>> NpcItemAdDictionary { get; set; } = new Dictionary<string, Dictionary<string, bool>>();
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

        // Loads in Awake, so GameData.instance must already be initialized before this object
        // wakes.
        LoadSaveData();
    }
    #endregion


    #region Public Methods
    public void Save()
    {
        SaveData saveData = new SaveData();
        saveData.npcItemAdDictionary = NpcItemAdDictionary;

        SecurityPlayerPrefs.SetObject(SecurityPlayerPrefs.Keys.OBJECT_NPC_LIKE_ITEM_AD_MANAGER_DATA, saveData);
    }

    public void LoadSaveData()
    {
        SaveData saveData = (SaveData)SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_NPC_LIKE_ITEM_AD_MANAGER_DATA);

        // 있을 시 load
        if (saveData != null)
        {
            NpcItemAdDictionary = saveData.npcItemAdDictionary;
        }
        // 없을 시 기본 개별 npc에 대한 리스트 초기화
        // Every NPC gets an entry for every item, false where the save has none, so NPCs and items
        // added to GameData after a save was written are filled in.
        foreach (string npcId in GameData.instance.NpcDic.Keys)
        {
            Dictionary<string, bool> items = NpcItemAdDictionary.ContainsKey(npcId) ? NpcItemAdDictionary[npcId] : new Dictionary<string, bool>();

            foreach (string itemId in GameData.instance.ItemDic.Keys)
            {
                items.TryAdd(itemId, false);
            }

            NpcItemAdDictionary[npcId] = items;
        }
    }
    #endregion

    [Serializable]
    public class SaveData
    {
        public Dictionary<string, Dictionary<string, bool>> npcItemAdDictionary;
    }
}
