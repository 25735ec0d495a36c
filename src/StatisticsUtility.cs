/*
 * Saves and loads Statistics as JSON under one PlayerPrefs key and flushes on each Save. Load
 * returns null when nothing is stored.
 */
using UnityEngine;

public static class StatisticsUtility {
    const string KeyStatistics = "STATISTICS";

    public static bool HasStatistics() {
        return PlayerPrefs.HasKey(KeyStatistics);
    }

    public static Statistics Load() {
        if (!HasStatistics()) {
            return null;
        }

        var statistics = PlayerPrefs.GetString(KeyStatistics);
        return JsonUtility.FromJson<Statistics>(statistics);
    }

    public static void Save(Statistics statistics) {
        PlayerPrefs.SetString(KeyStatistics, JsonUtility.ToJson(statistics));
        PlayerPrefs.Save();
    }
}
