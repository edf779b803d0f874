/*
 * Handles a click on a held ordinary item by opening the item-use popup with the item's localized
 * name and three callbacks. For an item that restores neither hunger nor life, the first action
 * only shows a can't-eat toast; otherwise it calls Player.UseItem. The second action discards the
 * item through SetItemId(null). The third callback is endAction itself, so every path restarts the
 * clocks that Player stopped.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerItemNormalState : PlayerItemState
{
    public override void ItemClick(Player player, UnityAction endAction)
    {
        player.TargetPositionToCurrentPosition();
        CanvasManager.instance.itemUsePopUpUI.gameObject.SetActive(true);
        var item = GameData.instance.ItemDic[player.GetItemId()];
        if (item.hungry == 0 && item.life == 0)
		{
            CanvasManager.instance.itemUsePopUpUI.Init(LocalizationManager.instance.GetLocalizedValue(GameData.instance.ItemDic[player.GetItemId()].nameLocalizationId), new UnityAction(() => {
                endAction();
                CanvasManager.instance.toastPopUpUI.gameObject.SetActive(true);
                CanvasManager.instance.toastPopUpUI.Init(LocalizationManager.instance.GetLocalizedValue("TOAST_POP_UI_CANT_EAT"));
            }),
                new UnityAction(() => {
                    player.SetItemId(null);
                    endAction();
                }), endAction);
            return;

        }
       
        CanvasManager.instance.itemUsePopUpUI.Init(LocalizationManager.instance.GetLocalizedValue(GameData.instance.ItemDic[player.GetItemId()].nameLocalizationId), new UnityAction(() => {
            player.UseItem();
            endAction();
        }),
                new UnityAction(() => {
                    player.SetItemId(null);
                    endAction();
                }), endAction);
    }
}
