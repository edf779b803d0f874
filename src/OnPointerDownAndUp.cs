using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Runs one action when the pointer goes down on this object and another when it goes up.
/// </summary>
public class OnPointerDownAndUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private UnityAction downAction;
    private UnityAction upAction;

    public void Init(UnityAction downAction, UnityAction upAction)
    {
        this.downAction = downAction;
        this.upAction = upAction;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        downAction();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        upAction();
    }
}
