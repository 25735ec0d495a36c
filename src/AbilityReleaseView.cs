/*
 * Shows the ability release menu over a tinted background. Start creates the AbilityReleaseAdapter
 * from the serialized params. Set then passes it the list to show and the callback run when an
 * ability is chosen, and Show or Hide fade the panel. Set and Show both rely on Start having run,
 * since the adapter is null until then.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 特技の解放メニューを表示するクラス。
/// </summary>
public class AbilityReleaseView : MonoBehaviour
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
    /// 特技リストアダプター
    /// </summary>
    private AbilityReleaseAdapter abilityReleaseAdapter;

    private void Start()
    {
        abilityReleaseAdapter = new AbilityReleaseAdapter();
        abilityReleaseAdapter.Init(abilityListParams);
    }

    public void Set(List<AbilityShownData> abilityList, Action<AbilityDefinition> onSelectAbility)
    {
        abilityReleaseAdapter.AbilityList = abilityList;
        abilityReleaseAdapter.OnSelectAbility = onSelectAbility;
    }

    public Coroutine Show()
    {
        return StartCoroutine(ChangedVisibilityCoroutine(true));
    }

    public Coroutine Hide()
    {
        return StartCoroutine(ChangedVisibilityCoroutine(false));
    }

    /// <summary>
    /// Both fades last 1 s; the input flags switch at once and only the CanvasGroup fade is
    /// awaited.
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
