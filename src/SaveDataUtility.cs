/*
 * Stores one SaveData as JSON under a single PlayerPrefs key. Load returns null when nothing has
 * been saved.
 */
using System;
using UnityEngine;

public static class SaveDataUtility {
    const string KeySaveData = "SAVE_DATA";

    public static bool HasSaveData() {
        return PlayerPrefs.HasKey(KeySaveData);
    }

    public static SaveData Load() {
        if (!HasSaveData()) {
            return null;
        }

        var saveData = PlayerPrefs.GetString(KeySaveData);
        return JsonUtility.FromJson<SaveData>(saveData);
    }

    public static void Save(SaveData saveData) {
        // Stamps the current time onto the passed object before writing, then flushes PlayerPrefs
        // to disk.
        saveData.LastUpdated = DateTime.Now;
        PlayerPrefs.SetString(KeySaveData, JsonUtility.ToJson(saveData));
        PlayerPrefs.Save();
    }
}
