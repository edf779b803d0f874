/*
 * Fades a child icon's sprite in and out. Show activates the icon and fades its alpha from 0 to 1
 * over showTime. Hide fades it to 0 and deactivates it after the same span in real time.
 */
using UnityEngine;
using System.Collections;

public class InteractionIcon : MonoBehaviour
{
    public GameObject icon;
    public string ExitTag = "Player";
    public float showTime = 0.5f;

    private SpriteRenderer iconSpriteRenderer;

    void Awake()
    {
        this.icon.gameObject.SetActive(false);
        this.iconSpriteRenderer = this.icon.GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        // Alpha starts at 0, so the icon stays invisible until Show fades it in.
        this.iconSpriteRenderer.color = new Color(1, 1, 1, 0);
    }

    public void Show()  
    {   
        // A pending HideRoutine and its fade-out would otherwise still hide the icon.
        StopAllCoroutines();
        this.icon.gameObject.SetActive(true);
        this.iconSpriteRenderer.color = new Color(1, 1, 1, 0);
        StartCoroutine(Util.FadeTo(1, this.showTime, this.iconSpriteRenderer));
    }

    public void Hide()
    {
        this.StartCoroutine(HideRoutine());
    }

    public IEnumerator HideRoutine()
    {
        StartCoroutine(Util.FadeTo(0, this.showTime, iconSpriteRenderer));
        // The realtime wait keeps the deactivation time independent of Time.timeScale.
        yield return new WaitForSecondsRealtime(this.showTime);
        this.icon.SetActive(false);
    }
}
