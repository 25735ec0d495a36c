/*
 * Fades three sprites in or out as a spotlight. Show tweens the circle to white over the full
 * duration and the back and front to half-transparent white during the second half. Hide fades
 * back and circle to clear over the full duration and front over the second half. Each coroutine
 * only waits the duration, so yielding on the returned Coroutine waits for the tweens.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TargetLight : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer back;
    [SerializeField]
    SpriteRenderer circle;
    [SerializeField]
    SpriteRenderer front;

    public Coroutine Show(float duration)
    {
        return StartCoroutine(ShowCoroutine(duration));
    }

    IEnumerator ShowCoroutine(float duration)
    {
        back.DOColor(new Color(1, 1, 1, 0.5f), duration / 2)
            .SetDelay(duration / 2)
            .SetEase(Ease.Linear);
        circle.DOColor(Color.white, duration)
            .SetEase(Ease.Linear);
        front.DOColor(new Color(1, 1, 1, 0.5f), duration / 2)
            .SetDelay(duration / 2)
            .SetEase(Ease.Linear);
        yield return new WaitForSeconds(duration);
    }

    public Coroutine Hide(float duration)
    {
        return StartCoroutine(HideCoroutine(duration));
    }

    IEnumerator HideCoroutine(float duration)
    {
        back.DOColor(Color.clear, duration)
            .SetEase(Ease.Linear);
        circle.DOColor(Color.clear, duration)
            .SetEase(Ease.Linear);
        front.DOColor(Color.clear, duration / 2)
            .SetDelay(duration / 2)
            .SetEase(Ease.Linear);
        yield return new WaitForSeconds(duration);
    }
}
