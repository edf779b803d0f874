/*
 * Generic two-button popup. Init fills its texts and callbacks, and enabling the popup claims the
 * back key. Either button plays the click sound, runs its callback, hides the popup and restores
 * the previous back action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class PopUpUI : MonoBehaviour
{
    public Button exitButton;
    public Text contentsText;
    public Button okButton;
    public Text okText;

    UnityAction exitAction;
    UnityAction okAction;

    void Awake()
    {
        // Empty defaults let either button work before Init is called.
        exitAction = () => { };
        okAction = () => { };
        exitButton.onClick.AddListener(ExitButtonEvent);
        okButton.onClick.AddListener(OkButtonEvent);
    }

    private void OnEnable()
    {
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }

    /// <summary>
    /// Here the exit callback runs before the popup hides, and the back action is restored last.
    /// </summary>
    void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        exitAction();
        gameObject.SetActive(false);
        BackButtonManager.instance.SetPreviousAction();
    }

    void OkButtonEvent()
    {
        SoundManager.instance.PlayButton();
        // Restored before okAction, so a screen that okAction opens keeps the back action it sets.
        BackButtonManager.instance.SetPreviousAction();
        okAction();
        gameObject.SetActive(false);
    }

    public void Init(string contentsText, string okText, UnityAction exitAction, UnityAction okAction)
    {
        this.contentsText.text = contentsText;
        this.okText.text = okText;
        this.exitAction = exitAction;
        this.okAction = okAction;
    }
}
