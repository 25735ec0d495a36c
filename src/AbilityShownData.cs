/*
 * Wraps an ability definition with two flags for display: whether it is already released and
 * whether it can be released now. The two static builders filter a definition list against the
 * released ids and the player's soul points, and `CreateReleased` produces the state after a
 * release. Instances are never changed; a new object stands for each new state.
 */
using System.Collections.Generic;
using System.Linq;

public class AbilityShownData
{
    private readonly AbilityDefinition abilityDefinition;
    private readonly bool released;
    private readonly bool releaseable;

    public AbilityShownData(AbilityDefinition abilityDefinition, bool released, bool releaseable)
    {
        this.abilityDefinition = abilityDefinition;
        this.released = released;
        this.releaseable = releaseable;
    }

    public AbilityDefinition AbilityDefinition
    {
        get { return abilityDefinition; }
    }

    public long Id
    {
        get { return abilityDefinition.Id; }
    }

    public string Name
    {
        get { return abilityDefinition.Name; }
    }

    public int Point
    {
        get { return abilityDefinition.Point; }
    }

    public bool Released
    {
        get { return released; }
    }

    public bool Releaseable
    {
        get { return releaseable; }
    }

    /// <summary>
    /// Returns a new object marked released and no longer releaseable; this instance keeps its old
    /// flags.
    /// </summary>
    public AbilityShownData CreateReleased()
    {
        return new AbilityShownData(abilityDefinition, true, false);
    }

    /// <summary>
    /// Keeps only abilities whose dependencies are all released and which are not released
    /// themselves. `Except(...).Any() == false` passes an empty dependency list too. Example: with
    /// dependencies {1,2}, released {1,2,5} and cost 3 against 4 points, the ability is kept as
    /// releaseable.
    /// </summary>
    public static List<AbilityShownData> CreateReleaseCandidateList(List<AbilityDefinition> abilityDefinitionList, List<long> releasedIdList, int currentSoulPoint)
    {
        return abilityDefinitionList
        .Where(it => it.DependentIdList.Except(releasedIdList).Any() == false)
        .Where(it => releasedIdList.Contains(it.Id) == false)
        .Select(it =>
        {
            var isReleaseed = releasedIdList.Contains(it.Id);
            if (isReleaseed)
            {
                return new AbilityShownData(it, true, false);
            }
            else
            {
                return new AbilityShownData(it, false, it.Point <= currentSoulPoint);
            }
        })
        .ToList();
    }

    /// <summary>
    /// Same dependency filter as the candidate list, but already released abilities stay in the
    /// list with `Released` true. A locked one is releaseable when `Point &lt;= currentSoulPoint`,
    /// so a cost of exactly 4 with 4 points counts.
    /// </summary>
    public static List<AbilityShownData> CreateShowList(List<AbilityDefinition> abilityDefinitionList, List<long> releasedIdList, int currentSoulPoint)
    {
        return abilityDefinitionList
        .Where(it => it.DependentIdList.Except(releasedIdList).Any() == false) // 依存スキルが条件を満たしているスキル
        .Select(it =>
        {
            var isReleaseed = releasedIdList.Contains(it.Id);
            if (isReleaseed)
            {
                return new AbilityShownData(it, true, false);
            }
            else
            {
                return new AbilityShownData(it, false, it.Point <= currentSoulPoint);
            }
        })
        .ToList();
    }
}
