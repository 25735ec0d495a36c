using UnityEngine;

public static class SocialMediaUtility {
    const string PackageName = "YOUR_ANDROID_PACKAGE_NAME";
    const string AppId = "YOUR_APP_STORE_ID";

    public static void OpenGooglePlay()
    {
        Application.OpenURL(string.Format("market://details?id={0}", PackageName));
    }

    public static void OpenAppStore()
    {
        Application.OpenURL(string.Format("itms-apps://itunes.apple.com/app/id{0}?mt=8", AppId));
    }

    public static void OpenApplicationStore()
    {
        #if UNITY_ANDROID
            OpenGooglePlay();
        #elif UNITY_IOS
            OpenAppStore();
        #else
        #endif
    }
}
