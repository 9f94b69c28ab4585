using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The build overlay: the active team's units, and whether the upgrade list shows instead.
/// </summary>
public class LegionnaireList : MonoBehaviour
{
    public bool updateListActive;
    public List<GameObject> ActiveTeamList = new List<GameObject>();
}
