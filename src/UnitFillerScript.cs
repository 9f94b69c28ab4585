using UnityEngine;

public class UnitFillerScript : MonoBehaviour
{
    /// <summary>
    /// Shows every unit entry under this object again.
    /// </summary>
    public void ActivateAll()
    {
        foreach (Transform unit in transform)
        {
            unit.gameObject.SetActive(true);
        }
    }
}
