using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// IOSが、iphoneXの時に上方向にアンカーを固定するクラス。
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class IOSDeviceGenerationTopView : MonoBehaviour {

    private void Awake() {
#if UNITY_IOS && !UNITY_EDITOR
        var thisRectTransform = GetComponent<RectTransform>();
        thisRectTransform.anchorMin = new Vector2(0, 1.0f);
        thisRectTransform.anchorMax = new Vector2(1, 1.0f);
        thisRectTransform.sizeDelta = new Vector2(0, 140);
        thisRectTransform.pivot = new Vector2(0.5f, 1.0f);
        thisRectTransform.anchoredPosition = Vector2.zero;
        thisRectTransform.localPosition = Vector3.zero;
        thisRectTransform.localScale = Vector3.one;
#endif
    }
}
