/*
 * Chooses an ending from the player's life and the NPCs' like levels, records each new ending id
 * in PlayerPrefs through SecurityPlayerPrefs, and plays it. Ending(float, bool) picks the id and
 * hands it to Ending(string, action). That method fades, runs the action, plays the ending's cut
 * scene if it has one, and then calls ShowEnding. ShowEnding shows a pooled ending object with its
 * localized text and returns to the title screen after another fade. Awake loads the saved list,
 * and GPGSManager reloads it after a cloud download.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Picks and plays an ending and keeps the ids of the endings seen, for the ending collection.
/// </summary>
public class EndingManager : MonoBehaviour
{
    #region Field
    public static EndingManager instance = null;
    /// <summary>
    /// Not null once LoadSaveData has run. Save stores this same list, so adding an id and then
    /// calling Save is how an ending is recorded.
    /// </summary>
    public List<string> ClearEndingIdList { get; private set; }

    public GameObject[] endingPrefabs;
    public string deathEndingId;
    public string lastDayEndingId;

    private Dictionary<string, GameObject> endingPrefabDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Ending objects made so far, one per objectFileName, so endings that share a prefab reuse one
    /// object.
    /// </summary>
    private Dictionary<string, GameObject> endingPool = new Dictionary<string, GameObject>();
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

        Util.ArrayToDictionary(endingPrefabs, endingPrefabDic);
        // Loaded in Awake, so the list exists before any ending is played or collected.
        LoadSaveData();
    }
    #endregion

    #region Public Methods
    public void Save()
    {
        SaveData saveData = new SaveData();
        saveData.clearEndingIdList = ClearEndingIdList;

        SecurityPlayerPrefs.SetObject(SecurityPlayerPrefs.Keys.OBJECT_ENDING_MANAGER_DATA, saveData);
    }

    public void LoadSaveData()
    {
        SaveData saveData = (SaveData)SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_ENDING_MANAGER_DATA);

        // If nothing is saved yet, for example on the first run or after a cloud download deleted
        // the key, the list starts empty.
        if (saveData == null)
        {
            ClearEndingIdList = new List<string>();
        }
        else
        {
            ClearEndingIdList = saveData.clearEndingIdList;
        }
    }

    /// <summary>
    /// Death gives the death ending; otherwise the NPC at the ending like level gives its own
    /// ending, and with none the plain last-day ending plays.
    /// </summary>
    public void Ending(float life, bool isLastDay)
    {
        // Kept when life is above zero and no NPC qualifies.
        string endingId = lastDayEndingId;
        if (life <= 0)
        {
            endingId = deathEndingId;
        }
        else
        {
            int endingLikeLevel = GameData.instance.GetSystem().npcEndingLikeLevel;
            // Every ending is checked against every NPC and the last match wins, so with two
            // qualifying NPCs the order of EndingDic decides. Example: with npcEndingLikeLevel 3,
            // an NPC at like level 4 does not qualify for an ending that needs 5 (4 >= 5 fails),
            // but it does at level 5.
            foreach (EndingItem endingItem in GameData.instance.EndingDic.Values)
            {
                foreach (Npc npc in NpcManager.instance.NpcPool.Values)
                {
                    if (npc.LikeLevel >= endingLikeLevel && npc.Id.Equals(endingItem.npcId) && npc.LikeLevel >= endingItem.likeLevel)
                    {
                        endingId = endingItem.id;
                    }
                }
            }
        }

        // Only a new id is added and written, so replaying an ending adds no duplicate.
        // SecurityPlayerPrefs.Save then writes PlayerPrefs to disk at once.
        if (!ClearEndingIdList.Contains(endingId))
        {
            ClearEndingIdList.Add(endingId);
            Save();
            SecurityPlayerPrefs.Save();
        }

        Ending(endingId, () =>
        {
            // The game camera is turned off under the fade, before the ending shows.
            GameCamera.instance.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The action runs under the fade; the ending's cut scene, if any, plays before its text.
    /// </summary>
    public void Ending(string endingId, UnityAction action)
    {
        // An id missing from EndingDic throws KeyNotFoundException here, before any fade starts.
        EndingItem endingItem = GameData.instance.EndingDic[endingId];
        CanvasManager.instance.fadeInFadeOutUI.gameObject.SetActive(true);
        CanvasManager.instance.fadeInFadeOutUI.Init(() =>
        {
            action();
            if (string.IsNullOrEmpty(endingItem.cutSceneId))
            {
                ShowEnding(endingItem);
                return;
            }
            CutSceneManager.instance.LoadCutScene(endingItem.cutSceneId, () =>
            {
                // When the cut scene ends, a second fade hides it and shows the ending, so the
                // swap happens while the screen is covered.
                CanvasManager.instance.fadeInFadeOutUI.gameObject.SetActive(true);
                CanvasManager.instance.fadeInFadeOutUI.Init(() =>
                {
                    CutSceneManager.instance.SetActiveScene(false);
                    ShowEnding(endingItem);
                });
            });
        });
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Shows the ending object and scrolls its text; at the end the title screen comes back.
    /// </summary>
    void ShowEnding(EndingItem endingItem)
    {
        // Pooled like the cut scenes. Each objectFileName gets one inactive object, which is
        // reused and moved to the item's position every time.
        if (!endingPool.ContainsKey(endingItem.objectFileName))
        {
            GameObject newEnding = Instantiate(endingPrefabDic[endingItem.objectFileName]);
            newEnding.SetActive(false);
            endingPool.Add(endingItem.objectFileName, newEnding);
        }
        GameObject ending = endingPool[endingItem.objectFileName];
        ending.transform.position = new Vector2(endingItem.x, endingItem.y);
        ending.SetActive(true);

        CanvasManager.instance.endingUI.gameObject.SetActive(true);
        CanvasManager.instance.endingUI.Init(LocalizationManager.instance.GetLocalizedValue(endingItem.endingLocalizationId), () =>
        {
            CanvasManager.instance.fadeInFadeOutUI.gameObject.SetActive(true);
            CanvasManager.instance.fadeInFadeOutUI.Init(() =>
            {
                // After the text ends, a fade hides the ending object and EndingUI and reopens the
                // title screen. The object stays in the pool for later.
                ending.SetActive(false);
                CanvasManager.instance.endingUI.gameObject.SetActive(false);
                CanvasManager.instance.homeTitleUI.gameObject.SetActive(true);
            });
        });
    }
    #endregion

    /// <summary>
    /// SecurityPlayerPrefs stores this with its type name, so GetObject returns this type, and the
    /// stored name must still match the class.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public List<string> clearEndingIdList;
    }
}
