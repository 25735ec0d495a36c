/*
 * Defines the fixed table of learnable abilities and the queries that turn a list of released
 * ability ids into stat values. LoadAbilityDefinitionList builds the whole table anew on each
 * call, and every query rebuilds it, filters it by kind, and keeps only definitions whose id is in
 * the caller's list. It then sums, counts or multiplies what is left. Ids in the caller's list
 * that match no definition are ignored, and an id listed twice still counts once, because the
 * filter runs over definitions rather than over the list. Nothing is cached, so the table and the
 * queries share no state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class AbilityDefinition
{
    /// <summary>
    /// Kind of effect a definition has; each query selects definitions by this value, so the kind
    /// decides which query a definition feeds. The skill kinds carry amount 0 in the table because
    /// their queries count definitions instead of summing amounts.
    /// </summary>
    public enum AbilityType
    {
        /// <summary>
        /// 必要経験値が減少
        /// </summary>
        ExperienceTimesUp = 0,
        /// <summary>
        /// 攻撃力に加算
        /// </summary>
        AttackAdditionalUp,
        /// <summary>
        /// 防御力に加算
        /// </summary>
        DefenceAdditionalUp,
        /// <summary>
        /// HPに加算
        /// </summary>
        HpAdditionalUp,
        /// <summary>
        /// レベルの限界値が増加
        /// </summary>
        LevelLimitUp,
        /// <summary>
        /// 攻撃力の成長力が増加
        /// </summary>
        AttackGrowBonus,
        /// <summary>
        /// 防御力の成長力が増加
        /// </summary>
        DefenceGrowBonus,
        /// <summary>
        /// HPの成長力が増加
        /// </summary>
        HpGrowBonus,
        /// <summary>
        /// スペシャルスキルの習得
        /// </summary>
        SpecialSkill,
        /// <summary>
        /// スペシャルスキル0の威力上昇
        /// </summary>
        SmashSkillDamage,
        /// <summary>
        /// スペシャルスキル0の再発動短縮
        /// </summary>
        SmashSkillDuration,
        /// <summary>
        /// スペシャルスキル1の効果範囲上昇
        /// </summary>
        RangeSkillRange,
        /// <summary>
        /// スペシャルスキル1の再発動短縮
        /// </summary>
        RangeSkillDuration
    }

    [SerializeField]
    private AbilityType type = default;

    /// <summary>
    /// Key that dependency lists and released-id lists refer to; ids in the table are unique and
    /// grouped in blocks by kind, such as the 0s for HP, the 1000s for attack and the 3000s for
    /// level limit.
    /// </summary>
    [SerializeField]
    private long id = default;

    /// <summary>
    /// Display label; several entries share one name, for example all eighteen level-limit entries
    /// read the same, so Id, not Name, tells them apart.
    /// </summary>
    [SerializeField]
    private string name = default;

    /// <summary>
    /// Cost shown on the list rows as required points; none of the queries in this class reads it.
    /// </summary>
    [SerializeField]
    private int point = default;

    /// <summary>
    /// Value the summing queries add up, for example 25 for the HP +25 entry; zero for the skill
    /// entries.
    /// </summary>
    [SerializeField]
    private int amount = default;

    /// <summary>
    /// Ids of the definitions this one depends on, in the order given; empty when the constructor
    /// gets no trailing ids.
    /// </summary>
    [SerializeField]
    private List<long> dependentIdList = new List<long>();

    public AbilityDefinition(long id, AbilityType type, string name, int point, int amount, params long[] dependentIds)
    {
        this.id = id;
        this.type = type;
        this.name = name;
        this.point = point;
        this.amount = amount;
        // ToList copies the params array into a new list, so later changes to an array the caller
        // passed in do not reach the definition.
        dependentIdList = dependentIds.ToList();
    }

    public AbilityType Type => type;

    public long Id => id;

    public string Name => name;

    public int Point => point;

    public int Amount => amount;

    /// <summary>
    /// Returns the stored list itself, so a caller that changes it alters this definition.
    /// </summary>
    public List<long> DependentIdList => dependentIdList;

    /// <summary>
    /// Id of the area-attack skill entry; the first damage and range upgrades list it as a
    /// dependency, and IsReleasedSpecialAttack1 tests for it.
    /// </summary>
    public const long SpecialAttackId1 = 10001;

    /// <summary>
    /// Base values before upgrades; each released upgrade of the matching kind moves its value by
    /// 0.5.
    /// </summary>
    private const float SpecialAttack0DefaultTimes = 3.0f;

    private const float SpecialAttack0DefaultDuration = 5.0f;

    private const float SpecialAttack1DefaultRange = 1.5f;

    private const float SpecialAttack1DefaultDuration = 8.0f;

    /// <summary>
    /// Builds a new list of every definition on each call, so a caller may change the result
    /// without affecting later calls, but every query pays for building the whole table.
    /// </summary>
    public static List<AbilityDefinition> LoadAbilityDefinitionList()
    {
        var list = new List<AbilityDefinition>();

        // HP UP
        list.Add(new AbilityDefinition(0, AbilityType.HpAdditionalUp, "HP +10", 50, 10));
        // Each tier past the first depends on a level-limit entry, for example HP +25 on 3000, and
        // 3000 in turn depends on HP +10, attack +10 and defence +10, so the stat chains and the
        // level-limit chain unlock each other in turn.
        list.Add(new AbilityDefinition(1, AbilityType.HpAdditionalUp, "HP +25", 300, 25, 3000));
        list.Add(new AbilityDefinition(2, AbilityType.HpAdditionalUp, "HP +50", 1000, 50, 3001));
        // HP +100 depends on the first HP grow-bonus tier (4000) rather than on a level-limit
        // entry; the later tiers need one of each.
        list.Add(new AbilityDefinition(3, AbilityType.HpAdditionalUp, "HP +100", 5000, 100, 4000));
        list.Add(new AbilityDefinition(4, AbilityType.HpAdditionalUp, "HP +200", 25000, 200, 3010, 4003));
        list.Add(new AbilityDefinition(5, AbilityType.HpAdditionalUp, "HP +1000", 80000, 1000, 3012, 4004));
        list.Add(new AbilityDefinition(6, AbilityType.HpAdditionalUp, "HP +2500", 170000, 2500, 3014, 4005));

        // Attack UP
        list.Add(new AbilityDefinition(1000, AbilityType.AttackAdditionalUp, "攻撃 +10", 50, 10));
        list.Add(new AbilityDefinition(1001, AbilityType.AttackAdditionalUp, "攻撃 +25", 300, 25, 3000));
        list.Add(new AbilityDefinition(1002, AbilityType.AttackAdditionalUp, "攻撃 +50", 1000, 50, 3001));
        list.Add(new AbilityDefinition(1003, AbilityType.AttackAdditionalUp, "攻撃 +100", 5000, 100, 5000));
        list.Add(new AbilityDefinition(1004, AbilityType.AttackAdditionalUp, "攻撃 +200", 25000, 200, 3010, 5003));
        list.Add(new AbilityDefinition(1005, AbilityType.AttackAdditionalUp, "攻撃 +1000", 80000, 1000, 3012, 5004));
        list.Add(new AbilityDefinition(1006, AbilityType.AttackAdditionalUp, "攻撃 +2500", 170000, 2500, 3014, 5005));

        // Defence UP
        list.Add(new AbilityDefinition(2000, AbilityType.DefenceAdditionalUp, "防御 +10", 50, 10));
        list.Add(new AbilityDefinition(2001, AbilityType.DefenceAdditionalUp, "防御 +25", 300, 25, 3000));
        list.Add(new AbilityDefinition(2002, AbilityType.DefenceAdditionalUp, "防御 +50", 1000, 50, 3001));
        list.Add(new AbilityDefinition(2003, AbilityType.DefenceAdditionalUp, "防御 +100", 5000, 100, 6000));
        list.Add(new AbilityDefinition(2004, AbilityType.DefenceAdditionalUp, "防御 +200", 25000, 200, 3010, 6003));
        list.Add(new AbilityDefinition(2005, AbilityType.DefenceAdditionalUp, "防御 +1000", 80000, 1000, 3012, 6004));
        list.Add(new AbilityDefinition(2006, AbilityType.DefenceAdditionalUp, "防御 +2500", 170000, 2500, 3014, 6005));

        // Level limit UP
        list.Add(new AbilityDefinition(3000, AbilityType.LevelLimitUp, "レベル上限 +5", 100, 5, 0, 1000, 2000));
        list.Add(new AbilityDefinition(3001, AbilityType.LevelLimitUp, "レベル上限 +5", 450, 5, 1, 1001, 2001));
        list.Add(new AbilityDefinition(3002, AbilityType.LevelLimitUp, "レベル上限 +5", 1500, 5, 2, 1002, 2002));
        list.Add(new AbilityDefinition(3010, AbilityType.LevelLimitUp, "レベル上限 +5", 7500, 5, 3, 1003, 2003));
        list.Add(new AbilityDefinition(3012, AbilityType.LevelLimitUp, "レベル上限 +5", 27000, 5, 4, 1004, 2004));
        list.Add(new AbilityDefinition(3014, AbilityType.LevelLimitUp, "レベル上限 +5", 120000, 5, 5, 1005, 2005));

        // This level-limit block depends on the three grow-bonus tiers of the same rank, for
        // example 3003 on 4000, 5000 and 6000.
        list.Add(new AbilityDefinition(3003, AbilityType.LevelLimitUp, "レベル上限 +5", 6000, 5, 4000, 5000, 6000));
        list.Add(new AbilityDefinition(3004, AbilityType.LevelLimitUp, "レベル上限 +5", 12000, 5, 4001, 5001, 6001));
        list.Add(new AbilityDefinition(3008, AbilityType.LevelLimitUp, "レベル上限 +5", 25000, 5, 4002, 5002, 6002));
        list.Add(new AbilityDefinition(3011, AbilityType.LevelLimitUp, "レベル上限 +5", 30000, 5, 4003, 5003, 6003));
        list.Add(new AbilityDefinition(3013, AbilityType.LevelLimitUp, "レベル上限 +5", 100000, 5, 4004, 5004, 6004));
        list.Add(new AbilityDefinition(3015, AbilityType.LevelLimitUp, "レベル上限 +5", 180000, 5, 4005, 5005, 6005));

        // This block depends on the two skill duration upgrades of the same rank, for example 3005
        // on 11100 and 12100.
        list.Add(new AbilityDefinition(3005, AbilityType.LevelLimitUp, "レベル上限 +5", 2000, 5, 11100, 12100));
        list.Add(new AbilityDefinition(3006, AbilityType.LevelLimitUp, "レベル上限 +5", 4000, 5, 11101, 12101));
        list.Add(new AbilityDefinition(3007, AbilityType.LevelLimitUp, "レベル上限 +5", 10000, 5, 11102, 12102));
        list.Add(new AbilityDefinition(3009, AbilityType.LevelLimitUp, "レベル上限 +5", 15000, 5, 11103, 12103));
        list.Add(new AbilityDefinition(3016, AbilityType.LevelLimitUp, "レベル上限 +5", 40000, 5, 11104, 12104));
        // 3017 depends on the last tier of the HP, attack and defence chains, the three grow-bonus
        // chains and both duration chains, eight ids in all. All eighteen level-limit entries give
        // 5, so LevelLimitAdditional ranges from 0 to 90.
        list.Add(new AbilityDefinition(3017, AbilityType.LevelLimitUp, "レベル上限 +5", 500000, 5, 6, 1006, 2006, 4006, 5006, 6006, 11105, 12105));

        // HP grow up
        list.Add(new AbilityDefinition(4000, AbilityType.HpGrowBonus, "HP成長 +1", 3000, 1, 3002));
        // Each grow-bonus tier depends on a single level-limit entry only, for example +2 on 3003.
        list.Add(new AbilityDefinition(4001, AbilityType.HpGrowBonus, "HP成長 +2", 10000, 2, 3003));
        list.Add(new AbilityDefinition(4002, AbilityType.HpGrowBonus, "HP成長 +3", 18000, 3, 3004));
        list.Add(new AbilityDefinition(4003, AbilityType.HpGrowBonus, "HP成長 +4", 24000, 4, 3008));
        list.Add(new AbilityDefinition(4004, AbilityType.HpGrowBonus, "HP成長 +5", 50000, 5, 3011));
        list.Add(new AbilityDefinition(4005, AbilityType.HpGrowBonus, "HP成長 +10", 150000, 10, 3013));
        list.Add(new AbilityDefinition(4006, AbilityType.HpGrowBonus, "HP成長 +25", 200000, 25, 3015));

        // Attack grow up
        list.Add(new AbilityDefinition(5000, AbilityType.AttackGrowBonus, "攻撃成長 +1", 3000, 1, 3002));
        list.Add(new AbilityDefinition(5001, AbilityType.AttackGrowBonus, "攻撃成長 +2", 10000, 2, 3003));
        list.Add(new AbilityDefinition(5002, AbilityType.AttackGrowBonus, "攻撃成長 +3", 18000, 3, 3004));
        list.Add(new AbilityDefinition(5003, AbilityType.AttackGrowBonus, "攻撃成長 +4", 24000, 4, 3008));
        list.Add(new AbilityDefinition(5004, AbilityType.AttackGrowBonus, "攻撃成長 +5", 50000, 5, 3011));
        list.Add(new AbilityDefinition(5005, AbilityType.AttackGrowBonus, "攻撃成長 +10", 150000, 10, 3013));
        list.Add(new AbilityDefinition(5006, AbilityType.AttackGrowBonus, "攻撃成長 +25", 200000, 25, 3015));

        // Defence grow up
        list.Add(new AbilityDefinition(6000, AbilityType.DefenceGrowBonus, "防御成長 +1", 3000, 1, 3002));
        list.Add(new AbilityDefinition(6001, AbilityType.DefenceGrowBonus, "防御成長 +2", 10000, 2, 3003));
        list.Add(new AbilityDefinition(6002, AbilityType.DefenceGrowBonus, "防御成長 +3", 18000, 3, 3004));
        list.Add(new AbilityDefinition(6003, AbilityType.DefenceGrowBonus, "防御成長 +4", 24000, 4, 3008));
        list.Add(new AbilityDefinition(6004, AbilityType.DefenceGrowBonus, "防御成長 +5", 50000, 5, 3011));
        list.Add(new AbilityDefinition(6005, AbilityType.DefenceGrowBonus, "防御成長 +10", 150000, 10, 3013));
        list.Add(new AbilityDefinition(6006, AbilityType.DefenceGrowBonus, "防御成長 +25", 200000, 25, 3015));

        // Special Attack
        list.Add(new AbilityDefinition(SpecialAttackId1, AbilityType.SpecialSkill, "範囲攻撃技 習得", 250, 0, 3000));

        // Smash 0
        list.Add(new AbilityDefinition(11000, AbilityType.SmashSkillDamage, "スマッシュ技\u3000威力+", 1000, 0, 3001, SpecialAttackId1));
        // From the second tier on, each damage and range upgrade depends on two level-limit
        // entries; the first tier instead needs 3001 and the area-attack skill.
        list.Add(new AbilityDefinition(11001, AbilityType.SmashSkillDamage, "スマッシュ技\u3000威力+", 2000, 0, 3002, 3005));
        list.Add(new AbilityDefinition(11002, AbilityType.SmashSkillDamage, "スマッシュ技\u3000威力+", 5000, 0, 3003, 3006));
        list.Add(new AbilityDefinition(11003, AbilityType.SmashSkillDamage, "スマッシュ技\u3000威力+", 10000, 0, 3004, 3007));
        list.Add(new AbilityDefinition(11004, AbilityType.SmashSkillDamage, "スマッシュ技\u3000威力+", 30000, 0, 3008, 3009));
        list.Add(new AbilityDefinition(11005, AbilityType.SmashSkillDamage, "スマッシュ技\u3000威力+", 60000, 0, 3011, 3016));
        // Each duration upgrade depends on the damage upgrade of the same rank, for example 11100
        // on 11000.
        list.Add(new AbilityDefinition(11100, AbilityType.SmashSkillDuration, "スマッシュ技\u3000時短", 1000, 0, 11000));
        list.Add(new AbilityDefinition(11101, AbilityType.SmashSkillDuration, "スマッシュ技\u3000時短", 2000, 0, 11001));
        list.Add(new AbilityDefinition(11102, AbilityType.SmashSkillDuration, "スマッシュ技\u3000時短", 5000, 0, 11002));
        list.Add(new AbilityDefinition(11103, AbilityType.SmashSkillDuration, "スマッシュ技\u3000時短", 10000, 0, 11003));
        list.Add(new AbilityDefinition(11104, AbilityType.SmashSkillDuration, "スマッシュ技\u3000時短", 30000, 0, 11004));
        list.Add(new AbilityDefinition(11105, AbilityType.SmashSkillDuration, "スマッシュ技\u3000時短", 60000, 0, 11005));

        // Smash 1
        list.Add(new AbilityDefinition(12000, AbilityType.RangeSkillRange, "範囲攻撃技\u3000範囲+", 1000, 0, 3001, SpecialAttackId1));
        list.Add(new AbilityDefinition(12001, AbilityType.RangeSkillRange, "範囲攻撃技\u3000範囲+", 2000, 0, 3002, 3005));
        list.Add(new AbilityDefinition(12002, AbilityType.RangeSkillRange, "範囲攻撃技\u3000範囲+", 5000, 0, 3003, 3006));
        list.Add(new AbilityDefinition(12003, AbilityType.RangeSkillRange, "範囲攻撃技\u3000範囲+", 10000, 0, 3004, 3007));
        list.Add(new AbilityDefinition(12004, AbilityType.RangeSkillRange, "範囲攻撃技\u3000範囲+", 30000, 0, 3008, 3009));
        list.Add(new AbilityDefinition(12005, AbilityType.RangeSkillRange, "範囲攻撃技\u3000範囲+", 60000, 0, 3011, 3016));
        // Range duration upgrades follow the same pattern, each needing the range upgrade of its
        // rank, for example 12100 on 12000.
        list.Add(new AbilityDefinition(12100, AbilityType.RangeSkillDuration, "範囲攻撃技\u3000時短", 1000, 0, 12000));
        list.Add(new AbilityDefinition(12101, AbilityType.RangeSkillDuration, "範囲攻撃技\u3000時短", 2000, 0, 12001));
        list.Add(new AbilityDefinition(12102, AbilityType.RangeSkillDuration, "範囲攻撃技\u3000時短", 5000, 0, 12002));
        list.Add(new AbilityDefinition(12103, AbilityType.RangeSkillDuration, "範囲攻撃技\u3000時短", 10000, 0, 12003));
        list.Add(new AbilityDefinition(12104, AbilityType.RangeSkillDuration, "範囲攻撃技\u3000時短", 30000, 0, 12004));
        list.Add(new AbilityDefinition(12105, AbilityType.RangeSkillDuration, "範囲攻撃技\u3000時短", 60000, 0, 12005));
        return list;
    }

    /// <summary>
    /// Smash damage value: 3.0 plus 0.5 per released damage upgrade; with 11000 and 11001 released
    /// it is 3.0 + 0.5 × 2 = 4.0, and all six give 6.0.
    /// </summary>
    public static float SpecialAttack0Times(List<long> releasedIdList)
    {
        return SpecialAttack0DefaultTimes + 0.5f * CountReleasedTypes(releasedIdList, AbilityType.SmashSkillDamage);
    }

    /// <summary>
    /// Smash duration: 5.0 minus 0.5 per released duration upgrade; all six give 5.0 − 3.0 = 2.0.
    /// </summary>
    public static float SpecialAttack0Duration(List<long> releasedIdList)
    {
        return SpecialAttack0DefaultDuration - 0.5f * CountReleasedTypes(releasedIdList, AbilityType.SmashSkillDuration);
    }

    /// <summary>
    /// Area-attack range: 1.5 plus 0.5 per released range upgrade, reaching 4.5 with all six.
    /// </summary>
    public static float SpecialAttack1Range(List<long> releasedIdList)
    {
        return SpecialAttack1DefaultRange + 0.5f * CountReleasedTypes(releasedIdList, AbilityType.RangeSkillRange);
    }

    /// <summary>
    /// Area-attack duration: 8.0 minus 0.5 per released duration upgrade, down to 5.0 with all six.
    /// </summary>
    public static float SpecialAttack1Duration(List<long> releasedIdList)
    {
        return SpecialAttack1DefaultDuration - 0.5f * CountReleasedTypes(releasedIdList, AbilityType.RangeSkillDuration);
    }

    /// <summary>
    /// Multiplies the amounts of released ExperienceTimesUp definitions, starting from 1; the table
    /// holds none of that kind, so the result is 1 for any list.
    /// </summary>
    public static float ExperienceTimesValue(List<long> releasedIdList)
    {
        return LoadAbilityDefinitionList().Where(it => it.Type == AbilityType.ExperienceTimesUp).Where(it => releasedIdList.Contains(it.id)).Aggregate(1f, (a, e) => a * e.Amount);
    }

    public static int AttackAdditional(List<long> releasedIdList)
    {
        return SumAmouts(releasedIdList, AbilityType.AttackAdditionalUp);
    }

    public static int DeffenceAdditional(List<long> releasedIdList)
    {
        return SumAmouts(releasedIdList, AbilityType.DefenceAdditionalUp);
    }

    public static int HpAdditional(List<long> releasedIdList)
    {
        return SumAmouts(releasedIdList, AbilityType.HpAdditionalUp);
    }

    public static int LevelLimitAdditional(List<long> releasedIdList)
    {
        return SumAmouts(releasedIdList, AbilityType.LevelLimitUp);
    }

    public static int AttackGrowBonus(List<long> releasedIdList)
    {
        return SumAmouts(releasedIdList, AbilityType.AttackGrowBonus);
    }

    public static int DefenceGrowBonus(List<long> releasedIdList)
    {
        return SumAmouts(releasedIdList, AbilityType.DefenceGrowBonus);
    }

    public static int HpGrowBonous(List<long> releasedIdList)
    {
        return SumAmouts(releasedIdList, AbilityType.HpGrowBonus);
    }

    /// <summary>
    /// Sums the amounts of definitions of the given kind whose id is in the list. For example,
    /// released {0, 1, 3000} gives 10 + 25 = 35 for HpAdditionalUp and 0 for AttackAdditionalUp; an
    /// empty list gives 0.
    /// </summary>
    private static int SumAmouts(List<long> releasedIdList, AbilityType type)
    {
        return LoadAbilityDefinitionList()
            .Where(it => it.Type == type)
            .Where(it => releasedIdList.Contains(it.id))
            .Select(it => it.amount)
            .Sum();
    }

    /// <summary>
    /// Counts released definitions of the kind; the skill queries use this count instead of
    /// amounts, because those entries have amount 0.
    /// </summary>
    private static int CountReleasedTypes(List<long> releasedIdList, AbilityType type)
    {
        return LoadAbilityDefinitionList()
            .Where(it => it.Type == type)
            .Where(it => releasedIdList.Contains(it.id))
            .Count();
    }

    /// <summary>
    /// Tests the raw list without building the table, so it is true whenever 10001 is present,
    /// whether or not its dependencies are.
    /// </summary>
    public static bool IsReleasedSpecialAttack1(List<long> releasedIdList)
    {
        return releasedIdList.Contains(SpecialAttackId1);
    }
}
