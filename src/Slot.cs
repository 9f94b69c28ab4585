using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Darkens an empty slot while an item is dragged over it and restores its original colour on exit.
/// </summary>
public class Slot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public int totalWorth;
    public Color startColor;
    private Color changeColor;
    private Image image;
    /// <summary>
    /// The first child is the held item, or null when there are no children.
    /// </summary>
    public GameObject Item
    {
        get
        {
            if (transform.childCount > 0)
            {
                return transform.GetChild(0).gameObject;
            }
            return null;
        }
    }
    // Use this for initialization
    void Start()
    {
        image = GetComponent<Image>();
        // ResetImages reads this captured colour to restore all slots.
        startColor = image.color;
        changeColor = new Color(0.2f, 0.2f, 0.2f, 0.8f);
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        if (DragHandler.itemBeingDragged != null)
        {
            ChangeColor();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (DragHandler.itemBeingDragged != null)
        {
            ResetColor();
        }
    }

    public void ResetColor()
    {
        image.color = startColor;
    }

    public void ChangeColor()
    {
        // `!Item` uses Unity's object truthiness, so only an empty slot is highlighted.
        if (DragHandler.itemBeingDragged != null && !Item)
        {
            image.color = changeColor;
        }
    }
}
