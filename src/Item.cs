/*
 * A world pickup built from item data. Init sets its id, name, sprite and position and sizes two
 * box colliders from the sprite's bounds. GetId plays the pickup sound, deactivates the object and
 * returns the id.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public BoxCollider2D boxCollider2D;
    public BoxCollider2D triggerBoxCollider2D;
    public string soundFileName;
    private string id;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Replaces any inspector value with this object's own BoxCollider2D, while
        // triggerBoxCollider2D keeps its inspector assignment.
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    public void Init(string itemId, Vector2 position, bool active)
    {
        this.id = itemId;
        ItemItem itemItem = GameData.instance.ItemDic[itemId];

        transform.name = itemItem.id;
        spriteRenderer.sprite = GameData.instance.SpriteFileDic[itemItem.spriteFileName];                    
        // The collider is 1.5 times the sprite bounds and the trigger 3 times, so a 1 by 2 unit
        // sprite gets 1.5 by 3 and 3 by 6.
        boxCollider2D.size = new Vector2(spriteRenderer.sprite.bounds.size.x * 1.5f,
                                                    spriteRenderer.sprite.bounds.size.y * 1.5f);
        triggerBoxCollider2D.size = new Vector2(spriteRenderer.sprite.bounds.size.x * 3f,
                                                    spriteRenderer.sprite.bounds.size.y * 3f);
        transform.position = position;
        gameObject.SetActive(active);
    }

    public string GetId()
    {
        SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[soundFileName]);
        // Each call deactivates the item, which consumes it; a later Init with active true shows
        // it again.
        gameObject.SetActive(false);
        return this.id;
    }
}
