using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part. Builds the scenes, starts the first one and reads
/// commands from standard input until quit or end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var scene = "main";
        var data = "save";
        for (var i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                data = args[++i];
            }
            else
            {
                scene = args[i];
            }
        }
        Commands.Start(scene, Path.GetFullPath(data));
        Console.WriteLine($"Started scene '{scene}'. Commands: look, click NAME, gui LABEL, tap X Y, wait SECONDS, pause, resume, quit.");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var reply = Commands.Run(line.Trim());
            if (reply == null)
            {
                break;
            }
            if (reply.Length > 0)
            {
                Console.WriteLine(reply);
            }
        }
        PlayerPrefs.Save();
    }
}
