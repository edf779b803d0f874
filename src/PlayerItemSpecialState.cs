/*
 * Handles a click on a held special item. The item-use popup takes its name from SpecialItemDic,
 * and both actions only run endAction and show a toast, can't-eat or can't-drop, so the special
 * item stays in hand.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerItemSpecialState : PlayerItemState
{
    public override void ItemClick(Player player, UnityAction endAction)
    {
        player.TargetPositionToCurrentPosition();
        CanvasManager.instance.itemUsePopUpUI.gameObject.SetActive(true);
        CanvasManager.instance.itemUsePopUpUI.Init(LocalizationManager.instance.GetLocalizedValue(GameData.instance.SpecialItemDic[player.GetItemId()].nameLocalizationId), new UnityAction(() => {
            endAction();
            CanvasManager.instance.toastPopUpUI.gameObject.SetActive(true);
            CanvasManager.instance.toastPopUpUI.Init(LocalizationManager.instance.GetLocalizedValue("TOAST_POP_UI_CANT_EAT"));
        }),
                new UnityAction(() => {
                    endAction();
                    CanvasManager.instance.toastPopUpUI.gameObject.SetActive(true);
                    CanvasManager.instance.toastPopUpUI.Init(LocalizationManager.instance.GetLocalizedValue("TOAST_POP_UI_CANT_DROP"));
                }), endAction);
    }
}
