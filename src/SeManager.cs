/*
 * Holds the sound-effect sources and plays each on request; each Play method restarts its own
 * serialized source, and turning sound on or off applies to every child source.
 */
using UnityEngine;

/// <summary>
/// SEを管理します。
/// </summary>
public class SeManager : MonoBehaviour
{

    [SerializeField]
    private AudioSource attackAudio = null;

    [SerializeField]
    private AudioSource defeatAudio = null;

    [SerializeField]
    private AudioSource moveAudio = null;

    [SerializeField]
    private AudioSource levelUpCountAudio = null;

    [SerializeField]
    private AudioSource decisionAudio = null;

    [SerializeField]
    private AudioSource cancelAudio = null;

    // 起動時処理
    void Awake()
    {
        // Reads the saved sound setting when the object wakes, so the effects are muted from the
        // start if sound is off.
        this.SetEnableAudioSources(ConfigUtility.IsEnableSound());
    }

    /// <summary>
    /// SEのAudioSourceを設定します。
    /// </summary>
    /// <param name="isEnable">有効にする場合はtrue。</param>
    public void SetEnableAudioSources(bool isEnable)
    {
        // Covers every AudioSource under this object, not only the six fields.
        foreach (var audioSourece in this.GetComponentsInChildren<AudioSource>())
        {
            audioSourece.enabled = isEnable;
        }
    }

    // 攻撃SEを再生する
    public void PlayAttack()
    {
        this.attackAudio.Play();
    }

    // 倒したSEを再生する
    public void PlayDefeat()
    {
        this.defeatAudio.Play();
    }

    // 動くSEを再生する
    public void PlayMove()
    {
        this.moveAudio.Play();
    }

    // レベルが上がった時のSEを再生する
    public void PlayLevelUpCount()
    {
        this.levelUpCountAudio.Play();
    }

    // 決定SEを再生する
    public void PlayDecision()
    {
        this.decisionAudio.Play();
    }

    // キャンセルSEを再生する
    public void PlayCancel()
    {
        this.cancelAudio.Play();
    }
}
