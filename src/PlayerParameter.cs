/*
 * Serializable progress data for the hero: soul points, experience, level and the ids of released
 * abilities. Attack, defence and hp are not stored but computed on each read from the level and
 * the ability bonuses, so changing either changes them at once. Copy produces an independent
 * duplicate, while Rebirth starts over at level 1 and carries the soul total and abilities
 * forward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerParameter
{
    /// <summary>
    /// Highest level before ability bonuses; IsMaxLevel compares Level with this plus
    /// LevelLimitAdditional.
    /// </summary>
    const int InitialLevelLimit = 10;
    const int InitialHp = 5;
    const int InitialAttack = 1;
    const int InitialDeffence = 1;

    const int InitialHpGrowRate = 3;
    const int IntialAttackGrowRate = 3;
    const int InitialDefenceGrowRate = 3;

    [SerializeField]
    int currentSoulPoint;
    [SerializeField]
    int previousTotalSoulPoint;
    [SerializeField]
    int exp;
    [SerializeField]
    int level;
    [SerializeField]
    List<long> releasedAbilityIdList = null;

    public static PlayerParameter CreateInitial()
    {
        // Level starts at 1, so every growth term in the stat formulas starts at zero.
        return new PlayerParameter()
        {
            currentSoulPoint = 0,
            previousTotalSoulPoint = 0,
            exp = 0,
            level = 1,
            releasedAbilityIdList = new List<long>()
        };
    }

    public PlayerParameter Copy()
    {
        // The ability list is copied into a new List, so changes to the copy's list do not reach
        // this one.
        return new PlayerParameter()
        {
            currentSoulPoint = currentSoulPoint,
            previousTotalSoulPoint = previousTotalSoulPoint,
            exp = exp,
            level = level,
            releasedAbilityIdList = new List<long>(releasedAbilityIdList)
        };
    }

    // 転生したのでソウルリセット、レベルリセット、
    // 取得した魂の量を加算
    // 解放済みアビリティ情報に続き
    public PlayerParameter Rebirth()
    {
        // Soul points fold into the previous total: 100 earlier plus 20 this life gives 120
        // carried over, while current soul points, exp and level reset. The ability list is handed
        // over by reference, so both parameters share one list.
        var nextParameter = PlayerParameter.CreateInitial();
        nextParameter.PreviousTotalSoulPoint = CurrentTotalSoulPoint;
        nextParameter.ReleasedAbilityIdList = ReleasedAbilityIdList;

        return nextParameter;
    }

    public float SpecialAttack0Times()
    {
        return AbilityDefinition.SpecialAttack0Times(releasedAbilityIdList);
    }

    public float SpecialAttack0Duration()
    {
        return AbilityDefinition.SpecialAttack0Duration(releasedAbilityIdList);
    }

    public float SpecialAttack1Range()
    {
        return AbilityDefinition.SpecialAttack1Range(releasedAbilityIdList);
    }

    public float SpecialAttack1Duration()
    {
        return AbilityDefinition.SpecialAttack1Duration(releasedAbilityIdList);
    }

    // レベルアップさせるよ
    public void LevelUp()
    {
        if (!CanLevelUp)
        {
            throw new InvalidOperationException("need more exp.");
        }

        // 必要な経験値を引いて
        var need = Calculator.NeedExperience(level);
        // Excess experience carries over: 25 exp against a need of 20 leaves 5 at the next level.
        exp -= need;

        // レベルをインクリメントしてあげる！
        ++level;
    }

    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            this.level = value;
        }
    }

    public int Exp
    {
        get
        {
            return exp;
        }
        set
        {
            this.exp = value;
        }
    }

    // 攻撃力
    public int Attack
    {
        get
        {
            // Level 1 gets only the base plus the flat bonus; with no ability bonuses, level 4
            // gives 1 + 3 * 3 = 10.
            return InitialAttack + AttackGrowRate * (Level - 1) + AbilityDefinition.AttackAdditional(releasedAbilityIdList);
        }
    }

    int AttackGrowRate
    {
        get
        {
            return IntialAttackGrowRate + AbilityDefinition.AttackGrowBonus(releasedAbilityIdList);
        }
    }

    // 防御力
    public int Deffence
    {
        get
        {
            return InitialDeffence + DefenceGrowRate * (Level - 1) + AbilityDefinition.DeffenceAdditional(releasedAbilityIdList);
        }
    }

    int DefenceGrowRate
    {
        get
        {
            return InitialDefenceGrowRate + AbilityDefinition.DefenceGrowBonus(releasedAbilityIdList);
        }
    }

    // 体力
    public int Hp
    {
        get
        {
            // With no ability bonuses, level 4 gives 5 + 3 * 3 = 14 hp.
            return InitialHp + HpGrowRate * (Level - 1) + AbilityDefinition.HpAdditional(releasedAbilityIdList);
        }
    }

    int HpGrowRate
    {
        get
        {
            return InitialHpGrowRate + AbilityDefinition.HpGrowBonous(releasedAbilityIdList);
        }
    }

    public int CurrentTotalSoulPoint
    {
        get
        {
            // Soul points from earlier lives plus those earned since the last rebirth.
            return currentSoulPoint + previousTotalSoulPoint;
        }
    }

    public int CurrentSoulPoint
    {
        get
        {
            return currentSoulPoint;
        }
        set
        {
            this.currentSoulPoint = value;
        }
    }

    public int PreviousTotalSoulPoint
    {
        get
        {
            return previousTotalSoulPoint;
        }
        set
        {
            this.previousTotalSoulPoint = value;
        }
    }

    public int LevelLimit
    {
        get
        {
            return PlayerParameter.InitialLevelLimit + AbilityDefinition.LevelLimitAdditional(releasedAbilityIdList);
        }
    }

    public List<long> ReleasedAbilityIdList
    {
        get
        {
            return this.releasedAbilityIdList;
        }
        set
        {
            this.releasedAbilityIdList = value;
        }
    }

    public float ExperienceTimesValue
    {
        get
        {
            return AbilityDefinition.ExperienceTimesValue(releasedAbilityIdList);
        }
    }

    // 最大レベル？
    public bool IsMaxLevel
    {
        get
        {
            return Level >= LevelLimit;
        }
    }

    public bool IsReleasedSpecialAttack1
    {
        get
        {
            return AbilityDefinition.IsReleasedSpecialAttack1(releasedAbilityIdList);
        }
    }

    public bool CanLevelUp
    {
        get
        {
            // Compares against the need for the current level only, so LevelUp may need calling
            // again when exp covers several levels.
            return exp >= Calculator.NeedExperience(level);
        }
    }

}
