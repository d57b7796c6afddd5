/*
 * Command-line entry point. It reads the script path and options, points
 * `Application.persistentDataPath` at a save folder, builds the assets and scenes, then replays
 * the script. It returns 2 when no script path is given and 0 otherwise, because `ScriptRunner`
 * reports failed actions itself.
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: dotnet run --project example -- FILE [--save DIR] [--seed N]");
            return 2;
        }
        string save = Path.Combine(Directory.GetCurrentDirectory(), "save");
        // `args[0]` is the script path, so scanning starts at 1. The bound `i + 1 < Length`
        // guarantees each option has a value, so an option given as the last argument is ignored.
        // For example, `run.txt --seed 7` seeds with 7, and a repeated `--save` keeps the last
        // one.
        for (int i = 1; i + 1 < args.Length; i++)
        {
            if (args[i] == "--save")
            {
                save = Path.GetFullPath(args[i + 1]);
            }
            if (args[i] == "--seed")
            {
                // `int.Parse` throws on a non-numeric seed, and nothing catches it here, so the
                // program stops before any asset is built.
                UnityEngine.Random.InitState(int.Parse(args[i + 1]));
            }
        }
        // The folder is created, or left as it is if it already exists, before it becomes the
        // persistent data path.
        Directory.CreateDirectory(save);
        Application.persistentDataPath = save;
        Start();
        ScriptRunner.Run(File.ReadAllLines(args[0]));
        return 0;
    }

    /// <summary>
    /// `Assets.Make` must precede the scene registrations because every builder reads `Assets`. The
    /// two game scenes are keyed by their `Scenes` enum names. `Frame` runs once after loading the
    /// menu, before the first script action.
    /// </summary>
    public static void Start()
    {
        Assets.Make();
        Host.AddScene("MainMenu", ScenesMenu.Build);
        Host.AddScene(Scenes.PlayerSelection.ToString(), ScenesSelection.Build);
        Host.AddScene(Scenes.GamePlay.ToString(), ScenesGamePlay.Build);
        Host.LoadScene("MainMenu");
        Host.Frame();
    }
}
