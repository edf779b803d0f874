/*
 * Types one cut-scene line into a text box, one character at a time, and shows the speaker and an
 * optional portrait. Init fills the fields and starts the typing coroutine. The skip button stops
 * the typing and shows the whole line at once. Both paths end with the end button visible, and
 * pressing it hides the panel and runs the callback given to Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CutSceneDialogueUI : MonoBehaviour
{
    public Text contentsText;
    public Text speakerText;
    public Button contentsEndButton;
    public Button contentsSkipButton;
    public Image contentsEndImage;
    public Image portraitImage;
    /// <summary>
    /// Callback supplied by Init and invoked once the player presses the end button; it must be
    /// non-null by then.
    /// </summary>
    public UnityEngine.Events.UnityAction contentsEndAction;
    public float typingInterval = 0.1f;

    private CutSceneDialogueItem cutSceneDialogueItem;
    /// <summary>
    /// Full localized line; the coroutine and the skip handler both read it.
    /// </summary>
    private string contents;

    void Awake()
    {
        contentsEndButton.onClick.AddListener(ContentEndButtonEvent);
        contentsSkipButton.onClick.AddListener(ContentsSkipButtonEvent);
    }

    void OnEnable()
    {
        // Clears the previous line on show, since the typing coroutine appends to whatever text is
        // already there.
        contentsText.text = "";
        speakerText.text = "";
    }

    /// <summary>
    /// Call while the object is active: coroutines cannot start on an inactive GameObject, and
    /// activating it afterwards would let OnEnable clear the speaker text set here.
    /// </summary>
    public void Init(CutSceneDialogueItem cutSceneDialogueItem, UnityEngine.Events.UnityAction contentsEndAction)
    {
        this.cutSceneDialogueItem = cutSceneDialogueItem;
        this.contentsEndAction = contentsEndAction;
        this.contents = LocalizationManager.instance.GetLocalizedValue(cutSceneDialogueItem.contentLocalizationId);
        speakerText.text = LocalizationManager.instance.GetLocalizedValue(cutSceneDialogueItem.speakerLocalizationId);
        // An empty sprite name means no portrait; any other name must be a key in the sprite
        // dictionary, or the lookup throws.
        if (cutSceneDialogueItem.spriteFileName.Equals(""))
        {
            portraitImage.gameObject.SetActive(false);
        }
        else
        {
            portraitImage.sprite = GameData.instance.SpriteFileDic[cutSceneDialogueItem.spriteFileName];
            portraitImage.gameObject.SetActive(true);
        }
        // Starts each line in typing mode: only the skip button is usable until the text is
        // complete.
        contentsEndButton.gameObject.SetActive(false);
        contentsEndImage.gameObject.SetActive(false);
        contentsSkipButton.gameObject.SetActive(true);
        // Started by name so that StopCoroutine with the same string in the skip handler can stop
        // it.
        StartCoroutine("AppendContents");
    }

    private void ContentEndButtonEvent()
    {
        SoundManager.instance.PlayButton();
        gameObject.SetActive(false);
        // The panel is hidden first, so the callback can show the next line or activate this panel
        // again.
        contentsEndAction();
    }

    private void ContentsSkipButtonEvent()
    {
        StopCoroutine("AppendContents");
        contentsText.text = contents;
        contentsSkipButton.gameObject.SetActive(false);
        contentsEndImage.gameObject.SetActive(true);
        contentsEndButton.gameObject.SetActive(true);
    }

    private void CutSceneSkipButtonEvent()
    {
        SoundManager.instance.PlayButton();
        gameObject.SetActive(false);
        CutSceneManager.instance.EndCutScene();
    }

    private IEnumerator AppendContents()
    {
        for (int i = 0; i < contents.Length; i++)
        {
            contentsText.text = string.Format("{0}{1}", contentsText.text, contents[i]);
            // Uses real time, so typing continues even when timeScale is zero; for example, 20
            // characters at 0.1 s take about 2 seconds.
            yield return new WaitForSecondsRealtime(typingInterval);
        }
        contentsSkipButton.gameObject.SetActive(false);
        contentsEndButton.gameObject.SetActive(true);
        contentsEndImage.gameObject.SetActive(true);
    }
}
