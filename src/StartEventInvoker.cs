/*
 * Fires the inspector-configured UnityEvent once, when this component starts.
 */
using UnityEngine;
using UnityEngine.Events;

public class StartEventInvoker : MonoBehaviour {
    [SerializeField]
    private UnityEvent unityEvent;

    void Start()
    {
        unityEvent.Invoke();
    }
}
