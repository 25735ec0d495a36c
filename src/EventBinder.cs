/*
 * Holds an inspector-configured UnityEvent so that a Button's onClick can call Invoke to fire
 * every listener on it.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Button#onClickとして利用するためのクラス。
/// </summary>
public class EventBinder : MonoBehaviour {
    [SerializeField]
    private UnityEvent unityEvent;

    public UnityEvent UnityEvent
    {
        get
        {
            return unityEvent;
        }
    }

    public void Invoke()
    {
        unityEvent.Invoke();
    }
}
