using UnityEngine;
using UnityEngine.UI;

public class TextAnimation : MonoBehaviour
{
    /// <summary>
    /// Shows the message in this object's Text.
    /// </summary>
    public void pushText(string message)
    {
        GetComponent<Text>().text = message;
    }
}
