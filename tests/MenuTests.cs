/*
 * Tests the main menu and the character-selection screen through scripted clicks. They check the
 * menu's labels, its dialogs, its service calls and the scene loads it starts. They also check
 * that progress is saved, reloaded and reset in the save folder Game.Start provides. Console
 * output is captured wherever the only visible effect of a call is a log line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    const string Buttons = "Canvas/MainMenu/Buttons/";
    const string Grid1 = Buttons + "Buttons Grid (1)/";

    /// <summary>
    /// Redirects Console.Out while the action runs and returns what it wrote. The finally block
    /// restores the real writer even when the action throws, so later tests still log normally.
    /// </summary>
    static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    static string SaveFile
    {
        // The save file lives in the folder chosen by the most recent Game.Start, so this path
        // changes from test to test.
        get { return Path.Combine(Game.SaveDir, "SaveData.json"); }
    }

    static string Text(string path)
    {
        return Game.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void MenuOpensOnceRelabelledWithDialogsHiddenAndEscapeQuits()
    {
        GameObject sdk = null;
        string log = Logged(() =>
        {
            Game.Start();
            // The object is looked up inside the logged action, before the main menu is loaded a
            // second time, so that the same instance can be compared with it after the reload.
            sdk = GameObject.Find("AndroidCallUnity");
            SaveData.Instance.Gems = 15;
            Game.Do("click " + Grid1 + "Epics", "wait 1");
            Host.LoadScene("MainMenu");
            Host.Frame();
        });

        Assert.NotNull(sdk);
        Assert.Same(sdk, GameObject.Find("AndroidCallUnity"));
        // Across two main-menu loads, the SDK value is requested exactly once.
        Assert.Single(log.Split('\n'), l => l.Contains("GetSDKOpenValue"));
        Assert.Equal("开始", Text(Buttons + "Play/Text"));
        Assert.Equal("选择角色", Text(Grid1 + "Epics/Text"));
        Assert.False(GSF_MainMenu.Instance.HelpScreen.activeSelf);
        Assert.False(GSF_MainMenu.Instance.ExitDialogue.activeSelf);
        Assert.Equal("15", Text(Buttons + "Gems/Count"));
        GameObject shop = Game.Find(Buttons + "Shop");
        // The Shop button is hidden by hand to check that DealMainMenu turns it back on.
        shop.SetActive(false);
        GSF_MainMenu.Instance.DealMainMenu();
        Assert.True(shop.activeSelf);

        Game.Do("key Escape");
        Assert.True(Host.QuitRequested);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MenuButtonsLoadScenesResetProgressAndCallServices()
    {
        Game.Start();
        // These buttons only call platform services, so the test can observe them only through
        // their log lines.
        string log = Logged(() => Game.Do("click " + Buttons + "Shop", "click " + Grid1 + "RateUs", "click " + Grid1 + "Restore"));
        Assert.Contains("WFSDKMgr.showRewardInteractionAD(", log);
        Assert.Contains("NPBinding.Utility.RateMyApp.AskForReviewNow()", log);
        Assert.Contains("GSF_InAppController.RestorePurchases(): nothing to restore", log);

        SaveData.Instance.Gems = 40;
        SaveData.Instance.CharacterIDs[1].UpgradeID = 2;
        GameManager.Instance.CurrentLevel = 2;
        // The changed progress is saved first, so that Reset has stored data and on-screen text to
        // clear.
        GSF_SaveLoad.SaveProgress();
        GSF_MainMenu.Instance.UpdateGemsMainMenu();
        Game.Do("click " + Buttons + "Reset");
        Assert.Equal("0", Text(Buttons + "Gems/Count"));
        Assert.Equal(0, SaveData.Instance.Gems);
        Assert.Equal(0, SaveData.Instance.CharacterIDs[1].UpgradeID);
        // Reset sends the player back to level 1, not level 0.
        Assert.Equal(1, GameManager.Instance.CurrentLevel);

        Game.Do("click " + Buttons + "Quit", "click Canvas/Exit/Title/Yes");
        Assert.True(Host.QuitRequested);

        Game.Start();
        GameManager.Instance.Sandbox = true;
        // Starting a level through Play must clear a Sandbox flag left on from before.
        Game.Level();
        Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
        Assert.False(GameManager.Instance.Sandbox);

        Game.Start();
        GSF_MainMenu menu = GSF_MainMenu.Instance;
        Game.Do("click " + Buttons + "Sandbox");
        // The loading screen appears as soon as the button is clicked, and the scene is loaded
        // only after the wait, by which time the fill bar reads 1.
        Assert.True(menu.LoadingScreen.activeSelf);
        Game.Do("wait 1");
        Assert.Equal(1f, menu.FillBar.fillAmount);
        Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
        Assert.True(GameManager.Instance.Sandbox);

        Game.Start();
        menu = GSF_MainMenu.Instance;
        Game.Do("click " + Grid1 + "Epics");
        Assert.True(menu.LoadingScreen.activeSelf);
        Game.Do("wait 1");
        Assert.Equal("PlayerSelection", SceneManager.GetActiveScene().name);
        Assert.NotNull(Game.Find("Canvas/Army"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ProgressSurvivesARestartUntilReset()
    {
        Game.Start();
        string dir = Game.SaveDir;
        Game.Level();
        SaveData.Instance.Gems = 30;
        SaveData.Instance.CharacterIDs[3].UpgradeID = 2;
        // Completing the task saves to disk, so the file must exist before the restart.
        GameManager.Instance.TaskComplete();
        Assert.True(File.Exists(SaveFile));

        // Restarting with the same folder reloads the file, and completing level 1 leaves both the
        // saved level and the current level at 2.
        Game.Start(dir);
        Assert.Equal("30", Text(Buttons + "Gems/Count"));
        Assert.Equal(2, SaveData.Instance.CharacterIDs[3].UpgradeID);
        Assert.Equal(2, SaveData.Instance.Level);
        Assert.Equal(2, GameManager.Instance.CurrentLevel);

        Game.Do("click " + Buttons + "Reset");
        // Reset deletes the save file rather than writing default values into it.
        Assert.False(File.Exists(SaveFile));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SelectionButtonsShowEachCharacterAndSelectItForPlacing()
    {
        Game.Start();
        // This upgrade is set before the selection screen opens, so that it shows on the button
        // and later in the Lv2 label.
        SaveData.Instance.CharacterIDs[1].UpgradeID = 2;
        Game.Do("click " + Grid1 + "Epics", "wait 1");
        List<GameMetaData> meta = GameMeta.GetMetaList();
        Transform army = Game.Find("Canvas/Army").transform;
        Transform normal = army.Find("NormalUnits");
        Transform epic = army.Find("EpicUnits");
        List<int> normals = new List<int>();
        List<int> epics = new List<int>();
        for (int i = 0; i < meta.Count; i++)
        {
            (meta[i].CharacterType == CharacterTypes.Epic ? epics : normals).Add(i);
        }

        Game.Do("click Canvas/Army/Tabs/Epic");
        Assert.False(normal.gameObject.activeSelf);
        Assert.True(epic.gameObject.activeSelf);
        Assert.Same(Game.Find("Canvas/Army/Tabs/Epic").transform, army.Find("Tabs/Epic/Highlight")?.parent);
        Assert.Equal(Vector3.zero, army.Find("Tabs/Epic/Highlight").localPosition);

        Assert.Equal(normals.Count, normal.childCount);
        Assert.Equal(epics.Count, epic.childCount);
        foreach (Transform panel in new[] { normal, epic })
        {
            for (int m = 0; m < panel.childCount; m++)
            {
                ShowImageOnButtons button = panel.GetChild(m).GetComponent<ShowImageOnButtons>();
                int id = panel == epic ? epics[m] : normals[m];
                // Epic buttons take their upgrade from EpicCharacters by their position in the
                // panel, while normal buttons take it from CharacterIDs by their meta index.
                CharacterData saved = panel == epic ? SaveData.Instance.EpicCharacters[m] : SaveData.Instance.CharacterIDs[id];
                Assert.Equal(id, button.characterId);
                Assert.Equal(saved.UpgradeID, button.UpgradeId);
                Assert.Same(meta[id].Icon, panel.GetChild(m).GetComponent<Image>().sprite);
            }
        }

        Game.Do("click Canvas/Army/EpicUnits/#1");
        Assert.Same(meta[epics[1]], GameManager.Instance.MetaOfPlayer);
        Assert.Same(meta[epics[1]].Prefab, GameManager.Instance.Prefab_to_Instantiate);
        Assert.True(GameManager.Instance.isPlacing);
        Assert.Same(meta[epics[1]].Icon, army.Find("Spec/Picture").GetComponent<Image>().sprite);
        // The epic unit shows Lv0 because only character 1 was upgraded.
        Assert.StartsWith(meta[epics[1]].Prefab.name + " Lv0", Text("Canvas/Army/Spec/Text"));

        // The class buttons are named after prefabs, and clicking one switches the selection to
        // that character without a tab change.
        Game.Do("click Canvas/Army/Classes/" + meta[1].Prefab.name);
        Assert.StartsWith(meta[1].Prefab.name + " Lv2", Text("Canvas/Army/Spec/Text"));
        Assert.Same(meta[1].Prefab, GameManager.Instance.Prefab_to_Instantiate);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NoSaveFileGivesDefaultsWithOneEntryPerCharacter()
    {
        Game.Start();
        List<GameMetaData> meta = GameMeta.GetMetaList();
        SaveData save = SaveData.Instance;
        Assert.False(File.Exists(SaveFile));
        Assert.Equal(0, save.Gems);
        Assert.Equal(1, GameManager.Instance.CurrentLevel);
        // With no save file, there is one entry per meta character, and each entry's CharacterID
        // equals its index.
        Assert.Equal(meta.Count, save.CharacterIDs.Count);
        int epic = 0;
        for (int i = 0; i < meta.Count; i++)
        {
            Assert.Equal(i, save.CharacterIDs[i].CharacterID);
            Assert.Equal(0, save.CharacterIDs[i].UpgradeID);
            if (meta[i].CharacterType == CharacterTypes.Epic)
            {
                // Epic entries are stored in meta order, so the nth epic in the meta list is the
                // nth entry in EpicCharacters.
                Assert.Equal(i, save.EpicCharacters[epic++].CharacterID);
            }
        }
        Assert.Equal(epic, save.EpicCharacters.Count);
    }
}
