// Stand-in for GameSparks' realtime session component: there is no realtime server here, so
// Disconnect only ends the (local) session and says so.
using UnityEngine;

public class GameSparksRTUnity : MonoBehaviour
{
    public void Disconnect()
    {
        Debug.Log("Realtime session disconnected");
    }
}
