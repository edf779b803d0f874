/*
 * While enabled, lets either the on-screen skip button or the device back button end the current
 * cut scene through the cut-scene manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutSceneDialougeSkipUI : MonoBehaviour
{
    public Button skipButton;

    void Awake()
    {
        skipButton.onClick.AddListener(SkipButtonEvent);
    }

    void OnEnable()
    {
        BackButtonManager.instance.BackButtonAction = SkipButtonEvent;
    }

    private void SkipButtonEvent()
    {
        SoundManager.instance.PlayButton();
        CutSceneManager.instance.EndCutScene();
        // After skipping, the back button becomes a no-op so that a second press cannot end the
        // cut scene again.
        BackButtonManager.instance.BackButtonAction = () => { };
    }
}
