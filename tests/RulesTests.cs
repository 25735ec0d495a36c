/*
 * Calls the game's rule classes directly, without running scenes, and pins their numbers. It
 * covers ability sums, special attacks, candidate lists, levelling, rebirth, the experience curve,
 * the remote version check, and what the config, save, statistics and flag helpers keep in
 * PlayerPrefs. The storage tests call Game.Prepare on a fresh data folder, then call it again with
 * the same folder to act as a restart before reading the values back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: abilities, the candidate lists, levelling, rebirth, the version
/// check and what is kept in PlayerPrefs.
/// </summary>
public class RulesTests
{
    /// <summary>
    /// The ability table is loaded once and shared by the candidate and show list tests.
    /// </summary>
    private static readonly List<AbilityDefinition> Table = AbilityDefinition.LoadAbilityDefinitionList();

    [Fact]
    public void AbilityTableSumsItsTypesAndIgnoresUnknownIds()
    {
        // Ids 0 and 1 together give 35 HP, and the unknown id 99999 adds nothing.
        Assert.Equal(35, AbilityDefinition.HpAdditional(new List<long> { 0, 1, 99999 }));
        Assert.Equal(10, AbilityDefinition.AttackAdditional(new List<long> { 1000, 0 }));
        // The two level limit abilities add 10 together, and an empty list adds 0 rather than
        // failing.
        Assert.Equal(10, AbilityDefinition.LevelLimitAdditional(new List<long> { 3000, 3001 }));
        Assert.Equal(0, AbilityDefinition.DeffenceAdditional(new List<long>()));
        // A list with no experience ability gives a multiplier of 1, not 0.
        Assert.Equal(1f, AbilityDefinition.ExperienceTimesValue(new List<long> { 0 }));
    }

    [Fact]
    public void SpecialAttacksGrowWithTheirAbilities()
    {
        var none = new List<long>();
        // With no abilities, the base values are 3, 5, 1.5 and 8.
        Assert.Equal((3f, 5f, 1.5f, 8f), (AbilityDefinition.SpecialAttack0Times(none), AbilityDefinition.SpecialAttack0Duration(none),
            AbilityDefinition.SpecialAttack1Range(none), AbilityDefinition.SpecialAttack1Duration(none)));
        // The four ids, one of them given twice, raise the base of 3 to 4.5.
        Assert.Equal(4.5f, AbilityDefinition.SpecialAttack0Times(new List<long> { 11000, 11001, 11002, 11002 }));
        // Six duration abilities bring the base of 5 down to 2, range abilities raise 1.5 to 4.5,
        // and duration abilities cut 8 to 5.
        Assert.Equal(2f, AbilityDefinition.SpecialAttack0Duration(Enumerable.Range(11100, 6).Select(i => (long)i).ToList()));
        Assert.Equal(4.5f, AbilityDefinition.SpecialAttack1Range(Enumerable.Range(12000, 6).Select(i => (long)i).ToList()));
        Assert.Equal(5f, AbilityDefinition.SpecialAttack1Duration(Enumerable.Range(12100, 6).Select(i => (long)i).ToList()));
        Assert.True(AbilityDefinition.IsReleasedSpecialAttack1(new List<long> { AbilityDefinition.SpecialAttackId1 }));
    }

    [Fact]
    public void CandidatesAreUnreleasedAbilitiesWhosePrerequisitesAreReleased()
    {
        var first = AbilityShownData.CreateReleaseCandidateList(Table, new List<long>(), 50);
        // With nothing released at level 50, only the three roots of the tree are candidates, and
        // each can be released.
        Assert.Equal(new long[] { 0, 1000, 2000 }, first.Select(a => a.Id));
        Assert.All(first, a => Assert.True(a.Releaseable && !a.Released));

        var next = AbilityShownData.CreateReleaseCandidateList(Table, new List<long> { 0, 1000, 2000 }, 99);
        Assert.Equal(new long[] { 3000 }, next.Select(a => a.Id));
        // Once the roots are released, 3000 becomes a candidate, but at level 99 it cannot yet be
        // released.
        Assert.False(next.Single().Releaseable);

        var shown = AbilityShownData.CreateShowList(Table, new List<long> { 0, 1000, 2000 }, 100);
        Assert.Equal(new long[] { 0, 1000, 2000, 3000 }, shown.Select(a => a.Id));
        // The show list keeps released abilities and marks them as not releasable, while 3000
        // becomes releasable at level 100.
        Assert.True(shown.Take(3).All(a => a.Released && !a.Releaseable));
        Assert.True(shown.Last().Releaseable);
    }

    [Fact]
    public void LevelUpCarriesLeftoverExperienceAndNeedsEnough()
    {
        var parameter = PlayerParameter.CreateInitial();
        parameter.Level = 2;
        parameter.Exp = 10;
        parameter.LevelUp();
        // Going from level 2 uses 7 of the 10 experience and keeps the leftover 3, which is too
        // little for the next level, so LevelUp throws.
        Assert.Equal((3, 3), (parameter.Level, parameter.Exp));
        Assert.False(parameter.CanLevelUp);
        Assert.Throws<InvalidOperationException>(() => parameter.LevelUp());
    }

    [Fact]
    public void StatsAndLevelLimitComeFromLevelAndAbilities()
    {
        var parameter = PlayerParameter.CreateInitial();
        parameter.Level = 4;
        // At level 4 with no abilities, the base attack, defence and HP are 10, 10 and 14.
        Assert.Equal((10, 10, 14), (parameter.Attack, parameter.Deffence, parameter.Hp));
        parameter.ReleasedAbilityIdList.AddRange(new long[] { 1000, 5000, 0, 3000 });
        // Ability 1000 supplies the +10 attack seen in the table test.
        Assert.Equal((1 + 4 * 3 + 10, 24), (parameter.Attack, parameter.Hp));
        Assert.Equal(15, parameter.LevelLimit);
        parameter.Level = 15;
        Assert.True(parameter.IsMaxLevel);
    }

    [Fact]
    public void RebirthStartsOverWithTheSoulTotalAndAbilities()
    {
        var parameter = PlayerParameter.CreateInitial();
        parameter.Level = 9;
        parameter.Exp = 30;
        parameter.PreviousTotalSoulPoint = 40;
        parameter.CurrentSoulPoint = 15;
        parameter.ReleasedAbilityIdList.Add(0);
        var next = parameter.Rebirth();
        // Rebirth resets level, experience and current souls and adds the 15 current souls to the
        // 40 from before, giving 55. Released abilities carry over.
        Assert.Equal((1, 0, 0, 55), (next.Level, next.Exp, next.CurrentSoulPoint, next.PreviousTotalSoulPoint));
        Assert.Equal(new long[] { 0 }, next.ReleasedAbilityIdList);
    }

    [Fact]
    public void CalculatorGivesTheCubicCurve()
    {
        // The numbers fit a cubic: 3³ − 2³ = 19 to pass level 3, and 3³ − 1 = 26 in total. Level
        // 2's 7 above fits 2³ − 1³ the same way.
        Assert.Equal(19, Calculator.NeedExperience(3));
        Assert.Equal(26, Calculator.TotalExperience(3));
    }

    [Fact]
    public void UpdateIsNeededOnlyForANewerRemoteVersion()
    {
        // A name that is not numeric maps to 0.
        Assert.Equal(10203, RemoteSettingsWrapper.ToVersionCode("1.2.3"));
        Assert.Equal(0, RemoteSettingsWrapper.ToVersionCode("beta"));
        var data = Game.Prepare();
        // The property is read again after each file write, and its result changes. So it is not
        // cached across those writes: a missing file or an equal version gives false.
        Assert.False(RemoteSettingsWrapper.NeedUpdate);
        File.WriteAllText(Path.Combine(data, "RemoteSettings.json"), "{\"ANDROID_LATEST_RELEASED_VERSION_NAME\":\"1.0.0\"}");
        Assert.False(RemoteSettingsWrapper.NeedUpdate);
        File.WriteAllText(Path.Combine(data, "RemoteSettings.json"), "{\"ANDROID_LATEST_RELEASED_VERSION_NAME\":\"1.1.0\"}");
        Assert.True(RemoteSettingsWrapper.NeedUpdate);
    }

    [Fact]
    public void ConfigHasDefaultsAndKeepsWhatIsSet()
    {
        var data = Game.Prepare();
        // On a fresh folder, sound defaults to on and auto-go to off.
        Assert.True(ConfigUtility.IsEnableSound());
        Assert.False(ConfigUtility.IsEnableAutoGo());
        ConfigUtility.SetEnableSound(false);
        ConfigUtility.SetEnableAutoGo(true);
        // Preparing again with the same folder acts as a restart, so the values set here must come
        // back from PlayerPrefs.
        Game.Prepare(data);
        Assert.False(ConfigUtility.IsEnableSound());
        Assert.True(ConfigUtility.IsEnableAutoGo());
    }

    [Fact]
    public void SaveStatisticsAndFlagsSurviveARestart()
    {
        var data = Game.Prepare();
        // A fresh folder has no save and no statistics, and both loads return null rather than
        // defaults.
        Assert.Null(SaveDataUtility.Load());
        Assert.Null(StatisticsUtility.Load());
        var save = Game.Save(3, 12, 2, 0, 1000);
        save.IsRebirthing = true;
        SaveDataUtility.Save(save);
        var statistics = Statistics.CreateInitial();
        statistics.defeatEnemyCount = 4;
        StatisticsUtility.Save(statistics);
        Assert.False(FlagUtility.IsReviewSuggested1());
        FlagUtility.SetTrueReviewSuggested();
        // Flushing before the restart makes the flag, and anything else not yet written, persist.
        PlayerPrefs.Save();

        Game.Prepare(data);
        var loaded = SaveDataUtility.Load();
        Assert.Equal((3, 12, 2, true), (loaded.PlayerParameter.Level, loaded.PlayerParameter.CurrentSoulPoint, loaded.FloorIndex, loaded.IsRebirthing));
        Assert.Equal(new long[] { 0, 1000 }, loaded.PlayerParameter.ReleasedAbilityIdList);
        // The timestamp read back is within a minute of now.
        Assert.True((DateTime.Now - loaded.LastUpdated).TotalMinutes < 1);
        Assert.Equal(4, StatisticsUtility.Load().defeatEnemyCount);
        Assert.True(FlagUtility.IsReviewSuggested1());
    }
}
