/*
 * Bounces its Image up and down as a pointer. Show and Hide only toggle the Image, so the bounce
 * loop keeps running while it is hidden.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 矢印を上下にバウンドさせるアニメーションを行うクラス。
/// </summary>
[RequireComponent(typeof(Image))]
public class FingerView : MonoBehaviour
{
    // 1バウンド分の半分の時間
    [SerializeField]
    private float duration = 0.2f;

    // バウンド間の待機時間
    [SerializeField]
    private float sleepDuration = 0.5f;

    public void Show() {
        GetComponent<Image>().enabled = true;
    }

    public void Hide() {
        GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Loops until the object is deactivated or destroyed: it rises 30 local units, pauses for
    /// sleepDuration, then snaps back to the start position.
    /// </summary>
    private IEnumerator Start()
    {
        var defaultLocalPosition = transform.localPosition;

        while (true) {
            yield return transform.DOLocalMove(defaultLocalPosition + 30 * Vector3.up, duration).WaitForCompletion();
            yield return new WaitForSeconds(sleepDuration);
            transform.localPosition = defaultLocalPosition;    
        }
    }
}
