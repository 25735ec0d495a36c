/*
 * Cubic experience curve: a level needs level³−(level−1)³, e.g. 19 at level 3, and the totals
 * telescope to level³−1.
 */
using UnityEngine;

/// <summary>
/// 計算関数を持つクラス.
/// </summary>
public static class Calculator
{
    // 必要経験値を計算する
    public static int NeedExperience(int level)
    {
        var x = level;
        var y = level - 1;
        return x * x * x - y * y * y;
    }

    // 合計経験値を求める
    public static int TotalExperience(int level)
    {
        return level * level * level - 1;
    }
}
