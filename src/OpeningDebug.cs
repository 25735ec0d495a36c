/*
 * Shows the opening conversation as soon as the scene starts.
 */
using UnityEngine;

public class OpeningDebug : MonoBehaviour
{
    private void Start()
    {
        FindObjectOfType<ConversationSceneManager>().ShowOpening();
    }
}
