/*
 * Shows level, experience progress and soul points for a player. Initialize sets up the indicator,
 * and Set fills every label from a PlayerParameter.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 経験値の進捗状況を表示するクラス。
/// </summary>
public class LevelExpView : MonoBehaviour {
    [SerializeField]
    private AnimatingIndicator expIndicator;

    [SerializeField]
    private Text levelText;

    [SerializeField]
    private Text expText;

    [SerializeField]
    private Text spText;

    public void Initialize()
    {
        expIndicator.Initialize(1);
    }

    public void SetSoulPoint(int soulPoint)
    {
        spText.text = $"魂P {soulPoint}";
    }

    public void Set(PlayerParameter playerParameter) {
        var needExperience = Calculator.NeedExperience(playerParameter.Level);
        var currentExperience = playerParameter.Exp;

        spText.text = $"魂P {playerParameter.CurrentTotalSoulPoint}";

        // At max level the bar is full and the text repeats the previous level's requirement on
        // both sides, as in 500/500.
        if (playerParameter.IsMaxLevel) {
            expIndicator.SetValue(1);
            var needExperienceLastLevel = Calculator.NeedExperience(playerParameter.Level - 1);
            expText.text = $"経験値 {needExperienceLastLevel}/{needExperienceLastLevel}";
            levelText.text = $"レベル {playerParameter.Level}";
    
        } else {
            if (currentExperience == 0) {
                expIndicator.SetValue(0);
            } else {
                // The float cast avoids integer division: 30 of 120 gives 0.25 rather than 0, and
                // Clamp01 caps overflow such as 150 of 120 at 1.
                expIndicator.AnimateValue(Mathf.Clamp01((float)currentExperience / needExperience), 0.3f, 0.3f, 0.5f);
            }
            expText.text = $"経験値 {currentExperience}/{needExperience}";
            levelText.text = $"レベル {playerParameter.Level}";
        }
    }
}
