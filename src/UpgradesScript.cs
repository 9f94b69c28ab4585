using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The upgrades a unit can take, by tier.
/// </summary>
public class UpgradesScript : MonoBehaviour
{
    public List<GameObject> list = new List<GameObject>();
}
