using UnityEngine;

public class ClickHandler : MonoBehaviour
{
    public GameObject ClickedTarget;
    /// <summary>
    /// What the info panel shows.
    /// </summary>
    public BaseBehaviour infoTarget;

    public void ChangeInfoTarget(BaseBehaviour target)
    {
        infoTarget = target;
    }
}
