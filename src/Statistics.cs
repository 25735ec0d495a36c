/*
 * Holds play counters that StatisticsUtility saves as JSON. CreateInitial returns a set with every
 * counter at zero.
 */
using UnityEngine;
using System;

[Serializable]
public class Statistics {
    /// <summary>
    /// The fields are public, so callers change the counts directly before saving.
    /// </summary>
    [SerializeField] public int defeatEnemyCount;
    [SerializeField] public int deadCount;
    [SerializeField] public int upFloorCount;
    [SerializeField] public int rebirthCount;
    [SerializeField] public int levelUpCount;
    [SerializeField] public int totalExp;

    public static Statistics CreateInitial()
    {
        return new Statistics
        {
            defeatEnemyCount = 0,
            deadCount = 0,
            upFloorCount = 0,
            rebirthCount = 0,
            levelUpCount = 0,
            totalExp = 0,
        };
    }
}
