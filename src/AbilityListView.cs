/*
 * Shows a modal list of abilities. Awake wires the close button to Hide, and Start builds the
 * AbilityListAdapter from the serialized params. Show hands the list to that adapter before fading
 * in, so it needs Start to have run first; until then the adapter is null. Show and Hide return
 * the fade coroutine so callers can yield until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 特技一覧を表示するViewクラス。
/// </summary>
public class AbilityListView : MonoBehaviour
{
    /// <summary>
    /// 背景カバー
    /// </summary>
    [SerializeField]
    private Image backgroundCover;

    /// <summary>
    /// 特技リストのパラメータ
    /// </summary>
    [SerializeField]
    private AbilityListParams abilityListParams;

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    [SerializeField]
    private Button closeButton;

    /// <summary>
    /// 特技リストアダプター
    /// </summary>
    private AbilityListAdapter abilityListAdapter;

    private void Awake()
    {
        closeButton.onClick.AddListener(() => 
        {
            Hide();
        });
    }

    private void Start() {
        abilityListAdapter = new AbilityListAdapter();
        abilityListAdapter.Init(abilityListParams);
    }

    public Coroutine Show(List<AbilityShownData> abilityList)
    {
        abilityListAdapter.AbilityList = abilityList;
        return StartCoroutine(ChangedVisibilityCoroutine(true));
    }

    public Coroutine Hide()
    {
        return StartCoroutine(ChangedVisibilityCoroutine(false));
    }

    /// <summary>
    /// Input flags switch at once, so a hiding panel stops taking clicks as the fade begins. The
    /// tint to 75% black or to clear runs alongside, and only the 1 s CanvasGroup fade is awaited.
    /// </summary>
    private IEnumerator ChangedVisibilityCoroutine(bool visible)
    {
        float duration = 1.0f;
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = visible;
        canvasGroup.blocksRaycasts = visible;

        backgroundCover.DOColor(visible ? new Color(0, 0, 0, 0.75f): Color.clear, duration);
        yield return canvasGroup.DOFade(visible ? 1.0f : 0.0f, duration).WaitForCompletion();
    }
}
