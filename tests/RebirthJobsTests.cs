/*
 * Checks the special skills and the rebirth cycle through the screen text, the stored save and the
 * statistics. RebirthFromTheMenu takes a battle through the menu, rebirth and confirm buttons into
 * the rebirth scene. Game.Rebirthing instead starts straight in that scene from a save with
 * IsRebirthing set. Ability rows are the lines of Game.Look that contain AbilityCell(Clone), and
 * each holds the ability's name, cost and state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The special skills, rebirth at the level cap, the rebirth scene and the ability list.
/// </summary>
public class RebirthJobsTests
{
    /// <summary>
    /// True when every monster is within range of the hero, and also when there is no monster at
    /// all, since All holds on an empty set.
    /// </summary>
    private static bool Near(float range) =>
        Object.FindObjectsOfType<Monster>().All(m => Vector3.Distance(m.transform.position, Game.Find<Player>().transform.position) <= range);

    [Fact]
    public void SmashHitsHarderAndCoolsDown()
    {
        Game.Battle(2, 0, 2);
        // A plain hit shows 2 at level 2. A smash then hits for 10 and leaves the button not
        // pressable, showing 4.9 after 0.1 seconds; the button is free again within 6 seconds.
        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("pop-ups: 2")), Game.Look);
        Assert.Equal("clicked 'SmashButton'", Game.Do("click SmashButton"));
        Game.Do("wait 0.1");
        Assert.Contains("button [SmashButton] \"スマッシュ | 4.9", Game.Look);
        Assert.Contains("not pressable", Game.Look.Split('\n').Single(l => l.Contains("[SmashButton]")));
        Assert.True(Game.Until(() => Game.Look.Contains("pop-ups: 10"), 3), Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("button [SmashButton] \"スマッシュ\" pressable"), 6), Game.Look);
    }

    [Fact]
    public void TheRangeSkillHitsEveryMonsterAround()
    {
        // SpecialAttackId1 replaces SmashButton with SmashButtonDouble and adds the range skill.
        // Once every monster is within 1.4 units, one press kills them all within a second for 3
        // soul points.
        Game.Battle(5, 0, 0, AbilityDefinition.SpecialAttackId1);
        Assert.DoesNotContain("[SmashButton]", Game.Look);
        Assert.Contains("[SmashButtonDouble]", Game.Look);
        Assert.True(Game.Until(() => Near(1.4f), 20), Game.Look);
        Assert.Equal("clicked 'RangeButton'", Game.Do("click RangeButton"));
        Assert.True(Game.Until(() => Object.FindObjectsOfType<Monster>().All(m => m.CurrentHp == 0), 1), Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("SoulPoint: 魂P 3"), 1), Game.Look);
    }

    /// <summary>
    /// Menu, rebirth, yes: the battle ends in the rebirth scene.
    /// </summary>
    private static void RebirthFromTheMenu(int level, int soulPoint)
    {
        Game.Battle(level, soulPoint);
        foreach (var button in new[] { "MenuButton", "RebirthButton", "RebirthYesButton" })
        {
            // Waits 0.3 seconds after each click before clicking the next button.
            Assert.Equal($"clicked '{button}'", Game.Do("click " + button));
            Game.Do("wait 0.3");
        }
        Assert.True(Game.Until(() => Game.Find<RebirthSceneManager>() != null, 10), Game.Look);
    }

    [Fact]
    public void RebirthAtTheCapIsConfirmedThenTheRebirthSceneOpens()
    {
        Game.Battle(9);
        Game.Do("click MenuButton");
        Game.Do("wait 0.3");
        // Below the level 10 cap, the rebirth button refuses the click and Do reports it cannot be
        // pressed.
        Assert.Equal("'RebirthButton' cannot be pressed now", Game.Do("click RebirthButton"));

        Game.Battle(10, 30);
        Game.Do("click MenuButton");
        Game.Do("wait 0.3");
        Assert.Equal("clicked 'RebirthButton'", Game.Do("click RebirthButton"));
        Game.Do("wait 0.3");
        Assert.Contains("転生しますか？", Game.Look);
        Game.Do("click RebirthNoButton");
        Game.Do("wait 0.3");
        Assert.DoesNotContain("転生しますか？", Game.Look);

        RebirthFromTheMenu(10, 30);
        Assert.Equal(1, StatisticsUtility.Load().rebirthCount);
        // The rebirth scene names the 30 collected soul points, and refusing the ad gives its
        // reply line.
        Assert.True(Game.Until(() => Game.Look.Contains("Message: そして勇者よ、 / 30魂P"), 15), Game.Look);
        Assert.True(Game.Until(() => Game.Do("click AdsNoButton").StartsWith("clicked"), 15), Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("そうですか、わかりました"), 3), Game.Look);
    }

    [Fact]
    public void TheRebirthSceneDoublesSoulPointsReleasesAbilitiesAndStartsOver()
    {
        RebirthFromTheMenu(10, 60);
        // Accepting the ad doubles the 60 soul points to 120, on screen and in the save. Three
        // abilities are then offered, each pressable with a finger pointer.
        Assert.True(Game.Until(() => Game.Do("click AdsYesButton").StartsWith("clicked"), 30), Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("集めた60 魂P は、120魂P になりました。"), 15), Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("button [AbilityCell(Clone)] \"HP +10"), 30), Game.Look);
        var doubled = SaveDataUtility.Load().PlayerParameter.CurrentSoulPoint;
        Assert.Equal(120, doubled);
        var rows = Game.Look.Split('\n').Where(l => l.Contains("[AbilityCell(Clone)]")).ToList();
        Assert.Equal(3, rows.Count);
        Assert.All(rows, r => Assert.EndsWith("pressable (finger)", r));

        Game.Do("wait 1");
        // Releasing HP +10 saves ability id 0 and costs 50, leaving 120 - 50 = 70 soul points, and
        // its row disappears.
        Assert.Equal("clicked 'HP +10'", Game.Do("click HP +10"));
        var saved = SaveDataUtility.Load().PlayerParameter;
        Assert.Equal(new long[] { 0 }, saved.ReleasedAbilityIdList);
        Assert.Equal(doubled - 50, saved.CurrentSoulPoint);
        Game.Do("wait 0.6");
        Assert.Contains("ReleasedAbilityName: HP +10", Game.Look);
        Assert.DoesNotContain("\"HP +10", Game.Look);

        Assert.Equal("clicked 'AbilityReleaseCloseButton'", Game.Do("click AbilityReleaseCloseButton"));
        Game.UntilBattle();
        var statistics = StatisticsUtility.Load();
        // The statistics hold 9 level-ups and 999 total experience. The new run starts on floor
        // one at level 1 with 70 soul points and 15 HP, the base 5 plus 10.
        Assert.Equal((9, 999), (statistics.levelUpCount, statistics.totalExp));
        var look = Game.Look;
        Assert.Contains("FloorName: 1階", look);
        Assert.Contains("Level: レベル 1", look);
        Assert.Contains($"SoulPoint: 魂P {doubled - 50}", look);
        Assert.Contains("Hp: 15", look);
        Assert.False(SaveDataUtility.Load().IsRebirthing);

        // A release that moves a learnable ability into a row that read "魂P 不足".
        Game.Rebirthing(10, 5250, 0, 1, 2, 1000, 1001, 1002, 2000, 2001, 2002, 3000, 3001, 3002, 4000, 5000, 6000);
        Assert.True(Game.Until(() => Game.Look.Contains("button [AbilityCell(Clone)] \"HP +100"), 40), Game.Look);
        Game.Do("wait 1");
        Assert.Equal("clicked 'HP +100'", Game.Do("click HP +100"));
        Game.Do("wait 0.6");
        Assert.Contains("button [AbilityCell(Clone)] \"範囲攻撃技 習得 | 必要 魂P 250\" pressable (finger)", Game.Look);
    }

    [Fact]
    public void TheAbilityListShowsUnlearnedFirstWithTheirState()
    {
        Game.Battle(3, 280, 0, 0, 1000, 2000, 3000);
        Game.Do("click MenuButton");
        Game.Do("wait 0.3");
        Game.Do("click AbilityListButton");
        Game.Do("wait 1");
        // At level 3 with 280 soul points and four abilities released, the list has 8 rows with
        // the four unlearned first. HP +25 needs 300, more than 280. The range attack needs only
        // 250 but can be learned only at rebirth. Rows 4 to 7 are the released ones.
        var rows = Game.Look.Split('\n').Where(l => l.Contains("[AbilityCell(Clone)]")).ToList();
        Assert.Equal(8, rows.Count);
        Assert.Contains("HP +25 | 必要 魂P 300 | 魂P 不足", rows[0]);
        Assert.Contains("範囲攻撃技 習得 | 必要 魂P 250 | 転生時に習得可能", rows[3]);
        Assert.All(rows.Skip(4), r => Assert.Contains("習得済み", r));
        Assert.Equal("clicked 'AbilityListCloseButton'", Game.Do("click AbilityListCloseButton"));
        Game.Do("wait 1");
        // Closing the list removes every ability cell.
        Assert.DoesNotContain("[AbilityCell(Clone)]", Game.Look);
    }
}
