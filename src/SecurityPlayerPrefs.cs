using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// PlayerPrefs access by key: plain flags, and whole save objects stored as one JSON string with
/// their type names.
/// </summary>
public static class SecurityPlayerPrefs
{
    public enum Keys
    {
        IS_ENABLE_BGM,
        IS_ENABLE_SFX,
        IS_ENABLE_VIBE,
        OBJECT_WORLD_DATA,
        OBJECT_PLAYER_DATA,
        OBJECT_NPC_MANAGER_DATA,
        OBJECT_SAVE_POINT_UPGRADE_DATA,
        OBJECT_NPC_LIKE_ITEM_AD_MANAGER_DATA,
        OBJECT_ENDING_MANAGER_DATA
    }

    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All };

    public static bool GetNonSecBool(Keys key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key.ToString(), defaultValue ? 1 : 0) == 1;
    }

    public static void SetNonSecBool(Keys key, bool value)
    {
        PlayerPrefs.SetInt(key.ToString(), value ? 1 : 0);
    }

    /// <summary>
    /// Null when nothing is saved under the key.
    /// </summary>
    public static object GetObject(Keys key)
    {
        if (!PlayerPrefs.HasKey(key.ToString()))
        {
            return null;
        }
        return JsonConvert.DeserializeObject(PlayerPrefs.GetString(key.ToString()), settings);
    }

    public static void SetObject(Keys key, object value)
    {
        PlayerPrefs.SetString(key.ToString(), JsonConvert.SerializeObject(value, settings));
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
