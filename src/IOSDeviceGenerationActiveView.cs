/*
 * Sets this object's active state from the inspector value defaultValue as soon as it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// IOSが、iphoneXの時のみ表示するクラス。
/// </summary>
public class IOSDeviceGenerationActiveView : MonoBehaviour {

    [SerializeField]
    private bool defaultValue;

    private void Awake() {
        gameObject.SetActive(defaultValue);
    }
}
