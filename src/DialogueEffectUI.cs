/*
 * Plays a short reaction effect over the dialogue window: heart, bad or fist. Each method
 * activates this object and the matching image, then plays the animator state with the same name.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueEffectUI : MonoBehaviour
{
    public const string STATE_HEART_UP = "dialogueeffect_heart_up";
    public const string STATE_BAD_UP = "dialogueeffect_bad_up";
    public const string STATE_FIST_UP = "dialogueeffect_fist_up";
    public Image dialogueWindowImage;
    public Image heartImage;
    public Image badImage;
    public Image fistImage;
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Activating the object first also makes sure Awake has run and cached the animator before
    /// Play is called.
    /// </summary>
    public void PlayHeartUpAni()
    {
        gameObject.SetActive(true);
        // Only the matching image is turned on here; none of the three methods turns images off
        // again.
        heartImage.gameObject.SetActive(true);
        animator.Play(STATE_HEART_UP);
    }

    public void PlayBadUpAni()
    {
        gameObject.SetActive(true);
        badImage.gameObject.SetActive(true);
        animator.Play(STATE_BAD_UP);
    }

    public void PlayFistUpAni()
    {
        gameObject.SetActive(true);
        fistImage.gameObject.SetActive(true);
        animator.Play(STATE_FIST_UP);
    }
}
