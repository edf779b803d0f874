/*
 * Shows the portrait of the NPC being spoken to behind the dialogue, and plays shake or idle
 * animator states on it. The shake also triggers a device vibration. The animator is cached in
 * Awake and used by both play methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueBackgroundUI : MonoBehaviour
{
    public const string STATE_SHAKE = "dialoguebackground_shake";
    public const string STATE_IDLE = "dialoguebackground_idle";
    public Image portrait;
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Looks the id up among the NPC pool keys. A match shows that NPC's portrait sprite; any other
    /// id hides the portrait. The likeLevel argument is not read here.
    /// </summary>
    public void SetPortrait(string npcId, int likeLevel)
    {
        List<string> npcIdList = new List<string>();
        foreach (string id in NpcManager.instance.NpcPool.Keys)
        {
            npcIdList.Add(id);
        }
        if (npcIdList.Contains(npcId))
        {
            string portraitSpriteId = NpcManager.instance.NpcPool[npcId].GetPortraitSpriteId();
            // The sprite id returned by the NPC must exist in the sprite dictionary, or this
            // lookup throws.
            portrait.sprite = GameData.instance.SpriteFileDic[portraitSpriteId];
            portrait.gameObject.SetActive(true);
        }
        else
        {
            portrait.gameObject.SetActive(false);
        }
    }

    public void PlayPortraitShakeAni()
    {
        animator.Play(STATE_SHAKE);
        // Vibration is paired with the shake only; the idle state does not vibrate.
        Util.Vibe();
    }

    public void PlayPortraitIdleAni()
    {
        animator.Play(STATE_IDLE);
    }
}
