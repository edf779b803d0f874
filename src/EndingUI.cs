/*
 * Scrolls ending credits up the screen and reports when they are done. Init sets the text, waits
 * one frame, then places the text container just below view and starts scrolling. Scroll raises it
 * each frame until it reaches targetPositionY, then calls the end action. Holding a pointer
 * switches to fastScrollSpeed, and the skip button or back button ends the credits at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EndingUI : MonoBehaviour
{
    public float canvasWidth = 1920;
    public float widthRate = 0.5f;
    public float targetPositionY = 1080;
    public float scrollSpeed = 37.5f;
    public float fastScrollSpeed = 1;

    private RectTransform rectTransform;
    private UnityAction endAction;
    public RectTransform textContainer;
    public Text endingText;
    public Button skipButton;
    public OnPointerDownAndUp onPointerDownAndUp;

    private float currentScrollSpeed;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // With the defaults, 1920 × 0.5 gives 960, which becomes the panel's right offset, and the
        // skip button is moved right by the same 960.
        rectTransform.offsetMax = new Vector2(canvasWidth * widthRate, rectTransform.offsetMax.y);

        RectTransform skipButtonRd = skipButton.GetComponent<RectTransform>();
        skipButtonRd.anchoredPosition = new Vector2(skipButtonRd.anchoredPosition.x + canvasWidth * widthRate, skipButtonRd.anchoredPosition.y);
        skipButton.onClick.AddListener(SkipButtonEvent);

        // The first delegate runs on pointer down and the second on pointer up, so the fast speed
        // lasts only while the pointer is held.
        onPointerDownAndUp.Init(delegate {
            currentScrollSpeed = fastScrollSpeed;
        }, delegate {
            currentScrollSpeed = scrollSpeed;
        });
    }
    private void OnEnable()
    {
        currentScrollSpeed = scrollSpeed;
        BackButtonManager.instance.BackButtonAction = SkipButtonEvent;
    }

    public void Init(string contents, UnityAction endAction)
    {
        this.endAction = endAction;
        endingText.text = contents;

        // Parked at -targetPositionY for the frame before InitPosition repositions it.
        textContainer.anchoredPosition = new Vector2(textContainer.anchoredPosition.x, -targetPositionY);
        
        StartCoroutine("InitPosition");
    }
    public IEnumerator InitPosition()
    {
        // The container's height is read only after a frame has ended, after the newly set text
        // has been in place for a full frame.
        yield return new WaitForEndOfFrame();

        // Sets the top position to minus the container's height, so with a 2000-unit text the
        // start is -2000.
        textContainer.anchoredPosition = new Vector2(textContainer.anchoredPosition.x, -textContainer.sizeDelta.y);

        StartCoroutine("Scroll");
    }

    public IEnumerator Scroll()
    {
        // Moves at currentScrollSpeed units per second. From -2000 to 1080 at 37.5, this takes
        // about 82 seconds.
        while(textContainer.anchoredPosition.y < targetPositionY)
        {
            textContainer.anchoredPosition = new Vector2(textContainer.anchoredPosition.x, textContainer.anchoredPosition.y + (currentScrollSpeed * Time.deltaTime));
            yield return null;
        }
        End();
        
    }

    private void End()
    {
        endAction();
    }

    private void SkipButtonEvent()
    {
        SoundManager.instance.PlayButton();
        End();
        // Replaced with an empty delegate so a second back press does not run the end action
        // again.
        BackButtonManager.instance.BackButtonAction = delegate { return; };
    }

}
