/// <summary>
/// 최종수정일 : 2023-10-9
/// 기능 : Npc 아이템 버튼 기능
/// </summary>
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item button that plays the click sound and runs whatever callback Init last stored, showing a
/// sprite that can be swapped later.
/// </summary>
public class NpcLikeItemButtonUI : MonoBehaviour
{
    private Button itemButton;
    private UnityEngine.Events.UnityAction buttonAction;
    public void Init(Sprite sprite, UnityEngine.Events.UnityAction buttonAction)
    {
        itemButton = GetComponent<Button>();
        this.buttonAction = buttonAction;
        // Removing before adding keeps a single listener when Init is called again on the same
        // button, so one click runs the new callback once.
        itemButton.onClick.RemoveListener(ItemButtonEvent);
        itemButton.onClick.AddListener(ItemButtonEvent);
        UpdateItemSprite(sprite);
    }
    public void UpdateItemSprite(Sprite sprite)
    {
        itemButton.image.sprite = sprite;
    }
    private void ItemButtonEvent()
    {
        SoundManager.instance.PlayButton();
        buttonAction();
    }
}
