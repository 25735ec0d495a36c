/*
 * Plays one background track at a time from five child AudioSources and crossfades on each switch.
 * A Play method fades the current source out and the new one in, each in its own coroutine that
 * steps the volume every 0.1 seconds. currentType and currentAudio are the shared state that both
 * coroutines read to decide which of them owns a source. Sound can be switched off or on as a
 * whole, and switching it back on resumes the remembered track.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// BGMを管理します。
/// </summary>
public class BgmManager : MonoBehaviour
{
    /// <summary>
    /// BGMの種類を表します。
    /// </summary>
    private enum BgmType
    {
        /// <summary>
        /// None is only the starting value, so the first Play call of any type always passes the
        /// same-type guard.
        /// </summary>
        None,
        Main,
        Battle,
        Win,
        Boss,
        GameOver

    }

    [SerializeField]
    private AudioSource mainAudio = null;

    [SerializeField]
    private AudioSource battleAudio = null;

    [SerializeField]
    private AudioSource winAudio = null;

    [SerializeField]
    private AudioSource bossAudio = null;

    [SerializeField]
    private AudioSource gameOverAudio = null;

    /// <summary>
    /// The track being faded in or held; it stays set when sound is turned off, so re-enabling can
    /// resume it.
    /// </summary>
    private AudioSource currentAudio = null;

    private BgmType currentType = BgmType.None;

    // 起動時処理
    void Awake()
    {
        this.SetEnableAudioSources(ConfigUtility.IsEnableSound());
    }

    /// <summary>
    /// BGMのAudioSourceを設定します。
    /// </summary>
    /// <param name="isEnable">有効にする場合はtrue。</param>
    public void SetEnableAudioSources(bool isEnable)
    {
        // Covers every AudioSource under this object, not just the five serialized fields.
        foreach (var audioSource in this.GetComponentsInChildren<AudioSource>())
        {
            audioSource.enabled = isEnable;
        }

        // 無効から有効になった場合、再生中だったオーディオをフェードインで再生する
        if (isEnable && this.currentAudio != null)
        {
            // FadeInAudio calls Play, so the remembered track restarts from its beginning with a
            // one-second fade.
            this.StartCoroutine(this.FadeInAudio(this.currentAudio));
        }
    }

    /// <summary>
    /// メイン画面用BGMを再生します。
    /// </summary>
    public void PlayMain()
    {
        // Asking for the track that is already current does nothing, so repeated calls do not
        // restart it; the other Play methods follow the same pattern.
        if (this.currentType == BgmType.Main)
        {
            return;
        }

        // The old source fades out and then currentAudio changes, so the older fade-in sees the
        // change at its next step and stops, leaving that source to this fade-out.
        this.FadeOutCurrent();

        this.currentType = BgmType.Main;
        this.currentAudio = this.mainAudio;
        this.StartCoroutine(this.FadeInAudio(this.currentAudio));
    }

    /// <summary>
    /// 戦闘画面用BGMを再生します。
    /// </summary>
    public void PlayBattle()
    {
        if (this.currentType == BgmType.Battle)
        {
            return;
        }

        this.FadeOutCurrent();

        this.currentType = BgmType.Battle;
        this.currentAudio = this.battleAudio;
        this.StartCoroutine(this.FadeInAudio(this.currentAudio));
    }

    /// <summary>
    /// 勝利時用BGMを再生します。
    /// </summary>
    public void PlayWin()
    {
        if (this.currentType == BgmType.Win)
        {
            return;
        }

        this.FadeOutCurrent();

        this.currentType = BgmType.Win;
        this.currentAudio = this.winAudio;
        this.StartCoroutine(this.FadeInAudio(this.currentAudio));
    }

    /// <summary>
    /// ボス戦用BGMを再生します。
    /// </summary>
    public void PlayBoss()
    {
        if (this.currentType == BgmType.Boss)
        {
            return;
        }

        this.FadeOutCurrent();

        this.currentType = BgmType.Boss;
        this.currentAudio = this.bossAudio;
        this.StartCoroutine(this.FadeInAudio(this.currentAudio));
    }

    /// <summary>
    /// ゲームオーバー画面用BGMを再生します。
    /// </summary>
    public void PlayGameOver()
    {
        if (this.currentType == BgmType.GameOver)
        {
            return;
        }

        this.FadeOutCurrent();

        this.currentType = BgmType.GameOver;
        this.currentAudio = this.gameOverAudio;
        this.StartCoroutine(this.FadeInAudio(this.currentAudio));
    }

    /// <summary>
    /// 現在再生中のBGMをフェードアウトします。
    /// </summary>
    public void FadeOutCurrent()
    {
        // Unity's bool conversion on a component is false when it is null or destroyed, so nothing
        // fades before the first track is chosen.
        if (this.currentAudio)
        {
            this.StartCoroutine(this.FadeOutAudio(this.currentAudio));
        }
    }

    // オーディオをフェードインする
    private IEnumerator FadeInAudio(AudioSource audioSource)
    {
        audioSource.Play();
        var stepCount = 10;
        // Volumes step 0, 0.1 … 0.9, one step every 0.1 seconds, about one second in all; the
        // final 1.0 is set after the loop.
        foreach (var volume in Enumerable.Range(0, stepCount).Select(s => Mathf.InverseLerp(0, stepCount, s)))
        {
            audioSource.volume = volume;
            yield return new WaitForSeconds(0.1f);
            // Another track was asked for meanwhile: its fade-out takes this source over.
            if (audioSource != this.currentAudio)
            {
                yield break;
            }
        }
        audioSource.volume = 1.0f;
    }

    // オーディオをフェードアウトする
    private IEnumerator FadeOutAudio(AudioSource audioSource)
    {
        var stepCount = 10;
        // Counting down, stepCount - s - 1 gives 0.9, 0.8 … 0.0 over about one second, after which
        // the source is stopped.
        foreach (var volume in Enumerable.Range(0, stepCount).Select(s => Mathf.InverseLerp(0, stepCount, stepCount - s - 1)))
        {
            audioSource.volume = volume;
            yield return new WaitForSeconds(0.1f);
            // This track was asked for again meanwhile: its fade-in takes this source over.
            if (audioSource == this.currentAudio)
            {
                yield break;
            }
        }
        audioSource.volume = 0.0f;
        audioSource.Stop();
    }
}
