using System;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Tweens that write a number into a Text.
/// </summary>
public static class DOTextFloatExtensions
{
    /// <summary>
    /// Counts from one value to another, writing each step through the formatter.
    /// </summary>
    public static Tweener DOTextFloat(this Text text, float from, float to, float duration, Func<float, string> formatter)
    {
        return DOTween.To(() => from, it => text.text = formatter(it), to, duration);
    }
}
