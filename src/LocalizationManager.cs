/*
 * Loads a JSON table of localized strings for the current language from a Resources text asset and
 * serves lookups through the static instance. The table is held as a string-to-string dictionary.
 * Registered observers are told after each load so they can refresh their text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Null until the first load finishes, which is what IsReady reports.
    /// </summary>
    private Dictionary<string, string> dictionary = null;
    public static LocalizationManager instance { get; private set; }
    public string[] languageArray;
    public string localLanguage;
    private List<ILocalizationObsever> observers = new List<ILocalizationObsever>();
    public bool IsReady
    {
        get => dictionary != null;
    }
    /// <summary>
    /// Only the branch where a single manager exists assigns the instance and loads the table.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        var _instance = GameObject.FindObjectsOfType<LocalizationManager>();

        if (_instance != null && _instance.Length > 1)
        {
            if (_instance.Length > 1)
            {
                for (int i = 0; i < _instance.Length; i++)
                {
                    if (_instance[i].gameObject.scene.buildIndex == gameObject.scene.buildIndex)
                    {
                        return;
                    }
                    instance = this;
                }
            }
        }
        else
        {
            instance = this;
            Init();
        }
    }

    void Init()
    {
        // An empty stored preference falls back to "KR".
        localLanguage = PlayerPrefs.GetString("Localization");
        if (localLanguage.Equals(""))
        {
            localLanguage = "KR";
        }
        LoadLocalization();
    }

    /// <summary>
    /// localLanguage must be an entry of languageArray, because its index picks the asset name. The
    /// asset is read as EUC-KR text before parsing, and observers are notified only after the
    /// dictionary is replaced.
    /// </summary>
    public void LoadLocalization()
    {
        dictionary = new Dictionary<string, string>();
        TextAsset localLanguageTextAsset = Resources.Load("localization/Localization_" +languageArray[Array.IndexOf(languageArray, localLanguage)]) as TextAsset;
        var readerKR = new System.IO.StreamReader(new System.IO.MemoryStream(localLanguageTextAsset.bytes), System.Text.Encoding.GetEncoding("euc-kr"));
        dictionary = JSONParser.ParseValue(readerKR.ReadToEnd()).CovertToDictionary();
        foreach (ILocalizationObsever observer in observers)
        {
            observer.Notify();
        }
    }

    public void registerObserver(ILocalizationObsever observer)
    {
        observers.Add(observer);
    }

    /// <summary>
    /// Missing keys come back unchanged, so an untranslated id shows as itself.
    /// </summary>
    public string GetLocalizedValue(string key)
    {
        if (dictionary.ContainsKey(key))
            return dictionary[key];
        else
            return key;
    }
}
