/*
 * Warning overlay. Play activates it before starting the attack animation, and idle resets the
 * animator and then deactivates it.
 */
using UnityEngine;


public class UnderAttackUI : MonoBehaviour {

    public const string STATE_UNDERATTACK_PLAY = "underattack_play";
    public const string STATE_UNDERATTACK_IDLE = "underattack_idle";
    Animator animator;

	void Awake () {
        animator = GetComponent<Animator>();
	}

    public void PlayUnderAttackAni()
    {
        gameObject.SetActive(true);
        animator.Play(STATE_UNDERATTACK_PLAY);
    }

    public void PlayUnderAttackIdleAni()
    {
        animator.Play(STATE_UNDERATTACK_IDLE);
        gameObject.SetActive(false);
    }
}
