/*
 * Plays a short banner naming a newly released ability. Show sets the name and returns a coroutine
 * that fades the CanvasGroup in over 0.5 s, holds for 1 s, then fades out over 0.5 s, about 2 s in
 * all.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 特技を解放したというメッセージを表示するクラス。
/// </summary>
public class AbilityReleaseMessageView : MonoBehaviour
{
    /// <summary>
    /// 特技名text
    /// </summary>
    [SerializeField]
    private Text abilityNameText;

    public Coroutine Show(AbilityDefinition abilityDefinition)
    {
        return StartCoroutine(ShowCoroutine(abilityDefinition));
    }

    private IEnumerator ShowCoroutine(AbilityDefinition abilityDefinition)
    {
        abilityNameText.text = abilityDefinition.Name;

        var canvasGroup = GetComponent<CanvasGroup>();

        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        yield return canvasGroup.DOFade(1, 0.5f).WaitForCompletion();

        yield return new WaitForSeconds(1.0f);

        yield return canvasGroup.DOFade(0, 0.5f).WaitForCompletion();

        // Input is taken back only after the fade-out has finished.
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        
    }
}
