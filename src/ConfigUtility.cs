/*
 * Stores two on/off settings in PlayerPrefs as the strings that bool.ToString produces, and reads
 * them back with a default when they were never set. Sound defaults to on and auto-advance
 * defaults to off.
 */
using UnityEngine;

/// <summary>
/// 設定値ユーティリティです。
/// </summary>
public static class ConfigUtility
{
    private const string KEY_SOUND = "KEY_SOUND";
    private const string KEY_AUTO_GO = "KEY_AUTO_GO";

    /// <summary>
    /// サウンドを再生するかどうかを取得します。
    /// </summary>
    /// <returns>サウンドを再生する場合はtrue。</returns>
    public static bool IsEnableSound()
    {
        return GetBoolValueDefaultValue(KEY_SOUND, true);
    }

    /// <summary>
    /// 自動で最前線へすすむかどうかを取得します。
    /// </summary>
    /// <returns>自動で最前線へすすむ場合はtrue。</returns>
    public static bool IsEnableAutoGo()
    {
        return GetBoolValueDefaultValue(KEY_AUTO_GO, false);
    }

    /// <summary>
    /// サウンドを再生するかどうかを設定します。
    /// </summary>
    /// <param name="isEnableSound">サウンドを再生する場合はtrue。</param>
    public static void SetEnableSound(bool isEnableSound)
    {
        // Save writes the change out at once rather than waiting for the application to quit.
        PlayerPrefs.SetString(KEY_SOUND, isEnableSound.ToString());
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// 自動で最前線へすすむかどうかを設定します。
    /// </summary>
    /// <param name="isEnableAutoGo">自動で最前線へすすむ場合はtrue。</param>
    public static void SetEnableAutoGo(bool isEnableAutoGo)
    {
        PlayerPrefs.SetString(KEY_AUTO_GO, isEnableAutoGo.ToString());
        PlayerPrefs.Save();
    }

    // 設定値を取得する
    static bool GetBoolValueDefaultValue(string key, bool defaultValue)
    {
        // A missing key returns the default; a stored string that is not True or False, in any
        // letter case, makes bool.Parse throw.
        if (PlayerPrefs.HasKey(key))
        {
            return bool.Parse(PlayerPrefs.GetString(key));
        }

        return defaultValue;
    }
}
