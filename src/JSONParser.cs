/*
 * Parses localization JSON text with JsonUtility and turns its items into an id-to-value
 * dictionary. ParseValue must come first, because CovertToDictionary reads the data it stored.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a localization table ({"items":[{"key":..,"value":..}]}) into key -> value.
/// </summary>
public class JSONParser
{
    private LocalizationData localizationData;

    public static JSONParser ParseValue(string text)
    {
        return new JSONParser() { localizationData = JsonUtility.FromJson<LocalizationData>(text) };
    }

    public Dictionary<string, string> CovertToDictionary()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        for (int i = 0; i < localizationData.GetItem().Length; i++)
        {
            // A key that appears twice in the file throws from Dictionary.Add.
            dictionary.Add(localizationData.GetId(i), localizationData.GetItem()[i].value);
        }
        return dictionary;
    }
}
