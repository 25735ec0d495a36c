/*
 * Drives the whole game from the outside to check coming back after time away, pausing, the
 * settings screen and the music and sound effects. Each test starts the game on a data folder,
 * sends commands and clicks through Game.Do, then asserts on the text that Game.Look returns or on
 * the engine output log. SavedHoursAgo is the shared setup: it writes a save whose timestamp is
 * set back by a given number of hours, so that a later start sees that much time away.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Coming back, pausing, the settings and the music and effects.
/// </summary>
public class ReturnJobsTests
{
    /// <summary>
    /// A data folder whose save was written that many hours ago.
    /// </summary>
    private static string SavedHoursAgo(double hours, int level, int soulPoint = 0, int floorIndex = 0)
    {
        var data = Game.Prepare();
        var save = Game.Save(level, soulPoint, floorIndex);
        // A negative hour count puts the timestamp in the future, which the capping test uses to
        // check that no experience is given.
        save.LastUpdated = DateTime.Now.AddHours(-hours);
        // The backdated save is written under SAVE_DATA and flushed, so the next start reads the
        // changed timestamp rather than the current time.
        PlayerPrefs.SetString("SAVE_DATA", JsonUtility.ToJson(save));
        PlayerPrefs.Save();
        return data;
    }

    [Fact]
    public void ComingBackAsksToUpdateGivesExperienceForTheTimeAwayAndResumesTheFloor()
    {
        var data = SavedHoursAgo(6, 1, 3, 2);
        // The remote settings file names version 1.1.0, which is newer than the 1.0.0 that the
        // settings screen shows, so the start asks to update.
        File.WriteAllText(Path.Combine(data, "RemoteSettings.json"), "{\"ANDROID_LATEST_RELEASED_VERSION_NAME\":\"1.1.0\"}");
        Game.Start(data: data);
        Game.Do("wait 1");
        Assert.Contains("UpdateQuestion: 1.1.0", Game.Look);
        Assert.Equal("clicked 'UpdateYesButton'", Game.Do("click UpdateYesButton"));
        // Six hours away gives 62 experience, and the respawn text reports it within three
        // seconds.
        Assert.True(Game.Until(() => Game.Look.Contains("RespawnText: 経験値62を得た!"), 3), Game.Look);
        // Answering yes opens the store page, which shows up only as an OpenURL line in the engine
        // output.
        Assert.Contains("[OpenURL] market://details?id=YOUR_ANDROID_PACKAGE_NAME", Engine.Output);
        Assert.Equal(62, SaveDataUtility.Load().PlayerParameter.Exp);
        Game.UntilBattle();
        // The saved floor index 2 is shown as the third floor, so floor names count from one.
        Assert.Contains("FloorName: 3階", Game.Look);
        Assert.True(Game.Until(() => Game.Look.Contains("Level: レベル 4"), 1), Game.Look);
    }

    [Fact]
    public void ExperienceForTimeAwayIsCappedAtTwelveHoursAndNeverNegative()
    {
        // Thirty hours gives 125, the same as the twelve-hour cap, while minus two hours gives
        // nothing.
        foreach (var (hours, shown) in new[] { (30.0, "経験値125を得た!"), (-2.0, (string)null) })
        {
            Game.Start(data: SavedHoursAgo(hours, 1));
            // When shown is null, the concatenation leaves just "RespawnText: ", so this checks
            // that no respawn text appears at all.
            Assert.Equal(shown != null, Game.Until(() => Game.Look.Contains("RespawnText: " + shown), 3));
            Assert.Equal(shown == null ? 0 : 125, SaveDataUtility.Load().PlayerParameter.Exp);
        }
    }

    [Fact]
    public void AnInterruptedRebirthResumesWithoutTheAdOffer()
    {
        Game.Rebirthing(10, 80);
        Assert.True(Game.Until(() => Game.Look.Contains("button [AbilityCell(Clone)] \"HP +10"), 40), Game.Look);
        // The log and the screen are joined so that the double offer is missing from both.
        Assert.DoesNotContain("2倍", string.Join("\n", Engine.Output) + Game.Look);
        Assert.DoesNotContain("AdsYesButton", Game.Look);
    }

    [Fact]
    public void PausingStopsTheBattleAndResumingReloadsTheFloor()
    {
        Game.Battle(5, 0, 1);
        // Attacking stops once one of five monsters is defeated, so four are left.
        Assert.True(Fighting.AttackUntil(() => Game.Look.Contains("\"残り4体\"")), Game.Look);
        Assert.Equal("paused", Game.Do("pause"));
        Game.Do("wait 0.5");
        Assert.Contains("(the screen is covered)", Game.Look);
        // While paused, no monster exists, but the one defeat is already counted in the stored
        // statistics.
        Assert.Null(Game.Find<Monster>());
        Assert.Equal(1, StatisticsUtility.Load().defeatEnemyCount);
        Game.Do("resume");
        Game.Do("wait 1.5");
        Game.UntilBattle();
        // After resuming, the floor is loaded again with all five monsters, and floor index 1 is
        // shown as the second floor.
        Assert.Contains("\"残り5体\"", Game.Look);
        Assert.Contains("FloorName: 2階", Game.Look);
    }

    [Fact]
    public void SettingsSwitchTheSoundAndShowTheBuild()
    {
        var data = Game.Battle(1);
        Game.Do("click MenuButton");
        Game.Do("wait 0.3");
        Assert.Equal("clicked 'SettingButton'", Game.Do("click SettingButton"));
        Game.Do("wait 0.6");
        var look = Game.Look;
        Assert.Contains("button [SoundButton] \"SOUND ON\" pressable", look);
        Assert.Contains("BuildVersion: local build", look);
        Assert.Contains("Version: 1.0.0", look);
        Assert.Contains("music: Battle", look);

        Game.Do("click SoundButton");
        Assert.Contains("\"SOUND OFF\"", Game.Look);
        Assert.DoesNotContain("music:", Game.Look);
        // Turning sound off disables every audio source under both the music and effect managers,
        // not only the music.
        Assert.All(Game.Find<BgmManager>().GetComponentsInChildren<AudioSource>().Concat(Game.Find<SeManager>().GetComponentsInChildren<AudioSource>()), s => Assert.False(s.enabled));
        Assert.False(ConfigUtility.IsEnableSound());
        Game.Do("click SettingCloseButton");
        Game.Do("wait 0.6");
        Assert.DoesNotContain("SOUND OFF", Game.Look);

        // Restarting on the same data folder checks that the sound setting persists and that the
        // audio listener starts disabled.
        Game.Start(data: data);
        Game.UntilBattle();
        Assert.DoesNotContain("music:", Game.Look);
        Assert.False(Game.Find<AudioListener>().enabled);
    }

    [Fact]
    public void MusicFollowsTheScenesWithoutRestartingAndEffectsPlay()
    {
        Game.Battle(5);
        Assert.True(Game.Until(() => Game.Look.Contains("music: Battle (volume 1.0)"), 2), Game.Look);
        // Asking for battle music while it already plays keeps it at full volume, so the track is
        // not restarted.
        Game.Find<BgmManager>().PlayBattle();
        Game.Do("wait 0.1");
        Assert.Contains("music: Battle (volume 1.0)", Game.Look);
        var effects = Game.Find<SeManager>().GetComponentsInChildren<AudioSource>();
        Assert.True(Fighting.AttackUntil(() => effects.Single(s => s.name == "Attack").isPlaying, 10));
        Game.Do("click MenuButton");
        Assert.True(effects.Single(s => s.name == "Decision").isPlaying);

        Game.Find<BgmManager>().PlayMain();
        Game.Do("wait 0.5");
        // Half a second after switching, both tracks are listed, so the change is a crossfade that
        // finishes within the next second.
        Assert.Contains("music: Main", Game.Look);
        Assert.Contains("music: Battle", Game.Look);
        Game.Do("wait 1");
        Assert.DoesNotContain("music: Battle", Game.Look);

        // Back to the main music while its fade-out still runs: the fade-out ends, not the music.
        Game.Find<BgmManager>().PlayBattle();
        Game.Do("wait 0.3");
        Game.Find<BgmManager>().PlayMain();
        // After 1.5 seconds only the main track is left, at full volume.
        Game.Do("wait 1.5");
        Assert.Contains("music: Main (volume 1.0)", Game.Look);
        Assert.DoesNotContain("music: Battle", Game.Look);
    }
}
