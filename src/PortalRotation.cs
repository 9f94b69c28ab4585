using UnityEngine;

public class PortalRotation : MonoBehaviour
{
    /// <summary>
    /// Negative values reverse the turn.
    /// </summary>
    public float speed = 10.0f;
    // Update is called once per frame
    void Update()
    {
        // Scaling by deltaTime makes speed degrees per second.
        transform.Rotate(Vector3.back, speed * Time.deltaTime);
    }
}
