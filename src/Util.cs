/*
 * Static helpers for the managers: name-keyed prefab lookups, loading JSON game data from
 * StreamingAssets into id-keyed dictionaries, pools of instantiated prefabs, fading a sprite's
 * alpha, vibrating when enabled, and weighted random choice. LoadFileSecurity and FadeTo are
 * coroutines and do nothing unless they are run with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Shared helpers: data loading, object pools, fading, weighted choice and vibration.
/// </summary>
public static class Util
{
    public static void ArrayToDictionary<T>(T[] assets, Dictionary<string, T> dictionary) where T : Object
    {
        for (int i = 0; i < assets.Length; i++)
        {
            // Keys are the asset names, which CutSceneItem.objectFileName and
            // EndingItem.objectFileName look up. Two assets with the same name throw from Add.
            dictionary.Add(assets[i].name, assets[i]);
        }
    }

    /// <summary>
    /// Reads StreamingAssets/fileName.json and adds every item under its id.
    /// </summary>
    public static IEnumerator LoadFileSecurity<TData, TItem>(string fileName, Dictionary<string, TItem> dictionary)
        where TData : IGameItem<TItem>
        where TItem : IArrayToDictionary
    {
        string path = Path.Combine(Application.streamingAssetsPath, fileName + ".json");
        string text;
        // A path with a scheme, as on Android where StreamingAssets sits inside the package,
        // cannot be read with File, so it goes through UnityWebRequest.
        if (path.Contains("://"))
        {
            UnityWebRequest www = UnityWebRequest.Get(path);
            yield return www.SendWebRequest();
            text = www.downloadHandler.text;
        }
        else
        {
            text = File.ReadAllText(path);
        }

        TData data = JsonUtility.FromJson<TData>(text);
        data.ItemArrayToDictionary();
        for (int i = 0; i < data.GetItem().Length; i++)
        {
            dictionary.Add(data.GetId(i), data.GetItem()[i]);
        }
    }

    public static void Vibe()
    {
        // A missing key counts as enabled, so vibration is on until the player turns it off.
        if (SecurityPlayerPrefs.GetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_VIBE, true))
        {
            Handheld.Vibrate();
        }
    }

    public static List<T> CreatePool<T>(GameObject prefab, int count, Transform parent = null) where T : Component
    {
        List<T> pool = new List<T>();
        for (int i = 0; i < count; i++)
        {
            pool.Add(Instantiate<T>(prefab, parent));
        }
        return pool;
    }

    public static Dictionary<string, T> CreatePool<T, S>(GameObject prefab, Dictionary<string, S>.KeyCollection keys, Transform parent) where T : Component
    {
        Dictionary<string, T> pool = new Dictionary<string, T>();
        foreach (string key in keys)
        {
            pool.Add(key, Instantiate<T>(prefab, parent));
        }
        return pool;
    }

    private static T Instantiate<T>(GameObject prefab, Transform parent) where T : Component
    {
        GameObject gameObject = Object.Instantiate(prefab);
        // Without a parent, the object stays at the scene root.
        if (parent != null)
        {
            gameObject.transform.SetParent(parent);
        }
        // Returns null if the prefab has no T component.
        return gameObject.GetComponent<T>();
    }

    public static IEnumerator FadeTo(float alpha, float time, SpriteRenderer spriteRenderer)
    {
        float startAlpha = spriteRenderer.color.a;
        // t grows by this frame's share of time. With time 0.5 at 60 fps it rises about 0.033 a
        // frame, so the fade takes about 30 frames. The final line sets the exact alpha because t
        // stops short of 1.
        for (float t = 0; t < 1; t += Time.deltaTime / time)
        {
            Color color = spriteRenderer.color;
            spriteRenderer.color = new Color(color.r, color.g, color.b, Mathf.Lerp(startAlpha, alpha, t));
            yield return null;
        }
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
    }

    /// <summary>
    /// Weighted random index: weights {1, 3} give index 1 three times in four.
    /// </summary>
    public static int Choose(int[] weights)
    {
        int total = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            total += weights[i];
        }

        // The int Range excludes its maximum, so point runs from 0 to total-1. With weights {1,
        // 3}, point 0 gives index 0, and points 1, 2 and 3 give index 1 after 1 is subtracted.
        int point = Random.Range(0, total);
        for (int i = 0; i < weights.Length; i++)
        {
            if (point < weights[i])
            {
                return i;
            }
            point -= weights[i];
        }
        // With all weights zero, Range(0, 0) gives 0, no index passes, and the last index is
        // returned. An empty array gives -1.
        return weights.Length - 1;
    }
}
