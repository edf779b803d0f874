/*
 * Fades this object's Image to fully opaque, runs a callback while the screen is covered, fades
 * back to transparent, then deactivates itself. The timing fields set the seconds for each half.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FadeInFadeOutUI : MonoBehaviour
{
    public float fadeOutTime;
    public float fadeInTime;

    private Image image;
    private float t;
    private UnityAction fadeInAction;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    public void Init(UnityAction fadeInAction)
    {
        this.fadeInAction = fadeInAction;
        // Started by name from Init, and each call begins a new sequence with the callback passed
        // in.
        StartCoroutine("FadeOutFadeIn");
    }

    public IEnumerator FadeOutFadeIn()
    {
        yield return StartCoroutine(FadeOut());
        // Runs only after FadeOut has reached full opacity, so changes made here happen while the
        // screen is covered.
        fadeInAction();
        yield return StartCoroutine(FadeIn());

        this.gameObject.SetActive(false);
    }

    private IEnumerator FadeOut()
    {
        t = 0;

        float alpha = 0;
        while (alpha < 1)
        {
            // t grows by the frame's share of fadeOutTime. With a value of 0.5, a frame of 0.1 s
            // adds 0.2, so the fade takes about 5 frames, and Lerp clamps t at 1 to end the loop.
            t += Time.deltaTime / fadeOutTime;
            alpha = Mathf.Lerp(0, 1, t);

            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            yield return null;
        }
    }

    private IEnumerator FadeIn()
    {
        t = 0;

        float alpha = 1;
        while (alpha > 0)
        {
            // Mirrors FadeOut from opaque to clear over fadeInTime, and keeps the image's RGB
            // unchanged.
            t += Time.deltaTime / fadeInTime;
            alpha = Mathf.Lerp(1, 0, t);

            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            yield return null;
        }
    }

}
