/*
 * Strategy base that Player selects per held item to handle item clicks.
 */
using UnityEngine.Events;

public abstract class PlayerItemState
{
    public abstract void ItemClick(Player player, UnityAction endAction);
}
