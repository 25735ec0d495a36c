/*
 * Opens the dead conversation as soon as the scene starts.
 */
using UnityEngine;

public class DeadDebug : MonoBehaviour
{
	void Start () {
        FindObjectOfType<ConversationSceneManager>().ShowDead();
	}
}
