/*
 * Checks the battle loop end to end: it seeds a save, starts the main scene and steps frames until
 * the screen text from Game.Look, the stored save or the statistics show the expected state. Most
 * tests begin with Game.Battle, which writes a save with a given level, soul points, floor index
 * and abilities into a fresh data folder and runs until monsters are out. A few use Prepare, Save
 * and Start by hand so they can edit the save first. Fighting.AttackUntil presses attack every
 * 0.35 seconds of game time between checks, and a failing assertion prints the current screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// First launch, fighting, levelling up, death and floor progress, run from the host.
/// </summary>
public class BattleJobsTests
{
    /// <summary>
    /// Filters on HP rather than counting the monsters found, so one that is killed but whose
    /// object is still active is not counted.
    /// </summary>
    private static int Alive => Object.FindObjectsOfType<Monster>().Count(m => m.CurrentHp > 0);

    [Fact]
    public void FirstLaunchPlaysTheOpeningThenStartsFloorOne()
    {
        // Starts on a new data folder, so no save exists and the game takes the first-launch path
        // with the opening conversation.
        Game.Start();
        Assert.True(Game.Until(() => Game.Look.Contains("Message: 目覚めるのです、勇者よ")), Game.Look);
        Assert.Contains("music: Main", Game.Look);
        // No save is written while the opening plays; one exists once the floor one battle has
        // begun.
        Assert.False(SaveDataUtility.HasSaveData());

        Game.UntilBattle();
        Assert.True(SaveDataUtility.HasSaveData());
        var look = Game.Look;
        // A level 1 hero on floor one: 5 monsters left, attack 1, 5 of 5 HP and no soul points.
        foreach (var shown in new[] { "FloorName: 1階", "\"残り5体\"", "Level: レベル 1", "SoulPoint: 魂P 0", "Attack: 1", "Hp: 5", "hero HP 5/5", "music: Battle" })
        {
            Assert.Contains(shown, look);
        }
    }

    [Fact]
    public void AttacksKillMonstersForSoulPointsAndExperience()
    {
        Game.Battle(5);
        var player = Game.Find<Player>();
        var start = player.transform.position;
        // The hero walks toward the monsters without input: the test waits for one within 0.8
        // units, then checks that the hero has left its start.
        Assert.True(Game.Until(() => Object.FindObjectsOfType<Monster>().Any(m => Vector3.Distance(m.transform.position, player.transform.position) < 0.8f), 10));
        Assert.NotEqual(start, player.transform.position);

        // The first kill gives 1 soul point and shows a +2 pop-up; the reloaded save already holds
        // 1 soul point and 2 experience.
        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("SoulPoint: 魂P 1")), Game.Look);
        var firstKill = player.transform.position;
        Assert.Contains("\"残り4体\"", Game.Look);
        Assert.Contains("pop-ups: +2", Game.Look);
        var saved = SaveDataUtility.Load().PlayerParameter;
        Assert.Equal((1, 2), (saved.CurrentSoulPoint, saved.Exp));

        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("SoulPoint: 魂P 3")), Game.Look);
        Assert.True(Game.Until(() => Alive == 3, 5), Game.Look);
        // The hero walks on to the next targets too, not only to the first.
        Assert.True(Fighting.AttackUntil(() => Vector3.Distance(player.transform.position, firstKill) > 0.3f, 20), Game.Look);
    }

    [Fact]
    public void ExperienceLevelsTheHeroUpToTheCap()
    {
        var data = Game.Prepare();
        var save = Game.Save(1);
        save.PlayerParameter.Exp = 30;
        SaveDataUtility.Save(save);
        Game.Start(data: data);
        Game.UntilBattle();
        // At level 1, 30 experience lifts the hero to level 4. The +9 bonus on the base attack of
        // 1 gives 10, and 3 experience is left toward the 37 the next level needs.
        Assert.True(Game.Until(() => Game.Look.Contains("LevelUpText: Lv.4"), 2), Game.Look);
        Assert.Contains("AttackAdditional: +9", Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("Attack: 10"), 3), Game.Look);
        Assert.Contains("Exp: 経験値 3/37", Game.Look);

        Game.Battle(10);
        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("SoulPoint: 魂P 1")), Game.Look);
        // At the level 10 cap the bar shows full while the saved experience stays 0 after a kill.
        Assert.Contains("Exp: 経験値 217/217", Game.Look);
        Assert.Equal(0, SaveDataUtility.Load().PlayerParameter.Exp);
        Game.Do("click MenuButton");
        Game.Do("wait 0.5");
        Assert.Contains("button [RebirthButton] \"転生\" pressable", Game.Look);
        Assert.True(GameObject.FindObjectsOfType<FingerView>().Where(f => f.name.EndsWith("Finger") && f.name != "NextFloorFinger").All(f => f.GetComponent<UnityEngine.UI.Image>().enabled));
    }

    [Fact]
    public void DamageIsAtLeastOneOnBothSides()
    {
        Game.Battle(1, 0, 3, 0, 2000);
        Assert.True(Fighting.AttackUntil(() => Object.FindObjectsOfType<Monster>().Any(m => m.CurrentHp == 10)), Game.Look);
        Assert.Contains("pop-ups: 1", Game.Look);
        var player = Game.Find<Player>();
        // Ability 0 is the HP +10 release, as the rebirth tests show, so the hero starts at 15 HP;
        // a hit of 1 leaves it at 14, and the range allows half a point either way.
        Assert.True(Game.Until(() => player.CurrentHp < 14.5f, 10), Game.Look);
        Assert.InRange(player.CurrentHp, 13.5f, 14.5f);
    }

    [Fact]
    public void MonstersHitBackAndADeadHeroStartsOverOnFloorOne()
    {
        Game.Battle(2, 5, 1);
        Assert.True(Game.Until(() => Game.Find<Player>().CurrentHp < 8, 20), Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("負けてしまったのですね"), 60), Game.Look);
        // The death is counted in the statistics. The next battle restarts at floor index 0, while
        // level 2 and the 5 soul points carry over.
        Assert.Equal(1, StatisticsUtility.Load().deadCount);
        Game.UntilBattle();
        Assert.Contains("FloorName: 1階", Game.Look);
        Assert.Contains("Level: レベル 2", Game.Look);
        Assert.Contains("SoulPoint: 魂P 5", Game.Look);
        Assert.Equal(0, SaveDataUtility.Load().FloorIndex);
    }

    [Fact]
    public void FloorsAdvanceByButtonOrAutomaticallyAndBossFloorsEndWithTheBoss()
    {
        Game.Battle(5);
        // Pressing the next-floor button while monsters remain turns auto-advance on and stores it
        // in the config. With it on, clearing floor one moves to floor two without a press, and
        // the save and upFloorCount follow.
        Assert.Equal("clicked 'NextFloorButton'", Game.Do("click NextFloorButton"));
        Assert.Contains("AutoText: AUTO ON", Game.Look);
        Assert.True(ConfigUtility.IsEnableAutoGo());
        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("FloorName: 2階")), Game.Look);
        Assert.Equal(1, SaveDataUtility.Load().FloorIndex);
        Assert.Equal(1, StatisticsUtility.Load().upFloorCount);
        // A second press turns auto-advance off. The cleared floor then waits, with the button
        // showing its next-floor label, until the button is pressed.
        Game.Do("click NextFloorButton");
        Assert.False(ConfigUtility.IsEnableAutoGo());

        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("\"次の階へ\"")), Game.Look);
        Game.Do("click NextFloorButton");
        Assert.True(Game.Until(() => Game.Look.Contains("FloorName: 3階"), 5), Game.Look);

        // Floor index 9 is floor 10, a boss floor: it has boss music and no next-floor button, and
        // clearing it moves on to floor 11.
        Game.Battle(20, 0, 9);
        Assert.Contains("music: Boss", Game.Look);
        Assert.DoesNotContain("NextFloorButton", Game.Look);
        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("FloorName: 11階")), Game.Look);
    }

    [Fact]
    public void EnteringFloorTwentyOneAsksForAReviewOnce()
    {
        var data = Game.Battle(20, 0, 19);
        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("楽しんでいただいていますか？")), Game.Look);
        Game.Do("wait 1");
        Assert.Equal("clicked 'ReviewYesButton'", Game.Do("click ReviewYesButton"));
        Assert.True(Game.Until(() => Game.Look.Contains("リビュー"), 5), Game.Look);
        Game.Do("wait 1");
        Assert.Equal("clicked 'ReviewYesButton'", Game.Do("click ReviewYesButton"));
        // The second yes opens the store page, which the host logs to Engine.Output as an OpenURL
        // line.
        Assert.True(Game.Until(() => Engine.Output.Contains("[OpenURL] market://details?id=YOUR_ANDROID_PACKAGE_NAME"), 5));
        Assert.True(Game.Until(() => Game.Look.Contains("FloorName: 21階"), 10), Game.Look);
        Assert.True(FlagUtility.IsReviewSuggested1());
        Assert.Null(Game.Do("quit"));

        // Prepare on the same folder resets the engine, and Save rewrites only the save data, so
        // the stored review flag survives and the second clear of floor 20 reaches floor 21
        // without the question.
        Game.Prepare(data);
        Game.Save(20, 0, 19);
        Game.Start(data: data);
        Game.UntilBattle();
        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("FloorName: 21階") || Game.Look.Contains("楽しんで")), Game.Look);
        Assert.DoesNotContain("楽しんで", Game.Look);
    }

    [Fact]
    public void FinishingTheLastFloorGoesToRebirth()
    {
        var data = Game.Battle(40, 0, Scenes.FloorCount - 1);
        // Stops on the frame the last floor is saved as done, before the rebirth scene has started.
        Assert.True(Game.Until(() =>
        {
            // Attack is clicked only on every tenth frame, while the save is read on every check.
            if (Engine.Frame % 10 == 0)
            {
                Game.Do("click AttackButton");
            }
            return SaveDataUtility.Load().FloorIndex == Scenes.FloorCount;
        }), Game.Look);
        Assert.True(SaveDataUtility.Load().IsRebirthing);
        // Pausing and resuming at that moment must not throw; by then the rebirth count is saved
        // and the rebirth scene manager exists.
        Game.Do("pause");
        Game.Do("resume");
        Assert.DoesNotContain(Engine.Output, line => line.StartsWith("[Exception]"));
        Assert.NotNull(Game.Find<RebirthSceneManager>());
        Assert.Equal(1, StatisticsUtility.Load().rebirthCount);

        // The app is killed there: the next start resumes the rebirth.
        Game.Prepare(data);
        // The folder still holds the save with IsRebirthing set, so this start opens the rebirth
        // scene, which its ability cells show.
        Game.Start(data: data);
        Assert.True(Game.Until(() => Game.Look.Contains("button [AbilityCell(Clone)]"), 40), Game.Look);
    }
}
