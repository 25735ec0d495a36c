/*
 * Turns a button click into something a coroutine can wait on. A temporary listener sets a flag,
 * `WaitUntil` resumes on it, and the listener is removed after the first click.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class OnClickCoroutine
{
    public static Coroutine UntilOnClick(this Button button)
    {
        // Runs on the button's own MonoBehaviour, so the wait is tied to that object's lifetime.
        return button.StartCoroutine(UntilOnClickCoroutine(button));
    }

    public static IEnumerator UntilOnClickCoroutine(this Button button)
    {
        bool clicked = false;
        UnityAction onClick = () => { clicked = true; };
        button.onClick.AddListener(onClick);
        yield return new WaitUntil(() => clicked);
        button.onClick.RemoveListener(onClick);
    }
}
