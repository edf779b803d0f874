// Stand-in for an ad playing over the game: its end is reported on the next frame (the ad services are not on this machine).
using UnityEngine;

internal class AdPlayback : MonoBehaviour
{
    System.Action end;

    public static void Run(System.Action end)
    {
        var go = new GameObject("AdPlayback");
        Object.DontDestroyOnLoad(go);
        go.AddComponent<AdPlayback>().end = end;
    }

    void Update()
    {
        var e = end;
        end = null;
        Destroy(gameObject);
        e?.Invoke();
    }
}
