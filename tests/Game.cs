/*
 * Drives the game from tests by wrapping program start, scripted input, unit placement and
 * frame-stepped waiting. Start must run first: it resets the host, gives the game a fresh save
 * folder and seeds Random. Every other helper runs against the state that Start sets up. SaveDir
 * and the game singletons are static, so parallel test runs are turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static string SaveDir;

    public static void Start()
    {
        // A new GUID folder under the temp path gives each test its own empty save location.
        Start(Path.Combine(Path.GetTempPath(), "battle-tests-" + Guid.NewGuid().ToString("N")));
    }

    public static void Start(string saveDir)
    {
        Host.Reset();
        SaveDir = saveDir;
        // The save path is set before Program.Start so that any save file is loaded from, and
        // written to, this folder.
        Application.persistentDataPath = saveDir;
        // The fixed seed makes battles play out the same way on every run.
        UnityEngine.Random.InitState(1);
        Program.Start();
    }

    public static void Do(params string[] lines)
    {
        ScriptRunner.Run(lines);
    }

    public static void Sandbox()
    {
        Do("click Canvas/MainMenu/Buttons/Sandbox", "wait 1");
    }

    public static void Level()
    {
        Do("click Canvas/MainMenu/Buttons/Play", "wait 1");
    }

    public static void Place(int character, string grid, int cell)
    {
        // Buttons are listed per tab, so the character's position in the meta list is turned into
        // its position among characters of the same kind. For example, with kinds normal, epic,
        // normal, character 2 becomes NormalUnits/#1.
        bool epic = GameMeta.GetMetaList()[character].CharacterType == CharacterTypes.Epic;
        int index = 0;
        for (int i = 0; i < character; i++)
        {
            if ((GameMeta.GetMetaList()[i].CharacterType == CharacterTypes.Epic) == epic) index++;
        }
        // The Team button is clicked only when the grid's side differs from the team currently
        // being placed.
        if ((grid == "GridB") != (NPCSpawner.Instance.Placing == NPCTeams.TeamB)) Do("click Canvas/Army/Team");
        Do(epic ? "click Canvas/Army/Tabs/Epic" : "click Canvas/Army/Tabs/Normal",
            "click Canvas/Army/" + (epic ? "EpicUnits" : "NormalUnits") + "/#" + index,
            "tap " + grid + " " + cell);
    }

    public static List<NPCBehaviour> Units(NPCTeams team)
    {
        List<NPCBehaviour> units = new List<NPCBehaviour>();
        foreach (NPCs npc in team == NPCTeams.TeamA ? NPCManager.Instance.TeamA_NPC : NPCManager.Instance.TeamB_NPC)
        {
            units.Add(npc.AI);
        }
        return units;
    }

    public static bool WaitFor(Func<bool> done, float seconds)
    {
        // The condition is polled once per stepped frame, up to seconds × 60 frames (20 seconds
        // gives 1200). It is checked once more after the loop, so a condition that becomes true on
        // the last frame still counts.
        for (int i = 0; i < seconds * 60f; i++)
        {
            if (done()) return true;
            Host.Frame();
        }
        return done();
    }

    public static GameObject Find(string path)
    {
        return ScriptRunner.Find(path);
    }
}
