/*
 * A one-shot tap effect: Show scales the object from zero to full size over 0.2 s and then
 * destroys it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class TapReaction : MonoBehaviour {
    public Coroutine Show() {
        return StartCoroutine(ShowCorutonine());
    }

    private IEnumerator ShowCorutonine() {
        transform.localScale = Vector3.zero;
        yield return transform.DOScale(1.0f * Vector3.one, 0.2f).WaitForCompletion();

        Destroy(gameObject);
    }
}
