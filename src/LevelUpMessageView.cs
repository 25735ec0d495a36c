/*
 * Writes the level as "Lv.5" for level 5, then plays the required FadeInMessageView and returns
 * its coroutine.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レベルアップメッセージを表示するクラス。
/// </summary>
[RequireComponent(typeof(FadeInMessageView))]
public class LevelUpMessageView : MonoBehaviour {
    [SerializeField]
    private Text levelText;

    public Coroutine Show(int level) {
        levelText.text = $"Lv.{level}";
        return GetComponent<FadeInMessageView>().Show();
    }
}
