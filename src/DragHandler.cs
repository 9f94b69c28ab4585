using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// The item being dragged now, or null.
    /// </summary>
    public static GameObject itemBeingDragged;

    public void OnBeginDrag(PointerEventData eventData)
    {
        itemBeingDragged = gameObject;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        itemBeingDragged = null;
    }
}
