/*
 * Message overlay that sets its text and fades its CanvasGroup in or out. Each method returns the
 * tween, so callers can yield WaitForCompletion to sequence steps.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class SingleMessageView : MonoBehaviour
{
    [SerializeField]
    private Text text;

    public Tweener Show(float duration, string message)
    {
        text.text = message;

        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        return canvasGroup.DOFade(1.0f, duration);
    }

    /// <summary>
    /// Input is turned off at the start of the fade-out, not at its end.
    /// </summary>
    public Tweener Hide(float duration)
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        return canvasGroup.DOFade(0, duration);
    }
}
