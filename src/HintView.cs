/*
 * Fades in a hint 3 s after start unless the attack button was pressed before then. Pressing that
 * button at any time fades the hint out.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヒント案内を表示するクラス。
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class HintView : MonoBehaviour
{
    [SerializeField]
    private Button attackButton;

    private IEnumerator Start() {
        bool hasClicked = false;
        // The lambda captures hasClicked, so a click during the 3 s wait stops the hint from
        // appearing.
        attackButton.onClick.AddListener(() => {
            hasClicked = true;
            Hide();
        });

        yield return new WaitForSeconds(3);
        if (!hasClicked) {
            Show();
        }
    }

    private Coroutine Show()
    {
        return StartCoroutine(ShowCoroutine());
    }

    private Coroutine Hide()
    {
        return StartCoroutine(HideCoroutine());
    }

    private IEnumerator ShowCoroutine() {
        yield return ChangeVisbility(true);
    }

    private IEnumerator HideCoroutine() {
        yield return ChangeVisbility(false);
    }

    private IEnumerator ChangeVisbility(bool visible)
    {
        // Every fade takes 0.2 s, and the coroutine ends when the fade completes.
        yield return GetComponent<CanvasGroup>().DOFade(visible? 1.0f: 0.0f, 0.2f).WaitForCompletion();
    }
}
