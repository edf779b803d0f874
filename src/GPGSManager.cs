/*
 * Copies the game's saved objects between PlayerPrefs and one Google Play Games saved game. Upload
 * and download both go through OpenSavedGame, which shows SaveCloudUI's loading panel, signs in,
 * opens the file and then hands the opened game to the upload or download step. UpdateStatus shows
 * a localized result and hides the panel on each reported outcome. The payload is a JSON
 * dictionary from each OBJECT_ key name of SecurityPlayerPrefs.Keys to its stored string, so flags
 * such as IS_ENABLE_BGM stay on the device.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Uploads every OBJECT_ save of SecurityPlayerPrefs as one Google Play saved game and downloads it
/// back; results are shown on SaveCloudUI.
/// </summary>
public class GPGSManager : MonoBehaviour
{
    #region Field
    public static GPGSManager instance = null;
    /// <summary>
    /// Upload and download both open this one name, so they share a file.
    /// </summary>
    public string savedGameFileName = "save";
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

        // Activate runs once in Awake, before any sign-in.
        PlayGamesPlatform.Activate();
    }
    #endregion

    #region Public Methods
    public void UploadData()
    {
        OpenSavedGame((savedGameClient, savedGame) =>
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            foreach (string key in GetObjectKeys())
            {
                // Keys never written on this device are left out of the upload, and a later
                // download deletes them.
                if (PlayerPrefs.HasKey(key))
                {
                    data.Add(key, PlayerPrefs.GetString(key));
                }
            }

            // With only the ending list saved, the bytes are the UTF-8 JSON of a one-entry
            // dictionary keyed OBJECT_ENDING_MANAGER_DATA, whose value is that save's own JSON
            // string.
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
            // The metadata update sets no description or playtime, so only the data is replaced.
            savedGameClient.CommitUpdate(savedGame, new SavedGameMetadataUpdate.Builder().Build(), bytes, (status, updatedSavedGame) =>
            {
                UpdateStatus(status == SavedGameRequestStatus.Success ? "SAVE_CLOUD_UI_UPLOAD_SUCCESS" : "SAVE_CLOUD_UI_FAIL");
            });
        });
    }

    /// <summary>
    /// Asks with SaveWarning first, since the download replaces the saves on this device.
    /// </summary>
    public void DownloadData()
    {
        // The download is passed to SaveWarning.Init and starts only when that callback runs. The
        // warning is shown after the callback is set.
        CanvasManager.instance.saveWarning.Init(() =>
        {
            CanvasManager.instance.saveWarning.gameObject.SetActive(false);
            OpenSavedGame((savedGameClient, savedGame) =>
            {
                savedGameClient.ReadBinaryData(savedGame, (status, bytes) =>
                {
                    // A failed read and an empty file, meaning nothing was uploaded yet, get
                    // different messages, and neither changes the local saves.
                    if (status != SavedGameRequestStatus.Success || bytes.Length == 0)
                    {
                        UpdateStatus(status != SavedGameRequestStatus.Success ? "SAVE_CLOUD_UI_FAIL" : "SAVE_CLOUD_UI_NO_DATA");
                        return;
                    }

                    // The downloaded data decides every OBJECT_ key: a key it has is written and a
                    // key it lacks is deleted. Entries whose names are not in Keys are ignored.
                    Dictionary<string, string> data = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.UTF8.GetString(bytes));
                    foreach (string key in GetObjectKeys())
                    {
                        if (data.ContainsKey(key))
                        {
                            PlayerPrefs.SetString(key, data[key]);
                        }
                        else
                        {
                            PlayerPrefs.DeleteKey(key);
                        }
                    }
                    // Writes the replaced keys to disk before the managers read them again.
                    SecurityPlayerPrefs.Save();

                    // The next game start reads the downloaded saves; managers that load in Awake
                    // reload now.
                    WorldManager.instance.IsLoadedData = false;
                    SavePointUpgradeManager.instance.LoadSaveData();
                    // Emptied before LoadSaveData runs, dropping the entries this object held from
                    // before the download.
                    NpcLikeItemADManager.instance.NpcItemAdDictionary = new Dictionary<string, Dictionary<string, bool>>();
                    NpcLikeItemADManager.instance.LoadSaveData();
                    EndingManager.instance.LoadSaveData();
                    UpdateStatus("SAVE_CLOUD_UI_DOWNLOAD_SUCCESS");
                });
            });
        });
        CanvasManager.instance.saveWarning.gameObject.SetActive(true);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Builds the list from the enum, which gives six keys today, so a new OBJECT_ key joins cloud
    /// saves without changes here. The names match the PlayerPrefs keys because SecurityPlayerPrefs
    /// stores under key.ToString().
    /// </summary>
    List<string> GetObjectKeys()
    {
        List<string> keys = new List<string>();
        foreach (string key in Enum.GetNames(typeof(SecurityPlayerPrefs.Keys)))
        {
            if (key.StartsWith("OBJECT_"))
            {
                keys.Add(key);
            }
        }
        return keys;
    }

    /// <summary>
    /// Shows the loading panel, signs in and opens the saved game; a failure is reported instead.
    /// </summary>
    void OpenSavedGame(Action<ISavedGameClient, ISavedGameMetadata> openedAction)
    {
        CanvasManager.instance.saveCloudUI.SetActiveLoadingPanel(true);
        PlayGamesPlatform.Instance.Authenticate(signInStatus =>
        {
            // A failed sign-in reports failure and never calls openedAction.
            if (signInStatus != SignInStatus.Success)
            {
                UpdateStatus("SAVE_CLOUD_UI_FAIL");
                return;
            }

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // If the cached and cloud copies disagree, the one with the longer playtime is kept.
            savedGameClient.OpenWithAutomaticConflictResolution(savedGameFileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, savedGame) =>
            {
                if (status == SavedGameRequestStatus.Success)
                {
                    openedAction(savedGameClient, savedGame);
                }
                else
                {
                    UpdateStatus("SAVE_CLOUD_UI_FAIL");
                }
            });
        });
    }

    /// <summary>
    /// Every reported result ends here, which also hides the loading panel that OpenSavedGame
    /// showed.
    /// </summary>
    void UpdateStatus(string localizationId)
    {
        CanvasManager.instance.saveCloudUI.UpdateStatusText(LocalizationManager.instance.GetLocalizedValue(localizationId));
        CanvasManager.instance.saveCloudUI.SetActiveLoadingPanel(false);
    }
    #endregion
}
