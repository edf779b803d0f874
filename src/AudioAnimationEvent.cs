/*
 * Passes the clip stored under the given name to the sound manager's PlaySingle.
 */
using UnityEngine;

public class AudioAnimationEvent : MonoBehaviour
{
    public void PlaySingle(string soundFileName)
    {
        SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[soundFileName]);
    }
}
