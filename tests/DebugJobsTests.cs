/*
 * Exercises the debug tools and a few small views through host commands. "gui" presses an
 * on-screen debug button by its label and answers "pressed '…'"; "click" presses a scene button,
 * "tap" taps a screen point and "wait" runs game time. The debug scenes are started by name
 * through Game.Start in place of "main". Each test reads its results from the screen text or the
 * stored save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug menu, the debug scenes, the tap reaction and the attack hint.
/// </summary>
public class DebugJobsTests
{
    [Fact]
    public void TheDebugMenuChangesTheBattleAndResetsEverything()
    {
        Game.Battle(1, 5);
        Assert.Equal("pressed 'Open Debug Buttons'", Game.Do("gui Open Debug Buttons"));
        // Double SP takes the 5 starting soul points to 10, and Added EXP lifts the level 1 hero
        // to level 10.
        Game.Do("gui Double SP");
        Assert.Contains("SoulPoint: 魂P 10", Game.Look);
        Game.Do("gui Added EXP");
        Assert.Contains("Level: レベル 10", Game.Look);
        Game.Do("gui AutoAttack to ON");
        // With auto attack on, a monster dies without any attack click; after Upfloor, auto attack
        // keeps killing on floor two.
        Assert.True(Game.Until(() => Game.Look.Contains("\"残り4体\""), 20), Game.Look);
        Game.Do("gui Upfloor");
        Assert.True(Game.Until(() => Game.Look.Contains("FloorName: 2階"), 5), Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("\"残り4体\""), 20), Game.Look);
        Assert.Equal("pressed 'AutoAttack to OFF'", Game.Do("gui AutoAttack to OFF"));
        Game.Do("wait 0.1");
        // After the toggle, the button's label reads AutoAttack to ON again.
        Assert.Contains("<AutoAttack to ON>", Game.Look);

        // RESET ALL deletes the save, replays the opening and starts a level 1 hero; the debug
        // buttons stay open until they are closed.
        Game.Do("gui RESET ALL");
        Assert.False(SaveDataUtility.HasSaveData());
        Assert.True(Game.Until(() => Game.Look.Contains("Message: 目覚めるのです、勇者よ"), 20), Game.Look);
        Game.UntilBattle();
        Assert.Contains("Level: レベル 1", Game.Look);
        Game.Do("gui Close Debug Buttons");
        Game.Do("wait 0.1");
        Assert.Contains("<Open Debug Buttons>", Game.Look);
    }

    [Fact]
    public void TheBattleDebugSceneFightsWithTheDebugAbilities()
    {
        Game.Start("battle-debug");
        Game.UntilBattle(5);
        var look = Game.Look;
        Assert.Contains("Hp: 27", look);
        Assert.Contains("Attack: 23", look);
        Assert.Contains("[RangeButton]", look);
        Assert.Contains("FloorName: 1階", look);
    }

    [Fact]
    public void TheConversationDebugScenesPlayTheirLines()
    {
        Game.Start("opening-debug");
        Assert.True(Game.Until(() => Game.Look.Contains("Message: ．．．．．です．．．．"), 10), Game.Look);
        Game.Start("dead-debug");
        Assert.True(Game.Until(() => Game.Look.Contains("負けてしまったのですね"), 20), Game.Look);
    }

    [Fact]
    public void TheRebirthDebugSceneReleasesAbilitiesFromItsParameter()
    {
        Game.Start("rebirth-debug");
        // Keeps trying the no-ads button until it can be pressed, since only then does Do answer
        // with a clicked reply.
        Assert.True(Game.Until(() => Game.Do("click AdsNoButton").StartsWith("clicked"), 30), Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("\"HP +10"), 15), Game.Look);
        Game.Do("wait 1");
        Assert.Equal("clicked 'HP +10'", Game.Do("click HP +10"));
        Game.Do("wait 1");
        var look = Game.Look;
        // After the release, 350 soul points remain, the HP +10 row is gone and two ability cells
        // are left.
        Assert.Contains("350 魂P持っています", look);
        Assert.DoesNotContain("\"HP +10", look);
        Assert.Equal(2, look.Split('\n').Count(l => l.Contains("[AbilityCell(Clone)]")));
    }

    [Fact]
    public void ATapShowsAReactionThatGrowsAndGoes()
    {
        Game.Battle(1);
        // A tap at screen point (540, 1152) puts the reaction under the main camera at world x 0,
        // y 1. By 0.1 seconds its scale lies between 0.1 and 0.99, and by 0.3 seconds it is gone.
        Game.Do("tap 540 1152");
        var reaction = Game.Find<TapReaction>();
        Assert.Equal(Camera.main.transform, reaction.transform.parent);
        Assert.Equal(new Vector3(0, 1, 0), new Vector3(reaction.transform.position.x, reaction.transform.position.y, 0));
        Game.Do("wait 0.1");
        Assert.InRange(reaction.transform.localScale.x, 0.1f, 0.99f);
        Game.Do("wait 0.2");
        Assert.Null(Game.Find<TapReaction>());
    }

    [Fact]
    public void TheAttackHintComesAfterThreeSecondsAndGoesOnAPress()
    {
        // Starts from a level 1 save. The hint must still be absent at 2.5 seconds and be shown by
        // 3.5, and an attack press hides it.
        var data = Game.Prepare();
        Game.Save(1);
        Game.Start(data: data);
        Assert.True(Game.Until(() => Game.Find<HintView>() != null));
        Game.Do("wait 2.5");
        Assert.DoesNotContain("HintText", Game.Look);
        Game.Do("wait 1");
        Assert.Contains("HintText: 攻撃ボタンをタップして攻撃！", Game.Look);
        Game.Do("click AttackButton");
        Game.Do("wait 0.3");
        Assert.DoesNotContain("HintText", Game.Look);

        // Started again on the same folder, an attack within half a second keeps the hint from
        // showing even 4 seconds later.
        Game.Start(data: data);
        Assert.True(Game.Until(() => Game.Find<HintView>() != null));
        Game.Do("wait 0.5");
        Game.Do("click AttackButton");
        Game.Do("wait 4");
        Assert.DoesNotContain("HintText", Game.Look);
    }
}
