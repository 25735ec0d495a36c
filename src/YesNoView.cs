/*
 * Modal yes/no prompt. It sets the message, fades in, waits for the first click on either button
 * and fades out. Only then does it run the yes or no action. A flag set by each button's own
 * listener records which one was pressed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections.Generic;
using UniRx;

[RequireComponent(typeof(CanvasGroup))]
public class YesNoView : MonoBehaviour
{
    [SerializeField]
    private Text text;

    [SerializeField]
    private Button yesButton;

    [SerializeField]
    private Button noButton;

    /// <summary>
    /// Returns the coroutine, so a caller can yield until the chosen action has run.
    /// </summary>
    public Coroutine Show(string message, float duration, UnityAction yesAction, UnityAction noAction)
    {
        return StartCoroutine(ShowCoroutine(message, duration, yesAction, noAction));
    }

    private IEnumerator ShowCoroutine(string message, float duration, UnityAction yesAction, UnityAction noAction)
    {
        text.text = message;

        var hasClickedYes = false;

        var canvasGroup = GetComponent<CanvasGroup>();

        // Earlier listeners are cleared first, so leftovers from an older prompt cannot change the
        // flag.
        yesButton.onClick.RemoveAllListeners();
        yesButton.onClick.AddListener(() => hasClickedYes = true);

        noButton.onClick.RemoveAllListeners();
        noButton.onClick.AddListener(() => hasClickedYes = false);

        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        // Waits for the first click on either button, one made during the fade-in too. The flag
        // listeners were registered earlier, so the flag is set by the time this resumes.
        var clicked = Observable.Merge(yesButton.onClick.AsObservable(), noButton.onClick.AsObservable()).First().ToYieldInstruction();
        yield return canvasGroup.DOFade(1.0f, duration).WaitForCompletion();
        yield return clicked;

        // Input turns off as soon as a choice is made, so a second click during the fade-out is
        // ignored.
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        yield return canvasGroup.DOFade(0, duration).WaitForCompletion();

        // The chosen action runs after the fade-out completes.
        if (hasClickedYes)
        {
            Debug.Log("OnClickedYes");
            yesAction();
        }
        else
        {
            Debug.Log("OnClickedNo");
            noAction();
        }
    }
}
