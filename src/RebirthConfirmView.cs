/*
 * Confirmation panel with Yes and No buttons, shown and hidden by fading its CanvasGroup over 0.25
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class RebirthConfirmView : MonoBehaviour
{
    [SerializeField]
    private Button yesButton;

    [SerializeField]
    private Button noButton;

    private CanvasGroup canvasGroup;

    /// <summary>
    /// Replaces the old listeners on each call, so only the actions from the latest Show run.
    /// </summary>
    public void Show(UnityAction onClickYes, UnityAction onClickNo)
    {
        ChangeVisibility(true);
        yesButton.onClick.RemoveAllListeners();
        yesButton.onClick.AddListener(onClickYes);
        noButton.onClick.RemoveAllListeners();
        noButton.onClick.AddListener(onClickNo);
    }

    public void Hide()
    {
        ChangeVisibility(false);
    }

    /// <summary>
    /// Interactivity and raycast blocking switch at once, while the alpha animates, so a hidden
    /// panel stops taking clicks before it has faded out.
    /// </summary>
    private void ChangeVisibility(bool visible)
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = visible;
        canvasGroup.blocksRaycasts = visible;
        canvasGroup.DOFade(visible ? 1.0f : 0.0f, 0.25f);
    }
}
