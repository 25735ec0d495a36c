/*
 * Keeps string flags as one JSON list in PlayerPrefs. Each read parses the stored JSON, and
 * AddFlags rewrites the whole list, so a flag set once stays set across sessions.
 */
using System.Collections.Generic;
using UnityEngine;

public static class FlagUtility {
    private const string PrefKeyFlags = "PrefKeyFlags";
    private const string ReviewSuggested1 = "ReviewSuggested1";

    public static bool IsReviewSuggested1()
    {
        var flags = GetFlags();
        return flags.items.Contains(ReviewSuggested1);
    }

    public static void SetTrueReviewSuggested()
    {
        AddFlags(ReviewSuggested1);
    }

    private static void AddFlags(string flag)
    {
        var flags = GetFlags();
        flags.items.Add(flag);
        PlayerPrefs.SetString(PrefKeyFlags, JsonUtility.ToJson(flags));
    }

    private static Flags GetFlags()
    {
        // With no stored key, the default empty list keeps items non-null.
        return JsonUtility.FromJson<Flags>(PlayerPrefs.GetString(PrefKeyFlags, "{\"items\":[]}"));
    }
}

internal class Flags
{
    [SerializeField]
    public List<string> items;
}
