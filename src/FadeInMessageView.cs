/*
 * Plays a message that slides up into place while fading in over 0.5 s, stays for 1.5 s, then
 * fades out over 0.2 s.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// フェードインメッセージを表示するクラス。
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class FadeInMessageView : MonoBehaviour
{
    public Coroutine Show()
    {
        return StartCoroutine(ShowCoroutine());
    }

    private IEnumerator ShowCoroutine() {
        var originalPosition = transform.position;
        var canvasGroup = GetComponent<CanvasGroup>();

        float beginDuration = 0.5f;
        // Screen.height / 20 is integer division, so a 1334-pixel-high screen shifts by 66, not
        // 66.7.
        transform.position -= (Screen.height / 20) * Vector3.up;
        transform.DOMove(originalPosition, beginDuration);
        canvasGroup.DOFade(1, beginDuration);
        yield return new WaitForSeconds(beginDuration);
        yield return new WaitForSeconds(1.5f);
        yield return canvasGroup.DOFade(0, 0.2f).WaitForCompletion();

        
    }
}
