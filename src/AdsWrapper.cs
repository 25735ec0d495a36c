using System.Collections;
using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// 広告ラッパー.
/// </summary>
public class AdsWrapper : MonoBehaviour
{
    // iOS.
    private const string iOSId = "YOUR_IOS_GAME_ID";

    // Android.
    private const string AndroidId = "YOUR_ANDROID_GAME_ID";

    // 初期化
    public void Initialize()
    {
        string id = null;
#if UNITY_IOS
        id = iOSId;
#elif UNITY_ANDROID
        id = AndroidId;
#endif
        if (id != null && Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(id);
        }
    }

    // 用意できるまで待機
    public Coroutine UntilIsReady()
    {
        return this.StartCoroutine(this.UntilIsReadyCoroutine());
    }

    IEnumerator UntilIsReadyCoroutine()
    {
        yield return new WaitUntil(() => this.IsReady());
    }

    // 用意できたか
    public bool IsReady()
    {
        return Advertisement.IsReady();
    }

    // 表示
    public void Show(Action<ShowResult> callback)
    {
        Advertisement.Show(new ShowOptions() { resultCallback = callback });
    }
}
