/*
 * Asks whether to watch a video ad. Show fades a CanvasGroup in over 0.25 s and binds the two
 * given actions to the yes and no buttons, and Hide fades it out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 動画広告を見るか確認するクラス。
/// </summary>
public class AdsConfirmView : MonoBehaviour {
    [SerializeField]
    private Button yesButton;

    [SerializeField]
    private Button noButton;

    private CanvasGroup canvasGroup;

    /// <summary>
    /// 表示する
    /// </summary>
    public void Show(UnityEngine.Events.UnityAction onClickYes, UnityEngine.Events.UnityAction onClickNo) {
        ChangeVisibility(true);
        // Listeners are cleared first so each Show leaves only the latest callbacks, not ones from
        // earlier calls.
        yesButton.onClick.RemoveAllListeners();
        yesButton.onClick.AddListener(onClickYes);
        noButton.onClick.RemoveAllListeners();
        noButton.onClick.AddListener(onClickNo);
    }

    /// <summary>
    /// 非表示にする
    /// </summary>
    public void Hide() {
        ChangeVisibility(false);
    }

    private void ChangeVisibility(bool visible) {
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = visible;
        canvasGroup.blocksRaycasts = visible;
        canvasGroup.DOFade(visible? 1.0f: 0.0f, 0.25f);
    }
}
