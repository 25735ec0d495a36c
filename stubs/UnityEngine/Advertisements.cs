// Stand-in for the ad service (UnityEngine.Advertisements): it plays no ad. Initialize makes it
// initialized, it is ready once initialized, and Show reports a finished ad.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;

        public static bool isInitialized { get; internal set; }

        public static void Initialize(string gameId) => isInitialized = true;

        public static bool IsReady() => isInitialized;

        public static void Show(ShowOptions showOptions) => showOptions.resultCallback?.Invoke(ShowResult.Finished);
    }
}
