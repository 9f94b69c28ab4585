using UnityEngine;

public class GameFlowScript : MonoBehaviour
{
    /// <summary>
    /// Set by the difficulty buttons, or taken from the network in a multiplayer game.
    /// </summary>
    public float Difficulty = 1;
    public int round;

    public void StartFirstStart()
    {
        round = 1;
        print("Round " + round + " started");
    }
}
