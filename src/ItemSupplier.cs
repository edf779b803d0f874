/*
 * A world object that hands out items a limited number of times, as configured in its data entry.
 * Init loads position, supply count and animator controller. SupplyItem plays a sound, decrements
 * the count, penalizes NPC liking for steal sources and picks an item by weight. When the count
 * reaches zero it switches to the disable animation and hides the interaction icon, and
 * InitSupplyCount restores both. The circle collider is resized one frame after enabling or a
 * state change, to match the sprite the animator then shows, and is disabled when no sprite is
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemSupplier : MonoBehaviour
{
    public const string STATE_ENABLE = "enable";
    public const string STATE_DISABLE = "disable";
    public GameObject interactionIcon;
    public string itemSupplierSoundFileName;
    private string id;
    private int supplyCount;

    private SpriteRenderer spriteRenderer;
    private CircleCollider2D circleCollider2D;
    private Animator animator;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        circleCollider2D = GetComponent<CircleCollider2D>();
        animator = GetComponent<Animator>();
    }

    public void Init(string id, bool active)
    {
        this.id = id;
        ItemSupplierItem itemSupplierItem = GameData.instance.ItemSupplierDic[id];
        transform.name = itemSupplierItem.id;
        transform.position = new Vector2(itemSupplierItem.x, itemSupplierItem.y);
        // This reads the same entry as itemSupplierItem. The count is an int copy, so decrementing
        // it leaves the data untouched.
        this.supplyCount = GameData.instance.ItemSupplierDic[id].itemSupplierSupplyCount;
        animator.runtimeAnimatorController = GameData.instance.RuntimeAnimatorControllerDic[itemSupplierItem.runtimeAnimatorFileName];
        animator.Play(STATE_ENABLE);
        gameObject.SetActive(active);
    }

    void OnEnable()
    {
        // Runs every time the object becomes active, including through Init's SetActive(true).
        StartCoroutine("UpdateBoxColliderSize");        
    }

    public IEnumerator UpdateBoxColliderSize()
    {
        // Waiting until the frame ends lets the animator apply the newly played state's sprite
        // before its bounds are read.
        yield return new WaitForEndOfFrame();
        
        if(this.spriteRenderer.sprite != null)
        {
            this.circleCollider2D.enabled = true;
            // The radius is the sprite width over 2.2, a little under half, so a sprite 2.2 units
            // wide gets radius 1.
            this.circleCollider2D.radius = this.spriteRenderer.sprite.bounds.size.x / 2.2f;
        }
        else
        {
            this.circleCollider2D.enabled = false;
        }      
    }

    /// <summary>
    /// Refills to the configured count and reenables the animation, its collider and the icon.
    /// </summary>
    public void InitSupplyCount()
    {
        this.supplyCount = 
            GameData.instance.ItemSupplierDic[this.id].itemSupplierSupplyCount;
        this.animator.Play(STATE_ENABLE);
        this.StartCoroutine("UpdateBoxColliderSize");
        this.interactionIcon.SetActive(true);
    }

    // itemId
    public string SupplyItem()
    {
        if(this.supplyCount < 1)
        {
            // Null marks an empty supplier, and callers get it in place of an item id.
            return null;
        }
        
        SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[itemSupplierSoundFileName]);
        this.supplyCount--;

        // Taking the last item drops the count from 1 to 0, switches the state and hides the icon,
        // and that item is still returned below.
        if(this.supplyCount < 1) // 0
        {
            this.animator.Play(STATE_DISABLE);
            this.StartCoroutine("UpdateBoxColliderSize");
            this.interactionIcon.SetActive(false);
        }

        ItemSupplierItem itemSupplierItem = GameData.instance.ItemSupplierDic[this.id];

        if(itemSupplierItem.isSteal)
        {
            // Each item taken from a steal source lowers NPC liking by the system's configured
            // amount and shows a localized toast.
            NpcManager.instance.NpcLikeExpDec(GameData.instance.GetSystem().stealDecLikeExp);
            CanvasManager.instance.toastPopUpUI.gameObject.SetActive(true);
            CanvasManager.instance.toastPopUpUI.Init(LocalizationManager.instance.GetLocalizedValue("TOAST_POP_UI_STEAL"));
        }
        
        List<int> probabilities = new List<int>();

        foreach(SupplyItemDictionaryItem supplyItemDictionaryItem in itemSupplierItem.supplyItemArrays)
        {
            probabilities.Add(supplyItemDictionaryItem.probability);
        }

        // The weights are added in supplyItemArrays order, so the chosen index maps back to the
        // matching entry.
        int index = Util.Choose(probabilities.ToArray());

        return GameData.instance.ItemDic[itemSupplierItem.supplyItemArrays[index].itemId].id;
    }
}
