/*
 * Persistent singleton that drives one in-game day. Awake builds the supplier, special-item and
 * item pools, derives the day's timing points and loads saved world state. GameStart runs each
 * morning: it advances the day, resets pools and lights, places the player and restarts the clock
 * that Update advances. Coroutines switch to night at the day's midpoint and show a sleep warning
 * halfway through the night. When the clock reaches the end, the player either dies and the ending
 * runs, or sleeps, which saves every manager and shows the sleep screen until the wait time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldManager : MonoBehaviour
{
    public static WorldManager instance;

    public GameObject itemSupplierPrefab;
    public GameObject specialItemPrefab;
    public GameObject gridTileMap;
    public Player player;
    public GameObject itemPrefab;
    public GameObject[] lightObjects;
    public GameObject BackgroundCamera;
    public Car[] cars;
    public string backgroundFileName;
    public string rainBackgroundFileName;
    public string nightSoundFileName;

    private Dictionary<string, ItemSupplier> itemSupplierPool;
    private Dictionary<string, SpecialItem> specialItemPool;
    private List<Item> itemPool;
    /// <summary>
    /// Fixed number of dropped-item objects. When all of them are active, AppearItem does nothing.
    /// </summary>
    public int itemPoolSize = 10;

    /// <summary>
    /// 1-based current day; it is 0 before the first GameStart increments it.
    /// </summary>
    private int day;
    public int Day
    {
        get { return day; }
    }
    /// <summary>
    /// Day numbers (1 to totalDay) on which it rains, chosen once per new save and kept in the save
    /// data.
    /// </summary>
    private List<int> rainyDays;
    private List<string> specialItemList = new List<string>();

    /// <summary>
    /// Length of one full day-plus-night in seconds; time counts up from 0 toward it.
    /// </summary>
    private float totalTime;
    private float time;
    /// <summary>
    /// Time at which night begins. With totalTime 600 and morningOfTimePercent 0.5 it is 300.
    /// </summary>
    private float halfOfDay;
    /// <summary>
    /// Midpoint of the night: totalTime minus half the night length. In the same example, 600 - 150
    /// = 450.
    /// </summary>
    private float halfOfNight;

    /// <summary>
    /// Real clock time before which the next day may not start, set when the player sleeps.
    /// </summary>
    private DateTime waitTime;
    public DateTime WaitTime
    {
        get { return waitTime; }
    }

    private Vector2 playerSavePointInterval;

    /// <summary>
    /// Gate for the clock; Update only advances time while it is true.
    /// </summary>
    private bool isDecTime;
    /// <summary>
    /// Stops Load from reading saves more than once per session; Ending clears it so the next run
    /// reloads.
    /// </summary>
    private bool isLoadedData;
    public bool IsLoadedData
    {
        set { this.isLoadedData = value; }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // Destroy takes effect only at the end of the frame, so the duplicate returns before
            // the init calls below.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Init();
        InitItemSupplier();
        InitSpecialItem();
        InitItem();
        InitPlayer();
        InitCamera();
        // Reads world state once at startup so Day and WaitTime are usable before GameStart; Load
        // reads it again on the first GameStart.
        LoadSaveData();
    }

    void Start()
    {
        // The first callback snaps the player's movement target to its position and freezes world
        // and player time; the second callback restarts both.
        CanvasManager.instance.gameUI.Init(() =>
        {
            player.TargetPositionToCurrentPosition();
            StopTime();
            player.StopTime();
        }, () =>
        {
            StartTime();
            player.StartTime();
        });
        CanvasManager.instance.homeTitleUI.gameObject.SetActive(true);
    }

    void Update()
    {
        DecTime();
    }

    public Player Player
    {
        get
        {
            return player;
        }
    }

    public void LoadSaveData()
    {
        // A null result means no world save yet, and a fresh run starts: day 0, no special items,
        // new rain days, and a wait time of now.
        SaveData saveData = (SaveData)SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_WORLD_DATA);
        if (saveData != null)
        {
            day = saveData.day;
            // The rain days are copied into a new list, but the special item list keeps the same
            // reference as the loaded object.
            rainyDays = new List<int>(saveData.rainyDays);
            specialItemList = saveData.specialItemList;
            waitTime = saveData.waitTime;
        }
        else
        {
            day = 0;
            specialItemList = new List<string>();
            InitRainyDay();
            waitTime = DateTime.Now;
        }
    }

    public void Load()
    {
        if (!isLoadedData)
        {
            isLoadedData = true;
            LoadSaveData();
            // Player and NPC saves load in the same guarded step, so all three come from the same
            // stored state.
            player.LoadSaveData();
            NpcManager.instance.LoadSaveData();
        }
    }

    public void Save()
    {
        // The current lists are stored by reference together with the day and wait time under the
        // world-data key.
        SecurityPlayerPrefs.SetObject(SecurityPlayerPrefs.Keys.OBJECT_WORLD_DATA, new SaveData()
        {
            day = this.day,
            rainyDays = this.rainyDays,
            specialItemList = this.specialItemList,
            waitTime = this.waitTime,
        }
        );
    }

    /// <summary>
    /// Has no effect when no world save exists yet; otherwise it updates the field and the stored
    /// copy, then writes the full state again.
    /// </summary>
    public void SaveWaitTime(DateTime dateTime)
    {
        SaveData saveData = (SaveData)SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_WORLD_DATA);
        if (saveData != null)
        {
            waitTime = dateTime;
            saveData.waitTime = dateTime;
            SecurityPlayerPrefs.SetObject(SecurityPlayerPrefs.Keys.OBJECT_WORLD_DATA, saveData);
            Save();
        }
    }

    private void Init()
    {
        SystemItem systemItem = GameData.instance.GetSystem();
        totalTime = systemItem.totalTime;
        halfOfDay = totalTime * systemItem.morningOfTimePercent;
        // Derives the night midpoint used by the sleep-warning coroutine; see halfOfNight for a
        // worked example.
        halfOfNight = totalTime - ((totalTime - halfOfDay) / 2f);
        playerSavePointInterval = new Vector2(systemItem.playerSavePointIntervalX, systemItem.playerSavePointIntervalY);
        isLoadedData = false;
    }

    private void InitCamera()
    {
        GameCamera.instance.Target = player.transform;
    }

    private void InitPlayer()
    {
    }

    private void InitItemSupplier()
    {
        // One supplier per id in the supplier table, parented to this object; the boolean passed
        // to Init differs from the one used for special items.
        itemSupplierPool = Util.CreatePool<ItemSupplier, ItemSupplierItem>(itemSupplierPrefab, GameData.instance.ItemSupplierDic.Keys, gameObject.transform);
        foreach (string itemSupplierId in itemSupplierPool.Keys)
        {
            itemSupplierPool[itemSupplierId].Init(itemSupplierId, true);
        }
    }

    private void InitSpecialItem()
    {
        specialItemPool = Util.CreatePool<SpecialItem, SpecialItemItem>(specialItemPrefab, GameData.instance.SpecialItemDic.Keys, gameObject.transform);
        foreach (string itemId in specialItemPool.Keys)
        {
            specialItemPool[itemId].Init(itemId, false);
        }
    }

    private void InitItem()
    {
        // Items are named by index so that each pooled object can be told apart in the hierarchy.
        itemPool = Util.CreatePool<Item>(itemPrefab, itemPoolSize, transform);
        for (int i = 0; i < itemPool.Count; i++)
        {
            itemPool[i].name = string.Format("ITEM_{0}", i);
        }
    }

    private void InitRainyDay()
    {
        SystemItem systemItem = GameData.instance.GetSystem();
        rainyDays = new List<int>();
        List<int> candidatesRainyDays = new List<int>();
        // Days listed here always rain, days in the no-rain list never do, and all others are
        // candidates for a random draw.
        List<int> otherRainyDays = new List<int>(systemItem.rainyDayList);
        List<int> noRainyDays = new List<int>(systemItem.noRainyDayList);
        for (int i = 1; i < systemItem.totalDay + 1; i++)
        {
            if (otherRainyDays.Contains(i))
            {
                rainyDays.Add(i);
            }
            else if (!noRainyDays.Contains(i))
            {
                candidatesRainyDays.Add(i);
            }
        }
        // Only the remaining rainy days are drawn at random. With rainyDayCount 5 and two fixed
        // days, three distinct days are picked from the candidates, since each pick is removed.
        int rainCount = systemItem.rainyDayCount - systemItem.rainyDayList.Length;
        for (int i = 0; i < rainCount; i++)
        {
            int randomId = UnityEngine.Random.Range(0, candidatesRainyDays.Count);
            rainyDays.Add(candidatesRainyDays[randomId]);
            candidatesRainyDays.RemoveAt(randomId);
        }
    }

    private bool IsRainyDay()
    {
        return rainyDays.Contains(day);
    }

    private void SetActiveRainyDay(bool isAcitve)
    {
        GameCamera.instance.SetActiveRain(isAcitve);
    }

    private void DecTime()
    {
        if (!isDecTime)
        {
            return;
        }
        // The clock counts up; when it reaches totalTime it stops once and hands over to
        // NightOver.
        if (time < totalTime)
        {
            time += Time.deltaTime;
            CanvasManager.instance.gameUI.UpdateTimeSlider(time, totalTime);
        }
        else
        {
            isDecTime = false;
            NightOver();
        }
    }

    private void NightOver()
    {
        // A player who dies at night-over goes to the ending; otherwise they are put to sleep with
        // the night-over flag set.
        if (player.NightOverIsDead())
        {
            Ending();
        }
        else
        {
            Sleep(true);
        }
    }

    /// <summary>
    /// Waits until the day's midpoint, then freezes time and control while the camera plays the
    /// night transition.
    /// </summary>
    private IEnumerator SwitchNight()
    {
        while (time < halfOfDay)
        {
            yield return null;
        }
        player.enabled = false;

        StopTime();
        player.StopTime();

        // BlindAction runs during the transition to swap in night NPCs and lights; NightAction
        // restores control and the clock afterwards.
        GameCamera.instance.ToNight(BlindAction, NightAction);
    }

    private IEnumerator ShowSleepWarningToast()
    {
        while (time < halfOfNight)
        {
            yield return null;
        }
        CanvasManager.instance.toastPopUpUI.gameObject.SetActive(true);
        CanvasManager.instance.toastPopUpUI.Init(LocalizationManager.instance.GetLocalizedValue("TOAST_POP_UI_SLEEP_WARNING"));
    }

    public void BlindAction()
    {
        // The dialogue limit is the base value plus the bonus from the save-point upgrade.
        NpcManager.instance.ActiveNpcs(day, false, GameData.instance.GetSystem().npcDialogueMaxCount + SavePointUpgradeManager.instance.GetSavePointUpgradeAbility().dialogueCount);
        for (int i = 0; i < lightObjects.Length; i++)
        {
            lightObjects[i].SetActive(true);
        }
    }

    public void NightAction()
    {
        player.enabled = true;

        StartTime();
        player.StartTime();
    }

    /// <summary>
    /// The cars' animators follow the clock, so they pause and resume along with it.
    /// </summary>
    public void StartTime()
    {
        isDecTime = true;
        SetActiveAnimatorCars(true);
    }

    public void StopTime()
    {
        isDecTime = false;
        SetActiveAnimatorCars(false);
    }

    public void GameStart()
    {
        // Loads saved state only on the first start after launch or after an ending.
        Load();

        BackgroundCamera.gameObject.SetActive(false);
        GameCamera.instance.gameObject.SetActive(true);

        player.IsBlocking = false;

        for (int i = 0; i < lightObjects.Length; i++)
        {
            lightObjects[i].SetActive(false);
        }

        GameCamera.instance.ToMorning();

        // The day is incremented before the rain check, so a new save's first GameStart uses day
        // 1.
        day += 1;
        bool isRainyDay = IsRainyDay();
        SetActiveRainyDay(isRainyDay);

        StartCoroutine(PlayBackgroundSourceCoroutine());
        foreach (ItemSupplier itemSupplier in itemSupplierPool.Values)
        {
            itemSupplier.InitSupplyCount();
        }
        foreach (SpecialItem specialItem in specialItemPool.Values)
        {
            specialItem.gameObject.SetActive(false);
        }
        for (int i = 0; i < specialItemList.Count; i++)
        {
            // Shows only the special items recorded as present; each id must be a pool key.
            specialItemPool[specialItemList[i]].gameObject.SetActive(true);
        }
        for (int i = 0; i < itemPool.Count; i++)
        {
            itemPool[i].gameObject.SetActive(false);
        }

        // Save-point upgrades are refreshed before the player is placed, because the spawn point
        // is taken from the current save point.
        SavePointUpgradeManager.instance.UpdateLevel();
        SavePointUpgradeManager.instance.UpdateToast();
        SavePointUpgradeManager.instance.UpdateSavePoint();
        SavePoint savePoint = SavePointUpgradeManager.instance.savePoint;
        player.GameStart(new Vector2(savePoint.transform.position.x + playerSavePointInterval.x, savePoint.transform.position.y + playerSavePointInterval.y), isRainyDay);
        GameCamera.instance.InitPosition(player.transform.position.x, player.transform.position.y);
        time = 0f;
        StartTime();

        // Both coroutines are stopped and restarted by name so that a second GameStart cannot
        // leave duplicate waiters from the previous day.
        StopCoroutine("SwitchNight");
        StopCoroutine("ShowSleepWarningToast");
        StartCoroutine("SwitchNight");
        StartCoroutine("ShowSleepWarningToast");
        SystemItem systemItem = GameData.instance.GetSystem();

        NpcManager.instance.ActiveNpcs(day, true, systemItem.npcDialogueMaxCount + SavePointUpgradeManager.instance.GetSavePointUpgradeAbility().dialogueCount);

        // On the last day the counter shows the word DAY; on other days it shows the number of
        // days left, for example 7 when totalDay is 10 and day is 3.
        if (day >= systemItem.totalDay)
        {
            CanvasManager.instance.gameUI.UpdateDay("DAY");
        }
        else
        {
            CanvasManager.instance.gameUI.UpdateDay((systemItem.totalDay - day).ToString());
        }

        CanvasManager.instance.gameUI.gameObject.SetActive(true);
    }

    private IEnumerator PlayBackgroundSourceCoroutine()
    {
        // Waits one frame before choosing the rain or normal background clip.
        yield return null;
        if (IsRainyDay())
        {
            SoundManager.instance.PlayBackground(GameData.instance.AudioClipFileDic[rainBackgroundFileName]);
        }
        else
        {
            SoundManager.instance.PlayBackground(GameData.instance.AudioClipFileDic[backgroundFileName]);
        }
    }

    public void Sleep(bool isNightOver)
    {
        // Sleeping on or after the final day goes to the ending instead of scheduling another day.
        if (GameData.instance.GetSystem().totalDay <= day)
        {
            Ending();
            return;
        }
        // The next day unlocks after waitTime seconds of real time, and the world state is saved
        // with that deadline.
        waitTime = DateTime.Now.AddSeconds(GameData.instance.GetSystem().waitTime);
        Save();
        StopTime();
        player.Sleep(isNightOver);
        CanvasManager.instance.fadeInFadeOutUI.gameObject.SetActive(true);
        // Runs once the fade finishes: other managers save, night audio plays, and the sleep
        // screen replaces the game view.
        CanvasManager.instance.fadeInFadeOutUI.Init(() =>
        {
            NpcManager.instance.Save();
            SavePointUpgradeManager.instance.Save();
            NpcLikeItemADManager.instance.Save();
            SecurityPlayerPrefs.Save();
            SoundManager.instance.PlayBackground(GameData.instance.AudioClipFileDic[nightSoundFileName]);
            CanvasManager.instance.gameUI.gameObject.SetActive(false);
            CanvasManager.instance.sleepUI.gameObject.SetActive(true);
            // Passes the days left after tomorrow, for example 6 when totalDay is 10 and day is 3.
            CanvasManager.instance.sleepUI.Init(GameData.instance.GetSystem().totalDay - day - 1, waitTime);
            BackgroundCamera.gameObject.SetActive(true);
            GameCamera.instance.gameObject.SetActive(false);
        });
    }

    public void Ending()
    {
        // Clearing the flag makes the next GameStart reload all saves.
        isLoadedData = false;
        StopTime();
        player.StopTime();
        player.enabled = false;
        CanvasManager.instance.gameUI.gameObject.SetActive(false);
        bool isLastDay = day == GameData.instance.GetSystem().totalDay;
        EndingManager.instance.Ending(player.Life, isLastDay);
    }

    public void PlayerMoveStartPosition()
    {
        SavePoint savePoint = SavePointUpgradeManager.instance.savePoint;
        player.transform.position = new Vector2(savePoint.transform.position.x + playerSavePointInterval.x, savePoint.transform.position.y + playerSavePointInterval.y);
    }

    public void AppearSpecialItem(string itemId)
    {
        // The lookup runs before the duplicate check, so an unknown id throws, while a repeated
        // known id is ignored.
        SpecialItem specialItem = specialItemPool[itemId];
        if (specialItemList.Contains(itemId))
        {
            return;
        }
        specialItemList.Add(itemId);
        specialItem.gameObject.SetActive(true);
    }

    public void DisappearSpecialItem(string itemId)
    {
        specialItemList.Remove(itemId);
        specialItemPool[itemId].gameObject.SetActive(false);
    }

    public void AppearItem(string itemId, Vector2 position)
    {
        // Reuses the first inactive pooled item; the request is dropped silently if all of them
        // are active.
        for (int i = 0; i < itemPool.Count; i++)
        {
            if (!itemPool[i].gameObject.activeSelf)
            {
                itemPool[i].Init(itemId, position, true);
                return;
            }
        }
    }

    public void SetActiveAnimatorCars(bool active)
    {
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].SetActiveAniamtor(active);
        }
    }

    /// <summary>
    /// Serializable shape of the world state stored under the world-data key.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public int day;
        public DateTime waitTime;
        public List<int> rainyDays;
        public List<string> specialItemList;
    }
}
