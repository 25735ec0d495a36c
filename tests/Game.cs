using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the host's scenes through the Engine frame loop, as a player at the console would.
/// </summary>
internal static class Game
{
    public static string NewData()
    {
        var data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        return data;
    }

    /// <summary>
    /// A fresh engine on a data folder, for writing a save before the game starts.
    /// </summary>
    public static string Prepare(string data = null)
    {
        data = data ?? NewData();
        Engine.Reset(data);
        return data;
    }

    public static void Start(string scene = "main", string data = null)
    {
        UnityEngine.Random.InitState(7);
        Commands.Start(scene, data ?? NewData());
    }

    public static string Do(string command) => Commands.Run(command);

    public static bool Until(Func<bool> condition, float seconds = 60) => Engine.RunUntil(condition, seconds);

    public static string Look => Commands.Look();

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Writes a save as the game would, with the given level, soul points, floor and abilities.
    /// </summary>
    public static SaveData Save(int level, int soulPoint = 0, int floorIndex = 0, params long[] abilities)
    {
        var save = SaveData.CreateInitial();
        save.PlayerParameter.Level = level;
        save.PlayerParameter.CurrentSoulPoint = soulPoint;
        save.PlayerParameter.ReleasedAbilityIdList.AddRange(abilities);
        for (var i = 0; i < floorIndex; i++)
        {
            save.IncrementFloorIndex();
        }
        SaveDataUtility.Save(save);
        return save;
    }

    /// <summary>
    /// Starts the game on a save and runs until its floor's battle is on; returns the data folder.
    /// </summary>
    public static string Battle(int level, int soulPoint = 0, int floorIndex = 0, params long[] abilities)
    {
        var data = Prepare();
        Save(level, soulPoint, floorIndex, abilities);
        Start(data: data);
        UntilBattle();
        return data;
    }

    /// <summary>
    /// Starts the game on a save left in the rebirth scene, with the given level, soul points and abilities.
    /// </summary>
    public static void Rebirthing(int level, int soulPoint, params long[] abilities)
    {
        var data = Prepare();
        var save = Save(level, soulPoint, 0, abilities);
        save.IsRebirthing = true;
        SaveDataUtility.Save(save);
        Start(data: data);
    }

    /// <summary>
    /// Runs until the battle of a floor has started and its first wave is out.
    /// </summary>
    public static BattleSceneManager UntilBattle(float seconds = 60)
    {
        Assert.True(Until(() => Find<BattleSceneManager>() != null && Find<Monster>() != null, seconds), Look);
        return Find<BattleSceneManager>();
    }
}

internal static class Fighting
{
    /// <summary>
    /// Presses attack about three times a second until the condition holds.
    /// </summary>
    public static bool AttackUntil(System.Func<bool> condition, float seconds = 60)
    {
        for (var t = 0f; t < seconds; t += 0.35f)
        {
            if (condition())
            {
                return true;
            }
            Game.Do("click AttackButton");
            Engine.Run(0.35f);
        }
        return condition();
    }
}
