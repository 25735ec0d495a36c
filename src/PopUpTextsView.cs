/*
 * Each Play call spawns a prefab text under this object. A coroutine then moves it up by rise
 * while fading it to clear over duration, and destroys it when the fade ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pops up texts such as damage numbers: each rises and fades, then is destroyed.
/// </summary>
public class PopUpTextsView : MonoBehaviour
{
    [SerializeField]
    private Text textPrefab;

    [SerializeField]
    private float rise = 0.5f;

    [SerializeField]
    private float duration = 0.6f;

    public void Play(int value)
    {
        Play(value.ToString());
    }

    public void Play(string message)
    {
        var text = Instantiate(textPrefab, transform);
        text.text = message;
        StartCoroutine(PlayCoroutine(text));
    }

    private IEnumerator PlayCoroutine(Text text)
    {
        text.transform.DOLocalMove(text.transform.localPosition + rise * Vector3.up, duration);
        // Only the fade is waited on; the rise runs alongside it over the same duration.
        yield return text.DOColor(Color.clear, duration).WaitForCompletion();
        Destroy(text.gameObject);
    }
}
