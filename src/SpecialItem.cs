/*
 * Runs one placed special item. Init looks up its row to name, position and animate it, and
 * enabling the object sizes its colliders from the current sprite. GetId is the pickup path: it
 * plays the item's sound, passes the id to WorldManager.DisappearSpecialItem and returns the id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialItem : MonoBehaviour
{
    public const string STATE_ENABLE = "enable";
    public const string STATE_DISABLE = "disable";

    public string soundFileName;
    public BoxCollider2D boxCollider2D;
    public BoxCollider2D triggerBoxCollider2D;

    private string id;
    private SpriteRenderer spriteRenderer;
    private Animator animator;
    /// <summary>
    /// GetComponent replaces any boxCollider2D assigned in the inspector; triggerBoxCollider2D
    /// still has to come from the inspector.
    /// </summary>
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        animator = GetComponent<Animator>();
    }

    public void Init(string id, bool active)
    {
        this.id = id;

        // Both this lookup and the animator lookup below throw KeyNotFoundException for an unknown
        // id or file name.
        SpecialItemItem item = GameData.instance.SpecialItemDic[id];
        transform.name = item.id;

        transform.position = new Vector2(item.x, item.y);

        animator.runtimeAnimatorController = GameData.instance.RuntimeAnimatorControllerDic[item.runtimeAnimatorFileName];
        animator.Play(STATE_ENABLE);
        gameObject.SetActive(active);
    }

    private void OnEnable()
    {
        StartCoroutine("UpdateBoxColliderSize");
    }

    /// <summary>
    /// Reads the sprite only at the end of the frame. Example: sprite bounds of 1 by 2 give a solid
    /// collider of 1.5 by 3 and a trigger of 3 by 6. With no sprite, the solid collider is disabled
    /// and both sizes stay unchanged.
    /// </summary>
    public IEnumerator UpdateBoxColliderSize()
    {
        yield return new WaitForEndOfFrame();

        if (spriteRenderer.sprite != null)
        {
            boxCollider2D.enabled = true;
            boxCollider2D.size = new Vector2(spriteRenderer.sprite.bounds.size.x*1.5f, spriteRenderer.sprite.bounds.size.y*1.5f);
            triggerBoxCollider2D.size = new Vector2(spriteRenderer.sprite.bounds.size.x * 3f, spriteRenderer.sprite.bounds.size.y * 3f);
        }
        else
        {
            boxCollider2D.enabled = false;
        }
    }
    /// <summary>
    /// This is not a plain getter: every call plays the sound and asks for the item's removal
    /// again.
    /// </summary>
    public string GetId()
    {
        SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[soundFileName]);
        WorldManager.instance.DisappearSpecialItem(id);
        return id;
    }
}
