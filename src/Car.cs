/*
 * Switches a car sprite between four facings and plays its sound when a Player-tagged collider
 * enters its trigger. Each Update method first turns off all four colliders and then enables its
 * own, so after any of them exactly one facing collider is active. Only two sprites exist; the
 * other two facings are these sprites mirrored with flipX. SetActiveAniamtor pauses or resumes the
 * animator.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public GameObject leftBottomCollider;
    public GameObject leftTopCollider;
    public GameObject rightBottomCollider;
    public GameObject rightTopCollider;
    public Sprite leftBottomSprite;
    public Sprite rightTopSprite;
    public string carSoundFileName;
    public const string TAG_PLAYER = "Player";
    private SpriteRenderer spriteRenderer;
    private Animator animator;
    
    void Awake()
    {   
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
    }

    public void UpdateLeftBottom()
    {
        ActiveFalseAllCollider();
        spriteRenderer.sprite = leftBottomSprite;
        spriteRenderer.flipX = false;
        leftBottomCollider.SetActive(true);
    }
    
    public void UpdateLeftTop()
    {
        ActiveFalseAllCollider();
        // Both top facings use the right-top sprite, and left-top is that sprite mirrored.
        spriteRenderer.sprite = rightTopSprite;
        spriteRenderer.flipX = true;
        leftTopCollider.SetActive(true);
    }
    
    public void UpdateRightBottom()
    {
        ActiveFalseAllCollider();
        // Right-bottom reuses the left-bottom sprite, mirrored horizontally.
        spriteRenderer.sprite = leftBottomSprite;
        spriteRenderer.flipX = true;
        rightBottomCollider.SetActive(true);
    }

    public void UpdateRightTop()
    {
        ActiveFalseAllCollider();
        spriteRenderer.sprite = rightTopSprite;
        spriteRenderer.flipX = false;
        rightTopCollider.SetActive(true);
    }

    private void ActiveFalseAllCollider()
    {
        leftBottomCollider.SetActive(false);
        leftTopCollider.SetActive(false);
        rightBottomCollider.SetActive(false);
        rightTopCollider.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision) 
    {
        if(collision.tag.Equals(TAG_PLAYER))
        {
            SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[carSoundFileName]);
        }
    }

    public void SetActiveAniamtor(bool active)
    {
        if(active)
        {
            // Speed 1 plays at normal rate, and speed 0 freezes the animation on its current
            // frame.
            animator.speed = 1;
        }
        else 
        {
            animator.speed = 0;            
        }
    }
}
