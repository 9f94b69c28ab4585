/*
 * Restores every slot image under the first child to the startColor of the first slot, so at least
 * one slot must exist.
 */
using UnityEngine;
using UnityEngine.UI;


public class ResetImages : MonoBehaviour
{
    private GameObject Slots;

    private Color startColor;

    public void ChangeColorToStartColor()
    {
        startColor = transform.GetChild(0).transform.GetChild(0).GetComponent<Slot>().startColor;
        Slots = transform.GetChild(0).gameObject;
        for (int i = 0; i < Slots.transform.childCount; i++)
        {
            Slots.transform.GetChild(i).GetComponent<Image>().color = startColor;
        }
        
    }
}
