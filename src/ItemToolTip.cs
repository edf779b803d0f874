/*
 * Holds a sprite renderer whose sprite callers swap to show an item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemToolTip : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public void SetItemSprite(Sprite sprite)
    {
        this.spriteRenderer.sprite = sprite;
    }
}
