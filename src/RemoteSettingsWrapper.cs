using UnityEngine;
using System.Text.RegularExpressions;
using System;

public static class RemoteSettingsWrapper
{
    public const string AndroidLatestReleasedVersionCodeKey = "ANDROID_LATEST_RELEASED_VERSION_CODE";
    public const string AndroidLatestReleasedVersionNameKey = "ANDROID_LATEST_RELEASED_VERSION_NAME";
    public const string IOSLatestReleasedVersionCodeKey = "IOS_LATEST_RELEASED_VERSION_CODE";
    public const string IOSLatestReleasedVersionNameKey = "IOS_LATEST_RELEASED_VERSION_NAME";

    public static int AndroidLatestReleasedVersionCode
    {
        get
        {
            return RemoteSettings.GetInt(AndroidLatestReleasedVersionCodeKey);
        }
    }

    public static string AndroidLatestReleasedVersionName
    {
        get
        {
            return RemoteSettings.GetString(AndroidLatestReleasedVersionNameKey, string.Empty);
        }
    }

    public static int IOSLatestReleasedVersionCode
    {
        get
        {
            return RemoteSettings.GetInt(IOSLatestReleasedVersionCodeKey);
        }
    }

    public static string IOSLatestReleasedVersionName
    {
        get
        {
            return RemoteSettings.GetString(IOSLatestReleasedVersionNameKey, string.Empty);
        }
    }

    public static int LatestReleasedVersionCode {
        get {
            #if UNITY_ANDROID
            return AndroidLatestReleasedVersionCode;
            #elif UNITY_IOS
            return IOSLatestReleasedVersionCode;
            #else
            return AndroidLatestReleasedVersionCode;
            #endif
        }
    }

    public static string LatestReleasedVersionName {
        get {
            #if UNITY_ANDROID
            return AndroidLatestReleasedVersionName;
            #elif UNITY_IOS
            return IOSLatestReleasedVersionName;
            #else
            return AndroidLatestReleasedVersionName;
            #endif
        }
    }

    public static int ToVersionCode(string versionName)
    {
        var regexp = new Regex(@"(?<major>[0-9]+).(?<minor>[0-9]+).(?<patch>[0-9]+)");
        Match match = regexp.Match(versionName);
        try {
            int major = int.Parse(match.Groups["major"].Value);
            int minor = int.Parse(match.Groups["minor"].Value);
            int patch = int.Parse(match.Groups["patch"].Value);
            return (major * 10000) + (minor * 100) + patch;
        } catch (FormatException) {
            return 0;
        }
    }

    public static bool NeedUpdate {
        get {
            var latestVersionCode = ToVersionCode(LatestReleasedVersionName);
            var currentVersionCode = ToVersionCode(Application.version);
            return latestVersionCode > currentVersionCode;
        }
    }
}
