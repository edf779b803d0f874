/*
 * Caches its renderer and collider in Awake, so SetSprite can later swap the save point's image.
 */
using UnityEngine;

public class SavePoint : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    BoxCollider2D boxCollider2D;
    private void Awake() {
        this.spriteRenderer = GetComponent<SpriteRenderer>();
        this.boxCollider2D = GetComponent<BoxCollider2D>();
    }
    public void SetSprite(Sprite sprite)
	{
        spriteRenderer.sprite = sprite;
	}
}
