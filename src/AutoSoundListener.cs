/*
 * Turns this object's AudioListener on or off at Awake from the saved sound setting.
 */
using UnityEngine;

/// <summary>
/// 自動でオーディオリスナーを調整するクラス.
/// </summary>
[RequireComponent(typeof(AudioListener))]
public class AutoSoundListener : MonoBehaviour
{
    // 起動時処理
    void Awake()
    {
        this.GetComponent<AudioListener>().enabled = ConfigUtility.IsEnableSound();
    }
}
