/*
 * Animates a Text like a typewriter: after a short pause and a scale pop, it reveals the text one
 * character at a time, then pulses again with a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//업적용 효과
public class UITyper : MonoBehaviour
{
    private Text text;

    /// <summary>
    /// Holds the starting scale, read in Typing, so each pop returns to it.
    /// </summary>
    private float padding = 1f;
    private int signCount = 0;

    private void Awake()
    {
        text = GetComponent<Text>();
    }

    /// <summary>
    /// Realtime waits make the timing ignore Time.timeScale. speed is the delay per character; for
    /// example, 0.05 s shows 20 characters per second.
    /// </summary>
    public IEnumerator Typing(float speed)
    {
        padding = gameObject.transform.localScale.x;

        yield return new WaitForSecondsRealtime(0.5f);
        gameObject.transform.localScale = new Vector3(padding + 0.3f, padding + 0.3f, padding + 0.3f);
        yield return new WaitForSecondsRealtime(0.1f);
        gameObject.transform.localScale = new Vector3(padding, padding, padding);

        yield return new WaitForSecondsRealtime(0.2f);
        string contents = text.text;
        while (signCount < contents.Length)
        {
            signCount += 1;
            text.text = contents.Substring(0, signCount);
            yield return new WaitForSecondsRealtime(speed);
        }
        StartCoroutine(AccSoundPlay(padding));
    }

    /// <summary>
    /// A 0.05 scale bump lasting 0.15 s, played alongside the sound effect.
    /// </summary>
    IEnumerator AccSoundPlay(float padding)
    {
        yield return new WaitForSecondsRealtime(0.15f);
        gameObject.transform.localScale = new Vector3(padding + 0.05f, padding + 0.05f, padding + 0.05f);
        SoundManager.instance.PlaySingleShake("gameSound_synthetic_bar");
        yield return new WaitForSecondsRealtime(0.15f);
        gameObject.transform.localScale = new Vector3(padding, padding, padding);
    }
}
