/*
 * Keeps the sound on/off choice in PlayerPrefs as a bool's text, saving it at once, and reads a
 * never-stored setting as enabled.
 */
using UnityEngine;

public static class SoundConfigUtility {

	const string KEY_SOUND = "KEY_SOUND";

	public static bool IsEnableSound() {
		return GetBoolValueDefaultTrue(KEY_SOUND);
	}

	public static void SetEnableSound(bool isEnableSound) {
		PlayerPrefs.SetString(KEY_SOUND, isEnableSound.ToString());
		PlayerPrefs.Save();
	}

	static bool GetBoolValueDefaultTrue(string key) {
		if (PlayerPrefs.HasKey(key)) {
			return bool.Parse(PlayerPrefs.GetString(key));
		}
		return true;
	}

}
