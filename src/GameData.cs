/*
 * Holds every game table and asset lookup as one persistent instance. On Awake it starts a
 * coroutine that first turns the inspector-assigned sprite, audio and animator arrays into
 * string-keyed dictionaries. It then loads each data file in turn into its own dictionary. IsReady
 * stays false until the last file is loaded, and code such as the entry loader waits on it before
 * reading the tables. The wrapper classes below are passed as the first type argument of each load
 * and give every table the same shape: its row array and the id of row i.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Networking;

public class GameData : MonoBehaviour
{
    public static GameData instance;

    /// <summary>
    /// Key of the single row GetSystem reads, so the system table must contain a row with this id.
    /// </summary>
    public const string SYSTEM_ID = "SYSTEM";

    /// <summary>
    /// Asset lookups filled from the inspector arrays below. Other code indexes them with the
    /// file-name strings stored in data rows, as SpecialItem does with its animator and sound
    /// names.
    /// </summary>
    private Dictionary<string, Sprite> spriteFileDic = new Dictionary<string, Sprite>();
    private Dictionary<string, AudioClip> audioClipFileDic = new Dictionary<string, AudioClip>();
    private Dictionary<string, RuntimeAnimatorController> runtimeAnimatorControllerDic = new Dictionary<string, RuntimeAnimatorController>();

    /// <summary>
    /// One dictionary per data file, filled by LoadFiles. They are complete only once IsReady is
    /// true.
    /// </summary>
    private Dictionary<string, ItemItem> itemDic = new Dictionary<string, ItemItem>();
    private Dictionary<string, SpecialItemItem> specialItemDic = new Dictionary<string, SpecialItemItem>();
    private Dictionary<string, EndingItem> endingDic = new Dictionary<string, EndingItem>();
    private Dictionary<string, SystemItem> systemDic = new Dictionary<string, SystemItem>();
    private Dictionary<string, DialogueItem> dialogueDic = new Dictionary<string, DialogueItem>();
    private Dictionary<string, CutSceneDialogueItem> cutSceneDialogueDic = new Dictionary<string, CutSceneDialogueItem>();
    private Dictionary<string, CutSceneItem> cutSceneDic = new Dictionary<string, CutSceneItem>();
    private Dictionary<string, NpcItem> npcDic = new Dictionary<string, NpcItem>();
    private Dictionary<string, QuestItem> questDic = new Dictionary<string, QuestItem>();
    private Dictionary<string, ItemSupplierItem> itemSupplierDic = new Dictionary<string, ItemSupplierItem>();
    private Dictionary<string, SavePointUpgradeItem> savePointUpgradeDic = new Dictionary<string, SavePointUpgradeItem>();

    /// <summary>
    /// Cleared at the start of LoadFiles and set again only after every awaited load has finished.
    /// </summary>
    private bool isReady;

    public bool IsReady
    {
        get => isReady;
    }
    /// <summary>
    /// These properties return the live dictionaries themselves, so a caller that adds or removes
    /// entries changes them for every other reader.
    /// </summary>
    public Dictionary<string, Sprite> SpriteFileDic
    {
        get => spriteFileDic;
    }
    public Dictionary<string, AudioClip> AudioClipFileDic
    {
        get => audioClipFileDic;
    }
    public Dictionary<string, RuntimeAnimatorController> RuntimeAnimatorControllerDic
    {
        get => runtimeAnimatorControllerDic;
    }
    public Dictionary<string, ItemItem> ItemDic
    {
        get => itemDic;
    }
    public Dictionary<string, SpecialItemItem> SpecialItemDic
    {
        get => specialItemDic;
    }
    public Dictionary<string, EndingItem> EndingDic
    {
        get => endingDic;
    }
    public Dictionary<string, DialogueItem> DialogueDic
    {
        get => dialogueDic;
    }
    public Dictionary<string, CutSceneDialogueItem> CutSceneDialogueDic
    {
        get => cutSceneDialogueDic;
    }
    public Dictionary<string, CutSceneItem> CutSceneDic
    {
        get => cutSceneDic;
    }
    public Dictionary<string, NpcItem> NpcDic
    {
        get => npcDic;
    }
    public Dictionary<string, QuestItem> QuestDic
    {
        get => questDic;
    }
    public Dictionary<string, ItemSupplierItem> ItemSupplierDic
    {
        get => itemSupplierDic;
    }
    public Dictionary<string, SavePointUpgradeItem> SavePointUpgradeDic
    {
        get => savePointUpgradeDic;
    }

    /// <summary>
    /// Returns the row stored under SYSTEM_ID. The Dictionary indexer throws KeyNotFoundException
    /// if the system file held no such row or has not been loaded yet.
    /// </summary>
    public SystemItem GetSystem()
    {
        return systemDic[SYSTEM_ID];
    }

    /// <summary>
    /// Assigned in the inspector and copied into the string-keyed dictionaries at the start of
    /// LoadFiles.
    /// </summary>
    public Sprite[] sprites;
    public AudioClip[] audioClips;
    public RuntimeAnimatorController[] RuntimeAnimatorControllers;

    /// <summary>
    /// The first GameData becomes the shared instance, and a later one destroys its own GameObject.
    /// Loading starts here, so the tables begin filling as soon as the object is created.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        if (instance != this)
        {
            Destroy(gameObject);
        }

        LoadData();
        DontDestroyOnLoad(gameObject);
    }

    private void LoadData()
    {
        StartCoroutine(LoadFiles());
    }

    /// <summary>
    /// Each load is started and awaited in turn, so files are read one after another in the listed
    /// order. If any load never finishes, IsReady stays false and anything waiting on it keeps
    /// waiting.
    /// </summary>
    public IEnumerator LoadFiles()
    {
        isReady = false;

        // These calls complete before the first yield, so the asset dictionaries are usable while
        // the data files are still loading.
        Util.ArrayToDictionary(sprites, spriteFileDic);
        Util.ArrayToDictionary(audioClips, audioClipFileDic);
        Util.ArrayToDictionary(RuntimeAnimatorControllers, runtimeAnimatorControllerDic);

        // The first type argument is the file's wrapper type and the second the row type held in
        // the target dictionary. The string is the file name handed to the loader.
        yield return StartCoroutine(Util.LoadFileSecurity<ItemData, ItemItem>("item", itemDic));
        yield return StartCoroutine(Util.LoadFileSecurity<SpecialItemData, SpecialItemItem>("specialitem", specialItemDic));
        yield return StartCoroutine(Util.LoadFileSecurity<EndingData, EndingItem>("ending", endingDic));
        yield return StartCoroutine(Util.LoadFileSecurity<SystemData, SystemItem>("system", systemDic));

        yield return StartCoroutine(Util.LoadFileSecurity<DialogueData, DialogueItem>("dialogue", dialogueDic));
        yield return StartCoroutine(Util.LoadFileSecurity<CutSceneDialogueData, CutSceneDialogueItem>("cutscenedialogue", cutSceneDialogueDic));
        yield return StartCoroutine(Util.LoadFileSecurity<CutSceneData, CutSceneItem>("cutscene", cutSceneDic));

        yield return StartCoroutine(Util.LoadFileSecurity<NpcData, NpcItem>("npc", npcDic));
        yield return StartCoroutine(Util.LoadFileSecurity<QuestData, QuestItem>("quest", questDic));

        yield return StartCoroutine(Util.LoadFileSecurity<ItemSupplierData, ItemSupplierItem>("itemsupplier", itemSupplierDic));
        yield return StartCoroutine(Util.LoadFileSecurity<SavePointUpgradeData, SavePointUpgradeItem>("savepointupgrade", savePointUpgradeDic));

        isReady = true;
    }
    public IEnumerator ToSecurity(string fileName)
    {
        
        string path = System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
        if (path.Contains("://"))
        {
            UnityWebRequest www = UnityWebRequest.Get(path);
            yield return www.SendWebRequest();
            string data = www.downloadHandler.text;
        }
        else
        {
            string data = File.ReadAllText(path);
        }
    }
}

/// <summary>
/// Wraps the cut scene file's rows. GetId(i) returns the id of row i, and an i outside the array
/// throws IndexOutOfRangeException, as in every wrapper here.
/// </summary>
public class CutSceneData : IGameItem<CutSceneItem>
{
    public CutSceneItem[] cutScenes;

    public override string GetId(int i)
    {
        return cutScenes[i].id;
    }

    public override CutSceneItem[] GetItem()
    {
        return cutScenes;
    }
}

public class CutSceneDialogueData : IGameItem<CutSceneDialogueItem>
{
    public CutSceneDialogueItem[] cutSceneDialogues;

    public override string GetId(int i)
    {
        return cutSceneDialogues[i].id;
    }

    public override CutSceneDialogueItem[] GetItem()
    {
        return cutSceneDialogues;
    }
}

public class DialogueData : IGameItem<DialogueItem>
{
    public DialogueItem[] dialogues;

    public override string GetId(int i)
    {
        return dialogues[i].id;
    }

    public override DialogueItem[] GetItem()
    {
        return dialogues;
    }
}

public class EndingData : IGameItem<EndingItem>
{
    public EndingItem[] endings;

    public override string GetId(int i)
    {
        return endings[i].id;
    }

    public override EndingItem[] GetItem()
    {
        return endings;
    }
}

public class ItemData : IGameItem<ItemItem>
{
    public ItemItem[] items;

    public override string GetId(int i)
    {
        return items[i].id;
    }
    public override ItemItem[] GetItem()
    {
        return items;
    }
}

public class ItemSupplierData : IGameItem<ItemSupplierItem>
{
    public ItemSupplierItem[] itemSuppliers;

    public override string GetId(int i)
    {
        return itemSuppliers[i].id;
    }
    public override ItemSupplierItem[] GetItem()
    {
        return itemSuppliers;
    }
}

/// <summary>
/// Localization rows are identified by key rather than id, so GetId returns the key of row i.
/// </summary>
[System.Serializable]
public class LocalizationData : IGameItem<LocalizationItem>
{
    public LocalizationItem[] items;

    public override string GetId(int i)
    {
        return items[i].key;
    }

    public override LocalizationItem[] GetItem()
    {
        return items;
    }
}

public class NpcData : IGameItem<NpcItem>
{
    public NpcItem[] npcs;

    public override string GetId(int i)
    {
        return npcs[i].id;
    }

    public override NpcItem[] GetItem()
    {
        return npcs;
    }
}

public class QuestData : IGameItem<QuestItem>
{
    public QuestItem[] quests;

    public override string GetId(int i)
    {
        return quests[i].id;
    }
    public override QuestItem[] GetItem()
    {
        return quests;
    }
}

public class SavePointUpgradeData : IGameItem<SavePointUpgradeItem>
{
    public SavePointUpgradeItem[] savePointUpgrade;
    public override string GetId(int i)
    {
        return savePointUpgrade[i].id;
    }

    public override SavePointUpgradeItem[] GetItem()
    {
        return savePointUpgrade;
    }
}

public class SpecialItemData : IGameItem<SpecialItemItem>
{
    public SpecialItemItem[] specialItems;

    public override string GetId(int i)
    {
        return specialItems[i].id;
    }
    public override SpecialItemItem[] GetItem()
    {
        return specialItems;
    }
}

/// <summary>
/// Rows of the system file. GameData keeps them all, but GetSystem reads only the one whose id is
/// SYSTEM_ID.
/// </summary>
public class SystemData : IGameItem<SystemItem>
{
    public SystemItem[] systems;

    public override string GetId(int i)
    {
        return systems[i].id;
    }

    public override SystemItem[] GetItem()
    {
        return systems;
    }
}
