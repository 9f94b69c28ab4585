using UnityEngine;

/// <summary>
/// Looked up by the other scripts; nothing of it is called beyond what MonoBehaviour gives.
/// </summary>
public class DataGatherer : MonoBehaviour
{
}
